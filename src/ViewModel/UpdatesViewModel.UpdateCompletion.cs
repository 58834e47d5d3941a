/*
 * Handles the end of each device firmware update and starts the next queued one, using static
 * flags and lists shared by every UpdatesViewModel instance. SetUpdatesPage shows the current
 * device at 100%, restores its visibility settings and trims it from the queues. It then starts
 * the head of the first non-empty queue, in the order force, cloud, local. With all three empty
 * and no pending Modi silent entries, EnableAllControls resets every flag, shows a status window
 * listing the successful devices, drops the queues and rechecks connected devices. The failure
 * path retries through the cloud or local route, or shows a failed window whose closing clears
 * IsUpdateFailed.
 */
using HeadSetupProUI.Model;
using HeadSetupProUI.PopupWindows;
using HeadSetupProUI.Properties;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Threading;

namespace HeadSetupProUI.ViewModel
{
    /// <summary>
    /// UpdatesViewModel is responsible for invoking updating device 
    /// functionality on user actions eventprocessor will notify 
    /// based on events triggered from Agent
    /// </summary>
    public partial class UpdatesViewModel : ViewModelBase
    {
        #region ClassVaraibles

        /// <summary>
        /// LocalAppData Folder path
        /// </summary>
        private static string localAppDataFolderPath = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);

        /// <summary>
        /// Static instance for force update  
        /// </summary>
        public static UpdateInfo agentForceUpdate = null;

        /// <summary>
        /// Identifies whether Force update is triggered or not  
        /// </summary>
        public static Boolean IsForceUpdate = false;

        /// <summary>
        /// Identifies whether Cloud update button is selected or not  
        /// </summary>
        public static Boolean IsCloudUpdateButtonSelected = false;

        /// <summary>
        /// Identifies whether Cloud update is triggered or not  
        /// </summary>
        public static Boolean IsCloudUpdateStarted = false;

        /// <summary>
        /// Identifies whether Local update is triggered or not  
        /// </summary>
        public static Boolean IsLocalUpdateStarted = false;

        /// <summary>
        /// Identifies whether Local update button is selected or not  
        /// </summary>
        public static Boolean IsLocalUpdateButtonSelected = false;

        /// <summary>
        /// Identifies whether ProgressBar Event is received from eventProxy or not  
        /// </summary>
        public static Boolean IsProgressBarEventRecieved = false;

        /// <summary>
        /// Storing local device update mode for current selected device  
        /// </summary>
        public static String currentDeviceUpdateMode = String.Empty;

        /// <summary>
        /// Replaced by AddModiSilentUpdateDevices with a one-entry list. SetUpdatesPage removes
        /// entries sharing the current device's BaseDeviceId and, while any remain, does not call
        /// EnableAllControls.
        /// </summary>
        public static System.Collections.Generic.List<HeadSetupProUI.Model.UpdateInfo> ModiSilentUpdateList = new List<UpdateInfo>();

        /// <summary>
        /// Cleared by EnableAllControls together with the other run flags.
        /// </summary>
        public static Boolean IsBaseStarted = false;

        public static Boolean IsSCDeviceUpdateCompleted = false;

        /// <summary>
        /// When set, SetUpdatesPage removes the current device's id from the cloud or local queue
        /// it is working on and clears the flag; EnableAllControls clears it as well.
        /// </summary>
        public static Boolean IsDeviceNotInList = false;

        public static Boolean isLocalUpgradeChecked = false;

        public static Boolean isCloudUpgradeChecked = true;

        public static Boolean isAutoUpdate = false;

        /// <summary>
        /// While set, AddModiBaseDevice does not requeue the base; every pass through
        /// AddModiBaseDevice that does not throw clears it, so one cancel skips a single requeue.
        /// </summary>
        public static Boolean isCancelClicked = false;

        /// <summary>
        /// Holds the path for the local update
        /// </summary>
        public static String localUpdateFilePath = String.Empty;

        public static int postPoneAttemps = 0;

