/*
 * Shows a popup whose text is chosen by comparing the incoming message with known resource
 * strings. It fills up to three text blocks and collapses the unused ones, and any unmatched
 * message is shown as given. The constructor grays the main window, and every close path (the OK
 * button and the close command) ends in CloseRemoveDeviceWindow, which restores the opacity.
 * Closing also clears the shared SelectedDeviceId and UpdatesViewModel.IsSCDeviceUpdateCompleted.
 * Exceptions in the constructor and the close paths are logged, not rethrown.
 */
using HeadSetupProUI.Model.Device;
using HeadSetupProUI.Properties;
using HeadSetupProUI.ViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Represents a generic pop-up window that presents certain types of messages to the user.
    /// Create an instance of this class depending on what message needs to be presented in the window.
    /// </summary>
    public partial class RemoveDeviceWindow : Window
    {
        /// <summary>
        /// Static, so one value is shared by all instances; every close through
        /// CloseRemoveDeviceWindow resets it to empty.
        /// </summary>
        public static string SelectedDeviceId = string.Empty;
        public RemoveDeviceWindow(string message)
        {
            try
            {
                InitializeComponent();
                // Graying happens before the text is chosen, so if a later step throws, the main
                // window stays gray until this window is closed.
                CommonService.SetMainWindowGrayOpacity();
                // Exact string equality against resource text, so callers must pass the resource
                // value itself; any other text, even a near match, reaches the final else branch.
                if (message == Properties.Resources.BTDDongleAlertMsg)
                {
                    string dongleDeviceName = string.Empty;
                    string bluetoothDeviceName = string.Empty;

                    // If connectedDevices is null, the null-conditional yields no value for both
                    // lookups, and both names stay empty.
                    DeviceInfo? dongleDeviceInfo = MainWindowViewModel.connectedDevices?.FirstOrDefault(x => x.ifwAdapter == (int)CommunicationModeTypes.BTD && string.IsNullOrWhiteSpace(x.baseDeviceId));
                    // The Bluetooth device is the first BTD-adapter entry whose devicePath
                    // contains "USBPaired@". The dongle in the line above is the first BTD entry
                    // with a blank baseDeviceId.
                    DeviceInfo? bluetoothDeviceInfo = MainWindowViewModel.connectedDevices?.FirstOrDefault(x => x.ifwAdapter == (int)CommunicationModeTypes.BTD && x.devicePath.Contains("USBPaired@"));

                    if (dongleDeviceInfo.HasValue)
                    {
                        dongleDeviceName = dongleDeviceInfo.Value.deviceName;
                    }
                    if (bluetoothDeviceInfo.HasValue)
                    {
                        bluetoothDeviceName = bluetoothDeviceInfo.Value.deviceName;
                    }
                    // With a Bluetooth name B and a dongle name D, the text reads "B <alert> D.
                    // <plugin>". With neither found, it begins with a space and the dongle name is
                    // blank.
                    removeDeviceWindowTextBlock.Text = bluetoothDeviceName + " " + Properties.Resources.BTDDongleAlertMsg + " " + dongleDeviceName + ". " + Properties.Resources.BTDDonglePluginMsg;
                    // This branch and the next four use a single line, so the second and third
                    // blocks are collapsed rather than left with their XAML text.
                    removeDeviceWindowTextBlock1.Visibility = Visibility.Collapsed;
                    removeDeviceWindowTextBlock2.Visibility = Visibility.Collapsed;
                }
                else if (message == Properties.Resources.DualSPNotSupported)
                {
                    removeDeviceWindowTextBlock.Text = Properties.Resources.DualSPNotSupported;
                    removeDeviceWindowTextBlock1.Visibility = Visibility.Collapsed;
                    removeDeviceWindowTextBlock2.Visibility = Visibility.Collapsed;
                }
                else if (message == Properties.Resources.UpdateCancelForDeviceInCall)
                {
                    removeDeviceWindowTextBlock.Text = Properties.Resources.UpdateCancelForDeviceInCall;
                    removeDeviceWindowTextBlock1.Visibility = Visibility.Collapsed;
                    removeDeviceWindowTextBlock2.Visibility = Visibility.Collapsed;
                }
                else if (message == Properties.Resources.ConfigCancelForDeviceInCall)
                {
                    removeDeviceWindowTextBlock.Text = Properties.Resources.ConfigCancelForDeviceInCall;
                    removeDeviceWindowTextBlock1.Visibility = Visibility.Collapsed;
                    removeDeviceWindowTextBlock2.Visibility = Visibility.Collapsed;
                }
                else if (message == Properties.Resources.ConfigCancelForDeviceInMusic)
                {
                    removeDeviceWindowTextBlock.Text = Properties.Resources.ConfigCancelForDeviceInMusic;
                    removeDeviceWindowTextBlock1.Visibility = Visibility.Collapsed;
                    removeDeviceWindowTextBlock2.Visibility = Visibility.Collapsed;
                }
                else if (message == Properties.Resources.DisconnectSCDevice)
                {
                    removeDeviceWindowTextBlock.Text = Properties.Resources.DisconnectSCDevice;
                    // Three-part messages fill all three blocks and collapse none.
                    removeDeviceWindowTextBlock1.Text = Properties.Resources.DisconnectSCDevice1;
                    removeDeviceWindowTextBlock2.Text = Properties.Resources.DisconnectSCDevice2;
                }
                else if (message == Properties.Resources.PlacingHeadsetOntoCradle)
                {
                    removeDeviceWindowTextBlock.Text = Properties.Resources.PlacingHeadsetOntoCradle;
                    removeDeviceWindowTextBlock1.Text = Properties.Resources.PlacingHeadsetOntoCradle1;
                    // Two-part message: only the third block is hidden.
                    removeDeviceWindowTextBlock2.Visibility = Visibility.Collapsed;
                }
                else if (message == Properties.Resources.RemoveDectDeviceMessage)
                {
                    removeDeviceWindowTextBlock.Text = Properties.Resources.RemoveDectDeviceMessage;
                    removeDeviceWindowTextBlock1.Text = Properties.Resources.RemoveDectDeviceMessage1;
                    // The DECT, SC and SP removal branches share RemoveDeviceMessage as their
                    // third line.
                    removeDeviceWindowTextBlock2.Text = Properties.Resources.RemoveDeviceMessage;
                }
                else if (message == Properties.Resources.RemoveSCDeviceMessage)
                {
                    removeDeviceWindowTextBlock.Text = Properties.Resources.RemoveSCDeviceMessage;
                    removeDeviceWindowTextBlock1.Text = Properties.Resources.RemoveSCDeviceMessage1;
                    removeDeviceWindowTextBlock2.Text = Properties.Resources.RemoveDeviceMessage;
                }
                else if (message == Properties.Resources.RemoveSPDeviceMessage)
                {
                    removeDeviceWindowTextBlock.Text = Properties.Resources.RemoveSPDeviceMessage;
                    removeDeviceWindowTextBlock1.Text = Properties.Resources.RemoveSPDeviceMessage1;
                    removeDeviceWindowTextBlock2.Text = Properties.Resources.RemoveDeviceMessage;
                }
                else
                {
                    // Fallback: the caller's text is shown verbatim as a single line.
                    removeDeviceWindowTextBlock.Text = message;
                    removeDeviceWindowTextBlock1.Visibility = Visibility.Collapsed;
                    removeDeviceWindowTextBlock2.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                // The window is still created and can be shown, but a failure partway through may
                // leave it with only some blocks set.
                CommonService.LogError("RemoveDeviceWindow: " + ex.Message + ex.StackTrace);
            }
        }

        private void removeDeviceWindowOkBtn_Click(object sender, RoutedEventArgs e)
        {
            // Closes this window directly; Handled stops the click from routing further.
            CloseRemoveDeviceWindow(this);
            e.Handled = true;
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Mouse-down anywhere on the window goes to CommonService.MovePopupWindow.
            CommonService.MovePopupWindow(this, e);
        }

        private void RemoveDeviceWindowClose_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The close command is always enabled.
            e.CanExecute = true;
        }

        private void RemoveDeviceWindowClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The sender is passed on as the window to close; CloseRemoveDeviceWindow casts it
                // to Window, so a sender that is not a Window throws there and is logged by that
                // method.
                CloseRemoveDeviceWindow(sender);
                e.Handled = true;
            }
            catch (Exception ex)
            {
                CommonService.LogError("RemoveDeviceWindowClose_Executed : " + ex.Message + ex.StackTrace);
            }
        }

        public void CloseRemoveDeviceWindow(object sender)
        {
            try
            {
                // Reset on every close, whatever message was shown.
                UpdatesViewModel.IsSCDeviceUpdateCompleted = false;
                SelectedDeviceId = string.Empty;
                // Closing comes before restoring the main window opacity. If the cast or the close
                // throws, the opacity reset is skipped and the error is only logged.
                CommonService.PopupWindowClose((Window)sender);
                CommonService.ResetMainWindowOpacity();
            }
            catch (Exception ex)
            {
                CommonService.LogError("CloseRemoveDeviceWindow: " + ex.Message + ex.StackTrace);
            }
        }

    }
}
