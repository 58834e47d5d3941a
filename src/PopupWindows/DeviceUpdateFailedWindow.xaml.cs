/*
 * Reports a failed device update in a popup and dims the main window while it is open. The
 * constructor chooses between two layouts from its flags: a message panel for an invalid file or a
 * blocked major downgrade, or a button panel. The close command and the Ok button both send the
 * main view back to the updates page. Try Again instead asks the update view model to rerun the
 * failed update. Those three handlers catch and log exceptions, so errors do not leave the click.
 */
using HeadSetupProUI.Model;
using HeadSetupProUI.ViewModel;
using System;
using System.Windows;
using System.Windows.Input;

namespace HeadSetupProUI.PopupWindows
{
    public partial class DeviceUpdateFailedWindow : Window
    {
        public DeviceUpdateFailedWindow(UpdateInfo failedDevice, bool isInvalidFile, bool isMajorDowngradeAvailable)
        {
            this.InitializeComponent();
            CommonService.SetMainWindowGrayOpacity();
            // failedDevice must not be null: ProductName is read without a check and the
            // constructor has no try/catch, so a null argument throws to the caller after the main
            // window has already been grayed.
            DeviceUpdateFailedWindowTextBlock.Text = failedDevice.ProductName;

            // The two message texts are set independently, so if both flags are true both texts
            // are made visible.
            InvalidFileSelectedText.Visibility = isInvalidFile ? Visibility.Visible : Visibility.Collapsed;
            MajorDowngradeBlockedText.Visibility = isMajorDowngradeAvailable ? Visibility.Visible : Visibility.Collapsed;
          
            // Either flag gives the same layout, with the message panel shown and the buttons
            // collapsed. For example, isInvalidFile false and isMajorDowngradeAvailable true takes
            // the second branch with that same result.
            if (isInvalidFile == true)
            {
                InvalidFileStackPanel.Visibility = Visibility.Visible;
                DeviceUpdateFailedWindowButtonStackPanel.Visibility = Visibility.Collapsed;
            }
            else if (isMajorDowngradeAvailable == true)
            {
                InvalidFileStackPanel.Visibility = Visibility.Visible;
                DeviceUpdateFailedWindowButtonStackPanel.Visibility = Visibility.Collapsed;
            }
            else
            {
                // The button panel is shown only when neither flag is set.
                InvalidFileStackPanel.Visibility = Visibility.Collapsed;
                DeviceUpdateFailedWindowButtonStackPanel.Visibility = Visibility.Visible;
            }
        }

        /// <summary>  
        /// to click and drag the window to move. 
        /// </summary> 
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonService.MovePopupWindow(this, e);
        }

        /// <summary>  
        /// to enable the close window command
        /// </summary>
        private void DeviceUpdateFailedWindowClose_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary> 
        /// to trigger close window event
        /// </summary>
        private void DeviceUpdateFailedWindowClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The close comes first, so navigation to the updates page happens only if it did
                // not throw; an exception skips straight to the log.
                CommonService.PopupWindowClose((Window)sender);
                e.Handled = true;
                ViewModelBase.UpdateViewModel.SetUpdatesPage();
            }
            catch (Exception ex)
            {
                CommonService.LogError("DeviceUpdateFailedWindowClose_Executed : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>  
        /// Event triggered when the 'Ok' button is clicked.  
        /// </summary>  
        /// <param name="sender">The source of the event.</param>  
        /// <param name="e">Event arguments.</param> 
        private void DeviceUpdateFailedWindowCancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // This path resets the dimming itself before closing, rather than going through
                // PopupWindowClose as the close command does.
                CommonService.SetMainWindowNormalOpacity();
                Close();
                ViewModelBase.UpdateViewModel.SetUpdatesPage();
            }
            catch (Exception ex)
            {
                CommonService.LogError("DeviceUpdateFailedWindowCancelButton_Click : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>  
        /// Event triggered when the 'TryAgain' button is clicked.  
        /// </summary>  
        /// <param name="sender">The source of the event.</param>  
        /// <param name="e">Event arguments.</param> 
        private void DeviceUpdateFailedWindowTryAgainButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CommonService.LogMsg("Clicked on Try Again Button");
                // The popup closes and the opacity is restored before the retry call, so the retry
                // starts with this window gone; unlike the other exits, this one does not return
                // to the updates page.
                Close();
                CommonService.SetMainWindowNormalOpacity();
                ViewModelBase.UpdateViewModel.CallAgentMethodUpdateFailed();
            }
            catch (Exception ex)
            {
                CommonService.LogError("DeviceUpdateFailedWindowTryAgainButton_Click : " + ex.Message + ex.StackTrace);
            }
        }
    }
}
