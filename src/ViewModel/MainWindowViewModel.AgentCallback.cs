/*
 * Turns numeric event codes from the agent into UI changes in the main window's view model.
 * CallbackUI casts the code to EventMap and runs a single switch on the WPF application
 * dispatcher, which routes each event to the other view models (updates, settings, options menu,
 * home) or to popup windows. Firmware-update progress events drive the update window,
 * check-for-updates events drive the options menu, and recovery and failure events open message
 * windows. Several events first test flags or open windows shared across view models, such as a
 * running check for updates or a ringtone upload, and then skip, discard or vary their action.
 */
using HeadSetupProUI.Constants;
using static HeadSetupProUI.Constants.AgentEventMap;
using static HeadSetupProUI.Constants.TabItems;
using HeadSetupProUI.Model;
using HeadSetupProUI.PopupWindows;
using HeadSetupProUI.Properties;
using HeadSetupProUI.View;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Contexts;
using System.Security.AccessControl;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Threading;
using Brushes = System.Windows.Media.Brushes;
using DataFormats = System.Windows.Forms.DataFormats;
using MessageBox = System.Windows.MessageBox;

namespace HeadSetupProUI.ViewModel
{
    public partial class MainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Updates UI from agent calls
        /// </summary>
        public void CallbackUI(int msg, IntPtr value1, IntPtr value2)
        {
            // The try covers the whole dispatch, because Dispatcher.Invoke rethrows on the calling
            // thread any exception raised inside the delegate. Failures inside a handler are
            // therefore logged below and are not passed back to the agent.
            try
            {
                // The cast never fails: a code with no EventMap member still converts and simply
                // matches no case, landing in default.
                var agentEvent = (EventMap)msg;
                // Invoke is synchronous, so the agent's thread waits until the matching case has
                // finished. This keeps window creation, property changes and static flags on the
                // dispatcher thread, where WPF objects must be touched.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    switch (agentEvent)
                    {
                        // The device has entered DFU during recovery: any recovery message already
                        // shown is replaced by a fresh non-dismissable-flag (false) message for
                        // this state.
                        case EventMap.CALLBACK_RECOVERY_DEV_IN_DFU:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_RECOVERY_DEV_IN_DFU
                                                 + " - Recieved MSG_RECOVERY_DEV_IN_DFU ");
                            // The old recovery window is closed and the main window's opacity
                            // restored before a new popup is opened, so the dimming is not left
                            // applied by the closed window.
                            if (deviceRecoveryMessageWindow != null)
                            {
                                deviceRecoveryMessageWindow.Close();
                                CommonService.SetMainWindowNormalOpacity();
                                CommonService.ResetMainWindowOpacity();
                            }
                            // The DFU message is suppressed while the update-failed window from
                            // UpdatesViewModel is open, so the two popups never stack.
                            if (UpdatesViewModel.deviceUpdateFailedWindow == null)
                                ShowDeviceRecoveryMessageWindow(false, (int)RecoveryDevice.DeviceEnteringIntoDFU);
                            break;
                        // Several devices in recovery were found: any recovery popup from either
                        // this view model or UpdatesViewModel is closed first.
                        case EventMap.CALLBACK_MULTIPLE_RECOVERY_FOUND:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_MULTIPLE_RECOVERY_FOUND
                                                 + " - Recieved MSG_MULTIPLE_RECOVERY_FOUND ");
                            // Opacity is reset only when at least one of the two windows existed;
                            // with neither open the main window is left as it is.
                            if (deviceRecoveryMessageWindow != null || UpdatesViewModel.recoveryDeviceWindow != null)
                            {
                                if (deviceRecoveryMessageWindow != null)
                                    deviceRecoveryMessageWindow.Close();
                                if (UpdatesViewModel.recoveryDeviceWindow != null)
                                    UpdatesViewModel.recoveryDeviceWindow.Close();
                                CommonService.SetMainWindowNormalOpacity();
                                CommonService.ResetMainWindowOpacity();
                            }
                            // Unlike the DFU case, this message is shown unconditionally, with the
                            // first argument true.
                            ShowDeviceRecoveryMessageWindow(true, (int)RecoveryDevice.MultipleRecoveryDeviceFound);
                            break;
                        // Only closes recovery popups and restores the main window; nothing new is
                        // shown. With no popup open the event just logs.
                        case EventMap.CALLBACK_CLOSE_RECOVERY_POPUP:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_CLOSE_RECOVERY_POPUP
                                                 + " - Recieved CALLBACK_CLOSE_RECOVERY_POPUP ");
                            if (deviceRecoveryMessageWindow != null || UpdatesViewModel.recoveryDeviceWindow != null)
                            {
                                if (deviceRecoveryMessageWindow != null)
                                    deviceRecoveryMessageWindow.Close();
                                if (UpdatesViewModel.recoveryDeviceWindow != null)
                                    UpdatesViewModel.recoveryDeviceWindow.Close();
                                CommonService.SetMainWindowNormalOpacity();
                                CommonService.ResetMainWindowOpacity();
                            }
                            break;
                        // A required file is missing: the "unable to continue" recovery message is
                        // shown and then the updates page is rebuilt.
                        case EventMap.CALLBACK_FileNotFound_CONTACT_ADMIN:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_FileNotFound_CONTACT_ADMIN
                                                 + " - Recieved FileNotFound_CONTACT_ADMIN ");
                            ShowDeviceRecoveryMessageWindow(true, (int)RecoveryDevice.UnableToContinueWithUpgradeProcess);
                            UpdateViewModel.SetUpdatesPage();
                            break;
                        // Agent start-up has finished. value1 equal to 1 marks call control as
                        // available, which later decides whether REFRESHUI also checks softphones.
                        // Any other value, including 0, marks it unavailable.
                        case EventMap.CALLBACK_INIATILIZATION_DONE:
                            {
                                CommonService.LogMsg("Event " + EventMap.CALLBACK_INIATILIZATION_DONE +
                                                     " - Recieved CALLBACK_INIATILIZATION_DONE ");
                                CommonService.IsCallControlAvailable = ((int)value1 == 1);
                                // Save and restore is always enabled here; the local only gives
                                // the argument a name.
                                bool isSaveRestoreEnabled = true;
                                // The options menu, all settings buttons and the save/restore
                                // button are enabled together once the agent is ready.
                                CommonService.IsControlEnabled = true;
                                OptionsMenuViewModel.EnableOptions(true);
                                SettingsViewModel.EnableAllButtons(true);
                                SettingsViewModel.UpdateSaveRestoreButton(isSaveRestoreEnabled);
                                break;
                            }
                        // Shutdown finished: IsExitEventCalled is set before releasing the service
                        // interface and exiting, so code reached during exit can see that the exit
                        // came from the agent. This case writes no log line.
                        case EventMap.CALLBACK_SHUTDOWN_DONE:
                            IsExitEventCalled = true;
                            IServiceIntfReleaseInstance();
                            HandleExitApplication();
                            break;
                        // value1 is handed unchanged to HandleAgentException, which decides how to
                        // read it.
                        case EventMap.AGENT_EXCEPTION:
                            CommonService.LogMsg("Event " + EventMap.AGENT_EXCEPTION);
                            HandleAgentException(value1);
                            break;
                        // value1 is narrowed to int for the settings view model; on a 64-bit
                        // process a value outside the int range throws OverflowException, which
                        // the outer catch logs.
                        case EventMap.CALLBACK_TRANSFER_CALL:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_TRANSFER_CALL);
                            SettingsViewModel.CallBackForTransferCall((int)value1);
                            break;
                        // Shows the notification window unless one already exists.
                        case EventMap.CALLBACK_SHOW_HSU_NOTIFICATION:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_SHOW_HSU_NOTIFICATION);
                            if (hSUNotificationWindow == null)
                            {
                                // Dispatcher.CurrentDispatcher is the UI dispatcher here because
                                // this code already runs inside Invoke. BeginInvoke queues the
                                // window creation at Send priority to run after this callback
                                // returns, so hSUNotificationWindow is still null when this case
                                // exits.
                                Dispatcher.CurrentDispatcher.BeginInvoke(
                            DispatcherPriority.Send, new Action(() =>
                            {
                                hSUNotificationWindow = new HSUNotificationWindow();
                                // The Closing handler is attached before the window is shown so
                                // closing it always reaches hSUNotificationWindow_Closing.
                                hSUNotificationWindow.Closing += hSUNotificationWindow_Closing;
                                CommonService.PopUpWindow(hSUNotificationWindow);
                            }));
                            }
                            // The main window is dimmed on every such event, including when the
                            // notification window was already open and no new one is queued.
                            CommonService.SetMainWindowGrayOpacity();
                            break;
                        // Re-reads the agent's state: softphones only when call control was
                        // reported available at initialization, devices every time.
                        case EventMap.REFRESHUI:
                            {
                                CommonService.LogMsg("Event " + EventMap.REFRESHUI +
                                                     " - Recieved to show agent UI ");
                                // IsRefreshUIcalled is true only for the duration of the two
                                // checks, letting them tell a refresh triggered by the agent from
                                // other calls; it is cleared again before the case ends.
                                IsRefreshUIcalled = true;
                                if (CommonService.IsCallControlAvailable)
                                    CheckConnectedSoftphones();
                                CheckConnectedDevices();
                                IsRefreshUIcalled = false;
                                break;
                            }
                        // Update completion is only logged here; the UPDATE_SUCCESSFUL and
                        // FWUEVT_* cases below do the UI work for finished updates.
                        case EventMap.CALLBACK_UPDATE_DONE:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_UPDATE_DONE +
                                                 " - Recieved CALLBACK_UPDATE_DONE ");
                            break;
                        // IsUpdateTabFocus is set before the device check so that check already
                        // sees it, then a balloon tells the user updates are available.
                        case EventMap.UPDATES_AVAILABLE:
                            {
                                CommonService.LogMsg("Event " + EventMap.UPDATES_AVAILABLE +
                                                     " - Recieved UPDATE AVAILABLE ");
                                IsUpdateTabFocus = true;
                                // Same bracketing of IsRefreshUIcalled as in REFRESHUI: true only
                                // while CheckConnectedDevices runs.
                                IsRefreshUIcalled = true;
                                CheckConnectedDevices();
                                ShowBallonPopUp(Resources.UpdatesAvailable);
                                IsRefreshUIcalled = false;
                                break;
                            }
                        // A forced firmware update for a device is offered, unless something else
                        // is already showing update state.
                        case EventMap.UPDATE_AVAILABLE_FORCE:
                            {
                                CommonService.LogMsg("LOG -> " + DateTime.Now +
                                                     " :  Event 2329 Recieved FORCE UPDATE AVAILABLE ");
                                // While the check-for-updates window or its update-available
                                // status window is open, the forced update is discarded through
                                // IDiscardForceUpdate rather than just ignored.
                                if (OptionsMenuViewModel.checkforupdatewindow != null ||
                                    OptionsMenuViewModel.updatestatuswindowForUpdateAvailable != null)
                                {
                                    CommonService.IUILog("Discarding UPDATE_AVAILABLE_FORCE popup window when Check for Updates is in progress");
                                    IDiscardForceUpdate();
                                    break;
                                }
                                // If a local or cloud update is already running, the event is
                                // dropped without calling IDiscardForceUpdate, unlike the check
                                // above.
                                if (UpdatesViewModel.IsLocalUpdateStarted || UpdatesViewModel.IsCloudUpdateStarted)
                                    break;
                                UpdateViewModel.ShowForceUpgrades();
                                break;
                            }
                        // Forced update for the agent itself. It shares the check-for-updates
                        // discard rule of UPDATE_AVAILABLE_FORCE but has no running-update test,
                        // so it is shown even while a local or cloud update runs.
                        case EventMap.UPDATE_AVAILABLE_FORCE_AGENT:
                            {
                                CommonService.LogMsg("LOG -> " + DateTime.Now +
                                                     " :  Event 2330 Recieved FORCE UPDATE AVAILABLE FOR AGENT ");
                                if (OptionsMenuViewModel.checkforupdatewindow != null ||
                                    OptionsMenuViewModel.updatestatuswindowForUpdateAvailable != null)
                                {
                                    CommonService.IUILog("Discarding UPDATE_AVAILABLE_FORCE_AGENT popup window when Check for Updates is in progress");
                                    IDiscardForceUpdate();
                                    break;
                                }
                                UpdateViewModel.ShowForceUpdateForAgent();
                                break;
                            }
                        // Heartbeat replies are only logged.
                        case EventMap.CALLBACK_HEARTBEAT_DONE:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_HEARTBEAT_DONE +
                                                 " - Recieved CALLBACK_HEARTBEAT_DONE ");
                            break;
                        // value1 and value2 are logged but not used; the progress bar is started
                        // without them.
                        case EventMap.SHOW_PROGRESS_BAR:
                            CommonService.LogMsg("Event " + EventMap.SHOW_PROGRESS_BAR +
                                                 " - Show Progress Bar " + " value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.StartProgressBar();
                            break;
                        // Enabling the OK button ends the progress phase, and IsSilentUpdate is
                        // cleared so the update is no longer treated as silent.
                        case EventMap.ENABLE_OK_BUTTON:
                            CommonService.LogMsg("Event " + EventMap.ENABLE_OK_BUTTON +
                                                 " - Enable OK Button ");
                            UpdateViewModel.EnableOkButtonForProgressBar();
                            UpdateViewModel.IsSilentUpdate = false;
                            break;
                        // The FW_*_COMPLETED and DEVICE_START_* cases share one pattern: log both
                        // arguments and pass value2 to ShowUpdateWindow together with the resource
                        // text for that stage. value1 is logged only.
                        case EventMap.FW_RECONFIGURE_COMPLETED:
                            CommonService.LogMsg("Event " + EventMap.FW_RECONFIGURE_COMPLETED + " - Reconfigure completed " + " value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.ReconfigureCompleted, value2);
                            break;
                        case EventMap.FW_DOWNLOAD_COMPLETED:
                            CommonService.LogMsg("Event " + EventMap.FW_DOWNLOAD_COMPLETED + " - Download completed " + " value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.DownloadCompleted, value2);
                            break;
                        case EventMap.FW_MANIFEST_COMPLETED:
                            CommonService.LogMsg("Event " + EventMap.FW_MANIFEST_COMPLETED + " - Manifest completed " + " value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.ManifestCompleted, value2);
                            break;
                        case EventMap.FW_UPLOAD_COMPLETED:
                            CommonService.LogMsg("Event " + EventMap.FW_UPLOAD_COMPLETED + " - Upload completed " + " value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.UploadCompleted, value2);
                            break;
                        // IsBaseStarted is set true at the start of reconfiguration and stays true
                        // until HS_CHECKING clears it below.
                        case EventMap.FW_DEVICE_START_RECONFIGURE:
                            UpdatesViewModel.IsBaseStarted = true;
                            CommonService.LogMsg("Event " + EventMap.FW_DEVICE_START_RECONFIGURE + " - Reconfiguring... " + " value1 " + value1 + " value2 " + value2);
                            UpdatesViewModel.IsBaseStarted = true;
                            UpdateViewModel.ShowUpdateWindow(Resources.Reconfiguring, value2);
                            break;
                        // value2 is passed on unchanged as the progress value for the Downloading
                        // text.
                        case EventMap.DEVICE_START_DOWNLOAD:
                            CommonService.LogMsg("Event " + EventMap.DEVICE_START_DOWNLOAD + " - Downloading..." + " value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.Downloading, value2);
                            break;
                        case EventMap.DEVICE_START_MANIFEST:
                            CommonService.LogMsg("Event " + EventMap.DEVICE_START_MANIFEST + " - Verifying..." + " value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.Verifying, value2);
                            break;
                        case EventMap.DEVICE_START_UPLOAD:
                            CommonService.LogMsg("Event " + EventMap.DEVICE_START_UPLOAD + " - Uploading..." + " value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.Uploading, value2);
                            break;
                        // Device initialisation and entry into DFU mode reuse the same update
                        // window with their own texts.
                        case EventMap.DEVICE_INITIALIZATION:
                            CommonService.LogMsg("Event " + EventMap.DEVICE_INITIALIZATION + " - Device initializing..." + " value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.DeviceInitialising, value2);
                            break;
                        case EventMap.DEVICE_ENTERING_DFU_MODE:
                            CommonService.LogMsg("Event " + EventMap.DEVICE_ENTERING_DFU_MODE + " - Entering in dfu mode..." + " value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.DfuMode, value2);
                            break;
                        // A failed update puts a fixed 100 in the update window instead of value2,
                        // as all terminal states below do.
                        case EventMap.UPDATE_FAILED:
                            CommonService.LogMsg("Event " + EventMap.UPDATE_FAILED + " - Update failed " + " value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.UpdateFailed, (IntPtr)100);
                            // If the failure ended a ringtone upload, the ringtone flag is
                            // cleared, the settings grid made clickable again, the page refreshed
                            // and the other controls re-enabled; otherwise a generic update-failed
                            // balloon is shown.
                            if (SettingsViewModel.IsRingtoneUploadStarted)
                            {
                                ShowBallonPopUp(Resources.RingtoneUploadFailureMsg);
                                SettingsViewModel.IsRingtoneUploadStarted = false;
                                SettingsViewModel.DatagridHitTestVisibility = true;
                                SettingsViewModel.RefreshSettingsPage();
                                SettingsViewModel.EnableOtherControlDuringConfiguration(true);
                            }
                            else
                            {
                                ShowBallonPopUp(Resources.UpdateFailed);
                            }
                            // For both kinds of failure the failed-devices list is updated and
                            // IsUpdateFailed set, after the branch above.
                            UpdateViewModel.SetFailureUpdateDevicesList();
                            UpdatesViewModel.IsUpdateFailed = true;
                            break;
                        // A DECT base finished updating: the update window shows the base as up to
                        // date, the device list is marked successful, and a DECT headset device is
                        // added via AddDectHeadsetDevice.
                        case EventMap.FWUEVT_DECT_BASE_UPDATE_SUCCESSFUL:
                            CommonService.LogMsg("Event " + EventMap.UPDATE_SUCCESSFUL + " -dect base Update completed " + " value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.BaseUptodate, (IntPtr)100);
                            UpdateViewModel.SetSuccessfullUpdateDevicesList();
                            UpdateViewModel.AddDectHeadsetDevice();
                            ShowBallonPopUp(Resources.UpdateCompleted);
                            break;
                        // The headset counterpart of the base case: same steps, but
                        // RemoveDectHeadsetDevice is called instead of adding one.
                        case EventMap.FWUEVT_DECT_HS_UPDATE_SUCCESSFUL:
                            CommonService.LogMsg("Event " + EventMap.UPDATE_SUCCESSFUL + " - dect headset Update completed " + " value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.HeadsetUptodate, (IntPtr)100);
                            UpdateViewModel.SetSuccessfullUpdateDevicesList();
                            UpdateViewModel.RemoveDectHeadsetDevice();
                            ShowBallonPopUp(Resources.UpdateCompleted);
                            break;
                        // A general update finished: the window is filled to 100 and the
                        // successful-devices list is updated before deciding which balloon to
                        // show.
                        case EventMap.UPDATE_SUCCESSFUL:
                            CommonService.LogMsg("Event " + EventMap.UPDATE_SUCCESSFUL + " - Update completed " + " wParam " + " value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.UpdateSuccessful, (IntPtr)100);
                            UpdateViewModel.SetSuccessfullUpdateDevicesList();
                            // As with failures, a running ringtone upload gets its own message and
                            // restores the settings page; other updates get the generic completion
                            // balloon.
                            if (SettingsViewModel.IsRingtoneUploadStarted)
                            {
                                ShowBallonPopUp(Resources.RingtoneUploadSuccessMsg);
                                SettingsViewModel.IsRingtoneUploadStarted = false;
                                SettingsViewModel.DatagridHitTestVisibility = true;
                                SettingsViewModel.RefreshSettingsPage();
                                SettingsViewModel.EnableOtherControlDuringConfiguration(true);
                            }
                            else
                            {
                                ShowBallonPopUp(Resources.UpdateCompleted);
                            }
                            // IsSilentUpdate is cleared only when it is set, a current device
                            // exists and its DevicePath contains "MasterHSPaired@". The null test
                            // comes before the Contains call, so a missing current device cannot
                            // throw here.
                            if (UpdateViewModel.IsSilentUpdate && UpdatesViewModel.currentDevice != null && UpdatesViewModel.currentDevice.DevicePath.Contains("MasterHSPaired@"))
                                UpdateViewModel.IsSilentUpdate = false;
                            break;
                        // The patch-file errors below are logged with LogError and each ends the
                        // update window at 100 with a matching message.
                        case EventMap.PATCH_VERIFICATION_FAILED:
                            CommonService.LogError("Event " + EventMap.PATCH_VERIFICATION_FAILED + " - Patch verification failed " + " value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.PatchVerificationFailed, (IntPtr)100);
                            break;
                        case EventMap.FAILED_TO_HANDLE_PATCH_FILE:
                            CommonService.LogError("Event " + EventMap.FAILED_TO_HANDLE_PATCH_FILE + " - FAILED to handle patch file: existing version of firmware DOES NOT support upgrade/verification using USB. Please, use SPoC Toolbox application and I2C or UART interface to upgrade/verify the firmware." + " value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.FailedToHandlePatchFile, (IntPtr)100);
                            break;
                        case EventMap.INVALID_PATCH_FILE:
                            CommonService.LogError("Event " + EventMap.INVALID_PATCH_FILE + " - Invalid patch file" + " value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.InvalidPatchFile, (IntPtr)100);
                            break;
                        case EventMap.PATCH_FILE_EMPTY:
                            CommonService.LogError("Event " + EventMap.PATCH_FILE_EMPTY + " - Patch file is empty" + " value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.EmptyPatchFile, (IntPtr)100);
                            break;
                        // Another HID user blocking the update is handled like the patch errors:
                        // error log plus a fixed 100 in the update window.
                        case EventMap.ANOTHER_HID_DEVICE_RUNNING:
                            CommonService.LogError("Event " + EventMap.ANOTHER_HID_DEVICE_RUNNING + " - Another tool/application using HID device is running, so update exiting..." + " value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.HIDDeviceRunning, (IntPtr)100);
                            break;
                        case EventMap.DEVICE_NOT_CONNECTED:
                            CommonService.LogError("Event " + EventMap.DEVICE_NOT_CONNECTED + " - Device is not connected..." + " value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.DeviceNotConnected, (IntPtr)100);
                            break;
                        // BASE_*, HS_* and the in-progress events log the raw numeric msg with a
                        // timestamp, then pass value2 to the update window as progress.
                        case EventMap.BASE_CHECKING:
                            CommonService.LogMsg("Event " + DateTime.Now + " : " + "Base checking " + " Event " + msg + "  value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.BaseChecking, value2);
                            break;
                        case EventMap.BASE_WRITING:
                            CommonService.LogMsg("Event " + DateTime.Now + " : " + " Base writing " + " Event " + msg + "  value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.BaseWriting, value2);
                            break;
                        case EventMap.FWUEVT_UPDATE_IN_PROGRESS:
                            CommonService.LogMsg("Event " + DateTime.Now + " : " + " D3 dongle update " + " Event " + msg + "  value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.Updating, value2);
                            break;
                        // After showing the finalizing text, ChangeProgressStatus is called; it is
                        // the only progress event here that does anything beyond ShowUpdateWindow.
                        case EventMap.FWUEVT_PICUPDATE_IN_PROGRESS:
                            CommonService.LogMsg("Event " + DateTime.Now + " : " + " PIC update " + " Event " + msg + "  value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.FinalizingUpdate, value2);
                            UpdateViewModel.ChangeProgressStatus();
                            break;
                        case EventMap.BASE_VERIFYING:
                            CommonService.LogMsg("Event " + DateTime.Now + " : " + " Base verifying " + " Event " + msg + "  value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.BaseVerifying, value2);
                            break;
                        // A reboot resets the update window's value to 0 rather than using value2.
                        case EventMap.FWUEVT_REBOOT_DEVICE:
                            CommonService.LogMsg("Event " + DateTime.Now + " : " + "Device Reboot " + " Event ");
                            UpdateViewModel.ShowUpdateWindow(Resources.DeviceReboot, (IntPtr)0);
                            break;
                        // Records the current device for the headset update; no window is changed
                        // and value1/value2 are only logged.
                        case EventMap.CALLBACK_SHOW_HS_PROGRESS_BAR:
                            {
                                UpdateViewModel.SetCurrentDevice();
                                CommonService.LogMsg("Event " + DateTime.Now + " : " +
                                                     " - Recieved CALLBACK_SHOW_HS_PROGRESS_BAR " + " value1" + value1 + " value2" + value2);
                                break;
                            }
                        // HS_CHECKING clears IsBaseStarted, which FW_DEVICE_START_RECONFIGURE set.
                        case EventMap.HS_CHECKING:
                            UpdatesViewModel.IsBaseStarted = false;
                            CommonService.LogMsg("Event " + DateTime.Now + " : " + "HS checking " + " Event " + msg + "  value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.HSChecking, value2);
                            break;
                        case EventMap.HS_WRITING:
                            CommonService.LogMsg("Event " + DateTime.Now + " : " + " HS writing " + " Event " + msg + "  value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.HSWriting, value2);
                            break;
                        case EventMap.HS_VERIFYING:
                            CommonService.LogMsg("Event " + DateTime.Now + " : " + "HS verifying " + " Event " + msg + "  value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.HSVerifying, value2);
                            break;
                        // Asks the user to put the headset on the cradle for the current update
                        // device.
                        case EventMap.CALLBACK_PUT_HEADSET_ON_CRADLE:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_PAIRED_DEVICE_NOTIFICATION + " - Recieved PUT_HEADSET_ON_CRADLE ");
                            // Only the check-for-updates window blocks this popup; the
                            // update-available status window tested in the force cases does not.
                            if (OptionsMenuViewModel.checkforupdatewindow != null)
                            {
                                CommonService.IUILog("Discarding PUT_HEADSET_ON_CRADLE popup window when Check for Updates is in progress");
                                break;
                            }
                            // IsForceUpdateStarted is cleared before the popup is shown.
                            PostponeUpdateWindow.IsForceUpdateStarted = false;
                            UpdateViewModel.ShowPutHeadsetOnCradleWindow(UpdatesViewModel.currentDevice);
                            break;
                        // Same discard rule as the cradle case. Here the discard check runs before
                        // the log line, so a discarded event reaches only IUILog.
                        case EventMap.CALLBACK_PAIRED_DEVICE_NOTIFICATION:
                            if (OptionsMenuViewModel.checkforupdatewindow != null)
                            {
                                CommonService.IUILog("Discarding CALLBACK_PAIRED_DEVICE_NOTIFICATION popup window when Check for Updates is in progress");
                                break;
                            }
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_PAIRED_DEVICE_NOTIFICATION +
                                                 " - Recieved CALLBACK_PAIRED_DEVICE_NOTIFICATION ");
                            PostponeUpdateWindow.IsForceUpdateStarted = false;
                            // The connect-device window needs a current device; without one the
                            // event only clears IsForceUpdateStarted.
                            if (UpdatesViewModel.currentDevice != null)
                            {
                                UpdateViewModel.ShowConnectDeviceWindow(UpdatesViewModel.currentDevice);
                            }
                            break;
                        // Triggers an update for a duplex device: unless check for updates is
                        // open, the UI switches to the Updates tab and re-checks connected
                        // devices.
                        case EventMap.TRIGGER_DUPLEX_DEVICE_UPDATE:
                            if (OptionsMenuViewModel.checkforupdatewindow != null)
                            {
                                CommonService.IUILog("Discarding TRIGGER_DUPLEX_DEVICE_UPDATE popup window when Check for Updates is in progress");
                                break;
                            }
                            CommonService.LogMsg("Event " + EventMap.TRIGGER_DUPLEX_DEVICE_UPDATE +
                                                 " - Recieved TRIGGER_DUPLEX_DEVICE_UPDATE ");
                            ((MainWindow)MainWindow).SwitchToOtherTab(TabSelectionEnum.UpdatesTab);
                            // The tab switch and device check run even when a local or cloud
                            // update is in progress; only the popup after them is skipped in that
                            // case.
                            CheckConnectedDevices();
                            if (UpdatesViewModel.IsLocalUpdateStarted || UpdatesViewModel.IsCloudUpdateStarted)
                                break;
                            // connectedDevices is read after CheckConnectedDevices has run.
                            UpdateViewModel.ShowSpDeviceUpdate(connectedDevices);
                            break;
                        // Withdraws pending forced updates: the device list and the agent's forced
                        // update are cleared before the postpone window is closed.
                        case EventMap.CALLBACK_REMOVE_FORCE_POPUP_NOTIFICATION:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_REMOVE_FORCE_POPUP_NOTIFICATION +
                                                 " - Recieved CALLBACK_REMOVE_FORCE_POPUP_NOTIFICATION ");
                            UpdatesViewModel.forceUpdatesList = null;
                            if (UpdatesViewModel.agentForceUpdate != null)
                            {
                                UpdatesViewModel.agentForceUpdate = null;
                            }
                            UpdateViewModel.ClosePostPoneWindow();
                            break;
                        // IsDeviceNotInList is set first, so it is already true when
                        // SetUpdatesPage rebuilds the page.
                        case EventMap.MSG_NOT_IN_DEVICE_LIST:
                            CommonService.LogMsg("Event " + EventMap.MSG_NOT_IN_DEVICE_LIST +
                                                 " - Recieved MSG_NOT_IN_DEVICE_LIST ");
                            UpdatesViewModel.IsDeviceNotInList = true;
                            UpdateViewModel.SetUpdatesPage();
                            break;

                        // The five check-for-updates results below, and
                        // CALLBACK_VPNOTAVAILABLE_POPUP further down, all go through
                        // HandleCheckforUpdates and differ only in the resource text passed.
                        case EventMap.CALLBACK_DOWNLOADING_CFU:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_DOWNLOADING_CFU +
                                                 " - Recieved CALLBACK_DOWNLOADING_CFU ");
                            OptionsMenuViewModel.HandleCheckforUpdates(Resources.DownloadingUpdates);
                            break;
                        case EventMap.CALLBACK_NO_UPDFATES_CFU:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_NO_UPDFATES_CFU +
                                                 " - Recieved CALLBACK_NO_UPDFATES_CFU ");
                            OptionsMenuViewModel.HandleCheckforUpdates(Resources.UpToDate);
                            break;
                        case EventMap.CALLBACK_UPDATE_AVAILABLE_CFU:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_UPDATE_AVAILABLE_CFU +
                                                 " - Recieved CALLBACK_UPDATE_AVAILABLE_CFU ");
                            OptionsMenuViewModel.HandleCheckforUpdates(Resources.UpdatesAvailable);
                            break;
                        // A failed check reuses the UpdateFailed text.
                        case EventMap.CALLBACK_CHECK_FOR_UPDATE_FAILED:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_CHECK_FOR_UPDATE_FAILED +
                                                 " - Recieved CALLBACK_CHECK_FOR_UPDATE_FAILED ");
                            OptionsMenuViewModel.HandleCheckforUpdates(Resources.UpdateFailed);
                            break;
                        // Cancellation reuses the CancellingDownload text.
                        case EventMap.CALLBACK_CHECK_FOR_UPDATES_CANCELLED:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_CHECK_FOR_UPDATES_CANCELLED +
                                                 " - Recieved CALLBACK_CHECK_FOR_UPDATES_CANCELLED ");
                            OptionsMenuViewModel.HandleCheckforUpdates(Resources.CancellingDownload);
                            break;
                        // A wrong update file name ends the update window at 100, closes popups
                        // left open by the update, then opens the update-failed window with flags
                        // (true, false).
                        case EventMap.CALLBACK_INCORRECT_FILENAME:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_INCORRECT_FILENAME +
                                                 " - Recieved CALLBACK_INCORRECT_FILENAME ");
                            UpdateViewModel.ShowUpdateWindow(Resources.UpdateFailed, (IntPtr)100);
                            UpdateViewModel.ClosePopupWindowDuringUpdate();
                            UpdateViewModel.ShowUpdateFailedWindow(true, false);
                            // During a ringtone upload the failure is also shown as a recovery
                            // message and the ringtone state is reset as in UPDATE_FAILED.
                            if (SettingsViewModel.IsRingtoneUploadStarted)
                            {
                                ShowDeviceRecoveryMessageWindow(true, (int)RecoveryDevice.RingtoneUpgradeFailed);
                                SettingsViewModel.IsRingtoneUploadStarted = false;
                                SettingsViewModel.DatagridHitTestVisibility = true;
                                SettingsViewModel.RefreshSettingsPage();
                                SettingsViewModel.EnableOtherControlDuringConfiguration(true);
                            }
                            break;
                        // A major firmware downgrade takes the same three steps as the file-name
                        // case but with flags (false, true) and no ringtone handling.
                        case EventMap.CALLBACK_MAJORFIRMWARE_DOWNGRADE:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_MAJORFIRMWARE_DOWNGRADE +
                                                 " - Recieved CALLBACK_MAJORFIRMWARE_DOWNGRADE ");
                            UpdateViewModel.ShowUpdateWindow(Resources.UpdateFailed, (IntPtr)100);
                            UpdateViewModel.ClosePopupWindowDuringUpdate();
                            UpdateViewModel.ShowUpdateFailedWindow(false, true);
                            break;
                        // Reports whether a saved configuration succeeded; the two cases differ
                        // only in the bool passed.
                        case EventMap.CALLBACK_CONFIG_SUCCESS:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_CONFIG_SUCCESS +
                                                 " - Recieved CALLBACK_CONFIG_SUCCESS ");
                            SettingsViewModel.GetSaveConfigurationStatus(true);
                            break;
                        case EventMap.CALLBACK_CONFIG_FAILED:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_CONFIG_FAILED +
                                                 " - Recieved CALLBACK_CONFIG_FAILED ");
                            SettingsViewModel.GetSaveConfigurationStatus(false);
                            break;
                        // The dongle popup is opened through ShowRemoveDeviceMessage; the matching
                        // close event below removes it with CloseRemoveDevicePopup.
                        case EventMap.CALLBACK_SHOW_MOMO_UPDATE_POPUP:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_SHOW_MOMO_UPDATE_POPUP +
                                                 " - Recieved CALLBACK_SHOW_MOMO_UPDATE_POPUP ");
                            UpdateViewModel.ShowRemoveDeviceMessage(Resources.BTDDongleAlertMsg);
                            break;
                        case EventMap.CALLBACK_CLOSE_MOMO_UPDATE_POPUP:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_CLOSE_MOMO_UPDATE_POPUP +
                                                 " - Recieved CALLBACK_CLOSE_MOMO_UPDATE_POPUP ");
                            CloseRemoveDevicePopup();
                            break;
                        // An update was cancelled because the device is in a call. Any earlier
                        // remove-device popup is closed before a new message is shown.
                        case EventMap.CALLBACK_DEVICE_IN_CALL:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_DEVICE_IN_CALL +
                                                 " - Recieved CALLBACK_DEVICE_IN_CALL ");
                            CloseRemoveDevicePopup();
                            // SelectedDeviceId is set before the message window opens, so the
                            // window can use it; without a current device the previous value is
                            // kept.
                            if (UpdatesViewModel.currentDevice != null)
                            {
                                RemoveDeviceWindow.SelectedDeviceId = UpdatesViewModel.currentDevice.DeviceId;
                            }
                            UpdateViewModel.ShowRemoveDeviceMessage(Resources.UpdateCancelForDeviceInCall);
                            // Controls disabled for the update are re-enabled after the message is
                            // shown.
                            UpdateViewModel.EnableAllControls();
                            break;
                        // Configuration was cancelled because the device is busy. Controls, the
                        // save button and save/restore are re-enabled in every case.
                        case EventMap.CALLBACK_DEVICE_IN_CALL_CONFIG:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_DEVICE_IN_CALL_CONFIG +
                                                 " - Recieved CALLBACK_DEVICE_IN_CALL_CONFIG ");
                            CloseRemoveDevicePopup();
                            SettingsViewModel.EnableOtherControlDuringConfiguration(true);
                            SettingsViewModel.IsSaveButtonEnabled = true;
                            // value1 0 means a call and 1 means music; any other value shows no
                            // message but still re-enables the controls.
                            if ((int)value1 == 0)
                            {
                                UpdateViewModel.ShowRemoveDeviceMessage(Resources.ConfigCancelForDeviceInCall);
                            }
                            else if ((int)value1 == 1)
                            {
                                UpdateViewModel.ShowRemoveDeviceMessage(Resources.ConfigCancelForDeviceInMusic);
                            }
                            SettingsViewModel.UpdateSaveRestoreButton(true);
                            break;
                        // Redial requests are handled entirely by GetSoftphoneNameForRedial.
                        case EventMap.CALLBACK_CC_REDIAL:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_CC_REDIAL +
                                                 " - Recieved CALLBACK_CC_REDIAL ");
                            GetSoftphoneNameForRedial();
                            break;
                        // value1 is passed on unchanged as the new call-control icon state.
                        case EventMap.CALLBACK_CC_STATE_CHANGE:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_CC_STATE_CHANGE +
                                                 " - Recieved CALLBACK_CC_STATE_CHANGE ");
                            ChangeIconState(value1);
                            break;
                        // The redial failure message is looked up by key in the culture from
                        // GetLanguageCode rather than through the Resources property, so it
                        // follows the language chosen in the options menu. An unknown culture name
                        // makes the CultureInfo constructor throw, which the outer catch logs.
                        case EventMap.CALLBACK_CC_REDIAL_FAILED:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_CC_REDIAL_FAILED +
                                                 " - Recieved CALLBACK_CC_REDIAL_FAILED ");
                            var message = Resources.ResourceManager.GetString("NoRedialHistory_Message", new
                                CultureInfo(OptionsMenuViewModel.GetLanguageCode()));
                            UpdateViewModel.ShowRemoveDeviceMessage(message);
                            break;
                        // Firmware activation follows the progress pattern: value2 goes to the
                        // update window.
                        case EventMap.FWUEVT_OTAUPDATE_ACTIVATION:
                            CommonService.LogMsg("Event " + DateTime.Now + " : " + "Activating Firmware " + " Event " + msg + "  value1 " + value1 + " value2 " + value2);
                            UpdateViewModel.ShowUpdateWindow(Resources.ActivatingFirmware_HSUP, value2);
                            break;
                        // Both values are narrowed to int and passed to the settings view model.
                        case EventMap.CALLBACK_SIDETONE_MUTESTATUS_TOGGLED:
                            CommonService.LogMsg("Event " + DateTime.Now + "" + " : CALLBACK_SIDETONE_MUTESTATUS_TOGGLED" + " Event " + msg + "  value1 " + value1 + " value2 " + value2);
                            SettingsViewModel.SidetoneMuteStatusToggled((int)value1,(int) value2);
                            break;
                        // The OTA battery-low, device-busy and voice-prompt failure events below
                        // each open a recovery message window for their own RecoveryDevice value.
                        case EventMap.FWUEVT_OTAU_BATTERY_LOW:
                            CommonService.LogMsg("Event " + DateTime.Now + "" + " : FWUEVT_OTAU_BATTERY_LOW" + " Event " + msg + "  value1 " + value1 + " value2 " + value2);
                            ShowDeviceRecoveryMessageWindow(true, (int)RecoveryDevice.OTAUBatteryLow);
                            break;
                        case EventMap.CALLBACK_DEVICEBUSY_POPUP:
                            CommonService.LogMsg("Event " + DateTime.Now + "" + " : CALLBACK_DEVICEBUSY_POPUP" + " Event " + msg + "  value1 " + value1 + " value2 " + value2);
                            ShowDeviceRecoveryMessageWindow(true, (int)RecoveryDevice.DeviceBusyFailureForConfig);
                            // After a busy-device failure during configuration the save button is
                            // enabled again so the user can retry.
                            SettingsViewModel.IsSaveButtonEnabled = true;
                            break;
                        case EventMap.CALLBACK_SP30VPUPDATE_FAILURE:
                            CommonService.LogMsg("Event " + DateTime.Now + "" + " : CALLBACK_SP30VPUPDATE_FAILURE" + " Event " + msg + "  value1 " + value1 + " value2 " + value2);
                            ShowDeviceRecoveryMessageWindow(true, (int)RecoveryDevice.Sp30VoicePromptLanguageUpdateFailed);
                            break;
                        case EventMap.CALLBACK_DEVICEBUSYFORUPDATE_POPUP:
                            CommonService.LogMsg("Event " + DateTime.Now + "" + " : CALLBACK_DEVICEBUSYFORUPDATE_POPUP" + " Event " + msg + "  value1 " + value1 + " value2 " + value2);
                            ShowDeviceRecoveryMessageWindow(true, (int)RecoveryDevice.DeviceBusyFailureForUpgrade);
                            break;
                        case EventMap.CALLBACK_VPNOTAVAILABLE_POPUP:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_VPNOTAVAILABLE_POPUP +
                                                 " - Recieved CALLBACK_VPNOTAVAILABLE_POPUP ");
                            OptionsMenuViewModel.HandleCheckforUpdates(Resources.VoicePromptNotAvailable);
                            break;
                        // value1 1 calls VoicePromptLanguageChangeCallback and 0 calls
                        // UpdateSettingsForVPLangUpdate; any other value is ignored.
                        case EventMap.CALLBACK_Voice_Prompt_Activation:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_Voice_Prompt_Activation +
                                                 " - Recieved CALLBACK_Voice_Prompt_Activation ");
                            if ((int)value1 == 1)
                            {
                                SettingsViewModel.VoicePromptLanguageChangeCallback();
                            }
                            else if ((int)value1 == 0)
                            {
                                SettingsViewModel.UpdateSettingsForVPLangUpdate();
                            }
                            break;
                        // Only value1 equal to 0 toggles the device lock in the pairing list;
                        // other values are logged and ignored.
                        case EventMap.CALLBACK_LOCK_TOGGLED:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_LOCK_TOGGLED +
                                                 " - Recieved CALLBACK_VPNOTAVAILABLE_POPUP ");
                            if ((int)value1 == 0)
                            {
                                SettingsViewModel.PairingListDeviceLockToggle();
                            }
                            break;
                        // HomeViewModel.IsTryAgainButton is set true on every failure.
                        case EventMap.CALLBACK_INIATILIZATION_FAILED:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_INIATILIZATION_FAILED +
                                                 " - Recieved CALLBACK_INIATILIZATION_FAILED ");
                            // The first failure only shows the Try Again button on the home page.
                            // Every later failure also opens the notification window in its
                            // failure mode. initializationFailureCount is reset to 0 only when the service restarts
                            // successfully.
                            if (initializationFailureCount == 0)
                            {
                                // On the first failure the home page is rebuilt with the current
                                // devices so the Try Again button appears.
                                HomeViewModel.IsTryAgainButton = true;
                                HomeViewModel.SetHomePage(connectedDevices);
                                // This branch is the only place in this method that increments the
                                // counter, so here it goes from 0 to 1 and later failures leave it
                                // at 1.
                                initializationFailureCount += 1;
                            }
                            else
                            {
                                HomeViewModel.IsTryAgainButton = true;
                                // initializationFailureCount > 0 always holds in this branch, so only the window check
                                // matters.
                                if (hSUNotificationWindow == null && initializationFailureCount > 0)
                                {
                                    Dispatcher.CurrentDispatcher.BeginInvoke(
                                DispatcherPriority.Send, new Action(() =>
                                {
                                    // Unlike CALLBACK_SHOW_HSU_NOTIFICATION, the dimming is inside
                                    // the queued action, so it happens only when a window is
                                    // actually created.
                                    CommonService.SetMainWindowGrayOpacity();
                                    // The true argument selects the window's failure mode.
                                    hSUNotificationWindow = new HSUNotificationWindow(true);
                                    hSUNotificationWindow.Closing += hSUNotificationWindow_Closing;
                                    CommonService.PopUpWindow(hSUNotificationWindow);
                                }));
                                }
                            }
                            break;
                        // After a successful restart the Try Again button is hidden and the
                        // counter cleared, so the next failure goes through the first-failure
                        // branch again.
                        case EventMap.CALLBACK_UI_RESTART_SERVICE_SUCCESS:
                            CommonService.LogMsg("Event " + EventMap.CALLBACK_UI_RESTART_SERVICE_SUCCESS +
                                                 " - Recieved CALLBACK_UI_RESTART_SERVICE_SUCCESS ");
                            HomeViewModel.IsTryAgainButton = false;
                            initializationFailureCount = 0;
                            break;
                        // Unhandled codes are dropped without logging.
                        default:
                            break;
                    }
                });
            }
            catch (Exception ex)
            {
                // The message and stack trace are logged together; the exception is not rethrown,
                // so CallbackUI always returns normally to the agent.
                CommonService.LogError("CallBackUI : " + ex.Message + ex.StackTrace);
            }
        }



    }
}