        public static int iSchedulerID = 0;

        public static string scheduleId = String.Empty;

        public static int updateDeviceIndex = 0;

        /// <summary>
        /// Cleared when the update failed window closes.
        /// </summary>
        public static Boolean IsUpdateFailed = false;

        /// <summary>
        /// Holds the open failed window; its Closing handler sets this back to null.
        /// </summary>
        public static DeviceUpdateFailedWindow deviceUpdateFailedWindow = null;

        public static DeviceRecoveryWindow recoveryDeviceWindow = null;

        public static PostponeUpdateWindow postponeUpdateWindow = null;

        public static HSUNotificationWindow hSUNotificationWindow_inUpdates = null;

        #endregion

        #region Methods

        /// <summary>
        /// Methods calls cloud/Local update methods if any unknown error occurred in Agent.
        /// </summary>
        public void CallAgentMethodUpdateFailed()
        {
            try
            {
                // A visible normal mode selects the cloud route for the retry; otherwise the local
                // route is used with the device's UpdateFilePath.
                if (IsNormalModeVisible == System.Windows.Visibility.Visible)
                {
                    // An adapter-1 device on a Paired@ path is retried through its DECT base's id
                    // and address, not its own.
                    if (currentDevice.IfwAdapter == 1 && currentDevice.DevicePath.Contains("Paired@"))
                    {
                        mainWindowViewModel.StartCloudUpdate(dectBaseDevice.DeviceId, dectBaseDevice.DeviceAddress, "Cloud");
                    }
                    else if (currentDevice.IsRecoveryDevice)
                    {
                        CallAgentMethodForDeviceRecovery(currentDevice, "Cloud");
                    }
                    else
                    {
                        mainWindowViewModel.StartCloudUpdate(currentDevice.DeviceId, currentDevice.DeviceAddress, "Cloud");
                    }
                }
                else
                {
                    if (currentDevice.IfwAdapter == 1 && currentDevice.DevicePath.Contains("Paired@"))
                    {
                        mainWindowViewModel.StartLocalUpdate(currentDevice.UpdateFilePath, dectBaseDevice.DeviceId, dectBaseDevice.DeviceAddress, "local");
                    }
                    else if (currentDevice.IsRecoveryDevice)
                    {
                        // Local recovery is started with an empty string in the second argument,
                        // where the other local calls pass a device id.
                        mainWindowViewModel.StartLocalDeviceRecovery(currentDevice.UpdateFilePath, String.Empty, "local");
                    }
                    else
                    {
                        mainWindowViewModel.StartLocalUpdate(currentDevice.UpdateFilePath, currentDevice.DeviceId, currentDevice.DeviceAddress, "local");
                    }
                }
            }
            catch (Exception exc)
            {
                CommonService.LogError("CallAgentMethodUpdateFailed : " + exc.Message + exc.StackTrace);
            }
        }

