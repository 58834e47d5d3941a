/*
 * Drives the settings page code-behind. Both handlers work on the shared
 * ViewModelBase.SettingsViewModel rather than on the instance created in the constructor. A tab
 * click is checked against unsaved changes: a confirmation window is shown, and the static Yes/No
 * flags on ConfigurationStatusWindow decide whether the click is swallowed or the page is
 * refreshed and the tab changed. Releasing the slider sends the selected device's sidetone setting
 * to ExecuteDeviceFeaturesCommand.
 */
using HeadSetupProUI.Constants;
using HeadSetupProUI.Model;
using HeadSetupProUI.PopupWindows;
using HeadSetupProUI.Properties;
using HeadSetupProUI.ViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace HeadSetupProUI.View
{
    /// <summary>
    /// handles the events and properties used in the settings user control.
    /// </summary>
    public partial class SettingsUserControl : UserControl
    {
        public bool isUserClickedTab = false;
        public bool isSwitch = false;

        public SettingsUserControl()
        {
            settingsViewModel = new SettingsViewModel();
            InitializeComponent();
            // Windows 7 gets a tighter right and bottom margin (22, 21) than other systems (26,
            // 25).
            settingsPageGrid.Margin = !CommonService.IsWindows7() ? new Thickness(21, 21, 26, 25) : new Thickness(21, 21, 22, 21);
        }

        private SettingsViewModel settingsViewModel;

        public void settingsDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            // Every selection change is undone at once, so no cell stays highlighted.
            dataGrid.UnselectAllCells();
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // If the selected item is not a DeviceConfigurationSettings, for example null after
            // the items are cleared, the control falls back to the first tab.
            var tabItem = settingsTabControl.SelectedItem as DeviceConfigurationSettings;
            if (tabItem == null)
            {
                settingsTabControl.SelectedIndex = 0;
            }
        }

        private void settingsTabControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                isUserClickedTab = true;
                var deviceTabName = sender as TextBlock;
                string tabText = deviceTabName.Text;
                // This is the index of the first device whose DeviceName equals the clicked text,
                // or -1 if none matches. For example, with devices [A, B], clicking "B" gives 1.
                int newIndex = ViewModelBase.SettingsViewModel.deviceConfigurationSettingsList.IndexOf(ViewModelBase.SettingsViewModel.deviceConfigurationSettingsList.FirstOrDefault(d => d.DeviceName == tabText));
                // The prompt appears only when saving is enabled, at least one tab exists and the
                // target differs from the current tab.
                if (isUserClickedTab && ViewModelBase.SettingsViewModel.IsSaveButtonEnabled && settingsTabControl.Items.Count > 0 && settingsTabControl.SelectedIndex != newIndex)
                {
                    var confirmationStatus = new ConfigurationStatusWindow(Properties.Resources.ConfigurationSwitchToOtherTab, "SwitchToOtherTab", null);
                    // Invoke at Send priority returns only after PopUpWindow does, so the static
                    // answer flags read next belong to this prompt.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Send,
                    new Action(() => { CommonService.PopUpWindow(confirmationStatus);
                    }));
                    if (ConfigurationStatusWindow.IsNoButtonClicked)
                    {
                        isSwitch = false;
                        // The flag is reset after it is read, so the next prompt does not see a
                        // stale No answer.
                        ConfigurationStatusWindow.IsNoButtonClicked = false;
                        // Handling the click keeps the tab item from selecting itself afterwards.
                        e.Handled = true;
                    }
                    else
                    {
                        // On Yes, the page is refreshed before the index changes, and the switch
                        // is made here in code.
                        ViewModelBase.SettingsViewModel.RefreshSettingsPage();
                        isSwitch = true;
                        ConfigurationStatusWindow.IsYesButtonClicked = false;
                        settingsTabControl.SelectedIndex = newIndex;
                    }
                }
                // This reset runs only when no exception is thrown; an exception goes straight to
                // the catch block.
                isUserClickedTab = false;
            }
            catch (Exception ex)
            {
                CommonService.LogError(": " + ex.Message + ex.StackTrace);
            }
        }

        private void UCSlider_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                
                    DeviceSetting deviceSetting = null;
                    // Getting the sidetone feature object of the selected device.
                    deviceSetting = ViewModelBase.SettingsViewModel.SelectedDevice.GroupConfigurationSettings.SelectMany(x => x.DeviceSettings).ToList().FirstOrDefault(y => y.FeatureName == SelectedFeatureName.Sidetone_Modi.ToString());
                    if (deviceSetting == null)
                    {
                        // No command is sent when the device lacks the feature; the event is only
                        // logged.
                        CommonService.IUILog("UCSlider_PreviewMouseUp: Required feature for configuration change is unavailable.");
                        return;
                    }
                    // Setting the Selected Option 
                    ViewModelBase.SettingsViewModel.ExecuteDeviceFeaturesCommand(deviceSetting, string.Empty);
                
            }
            catch (Exception ex)
            {
                CommonService.LogError(": " + ex.Message + ex.StackTrace);
            }
        }
    }
}
