/*
 * Top of a settings tree: a device type that owns a list of families, each holding DeviceSetting
 * entries.
 */
using System.Collections.Generic;

namespace HeadSetupProUI.Model
{
    public class DeviceConfiguration
    {
        public string DeviceType
        {
            get;
            set;
        }

        public List<DeviceFamily> DeviceFamily
        {
            get;
            set;
        }
    }
}
