using HeadSetupProUI.ViewModel;
using System;
using System.Windows;
using System.Windows.Input;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Notice from the agent about the application itself: the agent's notification, or a failure
    /// (the agent did not initialize again, or the application update failed).
    /// </summary>
    public partial class HSUNotificationWindow : Window
    {
        #region Constructor
        /// <param name="isFailure">True for a failure notice.</param>
        /// <param name="message">Text of the failure; the initialization failure text when omitted.</param>
        public HSUNotificationWindow(bool isFailure = false, string message = null)
        {
            try
            {
                InitializeComponent();
                CommonService.SetMainWindowGrayOpacity();
                hsuNotificationWindowTextBlock.Text = message ?? (isFailure ? Properties.Resources.HSUInitializationFailedMsg : Properties.Resources.HSUNotificationMsg);
            }
            catch (Exception ex)
            {
                CommonService.LogError("HSUNotificationWindow: " + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region Event Handlers
        private void hsuNotificationWindowOkBtn_Click(object sender, RoutedEventArgs e)
        {
            CommonService.PopupWindowClose(this);
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonService.MovePopupWindow(this, e);
        }
        #endregion
    }
}
