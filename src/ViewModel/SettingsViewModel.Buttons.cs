/*
 * Works out, for the device picked in the settings view, whether the Save button is enabled, which
 * optional controls and reboot or warning messages show, and whether the softphone drop-downs are
 * locked. It also handles transfer-call callbacks, page refreshes, opening the Windows Sound
 * control panel and sidetone mute updates. UpdateSaveRestoreButton has two paths. The
 * "HeadSetupPro" entry compares its UI selections with a list rebuilt from stored defaults and the
 * agent's softphone configs. Physical devices compare their UI rows with the configs in their
 * connected-device entry. State is shared through static members of MainWindowViewModel and
 * UpdatesViewModel and through bound properties such as IsSaveButtonEnabled, and most methods log
 * exceptions through CommonService.LogError instead of rethrowing.
 */
using HeadSetupProUI.Constants;
using HeadSetupProUI.Converters;
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;
using HeadSetupProUI.Properties;
using HeadSetupProUI.View;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using static HeadSetupProUI.Constants.AgentEventMap;

namespace HeadSetupProUI.ViewModel
{
    public partial class SettingsViewModel : ViewModelBase
    {
        #region Public methods

        /// <summary>
        /// Recomputes IsSaveButtonEnabled plus the reboot, Always Audio and Disable Call Control
        /// flags from current view-model state. If an exception is thrown part-way, it is logged
        /// and any flags already set keep their new values.
        /// </summary>
        public void UpdateSaveRestoreButton(bool isCallBackRecieved)
        {
            try
            {
                var connectedDevices = UpdatesViewModel.connectedDevicesList;
                // Holds the agent's Default_Softphone_HSUP config, if one was received; near the
                // end of the HeadSetupPro path its Preference decides whether the softphone
                // drop-downs stay editable.
                Configuration _defaultSoftphoneConfigs = null;
                if (MainWindowViewModel.connectedSoftPhoneSettings != null && MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs != null)
                {
                    _defaultSoftphoneConfigs = MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs.Where(s => s.FeatureName == SP_FeatureName.Default_Softphone_HSUP.ToString()).FirstOrDefault();
                }
                var deviceSelected = this.SelectedDevice;
                string defaultDeviceSelected = string.Empty;
                if (deviceSelected != null)
                {
                    // Null groups are removed from the device's own list, in place, so the loops
                    // and SelectMany below never dereference a null group.
                    deviceSelected.GroupConfigurationSettings.RemoveAll(gcs => gcs == null);
                }
                // The entry with DeviceId "HeadSetupPro" is handled entirely inside this block,
                // which returns early, so the device-config comparison further down never runs for
                // it.
                if (deviceSelected != null && deviceSelected.DeviceId == "HeadSetupPro")
                {
                    // For this entry the reboot message is always hidden; only the physical-device
                    // path can make it visible.
                    IsRebootMessageVisible = Visibility.Collapsed;
                    if (this.generalConfigurationSettings != null && this.generalConfigurationSettings.GroupConfigurationSettings != null)
                    {
                        // Collects the non-blank UI selections in group-then-setting order; the
                        // order matters because the list is later compared with SequenceEqual.
                        List<string> settingsValues = new List<string>();

                        foreach (GroupConfigurationSettings groupItem in deviceSelected.GroupConfigurationSettings)
                        {
                            if (groupItem.DeviceSettings != null)
                            {
                                foreach (DeviceSetting devSetting in groupItem.DeviceSettings)
                                {
                                    if (!string.IsNullOrWhiteSpace(devSetting.SelectedFeatureItem))
                                    {
                                        settingsValues.Add(devSetting.SelectedFeatureItem);
                                    }

                                    // The headset group's selection is recorded even when blank,
                                    // and if several rows share that group name the last one wins.
                                    if (devSetting.FeatureGroupName == Resources.HeadsetGroupName)
                                    {
                                        defaultDeviceSelected = devSetting.SelectedFeatureItem;
                                    }
                                }
                            }
                        }

                        // Builds the expected list in the same order as the UI rows: default
                        // headset and default softphone, then, with four groups, busy light, busy
                        // light integration level, headset status sync and mute notification. For
                        // example, UI ["Headset A", "Softphone B"] against expected ["Headset A",
                        // "Softphone C"] gives SequenceEqual false, returnValueSF 1 and an enabled
                        // Save button.
                        List<string> headSetupProConfigFeature = new List<string>();
                        string defaultheadset = GetDefaultHeadset();
                        if (!string.IsNullOrWhiteSpace(defaultheadset))
                        {
                            headSetupProConfigFeature.Add(defaultheadset);
                        }

                        string defaultSoftphone = GetDefaultSoftPhone();
                        if (!string.IsNullOrWhiteSpace(defaultSoftphone))
                        {
                            headSetupProConfigFeature.Add(defaultSoftphone);
                        }

                        // Only when exactly four groups are shown are the softphone feature values
                        // appended; with any other count the expected list holds just the headset
                        // and softphone defaults.
                        if (deviceSelected.GroupConfigurationSettings.Count == 4)
                        {
                            Configuration _softphoneConfigs = null;
                            DeviceInfo? defaultDevice = null;
                            // An InvalidOperationException while reading connectedDevices is
                            // swallowed and leaves defaultDevice null, so none of the four feature
                            // values below are added.
                            try
                            {
                                    if (MainWindowViewModel.connectedDevices != null)
                                        defaultDevice = MainWindowViewModel.connectedDevices.Where(x => x.isDefault).Cast<DeviceInfo?>().FirstOrDefault();
                            }catch(InvalidOperationException)
                            {

                            }
                             
                            List<string> softphoneFeaturesList = null;
                            if (defaultDevice != null && !string.IsNullOrWhiteSpace(defaultDevice.Value.softphoneFeatures))
                            {
                                // softphoneFeatures is a JSON array of feature names; a feature's
                                // value is expected only if some entry contains that feature's
                                // name.
                                softphoneFeaturesList = JsonConvert.DeserializeObject<List<string>>(defaultDevice.Value.softphoneFeatures);
                            }
                            if (MainWindowViewModel.connectedSoftPhoneSettings != null && MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs != null)
                            {
                                _softphoneConfigs = MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs.Where(s => s.FeatureName == SP_FeatureName.Busy_Light_HSUP.ToString()).FirstOrDefault();
                            }
                            // Each softphone feature is added only when the agent sent a non-blank
                            // value and the default device lists the feature, so unsupported
                            // features never count as a difference.
                            if (_softphoneConfigs != null && !string.IsNullOrWhiteSpace(_softphoneConfigs.FeatureValue) && softphoneFeaturesList != null && softphoneFeaturesList.Any(y => y.Contains(_softphoneConfigs.FeatureName)))
                            {
                                headSetupProConfigFeature.Add(_softphoneConfigs.FeatureValue);
                            }
                            if (MainWindowViewModel.connectedSoftPhoneSettings != null && MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs != null)
                            {
                                _softphoneConfigs = MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs.Where(s => s.FeatureName == SP_FeatureName.Busy_Light_Integration_Level_HSUP.ToString()).FirstOrDefault();
                            }
                            // The integration level also skips the value "NA", so an unavailable
                            // level adds nothing to the expected list.
                            if (_softphoneConfigs != null && !string.IsNullOrWhiteSpace(_softphoneConfigs.FeatureValue) && !_softphoneConfigs.FeatureValue.Equals("NA") && softphoneFeaturesList != null && softphoneFeaturesList.Any(y => y.Contains(_softphoneConfigs.FeatureName)))
                            {
                                headSetupProConfigFeature.Add(_softphoneConfigs.FeatureValue);
                            }
                            if (MainWindowViewModel.connectedSoftPhoneSettings != null && MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs != null)
                            {
                                _softphoneConfigs = MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs.Where(s => s.FeatureName == SP_FeatureName.Headset_Status_Sync_HSUP.ToString()).FirstOrDefault();
                            }
                            if (_softphoneConfigs != null && !string.IsNullOrWhiteSpace(_softphoneConfigs.FeatureValue) && softphoneFeaturesList != null && softphoneFeaturesList.Any(y => y.Contains(_softphoneConfigs.FeatureName)))
                            {
                                headSetupProConfigFeature.Add(_softphoneConfigs.FeatureValue);
                            }
                            if (MainWindowViewModel.connectedSoftPhoneSettings != null && MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs != null)
                            {
                                _softphoneConfigs = MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs.Where(s => s.FeatureName == SP_FeatureName.Mute_Notification_HSUP.ToString()).FirstOrDefault();
                            }
                            if (_softphoneConfigs != null && !string.IsNullOrWhiteSpace(_softphoneConfigs.FeatureValue) && softphoneFeaturesList != null && softphoneFeaturesList.Any(y => y.Contains(_softphoneConfigs.FeatureName)))
                            {
                                headSetupProConfigFeature.Add(_softphoneConfigs.FeatureValue);
                            }
                        }
                        // The two counters only matter as zero or non-zero; a single mismatch in
                        // either enables Save.
                        int returnValueSF = 0;

                        if (settingsValues != null && headSetupProConfigFeature != null && !settingsValues.SequenceEqual(headSetupProConfigFeature))
                        {
                            returnValueSF = returnValueSF + 1;
                        }

                        int returnValueCC = 0;

                        // Each checkbox is compared with the value returned by its Get...Setting
                        // helper, and any mismatch counts as an unsaved change.
                        if (this.IsDisableCCChecked != GetDisableCCSetting())
                        {
                            returnValueCC = returnValueCC + 1;
                        }

                        if (IsPauseMediaChecked != GetPauseMediaSetting())
                        {
                            returnValueCC = returnValueCC + 1;
                        }

                        if (IsAlwaysAudioChecked != GetAlwaysAudioSetting())
                        {
                            returnValueCC = returnValueCC + 1;
                        }

                        if (returnValueCC > 0 || returnValueSF > 0)
                        {
                            IsSaveButtonEnabled = true;
                        }
                        else
                        {
                            IsSaveButtonEnabled = false;
                        }

                        // Runs only when the headset group has a selection, and sets the
                        // visibility of the Always Audio and Disable Call Control options for that
                        // headset.
                        if (!string.IsNullOrWhiteSpace(defaultDeviceSelected))
                        {
                            DeviceInfo? defaultDevice = null;
                            // The selection text is matched on the part before the first '(' after
                            // trimming, e.g. "Headset X (USB)" matches deviceName "Headset X".
                            // This lookup uses UpdatesViewModel.connectedDevicesList, not
                            // MainWindowViewModel.connectedDevices.
                            defaultDevice = connectedDevices.Where(x => x.deviceName == defaultDeviceSelected.Split('(').FirstOrDefault().Trim()).Cast<DeviceInfo?>().FirstOrDefault();
                            if (defaultDevice != null && !string.IsNullOrWhiteSpace(defaultDevice.Value.softphoneFeatures))
                            {
                                var softphoneFeaturesList = JsonConvert.DeserializeObject<List<string>>(defaultDevice.Value.softphoneFeatures);
                                if (softphoneFeaturesList != null && softphoneFeaturesList.Count > 0)
                                {
                                    // Always Audio is shown only when the feature list has an
                                    // entry exactly equal to the Always_Audio_HSUP name; a
                                    // missing, empty or null list hides it.
                                    if (softphoneFeaturesList.Contains(SP_FeatureName.Always_Audio_HSUP.ToString()))
                                    {
                                        IsAlwaysAudioVisible = Visibility.Visible;
                                    }
                                    else
                                    {
                                        IsAlwaysAudioVisible = Visibility.Collapsed;
                                    }
                                }
                                else
                                {
                                    IsAlwaysAudioVisible = Visibility.Collapsed;
                                }
                            }
                            else
                            {
                                IsAlwaysAudioVisible = Visibility.Collapsed;
                            }
                            // A matched device without dual softphone support shows the Disable
                            // Call Control option and message, sets TabHeight "391" and locks the
                            // softphone drop-downs. No match, or a device with dual support, takes
                            // the else branch.
                            if (defaultDevice != null && !defaultDevice.Value.dualSoftphoneSupport)
                            {
                                IsDisableCCVisible = Visibility.Visible;
                                IsDisableCCMessageVisible = Visibility.Visible;
                                TabHeight = "391";
                                DisableSPDropDown(true);

                            }
                            else
                            {
                                IsDisableCCVisible = Visibility.Collapsed;
                                IsDisableCCMessageVisible = Visibility.Collapsed;
                                TabHeight = "398";
                                // In the else branch the drop-downs are locked only when the
                                // default-softphone config has Tenant preference; any other
                                // preference leaves them editable.
                                if (_defaultSoftphoneConfigs != null)
                                {
                                    if (_defaultSoftphoneConfigs.Preference == ConfigurationPreference.Tenant)
                                    {
                                        DisableSPDropDown(true);
                                    }
                                    else
                                    {
                                        DisableSPDropDown(false);
                                    }
                                }
                                else
                                {
                                    // Without a Default_Softphone_HSUP config the drop-downs stay
                                    // editable, and the log shows how many configs were received,
                                    // or nothing when the settings or list are null.
                                    CommonService.LogError("(UpdateSaveRestoreButton)-Received empty SoftPhoneSettings from Agent :: CCConfigs: " + MainWindowViewModel.connectedSoftPhoneSettings?.CCConfigs?.Count);
                                    DisableSPDropDown(false);
                                }
                            }
                        }

                    }
                    return;
                }
                // Physical-device path: the Disable Call Control message is always hidden here,
                // while the option itself is shown whenever a device is selected and the list is
                // non-empty.
                IsDisableCCMessageVisible = Visibility.Collapsed;
                if (deviceSelected != null && connectedDevices != null && connectedDevices.Count > 0)
                {
                    IsDisableCCVisible = Visibility.Visible;
                    TabHeight = "400";
                    // The connected entry is found by DeviceId, and its configs string holds the
                    // device's current values.
                    var device = connectedDevices.FirstOrDefault(x => x.deviceId == deviceSelected.DeviceId);
                    List<Configuration> deviceConfigurationSettings = DeserializeConfigValues(device.configs);
                    // When the device reports no configs, the Save button and reboot message keep
                    // whatever state they already had.
                    if (deviceConfigurationSettings != null && deviceConfigurationSettings.Count > 0)
                    {
                        //#58341 Filter out unsupported config from the deviceConfigurationSettings
                        deviceConfigurationSettings.RemoveAll(x => x.FeatureValue == "NA");

                        //#59593 Removed feature name Boost_Charge as it is no longer a configurable option.
                        deviceConfigurationSettings.RemoveAll(x => x.FeatureName == "Boost_Charge");

                        List<DeviceSetting> deviceSettings = deviceSelected.GroupConfigurationSettings.SelectMany(x => x.DeviceSettings).ToList();
                        // Keeps the device configs that no UI row matches on both name and
                        // selected value, i.e. pending changes. If the device reports Feature X =
                        // "On" and the UI selects "Off", X is kept; if the UI also selects "On",
                        // it is dropped. Configs without any UI row are also kept.
                        List<Configuration> configurationSettings = deviceConfigurationSettings.Where(p => !deviceSettings.Any(l => p.FeatureName == l.FeatureName && p.FeatureValue == l.SelectedFeatureItem)).ToList();
                        // Requires at least one kept config to belong to a UI row with a non-null
                        // selection, so configs that exist only on the device never enable Save.
                        bool isSettingsHasValue = configurationSettings.Any(r => deviceSettings.Where(d => d.SelectedFeatureItem != null).Select(s => s.FeatureName).ToList().Contains(r.FeatureName));
                        // Pending changes whose UI row marks IsRebootRequired as YES.
                        List<Configuration> rebootConfigurationSettings = configurationSettings.Where(p => deviceSettings.Any(l => p.FeatureName == l.FeatureName && l.IsRebootRequired == IsConfigForDeviceReboot.YES.ToString())).ToList();
                        // Pending drop-down changes whose row marks IsWarningRequired as YES and
                        // whose config has non-null Options.
                        List<Configuration> warningConfigurationSettings = configurationSettings.Where(p => deviceSettings.Any(l => p.FeatureName == l.FeatureName && l.IsWarningRequired == IsConfigForDeviceReboot.YES.ToString() && l.ControlType== DeviceSettingControlType.DropDown.ToString()) && p.Options != null).ToList();
                        // True when any pending change's feature name equals a ModiRebootConfigs
                        // member name.
                        bool modiRebootConfigurationSettings = configurationSettings.Any(r => Enum.GetNames(typeof(ModiRebootConfigs)).ToList().Select(s => s.ToString()).Contains(r.FeatureName));

                        if (configurationSettings != null && configurationSettings.Count > 0 && isSettingsHasValue !=false)
                        {
                            // The adapter type picks the message. iD shows the reboot text when
                            // any reboot change exists, else the warning text. MODI depends on
                            // MODI reboot configs and firmware. Other adapters hide it.
                            switch (deviceSelected.IfwAdapter)
                            {
                                case (int)HeadsetAdapter.iD:
                                    if (rebootConfigurationSettings != null && rebootConfigurationSettings.Count > 0 || warningConfigurationSettings != null && warningConfigurationSettings.Count > 0)
                                    {
                                        IsRebootMessageVisible = Visibility.Visible;
                                        if (rebootConfigurationSettings.Count > 0)
                                        {
                                            RebootWarningMsg = Resources.RebootDevice;
                                        }
                                        else if (warningConfigurationSettings.Count > 0)
                                        {
                                            RebootWarningMsg = Resources.WarningDeviceMsg;
                                        }
                                    }
                                    else
                                    {
                                        IsRebootMessageVisible = Visibility.Collapsed;
                                    }
                                    break;
                                case (int)HeadsetAdapter.MODI:
                                    // System.Version compares each numeric part, so firmware
                                    // "1.3.46" shows the message but "1.3.45" does not. A firmware
                                    // string that cannot be parsed throws, and the outer catch
                                    // logs it.
                                    var fwVer = new System.Version(device.firmwareVersion);
                                    var fwMinVer = new System.Version("1.3.45");
                                    RebootWarningMsg = Resources.RebootDevice;
                                    IsRebootMessageVisible = modiRebootConfigurationSettings && fwVer > fwMinVer ? Visibility.Visible : Visibility.Collapsed;
                                    break;
                                default:
                                    IsRebootMessageVisible = Visibility.Collapsed;
                                    break;
                            }
                            // Even with pending changes, Save is enabled only while
                            // EnableSettingsTabControl is true.
                            IsSaveButtonEnabled = EnableSettingsTabControl == true ? true : false;
                        }
                        else
                        {
                            // With no pending changes, or none tied to a selected UI row, both the
                            // message and Save are turned off.
                            IsRebootMessageVisible = Visibility.Collapsed;
                            IsSaveButtonEnabled = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError($"UpdateSaveRestoreButton: {ex.Message}{ex.StackTrace}");
            }
        }

        /// <summary>
        /// Sets IsFeatureDisabled on every setting in the softphone group of the selected device
        /// and leaves other groups alone; it does nothing when no device or group list is present.
        /// </summary>
        public void DisableSPDropDown(bool isDropDownDisabled)
        {
            try
            {
                var deviceSelected = this.SelectedDevice;
                List<GroupConfigurationSettings> groupConfigurationSettings = null;
                if (deviceSelected != null)
                {
                    groupConfigurationSettings = deviceSelected.GroupConfigurationSettings;
                    if (groupConfigurationSettings != null)
                    {
                        foreach (GroupConfigurationSettings groupItem in groupConfigurationSettings)
                        {
                            if (groupItem.DeviceSettings != null)
                            {
                                foreach (DeviceSetting devSetting in groupItem.DeviceSettings)
                                {
                                    if (devSetting.FeatureGroupName == Resources.SoftphoneGroupName)
                                    {
                                        devSetting.IsFeatureDisabled = isDropDownDisabled;
                                    }
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception e)
            {
                CommonService.LogError("DisableSPDropDown: " + e.Message + e.StackTrace);
            }
        }



        /// <summary>
        /// Any value other than enablecall turns call transfer off, and the settings page is then
        /// rebuilt.
        /// </summary>
        public void CallBackForTransferCall(int val)
        {
            if (val == (int)TransferCallAction.enablecall)
            {
                isCallTransferEnabled = true;
            }
            else if (val != (int)TransferCallAction.enablecall)
            {
                isCallTransferEnabled = false;
            }
            RefreshSettingsPage();
        }



        /// <summary>
        /// Clears the reboot message and Save state first, so the rebuild from
        /// MainWindowViewModel.connectedDevices starts with no pending-change indication.
        /// </summary>
        public void RefreshSettingsPage()
        {
            try
            {
                IsRebootMessageVisible = Visibility.Collapsed;
                IsSaveButtonEnabled = false;
                var connectedDevices = MainWindowViewModel.connectedDevices;
                UpdateSettingsPage(connectedDevices);
            }
            catch (Exception e)
            {
                CommonService.LogError("RefreshSettingsPage: " + e.Message + e.StackTrace);
            }
        }
        #endregion

        #region Button event

        /// <summary>
        /// The configure command can always run.
        /// </summary>
        private bool CanConfigureExecute(object obj)
        {
            return true;
        }

        private void ConfigureButton_Click(object obj)
        {
            try
            {
                // Launches the Windows Sound control panel through the shell; if it fails to
                // start, the error is logged and nothing else changes.
                Process.Start("mmsys.cpl");
            }
            catch (Exception ex)
            {
                CommonService.LogError("ConfigureButton_Click: " + ex.Message + ex.StackTrace);
            }
        }

        private bool CanDisableCCExecute(object obj)
        {
            return true;
        }

        /// <summary>
        /// Toggling Disable Call Control recomputes the Save button right away, because the
        /// checkbox is one of the values compared with stored settings.
        /// </summary>
        private void DisableCallControl_Click(object obj)
        {
            try
            {
                UpdateSaveRestoreButton(IsCallBackRecieved);
            }
            catch (Exception e)
            {
                CommonService.LogError("DisableCallControl_Click: " + e.Message + e.StackTrace);
            }
           
        }

        /// <summary>
        /// Updates the Sidetone_Modi row of the selected device in a copy of ConfigurationSettings,
        /// then assigns a new collection, so the property's setter runs with the updated rows. Any
        /// null on the lookup path is caught and logged.
        /// </summary>
        public void SidetoneMuteStatusToggled(int sliderValue, int muteStatus)
        {
            try
            {
                var settingsTabInfo = ConfigurationSettings.ToList();
                var selectedDeviceSettings = settingsTabInfo.FirstOrDefault(x => x.DeviceName.Equals(this.SelectedDevice.DeviceName));
                // The group is chosen when its FeatureGroupName is a substring of the
                // Sidetone_Modi name, not by equality.
                var groupItem = selectedDeviceSettings.GroupConfigurationSettings.FirstOrDefault(y => SelectedFeatureName.Sidetone_Modi.ToString().Contains(y.FeatureGroupName));
                var settingsRow = groupItem.DeviceSettings.FirstOrDefault(c => c.FeatureName.Equals(SelectedFeatureName.Sidetone_Modi.ToString()));
                // Enables the row's delete button and sets both the value and the selected value
                // to the slider position.
                settingsRow.IsDeleteButtonEnabled = true;
                settingsRow.IntegerUpDownValue = sliderValue;
                settingsRow.IntegerUpDownSelectedValue = sliderValue;

                // Mute status values other than Mute and UnMute leave the current icon unchanged;
                // the images load from the Logos folder under localFolderPath.
                if (muteStatus == (int)HeadsetMuteStatus.Mute)
                {
                    settingsRow.ButtonImage = new BitmapImage(new Uri($@"{localFolderPath}\Logos\sidetone_mute.png"));
                }
                else if (muteStatus == (int)HeadsetMuteStatus.UnMute)
                {
                    settingsRow.ButtonImage = new BitmapImage(new Uri($@"{localFolderPath}\Logos\sidetone_unmute.png"));
                }
                ConfigurationSettings = new ObservableCollection<DeviceConfigurationSettings>(settingsTabInfo);
            }
            catch (Exception e)
            {
                CommonService.LogError("SidetoneMuteStatusToggled: " + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Returns the selectedDevice backing field directly.
        /// </summary>
        public DeviceConfigurationSettings GetSelectedDeviceInSettings()
        {
            return selectedDevice;
        }
        #endregion
    }
}
