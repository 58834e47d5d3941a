/*
 * Summarises successful device updates in a popup and, once it is dismissed, may prompt the user
 * to disconnect a device. The constructor builds the text from the list. One entry gives a single
 * line. Several entries are de-duplicated by product name; the first two are listed and the rest
 * are counted. The Ok button and the close command both clear static result lists on
 * UpdatesViewModel and then call DisplayRemoveDeviceWindow. That method reads other static state
 * on UpdatesViewModel to decide whether a RemoveDeviceWindow opens.
 */
using HeadSetupProUI.Model;
using HeadSetupProUI.Properties;
using HeadSetupProUI.ViewModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace HeadSetupProUI.PopupWindows
{
    public partial class DeviceUpdateStatusWindow : Window
    {
        /// <summary>
        /// With a null or empty list, no image or text is set and the window keeps its XAML
        /// defaults, but the main window is still grayed. Errors are logged and not rethrown, so a
        /// partly filled window can still be shown.
        /// </summary>
        public DeviceUpdateStatusWindow(List<UpdateInfo> updateSuccessfulList)
        {
            try
            {
                this.InitializeComponent();
                CommonService.SetMainWindowGrayOpacity();

                if (updateSuccessfulList != null && updateSuccessfulList.Count > 0)
                {
                    deviceUpdateStatusWindowImage.Source = new BitmapImage(new Uri(localFolderPath + @"\Logos\UptoDate.png"));

                    if (updateSuccessfulList.Count == 1)
                    {
                        // A null or empty BTName becomes an empty string, and the name is appended
                        // to the product name with no separator.
                        string btName = !string.IsNullOrEmpty(updateSuccessfulList.FirstOrDefault().BTName) ? updateSuccessfulList.FirstOrDefault().BTName : string.Empty;
                        deviceUpdateStatusWindowTextForSingleDevice.Text = updateSuccessfulList.FirstOrDefault().ProductName + btName + Environment.NewLine + Properties.Resources.WasSuccessFullyUpdated;
                    }
                    else if (updateSuccessfulList.Count > 1)
                    {
                        // GroupBy keeps the first entry for each ProductName in order of first
                        // appearance. The count used below is taken after this step, so a list of
                        // duplicates that collapses to one name still takes this multiple-device
                        // path.
                        updateSuccessfulList = updateSuccessfulList.GroupBy(g => g.ProductName).Select(x => x.First()).ToList(); //remove duplicate updates
                        deviceUpdateStatusWindowTextForSingleDevice.Text = Properties.Resources.UpdateSuccessfulText;
                        List<UpdateInfo> updateList = updateSuccessfulList.Take(2).ToList();

                        string btName;
                        foreach (UpdateInfo obj in updateList)
                        {
                            btName = !string.IsNullOrEmpty(obj.BTName) ? obj.BTName : string.Empty;
                            // Each name is appended with a newline; this relies on the text
                            // starting empty.
                            deviceUpdateStatusWindowTextForMultipleDevice.Text += obj.ProductName + btName + Environment.NewLine;
                        }
                        // With 5 distinct products, two names are listed, followed by the And,
                        // More and DevicesText resources around the number 5 - 2 = 3.
                        if (updateSuccessfulList.Count > 2)
                        {
                            deviceUpdateStatusWindowTextForMultipleDevice.Text += Properties.Resources.And
                                + (updateSuccessfulList.Count - 2) + Properties.Resources.More
                                + Properties.Resources.DevicesText;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.IUILogError(" DeviceUpdateStatusWindow : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// This is the folder of the running assembly, computed once per process; the logo paths
        /// are resolved from it.
        /// </summary>
        private static string localFolderPath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();

        /// <summary>  
        /// Event triggered when the 'Ok' button is clicked.  
        /// </summary>  
        /// <param name="sender">The source of the event.</param>  
        /// <param name="e">Event arguments.</param> 
        private void deviceUpdateStatusWindowOkButton_Click(object sender, RoutedEventArgs e)
        {
            CommonService.SetMainWindowNormalOpacity();
            // The Ok path clears all three static lists, while the close command clears only the
            // first two and leaves updateSuccessfulList set.
            UpdatesViewModel.successfullUpdateDevicesList = null;
            UpdatesViewModel.failureUpdateDevicesList = null;
            UpdatesViewModel.updateSuccessfulList = null;

            this.Close();

            // This runs after Close, so any remove-device prompt appears as a separate popup once
            // this one is gone.
            DisplayRemoveDeviceWindow();
        }

        /// <summary>  
        /// to enable the close window command
        /// </summary>
        private void DeviceUpdateStatusWindowClose_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary> 
        /// to trigger close window event
        /// </summary>
        private void DeviceUpdateStatusWindowClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CommonService.PopupWindowClose((Window)sender);
                UpdatesViewModel.successfullUpdateDevicesList = null;
                UpdatesViewModel.failureUpdateDevicesList = null;
                e.Handled = true;
                // Unlike the Ok path, an exception here, including one from
                // DisplayRemoveDeviceWindow, is logged rather than propagated.
                DisplayRemoveDeviceWindow();
            }
            catch (Exception ex)
            {
                CommonService.LogError("DeviceUpdateStatusWindowClose_Executed : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>  
        /// to click and drag the window to move. 
        /// </summary> 
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonService.MovePopupWindow(this, e);
        }

        private void DisplayRemoveDeviceWindow()
        {
            // A prompt is considered only when the update-completed flag is true and a device has
            // been recorded.
            if (UpdatesViewModel.IsSCDeviceUpdateCompleted == true && UpdatesViewModel.connexantDevice != null)
            {
                // This counts the entries in updateDevicesList whose DeviceId and CurrentVersion
                // both match the recorded device; one or more matches opens the prompt.
                // updateDevicesList must not be null here, or Where throws.
                int scDeviceCount = UpdatesViewModel.updateDevicesList.Where(x => x.DeviceId == UpdatesViewModel.connexantDevice.DeviceId && x.CurrentVersion == UpdatesViewModel.connexantDevice.CurrentVersion).Count();

                if (scDeviceCount > 0)
                {
                    RemoveDeviceWindow removeDeviceWindow = new RemoveDeviceWindow(Properties.Resources.DisconnectSCDevice);
                    CommonService.PopUpWindow(removeDeviceWindow);
                }
            }
        }
    }
}
