/*
 * Partial SettingsViewModel helpers that switch the settings screen on and off, show popup windows
 * on the UI thread, measure description text, and keep the Softphone device's settings in step
 * with the connected headset. These helpers add, replace or remove a softphone integration group,
 * open a colour picker for custom ABL values, and flip the lock icon of a paired Bluetooth device.
 * Where they change settings, they edit a list and then assign a new ObservableCollection to
 * ConfigurationSettings so bindings pick up the change. The colorPickerPopupWindow field allows
 * only one picker at a time and is cleared again when that window closes.
 */
using HeadSetupProUI.Model;
using HeadSetupProUI.Constants;
using HeadSetupProUI.Model.Device;
using HeadSetupProUI.PopupWindows;
using HeadSetupProUI.Properties;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace HeadSetupProUI.ViewModel
{
    public partial class SettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Enables all buttons.
        /// </summary>
        public void EnableAllButtons(bool isEnable)
        {
            //Enable SettingsViewModel tab control
            IsTabControlEnabled = isEnable;

            // isEnable drives the tab control, the options menu and the main window's tabs.
            OptionsMenuViewModel.IsOptionsMenuEnabled = isEnable;
            ((MainWindow)MainWindow).SetTabAccessibilty(isEnable, false);
            // EnableSettingsTabControl is set to true whatever isEnable is.
            EnableSettingsTabControl = true;
        }

        /// <summary>
        /// Shows the configuration status window.
        /// </summary>
        /// <param name="configWindow">The configuration window.</param>
        private void ShowConfigurationStatusWindow(ConfigurationStatusWindow configWindow)
        {
            // Invoke with Send priority runs synchronously on the UI thread, so this can be called
            // from a worker thread, which then waits until the popup call returns.
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() =>
            {
                // The Closing handler is attached before the window is shown, so its close is
                // always observed.
                configWindow.Closing += configurationStatusWindow_Closing;
                CommonService.PopUpWindow(configWindow);
            }));
        }

        /// <summary>
        /// Gets the number of pixel for description.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        public FormattedText GetNumberOfPixelForDescription(string text)
        {
            // Stays null for null or empty text, and when building the typeface fails.
            FormattedText formattedText = null;
            try
            {
                if (!string.IsNullOrEmpty(text))
                {
                    // Text is measured in the bundled Demi font file under localFolderPath at size
                    // 10, left to right, in the current UI culture.
                    formattedText = new FormattedText(text,
                                                CultureInfo.CurrentUICulture,
                                                FlowDirection.LeftToRight,
                                                new Typeface(new FontFamily(new Uri(localFolderPath + "\\FenlanixFonts\\senndm__.TTF", UriKind.Absolute), "#Fenlanix-Demi")
                            , FontStyles.Normal, FontWeights.Normal, FontStretches.Normal), 10, Brushes.Black);
                }
            }
            catch (Exception ex)
            {
                // The error is logged with its stack trace and the method still returns, giving
                // null.
                CommonService.LogError("GetNumberOfPixelForDescription : " + ex.Message + ex.StackTrace);
            }

            return formattedText;
        }
        /// <summary>
        /// changedHS is the headset name as offered in the list. For "Headset (BT)", only "Headset"
        /// is compared with deviceName.
        /// </summary>
        public void CheckToAddSoftphoneIntegration(string changedHS)
        {
            if (!string.IsNullOrEmpty(changedHS))
            {
                List<DeviceConfigurationSettings> changedConfigurationSettingsList = null;
                

                // DeviceInfo is a struct, so FirstOrDefault returns a default value when nothing
                // matches and the nullable cast still has a value. The empty deviceName check
                // below is what rules out the no-match case. A headset offered as "name (btname)"
                // is matched by the part before the '('.
                DeviceInfo? headsetInfo = MainWindowViewModel.connectedDevices != null && MainWindowViewModel.connectedDevices.Count > 0 ? (DeviceInfo?)MainWindowViewModel.connectedDevices.Where(x => x.showInCCSettings == true && x.deviceName == changedHS.Split('(').FirstOrDefault().Trim()).FirstOrDefault() : null;


                // Nothing changes unless a real headset matched and the softphone integration
                // source device DEVICE_FOR_SI is loaded.
                if (headsetInfo.HasValue && !string.IsNullOrEmpty(headsetInfo.Value.deviceName) && DEVICE_FOR_SI != null)
                {                    
                    string languageCode = OptionsMenuViewModel.GetLanguageCode();

                    // Builds the integration group for the current language from the
                    // Softphone_Integration_HSUP group of DEVICE_FOR_SI, shaped for the matched
                    // headset.
                    GroupConfigurationSettings groupConfigurationSettingsForSI = GetSoftphoneIntegration(DEVICE_FOR_SI.GroupConfigurationSettings.FirstOrDefault(nme => nme.FeatureGroupName == SoftphoneTabGroups.Softphone_Integration_HSUP.ToString()), languageCode, headsetInfo);

                    DeviceConfigurationSettings softphoneDevice = deviceConfigurationSettingsList.FirstOrDefault(y => y.DeviceName.Equals(Properties.Resources.Softphone));

                    // Presence is tested by FeatureGroupName, but the edits below address the
                    // group by position.
                    bool isGroupAlreadyExits = softphoneDevice != null ? softphoneDevice.GroupConfigurationSettings.Exists((e) => e.FeatureGroupName == groupConfigurationSettingsForSI.FeatureGroupName) : false;

                    // Modi adapter headsets get the integration group at index 2 of the Softphone
                    // device's groups. The list must already hold at least two groups for the
                    // insert to succeed.
                    if (headsetInfo.HasValue && headsetInfo.Value.ifwAdapter.Equals((int)DeviceAdapterEnum.Modi))
                    {
                        if (softphoneDevice != null && !isGroupAlreadyExits)
                        {
                            deviceConfigurationSettingsList.FirstOrDefault(y => y.DeviceName.Equals(Properties.Resources.Softphone)).GroupConfigurationSettings.Insert(2, groupConfigurationSettingsForSI);
                            changedConfigurationSettingsList = deviceConfigurationSettingsList;
                        }
                        else if (softphoneDevice != null)
                        {
                            // The group already exists, so the one at index 2 is replaced with the
                            // freshly built group, for example to refresh its language or
                            // headset-specific content.
                            deviceConfigurationSettingsList.FirstOrDefault(y => y.DeviceName.Equals(Properties.Resources.Softphone)).GroupConfigurationSettings.RemoveAt(2);
                            deviceConfigurationSettingsList.FirstOrDefault(y => y.DeviceName.Equals(Properties.Resources.Softphone)).GroupConfigurationSettings.Insert(2, groupConfigurationSettingsForSI);
                            changedConfigurationSettingsList = deviceConfigurationSettingsList;
                        }
                    }
                    else if (softphoneDevice != null)
                    {
                        // Any other adapter has the group at index 2 removed, and the busy light
                        // is hidden with it.
                        if (isGroupAlreadyExits)
                        {
                            deviceConfigurationSettingsList.FirstOrDefault(y => y.DeviceName.Equals(Properties.Resources.Softphone)).GroupConfigurationSettings.RemoveAt(2);
                            changedConfigurationSettingsList = deviceConfigurationSettingsList;
                            MainWindowViewModel.ChangeBusyLightVisibility(false);
                        }
                    }

                    // The collection is rebuilt only when one of the branches above changed the
                    // list.
                    if (changedConfigurationSettingsList != null)
                    {
                        ConfigurationSettings = new ObservableCollection<DeviceConfigurationSettings>(changedConfigurationSettingsList);

                        if (SelectedDevice != null && ConfigurationSettings.Count > 0)
                        {
                            // SelectedDevice is looked up again by DeviceId so it refers to an
                            // item of the new collection. It becomes null if that device is gone.
                            SelectedDevice = ConfigurationSettings.FirstOrDefault((x) => x.DeviceId == SelectedDevice.DeviceId);
                        }
                    }

                }
            }
        }

        public void GetCustomColorForSelectedFeature(string selectedFeatureName, string grpName, string featureName, bool IsCustomColorBtnCmd)
        {
            try
            {
                if (SelectedDevice == null)
                    return;

                // Matches the first connected device whose name contains the selected device's
                // name. For a non-null list with no match, the result is a default DeviceInfo
                // rather than null.
                var deviceDetails = MainWindowViewModel.connectedDevices?.FirstOrDefault(x => x.deviceName != null && x.deviceName.Contains(SelectedDevice.DeviceName));

                if (deviceDetails.HasValue && deviceDetails != null)
                {
                    // A default or unconfigured device has no configs string, so no picker opens
                    // for it.
                    if (string.IsNullOrEmpty(deviceDetails.Value.configs))
                        return;

                    // The device's stored configuration string is turned into feature/value pairs
                    // so the current value of featureName can be compared.
                    List<Configuration> configList = DeserializeConfigValues(deviceDetails.Value.configs);

                    var sfeature = configList.FirstOrDefault(y => y.FeatureName.Equals(featureName));

                    // Only values naming a manual custom ABL option lead to the colour picker.
                    if (selectedFeatureName.Contains("_Manual_Custom_ABL"))
                    {
                        // The picker opens when the chosen value differs from the stored one (or
                        // none is stored), or when the custom colour button asked for it
                        // explicitly, even if the value is unchanged.
                        if (sfeature?.FeatureValue != selectedFeatureName || IsCustomColorBtnCmd)
                        {
                            // A picker that is already open blocks a second one until its Closing
                            // handler clears the field.
                            if (colorPickerPopupWindow == null)
                            {
                                // BeginInvoke queues the work on the current thread's dispatcher
                                // and returns at once. colorPickerPopupWindow is assigned only
                                // when the queued action runs.
                                System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() =>
                                 {
                                     colorPickerPopupWindow = new ColorPickerWindow(selectedFeatureName, grpName, featureName);
                                     colorPickerPopupWindow.Closing += colorPickerPopupWindow_Closing;
                                     CommonService.PopUpWindow(colorPickerPopupWindow);
                                 }));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and no picker is shown.
                CommonService.LogError("GetCustomColorForSelectedFeature : " + ex.Message + ex.StackTrace);
            }
        }

        private void colorPickerPopupWindow_Closing(object sender, CancelEventArgs e)
        {
            // Clearing the field lets the next custom colour request open a new picker.
            colorPickerPopupWindow = null;
        }

        /// <summary>
        /// Toggles the lock of the paired device that the duplex Bluetooth pairing list has marked
        /// by setting ToggledDeviceIndex equal to its DeviceIndex.
        /// </summary>
        public void PairingListDeviceLockToggle()
        {
            try
            {
                // Works on a copied list so the whole collection can be reassigned at the end.
                List<DeviceConfigurationSettings> tempDeviceSetting = ConfigurationSettings.ToList();
                // Takes the Pairing_List_Handling_Duplex_BT setting from all groups of the
                // selected device.
                DeviceSetting pairedListLockToggleRef = tempDeviceSetting.FirstOrDefault(cs => cs.DeviceId == SelectedDevice.DeviceId).GroupConfigurationSettings.SelectMany(x => x.DeviceSettings).ToList().FirstOrDefault(y => y.FeatureName == SelectedFeatureName.Pairing_List_Handling_Duplex_BT.ToString());

                if (pairedListLockToggleRef.PairedDevices != null && pairedListLockToggleRef.PairedDevices.Count > 0)
                {
                    List<PairedDevices> pairedList = pairedListLockToggleRef.PairedDevices.ToList();
                    var pairedDeviceRef = pairedList.FirstOrDefault(p => p.DeviceIndex != null && p.ToggledDeviceIndex != null && p.DeviceIndex == p.ToggledDeviceIndex);
                    // The toggle marker is cleared so the same entry is not matched on the next
                    // call.
                    pairedDeviceRef.ToggledDeviceIndex = null;
                    // The lock state is read from the file name of the current icon. Locked
                    // becomes unlocked and shows the remove button; unlocked becomes locked and
                    // hides it.
                    if (Path.GetFileName(pairedDeviceRef.LockedStatus.UriSource.AbsolutePath).Equals("lockmode.png"))
                    {
                        pairedDeviceRef.LockedStatus = new BitmapImage(new Uri(localFolderPath + "\\Logos\\unlockmode.png"));
                        CommonService.LogMsg("Visibility Visible from LockedStatus in PairingListDeviceLockToggle()" + pairedDeviceRef.LockedStatus.ToString());
                        pairedDeviceRef.IsRemoveDeviceVisible = Visibility.Visible;
                    }
                    else if (Path.GetFileName(pairedDeviceRef.LockedStatus.UriSource.AbsolutePath).Equals("unlockmode.png"))
                    {
                        pairedDeviceRef.LockedStatus = new BitmapImage(new Uri(localFolderPath + "\\Logos\\lockmode.png"));
                        CommonService.LogMsg("Visibility Collapsed from LockedStatus in PairingListDeviceLockToggle()" + pairedDeviceRef.LockedStatus.ToString());
                        pairedDeviceRef.IsRemoveDeviceVisible = Visibility.Collapsed;
                    }

                    // New collections for the paired list and the settings make the bound views
                    // refresh.
                    pairedListLockToggleRef.PairedDevices = new ObservableCollection<PairedDevices>(pairedList);
                    ConfigurationSettings = new ObservableCollection<DeviceConfigurationSettings>(tempDeviceSetting);
                }
            }
            catch (Exception ex)
            {
                // If no device, setting or marked entry is found, the resulting exception is
                // logged and nothing is toggled.
                CommonService.LogError("PairingListDeviceLockToggle : " + ex.Message + ex.StackTrace);
            }
        }
    }
}
