/*
 * Builds the rows of the softphone settings tab from a device configuration template, localizing
 * each label and applying per-feature lock and preference from the connected softphone's config
 * entries. AddGeneralConfiguration loads the template list, takes the configuration of a pseudo
 * device, and walks its groups. The Headset and Softphone groups become selectable rows, the
 * General group sets the pause-media, disable-call-control and always-audio view-model properties,
 * and the Softphone_Integration group is built by GetSoftphoneIntegration only when the default
 * headset's adapter is Modi. Each row's lock and preference come from
 * GetSoftPhoneConfigurationForFeature, and a Tenant preference disables the row. Both builders
 * catch and log any exception instead of throwing.
 */
using System.Windows;
using System.Collections.Generic;
using System;
using System.Linq;
using Newtonsoft.Json;
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;
using System.Text;
using HeadSetupProUI.Constants;
using System.Windows.Forms;

namespace HeadSetupProUI.ViewModel
{
    public partial class SettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Copies one template group into a localized group for the given headset. A template row
        /// is kept only if its feature name is one of the five handled below, the headset's
        /// softphoneFeatures list mentions that feature, and its name has localized text. Rows with
        /// any other feature name are built and then dropped, because none of the five branches
        /// adds them. If an exception is thrown part way, the catch logs it and the group is
        /// returned with whatever rows were added before it.
        /// </summary>
        private GroupConfigurationSettings GetSoftphoneIntegration(GroupConfigurationSettings groupFeatures, string languagePreference, DeviceInfo? selectedHS)
        {
            // Shared by all five branches. Each branch assigns it before reading it and sets it
            // back to null after use.
            Configuration ccConfig = null;
            // Starts as an empty list, so the Any checks below return false instead of throwing
            // when the headset has no softphoneFeatures text.
            List<string> softphoneSupport = new List<string>();

            // softphoneFeatures is a JSON array of feature names. It is parsed once here and
            // tested per feature below; a headset without it supports none of them.
            if (selectedHS != null && selectedHS.HasValue && !string.IsNullOrWhiteSpace(selectedHS.Value.softphoneFeatures))
            {
                softphoneSupport = JsonConvert.DeserializeObject<List<string>>(selectedHS.Value.softphoneFeatures);
            }

            // Created outside the try, so the method returns a group object even when building its
            // rows fails.
            GroupConfigurationSettings groupConfigurationSettings = new GroupConfigurationSettings();
            try
            {
                // Group and row names hold localized text in the result, while FeatureName keeps
                // the raw key that the branches below compare against.
                groupConfigurationSettings.FeatureGroupName = GetResourceValue(groupFeatures.FeatureGroupName, languagePreference);
                groupConfigurationSettings.FeatureGroupOrder = groupFeatures.FeatureGroupOrder;
                groupConfigurationSettings.DeviceSettings = new List<DeviceSetting>();

                foreach (DeviceSetting ds in groupFeatures.DeviceSettings)
                {
                    DeviceSetting deviceSetting = new DeviceSetting();

                    deviceSetting.FeatureGroupName = GetResourceValue(ds.FeatureGroupName, languagePreference);
                    deviceSetting.FeatureGroupOrder = ds.FeatureGroupOrder;
                    deviceSetting.FeatureName = ds.FeatureName;
                    deviceSetting.FeatureNameLocalized = GetResourceValue(ds.FeatureName, languagePreference);
                    // The button caption is the same localized text as the feature name.
                    deviceSetting.ButtonText = GetResourceValue(ds.FeatureName, languagePreference);
                    deviceSetting.FeatureOrder = ds.FeatureOrder;
                    deviceSetting.FeatureDescription = GetResourceValue(ds.FeatureDescription, languagePreference);
                    // The name tooltip depends on the measured width of the localized name. For
                    // example, a name measuring 150 gets Visible and one measuring 120 gets
                    // Collapsed. A null name gets Collapsed.
                    deviceSetting.FeatureNameToolTipEnabled = (deviceSetting.FeatureNameLocalized != null && GetNumberOfPixelForDescription(deviceSetting.FeatureNameLocalized).Width > 130) ? Visibility.Visible : Visibility.Collapsed;
                    
                    // Descriptions use a wider limit of 180. When the description is short or
                    // empty, IsToolTipEnabled keeps the value it had when the object was
                    // constructed.
                    if (!string.IsNullOrEmpty(deviceSetting.FeatureDescription) && GetNumberOfPixelForDescription(deviceSetting.FeatureDescription).Width > 180)
                    {
                        deviceSetting.IsToolTipEnabled = Visibility.Visible;
                    }

                    // IsLocked is still the constructor's value at this point, because lock state
                    // is read from config only inside the branches below. The Transfer_Call branch
                    // sets its margin again after reading the lock.
                    if (!deviceSetting.IsLocked)
                    {
                        deviceSetting.ModeMargin = "8,3";
                    }
                    else if(deviceSetting.IsLocked)
                    {
                        deviceSetting.ModeMargin = "6,5";
                    }

                    // The template row must carry exactly this feature name. The headset check
                    // below then uses Contains, so a feature string that only contains the name as
                    // a substring also passes.
                    if (SP_FeatureName.Busy_Light_HSUP.ToString() == ds.FeatureName)
                    {
                        if (softphoneSupport.Any(x => x.Contains(SP_FeatureName.Busy_Light_HSUP.ToString())))
                        {
                            // Looks up the entry with exactly this feature name in the connected
                            // softphone settings. Null means the softphone sent no entry for this
                            // feature.
                            ccConfig = GetSoftPhoneConfigurationForFeature(MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs, SP_FeatureName.Busy_Light_HSUP.ToString());

                            if (ccConfig != null)
                            {
                                deviceSetting.IsLocked = ccConfig.IsLocked;
                                deviceSetting.Preference = ccConfig.Preference;
                            }
                            else
                            {
                                // With no config entry, the row defaults to locked with a User
                                // preference.
                                deviceSetting.IsLocked = true;
                                deviceSetting.Preference = ConfigurationPreference.User;
                            }

                            // A Tenant preference disables the row. Any other preference,
                            // including the User default above, leaves it editable.
                            if (deviceSetting.Preference == ConfigurationPreference.Tenant)
                            {
                                deviceSetting.IsFeatureDisabled = true;
                            }
                            else
                            {
                                deviceSetting.IsFeatureDisabled = false;
                            }

                            // Both are built from the same key list. The dictionary maps each
                            // distinct key to its localized text, while the list holds one
                            // localized text per key, in order and with duplicates kept.
                            deviceSetting.FeatureKeyValues = GetSoftphoneIntegrationFeatureKeyValues(ds.FeatureValues, languagePreference);
                            deviceSetting.FeatureValues = GetSoftphoneIntegrationFeatureValues(ds.FeatureValues, languagePreference);

                            // With no config entry, no value is selected.
                            deviceSetting.SelectedFeatureItem = ccConfig?.FeatureValue;
                            ccConfig = null;

                            // A row whose name has no localized text is not added.
                            if (deviceSetting != null && deviceSetting.FeatureNameLocalized == null)
                            {
                                deviceSetting = null;
                            }

                            if (deviceSetting != null)
                            {
                                groupConfigurationSettings.DeviceSettings.Add(deviceSetting);
                            }
                        }
                    }

                    // Follows the same pattern as the busy light row, with two differences: a
                    // config value of "NA" removes the row, and building the row can change the
                    // main window's busy light state.
                    if (SP_FeatureName.Busy_Light_Integration_Level_HSUP.ToString() == ds.FeatureName)
                    {
                        if (softphoneSupport.Any(x => x.Contains(SP_FeatureName.Busy_Light_Integration_Level_HSUP.ToString())))
                        {
                            ccConfig = GetSoftPhoneConfigurationForFeature(MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs, SP_FeatureName.Busy_Light_Integration_Level_HSUP.ToString());
                            // A config whose value is "NA" drops the row; a missing config is
                            // handled below.
                            if (ccConfig != null && ccConfig.FeatureValue == "NA")
                            {
                                // continue moves on to the next template row. The remaining
                                // branches test other feature names, so this row could not match
                                // any of them.
                                deviceSetting = null;
                                continue;
                            }
                            else
                            {
                                if (ccConfig != null)
                                {
                                    deviceSetting.IsLocked = ccConfig.IsLocked;
                                    deviceSetting.Preference = ccConfig.Preference;
                                }
                                else
                                {
                                    deviceSetting.IsLocked = true;
                                    deviceSetting.Preference = ConfigurationPreference.User;
                                }

                                // Side effect: building this row for a headset whose adapter is
                                // Modi makes the busy light visible and refreshes the tray icon
                                // from the current CCConfigs. This happens every time the group is
                                // built.
                                if (selectedHS != null && selectedHS.HasValue)
                                {
                                    int ifwAdapter = selectedHS.Value.ifwAdapter;
                                    if (ifwAdapter.Equals((int)DeviceAdapterEnum.Modi))
                                    {
                                        MainWindowViewModel.ChangeBusyLightVisibility(true);
                                        MainWindowViewModel.UpdateTrayIconBusyLightValue(MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs);
                                    }
                                }

                                if (deviceSetting.Preference == ConfigurationPreference.Tenant)
                                {
                                    deviceSetting.IsFeatureDisabled = true;
                                }
                                else
                                {
                                    deviceSetting.IsFeatureDisabled = false;
                                }

                                deviceSetting.FeatureKeyValues = GetSoftphoneIntegrationFeatureKeyValues(ds.FeatureValues, languagePreference);
                                deviceSetting.FeatureValues = GetSoftphoneIntegrationFeatureValues(ds.FeatureValues, languagePreference);

                                deviceSetting.SelectedFeatureItem = ccConfig?.FeatureValue;
                                ccConfig = null;

                                if (deviceSetting != null && deviceSetting.FeatureNameLocalized == null)
                                {
                                    deviceSetting = null;
                                }

                                if (deviceSetting != null)
                                {
                                    groupConfigurationSettings.DeviceSettings.Add(deviceSetting);
                                }
                            }
                        }
                    }

                    // Headset status sync uses the same lock, preference, value and localization
                    // steps as the busy light row.
                    if (SP_FeatureName.Headset_Status_Sync_HSUP.ToString() == ds.FeatureName)
                    {
                        if (softphoneSupport.Any(x => x.Contains(SP_FeatureName.Headset_Status_Sync_HSUP.ToString())))
                        {
                            ccConfig = GetSoftPhoneConfigurationForFeature(MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs, SP_FeatureName.Headset_Status_Sync_HSUP.ToString());

                            if (ccConfig != null)
                            {
                                deviceSetting.IsLocked = ccConfig.IsLocked;
                                deviceSetting.Preference = ccConfig.Preference;
                            }
                            else
                            {
                                deviceSetting.IsLocked = true;
                                deviceSetting.Preference = ConfigurationPreference.User;
                            }

                            if (deviceSetting.Preference == ConfigurationPreference.Tenant)
                            {
                                deviceSetting.IsFeatureDisabled = true;
                            }
                            else
                            {
                                deviceSetting.IsFeatureDisabled = false;
                            }

                            deviceSetting.FeatureKeyValues = GetSoftphoneIntegrationFeatureKeyValues(ds.FeatureValues, languagePreference);
                            deviceSetting.FeatureValues = GetSoftphoneIntegrationFeatureValues(ds.FeatureValues, languagePreference);

                            deviceSetting.SelectedFeatureItem = ccConfig?.FeatureValue;
                            ccConfig = null;

                            if (deviceSetting != null && deviceSetting.FeatureNameLocalized == null)
                            {
                                deviceSetting = null;
                            }

                            if (deviceSetting != null)
                            {
                                groupConfigurationSettings.DeviceSettings.Add(deviceSetting);
                            }
                        }
                    }

                    // Mute notification uses the same steps again, with no extra conditions.
                    if (SP_FeatureName.Mute_Notification_HSUP.ToString() == ds.FeatureName)
                    {
                        if (softphoneSupport.Any(x => x.Contains(SP_FeatureName.Mute_Notification_HSUP.ToString())))
                        {
                            ccConfig = GetSoftPhoneConfigurationForFeature(MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs, SP_FeatureName.Mute_Notification_HSUP.ToString());

                            if (ccConfig != null)
                            {
                                deviceSetting.IsLocked = ccConfig.IsLocked;
                                deviceSetting.Preference = ccConfig.Preference;
                            }
                            else
                            {
                                deviceSetting.IsLocked = true;
                                deviceSetting.Preference = ConfigurationPreference.User;
                            }

                            if (deviceSetting.Preference == ConfigurationPreference.Tenant)
                            {
                                deviceSetting.IsFeatureDisabled = true;
                            }
                            else
                            {
                                deviceSetting.IsFeatureDisabled = false;
                            }

                            deviceSetting.FeatureKeyValues = GetSoftphoneIntegrationFeatureKeyValues(ds.FeatureValues, languagePreference);
                            deviceSetting.FeatureValues = GetSoftphoneIntegrationFeatureValues(ds.FeatureValues, languagePreference);

                            deviceSetting.SelectedFeatureItem = ccConfig?.FeatureValue;
                            ccConfig = null;

                            if (deviceSetting != null && deviceSetting.FeatureNameLocalized == null)
                            {
                                deviceSetting = null;
                            }

                            if (deviceSetting != null)
                            {
                                groupConfigurationSettings.DeviceSettings.Add(deviceSetting);
                            }
                        }
                    }

                    // Call transfer is shown as a button instead of a dropdown. It is added only
                    // when the template row's own selected item is the enabled value and at least
                    // one softphone in SPDetails reports IsCallTransferable.
                    if (SP_FeatureName.Transfer_Call_HSUP.ToString() == ds.FeatureName)
                    {
                        if (softphoneSupport.Any(x => x.Contains(SP_FeatureName.Transfer_Call_HSUP.ToString())))
                        {

                            ccConfig = GetSoftPhoneConfigurationForFeature(MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs, SP_FeatureName.Transfer_Call_HSUP.ToString());

                            if (ccConfig != null)
                            {
                                deviceSetting.IsLocked = ccConfig.IsLocked;
                                deviceSetting.Preference = ccConfig.Preference;
                            }
                            else
                            {
                                deviceSetting.IsLocked = true;
                                deviceSetting.Preference = ConfigurationPreference.User;
                            }

                            // Margins here are recomputed after the lock is read from config, so
                            // they follow the real lock state: "8,7" when unlocked and "6,8" when
                            // locked.
                            deviceSetting.ToolTipMargin = "0,3";

                            if (!deviceSetting.IsLocked)
                            {
                                deviceSetting.ModeMargin = "8,7";
                            }
                            else if (deviceSetting.IsLocked)
                            {
                                deviceSetting.ModeMargin = "6,8";
                            }

                            deviceSetting.DropDownVisible = Visibility.Collapsed;

                            // isCallTransferEnabled is class state set elsewhere. When it is
                            // false, IsButtonEnabled keeps its constructor value.
                            if (isCallTransferEnabled)
                            {
                                deviceSetting.IsButtonEnabled = true;
                            }

                            // This reads the template's SelectedFeatureItem, not the softphone
                            // config value. Any other template value drops the row.
                            if (ds.SelectedFeatureItem == SP_CallTransfer.Transfer_Call_Enabled_HSUP.ToString())
                            {
                                if (MainWindowViewModel.connectedSoftPhoneSettings.SPDetails.FirstOrDefault(x => x.IsCallTransferable) != null)
                                {
                                    deviceSetting.ButtonVisible = Visibility.Visible;
                                }
                                else
                                {
                                    deviceSetting = null;
                                }
                            }
                            else
                            {
                                deviceSetting = null;
                            }

                            if (deviceSetting != null && deviceSetting.FeatureNameLocalized == null)
                            {
                                deviceSetting = null;
                            }

                            if (deviceSetting != null)
                            {
                                groupConfigurationSettings.DeviceSettings.Add(deviceSetting);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the message and stack trace. The partly built group is still returned
                // below.
                CommonService.LogMsg("GetSoftphoneIntegration: " + ex.Message + ex.StackTrace);
            }

            return groupConfigurationSettings;
        }

        /// <summary>
        /// Builds the complete softphone tab and stores it in generalConfigurationSettings. It
        /// returns that object on success and null if any exception is caught. The connected device
        /// list drives the headset choices, the default-headset selection, and which options are
        /// visible or disabled.
        /// </summary>
        public DeviceConfigurationSettings AddGeneralConfiguration(List<DeviceInfo> connectedDevicesList)
        {
            DeviceConfigurationSettings result = null;
            try
            {
                // The field is assigned before anything can fail, so after an exception it holds a
                // partly filled object even though the method returns null.
                generalConfigurationSettings = new DeviceConfigurationSettings();
                generalConfigurationSettings.DeviceId = "HeadSetupPro";
                generalConfigurationSettings.DeviceName = Properties.Resources.Softphone;
                // The fixed id and adapter 0 also describe softPhoneDevice below.
                // GetDeviceConfiguration uses that device to pick the template that lists the
                // softphone groups.
                generalConfigurationSettings.IfwAdapter = 0;
                generalConfigurationSettings.IsModeHeaderVisible = Visibility.Collapsed;

                List<GroupConfigurationSettings> groupSettingsList = new List<GroupConfigurationSettings>();

                // The same language code is used for every resource lookup in this build,
                // including the one inside GetSoftphoneIntegration.
                string languagePreference = OptionsMenuViewModel.GetLanguageCode();

                SoftPhoneSettings softPhoneSettings = MainWindowViewModel.connectedSoftPhoneSettings;

                List<DeviceConfiguration> deviceList = null;
                // The cached list is used when present. Otherwise the template list is read from
                // file on every call.
                if (DEVICE_SETTINGS_CONFIGS != null)
                {
                    deviceList = DEVICE_SETTINGS_CONFIGS;
                }
                else
                {
                    deviceList = ReadDeviceConfigFromFile();
                }

                DeviceInfo softPhoneDevice = new Model.Device.DeviceInfo();
                softPhoneDevice.deviceName = "HeadSetupPro";
                softPhoneDevice.deviceId = "HeadSetupPro";
                softPhoneDevice.ifwAdapter = 0;

                // The chosen template is also kept in DEVICE_FOR_SI for use by other members of
                // this class.
                DeviceConfigurationSettings deviceConfigForSI = GetDeviceConfiguration(deviceList, softPhoneDevice);
                DEVICE_FOR_SI = deviceConfigForSI;
                List<string> featureValues = new List<string>();
                DeviceInfo? defaultHeadsetInfo = null;

                // The Cast to DeviceInfo? makes FirstOrDefault return null instead of a zeroed
                // struct when no connected device is marked default.
                if (connectedDevicesList != null && connectedDevicesList.Count > 0)
                {
                    // Stays null when no device is marked default.
                    defaultHeadsetInfo = connectedDevicesList.Where(item => item.isDefault).Cast<DeviceInfo?>().FirstOrDefault();
                }

                Configuration ccConfig = null;
                bool isSISupported = false;
                // Headset, Softphone and General groups are added to groupSettingsList in template
                // order. The Softphone_Integration group only sets isSISupported here and is
                // inserted after the loop.
                foreach (GroupConfigurationSettings gcs in deviceConfigForSI.GroupConfigurationSettings)
                {
                    if (gcs.FeatureGroupName.Equals(SoftphoneTabGroups.Headset_HSUP.ToString()) || gcs.FeatureGroupName.Equals(SoftphoneTabGroups.Softphone_HSUP.ToString())
                        || gcs.FeatureGroupName.Equals(SoftphoneTabGroups.General_HSUP.ToString()))
                    {
                        GroupConfigurationSettings groupConfigurationSettings = new GroupConfigurationSettings();
                        groupConfigurationSettings.FeatureGroupName = GetResourceValue(gcs.FeatureGroupName, languagePreference);
                        groupConfigurationSettings.FeatureGroupOrder = gcs.FeatureGroupOrder;
                        groupConfigurationSettings.DeviceSettings = new List<DeviceSetting>();

                        foreach (DeviceSetting ds in gcs.DeviceSettings)
                        {
                            // Every template row in the Headset and Softphone groups becomes a row
                            // and is added. Only the default headset and default softphone rows
                            // receive lock, values and a selection.
                            if (gcs.FeatureGroupName.Equals(SoftphoneTabGroups.Headset_HSUP.ToString()) || gcs.FeatureGroupName.Equals(SoftphoneTabGroups.Softphone_HSUP.ToString()))
                            {
                                DeviceSetting deviceSetting = new DeviceSetting();

                                deviceSetting.FeatureGroupName = GetResourceValue(ds.FeatureGroupName, languagePreference);
                                deviceSetting.FeatureGroupOrder = ds.FeatureGroupOrder;
                                deviceSetting.FeatureName = ds.FeatureName;
                                deviceSetting.FeatureNameLocalized = GetResourceValue(ds.FeatureName, languagePreference);
                                deviceSetting.FeatureOrder = ds.FeatureOrder;
                                deviceSetting.FeatureDescription = GetResourceValue(ds.FeatureDescription, languagePreference);

                                // Rows in this tab use a 140 width limit for the name tooltip, and
                                // the button tooltip follows the same test.
                                if (deviceSetting.FeatureNameLocalized != null && GetNumberOfPixelForDescription(deviceSetting.FeatureNameLocalized).Width > 140)
                                {
                                    deviceSetting.FeatureNameToolTipEnabled = Visibility.Visible;
                                    deviceSetting.ButtonToolTipEnabled = Visibility.Visible;
                                }

                                if (!string.IsNullOrEmpty(deviceSetting.FeatureDescription) && GetNumberOfPixelForDescription(deviceSetting.FeatureDescription).Width > 180)
                                {
                                    deviceSetting.IsToolTipEnabled = Visibility.Visible;
                                }


                                // As in the integration rows, IsLocked is still the constructor's
                                // value here, so these margins do not depend on the config read
                                // below.
                                if (!deviceSetting.IsLocked)
                                {
                                    deviceSetting.ModeMargin = "8,4";
                                }
                                else if (deviceSetting.IsLocked)
                                {
                                    deviceSetting.ModeMargin = "6,4";
                                }

                                if (SP_FeatureName.Default_Headset_HSUP.ToString() == ds.FeatureName)
                                {
                                    ccConfig = GetSoftPhoneConfigurationForFeature(softPhoneSettings.CCConfigs, SP_FeatureName.Default_Headset_HSUP.ToString());
                                    if (ccConfig != null)
                                    {
                                        deviceSetting.IsLocked = ccConfig.IsLocked;
                                        deviceSetting.Preference = ccConfig.Preference;
                                    }
                                    else
                                    {
                                        deviceSetting.IsLocked = true;
                                        deviceSetting.Preference = ConfigurationPreference.User;
                                    }

                                    deviceSetting.IsFeatureDisabled = deviceSetting.Preference == ConfigurationPreference.Tenant;
                                    // GetHSUPConnectedHSList appends the display labels to
                                    // featureValues through ref and returns a label-to-label
                                    // dictionary.
                                    deviceSetting.FeatureKeyValues = GetHSUPConnectedHSList(connectedDevicesList, ref featureValues);
                                    deviceSetting.FeatureValues = featureValues;

                                    // With no stored default headset, the first listed label is
                                    // chosen, or null when none are listed. Otherwise the stored
                                    // name must equal a full label, ignoring case. For example, a
                                    // stored "Alpha" does not match a listed "Alpha (Desk)", and
                                    // the result is null.
                                    deviceSetting.SelectedFeatureItem = string.IsNullOrEmpty(GetDefaultHeadset()) ? featureValues.FirstOrDefault() : featureValues.FirstOrDefault(x => x.ToLower() == GetDefaultHeadset().ToLower());
                                    ccConfig = null;
                                    // deviceSetting.FeatureValues keeps this list; the next row
                                    // fills a new one.
                                    featureValues = new List<string>();
                                }
                                else if (SP_FeatureName.Default_Softphone_HSUP.ToString() == ds.FeatureName)
                                {
                                    ccConfig = GetSoftPhoneConfigurationForFeature(softPhoneSettings.CCConfigs, SP_FeatureName.Default_Softphone_HSUP.ToString());
                                    if (ccConfig != null)
                                    {
                                        deviceSetting.IsLocked = ccConfig.IsLocked;
                                        deviceSetting.Preference = ccConfig.Preference;
                                    }
                                    else
                                    {
                                        deviceSetting.IsLocked = true;
                                        deviceSetting.Preference = ConfigurationPreference.User;
                                    }

                                    // The softphone choice is disabled when no headset is
                                    // connected, when the organisation owns the value, or when any
                                    // connected device is a recovery device.
                                    if (connectedDevicesList == null || connectedDevicesList.Count == 0 || deviceSetting.Preference == ConfigurationPreference.Tenant || connectedDevicesList.Any(x => x.isRecoveryDevice))
                                    {
                                        deviceSetting.IsFeatureDisabled = true;
                                    }
                                    else
                                    {
                                        deviceSetting.IsFeatureDisabled = false;
                                    }
                                    // GetHSUPConnectedSPList fills featureValues through ref, in
                                    // the same way the headset row does.
                                    deviceSetting.FeatureKeyValues = GetHSUPConnectedSPList(softPhoneSettings, ref featureValues);
                                    deviceSetting.FeatureValues = featureValues;
                                    // The selection comes straight from GetDefaultSoftPhone and is
                                    // not checked against the listed values.
                                    deviceSetting.SelectedFeatureItem = GetDefaultSoftPhone();
                                    ccConfig = null;
                                    // As in the headset row, the next row fills a new list.
                                    featureValues = new List<string>();
                                }

                                if (deviceSetting != null)
                                {
                                    groupConfigurationSettings.DeviceSettings.Add(deviceSetting);
                                }
                            }
                            else if (gcs.FeatureGroupName.Equals(SoftphoneTabGroups.General_HSUP.ToString()))
                            {
                                // This block does not read ds, so every row of the General group
                                // repeats the same assignments to the class properties. The
                                // results are the same however many rows the group has.
                                ccConfig = GetSoftPhoneConfigurationForFeature(softPhoneSettings.CCConfigs, SP_FeatureName.Pause_Media_HSUP.ToString());
                                if (ccConfig != null)
                                {
                                    if (ccConfig.Preference == ConfigurationPreference.Tenant)
                                    {
                                        IsPauseMediaEnabled = false;
                                    }
                                    else
                                    {
                                        IsPauseMediaEnabled = true;
                                    }
                                    IsPauseMediaLocked = ccConfig.IsLocked;
                                    IsPauseMediaChecked = ccConfig.FeatureValue.Equals(SP_PauseMedia.Pause_Media_Enabled_HSUP.ToString()) ? true : false;
                                }
                                else
                                {
                                    // With no config entry, pause media stays editable but is
                                    // marked locked, and its checked state is left unchanged here.
                                    IsPauseMediaEnabled = true;
                                    IsPauseMediaLocked = true;
                                }

                                ccConfig = GetSoftPhoneConfigurationForFeature(softPhoneSettings.CCConfigs, SP_FeatureName.Disable_Call_Control_HSUP.ToString());
                                if (ccConfig != null)
                                {
                                    if (ccConfig.Preference == ConfigurationPreference.Tenant)
                                    {
                                        IsDisableCCEnabled = false;
                                    }
                                    else
                                    {
                                        IsDisableCCEnabled = true;
                                    }
                                    IsDisableCCLocked = ccConfig.IsLocked;
                                    IsDisableCCChecked = ccConfig.FeatureValue.Equals(SP_DisableCC.Disable_Call_Control_Enabled_HSUP.ToString()) ? true : false;
                                }
                                else
                                {
                                    IsDisableCCEnabled = true;
                                    IsDisableCCLocked = true;
                                }

                                ccConfig = GetSoftPhoneConfigurationForFeature(softPhoneSettings.CCConfigs, SP_FeatureName.Always_Audio_HSUP.ToString());
                                // With no connected headsets the always-audio option is hidden.
                                // Nothing here sets it back to Visible, so it keeps any earlier
                                // visibility when headsets are present.
                                if (connectedDevicesList == null || connectedDevicesList.Count == 0)
                                {
                                    IsAlwaysAudioVisible = Visibility.Collapsed;
                                }

                                // Always audio has no locked flag. With no config entry, its
                                // enabled and checked states are left as they were.
                                if (ccConfig != null)
                                {
                                    if (ccConfig.Preference == ConfigurationPreference.Tenant)
                                    {
                                        IsAlwaysAudioEnabled = false;
                                    }
                                    else
                                    {
                                        IsAlwaysAudioEnabled = true;
                                    }
                                    IsAlwaysAudioChecked = ccConfig.FeatureValue.Equals(SP_AlwaysAudio.Always_Audio_ON_HSUP.ToString()) ? true : false;
                                }

                                groupConfigurationSettings.IsConfigureButtonVisible = Visibility.Visible;
                                groupConfigurationSettings.IsGeneralSettingsVisible = Visibility.Visible;

                                // The default of true hides the disable-call-control option.
                                bool dualSoftphone = true;
                                DeviceInfo? defaultHS = null;
                                if (connectedDevicesList != null && !string.IsNullOrEmpty(GetDefaultHeadset()))
                                {
                                    defaultHS = connectedDevicesList.Where(x => x.deviceName == GetDefaultHeadset()).Cast<DeviceInfo?>().FirstOrDefault();

                                }
                                if (defaultHS != null && defaultHS.HasValue)
                                {
                                    dualSoftphone = defaultHS.Value.dualSoftphoneSupport;
                                }

                                if (connectedDevicesList != null)
                                {
                                    var foundHeadset = connectedDevicesList.Where(x => x.ifwAdapter == (int)DeviceAdapterEnum.Modi);
                                    // With no adapter-5 headset connected the option is hidden;
                                    // with one it is shown. This overrides the value taken from
                                    // the default headset just above it.
                                    dualSoftphone = (!foundHeadset.Any()) ? true : false;
                                }

                                // Example: with one Modi-adapter headset connected, dualSoftphone
                                // is false and the option is Visible. With none connected it is
                                // true and the option is Collapsed.
                                IsDisableCCVisible = dualSoftphone ? Visibility.Collapsed : Visibility.Visible;
                                // These calls replace the checked states derived from the config
                                // entries above.
                                IsDisableCCChecked = GetDisableCCSetting();
                                IsPauseMediaChecked = GetPauseMediaSetting();
                                IsPauseMediaVisible = Visibility.Visible;
                                ccConfig = null;
                            }
                        }
                        // The group is added even when it has no rows.
                        groupSettingsList.Add(groupConfigurationSettings);
                    }

                    // Integration is offered only when the default headset's adapter is Modi.
                    // Other connected headsets are not considered.
                    if (gcs.FeatureGroupName.Equals(SoftphoneTabGroups.Softphone_Integration_HSUP.ToString()))
                    {
                        if (defaultHeadsetInfo != null && defaultHeadsetInfo.HasValue)
                        {
                            int ifwAdapter = defaultHeadsetInfo.Value.ifwAdapter;
                            if (ifwAdapter.Equals((int)DeviceAdapterEnum.Modi))
                            {
                                isSISupported = true;
                            }
                        }
                    }
                }


                if (isSISupported)
                {
                    // Insert at index 2 places the integration group third. It needs at least two
                    // groups already in the list, otherwise Insert throws
                    // ArgumentOutOfRangeException, which the catch logs before returning null. The
                    // template group is found by its raw name, while the list below holds
                    // localized names.
                    groupSettingsList.Insert(2, GetSoftphoneIntegration(deviceConfigForSI.GroupConfigurationSettings.FirstOrDefault(nme => nme.FeatureGroupName == SoftphoneTabGroups.Softphone_Integration_HSUP.ToString()), languagePreference, defaultHeadsetInfo));
                }
                else
                {
                    // Groups in the list carry localized names, so the raw group key is localized
                    // before it is compared.
                    groupSettingsList.RemoveAll(gcs => gcs.FeatureGroupName == GetResourceValue(SoftphoneTabGroups.Softphone_Integration_HSUP.ToString(), languagePreference));
                }

                generalConfigurationSettings.GroupConfigurationSettings = groupSettingsList;
                result = generalConfigurationSettings;
            }
            catch (Exception ex)
            {
                CommonService.LogMsg("AddGeneralConfiguration: " + ex.Message + ex.StackTrace);
            }
            return result;
        }


        /// <summary>
        /// Returns one entry per key, in the same order and with duplicates kept, each being
        /// whatever GetResourceValue returns for that key and language.
        /// </summary>
        private List<string> GetSoftphoneIntegrationFeatureValues(List<string> featureKeys, string languagePreference)
        {
            List<string> featureValues = new List<string>();
            foreach (string featureKey in featureKeys)
            {
                featureValues.Add(GetResourceValue(featureKey, languagePreference));
            }
            return featureValues;
        }

        /// <summary>
        /// Keeps only the first occurrence of each key. For example, keys "On", "Off", "On" give
        /// two dictionary entries, while the companion list gets three.
        /// </summary>
        private Dictionary<string, string> GetSoftphoneIntegrationFeatureKeyValues(List<string> featureKeys, string languagePreference)
        {
            Dictionary<string, string> featureKeysValue = new Dictionary<string, string>();
            foreach (string featureKey in featureKeys)
            {
                if (!featureKeysValue.ContainsKey(featureKey))
                {
                    featureKeysValue.Add(featureKey, GetResourceValue(featureKey, languagePreference));
                }
            }
            return featureKeysValue;
        }

        /// <summary>
        /// Returns the first config whose FeatureName equals featureName exactly, or null if none
        /// matches. Later matches are skipped by isFound, so the loop acts like FirstOrDefault.
        /// </summary>
        private Configuration GetSoftPhoneConfigurationForFeature(List<Configuration> softphoneConfigs, string featureName)
        {
            Configuration softphoneConfig = null;
            bool isFound = false;
            foreach (Configuration config in softphoneConfigs)
            {
                if (!isFound && config.FeatureName == featureName)
                {
                    softphoneConfig = config;
                    isFound = true;
                }
            }
            return softphoneConfig;
        }

        /// <summary>
        /// Builds a display label for each device flagged showInCCSettings. The label is deviceName
        /// followed by the decoded BtName in parentheses, or just deviceName when decoding yields
        /// empty text. Duplicate labels are skipped in both the dictionary and the list, so the two
        /// stay in step. For example, "Alpha" with names decoding to "Desk" and "Car" gives two
        /// entries, while two bare "Alpha" devices give one. Labels are appended to the caller's
        /// list, which is never cleared here.
        /// </summary>
        public Dictionary<string, string> GetHSUPConnectedHSList(List<DeviceInfo> deviceList, ref List<string> featureValues)
        {
            Dictionary<string, string> connectedHSList = new Dictionary<string, string>();
            if (deviceList != null && deviceList.Count > 0)
            {
                string btNameHex;
                foreach (var item in deviceList)
                {
                    if (item.showInCCSettings)
                    {
                        // BtName is decoded from hex into text using UTF-8. The decoded text is
                        // what appears inside the parentheses.
                        btNameHex = CommonService.ConvertHexToString(item.BtName, Encoding.UTF8);
                        if (!string.IsNullOrEmpty(btNameHex))
                        {
                            if (!connectedHSList.ContainsKey(item.deviceName + " (" + btNameHex + ")"))
                            {
                                connectedHSList.Add(item.deviceName + " (" + btNameHex + ")", item.deviceName + " (" + btNameHex + ")");
                                featureValues.Add(item.deviceName + " (" + btNameHex + ")");
                            }
                        }
                        else
                        {
                            if (!connectedHSList.ContainsKey(item.deviceName))
                            {
                                connectedHSList.Add(item.deviceName, item.deviceName);
                                featureValues.Add(item.deviceName);
                            }
                        }
                    }
                }
            }
            return connectedHSList;
        }
    }
}
