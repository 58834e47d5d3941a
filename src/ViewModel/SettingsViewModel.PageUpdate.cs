/*
 * Rebuilds the list of per-device settings shown on the settings page from the devices now
 * connected, and restores the selected device's unsaved choices after such a rebuild.
 * UpdateSettingsPage reads the stored device configuration and builds a localized entry for each
 * device that reports config values. It merges those entries into the shared
 * deviceConfigurationSettingsList, prunes entries for devices without configs or no longer
 * connected, may put a general entry first, and publishes the result to ConfigurationSettings.
 * GetModifiedSelectedDevice snapshots the selection into deltaSelectedDevice, and
 * ApplyModifiedSelectedDevice later compares that snapshot with a rebuilt list, putting it back
 * when its selected values differ.
 */
using HeadSetupProUI.Model;
using HeadSetupProUI.View;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Threading;

namespace HeadSetupProUI.ViewModel
{
    public partial class SettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// A null device list means no devices are connected. Any exception is logged and
        /// swallowed, so the page keeps whatever state the steps before the failure left.
        /// </summary>
        public void UpdateSettingsPage(List<Model.Device.DeviceInfo> connectedDevices)
        {
            try
            {
                CommonService.LogMsg("Updating Settings Page");

                #region Enable/Disable SettingsTab
                // The list persists across calls and is merged into rather than rebuilt, so it is
                // only created on first use.
                if (deviceConfigurationSettingsList == null)
                {
                    deviceConfigurationSettingsList = new List<DeviceConfigurationSettings>();
                }
                // With no devices the page is hidden and the selection cleared. The home tab is
                // shown only when call control is not available, because otherwise the general
                // entry added further down keeps the settings tab in use.
                if (connectedDevices == null)
                {
                    IsSaveButtonEnabled = false;
                    if (!CommonService.IsCallControlAvailable)
                    {
                        ((MainWindow)MainWindow).ShowHomeTab();
                    }
                    NoDeviceConnectedLabel = System.Windows.Visibility.Collapsed;
                    StackPanelVisibilityForSettings = System.Windows.Visibility.Collapsed;
                    SelectedDevice = null;
                    ConfigurationSettings = null;
                }
                else
                if (connectedDevices != null && connectedDevices.Where(x => !string.IsNullOrWhiteSpace(x.configs)).Count() <= 0)
                {
                    // Reached when devices are connected but every one has a null, empty or
                    // whitespace configs string; this is handled the same way as having no
                    // devices.
                    IsSaveButtonEnabled = false;
                    if (!CommonService.IsCallControlAvailable)
                    {
                        ((MainWindow)MainWindow).ShowHomeTab();
                    }
                    NoDeviceConnectedLabel = System.Windows.Visibility.Collapsed;
                    StackPanelVisibilityForSettings = System.Windows.Visibility.Collapsed;
                    SelectedDevice = null;
                    ConfigurationSettings = null;
                }
                else if (connectedDevices != null && connectedDevices.Where(x => !string.IsNullOrWhiteSpace(x.configs)).Count() > 0)
                {
                    ((MainWindow)MainWindow).EnableSettingsTab(true);
                    NoDeviceConnectedLabel = System.Windows.Visibility.Collapsed;
                    StackPanelVisibilityForSettings = System.Windows.Visibility.Visible;

                    List<DeviceConfiguration> deviceConfigurationsList = null;
                    // The stored configuration is reread on every update and also kept in
                    // DEVICE_SETTINGS_CONFIGS. If it is null or empty, no device entries are built
                    // or updated, though the pruning below still runs.
                    DEVICE_SETTINGS_CONFIGS = ReadDeviceConfigFromFile();
                    deviceConfigurationsList = DEVICE_SETTINGS_CONFIGS;

                    if (deviceConfigurationsList != null && deviceConfigurationsList.Count > 0)
                    {
                        foreach (var device in connectedDevices)
                        {
                            // When the result has no groups the device is skipped here and keeps
                            // any entry it already had, unless the pruning below removes it.
                            DeviceConfigurationSettings deviceConfigurationSettings = GetDeviceConfiguration(deviceConfigurationsList, device);

                            if (deviceConfigurationSettings.GroupConfigurationSettings != null && deviceConfigurationSettings.GroupConfigurationSettings.Count > 0)
                            {
                                // Drops the brand word and leading spaces, so "Fenlanix Evolve"
                                // becomes "Evolve".
                                deviceConfigurationSettings.DeviceName = device.deviceName.Replace("Fenlanix", "").TrimStart(' ');
                                deviceConfigurationSettings.DeviceId = device.deviceId;
                                deviceConfigurationSettings.IfwAdapter = device.ifwAdapter;
                                deviceConfigurationSettings.IsUSB = device.iIsUsb;
                                deviceConfigurationSettings.IsModeHeaderVisible = System.Windows.Visibility.Visible;

                                // The device's configs string becomes the feature list, which is
                                // passed with the entry to
                                // PopulateLocalizedFeatureNameValuesAndGroup.
                                List<Configuration> featureConfigList = DeserializeConfigValues(device.configs);

                                // Localize the Settings Page Labels
                                DeviceConfigurationSettings localizedConfiguration = PopulateLocalizedFeatureNameValuesAndGroup(deviceConfigurationSettings, featureConfigList);

                                // If every feature value is the string "NA", the device counts as
                                // having nothing to show. For example, values [NA, NA] give a
                                // count of 0 here.
                                if (featureConfigList.Where(x => x.FeatureValue != "NA").ToList().Count <= 0)
                                {
                                    localizedConfiguration = null;
                                }

                                // Null entries are cleared first, so the DeviceId lookups below
                                // cannot meet one.
                                deviceConfigurationSettingsList.RemoveAll(item => item == null);

                                // A device with nothing to show, or whose localized groups came
                                // out empty, loses any entry it already had.
                                if (localizedConfiguration == null || localizedConfiguration.GroupConfigurationSettings.Count <= 0)
                                    deviceConfigurationSettingsList.RemoveAll(x => x.DeviceId == device.deviceId);
                                else if (deviceConfigurationSettingsList != null && deviceConfigurationSettingsList.Count == 0 && localizedConfiguration != null)
                                {
                                    // An empty list simply takes the new entry, since there is
                                    // nothing to match it against.
                                    deviceConfigurationSettingsList.Add(localizedConfiguration);
                                }
                                else
                                {
                                    // A device with no entry yet is appended, and continue moves
                                    // on to the next device without running the update step.
                                    if (localizedConfiguration != null && deviceConfigurationSettingsList.Find(x => x.DeviceId == localizedConfiguration.DeviceId) == null)
                                    {
                                        deviceConfigurationSettingsList.Add(localizedConfiguration);
                                        continue;
                                    }
                                    // An existing entry is updated field by field rather than
                                    // replaced, so the object already in the list keeps its
                                    // position and identity while taking the new groups.
                                    DeviceConfigurationSettings deviceConfigurationSettings_to_update = deviceConfigurationSettingsList.FirstOrDefault(x => x.DeviceId == device.deviceId);
                                    if (deviceConfigurationSettings_to_update != null)
                                    {
                                        deviceConfigurationSettings_to_update.DeviceId = localizedConfiguration.DeviceId;
                                        deviceConfigurationSettings_to_update.DeviceName = localizedConfiguration.DeviceName;
                                        deviceConfigurationSettings_to_update.IfwAdapter = localizedConfiguration.IfwAdapter;
                                        deviceConfigurationSettings_to_update.IsUSB = localizedConfiguration.IsUSB;
                                        deviceConfigurationSettings_to_update.IsModeHeaderVisible = localizedConfiguration.IsModeHeaderVisible;
                                        deviceConfigurationSettings_to_update.GroupConfigurationSettings = localizedConfiguration.GroupConfigurationSettings;
                                    }
                                }
                            }
                        }
                    }
                }

                // Connected devices that report no configs lose any entry built for them on an
                // earlier call.
                if (connectedDevices != null && connectedDevices.Where(x => string.IsNullOrWhiteSpace(x.configs)).ToList().Count > 0)
                {
                    deviceConfigurationSettingsList.RemoveAll(x => connectedDevices.Any(y => string.IsNullOrWhiteSpace(y.configs) && (y.deviceId == x.DeviceId)));
                }

                if (connectedDevices != null)
                {
                    // Entries for devices missing from the connected list are dropped. With no
                    // list at all, everything is cleared.
                    deviceConfigurationSettingsList.RemoveAll(x => !connectedDevices.Any(y => y.deviceId == x.DeviceId));
                }
                else if (connectedDevices == null)
                {
                    deviceConfigurationSettingsList.Clear();
                }
                #endregion

                // When call control is available, the settings tab stays enabled even with no
                // device entries. The entry from AddGeneralConfiguration goes in at index 0 so it
                // comes first.
                if (CommonService.IsCallControlAvailable)
                {
                    ((MainWindow)MainWindow).EnableSettingsTab(true);
                    this.NoDeviceConnectedLabel = System.Windows.Visibility.Collapsed;
                    this.StackPanelVisibilityForSettings = System.Windows.Visibility.Visible;
                    DeviceConfigurationSettings generalConfigSettings = AddGeneralConfiguration(connectedDevices);
                    deviceConfigurationSettingsList.Insert(0, generalConfigSettings);
                }

                // Ensure that you always show unique DeviceConfig Settings
                deviceConfigurationSettingsList = deviceConfigurationSettingsList.GroupBy(x => x.DeviceId).Select(g => g.OrderBy(y => y.DeviceId).First()).ToList();

                // The grouping above keeps the earliest entry for each DeviceId, because GroupBy
                // keeps first-seen order and OrderBy on the shared key is stable. So the general
                // entry at index 0 outranks any later entry with the same DeviceId.
                if (deviceConfigurationSettingsList != null && deviceConfigurationSettingsList.Count > 0)
                {
                    // A new collection is published on every update. The earlier selection is then
                    // looked up by DeviceId so it points at an object in the new collection, or
                    // becomes null if its device is gone.
                    ConfigurationSettings = new ObservableCollection<DeviceConfigurationSettings>(deviceConfigurationSettingsList);

                    if (SelectedDevice != null && ConfigurationSettings.Count > 0)
                    {
                        SelectedDevice = ConfigurationSettings.FirstOrDefault(x => x.DeviceId == SelectedDevice.DeviceId);
                    }
                }

                else
                {
                    ((MainWindow)MainWindow).EnableSettingsTab(false);
                    // An empty result disables the tab and resets the page the same way as the
                    // no-device cases above.
                    IsSaveButtonEnabled = false;
                    if (!CommonService.IsCallControlAvailable)
                    {
                        ((MainWindow)MainWindow).ShowHomeTab();
                    }
                    NoDeviceConnectedLabel = System.Windows.Visibility.Collapsed;
                    StackPanelVisibilityForSettings = System.Windows.Visibility.Collapsed;
                    SelectedDevice = null;
                    ConfigurationSettings = null;
                }
            }
            catch (Exception ex)
            {
                // Message and stack trace are logged together, and nothing is rethrown.
                CommonService.LogError("UpdateSettingsPage: " + ex.Message + ex.StackTrace);
            }
        }

