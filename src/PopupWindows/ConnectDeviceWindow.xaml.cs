using HeadSetupProUI.Model;
using HeadSetupProUI.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Asks the user to connect the paired device, or to put the headset on its cradle, before the
    /// agent goes on with the update. Continue is enabled once the user ticks the message.
    /// </summary>
    public partial class ConnectDeviceWindow : Window
    {
        /// <summary>
        /// The device the prompt is for, set before the window is built; a disconnect of this
        /// device closes the window.
        /// </summary>
        public static string SelectedDeviceName = string.Empty;
        public static string SelectedDeviceId = string.Empty;

        #region Constructor
        /// <param name="message">The cradle resource text, or the kind of device to plug in.</param>
        public ConnectDeviceWindow(string message)
        {
            try
            {
                InitializeComponent();
                CommonService.SetMainWindowGrayOpacity();
                if (message == Properties.Resources.PlacingHeadsetOntoCradle)
                {
                    connectDeviceWindowTextBlock.Text = Properties.Resources.PlacingHeadsetOntoCradle + Environment.NewLine + Properties.Resources.PlacingHeadsetOntoCradle1;
                }
                else
                {
                    connectDeviceWindowTextBlock.Text = Properties.Resources.PluginMB660DeviceWindowText1 + " " + SelectedDeviceName + " " + Properties.Resources.PluginMB660DeviceWindowText2;
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("ConnectDeviceWindow: " + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region Event Handlers
        private void connectDeviceWindowCheckBox_Click(object sender, RoutedEventArgs e)
        {
            connectDeviceWindowContinueBtn.IsEnabled = connectDeviceWindowCheckBox.IsChecked == true;
        }

        private void connectDeviceWindowContinueBtn_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ClearCheckBox(connectDeviceWindowContinueBtn, connectDeviceWindowCheckBox);
        }

        private void connectDeviceWindowContinueBtn_Click(object sender, RoutedEventArgs e)
        {
            AnswerAgent(this, true);
        }

        private void connectDeviceWindowCancelBtn_Click(object sender, RoutedEventArgs e)
        {
            AnswerAgent(this, false);
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonService.MovePopupWindow(this, e);
        }
        #endregion

        #region Shared with MBConnectDeviceWindow
        /// <summary>
        /// A caller that disables Continue again (a repeated prompt) also clears the tick. The
        /// check box may still be null while the XAML sets the button's first state.
        /// </summary>
        public static void ClearCheckBox(Button continueButton, CheckBox checkBox)
        {
            if (!continueButton.IsEnabled && checkBox != null)
            {
                checkBox.IsChecked = false;
            }
        }

        /// <summary>
        /// Continue tells the agent to go on (IGetDeviceUpdateStatus(1)). Cancel stops the update
        /// as a disconnect of the device does, and enables the progress OK button.
        /// </summary>
        public static void AnswerAgent(Window connectWindow, bool isContinue)
        {
            try
            {
                if (isContinue)
                {
                    MainWindowViewModel.IGetDeviceUpdateStatus(1);
                }
                else
                {
                    UpdatesViewModel.isCancelClicked = true;
                    MainWindowViewModel.IChangeState();
                    ViewModelBase.UpdateViewModel.EnableOkButtonForProgressBar();
                }
                CommonService.PopupWindowClose(connectWindow);
            }
            catch (Exception ex)
            {
                CommonService.LogError("AnswerAgent: " + ex.Message + ex.StackTrace);
            }
        }
        #endregion
    }
}
