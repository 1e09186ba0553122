/*
 * Plain record of one light's settings, held both as hue, saturation and brightness and as red,
 * green and blue. Every property is a bare field with no range check and no change notification,
 * so nothing here keeps the two colour forms in step.
 */
namespace Hue_Demo_PCL.Models
{
    /// <summary>
    /// One row of the cloud table that stands in for a bridge; Id is given by the table.
    /// </summary>
    public class AMSHueLight
    {
        /// <summary>
        /// Parameterless, so a row can be created empty and filled through the setters.
        /// </summary>
        public AMSHueLight()
        {
        }

        private int _id;
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private int _index;
        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        private bool _isOn;
        public bool IsOn
        {
            get { return _isOn; }
            set { _isOn = value; }
        }

        private int _saturation;
        public int Saturation
        {
            get { return _saturation; }
            set { _saturation = value; }
        }

        private int _hue;
        public int Hue
        {
            get { return _hue; }
            set { _hue = value; }
        }

        private int _brightness;
        public int Brightness
        {
            get { return _brightness; }
            set { _brightness = value; }
        }

        /// <summary>
        /// Red, Green and Blue are stored as given and never converted here; HueLight.UpdateHueSat
        /// is where RGB becomes hue and saturation.
        /// </summary>
        private int _red;
        public int Red
        {
            get { return _red; }
            set { _red = value; }
        }

        private int _green;
        public int Green
        {
            get { return _green; }
            set { _green = value; }
        }

        private int _blue;
        public int Blue
        {
            get { return _blue; }
            set { _blue = value; }
        }
    }
}
