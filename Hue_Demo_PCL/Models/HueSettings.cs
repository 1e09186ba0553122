/*
 * Data contract for one discovery entry: the DataMember names map the lowercase JSON keys id and
 * internalipaddress onto Id and InternalIPAddress.
 */
using System.Runtime.Serialization;

namespace Hue_Demo_PCL.Models
{
    /// <summary>
    /// One bridge as the discovery service lists it.
    /// </summary>
    [DataContract]
    public class HueSettings
    {
        public HueSettings()
        {
        }

        private string _id;
        [DataMember(Name = "id")]
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _internalIPAddress;
        [DataMember(Name = "internalipaddress")]
        public string InternalIPAddress
        {
            get { return _internalIPAddress; }
            set { _internalIPAddress = value; }
        }
    }
}
