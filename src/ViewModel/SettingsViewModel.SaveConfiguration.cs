
/*
 * Gathers the feature values a user has edited on the settings page and sends them to the agent as
 * a JSON list of Configuration objects through ISetChangedConfigs, either for a hardware device or
 * for the softphone pseudo-device with id "HeadSetupPro". The save paths switch off the save
 * button and the other controls before sending, and those controls stay off until
 * GetSaveConfigurationStatus or GetResetConfigurationStatus switches them back on. A shared flag,
 * isAgentSaveCCConfigSent, blocks a second softphone save until the save status callback clears
 * it. The file also starts a ringtone upload, which locks every feature row of the device and then
 * starts an update. It also runs the voice prompt language flow: a paired-device window is opened,
 * and after Continue the matching feature row is marked busy and the agent is asked to apply the
 * language.
 */
using HeadSetupProUI.Constants;
using static HeadSetupProUI.Constants.TabItems;
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;
using HeadSetupProUI.PopupWindows;
using HeadSetupProUI.Properties;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace HeadSetupProUI.ViewModel
{
    public partial class SettingsViewModel : ViewModelBase
    {
        #region  ***** Method  *****
        
        #region***** Public Method *****

        /// <summary>
        /// Method to call when the Button UploadButtonClickCommand is Clicked 
        /// </summary>
        /// <param name="obj">Device setting holding the ringtone file to upload</param>
        public void ExecuteUploadButton_Click(object obj)
        {
            // Any exception is logged and swallowed, so a failure partway through keeps whatever
            // UI state had already been changed before it.
            try
            {
                // Nothing happens while the application is exiting.
                if (!MainWindowViewModel.IsApplicationExit)
                {
                    // The command parameter must be a DeviceSetting; any other type throws an
                    // InvalidCastException here, which the catch block logs.
                    DeviceSetting deviceConfigurationFeatures = ((DeviceSetting)obj);
                    var currentDevice = this.SelectedDevice;
                    var configurationSetting = ConfigurationSettings.ToList();
                    // The entry is matched by device name and the first match is taken; if no
                    // entry has that name, device is null and the next line throws into the catch
                    // block.
                    var device = configurationSetting.FirstOrDefault(x => x.DeviceName.Equals(currentDevice.DeviceName));
                    // Every feature row of this device has its custom color button turned off and,
                    // on the next line, is marked disabled, so no setting can be edited while the
                    // ringtone is uploading.
                    device.GroupConfigurationSettings.ForEach(x => { x.DeviceSettings.ForEach(y => { y.IsCustomColorBtnEnabled = false; }); });
                    device.GroupConfigurationSettings.ForEach(x => x.DeviceSettings.ForEach(y => { y.IsFeatureDisabled = true; }));

                    // The same entry objects, now changed, are wrapped in a new collection and
                    // assigned to the property, so anything bound to it receives a new instance.
                    ConfigurationSettings = new ObservableCollection<DeviceConfigurationSettings>(configurationSetting);

                    // Other update controls and the cloud update-all button are switched off so
                    // that no second update can start during the upload.
                    UpdateViewModel.DisableOtherControlDuringUpdate();
                    UpdateViewModel.IsCloudUpdateAllButtonEnabled = false;
                    ((MainWindow)MainWindow).SwitchToOtherTab(TabSelectionEnum.SettingsTab);
                    // These flags record that an upload is running and stop hit testing on the
                    // grid until something resets them.
                    IsRingtoneUploadStarted = true;
                    this.DatagridHitTestVisibility = false;
                    // Starts the device update with the ringtone file path and the device id; the
                    // empty string and the "local_ringtone" tag are passed as they stand.
                    IDeviceUpdateAsync(deviceConfigurationFeatures.CustomRingtoneFilePath, currentDevice.DeviceId, string.Empty, "local_ringtone", false);
                }
            }
            catch (Exception exception)
            {
                CommonService.LogError("UploadButton_Click: " + exception.Message + exception.StackTrace);
            }
        }

        /// <summary>
        /// Called When the Save Button Is Clicked
        /// </summary>
        /// <param name="obj">Settings view model holding the selected device</param>
        private void SaveButton_Click(object obj)
        {//Collect Device Features from UI to send to the Agent
            // Builds one Configuration for each feature row of the selected device and sends the
            // list to the agent. The three early returns (more than one device of the same family,
            // the softphone pseudo-device, an invalid Bluetooth name) all occur before the save
            // button and the other controls are disabled.
            try
            {
                // devId stays empty when no device is selected; the loop below then adds nothing,
                // and "[]" is sent for that empty id.
                string devId = string.Empty;
                CommonService.LogMsg("Clicked on Save Button In Settings Page");

                // obj must be a SettingsViewModel. Its selection is stored in the deviceSelected
                // field, which GetSaveConfigurationStatus later reads for the device name.
                var devices = ((SettingsViewModel)obj).ConfigurationSettings.ToList();
                deviceSelected = ((SettingsViewModel)obj).SelectedDevice;
                OptionsMenuViewModel.GetLanguageCode();
                if (deviceSelected != null && devices != null)
                {
                    devId = deviceSelected.DeviceId;
                    // Only Connexant and Dect adapters are checked for duplicate devices.
                    if (deviceSelected.IfwAdapter == (int)DeviceAdapterEnum.Connexant || deviceSelected.IfwAdapter == (int)DeviceAdapterEnum.Dect)
                    {
                        // The selected device counts itself. For example, two connected Dect USB
                        // devices give a count of 2, so the user is asked to remove one and
                        // nothing is saved.
                        if (devices.Where(a => a.IfwAdapter == deviceSelected.IfwAdapter && a.IsUSB == deviceSelected.IsUSB).ToList().Count > 1)
                        {
                            CommonService.LogMsg("Connected multiple devices of same family");
                            DisplayPopupToRemoveDevice(deviceSelected);
                            return;
                        }
                    }
                }

                // The softphone pseudo-device is saved through its own path, which builds a
                // different feature list.
                if (deviceSelected != null && deviceSelected.DeviceId == "HeadSetupPro")
                {
                    SaveSoftPhoneSettings();
                    return;
                }

                List<Configuration> configs = new List<Configuration>();
                if (deviceSelected != null && deviceSelected.GroupConfigurationSettings.Count > 0)
                {
                    // All groups are flattened into one list of rows, so the groups themselves do
                    // not appear in the output.
                    var configDeviceSettingList = deviceSelected.GroupConfigurationSettings.SelectMany(x => x.DeviceSettings).ToList();
                    if (configDeviceSettingList != null && configDeviceSettingList.Count > 0)
                    {
                        // Rows without a key-value map are dropped before the loop, because the
                        // loop reads FeatureKeyValues.Keys.
                        configDeviceSettingList.RemoveAll(x => x.FeatureKeyValues == null);
                        foreach (var itemSettings in configDeviceSettingList)
                        {
                            List<string> options = new List<string>();
                            // Options lists every non-null key of the row's map, in the order the
                            // map enumerates them.
                            foreach (var key in itemSettings.FeatureKeyValues.Keys)
                            {
                                if (key != null)
                                    options.Add(key);
                            }

                            Configuration configFeature = new Configuration();
                            configFeature.FeatureName = itemSettings.FeatureName;
                            configFeature.IsLocked = itemSettings.IsLocked;
                            configFeature.Preference = itemSettings.Preference;
                            configFeature.Options = options;

                            // The sidetone value is the number plus a suffix chosen by the button
                            // image on screen. For example, 5 with the unmute image gives "5_1",
                            // and 5 with the mute image gives "5_0". If neither image name
                            // matches, FeatureValue is left unset.
                            if (itemSettings.FeatureName == SelectedFeatureName.Sidetone_Modi.ToString())
                            {
                                if (itemSettings.ButtonImage.UriSource.AbsolutePath.Contains("sidetone_unmute.png"))
                                {
                                    configFeature.FeatureValue = itemSettings.IntegerUpDownValue.ToString() + "_1";
                                }
                                else if (itemSettings.ButtonImage.UriSource.AbsolutePath.Contains("sidetone_mute.png"))
                                {
                                    configFeature.FeatureValue = itemSettings.IntegerUpDownValue.ToString() + "_0";
                                }
                            }
                            else if (itemSettings.FeatureName == SelectedFeatureName.Bluetooth_Name_Duplex_BT.ToString())
                            {
                                // The Bluetooth name is read from RingtoneFileName and encoded to
                                // hex as UTF-8.
                                configFeature.FeatureValue = CommonService.ConvertStringToHex(itemSettings.RingtoneFileName, System.Text.Encoding.UTF8);
                                // An empty hex value, or a name longer than 32 characters when
                                // decoded back as ASCII, shows the recovery message with a fixed
                                // error code. That aborts the whole save, including rows already
                                // collected, while the controls are still enabled.
                                if (string.IsNullOrEmpty(configFeature.FeatureValue) || CommonService.ConvertHexToString(configFeature.FeatureValue, System.Text.Encoding.ASCII).Length > 32)
                                {
                                    var errorCode = 21453;
                                    MainWindowViewModel.ShowDeviceRecoveryMessageWindow(true, errorCode);
                                    return;
                                }
                            }
                            else if (itemSettings.FeatureName == SelectedFeatureName.Voice_Prompt_Language_Duplex_BT.ToString())
                            {
                                // The voice prompt language passes the selected item as its value.
                                // When a success message is known for that language, it is kept in
                                // VP_LanguageChange_Success_Msg.
                                configFeature.FeatureValue = itemSettings.SelectedFeatureItem;
                                if (VpLanguageChangeMsg.ContainsKey(itemSettings.SelectedFeatureItem))
                                {
                                    VP_LanguageChange_Success_Msg = VpLanguageChangeMsg[itemSettings.SelectedFeatureItem];
                                }
                            }
                            else
                            {
                                // For a custom ABL item with a color code, the last
                                // underscore-separated segment is replaced by the code. For
                                // example, "X_Manual_Custom_ABL_1" with code "FF0000" drops "1"
                                // and gives "X_Manual_Custom_ABL_FF0000". Every other item is sent
                                // unchanged.
                                configFeature.FeatureValue = (itemSettings.ColorCode != null && itemSettings.SelectedFeatureItem.Contains("_Manual_Custom_ABL_"))
                                    ? itemSettings.SelectedFeatureItem.Substring(0, itemSettings.SelectedFeatureItem.Length - itemSettings.SelectedFeatureItem.Split('_').Last().Length) + itemSettings.ColorCode
                                    : itemSettings.SelectedFeatureItem;
                            }

                            if (configFeature != null)
                            {
                                configs.Add(configFeature);
                            }
                        }
                    }
                }

                // The whole list is serialized in one go, so the agent receives every row of the
                // device, not only the edited ones.
                string changedConfigurationJson = JsonConvert.SerializeObject(configs);
                // The save button and the other controls stay disabled until
                // GetSaveConfigurationStatus re-enables them.
                IsSaveButtonEnabled = false;

                EnableOtherControlDuringConfiguration(false);
                IsRebootMessageVisible = System.Windows.Visibility.Collapsed;
                CommonService.LogMsg("Calling Agent Method to Save Configuration");
                // The agent's answer arrives later through GetSaveConfigurationStatus.
                ISetChangedConfigs(devId, changedConfigurationJson);
            }
            catch (Exception exception)
            {
                CommonService.LogError("SaveButton_Click: " + exception.Message + exception.StackTrace);
            }
        }

        /// <summary>
        /// Only one paired-device window is opened at a time: the field is set when the window is
        /// created and cleared by its Closing handler.
        /// </summary>
        public void VoicePromptLanguageChangeCallback()
        {
            if (managePairedDeviceWindow == null)
            {
                DeviceSetting deviceSetting = null;
                DeviceConfigurationSettings selectedDeviceConfiguration = null;

                // The selected device is used when it has the voice prompt language feature;
                // otherwise the first configured device with it is used. If neither exists, null
                // is passed to the window.
                if (SelectedDevice != null && SelectedDevice.GroupConfigurationSettings.SelectMany(x => x.DeviceSettings).ToList().Any(y => y.FeatureName == SelectedFeatureName.Voice_Prompt_Language_Duplex_BT.ToString()))
                    selectedDeviceConfiguration = SelectedDevice;
                else
                {
                    var configurationSettings = ConfigurationSettings.ToList();
                    foreach (var config in configurationSettings)
                    {
                        deviceSetting = config.GroupConfigurationSettings.SelectMany(x => x.DeviceSettings).ToList().FirstOrDefault(y => y.FeatureName == SelectedFeatureName.Voice_Prompt_Language_Duplex_BT.ToString());
                        if (deviceSetting != null)
                        {
                            selectedDeviceConfiguration = config;
                            break;
                        }
                    }
                }
                // BeginInvoke queues the window creation on the current thread's dispatcher, so it
                // runs after this method returns, using the device chosen above.
                System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() =>
                {
                    managePairedDeviceWindow = new ManagePairedDeviceWindow(selectedDeviceConfiguration);
                    managePairedDeviceWindow.Closing += ManagePairedDeviceWindow_Closing;
                    CommonService.PopUpWindow(managePairedDeviceWindow);
                    // The static Continue and Cancel flags are read after PopUpWindow and reset
                    // once acted on, so a later window starts with both false.
                    if (ManagePairedDeviceWindow.IsBtnContinueClicked == true)
                    {
                        ManagePairedDeviceWindow.IsBtnContinueClicked = false;
                        // Continue leads on to marking the language feature busy and asking the
                        // agent to apply it.
                        UpdateSettingsForVPLangUpdate();
                    }
                    else if (ManagePairedDeviceWindow.IsBtnCancelClicked == true)
                    {
                        // On cancel the language setting is reset on the device the window was
                        // opened for, if there is one.
                        if (selectedDeviceConfiguration != null)
                            IResetUserConfig(selectedDeviceConfiguration.DeviceId, SelectedFeatureName.Voice_Prompt_Language_Duplex_BT.ToString());
                        ManagePairedDeviceWindow.IsBtnCancelClicked = false;
                    }
                }));
            }
        }

        /// <summary>
        /// Picks the device the same way as VoicePromptLanguageChangeCallback, disables its
        /// language row, reassigns the collection, sets IsVPLangChangeCallbackOccured and asks the
        /// agent to apply the language for that device id. A null or empty collection does nothing,
        /// and nothing is logged.
        /// </summary>
        public void UpdateSettingsForVPLangUpdate()
        {
            try
            {
                if (ConfigurationSettings != null && ConfigurationSettings.Count > 0)
                {
                    DeviceConfigurationSettings configuration = null;
                    DeviceSetting deviceConfigurationFeatures = null;

                    var configurationSetting = ConfigurationSettings.ToList();

                    if (this.SelectedDevice != null)
                    {
                        // The selected device is preferred when it has the feature; otherwise
                        // the first device in the list having it is used.
                        deviceConfigurationFeatures = SelectedDevice.GroupConfigurationSettings.SelectMany(x => x.DeviceSettings).ToList().FirstOrDefault(y => y.FeatureName == SelectedFeatureName.Voice_Prompt_Language_Duplex_BT.ToString());
                        if (deviceConfigurationFeatures != null)
                        {
                            configuration = SelectedDevice;
                            // The row is disabled while the language is being applied.
                            deviceConfigurationFeatures.IsFeatureDisabled = true;
                        }
                    }

                    if (configuration == null)
                    {
                        // This search runs only when there is no selected device or the selected
                        // device lacks the feature; the first device in list order that has the
                        // feature is used.
                        foreach (var config in configurationSetting)
                        {
                            deviceConfigurationFeatures = config.GroupConfigurationSettings.SelectMany(x => x.DeviceSettings).ToList().FirstOrDefault(y => y.FeatureName == SelectedFeatureName.Voice_Prompt_Language_Duplex_BT.ToString());
                            if (deviceConfigurationFeatures != null)
                            {
                                configuration = config;
                                deviceConfigurationFeatures.IsFeatureDisabled = true;
                                break;
                            }
                        }
                    }

                    if (configuration != null)
                    {
                        // Reassigning the collection passes the disabled row on to bound views as
                        // a new instance.
                        ConfigurationSettings = new ObservableCollection<DeviceConfigurationSettings>(configurationSetting);
                        IsVPLangChangeCallbackOccured = true;
                        IConfigVPupdate(configuration.DeviceId);
                    }
                    else
                    {
                        // When no device has the feature, only this log line is written and the
                        // agent is not called.
                        CommonService.IUILog("UpdateSettingsForVPLangUpdate: Device unavailable for the feature update");
                    }
                }
            }
            catch (Exception exception)
            {
                CommonService.LogError("UpdateSettingsForVPLangUpdate: " + exception.Message + exception.StackTrace);
            }
        }

        private void ManagePairedDeviceWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clearing the field lets VoicePromptLanguageChangeCallback open a new window.
            managePairedDeviceWindow = null;
        }

        /// <summary>
        /// Uses device.TelephonyPath when a device is given. Otherwise it looks up the connected
        /// device whose name equals defaultDeviceSelected, and it returns an empty string when that
        /// name is blank, the list is null, or no device matches.
        /// </summary>
        public string GetDeviceTelephonyPath(UpdateInfo device, string defaultDeviceSelected)
        {
            DeviceInfo? deviceInfo = null;
            string telephonyPath = string.Empty;

            if (device == null)
            {
                var connectedDevices = MainWindowViewModel.connectedDevices;
                if (!string.IsNullOrWhiteSpace(defaultDeviceSelected) && connectedDevices != null)
                {
                    // Casting to DeviceInfo? makes FirstOrDefault return null instead of a default
                    // struct when no name matches, so HasValue below can tell a missing device
                    // apart from one that was found.
                    deviceInfo = connectedDevices.Where(x => x.deviceName == defaultDeviceSelected).Cast<DeviceInfo?>().FirstOrDefault();
                }
                if (deviceInfo.HasValue)
                {
                    telephonyPath = deviceInfo.Value.telephonyPath;
                }
            }
            else
            {
                telephonyPath = device.TelephonyPath;
            }

            return telephonyPath;
        }

        /// <summary>
        /// Call Control
        /// </summary>
        /// <param name="device"></param>
        public void SaveSoftPhoneSettings(UpdateInfo device = null)
        {
            // The language code is used only for building the softphone integration group when a
            // device argument is given.
            string langCode = OptionsMenuViewModel.GetLanguageCode();
            List<Configuration> configs = new List<Configuration>();// specify a list of items

            Configuration configFeature = null;
            try
            {
                // Only the first call proceeds; later calls return at once until
                // GetSaveConfigurationStatus clears the flag.
                if (!isAgentSaveCCConfigSent == true)
                {
                    isAgentSaveCCConfigSent = true;
                }
                else
                {
                    return;
                }

                deviceSelected = SelectedDevice;
                bool isDefaultHSFromSoftware = false;
                if (deviceSelected != null && deviceSelected.GroupConfigurationSettings != null)
                {
                    // Rows are picked by group name. Softphone rows are always taken; headset and
                    // softphone integration rows are taken only when no device argument is given.
                    List<GroupConfigurationSettings> groupConfigurationSettings = deviceSelected.GroupConfigurationSettings;
                    foreach (var itemGroups in groupConfigurationSettings)
                    {
                        if (itemGroups.DeviceSettings != null)
                        {
                            foreach (var itemSettings in itemGroups.DeviceSettings)
                            {
                                if (itemSettings.FeatureGroupName == Resources.Softphone_HSUP)
                                {
                                    configFeature = new Configuration();
                                    configFeature.FeatureName = itemSettings.FeatureName;
                                    configFeature.FeatureValue = !string.IsNullOrEmpty(itemSettings.SelectedFeatureItem) ? itemSettings.SelectedFeatureItem : string.Empty;
                                    configFeature.IsLocked = itemSettings.IsLocked;
                                    configFeature.Preference = itemSettings.Preference;
                                    configs.Add(configFeature);
                                }
                                if (device == null && itemSettings.FeatureGroupName == Resources.Headset_HSUP)
                                {
                                    configFeature = new Configuration();
                                    configFeature.FeatureName = itemSettings.FeatureName;
                                    // The headset value keeps the text before the first "(" with
                                    // trailing spaces trimmed. For example, "Model X (USB)"
                                    // becomes "Model X".
                                    configFeature.FeatureValue = !string.IsNullOrEmpty(itemSettings.SelectedFeatureItem) ? itemSettings.SelectedFeatureItem.Split('(').FirstOrDefault().TrimEnd() : string.Empty;
                                    configFeature.IsLocked = itemSettings.IsLocked;
                                    configFeature.Preference = itemSettings.Preference;
                                    configs.Add(configFeature);
                                }
                                if (device == null && itemSettings.FeatureGroupName == Resources.Softphone_Integration_HSUP)
                                {
                                    configFeature = new Configuration();
                                    configFeature.FeatureName = itemSettings.FeatureName;
                                    configFeature.FeatureValue = itemSettings.SelectedFeatureItem;
                                    configFeature.IsLocked = itemSettings.IsLocked;
                                    configFeature.Preference = itemSettings.Preference;
                                    configs.Add(configFeature);
                                }
                            }
                        }
                    }
                }

                // When a device is given, deviceSelected is replaced by a new softphone
                // pseudo-device, so a later failure window shows the softphone name. The device's
                // product name becomes the default headset value.
                if (device != null)
                {
                    deviceSelected = new DeviceConfigurationSettings();
                    deviceSelected.DeviceId = "HeadSetupPro";
                    deviceSelected.DeviceName = Resources.Softphone;
                    deviceSelected.IfwAdapter = (int)DeviceAdapterEnum.HSUP_SoftPhone;
                    configFeature = new Configuration();
                    configFeature.FeatureName = SP_FeatureName.Default_Headset_HSUP.ToString();
                    configFeature.FeatureValue = device.ProductName;
                    configFeature.IsLocked = false;
                    configFeature.Preference = ConfigurationPreference.User;
                    configs.Add(configFeature);
                    DeviceInfo softphoneInfo = new DeviceInfo { deviceName = "HeadSetupPro", deviceId = "HeadSetupPro", ifwAdapter = 0 };
                    // The softphone integration group is rebuilt from the configuration file for
                    // the softphone pseudo-device, and four of its features are copied from it:
                    // busy light, busy light integration level, headset status sync and mute
                    // notification.
                    GroupConfigurationSettings softphoneIntegrationGroup = GetSoftphoneIntegration(GetDeviceConfiguration(ReadDeviceConfigFromFile(), softphoneInfo).GroupConfigurationSettings
                        .FirstOrDefault(nme => nme.FeatureGroupName == SoftphoneTabGroups.Softphone_Integration_HSUP.ToString()),
                        langCode, softphoneInfo);

                    foreach (var featureItem in softphoneIntegrationGroup.DeviceSettings)
                    {
                        if (featureItem.FeatureName == SP_FeatureName.Busy_Light_HSUP.ToString())
                        {
                            configFeature = new Configuration();
                            configFeature.FeatureName = featureItem.FeatureName;
                            configFeature.FeatureValue = featureItem.SelectedFeatureItem;
                            configFeature.IsLocked = featureItem.IsLocked;
                            configFeature.Preference = featureItem.Preference;
                            configs.Add(configFeature);
                        }
                        if (featureItem.FeatureName == SP_FeatureName.Busy_Light_Integration_Level_HSUP.ToString())
                        {
                            configFeature = new Configuration();
                            configFeature.FeatureName = featureItem.FeatureName;
                            configFeature.FeatureValue = featureItem.SelectedFeatureItem;
                            configFeature.IsLocked = featureItem.IsLocked;
                            configFeature.Preference = featureItem.Preference;
                            configs.Add(configFeature);
                        }
                        if (featureItem.FeatureName == SP_FeatureName.Headset_Status_Sync_HSUP.ToString())
                        {
                            configFeature = new Configuration();
                            configFeature.FeatureName = featureItem.FeatureName;
                            configFeature.FeatureValue = featureItem.SelectedFeatureItem;
                            configFeature.IsLocked = featureItem.IsLocked;
                            configFeature.Preference = featureItem.Preference;
                            configs.Add(configFeature);
                        }
                        if (featureItem.FeatureName == SP_FeatureName.Mute_Notification_HSUP.ToString())
                        {
                            configFeature = new Configuration();
                            configFeature.FeatureName = featureItem.FeatureName;
                            configFeature.FeatureValue = featureItem.SelectedFeatureItem;
                            configFeature.IsLocked = featureItem.IsLocked;
                            configFeature.Preference = featureItem.Preference;
                            configs.Add(configFeature);
                        }
                    }
                }
                if (!isDefaultHSFromSoftware)
                {
                    // The three checkbox states are turned into enum names (enabled or disabled,
                    // on or off) and sent unlocked with user preference.
                    configFeature = new Configuration();
                    configFeature.FeatureName = SP_FeatureName.Disable_Call_Control_HSUP.ToString();
                    configFeature.FeatureValue = this.IsDisableCCChecked ? SP_DisableCC.Disable_Call_Control_Enabled_HSUP.ToString() : SP_DisableCC.Disable_Call_Control_Disabled_HSUP.ToString();
                    configFeature.IsLocked = false;
                    configFeature.Preference = ConfigurationPreference.User;
                    configs.Add(configFeature);

                    configFeature = new Configuration();
                    configFeature.FeatureName = SP_FeatureName.Pause_Media_HSUP.ToString();
                    configFeature.FeatureValue = this.IsPauseMediaChecked ? SP_PauseMedia.Pause_Media_Enabled_HSUP.ToString() : SP_PauseMedia.Pause_Media_Disabled_HSUP.ToString();
                    configFeature.IsLocked = false;
                    configFeature.Preference = ConfigurationPreference.User;
                    configs.Add(configFeature);

                    configFeature = new Configuration();
                    configFeature.FeatureName = SP_FeatureName.Always_Audio_HSUP.ToString();
                    configFeature.FeatureValue = this.IsAlwaysAudioChecked ? SP_AlwaysAudio.Always_Audio_ON_HSUP.ToString() : SP_AlwaysAudio.Always_Audio_OFF_HSUP.ToString();
                    configFeature.IsLocked = false;
                    configFeature.Preference = ConfigurationPreference.User;
                    configs.Add(configFeature);

                    isDefaultHSFromSoftware = true;
                }

                // Unlike the device save, the softphone save writes the full JSON to the log. It
                // is sent under the fixed id "HeadSetupPro", and the controls stay disabled until
                // the status callback.
                string changedConfigurationJson = JsonConvert.SerializeObject(configs);
                IsSaveButtonEnabled = false;
                EnableOtherControlDuringConfiguration(false);
                CommonService.LogMsg("Calling Agent Method to Save Softphone Settings Configuration" + changedConfigurationJson);
                ISetChangedConfigs("HeadSetupPro", changedConfigurationJson);
            }
            catch (Exception exception)
            {
                CommonService.LogError("SaveSoftPhoneSettings: " + exception.Message + exception.StackTrace);
            }
        }

        /// <summary>
        /// Called when the configuration save completes; displays the failure of the configuration
        /// </summary>
        /// <param name="isSucess">true if configuration was successful else false</param>
        public void GetSaveConfigurationStatus(bool isSucess)
        {
            // The softphone guard is cleared and the controls are re-enabled for every result;
            // only a failure shows a window, naming the last saved device or nothing.
            isAgentSaveCCConfigSent = false;
            EnableOtherControlDuringConfiguration(true);

            ConfigurationStatusWindow configurationStatusWindow = null;
            string devname = deviceSelected != null ? deviceSelected.DeviceName : string.Empty;

            if (!isSucess)
            {
                configurationStatusWindow = new ConfigurationStatusWindow(Resources.ConfigurationFailed, "Failure", devname);
                ShowConfigurationStatusWindow(configurationStatusWindow);
            }
        }

        /// <summary>
        /// Called when the reset configuration completes
        /// </summary>
        /// <param name="isSucess">true if reset configuration was successful else false</param>
        public void GetResetConfigurationStatus(bool isSucess)
        {
            // The reset callback re-enables the controls but leaves isAgentSaveCCConfigSent as it
            // is.
            EnableOtherControlDuringConfiguration(true);

            ConfigurationStatusWindow configurationStatusWindow = null;
            string devname = deviceSelected != null ? deviceSelected.DeviceName : string.Empty;

            // Only a successful reset shows a window.
            if (isSucess)
            {
                configurationStatusWindow = new ConfigurationStatusWindow(Resources.RestoreConfigurationSuccessful, "Successful", devname);
                ShowConfigurationStatusWindow(configurationStatusWindow);
            }
        }

        private void DisplayPopupToRemoveDevice(DeviceConfigurationSettings deviceSelected)
        {
            ConfigurationStatusWindow configurationStatusWindow = null;
            // Dect and Modi share one message and Connexant has another; any other adapter shows
            // nothing. SaveButton_Click calls this only for Connexant or Dect.
            if (deviceSelected.IfwAdapter == (int)DeviceAdapterEnum.Dect || deviceSelected.IfwAdapter == (int)DeviceAdapterEnum.Modi)
            {
                configurationStatusWindow = new ConfigurationStatusWindow(Resources.RemoveDectDeviceForConifguration, "RemoveDevice", string.Empty);
            }
            else if (deviceSelected.IfwAdapter == (int)DeviceAdapterEnum.Connexant)
            {
                configurationStatusWindow = new ConfigurationStatusWindow(Resources.RemoveConnexantDeviceForConifguration, "RemoveDevice", string.Empty);
            }
            if (configurationStatusWindow != null)
                ShowConfigurationStatusWindow(configurationStatusWindow);
        }

        /// <summary>
        /// Called When the ConfigurationStatus Window is closed
        /// </summary>
        /// <param name="sender">a value that is required for a Closing Event</param>
        /// <param name="e">a value that is required for a Closing Event</param>
        private void configurationStatusWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            CommonService.LogMsg("ConfigurationStatus Window Closed");
            // Restores the main window's opacity once the status window closes.
            CommonService.SetMainWindowNormalOpacity();
        }

        /// <summary>
        /// Enables or disables the other controls during a configuration
        /// </summary>
        public void EnableOtherControlDuringConfiguration(bool isEnable)
        {
            // The restore button, the tab control, the options menu and tab access all follow the
            // one flag. It is false before a save is sent and true again in the status callbacks.
            IsRestoreButtonEnabled = isEnable;
            IsTabControlEnabled = isEnable;
            OptionsMenuViewModel.IsOptionsMenuEnabled = isEnable;
            ((MainWindow)MainWindow).SetTabAccessibilty(isEnable, false);
        }
        #endregion

        #endregion
    }
}
