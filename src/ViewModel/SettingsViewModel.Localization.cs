/*
 * Turns the device's settings groups into localized entries for the settings page, and handles
 * that page's restore, Bluetooth-name check and voice-prompt language text.
 * PopulateLocalizedFeatureNameValuesAndGroup walks each group and setting, matches every setting
 * by feature name against the values the device reported, and builds a new entry with translated
 * texts, sizes, tooltips and control visibility. Settings that cannot be shown are dropped, and
 * empty groups are removed. GetResourceValue does every lookup, and GetVoicePromptLanguage fills
 * the shared VpLanguageChangeMsg table, which the build step reads later for the selected
 * language. RestoreButton_Click casts its command parameter to the view model and asks for a
 * configuration reset.
 */
using Newtonsoft.Json;
using HeadSetupProUI.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using HeadSetupProUI.Constants;

namespace HeadSetupProUI.ViewModel
{
    public partial class SettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Builds a new settings tree and never changes the input. Each input setting is matched by
        /// FeatureName against configurationsListFromDevice, the device's reported value and
        /// options, and yields zero, one or two output entries. If any step throws, the error is
        /// logged and the returned object may have no header fields and no groups, because those
        /// are assigned only after the whole loop has finished. If the input has no groups, the
        /// result keeps the device header and holds an empty group list.
        /// </summary>
        public DeviceConfigurationSettings PopulateLocalizedFeatureNameValuesAndGroup(DeviceConfigurationSettings deviceConfigurationSettings, List<Configuration> configurationsListFromDevice)
        {
            // One language code is read up front and used for every lookup below, so every text on
            // the page comes from the same culture.
            var languageCode = OptionsMenuViewModel.GetLanguageCode();
            DeviceConfigurationSettings deviceConfigSettingsToUI = new DeviceConfigurationSettings();
            List<GroupConfigurationSettings> groupConfigurations = new List<GroupConfigurationSettings>();
            // Holds a pending synthetic button entry that the dropdown branch can create. It is
            // added right after the current entry and then set back to null, so it is never added
            // twice.
            DeviceSetting deviceSetting = new DeviceSetting();
            var value = string.Empty;
            try
            {
                CommonService.LogMsg("Translating Settings Page");

                // A null or empty group list skips straight to the header copy below, so the page
                // gets the device fields and no groups.
                if (deviceConfigurationSettings.GroupConfigurationSettings != null && deviceConfigurationSettings.GroupConfigurationSettings.Count > 0)
                {
                    foreach (var groupConfigItem in deviceConfigurationSettings.GroupConfigurationSettings)
                    {
                        // count is never changed from 0. The check after the loop therefore
                        // collapses the group header only when no settings are left in the group.
                        int count = 0;
                        GroupConfigurationSettings groupSetting = new GroupConfigurationSettings();
                        groupSetting.FeatureGroupName = GetResourceValue(groupConfigItem.FeatureGroupName, languageCode);
                        groupSetting.FeatureGroupOrder = groupConfigItem.FeatureGroupOrder;
                        groupSetting.DeviceSettings = new List<DeviceSetting>();
                        foreach (DeviceSetting devSetting in groupConfigItem.DeviceSettings)
                        {
                            DeviceSetting devSettingItemToUI = new DeviceSetting();
                            devSettingItemToUI.FeatureGroupName = GetResourceValue(devSetting.FeatureGroupName, languageCode);
                            devSettingItemToUI.FeatureGroupOrder = devSetting.FeatureGroupOrder;
                            // The untranslated FeatureName is kept because every later match,
                            // filter and branch compares it against enum names. Only
                            // FeatureNameLocalized holds display text.
                            devSettingItemToUI.FeatureName = devSetting.FeatureName;
                            devSettingItemToUI.FeatureNameLocalized = GetResourceValue(devSetting.FeatureName, languageCode);
                            devSettingItemToUI.FeatureOrder = devSetting.FeatureOrder;
                            devSettingItemToUI.FeatureDescription = GetResourceValue(devSetting.FeatureDescription, languageCode);
                            
                            // The first reported configuration with the same feature name is used.
                            // The result is null when the device did not report this feature, and
                            // every later use of conf checks for that.
                            var conf = configurationsListFromDevice.FirstOrDefault(x => x.FeatureName.Equals(devSetting.FeatureName));
                            // For the boom arm placement feature, the two named device models get
                            // their own description text. Any other device name keeps the generic
                            // translated description set above.
                            if (conf != null && (conf.FeatureName == SelectedFeatureName.Boom_Arm_Placement_Modi.ToString()))
                            {
                                switch (deviceConfigurationSettings.DeviceName)
                                {
                                    case "SDW 30 HS":
                                        devSettingItemToUI.FeatureDescription = Properties.Resources.Boom_Arm_Placement_Description_Modi_SDW_30;
                                        break;
                                    case "SDW 60 HS":
                                        devSettingItemToUI.FeatureDescription = Properties.Resources.Boom_Arm_Placement_Description_Modi_SDW_60;
                                        break;

                                }
                            }
                            // A description measuring more than 175 wide gets a tooltip. A
                            // localized name wider than 130 gets tooltips on both the name and the
                            // button. Null texts are never measured.
                            if ((devSettingItemToUI.FeatureDescription != null) && GetNumberOfPixelForDescription(devSettingItemToUI.FeatureDescription).Width > 175)
                                devSettingItemToUI.IsToolTipEnabled = Visibility.Visible;
                            if ((devSettingItemToUI.FeatureNameLocalized != null) && (GetNumberOfPixelForDescription(devSettingItemToUI.FeatureNameLocalized).Width > 130))
                            {
                                devSettingItemToUI.FeatureNameToolTipEnabled = Visibility.Visible;
                                devSettingItemToUI.ButtonToolTipEnabled = Visibility.Visible;
                            }
                            
                            devSettingItemToUI.ControlType = devSetting.ControlType;
                            // The lock state is copied to the new object only near the end of the
                            // loop, so the margin is chosen from the input's lock state.
                            if (!devSetting.IsLocked)
                            {
                                devSettingItemToUI.ModeMargin = "8,4";
                            }
                            else if (devSetting.IsLocked)
                            {
                                devSettingItemToUI.ModeMargin = "6,3";
                            }
                            // ResourceManager returns null for a key it cannot find, so a setting
                            // with no translated name is skipped entirely and is never added to
                            // the group.
                            if (devSettingItemToUI.FeatureNameLocalized == null)
                            {
                                devSettingItemToUI = null;
                                continue;
                            }

                            // Buttons hide the dropdown and take their caption from the feature's
                            // own resource key. The Capricon pairing feature is the exception and
                            // uses its separate button-text key.
                            if (devSetting.ControlType == DeviceSettingControlType.Button.ToString() && devSettingItemToUI != null)
                            {
                                devSettingItemToUI.DropDownVisible = Visibility.Collapsed;
                                if (devSetting.FeatureName == DeviceConfigFeatures.Enable_Pairing_Mode_Capricon.ToString())
                                {
                                    devSettingItemToUI.ButtonText = GetResourceValue(DeviceConfigFeatures_BtnTextKey.Enable_Pairing_Mode_Capricon_btnText.ToString(), languageCode);
                                }
                                else
                                {
                                    devSettingItemToUI.ButtonText = GetResourceValue(devSetting.FeatureName, languageCode);
                                }

                                devSettingItemToUI.ButtonTooltipText = devSettingItemToUI.ButtonText;
                                devSettingItemToUI.ButtonToolTipEnabled = Visibility.Visible;
                                devSettingItemToUI.ButtonVisible = Visibility.Visible;
                                devSettingItemToUI.IsButtonEnabled = true;
                                // Button rows override the margin set above: "8,3" when unlocked
                                // and "6,3" when locked. The general rule gives "8,4" and "6,3".
                                if (!devSetting.IsLocked)
                                {
                                    devSettingItemToUI.ModeMargin = "8,3";
                                }
                                else if (devSetting.IsLocked)
                                {
                                    devSettingItemToUI.ModeMargin = "6,3";
                                }

                                // The enabled pairing-mode and clear-list Capricon states get a
                                // tighter tooltip and button margin.
                                if ((devSetting.SelectedFeatureItem == SelectedFeatureValue.Enable_Pairing_Mode_Enabled_Capricon.ToString()) || (devSetting.SelectedFeatureItem == SelectedFeatureValue.Clear_Paired_List_Enabled_Capricon.ToString()))
                                {
                                    devSettingItemToUI.ToolTipMargin = "0,1";
                                    devSettingItemToUI.ButtonMargin = "8,-2,8,6";
                                }
                                // The disabled Capricon states drop the whole entry. This runs
                                // after the button properties are set, so that work is discarded
                                // for these items.
                                if (devSetting.SelectedFeatureItem == SelectedFeatureValue.Enable_Pairing_Mode_Disabled_Capricon.ToString() || devSetting.SelectedFeatureItem == SelectedFeatureValue.Clear_Paired_List_Disabled_Capricon.ToString())
                                {
                                    devSettingItemToUI = null;
                                    continue;
                                }
                            }

                            // A dropdown needs reported options and a value other than "NA" to
                            // list choices. If either is missing, the else-if chain below lets
                            // three special features use other controls and drops any other
                            // dropdown.
                            if (devSetting.ControlType == DeviceSettingControlType.DropDown.ToString() && devSettingItemToUI != null)
                            {
                                devSettingItemToUI.ButtonVisible = Visibility.Collapsed;
                                devSettingItemToUI.DropDownVisible = Visibility.Visible;
                                devSettingItemToUI.ToolTipMargin = "0,1";
                                devSettingItemToUI.FeatureKeyValues = new Dictionary<string, string>();

                                if (conf != null && conf.Options != null && conf.Options.Count > 0 && conf.FeatureValue != "NA")
                                {
                                    // A blank reported value falls back to the first option.
                                    // Otherwise the device's own value is preselected.
                                    if (string.IsNullOrEmpty(conf.FeatureValue))
                                    {
                                        devSettingItemToUI.SelectedFeatureItem = conf.Options.FirstOrDefault();
                                    }
                                    else
                                    {
                                        devSettingItemToUI.SelectedFeatureItem = conf.FeatureValue;
                                    }

                                    // Each option becomes a key/value pair. The key is the raw
                                    // option and the value is its display text. Duplicate option
                                    // strings would make Add throw, which ends the build through
                                    // the outer catch.
                                    foreach (var item in conf.Options)
                                    {
                                        value = string.Empty;
                                        var itemValue = string.Empty;
                                        var stringR = string.Empty;
                                        
                                        //if colorMode is custom, set the properties
                                        if (item.Contains("_Manual_Custom_ABL_"))
                                        {
                                            // The last underscore-separated part of a custom color
                                            // option holds the RGB triple. For
                                            // "X_Manual_Custom_ABL_10,20,30", stringR is
                                            // "10,20,30" and itemValue is "X_Manual_Custom_ABL",
                                            // so the text becomes the translated name followed by
                                            // " - R:10, G:20, B:30".
                                            stringR = item.Split('_').Last();
                                            itemValue = item.Substring(0, (item.Length - (stringR.Length + 1)));
                                            value = GetResourceValue(itemValue, languageCode);
                                            if (!string.IsNullOrEmpty(stringR))
                                            {
                                                var rgb = stringR.Split(',');
                                                value = value + " - R:" + rgb[0] + ", G:" + rgb[1] + ", B:" + rgb[2];
                                            }

                                        }
                                        else
                                            value = GetResourceValue(item, languageCode);

                                        // Voice prompt options replace the translated text with
                                        // the language's own name. As a side effect,
                                        // GetVoicePromptLanguage records each option's change
                                        // message, which the later lookup for the selected item
                                        // depends on.
                                        if (conf.FeatureName == SelectedFeatureName.Voice_Prompt_Language_Duplex_BT.ToString())
                                        {
                                            value = GetVoicePromptLanguage(item);
                                        }
                                        devSettingItemToUI.FeatureKeyValues.Add(item, value);
                                    }
                                    // When the selected option is a custom color, the combo box is
                                    // narrowed to 155 and a color button shows the selected RGB.
                                    // Convert.ToByte needs each part to be 0 to 255, or it throws.
                                    if (devSettingItemToUI.SelectedFeatureItem.Contains("_Manual_Custom_ABL_"))
                                    {
                                        var selSettingValue = devSettingItemToUI.SelectedFeatureItem.Split('_').Last();
                                        var rgbValues = selSettingValue.Split(',');
                                        devSettingItemToUI.ComboBoxWidth = 155;
                                        devSettingItemToUI.CustomColorButtonVisible = Visibility.Visible;
                                        devSettingItemToUI.CustomColorButtonBackground =
                                                    new SolidColorBrush(Color.FromRgb(Convert.ToByte(rgbValues[0]), Convert.ToByte(rgbValues[1]), Convert.ToByte(rgbValues[2])));
                                    }
                                    // A Factory Reset or Clear Pairing MMI dropdown whose selected
                                    // value is the "enabled" state gets an extra button entry from
                                    // getFeatureProperty. That entry is added right after this
                                    // one. In every other case the pending entry is cleared to
                                    // null.
                                    deviceSetting = ((conf.FeatureName.Equals(SelectedFeatureName.Factory_Reset_Duplex_BT.ToString()) &&
                                        devSettingItemToUI.FeatureName.Equals(SelectedFeatureName.Factory_Reset_Duplex_BT.ToString()) &&
                                        devSettingItemToUI.SelectedFeatureItem.Equals(SelectedFeatureValue.Factory_Reset_Enabled_Duplex_BT.ToString()))
                                        ||
                                        (conf.FeatureName.Equals(DeviceConfigFeatures.Clear_Pairing_MMI_Duplex_BT.ToString()) &&
                                        devSettingItemToUI.FeatureName.Equals(DeviceConfigFeatures.Clear_Pairing_MMI_Duplex_BT.ToString()) &&
                                        devSettingItemToUI.SelectedFeatureItem.Equals(SelectedFeatureValue.Clear_Pairing_MMI_Enabled_Duplex_BT.ToString())))
                                        ? getFeatureProperty(devSettingItemToUI.FeatureName) : null;

                                }

                                else if (conf != null && (conf.FeatureName == SelectedFeatureName.Sidetone_Modi.ToString()))
                                {
                                    devSettingItemToUI.ButtonVisible = Visibility.Collapsed;
                                    devSettingItemToUI.DropDownVisible = Visibility.Collapsed;
                                    devSettingItemToUI.IsIntegerUpDownVisible = Visibility.Visible;
                                    devSettingItemToUI.DeleteButtonVisible = Visibility.Visible;

                                    // Sidetone uses a numeric up-down and a mute toggle in place
                                    // of a dropdown. A value of "NA" or a blank value drops the
                                    // entry.
                                    if (conf.FeatureValue != "NA" && !string.IsNullOrWhiteSpace(conf.FeatureValue))
                                    {
                                        // The value is read as "level_muteflag". For "12_1", the
                                        // level is 12 and flag 1 shows the unmute icon and
                                        // tooltip. For "12_0", it shows the mute ones. A value
                                        // without an underscore gives level 0 and the unmute icon.
                                        // Split always yields at least two parts here, so index 1
                                        // exists.
                                        string[] featurevalue = conf.FeatureValue.Contains("_") ? conf.FeatureValue.Split('_') : new string[] { };

                                        if (featurevalue.Length > 0)
                                        {
                                            devSettingItemToUI.IntegerUpDownValue = Convert.ToInt32(featurevalue[0]);
                                            devSettingItemToUI.IntegerUpDownSelectedValue = Convert.ToInt32(featurevalue[0]);
                                            if (Convert.ToInt32(featurevalue[1]) == 1)
                                            {
                                                devSettingItemToUI.ButtonImage = new BitmapImage(new Uri("" + localFolderPath + "\\Logos\\sidetone_unmute.png"));
                                                devSettingItemToUI.DeleteBtnTooltipMsg = Properties.Resources.Sidetone_UnmuteTooltipMsg;
                                            }
                                            else if (Convert.ToInt32(featurevalue[1]) == 0)
                                            {
                                                devSettingItemToUI.ButtonImage = new BitmapImage(new Uri("" + localFolderPath + "\\Logos\\sidetone_mute.png"));
                                                devSettingItemToUI.DeleteBtnTooltipMsg = Properties.Resources.Sidetone_MuteTooltipMsg;
                                            }
                                        }
                                        else
                                        {
                                            devSettingItemToUI.IntegerUpDownValue = 0;
                                            devSettingItemToUI.IntegerUpDownSelectedValue = devSettingItemToUI.IntegerUpDownValue;
                                            devSettingItemToUI.ButtonImage = new BitmapImage(new Uri("" + localFolderPath + "\\Logos\\sidetone_unmute.png"));
                                        }
                                    }
                                    else
                                    {
                                        devSettingItemToUI = null;
                                        continue;
                                    }
                                }

                                else if (conf != null && (conf.FeatureName == SelectedFeatureName.Bluetooth_Name_Duplex_BT.ToString()))
                                {
                                    // The Bluetooth name is shown in an editable text box. The
                                    // device reports it as hex, and it is decoded as UTF-8.
                                    devSettingItemToUI.ButtonVisible = Visibility.Collapsed;
                                    devSettingItemToUI.DropDownVisible = Visibility.Collapsed;
                                    devSettingItemToUI.UploadTextBoxVisible = Visibility.Visible;
                                    
                                    devSettingItemToUI.CustomRingtoneFileNameTextBoxWidth = 170;
                                    devSettingItemToUI.RingtoneFileName = CommonService.ConvertHexToString(conf.FeatureValue, System.Text.Encoding.UTF8);
                                    // Both fields get the same decoded name.
                                    // CheckRingtoneFileNameForSettings compares them later to tell
                                    // whether the user edited the name.
                                    devSettingItemToUI.RingtoneFileNameSelected = CommonService.ConvertHexToString(conf.FeatureValue, System.Text.Encoding.UTF8);

                                    devSettingItemToUI.CustomRingtoneTextboxCursorType = CursorType.IBeam;
                                    devSettingItemToUI.CustomRingtoneTextboxIsReadOnly = false;
                                }
                                else if (conf != null && (conf.FeatureName == SelectedFeatureName.Pairing_List_Handling_Duplex_BT.ToString()))
                                {
                                    // The pairing list shows the reported paired devices, which
                                    // the device sends as a JSON array in FeatureValue. A blank
                                    // value leaves PairedDeviceData unset.
                                    devSettingItemToUI.DropDownVisible = Visibility.Collapsed;
                                    devSettingItemToUI.IsPairedDevicesListVisible = Visibility.Visible;

                                    // Searches every group, not only the current one, for the
                                    // setting whose selected item is the personal pairing mode.
                                    var personalConfigurations = deviceConfigurationSettings.GroupConfigurationSettings.SelectMany(y => y.DeviceSettings).ToList()
                                        .FirstOrDefault(name => name.SelectedFeatureItem == SelectedFeatureValue.PdlMode_Personal_Duplex_BT.ToString());

                                    if (!string.IsNullOrWhiteSpace(conf.FeatureValue))
                                    {
                                        devSettingItemToUI.PairedDeviceData = JsonConvert.DeserializeObject<List<PairedDeviceData>>(conf.FeatureValue);
                                    }

                                    // The shared LockStatus is false only when that personal-mode
                                    // setting exists and has at least one pairing entry. In every
                                    // other case it is true.
                                    LockStatus = personalConfigurations != null && personalConfigurations.PairingList.Count > 0 ? false : true;
                                }
                                else
                                {
                                    devSettingItemToUI = null;
                                    continue;
                                }
                            }

                            //Setting visibility and other properties for the controls
                            if (devSetting.ControlType == DeviceSettingControlType.Upload.ToString() && devSettingItemToUI != null)
                            {
                                // Upload rows show a read-only box with the select-ringtone
                                // prompt. Because RingtoneFileNameSelected is not set here, the
                                // name check keeps Save disabled for them anyway.
                                devSettingItemToUI.UploadTextBoxVisible = Visibility.Visible;
                                devSettingItemToUI.DropDownVisible = Visibility.Collapsed;
                                devSettingItemToUI.RingtoneFileName = Properties.Resources.SelectRingtone;
                                devSettingItemToUI.CustomRingtoneTextboxCursorType = CursorType.Arrow;
                                devSettingItemToUI.CustomRingtoneTextboxIsReadOnly = true;
                            }
                            if (devSettingItemToUI != null)
                            {
                                // Every surviving entry starts enabled. The checks below can only
                                // switch it to disabled.
                                devSettingItemToUI.IsLocked = devSetting.IsLocked;
                                devSettingItemToUI.IsFeatureDisabled = false;
                                devSettingItemToUI.Preference = devSetting.Preference;

                                // For IfW settings device family tenant preference set to read only.
                                if (devSettingItemToUI.Preference == ConfigurationPreference.Tenant)
                                {
                                    devSettingItemToUI.IsFeatureDisabled = true;
                                    devSettingItemToUI.IsCustomColorBtnEnabled = false;
                                }

                                //N/A feature should be disabled
                                if (devSetting.SelectedFeatureItem == "NA")
                                {
                                    // The options are replaced by a single translated "NA" choice.
                                    // The group filter after the loop tests the output's selected
                                    // item, so this entry stays only if that value is not "NA".
                                    devSettingItemToUI.FeatureKeyValues = new Dictionary<string, string>();
                                    devSettingItemToUI.IsFeatureDisabled = true;
                                    devSettingItemToUI.FeatureKeyValues.Add("NA", GetResourceValue("NA", languageCode));
                                }

                                // A button or upload feature that the device did not report has no
                                // conf.
                                if (conf != null && conf.FeatureName == SelectedFeatureName.Device_PdlMode_Duplex_BT.ToString())
                                {
                                    // The device pairing mode is greyed out when the device also
                                    // reports Configure_PdlMode with the disabled value.
                                    var result = configurationsListFromDevice.Where(x => x.FeatureName.Equals(SelectedFeatureName.Configure_PdlMode_Duplex_BT.ToString()) &&
                                                            x.FeatureValue.Equals(SelectedFeatureValue.Configure_PdlMode_Disabled_Duplex_BT.ToString())).ToList();
                                    if (result.Count > 0)
                                    {
                                        devSettingItemToUI.IsFeatureDisabled = true;
                                    }

                                }
                                if (conf != null && conf.FeatureName == SelectedFeatureName.Voice_Prompt_Language_Duplex_BT.ToString())
                                {
                                    var result = configurationsListFromDevice.Where(x => x.FeatureName.Equals(SelectedFeatureName.Voice_Prompt_Language_Duplex_BT.ToString())).ToList();
                                    if (result.Count > 0)
                                    {
                                        if (devSettingItemToUI.Preference != ConfigurationPreference.Tenant)
                                        {
                                            // Unless the preference is tenant (which already
                                            // locked the row), the language selector stays
                                            // disabled while IsVPLangChangeCallbackOccured is
                                            // true.
                                            devSettingItemToUI.IsFeatureDisabled = IsVPLangChangeCallbackOccured;
                                        }
                                        if (!IsVPLangChangeCallbackOccured)
                                        {
                                            // The selected language's message must already be in
                                            // VpLanguageChangeMsg. The options loop above adds it
                                            // through GetVoicePromptLanguage, so this lookup
                                            // relies on that loop having run for the same feature.
                                            VP_LanguageChange_Success_Msg = VpLanguageChangeMsg[devSettingItemToUI.SelectedFeatureItem];
                                        }
                                    }

                                }
                                // The reboot and warning flags are copied from the input
                                // unchanged.
                                devSettingItemToUI.IsRebootRequired = devSetting.IsRebootRequired;
                                devSettingItemToUI.IsWarningRequired = devSetting.IsWarningRequired;
                            }
                            if (devSettingItemToUI != null)
                                groupSetting.DeviceSettings.Add(devSettingItemToUI);

                            if (deviceSetting != null)
                            {
                                groupSetting.DeviceSettings.Add(deviceSetting);
                                deviceSetting = null;
                            }
                        }
                        // Entries are removed after the loop, not while it runs: those whose
                        // displayed selection is "NA", Boost_Charge, and any entry with no
                        // FeatureName.
                        groupSetting.DeviceSettings.RemoveAll(x => x.SelectedFeatureItem == "NA");
                        groupSetting.DeviceSettings.RemoveAll(x => x.FeatureName == "Boost_Charge");
                        groupSetting.DeviceSettings.RemoveAll(x => x.FeatureName == null);

                        if (groupSetting.DeviceSettings.Count == count)
                        {
                            groupSetting.FeatureGroupNameVisible = Visibility.Collapsed;
                        }
                        groupConfigurations.Add(groupSetting);
                        // Groups left with no settings are removed from the page. This runs after
                        // each group is added, so the list never keeps an empty group.
                        groupConfigurations.RemoveAll(x => x.DeviceSettings.Count == 0);
                    }

                }

                // The header fields are copied only when the loop finishes without error. After an
                // exception the caller gets an object with default fields.
                deviceConfigSettingsToUI.DeviceId = deviceConfigurationSettings.DeviceId;
                deviceConfigSettingsToUI.DeviceName = deviceConfigurationSettings.DeviceName;
                deviceConfigSettingsToUI.IfwAdapter = deviceConfigurationSettings.IfwAdapter;
                deviceConfigSettingsToUI.IsUSB = deviceConfigurationSettings.IsUSB;
                deviceConfigSettingsToUI.GroupConfigurationSettings = groupConfigurations;

            }
            catch (Exception ex)
            {
                CommonService.LogError("PopulateLocalizedFeatureNameValuesAndGroup: " + ex.Message + ex.StackTrace);
            }
            return deviceConfigSettingsToUI;
        }

        

