/*
 * Plain data holder for one named feature: its current value, the allowed option strings, a lock
 * flag and a preference. Setting any property raises no change notification.
 */
using System.Collections.Generic;

namespace HeadSetupProUI.Model
{
    public class Configuration
    {
        public string FeatureName
        {
            get;
            set;
        }

        public string FeatureValue
        {
            get;
            set;
        }

        public List<string> Options
        {
            get;
            set;
        }

        public bool IsLocked
        {
            get;
            set;
        }


        public ConfigurationPreference Preference
        {
            get;
            set;
        }

    }
}
