/*
 * Turns a connected device's stored config values into the grouped settings shown for it, and sets
 * busy-light visibility on MainWindowViewModel. GetDeviceConfiguration parses the device's JSON
 * configs through DeserializeConfigValues, then walks the configuration catalog. It picks catalog
 * entries by adapter type and device-type text, and picks families either by name or by a shared
 * feature name. Each chosen family goes to GetDeviceConfigurationBasedOnFamily, which keeps the
 * settings that list this device's model, copies the device's current values onto them and groups
 * them for display. Every method logs and swallows its own exceptions.
 */
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HeadSetupProUI.ViewModel
{
    public partial class SettingsViewModel : ViewModelBase
    {

        /// <summary>
        /// The returned object is never null. Each match overwrites groupSettings, so the last
        /// matching family across all catalog entries decides GroupConfigurationSettings, and it
        /// ends up null when nothing matches or the catalog is null or empty.
        /// </summary>
        public DeviceConfigurationSettings GetDeviceConfiguration(List<DeviceConfiguration> deviceConfigurationList, DeviceInfo deviceInfo)
        {
            DeviceConfigurationSettings deviceConfigurationSettings = new DeviceConfigurationSettings();
            List<GroupConfigurationSettings> groupSettings = null;
            try
            {
                // This is null when configs is null, empty or not valid JSON. A null list gives a
                // null grouping from GetDeviceConfigurationBasedOnFamily.
                List<Configuration> configurationsList = this.DeserializeConfigValues(deviceInfo.configs);

                if (deviceConfigurationList != null && deviceConfigurationList.Count > 0)
                {
                    foreach (DeviceConfiguration configuration in deviceConfigurationList)
                    {
                        // Branches are tried in order, so an EMEA_MIM device reaches the later
                        // "Wireless BT" branch only for catalog entries whose DeviceType lacks
                        // "Wireless DECT".
                        if ((deviceInfo.ifwAdapter == (int)SP_IFWAdapter.DECT || deviceInfo.ifwAdapter == (int)SP_IFWAdapter.EMEA_MIM) && configuration.DeviceType.Contains("Wireless DECT"))
                        {
                            foreach (DeviceFamily family in configuration.DeviceFamily)
                            {
                                // DWoffice families are taken by a name substring alone, with no
                                // check that the device reports any of their features, while the
                                // MODI families below need an exact name.
                                if (deviceInfo.ifwAdapter == (int)SP_IFWAdapter.DECT && family.FamilyName.Contains("DWoffice"))
                                {
                                    groupSettings = this.GetDeviceConfigurationBasedOnFamily(family.Settings, configurationsList, deviceInfo);
                                }
                                else if (deviceInfo.ifwAdapter == (int)SP_IFWAdapter.EMEA_MIM && family.FamilyName.Equals("MODI") && deviceInfo.iIsUsb)
                                {
                                    groupSettings = this.GetDeviceConfigurationBasedOnFamily(family.Settings, configurationsList, deviceInfo);

                                    // With no parsed configs neither visibility call is made, so
                                    // the busy-light state shown earlier stays as it was.
                                    if (configurationsList != null)
                                    {
                                        // The busy light shows only when one entry has both this
                                        // exact feature name and this exact value. A matching name
                                        // with another value hides it.
                                        if (configurationsList.Where(x => x.FeatureName == "Busy_Light_Modi" && x.FeatureValue == "Busy_Light_Enable_Modi").Count() > 0)
                                        {
                                            MainWindowViewModel.ChangeBusyLightVisibility(true);
                                            MainWindowViewModel.UpdateTrayIconBusyLightValue(configurationsList);
                                        }
                                        else
                                        {
                                            MainWindowViewModel.ChangeBusyLightVisibility(false);
                                        }
                                    }
                                }
                                else if (deviceInfo.ifwAdapter == (int)SP_IFWAdapter.EMEA_MIM && family.FamilyName.Equals("MODI_Headset") && !deviceInfo.iIsUsb)
                                {
                                    if (configurationsList != null)
                                    {
                                        // A family is chosen only if at least one of its settings
                                        // shares a feature name with the device's configs. This
                                        // comparison is case-sensitive, unlike the
                                        // case-insensitive value lookup in
                                        // GetDeviceConfigurationBasedOnFamily.
                                        if (family.Settings.Any(x => (configurationsList.Select(y => y.FeatureName).Contains(x.FeatureName))))
                                        {
                                            groupSettings = this.GetDeviceConfigurationBasedOnFamily(family.Settings, configurationsList, deviceInfo);
                                        }
                                    }
                                }

                            }
                        }
                        else if ((deviceInfo.ifwAdapter == (int)SP_IFWAdapter.USB_HID || deviceInfo.ifwAdapter == (int)SP_IFWAdapter.JABRA_HID) && configuration.DeviceType.Contains("Wired USB"))
                        {
                            foreach (DeviceFamily family in configuration.DeviceFamily)
                            {
                                // A device with no configs matches no family.
                                if (configurationsList != null && family.Settings.Any(x => configurationsList.Select(y => y.FeatureName).Contains(x.FeatureName)))
                                {
                                    groupSettings = this.GetDeviceConfigurationBasedOnFamily(family.Settings, configurationsList, deviceInfo);
                                }
                            }
                            // This check runs once for each "Wired USB" catalog entry, after that
                            // entry's families have been matched, and it affects JABRA_HID devices
                            // only.
                            if (deviceInfo.ifwAdapter == (int)SP_IFWAdapter.JABRA_HID)
                            {
                                // The advanced busy light shows only when an LED_Color_ABL entry
                                // exists, has non-null Options, and has a value that is neither
                                // empty nor "NA". A null list falls to the else branch and hides
                                // it.
                                if (((configurationsList != null && configurationsList.Where(x => x.FeatureName == SP_FeatureName.LED_Color_ABL.ToString()).FirstOrDefault() != null) && (configurationsList.Where(x => x.FeatureName == SP_FeatureName.LED_Color_ABL.ToString()).FirstOrDefault().Options != null) && (configurationsList.Where(x => x.FeatureName == SP_FeatureName.LED_Color_ABL.ToString()).FirstOrDefault().FeatureValue != "NA") && (!string.IsNullOrEmpty(configurationsList.Where(x => x.FeatureName == SP_FeatureName.LED_Color_ABL.ToString()).FirstOrDefault().FeatureValue))))
                                {
                                    MainWindowViewModel.ChangeAdvancedBusyLightVisibility(true);
                                    MainWindowViewModel.UpdateTrayIconAdvancedBusyLightValue(configurationsList);
                                }
                                else
                                {
                                    MainWindowViewModel.ChangeAdvancedBusyLightVisibility(false);
                                }
                            }
                        }
                        else if ((deviceInfo.ifwAdapter == (int)SP_IFWAdapter.BT_HFP && configuration.DeviceType.Contains("Wireless BT")) || (deviceInfo.ifwAdapter == (int)SP_IFWAdapter.BT_HFP && configuration.DeviceType.Contains("Speakerphone")))
                        {
                            foreach (DeviceFamily family in configuration.DeviceFamily)
                            {
                                if (configurationsList != null)
                                {
                                    if (family.Settings.Any(x => configurationsList.Select(y => y.FeatureName).Contains(x.FeatureName)))
                                    {
                                        groupSettings = this.GetDeviceConfigurationBasedOnFamily(family.Settings, configurationsList, deviceInfo);
                                    }
                                }
                            }
                        }
                        else if (deviceInfo.ifwAdapter == (int)SP_IFWAdapter.SOFTWARE_ONLY && configuration.DeviceType.Contains("Software Config"))
                        {
                            // Only this branch fills the id, name and adapter. For every other
                            // adapter these keep their defaults.
                            deviceConfigurationSettings.DeviceId = deviceInfo.deviceId;
                            deviceConfigurationSettings.DeviceName = deviceInfo.deviceName;
                            deviceConfigurationSettings.IfwAdapter = deviceInfo.ifwAdapter;
                            foreach (DeviceFamily family in configuration.DeviceFamily)
                            {
                                // Values come from the connected soft-phone settings, not from the
                                // device JSON. Every family is taken with no feature check, so the
                                // last family in the entry decides.
                                groupSettings = this.GetDeviceConfigurationBasedOnFamily(family.Settings, MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs, deviceInfo);
                            }
                        }
                        else if (deviceInfo.ifwAdapter == (int)SP_IFWAdapter.EMEA_MIM && configuration.DeviceType.Contains("Wireless BT"))
                        {
                            foreach (DeviceFamily family in configuration.DeviceFamily)
                            {
                                if (deviceInfo.ifwAdapter == (int)SP_IFWAdapter.EMEA_MIM && family.FamilyName.Equals("Capricon") && !deviceInfo.iIsUsb)
                                {
                                    if (configurationsList != null)
                                    {
                                        if (family.Settings.Any(x => (configurationsList.Select(y => y.FeatureName).Contains(x.FeatureName))))
                                        {
                                            groupSettings = this.GetDeviceConfigurationBasedOnFamily(family.Settings, configurationsList, deviceInfo);
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
                // An exception thrown earlier skips this assignment, and the object is returned
                // with GroupConfigurationSettings left unset.
                deviceConfigurationSettings.GroupConfigurationSettings = groupSettings;
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetDeviceConfiguration: " + ex.Message + ex.StackTrace);
            }

            return deviceConfigurationSettings;
        }

        /// <summary>
        /// Returns null when settings or configurationsList is null or empty, or when any step
        /// throws, for example when deviceInfo.deviceName is null.
        /// </summary>
        public List<GroupConfigurationSettings> GetDeviceConfigurationBasedOnFamily(List<DeviceSetting> settings, List<Configuration> configurationsList, DeviceInfo deviceInfo)
        {
            List<GroupConfigurationSettings> groupSettings = null;
            try
            {
                // Builds the key matched against SupportedDevices, e.g. "Fenlanix Pro 930 (USB)"
                // becomes "Pro_930": the word is removed, everything from the first '(' is
                // dropped, leading spaces are trimmed and spaces turn into underscores.
                string deviceName = (deviceInfo.deviceName.Replace("Fenlanix", string.Empty).Split(new char[] { '(' })).FirstOrDefault().TrimStart().Replace(' ', '_');

                if (settings != null && settings.Count > 0)
                {
                    if (configurationsList != null && configurationsList.Count > 0)
                    {
                        // Only the local reference is reassigned, so the caller's list keeps all
                        // its settings. The DeviceSetting objects themselves are still shared with
                        // it.
                        settings = settings.Where(x => x.SupportedDevices.Contains(deviceName)).ToList();
                        foreach (DeviceSetting setting in settings)
                        {
                            // The lookup ignores case and takes the first of any duplicate feature
                            // names, so "busy_light" matches "Busy_Light".
                            Configuration configuration = configurationsList.FirstOrDefault(x => string.Compare(x.FeatureName, setting.FeatureName, true) == 0);
                            if (configuration != null)
                            {
                                // DeviceSetting must be a class for these member assignments to
                                // compile on the foreach variable. The writes therefore change the
                                // objects held in the family's own list and carry over to later
                                // calls, and a setting with no matching configuration keeps
                                // whatever values it last held.
                                setting.SelectedFeatureItem = configuration.FeatureValue;
                                setting.Preference = configuration.Preference;
                                setting.IsLocked = configuration.IsLocked;
                                // ColorCode receives the same raw feature value as
                                // SelectedFeatureItem.
                                setting.ColorCode = configuration.FeatureValue;
                            }
                        }

                        // GroupBy keeps first-seen order and the stable OrderBy then sorts groups
                        // by the first member's FeatureGroupOrder. For example, groups "Audio"
                        // with order 2 and "Call" with order 1 come out Call, then Audio. Within a
                        // group, settings sharing an order value stay in list order.
                        groupSettings = settings.GroupBy(x => x.FeatureGroupName).Select(y => new GroupConfigurationSettings
                        {
                            FeatureGroupName = y.Key,
                            FeatureGroupOrder = y.FirstOrDefault().FeatureGroupOrder,
                            DeviceSettings = y.OrderBy(x => x.FeatureGroupOrder).ToList()
                        }).OrderBy(x => x.FeatureGroupOrder).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetDeviceConfigurationBasedOnFamily: " + ex.Message + ex.StackTrace);
            }
            return groupSettings;
        }

        /// <summary>
        /// Returns null for a null or empty string, and for any text Json.NET fails to parse. In
        /// those cases the failure is only logged.
        /// </summary>
        public List<Configuration> DeserializeConfigValues(string deviceConfig)
        {
            List<Configuration> configurationsList = null;

            try
            {
                if (!string.IsNullOrEmpty(deviceConfig))
                {
                    // The text "[]" gives an empty list, which GetDeviceConfigurationBasedOnFamily
                    // still treats like null. The JSON literal null gives null.
                    configurationsList = JsonConvert.DeserializeObject<List<Configuration>>(deviceConfig);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("DeserializeConfigValues: " + ex.Message + ex.StackTrace);
            }
            return configurationsList;
        }
    }
}