        /// <summary>
        /// Method that invokes DeviceUpdateFailedWindow.
        /// </summary>
        /// <param name="isInvalidFile">Bool</param>
        public void ShowUpdateFailedWindow(Boolean isInvalidFile, Boolean isMajorDowngradeAvailable)
        {
            try
            {
                if (currentDevice != null)
                {
                    // Update Progress Bar with 100% after device update message received in event rxAdapterDeviceUpdateStatus
                    currentDevice.IsUpdateStatusChanged = System.Windows.Visibility.Visible;
                    // The bar is set to 100 even on failure, so the progress display reads as
                    // finished before the failed window opens.
                    currentDevice.UpdateProgress = 100;
                    deviceUpdateFailedWindow = new DeviceUpdateFailedWindow(currentDevice, isInvalidFile, isMajorDowngradeAvailable);

                    // The Closing handler is attached and the window shown inside a dispatcher
                    // call queued at Send, the highest DispatcherPriority; the static field is
                    // already set before that call runs.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                    {
                        deviceUpdateFailedWindow.Closing += deviceUpdateFailedWindow_Closing;
                        CommonService.PopUpWindow(deviceUpdateFailedWindow);
                    }));
                }
            }
            catch (Exception exc)
            {
                CommonService.LogError("ShowUpdateFailedWindow : " + exc.Message + exc.StackTrace);
            }
        }

        private void deviceUpdateFailedWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                CommonService.LogMsg("DeviceUpdateFailedWindow Closed");
                // Clearing both fields here lets a later failure create and show a new window.
                IsUpdateFailed = false;
                deviceUpdateFailedWindow = null;
            }
            catch (Exception exc)
            {
                CommonService.LogError("deviceUpdateFailedWindow_Closing : " + exc.Message + exc.StackTrace);
            }
        }

        /// <summary>
        /// Sets Cloud/local updates page after update completion of all the
        /// devices in the updatesDevicesList
        /// </summary>
        public void SetUpdatesPage()
        {
            try
            {
                if (worker != null)
                {
                    // Stops the worker, if present, before the finished device's state is changed
                    // below.
                    worker.CancelAsync();
                }

                // Reset so the next device's progress events are tracked from the start.
                IsProgressBarEventRecieved = false;

                if (currentDevice != null)
                {
                    // Update Progress Bar with 100% after device update message received in event rxAdapterDeviceUpdateStatus
                    currentDevice.IsUpdateStatusChanged = System.Windows.Visibility.Visible;
                    currentDevice.UpdateProgress = 100;
                    CommonService.LogMsg("SetUpdatesPage : Update completed successfully/failure event received for : " + currentDevice.ProductName);

                    /// Enabling Choose firmware field after successful update 
                    currentDevice.UpdateFileName = Resources.SelectFirmware;

                    // For adapter 3, the cloud and local views both return from the progress bar
                    // to the current version display.
                    if (currentDevice.IfwAdapter == 3)
                    {
                        currentDevice.CloudUpdateCurrentVersionVisibilty = System.Windows.Visibility.Visible;
                        currentDevice.CloudUpdateProgressBarVisibilty = System.Windows.Visibility.Collapsed;
                        currentDevice.LocalUpdateCurrentVersionVisibilty = System.Windows.Visibility.Visible;
                        currentDevice.LocalUpdateProgressBarVisibilty = System.Windows.Visibility.Collapsed;
                    }

                    // These product names only switch the cloud view back to the current version;
                    // their local view is left unchanged.
                    if (currentDevice.ProductName.Contains("Presence") || currentDevice.ProductName.Contains("BTD 800") ||
                        currentDevice.ProductName.Contains("MB Pro") || currentDevice.ProductName.Contains("Presence"))
                    {
                        currentDevice.CloudUpdateProgressBarVisibilty = System.Windows.Visibility.Collapsed;
                        currentDevice.CloudUpdateCurrentVersionVisibilty = System.Windows.Visibility.Visible;
                    }

                    // For an adapter-5 device on a MasterHSPaired@ path, AddModiBaseDevice may put
                    // the base first in the cloud queue, so the dispatch below can start the base
                    // next.
                    if (currentDevice.IfwAdapter == 5 && currentDevice.DevicePath.Contains("MasterHSPaired@"))
                    {
                        AddModiBaseDevice();

                        if (isSilentUpdate)
                        {
                            currentDevice.CloudUpdateProgressBarVisibilty = System.Windows.Visibility.Collapsed;
                            currentDevice.CloudUpdateCurrentVersionVisibilty = System.Windows.Visibility.Visible;
                        }
                    }

                    if (currentDevice.IsRecoveryDevice)
                    {
                        if (cloudUpdateDevicesList != null)
                        {
                            // Every recovery entry is dropped, not only the current device, so no
                            // recovery item remains queued for a rerun.
                            cloudUpdateDevicesList.RemoveAll(x => x.IsRecoveryDevice == true);
                        }
                    }
                    if (ModiSilentUpdateList != null)
                    {
                        // Silent entries sharing the current device's base are finished; once the
                        // list is empty, the final branch can enable the controls.
                        ModiSilentUpdateList.RemoveAll(x => x.BaseDeviceId.Equals(currentDevice.BaseDeviceId));
                    }
                }

                // Queues are served in the order force, cloud, local. Each pass starts only one
                // queue's work; its completion brings control back here.
                if (forceUpdatesList != null && forceUpdatesList.Count > 0)
                {
                    CommonService.LogMsg("Devices remaining for cloud force update: " + forceUpdatesList.Count);
                    foreach (UpdateInfo updateInfo in forceUpdatesList)
                    {
                        CommonService.LogMsg("DeviceName: " + updateInfo.ProductName + "DeviceId: " + updateInfo.DeviceId + "DeviceIndex: " + updateInfo.DeviceIndex);
                    }
                    // The whole force list is handed to ForceUpdateDevice, unlike the cloud and
                    // local branches, which start only the head entry.
                    IsForceUpdate = true;
                    ForceUpdateDevice(forceUpdatesList);
                }
                else if (cloudUpdateDevicesList != null && cloudUpdateDevicesList.Count > 0)
                {
                    CommonService.LogMsg("Devices remaining for cloud non-force update: " + cloudUpdateDevicesList.Count);
                    foreach (UpdateInfo updateInfo in cloudUpdateDevicesList)
                    {
                        CommonService.LogMsg("DeviceName: " + updateInfo.ProductName + "DeviceId: " + updateInfo.DeviceId + "DeviceIndex: " + updateInfo.DeviceIndex);
                    }
                    IsForceUpdate = false;
                    // Sets the cloud button flag for the run that is continuing; EnableAllControls
                    // clears it once all queues are empty.
                    IsCloudUpdateButtonSelected = true;
                    if (IsDeviceNotInList && currentDevice != null)
                    {
                        // The current device's entries are removed by id, so a device flagged as
                        // not in the list is not started again.
                        cloudUpdateDevicesList.RemoveAll(x => x.DeviceId == currentDevice.DeviceId);
                        IsDeviceNotInList = false;
                    }

                    // A paired adapter-1 headset at the head is skipped because its base update
                    // covers it. When the removal above emptied the list, CloudUpdate gets null
                    // and comes back here to move on to the next queue or enable the controls.
                    if (cloudUpdateDevicesList.Count > 0 && cloudUpdateDevicesList.FirstOrDefault().DevicePath.Contains("Paired@") && cloudUpdateDevicesList.FirstOrDefault().IfwAdapter == 1)
                    {
                        cloudUpdateDevicesList.RemoveAt(0);
                    }
                    CloudUpdate(cloudUpdateDevicesList.FirstOrDefault());
                }
                else if (localUpdateDevicesList != null && localUpdateDevicesList.Count > 0)
                {
                    CommonService.LogMsg("Devices remaining for local update: " + localUpdateDevicesList.Count);
                    foreach (UpdateInfo updateInfo in localUpdateDevicesList)
                    {
                        CommonService.LogMsg("DeviceName: " + updateInfo.ProductName + "DeviceId: " + updateInfo.DeviceId + "DeviceIndex: " + updateInfo.DeviceIndex);
                    }
                    IsForceUpdate = false;
                    IsLocalUpdateButtonSelected = true;
                    if (IsDeviceNotInList && currentDevice != null)
                    {
                        localUpdateDevicesList.RemoveAll(x => x.DeviceId == currentDevice.DeviceId);
                        IsDeviceNotInList = false;
                    }
                    // When the removal emptied the list, the run goes on as with an empty queue.
                    if (localUpdateDevicesList.Count == 0)
                    {
                        // The recursive call repeats the current-device steps and then, the local
                        // queue being empty, reaches the final branch unless those steps queued a
                        // base for cloud update.
                        SetUpdatesPage();
                        return;
                    }

                    // Unlike the cloud branch, a paired adapter-1 head is skipped only when
                    // another Paired@ entry remains. With entries [headset Paired@, device B
                    // Paired@], the headset is removed and B is started; with [headset Paired@,
                    // device C], the headset itself is updated.
                    if (localUpdateDevicesList.FirstOrDefault().DevicePath.Contains("Paired@") && localUpdateDevicesList.FirstOrDefault().IfwAdapter == 1)
                    {
                        if (localUpdateDevicesList.Where(x => x.DevicePath.Contains("Paired@")).ToList().Count > 1)
                        {
                            localUpdateDevicesList.RemoveAt(0);
                        }
                    }
                    LocalUpdateDevice(localUpdateDevicesList.FirstOrDefault());
                }
                else
                {
                    // Pending Modi silent entries keep the controls disabled even when all three
                    // queues are empty.
                    if (ModiSilentUpdateList.Count == 0)
                    {
                        EnableAllControls();
                    }
                }

            }
            catch (Exception exc)
            {
                CommonService.LogError("SetUpdatesPage : " + exc.Message + exc.StackTrace);
            }
        }

        /// <summary>
        /// Enables options menu, back button, sets default values
        /// for all the variables after the updation of selected
        /// device type 
        /// </summary>
        public void EnableAllControls()
        {
            try
            {
                CommonService.LogMsg("Enable All Controls after completion of all updates");
                // Each run flag goes back to its default, so the next update starts with no mode
                // or force state selected.
                IsForceUpdate = false;
                IsCloudUpdateButtonSelected = false;
                IsLocalUpdateButtonSelected = false;
                PostponeUpdateWindow.IsForceUpdateStarted = false;
                IsBaseStarted = false;
                IsCloudUpdateStarted = false;
                IsLocalUpdateStarted = false;
                // Re-enables the options menu, tab access and the back button that were blocked
                // while updating.
                ViewModelBase.OptionsMenuViewModel.IsOptionsMenuEnabled = true;
                ((MainWindow)ViewModelBase.MainWindow).SetTabAccessibilty(true, true);
                BackButtonEnabled = true;
                if (updateSuccessfulList != null && updateSuccessfulList.Count > 0)
                {
                    // This filter only acts when cloud entries are still queued. It drops
                    // adapter-1 entries, adapter-5 entries on Paired@ paths and MasterHSPaired@
                    // entries from the success list.
                    if (IsNormalModeVisible == System.Windows.Visibility.Visible && cloudUpdateDevicesList != null && cloudUpdateDevicesList.Count > 0)
                    {
                        updateSuccessfulList.RemoveAll(x => x.IfwAdapter == 1 || (x.IfwAdapter == 5 && x.DevicePath.Contains("Paired@")) || x.DevicePath.Contains("MasterHSPaired@"));
                    }
                    // Keeps only successes whose DeviceId is still present in updateDevicesList.
                    updateSuccessfulList.RemoveAll(x => updateDevicesList.Any(y => y.DeviceId == x.DeviceId) == false);

                    // A silent update shows no status window; otherwise open popups are closed
                    // first so the status window is the only one shown.
                    if (updateSuccessfulList != null && updateSuccessfulList.Count > 0 && !isSilentUpdate)
                    {
                        ClosePopupWindowDuringUpdate();
                        // The window receives the list object itself; setting updateSuccessfulList
                        // to null below does not change the list the window already holds.
                        deviceUpdateStatusWindow = new DeviceUpdateStatusWindow(updateSuccessfulList);
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                        {
                            deviceUpdateStatusWindow.Closing += deviceUpdateStatusWindow_Closing;
                            CommonService.PopUpWindow(deviceUpdateStatusWindow);
                        }));
                    }
                }
                WarningMessageForUpdate = Visibility.Hidden;
                // All shared device references and queues are cleared so the next run starts
                // empty. Code that reads them later must allow for null, as AddModiBaseDevice does
                // by creating a new cloud list.
                currentDevice = null;
                currentDeviceUpdateMode = String.Empty;
                modiHeadsetDevice = null;
                dectHeadSetDevice = null;
                modiBaseDevice = null;
                dectBaseDevice = null;
                successfullUpdateDevicesList = null;
                updateSuccessfulList = null;
                failureUpdateDevicesList = null;
                localUpdateDevicesList = null;
                cloudUpdateDevicesList = null;
                forceUpdatesList = null;
                IsDeviceNotInList = false;
                ViewModelBase.OptionsMenuViewModel.dectHeadSet = null;
                ViewModelBase.OptionsMenuViewModel.modiHeadSetDevice = null;
                // Rechecks the connected devices once the state has been reset.
                mainWindowViewModel.CheckConnectedDevices();
            }
            catch (Exception exc)
            {
                CommonService.LogError("EnableAllControls: " + exc.Message + exc.StackTrace);
            }
        }

        private void deviceUpdateStatusWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                CommonService.LogMsg("DeviceUpdateStatus Window Closed");
                // Restores the main window's opacity, then drops the window and result list
                // references.
                CommonService.SetMainWindowNormalOpacity();
                deviceUpdateStatusWindow = null;
                successfullUpdateDevicesList = null;
                failureUpdateDevicesList = null;
            }
            catch (Exception exc)
            {
                CommonService.LogError("deviceUpdateStatusWindow_Closing : " + exc.Message + exc.StackTrace);
            }
        }

        public void AddDectHeadsetDevice()
        {
            try
            {
                // Acts only during a local update and only when the DECT headset has a firmware
                // file path. A null local list throws here, and the catch below logs it.
                if (IsLocalUpdateStarted && dectHeadSetDevice != null && !String.IsNullOrEmpty(dectHeadSetDevice.UpdateFilePath))
                {
                    // Removing by id before inserting at 0 keeps a single entry for the headset,
                    // moved to the head of the queue.
                    localUpdateDevicesList.RemoveAll(x => x.DeviceId == dectHeadSetDevice.DeviceId);
                    localUpdateDevicesList.Insert(0, dectHeadSetDevice);
                }
            }
            catch (Exception exc)
            {
                CommonService.LogError("AddDectHeadsetDevice : " + exc.Message + exc.StackTrace);
            }
        }

        public void AddModiBaseDevice()
        {
            try
            {
                // The base is requeued only during a cloud or silent update, and not in force mode
                // or after a cancel.
                if (IsCloudUpdateStarted || isSilentUpdate)
                {
                    if (!IsForceUpdate && modiBaseDevice != null && !isCancelClicked)
                    {
                        if (cloudUpdateDevicesList != null)
                        {
                            // When a list exists and no entry has the base's product name, any
                            // entry with the base's id is removed and the base is put first.
                            // Without a list, a new list is created holding just the base.
                            if (cloudUpdateDevicesList.FirstOrDefault(x => x.ProductName == modiBaseDevice.ProductName) == null)
                            {
                                cloudUpdateDevicesList.RemoveAll(x => x.DeviceId == modiBaseDevice.DeviceId);
                                cloudUpdateDevicesList.Insert(0, modiBaseDevice);
                            }
                        }
                        else
                        {
                            cloudUpdateDevicesList = new List<UpdateInfo>();
                            cloudUpdateDevicesList.Insert(0, modiBaseDevice);
                        }
                    }
                    
                }
                // Runs whether or not the base was added, so the cancel flag lasts for one pass
                // only.
                isCancelClicked = false;
            }
            catch (Exception exc)
            {
                CommonService.LogError("AddModiBaseDevice : " + exc.Message + exc.StackTrace);
            }
        }

        public void RemoveDectHeadsetDevice()
        {
            try
            {
                dectHeadSetDevice = null;
            }
            catch (Exception exc)
            {
                CommonService.LogError("RemoveDectHeadsetDevice : " + exc.Message + exc.StackTrace);
            }
        }

        public void RemoveDectHeadSetFromDeviceList(HeadSetupProUI.Model.Device.DeviceInfo device)
        {
            try
            {
                // Only acts when the device passed in is adapter 1; the entries removed match the
                // stored DECT headset's id, not the id of the device argument.
                if (device.ifwAdapter == 1 && dectHeadSetDevice != null)
                {
                    if (cloudUpdateDevicesList != null)
                    {
                        cloudUpdateDevicesList.RemoveAll(x => x.DeviceId == dectHeadSetDevice.DeviceId);
                    }
                    if (localUpdateDevicesList != null)
                    {
                        localUpdateDevicesList.RemoveAll(x => x.DeviceId == dectHeadSetDevice.DeviceId);
                    }
                }
            }
            catch (Exception exc)
            {
                CommonService.LogError("RemoveDectHeadSetFromDeviceList : " + exc.Message + exc.StackTrace);
            }
        }

        public void ClosePopupWindowDuringUpdate()
        {
            try
            {
                System.Windows.WindowCollection allWindows = Application.Current.Windows;
                // Titles are compared exactly, so a window is closed only if its Title matches one
                // of the listed names character for character.
                foreach (Window window in allWindows)
                {
                    // This first set of windows is always closed, with the main window's opacity
                    // restored before each close.
                    if (window.Title.Equals("ConnectDeviceWindow") ||
                        window.Title.Equals("AlertWindow") ||
                        window.Title.Equals("DeviceUpdateStatusWindow") ||
                        window.Title.Equals("CheckUpdateStatusWindow") ||
                        window.Title.Equals("MBConnectDeviceWindow"))
                    {
                        CommonService.SetMainWindowNormalOpacity();
                        window.Close();
                    }

                    // During a silent update a wider set of dialogs is closed as well, so none
                    // stays open over the update.
                    if (IsSilentUpdate)
                    {
                        if (window.Title.Equals("PostponeUpdateWindow") ||
                        window.Title.Equals("DeviceRecoveryMessageWindow") ||
                        window.Title.Equals("AboutWindow") ||
                        window.Title.Equals("AlertWindow") ||
                        window.Title.Equals("CheckforUpdates") ||
                        window.Title.Equals("CheckforUpdatesFailed") ||
                        window.Title.Equals("CheckUpdateStatusWindow") ||
                        window.Title.Equals("ColorPickerWindow") ||
                        window.Title.Equals("ConfigurationStatusWindow") ||
                        window.Title.Equals("ConnectDeviceWindow") ||
                        window.Title.Equals("DeviceRecoveryWindow") ||
                        window.Title.Equals("DeviceUpdateFailedWindow") ||
                        window.Title.Equals("DeviceUpdateStatusWindow") ||
                        window.Title.Equals("EndUserLicenseWindow") ||
                        window.Title.Equals("HSUNotificationWindow") ||
                        window.Title.Equals("ManagePairedDeviceWindow") ||
                        window.Title.Equals("MBConnectDeviceWindow") ||
                        window.Title.Equals("ReleaseNotesWindow") ||
                        window.Title.Equals("RemoveDeviceWindow"))
                        {
                            CommonService.SetMainWindowNormalOpacity();
                            window.Close();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                CommonService.LogError("ClosePopupWindowDuringUpdate : " + exc.Message + exc.StackTrace);
            }
        }

        #endregion


        #region Properties

        public void EnableUpdatesButton(Boolean isEnabled)
        {
            // The argument only sets the cloud update-all flag. Normal mode is always made
            // visible, and the back button and the current device's button are disabled.
            // currentDevice must not be null, because this method has no try block.
            isCloudUpdateAllButtonEnabled = isEnabled;
            isNormalModeVisible = Visibility.Visible;
            BackButtonEnabled = false;
            currentDevice.IsButtonEnabled = false;
        }

        #endregion

        public void AddModiSilentUpdateDevices(UpdateInfo presentDevice)
        {
            // A new list is assigned, so earlier entries are dropped and any holder of the old
            // list keeps the old object.
            ModiSilentUpdateList = new List<UpdateInfo>();
            ModiSilentUpdateList.Add(presentDevice);
        }

    }
}
