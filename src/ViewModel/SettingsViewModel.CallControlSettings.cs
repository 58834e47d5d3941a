/*
 * Builds the call-control part of the settings screen from two shared static snapshots,
 * MainWindowViewModel.connectedDevices and MainWindowViewModel.connectedSoftPhoneSettings. The
 * headset, softphone and general group builders each pack this data into a
 * GroupConfigurationSettings, in group order 1, 2 and 3. GetDefaultHeadset supplies the display
 * name that the headset dropdown preselects and that the dual-softphone lookups cut at '(' to find
 * the device, so all of these depend on its name format. The flag readers look up CCConfigs
 * entries keyed by SP_FeatureName names and map their values to bools, treating any unrecognized
 * value as false. ExecuteDeviceFeaturesCommand turns a UI DeviceSetting into an agent call, and
 * ReadDeviceConfigFromFile loads saved device configurations from a JSON file. Most methods log
 * and swallow exceptions, then return whatever they had built so far.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using Xceed.Wpf.Toolkit;
using Newtonsoft.Json;
using HeadSetupProUI.Model;
using HeadSetupProUI.Constants;
using HeadSetupProUI.Model.Device;
using HeadSetupProUI.Properties;

namespace HeadSetupProUI.ViewModel
{
    public partial class SettingsViewModel : ViewModelBase
    {
        #region connected softphone related
        //FEAT: softphone-device; 05/05/22; get connected softphone
        public Dictionary<string, string> GetHSUPConnectedSPList(SoftPhoneSettings spSetting, ref List<string> featureValues)
        {
            // The dictionary is the duplicate check: each SPName is keyed once, mapped to itself,
            // and appended to featureValues in first-seen order. Two softphones both named A give
            // one key A and one new A in featureValues. Names already in featureValues before the
            // call are kept and are not checked, so they can be appended again.
            Dictionary<string, string> connectedSoftPhonesDictionaty = new Dictionary<string, string>();
            List<SoftPhone> softPhones = null;
            // Reads the shared snapshot. A null snapshot or null SPDetails leaves softPhones null,
            // and the method returns an empty dictionary with featureValues unchanged.
            var softPhoneSettings = MainWindowViewModel.connectedSoftPhoneSettings;
            if(softPhoneSettings != null && softPhoneSettings.SPDetails != null)
            {
                softPhones = softPhoneSettings.SPDetails;
            }

            //if connected softphone count is 0 the default will be "None"
            if (softPhones != null && softPhones.Count > 0)
            {
                foreach (SoftPhone softPhone in softPhones)
                {
                    if (!connectedSoftPhonesDictionaty.ContainsKey(softPhone.SPName))
                    {
                        connectedSoftPhonesDictionaty.Add(softPhone.SPName, softPhone.SPName);
                        featureValues.Add(softPhone.SPName);
                    }
                }
            }
            // An empty result is the case covered by the "None" default noted above; the
            // dictionary itself never contains a "None" entry.
            return connectedSoftPhonesDictionaty;
        }

        //FEAT: GN_MULTPL; 28/10/2022; Get the bool value whether Default SoftPhone should have to dissabled or enabled
        public bool GetHSUPConnectedIsFeatureDisabled(List<DeviceInfo> deviceList)
        {
            // Same calculation as in GetConnectedSPList, where the result is negated into
            // IsFeatureDisabled. Here true means at least one device is shown in call-control
            // settings and the default headset does not report missing dual softphone support.
            bool connectedDevicesCountMoreThanOne = false;
            if (deviceList == null)
            {
                connectedDevicesCountMoreThanOne = false;
            }
            else
            {
                // One showInCCSettings device is enough: a count of 1 sets the flag to true.
                int count = deviceList.Where(x => x.showInCCSettings).Count();

                if (count > 0)
                {
                    connectedDevicesCountMoreThanOne = true;
                }
            }

            // if default device not supportes multiple softphone connection
            string deviceName = GetDefaultHeadset();
            bool dualSoftphoneSupport = true;
            // The lookup is by the display name from GetDefaultHeadset, up to any "(btname)"
            // suffix. When no device matches, dualSoftphoneSupport keeps its default of true.
            DeviceInfo? device = deviceList?
                                  .Where(x => x.deviceName == deviceName.Split('(').FirstOrDefault().Trim()).Cast<DeviceInfo?>().FirstOrDefault();
            // The Cast to DeviceInfo? makes FirstOrDefault return null instead of a default
            // struct, so HasValue tells a match from no match. Example: a default of "Model X
            // (Desk)" is cut to "Model X" and compared with each deviceName. With no default
            // headset the name is empty, so only a device whose deviceName is empty could match.
            if (device.HasValue)
            {
                dualSoftphoneSupport = device.Value.dualSoftphoneSupport;
            }

            // A default headset without dual softphone support forces false, whatever the device
            // count.
            if (!dualSoftphoneSupport)
            {
                connectedDevicesCountMoreThanOne = false;
            }

            // With a null deviceList this is false, because the count flag was never set.
            return connectedDevicesCountMoreThanOne;
        }
        #endregion

        #region default headset
        //FEAT: GN_MULTPL; 28/10/2022; Prepare connected HS list to populate default headset dropdown
        public GroupConfigurationSettings GetConnectedHSList()
        {
            // The caller gets this object even after an exception. If the failure comes before the
            // assignments at the end, FeatureGroupName, FeatureGroupOrder and DeviceSettings are
            // left unset.
            GroupConfigurationSettings groupConfiguration = new GroupConfigurationSettings();
            List<DeviceSetting> deviceSettings = new List<DeviceSetting>();

            // listUniqueItems maps each display name to itself and also serves as the duplicate
            // check. supportedDevices keeps the same names in first-seen order.
            Dictionary<string, string> listUniqueItems = new Dictionary<string, string>();
            List<string> supportedDevices = new List<string>();

            string selectedDevice = null;
            try
            {
                var connectedDevices = MainWindowViewModel.connectedDevices;

                string defaultHeadsetDeviceName = GetDefaultHeadset();

                // A null or empty connectedDevices still yields one DeviceSetting, with empty
                // lists and a null SelectedFeatureItem.
                if (connectedDevices != null && connectedDevices.Count > 0)
                {
                    foreach (DeviceInfo device in connectedDevices)
                    {
                        if (device.showInCCSettings) //show device
                        {
                            // A device with a Bluetooth name is offered as "name (btname)", the
                            // form GetDefaultHeadset returns.
                            string btName = CommonService.ConvertHexToString(device.BtName, Encoding.UTF8);
                            // Example: deviceName "Model X" with a BtName whose text is "Desk"
                            // gives "Model X (Desk)", and an empty decode gives "Model X". Two
                            // devices sharing both model and Bluetooth name collapse into one
                            // entry.
                            string deviceName = string.IsNullOrEmpty(btName) ? device.deviceName : device.deviceName + " (" + btName + ")";
                            if (!listUniqueItems.ContainsKey(deviceName))
                            {
                                listUniqueItems.Add(deviceName, deviceName);
                                supportedDevices.Add(deviceName);
                            }
                        }
                    }
                }

                // With no default headset, the first listed device is selected. If the default's
                // name is not in the list, selectedDevice is null.
                selectedDevice = string.IsNullOrEmpty(defaultHeadsetDeviceName) ?
                            supportedDevices.FirstOrDefault() :
                            supportedDevices.FirstOrDefault(x => x == defaultHeadsetDeviceName);

                // SupportedDevices and FeatureValues reference the same list instance, so a change
                // made through either one shows in both. The tooltip becomes visible only when the
                // measured description width is over 185, the same threshold used for the
                // softphone setting.
                DeviceSetting deviceSetting = new DeviceSetting()
                {
                    FeatureGroupName = Properties.Resources.HeadsetGroupName,
                    FeatureDescription = Properties.Resources.DefaultHeadsetDescription,
                    FeatureGroupOrder = 1, //default headset should come to first place
                    FeatureName = "Default Headset",
                    FeatureNameLocalized = Properties.Resources.DefaultHeadsetFeatureName,
                    FeatureOrder = 1, //default headset is the only config in the group
                    IsLocked = false,
                    IsToolTipEnabled = GetNumberOfPixelForDescription(Properties.Resources.DefaultHeadsetDescription).Width > 185 ? Visibility.Visible : Visibility.Collapsed,
                    Preference = ConfigurationPreference.User,
                    SelectedFeatureItem = selectedDevice,
                    SupportedDevices = supportedDevices,
                    FeatureValues = supportedDevices,
                    FeatureKeyValues = listUniqueItems,
                    IsFeatureDisabled = false
                };
                // This group always holds exactly one DeviceSetting.
                deviceSettings.Add(deviceSetting);
                groupConfiguration.FeatureGroupName = Properties.Resources.HeadsetGroupName;
                groupConfiguration.FeatureGroupOrder = 1; //headset group should come to first place
                groupConfiguration.DeviceSettings = deviceSettings;
            }
            catch (Exception ex)
            {
                // Failures here go to LogMsg, while the softphone methods use LogError.
                CommonService.LogMsg("GetConnectedHSList: " + ex.Message + ex.StackTrace);
            }

            return groupConfiguration;
        }

        public string GetDefaultHeadset()
        {
            // Picks the first connected device with isDefault set and ignores any later ones. With
            // none, the empty string is returned.
            DeviceInfo? device = null;
            string defaultHeadsetDeviceName = string.Empty;
            try
            {
                var connectedDevices = MainWindowViewModel.connectedDevices;

                if (connectedDevices != null)
                {
                    device = connectedDevices?
                      .Where(x => x.isDefault).Cast<DeviceInfo?>().FirstOrDefault();
                }

                if (device.HasValue)
                {
                    // The "deviceName (btname)" or plain deviceName format must match the one
                    // GetConnectedHSList builds, or the default headset is not preselected. The
                    // lookups that cut the name at '(' also rely on this format.
                    string hexToString = CommonService.ConvertHexToString(device.Value.BtName, Encoding.UTF8);
                    if (!string.IsNullOrEmpty(hexToString))
                    {
                        defaultHeadsetDeviceName = device.Value.deviceName + " (" + hexToString + ")";
                    }
                    else
                    {
                        defaultHeadsetDeviceName = device.Value.deviceName;
                    }   
                }
            }
            catch (Exception ex)
            {
                // On failure the empty string is returned, which GetConnectedHSList treats like
                // having no default headset and selects the first listed device.
                CommonService.LogMsg("GetDefaultHeadset: " + ex.Message + ex.StackTrace);
            }
            return defaultHeadsetDeviceName;
        }
        #endregion

        #region default softphone
        //FEAT: softphone-device; 05/05/22; get connected softphone list to prepare device setting for creating UI 
        public GroupConfigurationSettings GetConnectedSPList()
        {
            // Built like the headset group, but keyed by raw SPName, with each key paired to its
            // commercial name from GetCommercialSPName. SelectedFeatureItem and FeatureValues hold
            // raw names.
            GroupConfigurationSettings groupConfiguration = new GroupConfigurationSettings();
            List<DeviceSetting> deviceSettings = new List<DeviceSetting>();

            Dictionary<string, string> spListUniqueItems = new Dictionary<string, string>();
            List<string> supportedSP = new List<string>();

            string defaultCustomSP = string.Empty;
            try
            {
                List<SoftPhone> softPhones = null;
                var softPhoneSettings = MainWindowViewModel.connectedSoftPhoneSettings;
                if (softPhoneSettings != null && softPhoneSettings.SPDetails != null)
                {
                    softPhones = softPhoneSettings.SPDetails;
                }

                if(softPhones != null && softPhones.Count > 0)
                {
                    // The default softphone is fetched only when at least one softphone exists.
                    // With none, SelectedFeatureItem stays the empty string. GetDefaultSoftPhone
                    // can also return null when no Default_Softphone_HSUP entry exists.
                    defaultCustomSP = GetDefaultSoftPhone();
                    foreach (SoftPhone softPhone in softPhones)
                    {
                        if (!spListUniqueItems.ContainsKey(softPhone.SPName))
                        {
                            // GetCommercialSPName reopens and parses the mapping file for each
                            // distinct softphone. It returns an empty string when the file is
                            // missing, so a dictionary value can be empty.
                            spListUniqueItems.Add(softPhone.SPName, GetCommercialSPName(softPhone.SPName));
                            supportedSP.Add(softPhone.SPName);
                        }
                    }
                }

                var connectedDevices = MainWindowViewModel.connectedDevices;

                //FEAT: SPCOUNT; 29/11/22; If all devices showInCCSetting is false then should disable softphone setting as well
                bool connectedDevicesCountMoreThanOne = false;
                // Same enablement calculation as GetHSUPConnectedIsFeatureDisabled, applied to
                // MainWindowViewModel.connectedDevices.
                if(connectedDevices == null)
                {
                    connectedDevicesCountMoreThanOne = false;
                }
                else
                {
                    int count = connectedDevices.Where(x => x.showInCCSettings).Count();

                    if (count > 0)
                    {
                        connectedDevicesCountMoreThanOne = true;
                    }
                }

                // if default device not supportes multiple softphone connection
                string deviceName = GetDefaultHeadset();
                bool dualSoftphoneSupport = true;
                // When connectedDevices is null, the lookup yields null and dualSoftphoneSupport
                // stays true, but the count flag is already false.
                DeviceInfo? device = connectedDevices?
                                      .Where(x => x.deviceName == deviceName.Split('(').FirstOrDefault().Trim()).Cast<DeviceInfo?>().FirstOrDefault();
                if (device.HasValue)
                {
                    dualSoftphoneSupport = device.Value.dualSoftphoneSupport;
                }

                if (!dualSoftphoneSupport)
                {
                    connectedDevicesCountMoreThanOne = false;
                }


                // IsFeatureDisabled is the negated flag. The dropdown is disabled when no device
                // is shown in call-control settings or when the default headset lacks dual
                // softphone support.
                DeviceSetting deviceSetting = new DeviceSetting()
                {
                    FeatureGroupName = Properties.Resources.SoftphoneGroupName,
                    FeatureDescription = Properties.Resources.DefaultSoftphoneDescription,
                    FeatureGroupOrder = 2, //default softphone should come to second place
                    FeatureName = "Default softphone",
                    FeatureNameLocalized = Properties.Resources.DefaultSoftphoneFeatureName,
                    FeatureOrder = 1, //default softphone is the only config in the group
                    IsLocked = false,
                    IsToolTipEnabled = GetNumberOfPixelForDescription(Properties.Resources.DefaultSoftphoneDescription).Width > 185 ? Visibility.Visible : Visibility.Collapsed,
                    Preference = ConfigurationPreference.User,
                    SelectedFeatureItem = defaultCustomSP,
                    SupportedDevices = supportedSP,
                    FeatureValues = supportedSP,
                    FeatureKeyValues = spListUniqueItems,
                    IsFeatureDisabled = !connectedDevicesCountMoreThanOne
                };
                deviceSettings.Add(deviceSetting);
                groupConfiguration.FeatureGroupName = Properties.Resources.SoftphoneGroupName;
                groupConfiguration.FeatureGroupOrder = 2; //softphone group should come to second place
                groupConfiguration.DeviceSettings = deviceSettings;
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetConnectedSPList: " + ex.Message + ex.StackTrace);
            }

            return groupConfiguration;
        }

        //FEAT: softphone-device; 05/05/22; get commercial softphone name to perform localization

        public string GetCommercialSPName(string spName)
        {
            // Returns the mapped name when spName is a key in the JSON object file
            // MapSoftphoneNames.txt. It returns spName itself when the key is absent or maps to a
            // blank value. It returns an empty string when the file is missing or reading or
            // parsing fails. Example: with a file mapping a to B, "a" gives "B" and "c" gives "c".
            string commercialName = string.Empty;
            string content = string.Empty;
            try
            {
                //Read from mapping file
                string path = this.pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Config\\MapSoftphoneNames.txt";
                if (File.Exists(path))
                {
                    using (StreamReader r = new StreamReader(path, Encoding.UTF8))
                    {
                        content = r.ReadToEnd();
                    }

                    // A file holding JSON null deserializes to null, so the loop below throws and
                    // the catch returns the empty string.
                    Dictionary<string, string> mapSoftphoneNameVsCommercialName = JsonConvert.DeserializeObject<Dictionary<string, string>>(content);

                    // Search for the softphone name in the mapping dictionary
                    foreach (var item in mapSoftphoneNameVsCommercialName)
                    {
                        // Comparison is by == on strings, which is ordinal and case-sensitive, so
                        // "A" and "a" are different softphones.
                        if (spName == item.Key)
                        {
                            commercialName = item.Value;
                            break;
                        }
                    }

                    // Soft Phone name mapping is missing on the file. - Add spName itself
                    if (string.IsNullOrWhiteSpace(commercialName))
                    {
                        commercialName = spName;
                    }
                }
                else
                {
                    CommonService.LogMsg("GetCommercialSPName: MapSoftphoneNames file not found");
                }
            }
            catch(Exception ex)
            {
                CommonService.LogError("GetCommercialSPName: " + ex.Message + ex.StackTrace);
            }
            return commercialName;
        }

        //FEAT: softphone-device; 05/05/22; get the default softphone from the call control configs
        public string GetDefaultSoftPhone()
        {
            // Returns the FeatureValue of the first CCConfigs entry named Default_Softphone_HSUP,
            // or null when no entry has that name. Null settings or null CCConfigs throw; the
            // exception is logged and the empty string is kept.
            string defaultSoftPhone = string.Empty;

            try
            {
                SoftPhoneSettings softphoneSetting = MainWindowViewModel.connectedSoftPhoneSettings;
                defaultSoftPhone = softphoneSetting.CCConfigs
                                .Where(sp => sp.FeatureName == SP_FeatureName.Default_Softphone_HSUP.ToString())
                                .Select(sp => sp.FeatureValue).FirstOrDefault();
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetDefaultSoftPhone: " + ex.Message + ex.StackTrace);
            }
            return defaultSoftPhone;
        }
        #endregion

        #region General

        //FEAT: GN_MULTPL; 28/10/2022; Get bool to show/hide general settings dropdowns
        public GroupConfigurationSettings GetGeneralSettings()
        {
            // This stays null only if the constructor throws. Otherwise a group is returned even
            // when a later step fails.
            GroupConfigurationSettings groupConfiguration = null;
            try
            {
                groupConfiguration = new GroupConfigurationSettings();
                DeviceInfo? selectedDevice = null;

                // The group carries only name, order and visibility. The actual general values are
                // written as side effects to this view model's IsDisableCCVisible,
                // IsDisableCCChecked, IsPauseMediaChecked and IsPauseMediaVisible.
                groupConfiguration.FeatureGroupName = Properties.Resources.GeneralGroupName;
                groupConfiguration.FeatureGroupOrder = 3;
                groupConfiguration.IsConfigureButtonVisible = Visibility.Visible;
                groupConfiguration.IsGeneralSettingsVisible = Visibility.Visible;

                //visible only if device does not support CC (dualSoftphoneSupport = false)
                var softPhoneSettings = MainWindowViewModel.connectedSoftPhoneSettings;
                var connectedDevices = MainWindowViewModel.connectedDevices;

                //find device info from connected device list
                string deviceName = GetDefaultHeadset();
                bool dualSoftphoneSupport = true;

                if (connectedDevices != null)
                {
                    // Uses the same '(' cut lookup as the other methods. With no default headset
                    // or no match, dualSoftphoneSupport stays true, which collapses the
                    // disable-call-control option.
                    selectedDevice = connectedDevices?
                       .Where(x => x.deviceName == deviceName.Split('(').FirstOrDefault().Trim()).Cast<DeviceInfo?>().FirstOrDefault();
                }

                //first check if no connected headset
                if (selectedDevice.HasValue)
                {
                    dualSoftphoneSupport = selectedDevice.Value.dualSoftphoneSupport;
                }

                // if multiple device supports enabling of call management when connecting a new device 
                IsDisableCCVisible = dualSoftphoneSupport ? Visibility.Collapsed : Visibility.Visible;

                // Both readers catch their own errors and return false, so a missing CCConfigs
                // entry shows both options unchecked.
                IsDisableCCChecked = GetDisableCCSetting();
                IsPauseMediaChecked = GetPauseMediaSetting();

                //TFS108336: HSUP pausing media should show always
                IsPauseMediaVisible = Visibility.Visible;
            }
            catch (Exception ex)
            {
                // An error partway through keeps the properties already assigned and leaves the
                // later ones at their previous values.
                CommonService.LogError("GetGeneralSettings: " + ex.Message + ex.StackTrace);
            }
            return groupConfiguration;
        }
       
        public void ExecuteDeviceFeaturesCommand(DeviceSetting devSetting, string payload)
        {
            // All branches send to the currently selected device's id. This method has no catch,
            // so exceptions reach the caller.
            var deviceid = SelectedDevice.DeviceId;
            // Sidetone builds its own value and sends a one-entry Configuration list through
            // ISetChangedConfigs, and payload is not used in this branch. Every other feature goes
            // through IServiceIntfApplyConfig with payload.
            if (devSetting.FeatureName == SelectedFeatureName.Sidetone_Modi.ToString())
            {
                string sidetoneValue = string.Empty;
                // The value is the level followed by _0 or _1. When toggled, the unmute icon gives
                // _0 and the mute icon gives _1; when not toggled, the mapping is reversed.
                // Example: level 5, toggled, unmute icon gives "5_0"; level 5, not toggled, unmute
                // icon gives "5_1". With neither icon the value stays empty and is still sent.
                if (devSetting.IsSidetoneToggled)
                {
                    // The icon is recognized by file name, via Contains on the image URI path.
                    // ButtonImage and its UriSource must both be set.
                    if (devSetting.ButtonImage.UriSource.AbsolutePath.Contains("sidetone_unmute.png"))
                    {
                        sidetoneValue = devSetting.IntegerUpDownValue.ToString() + "_0";
                    }
                    else if (devSetting.ButtonImage.UriSource.AbsolutePath.Contains("sidetone_mute.png"))
                    {
                        sidetoneValue = devSetting.IntegerUpDownValue.ToString() + "_1";
                    }
                }
                else
                {
                    if (devSetting.ButtonImage.UriSource.AbsolutePath.Contains("sidetone_unmute.png"))
                    {
                        sidetoneValue = devSetting.IntegerUpDownValue.ToString() + "_1";
                    }
                    else if (devSetting.ButtonImage.UriSource.AbsolutePath.Contains("sidetone_mute.png"))
                    {
                        sidetoneValue = devSetting.IntegerUpDownValue.ToString() + "_0";
                    }
                }

                List<Configuration> SelectedConfigList = new List<Configuration>();
                Configuration selectedConfig = new Configuration();
                selectedConfig.FeatureName = devSetting.FeatureName;
                selectedConfig.FeatureValue = sidetoneValue;
                selectedConfig.IsLocked = devSetting.IsLocked;
                selectedConfig.Preference = devSetting.Preference;
                selectedConfig.Options = null;
                SelectedConfigList.Add(selectedConfig);
                // The agent receives a JSON array holding this single serialized Configuration.
                string selectedConfigJson = JsonConvert.SerializeObject(SelectedConfigList);
                CommonService.LogMsg("Calling Agent Method to Save Configuration");

               
                ISetChangedConfigs(deviceid, selectedConfigJson);
            }        
            else if (devSetting.FeatureName == Resources.Factory_Reset.ToString())
            {
                // The feature name was compared with the Factory_Reset resource string. It is then
                // overwritten on the passed devSetting, so a later call with the same object takes
                // the final else branch under the Factory_Reset_Duplex_BT name.
                devSetting.FeatureName = SelectedFeatureName.Factory_Reset_Duplex_BT.ToString();
                
                IServiceIntfApplyConfig(deviceid, devSetting.FeatureName, payload);
            }
            else if (devSetting.FeatureName == DeviceConfigFeatures.Clear_Paired_List_Duplex_BT.ToString())
            {
               
                // The clear-paired-list setting is sent under the Clear_Pairing_MMI_Duplex_BT
                // feature name. Unlike the factory reset branch, devSetting is left unchanged.
                IServiceIntfApplyConfig(deviceid, DeviceConfigFeatures.Clear_Pairing_MMI_Duplex_BT.ToString(), payload);
            }
            else
            {
                IServiceIntfApplyConfig(deviceid, devSetting.FeatureName, payload);
            }

        }

        //FEAT: CC_GLBL; 21/11/2022; fetch the current value of doble global key "Disable Call Control"
        public bool GetDisableCCSetting()
        {
            // Returns true only for the Disable_Call_Control_Enabled_HSUP value. The disabled
            // value, any other value, a missing entry, and null settings (exception caught) all
            // give false.
            bool setting = false;
            try
            {
                // An entry with a null FeatureName makes Equals throw, which is caught and gives
                // false.
                Configuration disableCC = MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs
                    .Where(dCCF => dCCF.FeatureName.Equals(SP_FeatureName.Disable_Call_Control_HSUP.ToString()))
                    .FirstOrDefault();

                if (disableCC != null)
                {
                    if (disableCC.FeatureValue == SP_DisableCC.Disable_Call_Control_Enabled_HSUP.ToString())
                    {
                        setting = true;
                    }
                    else if (disableCC.FeatureValue == SP_DisableCC.Disable_Call_Control_Disabled_HSUP.ToString())
                    {
                        setting = false;
                    }
                }
                else
                {
                    // Logs the CCConfigs count to show whether the list was empty or only lacked
                    // this key.
                    CommonService.LogError("(GetDisableCCSetting)-Received empty SoftPhoneSettings from Agent :: CCConfigs: " + MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs.Count);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetDisableCCSetting: " + ex.Message + ex.StackTrace);
            }
            return setting;
        }

        //FEAT: GN_MULTPL; 28/10/2022; Get the current value of the always audio setting
        public bool GetAlwaysAudioSetting()
        {
            //always audio default is off
            bool setting = false;
            // Null softphone settings or CCConfigs leave the setting off. A null FeatureName on
            // any entry throws from Equals.
            Configuration alwaysAudioF = MainWindowViewModel.connectedSoftPhoneSettings?.CCConfigs?
                .Where(aaF => aaF.FeatureName.Equals(SP_FeatureName.Always_Audio_HSUP.ToString()))
                .FirstOrDefault();

            // This reader has no try/catch, so an exception from the query propagates to the
            // caller. An unrecognized FeatureValue keeps false.
            if (alwaysAudioF != null)
            {
                if (alwaysAudioF.FeatureValue == SP_AlwaysAudio.Always_Audio_OFF_HSUP.ToString())
                {
                    setting = false;
                }
                else if (alwaysAudioF.FeatureValue == SP_AlwaysAudio.Always_Audio_ON_HSUP.ToString())
                {
                    setting = true;
                }
            }
            else
            {
                // If settings or CCConfigs is null, the null-conditional chain makes the logged
                // count an empty string.
                CommonService.LogError("(GetAlwaysAudioSetting)-Received empty SoftPhoneSettings from Agent :: CCConfigs: " + MainWindowViewModel.connectedSoftPhoneSettings?.CCConfigs?.Count);
            }
            return setting;
        }

        //FEAT: MEDIA_SWITCH; 28/10/2022; To get media switch setting enabled or disabled to disable media if a call is establized
        public bool GetPauseMediaSetting()
        {
            // Follows the GetDisableCCSetting pattern: only Pause_Media_Enabled_HSUP gives true,
            // and every other case, including a caught exception, gives false.
            bool setting = false;
            try
            {
                Configuration pauseMediaF = MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs
                                    .Where(pmF => pmF.FeatureName.Equals(SP_FeatureName.Pause_Media_HSUP.ToString()))
                                    .FirstOrDefault();

                if (pauseMediaF != null)
                {
                    if (pauseMediaF.FeatureValue == SP_PauseMedia.Pause_Media_Enabled_HSUP.ToString())
                    {
                        setting = true;
                    }
                    else if (pauseMediaF.FeatureValue == SP_PauseMedia.Pause_Media_Disabled_HSUP.ToString())
                    {
                        setting = false;
                    }
                }
                else
                {
                    CommonService.LogError("(GetPauseMediaSetting)-Received empty SoftPhoneSettings from Agent :: CCConfigs: " + MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs.Count);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetPauseMediaSetting: " + ex.Message + ex.StackTrace);
            }
            return setting;
        }
        #endregion

        #region device config common
        //SPRINT12: if any devices are connected at the start of the app DeviceSettings.txt is sufficient to prepare device config
        public List<DeviceConfiguration> ReadDeviceConfigFromFile()
        {
            // Returns null when the Config directory or the file is missing, when the file is
            // empty, or when reading or parsing fails. Otherwise it returns the deserialized list.
            List<DeviceConfiguration> deviceConfigs = null;
            try
            {
                CommonService.LogMsg("Reading Configuration From DeviceSettings File");
                string deviceSettingsContent = string.Empty;
                string deviceSettingsFile = string.Empty;
                // This is the same Config directory that GetCommercialSPName reads, here built
                // with Path.Combine.
                string fenlanixDir = Path.Combine(this.pathTillNamespace, "Fenlanix", "HeadSetup Pro", "Config");
                if (Directory.Exists(fenlanixDir))
                {
                    deviceSettingsFile = Path.Combine(fenlanixDir, "DeviceSettings.txt");
                }

                // When the directory is missing, deviceSettingsFile is still empty and File.Exists
                // returns false for it, so the content stays empty.
                if (File.Exists(deviceSettingsFile) && deviceSettingsFile != null)
                {
                    using (StreamReader r = new StreamReader(deviceSettingsFile, Encoding.UTF8))
                    {
                        // TrimEnd removes trailing whitespace and newlines before parsing.
                        deviceSettingsContent = r.ReadToEnd().TrimEnd();
                    }
                }
                // Json.NET turns empty content into null rather than throwing, so a missing file
                // returns null with no error logged.
                deviceConfigs = JsonConvert.DeserializeObject<List<DeviceConfiguration>>(deviceSettingsContent);
            }
            catch (Exception ex)
            {
                CommonService.LogError("ReadDeviceConfigFromFile: " + ex.Message + ex.StackTrace);
            }
            return deviceConfigs;
        }
        #endregion
    }
}
