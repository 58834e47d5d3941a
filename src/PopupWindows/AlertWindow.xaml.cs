using HeadSetupProUI.Model;
using HeadSetupProUI.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Asks the user to confirm a firmware update. The caller reads the static button flags after
    /// the dialog closes and resets them.
    /// </summary>
    public partial class AlertWindow : Window
    {
        /// <summary>
        /// Devices the confirmation is for; a disconnect removes them and closes the window once
        /// none is left.
        /// </summary>
        public static List<UpdateInfo> devicesSelectedForUpdate;
        /// <summary>
        /// Name of the device the special-device alert is for; cleared when the window closes.
        /// </summary>
        public static string SelectedDeviceName = string.Empty;
        public static bool IsBtnContinueClicked;
        public static bool IsBtnCancelClicked;

        #region Constructor
        public AlertWindow()
        {
            try
            {
                InitializeComponent();
                CommonService.SetMainWindowGrayOpacity();
                txtBlockAlertMessage.Text = Properties.Resources.AlertMessageText;
                // The caller appends the device name and the second part of the message.
                txtSpDeviceMsg.Text = Properties.Resources.AlertMessageTextDuplexDevicesFirst;
            }
            catch (Exception ex)
            {
                CommonService.LogError("AlertWindow: " + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region Event Handlers
        private void alertWindowContinueBtn_Click(object sender, RoutedEventArgs e)
        {
            IsBtnContinueClicked = true;
            CloseAlertWindow();
        }

        private void alertWindowCancelBtn_Click(object sender, RoutedEventArgs e)
        {
            IsBtnCancelClicked = true;
            CloseAlertWindow();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonService.MovePopupWindow(this, e);
        }

        private void CloseAlertWindow()
        {
            SelectedDeviceName = string.Empty;
            CommonService.PopupWindowClose(this);
        }
        #endregion
    }
}