        /// <summary>
        /// Builds a standalone button entry for either Factory Reset or Clear Paired List, using
        /// fixed resource texts rather than the device's configuration. Its tooltip limits are 180
        /// for the description and 135 for the name, a little wider than the main builder's 175 and
        /// 130. Any other feature name returns a blank DeviceSetting. Factory Reset stores the
        /// resource text as FeatureName, while Clear Paired List stores the enum name.
        /// </summary>
        private DeviceSetting getFeatureProperty(string featureName)
        {
            DeviceSetting deviceSetting = new DeviceSetting();
            if (featureName == SelectedFeatureName.Factory_Reset_Duplex_BT.ToString())
            {
                deviceSetting.FeatureNameLocalized = Properties.Resources.Factory_Reset;
                deviceSetting.FeatureName = Properties.Resources.Factory_Reset;
                deviceSetting.FeatureGroupName = Properties.Resources.General_Duplex_BT;
                deviceSetting.ButtonText = Properties.Resources.Factory_Reset_Capricon_BtnText;
                deviceSetting.ButtonTooltipText = deviceSetting.ButtonText;
                deviceSetting.ButtonToolTipEnabled = Visibility.Visible;
                deviceSetting.FeatureDescription = Properties.Resources.Factory_Reset_Description_Duplex_BT;
                deviceSetting.ButtonVisible = Visibility.Visible;
                deviceSetting.DropDownVisible = Visibility.Collapsed;
                deviceSetting.IsButtonEnabled = true;
                deviceSetting.ControlType = "Button";
                deviceSetting.ModeMargin = "8,4";
                deviceSetting.IsToolTipEnabled = (deviceSetting.FeatureDescription != null) && GetNumberOfPixelForDescription(deviceSetting.FeatureDescription).Width > 180 ? Visibility.Visible : Visibility.Collapsed;
                deviceSetting.ButtonMargin = "8,-1,2,2";
                deviceSetting.FeatureNameToolTipEnabled = (deviceSetting.FeatureNameLocalized != null) && (GetNumberOfPixelForDescription(deviceSetting.FeatureNameLocalized).Width > 135) ? Visibility.Visible : Visibility.Collapsed;

            }
            else if (featureName == DeviceConfigFeatures.Clear_Pairing_MMI_Duplex_BT.ToString())
            {
                deviceSetting.FeatureNameLocalized = Properties.Resources.Clear_Paired_List_Duplex_BT;
                deviceSetting.FeatureName = DeviceConfigFeatures.Clear_Paired_List_Duplex_BT.ToString();
                deviceSetting.FeatureGroupName = Properties.Resources.Connectivity_Duplex_BT;
                deviceSetting.ButtonText = Properties.Resources.Clear_Paired_List_Duplex_BT;
                deviceSetting.ButtonTooltipText = deviceSetting.ButtonText;
                deviceSetting.ButtonToolTipEnabled = Visibility.Visible;
                deviceSetting.FeatureDescription = Properties.Resources.Clear_Paired_List_Description_Duplex_BT;
                deviceSetting.ButtonVisible = Visibility.Visible;
                deviceSetting.DropDownVisible = Visibility.Collapsed;
                deviceSetting.IsButtonEnabled = true;
                deviceSetting.ControlType = "Button";
                deviceSetting.ModeMargin = "8,4";
                deviceSetting.IsToolTipEnabled = (deviceSetting.FeatureDescription != null) && GetNumberOfPixelForDescription(deviceSetting.FeatureDescription).Width > 180 ? Visibility.Visible : Visibility.Collapsed;
                deviceSetting.ButtonMargin = "8,-1,2,2";
                deviceSetting.FeatureNameToolTipEnabled = (deviceSetting.FeatureNameLocalized != null) && (GetNumberOfPixelForDescription(deviceSetting.FeatureNameLocalized).Width > 135) ? Visibility.Visible : Visibility.Collapsed;
            }
            return deviceSetting;
        }

