using HeadSetupProUI.Model;
using HeadSetupProUI.ViewModel;
using System;
using System.Windows;
using System.Windows.Input;
using static HeadSetupProUI.Constants.TabItems;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Shows a recovery or device message in a window of the size the caller chose for it.
    /// </summary>
    public partial class DeviceRecoveryMessageWindow : Window
    {
        /// <summary>
        /// False only for a device that enters recovery mode; its OK opens the Updates tab, where
        /// the device is listed for recovery.
        /// </summary>
        private bool isMultipleRecoveryFound;

        #region Constructor
        public DeviceRecoveryMessageWindow(string message, bool isMultipleRecoveryFound, DRMessageWindowViewModel drMessageWindowViewModel, int width, int height)
        {
            try
            {
                InitializeComponent();
                CommonService.SetMainWindowGrayOpacity();
                this.isMultipleRecoveryFound = isMultipleRecoveryFound;
                Width = width;
                Height = height;
                drMessageWindowViewModel.Message = message;
                DataContext = drMessageWindowViewModel;
            }
            catch (Exception ex)
            {
                CommonService.LogError("DeviceRecoveryMessageWindow: " + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region Event Handlers
        private void deviceRecoveryMessageWindowOkBtn_Click(object sender, RoutedEventArgs e)
        {
            CommonService.PopupWindowClose(this);
            if (!isMultipleRecoveryFound)
            {
                ((MainWindow)ViewModelBase.MainWindow).SwitchToOtherTab(TabSelectionEnum.UpdatesTab);
            }
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonService.MovePopupWindow(this, e);
        }
        #endregion
    }
}
