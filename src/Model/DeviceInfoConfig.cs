/*
 * Json.NET target for device info. The two JsonProperty attributes map keys that contain spaces;
 * the other four properties bind by their own names. IsAssetManagementPossible is read as a
 * string, while the two flags below are ints.
 */
using Newtonsoft.Json;

namespace HeadSetupProUI.Model
{
    public class DeviceInfoConfig
    {
        [JsonProperty(PropertyName = "USB userfriendly Name")]
        public string USB_userfriendly_Name { get; set; }

        [JsonProperty(PropertyName = "Device Type")]
        public string Device_Type { get; set; }

        public string FWAdapter { get; set; }

        public string IsAssetManagementPossible
        {
            get;
            set;
        }
        public int IsConfigSupported { get; set; }
        public int IsPairedDevice { get; set; }
    }
}