        public void GetModifiedSelectedDevice()
        {
            // Holds a copy of the current selection with its groups as they are now, so
            // ApplyModifiedSelectedDevice can restore its unsaved edits after a refresh, which
            // updates the selected entry itself in place.
            deltaSelectedDevice = this.SelectedDevice == null ? null : new DeviceConfigurationSettings
            {
                DeviceId = SelectedDevice.DeviceId,
                DeviceName = SelectedDevice.DeviceName,
                IfwAdapter = SelectedDevice.IfwAdapter,
                IsUSB = SelectedDevice.IsUSB,
                IsModeHeaderVisible = SelectedDevice.IsModeHeaderVisible,
                GroupConfigurationSettings = SelectedDevice.GroupConfigurationSettings
            };
        }

        private void ApplyModifiedSelectedDevice(List<DeviceConfigurationSettings> deviceConfigList)
        {
            // With nothing captured, or the captured device no longer listed, there is nothing
            // to restore.
            if (deltaSelectedDevice == null || !deviceConfigList.Any(d => d.DeviceId == deltaSelectedDevice.DeviceId))
            {
                return;
            }
            else
            {
                // Both sides are flattened from groups to individual settings, so they can be
                // compared as a single pool of values.
                var oldValues=deltaSelectedDevice.GroupConfigurationSettings.SelectMany(x => x.DeviceSettings).ToList();
                var newValues = deviceConfigList.FirstOrDefault(d => d.DeviceId == deltaSelectedDevice.DeviceId).GroupConfigurationSettings.SelectMany(ds => ds.DeviceSettings).ToList();

                List<string> oldSFI = oldValues.Where(rds => rds.SelectedFeatureItem != null).ToList().Select(a => a.SelectedFeatureItem).ToList();
                List<string> newSFI = newValues.Where(cds => cds.SelectedFeatureItem != null).ToList().Select(b=>b.SelectedFeatureItem).ToList();
                // Selected values are compared as strings across the whole pool, not setting by
                // setting. The result is true when any value picked in the snapshot is missing
                // from the rebuilt entry. For example, old picks [On, High] against new [On, Low]
                // give true because High is absent. A value that only moved to another setting
                // still counts as present.
                bool hasUnsavedChanges = oldSFI.Any(s => !newSFI.Contains(s));

                if(hasUnsavedChanges)
                {
                    // The snapshot replaces the rebuilt entry at the same index, so list order is
                    // kept. The collection is then republished, and the snapshot becomes the
                    // selection with saving enabled.
                    int index = deviceConfigList.IndexOf(deviceConfigList.FirstOrDefault(d => d.DeviceId == deltaSelectedDevice.DeviceId));

                    deviceConfigList.RemoveAt(index);
                    deviceConfigList.Insert(index, deltaSelectedDevice);
                    ConfigurationSettings = new ObservableCollection<DeviceConfigurationSettings>(deviceConfigList);
                    SelectedDevice = deltaSelectedDevice;
                    IsSaveButtonEnabled = true;
                }
                else
                {
                    // With no differences the rebuilt entry stays, and the selection is pointed at
                    // its current object by DeviceId.
                    if (SelectedDevice != null && ConfigurationSettings.Count > 0)
                    {
                        SelectedDevice = ConfigurationSettings.FirstOrDefault(x => x.DeviceId == SelectedDevice.DeviceId);
                    }
                }
            }
        }
    }
}
