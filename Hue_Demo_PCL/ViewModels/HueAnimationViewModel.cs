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

        public HueAnimationViewModel()
        {
        }
        ObservableCollection<HueKeyFrame> _hueAnimation = new ObservableCollection<HueKeyFrame>();

        bool _isAnimating = false;
        #endregion
        public HueAnimationViewModel(HueService _hs) {

            _hueService = _hs;
        }

        public ObservableCollection<HueKeyFrame> HueAnimation
        {
            get { return _hueAnimation; }

            // Replacing the whole collection needs its own notification; item changes are raised
            // by the collection itself.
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
            string resp;
            if (hl != null) {
                // Must run before SetLight so the service receives the recalculated values.
                hl.UpdateHueSat();
                // Built through the parameterless constructor, the service stays null and the
                // light is only recalculated, not sent.
                if (this._hueService!= null) {
                  resp =  await this._hueService.SetLight(hl);
                }
            }
        }

        #region Handle Property Change Events
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent1;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                System.ComponentModel.PropertyChangedEventHandler handler2;
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedEvent1;
                // Lock-free subscribe: retries until no other thread swapped the handler list
                // between the read and the exchange, so concurrent subscriptions are never lost.
                do
                {
                    handler2 = handler;
                    System.ComponentModel.PropertyChangedEventHandler handler3 =
                        (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(handler2, value);
                    handler =
                        System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent1, handler3, handler2);
                } while (handler != handler2);
            }
            remove
            {
                System.ComponentModel.PropertyChangedEventHandler handler2;
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedEvent1;
                // Same retry loop for unsubscribing, so a concurrent add or remove is not
                // overwritten.
                do
                {
                    handler2 = handler;
                    System.ComponentModel.PropertyChangedEventHandler handler3 =
                        (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(handler2, value);
                    handler =
                        System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent1, handler3, handler2);
                } while (handler != handler2);
            }
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            // Copies the handler first so an unsubscribe on another thread between the null check
            // and the call cannot invoke null.
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedEvent1;
            if (handler != null)
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