        /// <summary>
        /// Looks up the option key in en-US to get an English language name, then returns that
        /// language's own display name. Each matched case also writes a two-line change notice,
        /// native text first and English second. A key is added to VpLanguageChangeMsg only the
        /// first time it is seen. A name with no matching case returns an empty string and stores
        /// an empty message.
        /// </summary>
        private string GetVoicePromptLanguage(string key)
        {
            var valueToReturn = string.Empty;
            var value = GetResourceValue(key, "en-US");
            var message = string.Empty;
            switch (value)
            {
                case "English":
                    valueToReturn = "English";
                    message = "Voice Prompts language has changed to English";
                    break;
                case "German":
                    valueToReturn = GetResourceValue(Properties.Resources.Voice_Prompt_German_Duplex_BT, "de-DE");
                    message = String.Join(Environment.NewLine,
                                            "Sprache der Sprachhinweise wurde geändert in " + valueToReturn,
                                            "Voice Prompts language has changed to German");
                    break;
                case "Spanish":
                    valueToReturn = GetResourceValue(Properties.Resources.Voice_Prompt_Spanish_Duplex_BT, "es-ES");
                    message = String.Join(Environment.NewLine,
                                            "El idioma de los comandos de voz ha cambiado a " + valueToReturn,
                                            "Voice Prompts language has changed to Spanish");
                    break;
                case "French":
                    valueToReturn = GetResourceValue(Properties.Resources.Voice_Prompt_French_Duplex_BT, "fr-FR");
                    message = String.Join(Environment.NewLine,
                                            "La langue des indications vocales a été modifiée pour " + valueToReturn,
                                            "Voice Prompts language has changed to French");
                    break;
                case "Russian":
                    // Russian, Korean and Japanese add the English name in brackets after the
                    // native one. The Russian message reuses the native name without that bracket.
                    valueToReturn = GetResourceValue(Properties.Resources.Voice_Prompt_Russian_Duplex_BT, "ru-RU") + " (Russian)";
                    message = String.Join(Environment.NewLine,
                                            "Язык голосовых подсказок изменен на " + GetResourceValue(Properties.Resources.Voice_Prompt_Russian_Duplex_BT, "ru-RU"),
                                            "Voice Prompts language has changed to Russian");
                    break;
                case "Korean":
                    valueToReturn = GetResourceValue(Properties.Resources.Voice_Prompt_Korean_Duplex_BT, "ko-KR") + " (Korean)";
                    message = String.Join(Environment.NewLine,
                                            "음성 프롬프트 언어가 변경되었습니다 ",
                                            "Voice Prompts language has changed to Korean");
                    break;
                case "Japanese":
                    valueToReturn = GetResourceValue(Properties.Resources.Voice_Prompt_Japanese_Duplex_BT, "ja-JP") + " (Japanese)";
                    message = String.Join(Environment.NewLine,
                                            "音声プロンプトの言語が次に変更されました ",
                                            "Voice Prompts language has changed to Japanese");
                    break;
                case "Chinese":
                    valueToReturn = "中文 (Chinese)";
                    message = String.Join(Environment.NewLine,
                                            "Voice Prompts语言已改为中文",
                                            "Voice Prompts language has changed to Chinese");
                    break;
            }
            // The check keeps repeated option lists from throwing on a duplicate key, so the first
            // message stored for a key is the one kept.
            if (!(VpLanguageChangeMsg.ContainsKey(key)))
            {
                VpLanguageChangeMsg.Add(key, message);
            }
            return valueToReturn;
        }

