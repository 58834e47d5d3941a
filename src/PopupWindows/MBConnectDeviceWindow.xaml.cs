/*
 * Enables Continue only while the checkbox is checked and hands each button's answer to
 * ConnectDeviceWindow.AnswerAgent, true for Continue and false for Cancel, keeping no state of its
 * own.
 */
using HeadSetupProUI.ViewModel;
using System.Windows;
using System.Windows.Input;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Asks the user to plug in the paired device named by the caller's text; it answers the agent
    /// as ConnectDeviceWindow does.
    /// </summary>
    public partial class MBConnectDeviceWindow : Window
    {
        public MBConnectDeviceWindow()
        {
            InitializeComponent();
            CommonService.SetMainWindowGrayOpacity();
        }

        #region Event Handlers
        private void mbConnectDeviceWindowCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so comparing with true treats unchecked and
            // indeterminate alike and keeps Continue disabled.
            connectDeviceWindowContinueBtn.IsEnabled = mbConnectDeviceWindowCheckBox.IsChecked == true;
        }

        private void connectDeviceWindowContinueBtn_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs on every enabled-state change of Continue, including the one the checkbox
            // handler causes, so ClearCheckBox is given both controls after each change.
            ConnectDeviceWindow.ClearCheckBox(connectDeviceWindowContinueBtn, mbConnectDeviceWindowCheckBox);
        }

        private void connectDeviceWindowContinueBtn_Click(object sender, RoutedEventArgs e)
        {
            ConnectDeviceWindow.AnswerAgent(this, true);
        }

        private void connectDeviceWindowCancelBtn_Click(object sender, RoutedEventArgs e)
        {
            ConnectDeviceWindow.AnswerAgent(this, false);
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonService.MovePopupWindow(this, e);
        }
        #endregion
    }
}
