using System.Runtime.Serialization;

namespace Hue_Demo_PCL.Models
{
    /// <summary>
    /// A light as the bridge answers for it; only its state is read.
    /// </summary>
    [DataContract]
    public class RawHueResult
    {
        public RawHueResult()
        {
        }

        private LightState _lightState;
        [DataMember(Name = "state")]
        public LightState LightState
        {
            get { return _lightState; }
            set { _lightState = value; }
        }
    }
}
