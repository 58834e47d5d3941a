/*
 * Shows the result of an update check in a popup. The constructor grays the main window, shows one
 * of two panel pairs (up to date, or updates available) and builds a single message line from the
 * device list and resource strings. The update button closes the popup and then asks the shared
 * options-menu view model to update the devices. Cancel, Esc and X instead clear two device
 * references on that view model before closing. Each exit handler calls a helper that restores the
 * main window's opacity, and failures are logged rather than rethrown.
 */
using HeadSetupProUI.Model;
using HeadSetupProUI.Properties;
using HeadSetupProUI.ViewModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Interaction logic for CheckUpdateStatusWindow.xaml
    /// </summary>
    public partial class CheckUpdateStatusWindow : Window
    {

        /// <summary>
        /// This field is not read.
        /// </summary>
        private string pathTillNamespace = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
        /// <summary>
        /// This field is not read, so its path has no effect on this window.
        /// </summary>
        private string defaultDeviceImagePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Fenlanix\HeadSetup Pro\Images\UpdatesImages\AldeZa_S.png";

        //Constructor
        public CheckUpdateStatusWindow(bool isAvailable, List<UpdateInfo> updateDevicesList)
        {
            // Any exception here is logged and swallowed, so the window still exists even if a
            // panel or its text was not set up.
            try
            {
                InitializeComponent();
                // The main window is dimmed before the popup appears; the click handlers and the
                // close path below undo this.
                CommonService.SetMainWindowGrayOpacity();
                // The flag picks which pair of stack panels is visible; the two pairs overlap, so
                // the hidden pair must be set explicitly.
                if (isAvailable)
                {
                    CheckUpdateStatusWindowStackPanel.Visibility = Visibility.Hidden;
                    alertWindowButtonStackPanel.Visibility = Visibility.Hidden;
                    UpdateAvailableWindowStackPanel.Visibility = Visibility.Visible;
                    UpdateAvailableButtonStackPanel.Visibility = Visibility.Visible;
                    SetCheckUpdateStatusWindowForUpdatesAvailable(updateDevicesList);
                }
                else
                {
                    UpdateAvailableWindowStackPanel.Visibility = Visibility.Hidden;
                    UpdateAvailableButtonStackPanel.Visibility = Visibility.Hidden;
                    CheckUpdateStatusWindowStackPanel.Visibility = Visibility.Visible;
                    alertWindowButtonStackPanel.Visibility = Visibility.Visible;
                    SetCheckUpdateStatusWindowForNoUpdates(updateDevicesList);
                }
                CommonService.IUILog("CheckUpdateStatusWindow");
            }
            catch (Exception ex)
            {
                CommonService.LogError("CheckforUpdates - CheckUpdateStatusWindow - Initialize" + ex.Message + ex.StackTrace);
            }
        }

        // Settting the UI
        public void SetCheckUpdateStatusWindowForNoUpdates(List<UpdateInfo> deviceList)
        {
            try
            {
                // The agent version is read once and used in several branches; the trademark
                // symbol is inserted at index 9 of the product-name resource, which throws if that
                // string is shorter than 9 characters (caught below).
                CommonService commService = new CommonService();
                string agentCurrentVersion = commService.GetAgentCurrentVersion();
                //AR 17982 - Single Device Connected with current version
                if (deviceList == null)
                {
                    // A null list still produces the agent-only message.
                    this.txtBlockVersionmsg.Text = "" + Properties.Resources.HeadSetupPro.Insert(9, commService.GetTradeMarkSymbol()) + " " + agentCurrentVersion + " " + Properties.Resources.AlerttxtUpToDate;
                }
                else if (deviceList != null && deviceList.Count == 1)
                {
                    // A list with exactly one entry produces the same agent-only message; an empty
                    // list matches no branch and leaves the text unchanged.
                    this.txtBlockVersionmsg.Text = "" + Properties.Resources.HeadSetupPro.Insert(9, commService.GetTradeMarkSymbol()) + " " + agentCurrentVersion + " " + Properties.Resources.AlerttxtUpToDate;
                }
                else if (deviceList != null && deviceList.Count <= 2 && deviceList.Count > 0)
                {
                    // Reached only with exactly two entries, because the previous branch takes a
                    // count of 1. Only the entry at index 1 is named, with its current version.
                    this.txtBlockVersionmsg.Text = "" + Properties.Resources.HeadSetupPro.Insert(9, commService.GetTradeMarkSymbol()) + " " + agentCurrentVersion + Properties.Resources.And + deviceList.ElementAt(1).ProductName + " " + deviceList.ElementAt(1).CurrentVersion + " " + Properties.Resources.AlerttxtUpToDate1;
                }
                else if (deviceList != null && deviceList.Count > 2)
                {
                    // Example: with 5 entries the text shows the agent version, then entry 1's
                    // name and version, then "3" from Count - 2 followed by the other-devices
                    // resource. Entry 0 does not appear by name.
                    this.txtBlockVersionmsg.Text = "" + Properties.Resources.HeadSetupPro.Insert(9, commService.GetTradeMarkSymbol()) + " " + agentCurrentVersion + ", " + deviceList.ElementAt(1).ProductName + " " + deviceList.ElementAt(1).CurrentVersion + Properties.Resources.And + (deviceList.Count - 2) + Properties.Resources.OtherDevices + " " + Properties.Resources.AlerttxtUpToDate1;
                }
            }
            catch (Exception ex)
            {
                CommonService.IUILogError("SetCheckUpdateStatusWindowForNoUpdates : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Fills the updates-available message and the continue button's label. If the list is null
        /// or empty, it switches the window back to the up-to-date panels.
        /// </summary>
        public void SetCheckUpdateStatusWindowForUpdatesAvailable(List<UpdateInfo> updateInfoList)
        {
            try
            {
                CommonService commService = new CommonService();
                string agentCurrentVersion = commService.GetAgentCurrentVersion();
                // The inner branches split on count as 1, then 2 (the `<= 2` test only sees 2
                // here), then more than 2.
                if (updateInfoList != null && updateInfoList.Count > 0)
                {
                    if (updateInfoList != null && updateInfoList.Count == 1)
                    {
                        // A null or empty Bluetooth name becomes an empty string. It is appended
                        // directly after the product name with no separator.
                        string deviceBTName = !string.IsNullOrEmpty(updateInfoList.FirstOrDefault().BTName) ? updateInfoList.FirstOrDefault().BTName : string.Empty;
                        // The HeadSetup test looks only at the first entry's ProductName. A null
                        // ProductName throws here and ends in the catch block.
                        if (updateInfoList.FirstOrDefault().ProductName.Contains("HeadSetup"))
                        {
                            this.txtDeviceUpdateAvailableMsg.Text = "" + Properties.Resources.HeadSetupPro.Insert(9, commService.GetTradeMarkSymbol()) + " " + Properties.Resources.IsAvailable;
                        }
                        else
                        {
                            this.txtDeviceUpdateAvailableMsg.Text = "" + updateInfoList.FirstOrDefault().ProductName + deviceBTName + " " + Properties.Resources.IsAvailable;
                        }
                    }
                    else if (updateInfoList != null && updateInfoList.Count <= 2 && updateInfoList.Count > 0)
                    {
                        if (updateInfoList.FirstOrDefault().ProductName.Contains("HeadSetup"))
                        {
                            // When the first entry matches, it is shown as the trademarked product
                            // name and the second entry is named without its Bluetooth name.
                            this.txtDeviceUpdateAvailableMsg.Text = "" + Properties.Resources.HeadSetupPro.Insert(9, commService.GetTradeMarkSymbol()) + Properties.Resources.And + updateInfoList.ElementAt(1).ProductName + " " + Properties.Resources.AreAvailable;
                        }
                        else
                        {
                            string firstDeviceBTName = !string.IsNullOrEmpty(updateInfoList.ElementAt(0).BTName) ? updateInfoList.ElementAt(0).BTName : string.Empty;
                            string secondDeviceBTName = !string.IsNullOrEmpty(updateInfoList.ElementAt(1).BTName) ? updateInfoList.ElementAt(1).BTName : string.Empty;
                            // Otherwise both entries are shown as product name plus Bluetooth
                            // name, joined by the And resource.
                            this.txtDeviceUpdateAvailableMsg.Text = "" + updateInfoList.ElementAt(0).ProductName + firstDeviceBTName + Properties.Resources.And + updateInfoList.ElementAt(1).ProductName + secondDeviceBTName + " " + Properties.Resources.AreAvailable;
                        }
                    }
                    else if (updateInfoList != null && updateInfoList.Count > 2)
                    {
                        if (updateInfoList.FirstOrDefault().ProductName.Contains("HeadSetup"))
                        {
                            // Example: 4 entries give the product name, entry 1's name, then "2"
                            // (Count - 2) followed by the More and Updates resources.
                            this.txtDeviceUpdateAvailableMsg.Text = "" + Properties.Resources.HeadSetupPro.Insert(9, commService.GetTradeMarkSymbol()) + ", " + updateInfoList.ElementAt(1).ProductName + Properties.Resources.And + (updateInfoList.Count - 2) + Properties.Resources.More + Properties.Resources.Updates + " " + Properties.Resources.AreAvailable;
                        }
                        else
                        {
                            string firstDeviceBTName = !string.IsNullOrEmpty(updateInfoList.ElementAt(0).BTName) ? updateInfoList.ElementAt(0).BTName : string.Empty;
                            string secondDeviceBTName = !string.IsNullOrEmpty(updateInfoList.ElementAt(1).BTName) ? updateInfoList.ElementAt(1).BTName : string.Empty;
                            this.txtDeviceUpdateAvailableMsg.Text = "" + updateInfoList.ElementAt(0).ProductName + firstDeviceBTName + ", " + updateInfoList.ElementAt(1).ProductName + secondDeviceBTName + Properties.Resources.And + (updateInfoList.Count - 2) + Properties.Resources.More + Properties.Resources.Updates + " " + Properties.Resources.AreAvailable;
                        }
                    }

                    // The label depends only on the count, so 2 or more entries show the
                    // update-all text.
                    if (updateInfoList.Count > 1)
                    {
                        ContinueBtn.Content = Properties.Resources.UpdateAllButton;
                    }
                    else
                    {
                        ContinueBtn.Content = Properties.Resources.UpdateButton;
                    }

                }
                else
                {
                    // The constructor had already shown the update panels, so they are hidden
                    // again here and the up-to-date message is written directly.
                    UpdateAvailableWindowStackPanel.Visibility = Visibility.Hidden;
                    UpdateAvailableButtonStackPanel.Visibility = Visibility.Hidden;
                    CheckUpdateStatusWindowStackPanel.Visibility = Visibility.Visible;
                    alertWindowButtonStackPanel.Visibility = Visibility.Visible;
                    txtBlockVersionmsg.Text = "" + Properties.Resources.HeadSetupPro.Insert(9, commService.GetTradeMarkSymbol()) + " " + agentCurrentVersion + " " + Properties.Resources.AlerttxtUpToDate;
                    CommonService.IUILog("No Devices Connected");
                }
            }
            catch (Exception ex)
            {
                CommonService.IUILogError("SetCheckUpdateStatusWindowForUpdatesAvailable : " + ex.Message + ex.StackTrace);
            }
        }


        #region EVENTS
        //OK button is clicked to close the window
        private void statusWindowOkBtn_Click(object sender, RoutedEventArgs e)
        {
            // Only opacity is restored here; unlike the cancel path, the view model's device
            // references are left untouched.
            CommonService.SetMainWindowNormalOpacity();
            this.Close();
        }

        private void alertWindowCancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Shares the close routine used by the Esc and X command.
            CloseCheckUpdateStatusWindow(this);
            // Marks the click as handled so the routed event does not bubble further.
            e.Handled = true;
        }

        //Event to Continue with the firmware updates from CheckforUpdates flow
        private void alertWindowUpdateBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The main window is restored and the popup closed before the update call, so the
                // update runs with this window already gone.
                CommonService.SetMainWindowNormalOpacity(); 
                this.Close();
                // Static access to the options-menu view model; any exception it throws is logged
                // by the catch below.
                HeadSetupProUI.Model.ViewModelBase.OptionsMenuViewModel.UpdateDevicesFromCheckforUpdates();
            }
            catch (Exception ex)
            {
                CommonService.LogError("CheckforUpdates - Update available Window - Call Update event" + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        //Used to make the popup window movable
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The shared helper uses the mouse event to let the user drag this borderless popup.
            CommonService.MovePopupWindow(this, e);
        }

        #region Common 
        //When user clicks X on popup or hit Esc key
        private void CheckUpdateStatusWindowClose_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always true, so the close command is never disabled.
            e.CanExecute = true;
        }

        private void CheckUpdateStatusWindowClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The command sender is passed on and later cast to Window. A non-Window sender
                // makes that cast throw inside the close routine's own catch.
                this.CloseCheckUpdateStatusWindow(sender);
                e.Handled = true;
            }
            catch (Exception ex)
            {
                CommonService.LogError("CheckUpdateStatusWindowClose_Executed : " + ex.Message + ex.StackTrace);
            }
        }

        //Used to close the Popup window
        private void CloseCheckUpdateStatusWindow(object sender)
        {
            try
            {   //UI issue fix in FW update flow
                // Both static references are cleared before closing. If the cast or close below
                // fails, they stay cleared.
                HeadSetupProUI.Model.ViewModelBase.OptionsMenuViewModel.dectHeadSet = null;
                HeadSetupProUI.Model.ViewModelBase.OptionsMenuViewModel.modiHeadSetDevice = null;
                // Closing goes through the shared helper, and opacity is reset afterwards rather
                // than set to normal as the click handlers do.
                CommonService.PopupWindowClose((Window)sender);
                CommonService.ResetMainWindowOpacity();
            }
            catch (Exception ex)
            {
                CommonService.LogError("CloseCheckUpdateStatusWindow: " + ex.Message + ex.StackTrace);
            }
        }
        #endregion
    }
}