        /// <summary>
        /// Save is enabled only for the Bluetooth name, and only when the edited text differs from
        /// the decoded value loaded from the device. Any other feature, or unchanged text, disables
        /// Save.
        /// </summary>
        public void CheckRingtoneFileNameForSettings(DeviceSetting _devSetting)
        {
            if (!(_devSetting.RingtoneFileName.Equals(_devSetting.RingtoneFileNameSelected))
                                && (_devSetting.FeatureName == SelectedFeatureName.Bluetooth_Name_Duplex_BT.ToString()))
            {
                IsSaveButtonEnabled = true;
            }
            else
            {
                IsSaveButtonEnabled = false;
            }
        }

        /// <summary>
        /// Returns the resource text for the key in the given culture, or null when the key is
        /// missing. If the lookup throws, for example on a null key or an unknown culture name, the
        /// error is logged and an empty string is returned instead.
        /// </summary>
        private string GetResourceValue(string resourceKey, string languageCode)
        {
            var value = string.Empty;
            try
            {
                value = Properties.Resources.ResourceManager.GetString(resourceKey, new System.Globalization.CultureInfo(languageCode));
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetResourceValue: " + ex.Message + ex.StackTrace);
            }
            return value;
        }

        private bool CanRestoreExecute(object obj)
        {
            return true;
        }

