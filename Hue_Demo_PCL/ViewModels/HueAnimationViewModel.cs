/*
 * Holds the observable key-frame list and the animating flag for a bound view, and raises
 * PropertyChanged whenever either is set. UpdateLight calls UpdateHueSat on a light, then sends it
 * through the service if one was supplied.
 */
using Hue_Demo_PCL.Models;
using Hue_Demo_PCL.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Hue_Demo_PCL.ViewModels
{
    public class HueAnimationViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        #region Initialize Variables
        public HueService _hueService;

        /// <summary>
        /// Leaves _hueService null, so UpdateLight only updates the light object and sends nothing.
        /// </summary>
        public HueAnimationViewModel()
        {
        }
        ObservableCollection<HueKeyFrame> _hueAnimation = new ObservableCollection<HueKeyFrame>();

        bool _isAnimating = false;
        #endregion
        public HueAnimationViewModel(HueService hueService) {

            _hueService = hueService;
        }

        public ObservableCollection<HueKeyFrame> HueAnimation
        {
            get { return _hueAnimation; }

            // Swaps the whole collection and raises a change event with no equality check, so
            // assigning the same instance still notifies.
            set { _hueAnimation = value; 
                    RaisePropertyChanged("HueAnimation");}
        }

        public Boolean IsAnimating {
            get { return _isAnimating; }
            set {
                _isAnimating = value;
                RaisePropertyChanged("IsAnimating");
            }
        }

        public async Task UpdateLight(HueLight hl) {
            if (hl != null) {
                // Runs before SetLight so the service receives the light as updated by this call.
                hl.UpdateHueSat();
                if (this._hueService!= null) {
                  await this._hueService.SetLight(hl);
                }
            }
        }

        #region Handle Property Change Events
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            // The local copy keeps a subscriber removed after the null check from causing a null
            // invocation.
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
