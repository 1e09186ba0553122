/*
 * Bindable light model: each setter stores its value and raises PropertyChanged under the
 * property's name every time, even when the value is unchanged. The LightState constructor copies
 * a bridge reply's on, hue, saturation and brightness plus the given index, leaving Red, Green and
 * Blue at zero. UpdateHueSat goes the other way, recomputing Hue and Saturation from the RGB
 * properties through HueColorConverter.
 */
using Hue_Demo_PCL.Lib;
using Hue_Demo_PCL.Lib.Abstract;

namespace Hue_Demo_PCL.Models
{
    public class HueLight : BindableBase
    {
        public HueLight()
        {
        }

        /// <summary>
        /// Raises one PropertyChanged per copied value; state is read without a check, so a null
        /// state throws a NullReferenceException.
        /// </summary>
        public HueLight(LightState state, int index)
        {
            Index = index;
            IsOn = state.IsOn;
            Hue = state.Hue;
            Saturation = state.Saturation;
            Brightness = state.Brightness;
        }
        private int _index;
        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
                NotifyPropertyChanged("Index");
            }
        }
        private bool _isOn;
        public bool IsOn
        {
            get
            {
                return _isOn;
            }
            set
            {
                _isOn = value;
                NotifyPropertyChanged("IsOn");
            }
        }
        private int _hue;
        public int Hue
        {
            get
            {
                return _hue;
            }
            set
            {
                _hue = value;
                NotifyPropertyChanged("Hue");
            }
        }
        private int _saturation;
        public int Saturation
        {
            get
            {
                return _saturation;
            }
            set
            {
                _saturation = value;
                NotifyPropertyChanged("Saturation");
            }
        }
        private int _brightness;
        public int Brightness
        {
            get
            {
                return _brightness;
            }
            set
            {
                _brightness = value;
                NotifyPropertyChanged("Brightness");
            }
        }
        private int _red;
        public int Red
        {
            get
            {
                return _red;
            }
            set
            {
                _red = value;
                NotifyPropertyChanged("Red");
            }
        }
        private int _green;
        public int Green
        {
            get
            {
                return _green;
            }
            set
            {
                _green = value;
                NotifyPropertyChanged("Green");
            }
        }
        private int _blue;
        public int Blue
        {
            get
            {
                return _blue;
            }
            set
            {
                _blue = value;
                NotifyPropertyChanged("Blue");
            }
        }

        /// <summary>
        /// Hue and Saturation follow Red, Green and Blue; Brightness is left as it is.
        /// </summary>
        public void UpdateHueSat()
        {
            int hue, saturation;
            // For Red 250, Green 250, Blue 0: max and delta are 250, the red branch gives 60
            // degrees, 60 × 65535 / 360 = 10922.5, which Math.Round takes to the even 10922, and
            // Saturation is 250 × 254 / 250 = 254.
            HueColorConverter.RgbToHueSat(Red, Green, Blue, out hue, out saturation);
            // Each assignment raises its own notification, so a listener can briefly see the new
            // Hue alongside the old Saturation.
            Hue = hue;
            Saturation = saturation;
        }
    }
}
