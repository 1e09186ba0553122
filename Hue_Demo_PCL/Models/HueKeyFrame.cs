/*
 * Extends HueLight with a change time (zero by default) and a completion flag; each setter stores
 * any value and calls NotifyPropertyChanged with the property name, even when the value is
 * unchanged.
 */
using System;
namespace Hue_Demo_PCL.Models
{
    public class HueKeyFrame : HueLight
    {
        public HueKeyFrame()
        {
        }
        private TimeSpan _changeTime = new TimeSpan(0, 0, 0);
        public TimeSpan ChangeTime
        {
            get
            {
                return _changeTime;
            }
            set
            {
                _changeTime = value;
                NotifyPropertyChanged("ChangeTime");
            }
        }
        private bool _isComplete = false;
        public bool IsComplete
        {
            get
            {
                return _isComplete;
            }
            set
            {
                _isComplete = value;
                NotifyPropertyChanged("IsComplete");
            }
        }
    }
}