        /// <summary>
        /// The command parameter must be the SettingsViewModel itself; its configuration list and
        /// selected device are read from it. The selected device is also stored in the shared
        /// deviceSelected field. A failed cast or any other error is only logged.
        /// </summary>
        private void RestoreButton_Click(object obj)
        {
            var devCopy = string.Empty;

            try
            {
                CommonService.LogMsg("Clicked on Restore Button In Settings Page");
                var deviceConfigurationSettingsListCopy = ((SettingsViewModel)obj).ConfigurationSettings.ToList();
                deviceSelected = ((SettingsViewModel)obj).SelectedDevice;
                if ((deviceSelected != null))
                {
                    // The application's own entry resets its user config and returns at once,
                    // skipping the UI state changes below.
                    if (deviceSelected.DeviceId == "HeadSetupPro")
                    {
                        IResetUserConfig("HeadSetupPro", "");
                        return;
                    }

                    if (deviceSelected.IfwAdapter == ((byte)Model.IfwAdapter.Duplex_BT) || deviceSelected.IfwAdapter == ((byte)Model.IfwAdapter.Legacy))
                    {
                        // Handling restore configuration for multiple devices (multiple headsets/stations) of the same family
                        if (deviceConfigurationSettingsListCopy != null)
                        {
                            // For these adapter families, if more than one connected device has
                            // the same adapter value, the user is asked to remove one and no reset
                            // is sent.
                            if (deviceConfigurationSettingsListCopy.Where(x => x.IfwAdapter == (byte)deviceSelected.IfwAdapter).ToList().Count > 1)
                            {
                                CommonService.LogMsg("Connected multiple devices of same family");
                                DisplayPopupToRemoveDevice(deviceSelected);
                                return;
                            }
                        }
                    }
                    devCopy = deviceSelected.DeviceId;
                    // The reboot message is hidden, Save is turned off and other controls are
                    // disabled before the reset call, so the page cannot be changed while the
                    // reset is in progress.
                    IsRebootMessageVisible = Visibility.Collapsed;
                    IsSaveButtonEnabled = false;
                    EnableOtherControlDuringConfiguration(false);

                    CommonService.LogMsg("Calling Agent Method to Restore Configuration");
                    IResetUserConfig(devCopy, "");
                }
            }catch(Exception ex)
            {
                CommonService.LogError("RestoreButton_Click: " + ex.Message + ex.StackTrace);
            }
        }

        private bool CanSaveExecute(object obj)
        {
            return true;
        }
    }
}
