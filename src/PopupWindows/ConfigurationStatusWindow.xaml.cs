/*
 * Shows the outcome of a device configuration step in a popup that greys the main window while
 * open. The status string picks one of three panels and whether an OK button or a Yes/No pair
 * appears. The Yes, No and close handlers record the choice in static flags that callers can read
 * after the window has closed. OK, Yes and No all share one closing routine that restores the main
 * window's opacity around Close.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Controls;
using HeadSetupProUI.ViewModel;
using System.Windows;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Interaction logic for ConfigurationStatusWindow.xaml
    /// </summary>
    public partial class ConfigurationStatusWindow
    {
        /// <summary>
        /// Static and only ever set to true in this class, so a value from an earlier window stays
        /// true until something else clears it.
        /// </summary>
        public static bool IsYesButtonClicked;
        public static bool IsNoButtonClicked;

        #region Constructor
        public ConfigurationStatusWindow(string message, string status, string deviceName)
        {
            try
            {
                InitializeComponent();
                /* Adds opacity effect to the MainWindow*/
                CommonService.SetMainWindowGrayOpacity();

                // "SwitchToOtherTab" reuses the remove-device panel but asks a question, so it
                // shows the caller's message with Yes/No instead of OK.
                if (status == "SwitchToOtherTab")
                {
                    removeDeviceForConfiguration.Visibility = Visibility.Visible;
                    successConfiguration.Visibility = Visibility.Collapsed;
                    failureConfiguration.Visibility = Visibility.Collapsed;
                    configurationStatusWindowOkBtn.Visibility = Visibility.Collapsed;
                    YesNoStackPanel.Visibility = Visibility.Visible;
                    configurationStatusWindowTextBlock.Text = message;
                }
                else
                {
                    YesNoStackPanel.Visibility = Visibility.Collapsed;
                    configurationStatusWindowOkBtn.Visibility = Visibility.Visible;
                    // "RemoveDevice" shows one of two fixed resource texts; any status other than
                    // "Successful", for example "Failed", falls through to the failure panel.
                    if (status == "RemoveDevice")
                    {
                        removeDeviceForConfiguration.Visibility = Visibility.Visible;
                        successConfiguration.Visibility = Visibility.Collapsed;
                        failureConfiguration.Visibility = Visibility.Collapsed;

                        // The message is only compared, never shown: a match shows that same
                        // resource text and any other message shows the other device-removal text.
                        if (message == Properties.Resources.RemoveConnexantDeviceForConifguration)
                        {
                            configurationStatusWindowTextBlock.Text = Properties.Resources.RemoveConnexantDeviceForConifguration;
                        }
                        else
                        {
                            configurationStatusWindowTextBlock.Text = Properties.Resources.RemoveDectDeviceForConifguration;
                        }
                    }
                    else if (status == "Successful")
                    {
                        removeDeviceForConfiguration.Visibility = Visibility.Collapsed;
                        successConfiguration.Visibility = Visibility.Visible;
                        failureConfiguration.Visibility = Visibility.Collapsed;

                        // Softphone results leave out the "Fenlanix" word that other devices get.
                        if (deviceName == Properties.Resources.Softphone)
                        {
                            // With message "Done for" and a softphone, the text reads "Done for "
                            // followed by the device name.
                            txtConfigSuccessful.Text = message + " " + deviceName;
                        }
                        else
                        {
                            txtConfigSuccessful.Text = message + " " + "Fenlanix" + " " + deviceName;
                        }
                    }
                    else
                    {
                        removeDeviceForConfiguration.Visibility = Visibility.Collapsed;
                        successConfiguration.Visibility = Visibility.Collapsed;
                        failureConfiguration.Visibility = Visibility.Visible;

                        // Failure text follows the same rule as the success text above.
                        if (deviceName == Properties.Resources.Softphone)
                        {
                            txtConfigFailure.Text = message + " " + deviceName;
                        }
                        else
                        {
                            txtConfigFailure.Text = message + " " + "Fenlanix" + " " + deviceName;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is only logged and the window is still constructed, possibly with
                // panels partly set and the main window already grey.
                CommonService.LogError("ConfigurationStatusWindow: " + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region Window_MouseDown Event Handler
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonService.MovePopupWindow(this, e);
        }
        #endregion

        #region ConfigurationSettingsWindowClose_CanExecute Event Handler
        private void ConfigurationSettingsWindowClose_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The close command is always available.
            e.CanExecute = true;
        }
        #endregion

        #region ConfigurationSettingsWindowClose_Executed Event Handler
        private void ConfigurationSettingsWindowClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Closing through the command counts as No, but closes via PopupWindowClose on the
                // sending window rather than CloseAllPopups.
                IsNoButtonClicked = true;
                CommonService.PopupWindowClose((Window)sender);
                // Marks the command handled so it routes no further.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                CommonService.LogError("ConfigurationSettingsWindowClose_Executed : " + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region Configuration Status Window Ok Button Event Handler
        private void configurationStatusWindowOkBtn_Click(object sender, RoutedEventArgs e)
        {
            // OK sets neither flag.
            CloseAllPopups();
        }
        #endregion       

        #region Yes button event handler
        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            IsYesButtonClicked = true;
            CloseAllPopups();
        }
        #endregion

        #region No button event handler
        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            IsNoButtonClicked = true;
            CloseAllPopups();
        }
        #endregion

        #region Close all popups
        /// <summary>
        /// Closes only this window, restoring the main window's opacity before Close and resetting
        /// it afterwards.
        /// </summary>
        private void CloseAllPopups()
        {
            CommonService.SetMainWindowNormalOpacity();
            this.Close();
            CommonService.ResetMainWindowOpacity();
        }
        #endregion
    }//End of ConfigurationStatusWindow
}//End of namespace
