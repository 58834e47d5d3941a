/*
 * Starts cloud firmware updates, device recoveries and forced updates for the updates page, and
 * shows their progress. CallAgentMethodForUpdate, CallAgentMethodForDeviceRecovery and
 * ForceUpdateDevice pick the device, store it in currentDevice and hand the work to
 * mainWindowViewModel or CloudUpdate. StartProgressBar and ShowUpdateWindow respond to progress
 * events and then lock the page: they switch device rows to progress bars and disable buttons,
 * tabs, the options menu and the back button. ChangeProgressStatus starts a BackgroundWorker that
 * moves currentDevice.UpdateProgress through steps until EnableOkButtonForProgressBar cancels it.
 * ShowForceUpgrades gets the pending forced update ids, stores them in forceUpdates and triggers a
 * connected-device check.
 */
#region Using Directives

using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;
using HeadSetupProUI.PopupWindows;
using HeadSetupProUI.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit;

#endregion Using Directives

namespace HeadSetupProUI.ViewModel
{
    /// <summary>
    /// To show updates page
    /// </summary>
    public partial class UpdatesViewModel : ViewModelBase
    {
        #region Methods

        /// <summary>
        /// Call Agent Method for Update.
        /// </summary>
        /// <param name="updateDevice"></param>
        /// <param name="upgardeMode"></param>
        private void CallAgentMethodForUpdate(UpdateInfo updateDevice, string upgardeMode)
        {
            // Any exception is caught and logged, so a failure here never reaches the caller.
            try
            {
                CommonService.LogMsg("CallAgentMethodForUpdate");
                if (updateDevice != null)
                {
                    currentDevice = new UpdateInfo();
                    currentDevice = updateDevice;
                    // The mode is always recorded as "Cloud", whatever upgardeMode is passed on to
                    // the agent.
                    currentDeviceUpdateMode = "Cloud";
                    // DeviceIndex is the position of the first row in updateDevicesList with the
                    // same DeviceId, or -1 if there is none.
                    currentDevice.DeviceIndex = updateDevicesList.FindIndex(x => x.DeviceId == currentDevice.DeviceId);
                    string uiDeviceId = currentDevice.DeviceId;
                    string strDeviceAddress = currentDevice.DeviceAddress;
                    CommonService.LogMsg("Device selected for update : " + currentDevice.ProductName + " Device ID : " + currentDevice.DeviceId + " Device Addres : " + currentDevice.DeviceAddress);
                    //Disable the update button for all devices
                    updateDevicesList.ForEach(x => x.IsButtonEnabled = false);
                    // Update buttons are disabled before this call, so no second device can be
                    // started while this one is being handed to the agent.
                    mainWindowViewModel.StartCloudUpdate(uiDeviceId, strDeviceAddress, upgardeMode);
                    //Postpone
                    if (IsForceUpdate)
                    {
                        // A forced device that has been started is dropped from forceUpdatesList,
                        // so it is not offered again. The postpone prompt is then closed.
                        forceUpdatesList.RemoveAll(x => x.DeviceId == uiDeviceId);
                        if (postponeUpdateWindow != null)
                            postponeUpdateWindow.Close();

                        CommonService.LogMsg("Postpone Update Started for DeviceId : " + uiDeviceId);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("CallAgentMethodForUpdate : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Call Agent Method for Device Recovery.
        /// </summary>
        /// <param name="updateDevice"></param>
        /// <param name="upgardeMode"></param>
        private void CallAgentMethodForDeviceRecovery(UpdateInfo updateDevice, string upgardeMode)
        {
            try
            {
                CommonService.LogMsg("CallAgentMethodForDeviceRecovery");
                if (updateDevice != null)
                {
                    // Unlike the update path, the passed object itself becomes currentDevice.
                    currentDevice = updateDevice;
                    // Matches on the IsRecoveryDevice flag rather than on the id, so the index
                    // belongs to the first row whose flag equals the current device's flag.
                    currentDevice.DeviceIndex = updateDevicesList.FindIndex(x => x.IsRecoveryDevice == currentDevice.IsRecoveryDevice);
                    CommonService.LogMsg("Device selected for recovery : " + currentDevice.ProductName + " Device ID : " + currentDevice.DeviceId + " Device Addres : " + currentDevice.DeviceAddress);
                    updateDevicesList.ForEach(x => x.IsButtonEnabled = false);
                    // Recovery passes an empty first argument and names the target by
                    // RecoveryDeviceProductName instead of an id or address.
                    mainWindowViewModel.StartCloudRecoveryForDevice(string.Empty, currentDevice.RecoveryDeviceProductName, upgardeMode);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("CallAgentMethodForDeviceRecovery : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Start Progress Bar for Update
        /// </summary>
        public void StartProgressBar()
        {
            try
            {
                // Any popup left open is closed first, so it does not cover the progress view.
                ClosePopupWindowDuringUpdate();
                IsProgressBarEventRecieved = true;
                // The page is locked only when the bar is still collapsed, so repeated start
                // events do not show the balloon again or disable the page again. Local updates
                // are checked first, then cloud or silent updates, then a ringtone upload.
                if (IsLocalUpdateStarted && currentDevice.LocalUpdateProgressBarVisibilty == Visibility.Collapsed)
                {
                    mainWindowViewModel.DisplayBallonPopup(Resources.UpdateStarted);
                    DisableRemoveButtonForDevicesInUpdate();
                    DisableBrowseButtonForAllDevices();
                    DisableOtherControlDuringUpdate();
                }
                else if ((IsCloudUpdateStarted || isSilentUpdate) && (currentDevice != null && currentDevice.CloudUpdateProgressBarVisibilty == Visibility.Collapsed))
                {
                    mainWindowViewModel.DisplayBallonPopup(Resources.UpdateStarted);
                    // Adapter types 1 and 5 also need the progress bars of related rows, which
                    // DisplayProgressBarForDectDevice sets.
                    if (currentDevice.IfwAdapter == 1 || currentDevice.IfwAdapter == 5)
                    {
                        DisplayProgressBarForDectDevice();
                    }
                    DisableUpdateButtonOfAllDevices();
                    DisableOtherControlDuringUpdate();
                }
                else if (ViewModelBase.SettingsViewModel.IsRingtoneUploadStarted)
                {
                    // The list copy holds the same setting objects, so the edits below change
                    // them. A new collection is then assigned through the ConfigurationSettings
                    // setter.
                    List<DeviceConfigurationSettings> clonedDeviceConfiguration = ViewModelBase.SettingsViewModel.ConfigurationSettings.ToList();
                    var selectedDevice = clonedDeviceConfiguration.FirstOrDefault(x => x.DeviceName.Equals(ViewModelBase.SettingsViewModel.SelectedDevice.DeviceName));
                    var selectedGroup = selectedDevice.GroupConfigurationSettings.FirstOrDefault(y => y.FeatureGroupName.Equals("Ringtone"));
                    var element = selectedGroup.DeviceSettings.FirstOrDefault(c => c.ControlType.Equals("Upload"));
                    element.UploadProgressBarVisible = Visibility.Visible;
                    element.UploadProgressBarStatusVisible = Visibility.Visible;
                    element.RingtoneUploadStatusChanged = Visibility.Visible;
                    ViewModelBase.SettingsViewModel.ConfigurationSettings = new ObservableCollection<DeviceConfigurationSettings>(clonedDeviceConfiguration);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("StartProgressBar : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// To Disable Browse Button For All Devices.
        /// </summary>
        public void DisableBrowseButtonForAllDevices()
        {
            // A null or empty list is skipped.
            if (updateDevicesList != null && updateDevicesList.Count > 0)
            {
                updateDevicesList.ForEach(x => x.IsBrowseButtonEnabled = false);
            }
        }

        /// <summary>
        /// To Disable Remove Button For Devices.
        /// </summary>
        public void DisableRemoveButtonForDevicesInUpdate()
        {
            // The current device is switched to its progress bar first. Then every row in
            // localUpdateDevicesList is switched too and marked as waiting.
            currentDevice.LocalUpdateCurrentVersionVisibilty = Visibility.Collapsed;
            currentDevice.LocalUpdateProgressBarVisibilty = Visibility.Visible;
            currentDevice.IsRemoveButtonEnabled = false;

            if (localUpdateDevicesList != null && localUpdateDevicesList.Count > 0)
            {
                localUpdateDevicesList.ForEach(x => { x.IsRemoveButtonEnabled = false; x.LocalUpdateCurrentVersionVisibilty = Visibility.Collapsed; x.LocalUpdateProgressBarVisibilty = Visibility.Visible; x.UpdateStatus = Resources.WaitingText; });
            }
        }

        /// <summary>
        /// Disable update button of all devices.
        /// </summary>
        public void DisableUpdateButtonOfAllDevices()
        {
            // This mirrors DisableRemoveButtonForDevicesInUpdate for the cloud columns. The
            // current row shows progress, and every row in cloudUpdateDevicesList shows progress
            // with a waiting status.
            currentDevice.CloudUpdateCurrentVersionVisibilty = Visibility.Collapsed;
            currentDevice.CloudUpdateProgressBarVisibilty = Visibility.Visible;
            currentDevice.IsButtonEnabled = false;

            if (cloudUpdateDevicesList != null && cloudUpdateDevicesList.Count > 0)
            {
                cloudUpdateDevicesList.ForEach(x => { x.IsButtonEnabled = false; x.CloudUpdateCurrentVersionVisibilty = Visibility.Collapsed; x.CloudUpdateProgressBarVisibilty = Visibility.Visible; x.UpdateStatus = Resources.WaitingText; });
            }

            // During a forced update, only the first forced entry decides this. If it is adapter
            // type 1 or 5 and its path has no "USBPaired@" marker, the related rows also show
            // progress bars.
            if (IsForceUpdate && forceUpdatesList != null && forceUpdatesList.Count > 0)
            {
                if (forceUpdatesList.FirstOrDefault().IfwAdapter == 1 || forceUpdatesList.FirstOrDefault().IfwAdapter == 5)
                {
                    if (!forceUpdatesList.FirstOrDefault().DevicePath.Contains("USBPaired@") && !forceUpdatesList.FirstOrDefault().DevicePath.Contains("Paired@USBPaired@"))
                    {
                        DisplayProgressBarForDectDevice();
                    }
                }
            }
        }
        /// <summary>
        /// For adapter type 1, the progress bar is always shown. For adapter type 5 without a
        /// "USBPaired@" path, it is shown when the row is the current device or its base, and for
        /// every such row when the update is not silent. Example: in a silent update with two
        /// adapter type 5 base rows, only the one equal to currentDevice or its BaseDeviceId
        /// switches.
        /// </summary>
        public void DisplayProgressBarForDectDevice()
        {
            if (updateDevicesList != null)
            {
                foreach (UpdateInfo info in updateDevicesList)
                {
                    if (info.IfwAdapter == 1)
                    {
                        info.CloudUpdateCurrentVersionVisibilty = Visibility.Collapsed;
                        info.CloudUpdateProgressBarVisibilty = Visibility.Visible;
                    }
                    if (info.IfwAdapter == 5 && !info.DevicePath.Contains("USBPaired@") && !info.DevicePath.Contains("Paired@USBPaired@"))
                    {
                        if (currentDevice.Equals(info) || (currentDevice.BaseDeviceId.Equals(info.DeviceId)))
                        {
                            info.CloudUpdateCurrentVersionVisibilty = Visibility.Collapsed;
                            info.CloudUpdateProgressBarVisibilty = Visibility.Visible;
                        }
                    }
                    if (info.IfwAdapter == 5 && !info.DevicePath.Contains("USBPaired@") && !info.DevicePath.Contains("Paired@USBPaired@") && !isSilentUpdate)
                    {
                        info.CloudUpdateCurrentVersionVisibilty = Visibility.Collapsed;
                        info.CloudUpdateProgressBarVisibilty = Visibility.Visible;
                    }
                    // && binds tighter than ||, so the test reads as (type 1 with "Paired@" in the
                    // path) or (type 5 without "MasterHSPaired@"). Matching rows get the waiting
                    // status. In silent mode they also take the current device's new version and
                    // image.
                    if (info.IfwAdapter == 1 && info.DevicePath.Contains("Paired@") || info.IfwAdapter == 5 && !info.DevicePath.Contains("MasterHSPaired@"))
                    {
                        if (isSilentUpdate)
                        {
                            info.NewVersion = currentDevice.NewVersion;
                            info.NewVersionImage = currentDevice.NewVersionImage;
                        }
                        info.UpdateStatus = Resources.WaitingText;
                    }
                }
            }
        }
        /// <summary>
        /// Disable buttons when update has been started.
        /// </summary>
        public void DisableOtherControlDuringUpdate()
        {
            // Shows the warning, switches to the updates tab and disables navigation, so the user
            // stays on this page while the update runs.
            WarningMessageForUpdate = Visibility.Visible;
            WarningMessage = Resources.Warning;
            ShowUpdatesTab();
            ViewModelBase.OptionsMenuViewModel.IsOptionsMenuEnabled = false;
            ((MainWindow)ViewModelBase.MainWindow).SetTabAccessibilty(false, true);
            BackButtonEnabled = false;
        }

        /// <summary>
        /// Enable the Ok button and Hide the ProgressBar and Warning Message.
        /// Then, reload the application.
        /// </summary>
        public void EnableOkButtonForProgressBar()
        {
            try
            {
                // Cancelling stops the endless loop in worker_DoWork, which polls this same worker
                // field.
                if (worker != null)
                {
                    worker.CancelAsync();
                }

                // A failed update shows the failure window unless it ran silently. Any other
                // outcome rebuilds the updates page.
                if (IsUpdateFailed && !IsSilentUpdate)
                {
                    ShowUpdateFailedWindow(false, false);
                }
                else
                {
                    SetUpdatesPage();
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("EnableOkButtonForProgressBar : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Force Update Device.
        /// </summary>
        public void ForceUpdateDevice(List<UpdateInfo> forceUpdatesDeviceList)
        {
            try
            {
                // A postpone prompt that is still open is closed before the forced update starts.
                if (postponeUpdateWindow != null)
                    postponeUpdateWindow.Close();

                CommonService.LogMsg("ForceUpdateDevice" );
                // Logs the count of the forceUpdatesList field, not of the argument.
                CommonService.LogMsg("Force Update List Count" + forceUpdatesList.Count());

                if (forceUpdatesDeviceList != null && forceUpdatesDeviceList.Count > 0)
                {
                    foreach (UpdateInfo device in forceUpdatesDeviceList)
                    {
                        // Each forced entry records its row position in updateDevicesList, or -1
                        // when no row has its DeviceId.
                        device.DeviceIndex = updateDevicesList.FindIndex(x => x.DeviceId == device.DeviceId);
                    }
                }

                postPoneAttemps = 0;
                // The counts below treat a null or empty list as zero. Connected counts use
                // ifwAdapter: 5 with USB for headsets, and 1 with USB for embedded devices.
                int iForcedSCDeviceCount = forceUpdatesDeviceList != null && forceUpdatesDeviceList.Count > 0 ? forceUpdatesDeviceList.Where(x => x.IfwAdapter == 3).Count() : 0;
                int iDectSecDeviceCount = forceUpdatesDeviceList != null && forceUpdatesDeviceList.Count > 0 ? forceUpdatesDeviceList.Where(x => (x.IfwAdapter == 1 || x.IfwAdapter == 5) && (!x.DevicePath.Contains("Paired@") && !x.DevicePath.Contains("MasterHSPaired@"))).Count() : 0;
                int iHSDevicesCount = connectedDevicesList != null && connectedDevicesList.Count > 0 ? connectedDevicesList.Where(x => x.ifwAdapter == 5 && x.iIsUsb).Count() : 0;
                int iEmbeddedDevicesCount = connectedDevicesList != null && connectedDevicesList.Count > 0 ? connectedDevicesList.Where(x => x.ifwAdapter == 1 && x.iIsUsb).Count() : 0;
                int iSCDeviceCount = 0;

                if (connectedDevicesList != null && connectedDevicesList.Count() > 0)
                {
                    iSCDeviceCount = connectedDevicesList.Where(x => x.ifwAdapter == 3).Count();
                    int iSecEmbeddedDeviceCount = connectedDevicesList.Where(x => (x.ifwAdapter == 1 || x.ifwAdapter == 5) && (!x.devicePath.Contains("Paired@") && !x.devicePath.Contains("MasterHSPaired@"))).Count();
                }

                // A forced type 3 update is refused while more than one type 3 device is
                // connected. Example: one forced type 3 device with two connected gives 2 > 1, so
                // the remove-device message is shown, IsForceUpdateStarted is reset and nothing
                // starts.
                if (iForcedSCDeviceCount > 0 && iSCDeviceCount > 1)
                {
                    ShowRemoveDeviceMessage(Resources.RemoveSCDeviceMessage);
                    PostponeUpdateWindow.IsForceUpdateStarted = false;
                    return;
                }
                else if (iEmbeddedDevicesCount > 0 && (iEmbeddedDevicesCount + iHSDevicesCount) > 1)
                {
                    ShowRemoveDeviceMessage(Resources.RemoveDectDeviceMessage);
                    PostponeUpdateWindow.IsForceUpdateStarted = false;
                    return;
                }

                // Works on a copy of UpdateDevices that keeps only entries whose DeviceId is in
                // the forced list, in UpdateDevices order.
                List<UpdateInfo> updateList = UpdateDevices.ToList();
                updateList.RemoveAll(a => !forceUpdatesDeviceList.Exists(w => w.DeviceId == a.DeviceId));
                if (!updateList.Any())
                {
                    forceUpdatesDeviceList = null;
                }

                // With more than one type 5 entry, the first one without "MasterHSPaired@" moves
                // one place later. Example: [A, B] with A matching gives ind 0; removal leaves
                // [B], and insert at Min(1, 1) puts A after B. A matching last entry stays where
                // it is.
                int iDectForceUpdatesCount = updateList.Where(x => x.IfwAdapter == 5).Count();
                if (iDectForceUpdatesCount > 1)
                {
                    var device = updateList.FirstOrDefault(x => x.IfwAdapter == 5 && !x.DevicePath.Contains("MasterHSPaired@"));
                    int ind = updateList.FindIndex(x => x.IfwAdapter == 5 && !x.DevicePath.Contains("MasterHSPaired@"));
                    if (ind >= 0)
                    {
                        updateList.RemoveAt(ind);
                        updateList.Insert(Math.Min(ind + 1, updateList.Count), device);
                    }
                }
                // Only the first entry is started here. If the list is empty, FirstOrDefault
                // passes null.
                CloudUpdate(updateList.FirstOrDefault());
            }
            catch (Exception ex)
            {
                CommonService.LogError("ForceUpdateDevice : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Show Update Window.
        /// </summary>
        /// <param name="state"></param>
        /// <param name="lParam"></param>
        public void ShowUpdateWindow(string state, IntPtr lParam)
        {
            try
            {
                // Progress goes to the device row only while one of its bars is visible. A null
                // current device sends progress to an active ringtone upload instead.
                if (currentDevice != null)
                {
                    if (currentDevice.LocalUpdateProgressBarVisibilty == Visibility.Visible || currentDevice.CloudUpdateProgressBarVisibilty == Visibility.Visible)
                    {
                        // lParam carries the percentage. A value of 0 switches the bar to
                        // indeterminate until a non-zero value arrives.
                        if ((int)lParam == 0)
                            currentDevice.IsIndeterminate = true;
                        else
                            currentDevice.IsIndeterminate = false;

                        currentDevice.UpdateProgress = (int)lParam;
                        currentDevice.UpdateStatus = state;
                    }
                }
                else if (ViewModelBase.SettingsViewModel.IsRingtoneUploadStarted)
                {
                    // Uses the same copy-edit-reassign pattern as StartProgressBar, so the upload
                    // bar shows the new percentage and status text.
                    List<DeviceConfigurationSettings> clonedDeviceConfiguration = ViewModelBase.SettingsViewModel.ConfigurationSettings.ToList();
                    var selectedDevice = clonedDeviceConfiguration.FirstOrDefault(x => x.DeviceName.Equals(ViewModelBase.SettingsViewModel.SelectedDevice.DeviceName));
                    var selectedGroup = selectedDevice.GroupConfigurationSettings.FirstOrDefault(y => y.FeatureGroupName.Equals("Ringtone"));
                    var element = selectedGroup.DeviceSettings.FirstOrDefault(c => c.ControlType.Equals("Upload"));
                    element.RingtoneUploadProgress = (int)lParam;
                    element.UploadProgressBarStatus = Resources.UploadProgressBarStatusText;
                    if ((int)lParam == 0)
                        element.IsProgressBarIndeterminate = true;
                    else
                        element.IsProgressBarIndeterminate = false;
                    ViewModelBase.SettingsViewModel.ConfigurationSettings = new ObservableCollection<DeviceConfigurationSettings>(clonedDeviceConfiguration);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("Show UpdateWindow : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Change Progress Status.
        /// </summary>
        public void ChangeProgressStatus()
        {
            try
            {
                // Each call creates a new worker and stores it in the field that
                // EnableOkButtonForProgressBar cancels and worker_DoWork polls.
                worker = new BackgroundWorker();
                worker.WorkerSupportsCancellation = true;
                worker.WorkerReportsProgress = true;
                worker.DoWork += new DoWorkEventHandler(worker_DoWork);
                worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
                worker.RunWorkerAsync();

                if (currentDevice != null && currentDevice != null)
                {
                    if (currentDevice.LocalUpdateProgressBarVisibilty == Visibility.Visible || currentDevice.CloudUpdateProgressBarVisibilty == Visibility.Visible)
                    {
                        // Hides the status-change indicator of the current row while its bar is
                        // running.
                        currentDevice.IsUpdateStatusChanged = Visibility.Collapsed;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("ChangeProgressStatus: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Progress change event handler for background worker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // BackgroundWorker raises this event through the synchronization context captured by
            // RunWorkerAsync, so it runs on the UI thread when started from there. It only updates
            // rows whose bar is visible.
            try
            {
                if (currentDevice != null)
                {
                    if (currentDevice.LocalUpdateProgressBarVisibilty == Visibility.Visible || currentDevice.CloudUpdateProgressBarVisibilty == Visibility.Visible)
                    {
                        currentDevice.UpdateProgress = e.ProgressPercentage;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("worker_ProgressChanged: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Dowork event handler for background worker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Starting at -25 makes the first step report 0. The loop then reports 0, 25, 50,
                // 75 and 100 about 100 ms apart, wraps back to -25 after 100 and repeats until
                // cancellation is requested.
                int i = -25;
                while (i <= 100)
                {
                    i = i + 25;
                    // Cancellation is read from the worker field, and progress is reported through
                    // sender.
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        break;
                    }
                    else
                    {
                        (sender as BackgroundWorker).ReportProgress(i);
                    }
                    Thread.Sleep(100);
                    if (i == 100)
                    {
                        i = -25;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("worker_DoWork: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Show Force Update
        /// </summary>
        public void ShowForceUpgrades()
        {
            try
            {
                // While the paired-device window is open, the forced-update prompt is skipped
                // entirely.
                if (connnectDeviceWindow != null)
                {
                    CommonService.LogMsg("Paired Device Popup is Available. So discard forced popup");
                    return;
                }
                IsForceUpdate = true;
                // An open postpone window is closed here only when no one-hour timer is running.
                // The main window's opacity is then set back to normal.
                if (postponeUpdateWindow != null && oneHourTimer == null)
                {
                    postponeUpdateWindow.Close();
                    CommonService.SetMainWindowNormalOpacity();
                }
                // Both lists are rebuilt on every call, so earlier forced entries are discarded.
                forceUpdatesList = new List<UpdateInfo>();
                forceUpdates = new List<string>();
                // The 4096 capacity is the buffer that IUpdatesForDevices fills with the ids. The
                // same call updates postPoneAttemps by reference and returns iSchedulerID.
                StringBuilder deviceIds = new StringBuilder(4096);
                // When the application is exiting, the query is skipped, deviceIds stays empty and
                // the method returns below as if no forced update existed.
                if (!MainWindowViewModel.IsApplicationExit)
                {
                    IUpdatesForDevices(deviceIds, ref postPoneAttemps, out iSchedulerID);
                }

                string strDeviceIds = deviceIds.ToString();
                if (!MainWindowViewModel.IsApplicationExit)
                {
                    CommonService.LogMsg("Postpone - DeviceIds" + strDeviceIds);
                    CommonService.LogMsg("PostponeAttempt : " + postPoneAttemps);
                    CommonService.LogMsg("SchedulerId : " + iSchedulerID);
                }

                // With no ids, any postpone window is closed and its one-hour timer stopped.
                if (string.IsNullOrEmpty(strDeviceIds))
                {
                    CommonService.LogMsg("Force updates are not available");
                    if (postponeUpdateWindow != null)
                    {
                        postponeUpdateWindow.Close();
                        StopOneHourTimer();
                    }
                    return;
                }
                // Ids are separated by '/'. For example, "A/B" gives ["A", "B"]. The
                // connected-device check then runs, and it uses this list.
                forceUpdates = strDeviceIds.Split('/').ToList();
                ViewModelBase.MainWindowViewModel.CheckConnectedDevices();
            }
            catch (Exception ex)
            {
                CommonService.LogError("ShowForceUpgrades : " + ex.Message + ex.StackTrace);
            }
        }

        #endregion Methods
    }
}
