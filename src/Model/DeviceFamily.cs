/*
 * Middle level of the settings tree: a family name with its list of DeviceSetting entries.
 */
using System.Collections.Generic;
namespace HeadSetupProUI.Model
{
    public class DeviceFamily
    {
        public string FamilyName
        {
            get;
            set;
        }

        public List<DeviceSetting> Settings
        {
            get;
            set;
        }
    }
}
