/*
 * Gives models PropertyChanged; NotifyPropertyChanged raises it with a property name, reading the
 * handler into a local first so a concurrent unsubscribe cannot null it between check and call.
 */
using System.ComponentModel;

namespace Hue_Demo_PCL.Lib.Abstract
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
