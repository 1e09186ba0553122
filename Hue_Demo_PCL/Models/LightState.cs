/*
 * Holds one light's state as a data contract. Each property is a DataMember whose Name sets its
 * serialized key, so a DataContract serializer reads and writes the keys on, bri, hue, sat, ct,
 * alert, effect, colormode and reachable rather than the property names.
 */
using System.Runtime.Serialization;

namespace Hue_Demo_PCL.Models
{
    [DataContract]
    public class LightState
    {
        public LightState()
        {
        }
        private bool _isOn;
        /// <summary>
        /// These are plain backing-field properties with no validation and no change notification,
        /// so any int or string, including null, is stored exactly as given.
        /// </summary>
        [DataMember(Name = "on")]
        public bool IsOn
        {
            get { return _isOn; }
            set { _isOn = value; }
        }

        private int _brightness;
        [DataMember(Name = "bri")]
        public int Brightness
        {
            get { return _brightness; }
            set { _brightness = value; }
        }

        private int _hue;
        [DataMember(Name = "hue")]
        public int Hue
        {
            get { return _hue; }
            set { _hue = value; }
        }

        private int _saturation;
        [DataMember(Name = "sat")]
        public int Saturation
        {
            get { return _saturation; }
            set { _saturation = value; }
        }

        private int _ct;
        [DataMember(Name = "ct")]
        public int CT
        {
            get { return _ct; }
            set { _ct = value; }
        }

        private string _alert;
        [DataMember(Name = "alert")]
        public string Alert
        {
            get { return _alert; }
            set { _alert = value; }
        }

        private string _effect;
        [DataMember(Name = "effect")]
        public string Effect
        {
            get { return _effect; }
            set { _effect = value; }
        }

        private string _colorMode;
        [DataMember(Name = "colormode")]
        public string ColorMode
        {
            get { return _colorMode; }
            set { _colorMode = value; }
        }

        /// <summary>
        /// A member absent from incoming data keeps its type's default: false, zero or null.
        /// </summary>
        private bool _isReachable;
        [DataMember(Name = "reachable")]
        public bool IsReachable
        {
            get { return _isReachable; }
            set { _isReachable = value; }
        }
    }
}
