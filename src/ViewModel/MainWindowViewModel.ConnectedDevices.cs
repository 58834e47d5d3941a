/*
 * Tracks which headset devices are connected and reacts when that set changes.
 * CheckConnectedDevices pulls a JSON device list from the agent through GetConnectedDevices, keeps
 * the old list in previouslyConnectedDevices and hands both lists to DecideBalloonPopUp, which
 * announces additions and removals through the connected and disconnected popup methods. A
 * disconnect also closes dialogs tied to that device and removes it from the update queues held in
 * UpdatesViewModel, shifting the stored DeviceIndex values to match. After a refresh that does not
 * fail, the home, details, updates and settings view models are given the same list.
 * HandleAgentException maps agent event codes to tray balloon messages.
 */
using HeadSetupProUI.Constants;
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;
using HeadSetupProUI.PopupWindows;
using HeadSetupProUI.Properties;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Forms;

namespace HeadSetupProUI.ViewModel
{
    public partial class MainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Shows a tray balloon for an agent event code passed as a pointer-sized value, then
        /// blocks the calling thread for a fixed time. Codes that match no case do nothing.
        /// </summary>
        public void HandleAgentException(IntPtr value1)
        {
            // The pointer value is read as an int and treated as an EventMap member, so the agent
            // must send the enum's numeric value.
            AgentException.EventMap agentEventType = (AgentException.EventMap)(int)value1;
            switch (agentEventType)
            {
                case AgentException.EventMap.ExceptionOne:
                    ni.BalloonTipText = Properties.Resources.One;
                    // On Windows 10 the overload with explicit title, text and icon is used.
                    // Elsewhere the one-argument overload relies on the BalloonTipText set just
                    // above and the tip's existing title and icon. The first argument is the
                    // timeout.
                    if (CommonService.IsWindows10())
                        ni.ShowBalloonTip(1, ni.BalloonTipTitle, ni.BalloonTipText, ToolTipIcon.Info);
                    else ni.ShowBalloonTip(1);
                    // This case holds the calling thread for 10 seconds; the other three cases
                    // hold it for 5 seconds each.
                    Thread.Sleep(10000);
                    break;
                case AgentException.EventMap.ExceptionTwo:
                    ni.BalloonTipText = Properties.Resources.Two;
                    if (CommonService.IsWindows10())
                        ni.ShowBalloonTip(1, ni.BalloonTipTitle, ni.BalloonTipText, ToolTipIcon.Info);
                    else ni.ShowBalloonTip(1);
                    System.Threading.Thread.Sleep(5000);
                    break;
                case AgentException.EventMap.ExceptionThree:
                    ni.BalloonTipText = Properties.Resources.Three;
                    if (CommonService.IsWindows10())
                        ni.ShowBalloonTip(1, ni.BalloonTipTitle, ni.BalloonTipText, ToolTipIcon.Info);
                    else ni.ShowBalloonTip(1);
                    System.Threading.Thread.Sleep(5000);
                    break;
                case AgentException.EventMap.ExceptionFour:
                    ni.BalloonTipText = Properties.Resources.Four;
                    if (CommonService.IsWindows10())
                        ni.ShowBalloonTip(1, ni.BalloonTipTitle, ni.BalloonTipText, ToolTipIcon.Info);
                    else ni.ShowBalloonTip(1);
                    System.Threading.Thread.Sleep(5000);
                    break;
            }
        }

        /// <summary>
        /// Re-reads the device list from the agent and brings every page in line with it. The
        /// return value is IntPtr.Zero on every path, including after a logged exception. If an
        /// exception is thrown partway, the pages that were not yet updated keep their old state.
        /// </summary>
        public IntPtr CheckConnectedDevices()
        {
            List<DeviceInfo> devices = null;
            try
            {
                CommonService.LogMsg("CheckConnectedDevices");
                devices = GetConnectedDevices();
                MainWindow mw = (MainWindow)ViewModelBase.MainWindow;
                // The settings tab is disabled on each refresh, whatever devices are found.
                mw.EnableSettingsTab(false);
                // When a UI refresh is pending, the agent's newer version and release notes are
                // fetched before the device state is applied.
                if (IsRefreshUIcalled)
                {
                    CommonService.GetAgentNewVersion();
                    CommonService.GetAgentReleaseNotes();
                }
                // A null list, which GetConnectedDevices returns when the agent sent nothing or
                // the call failed, is handled the same as an empty JSON array.
                if (devices == null ||
                   (devices != null && devices.Count <= 0))
                {
                    if (connectedDevices != null && connectedDevices.Count > 0)
                    {
                        // Every device from the previous refresh gets a disconnect balloon, which
                        // also closes its popups and drops it from the update queues.
                        foreach (DeviceInfo device in connectedDevices)
                        {
                            DisplayDisconnectedDevicesBallonPopup(device);
                        }
                        if (connectedDevices != null)
                            CommonService.CloseReleaseNoteWindow(connectedDevices.FirstOrDefault().deviceName);
                        // Clearing the field to null makes the next non-empty refresh count as a
                        // first connection, so DecideBalloonPopUp announces every device then.
                        connectedDevices = null;
                        if (UpdatesViewModel.IsCloudUpdateStarted ||
                            UpdatesViewModel.IsLocalUpdateStarted)
                        {
                            // The updates page is reset only when an update was started, no
                            // progress event has arrived yet, and the current update device is
                            // absent or not on adapter 1.
                            if (UpdatesViewModel.currentDevice == null ||
                            (UpdatesViewModel.currentDevice != null &&
                            UpdatesViewModel.currentDevice.IfwAdapter != 1))
                            {
                                if (!UpdatesViewModel.IsProgressBarEventRecieved)
                                {
                                    ViewModelBase.UpdateViewModel.SetUpdatesPage();
                                }
                            }
                        }
                    }
                    // With no devices both busy light controls are hidden, and the four pages
                    // receive the null list.
                    ChangeBusyLightVisibility(false);
                    ChangeAdvancedBusyLightVisibility(false);
                    ViewModelBase.HomeViewModel.SetHomePage(connectedDevices);
                    ViewModelBase.DetailsViewModel.SetDetailsPage(connectedDevices);
                    ViewModelBase.UpdateViewModel.UpdateDeviceList(connectedDevices);
                    ViewModelBase.SettingsViewModel.UpdateSettingsPage(connectedDevices);
                    // When no forced agent update is pending, the postpone window is closed, the
                    // main window returns to normal opacity and the device dialogs named below are
                    // closed by title.
                    if (UpdatesViewModel.agentForceUpdate == null)
                    {
                        ViewModelBase.UpdateViewModel.ClosePostPoneWindow();
                        CommonService.SetMainWindowNormalOpacity();
                        WindowCollection windowCollection = System.Windows.Application.Current.Windows;
                        foreach (Window oWindow in windowCollection)
                        {
                            if (oWindow.Title.Equals("AlertWindow") || oWindow.Title.Equals("PostponeUpdateWindow") ||
                                oWindow.Title.Equals("BackgroundWindow") || oWindow.Title.Equals("RemoveDeviceWindow") ||
                                oWindow.Title.Equals("ConnectDeviceWindow") || oWindow.Title.Equals("ConfigurationStatusWindow"))
                            {
                                oWindow.Close();
                            }
                            // If one of these windows is still open, or hSUNotificationWindow is
                            // set, the main window is grayed again. Because this check runs after
                            // SetMainWindowNormalOpacity, the main window stays gray whenever any
                            // such window remains.
                            if (oWindow.Title.Equals("AboutWindow") || oWindow.Title.Equals("CheckforUpdates") ||
                                oWindow.Title.Equals("CheckUpdateStatusWindow") || oWindow.Title.Equals("DeviceUpdateStatusWindow") ||
                                oWindow.Title.Equals("CheckforUpdatesFailed") || oWindow.Title.Equals("DeviceUpdateFailedWindow") ||
                                hSUNotificationWindow != null || oWindow.Title.Equals("ManagePairedDeviceWindow"))
                            {
                                CommonService.SetMainWindowGrayOpacity();
                            }
                        }
                    }
                    return IntPtr.Zero;
                }
                // After these four lines previouslyConnectedDevices holds the list from the last
                // refresh (null after a first or empty refresh) and connectedDevices holds the new
                // list. DecideBalloonPopUp needs both to find what changed.
                previouslyConnectedDevices = new List<DeviceInfo>();
                previouslyConnectedDevices = connectedDevices;
                connectedDevices = new List<DeviceInfo>();
                connectedDevices = devices;
                // A language change reloads the list without announcing devices. The flag is
                // cleared here, so only one refresh is silenced.
                if (!IsLanguageChangeClicked)
                    DecideBalloonPopUp(connectedDevices, previouslyConnectedDevices);
                else
                    IsLanguageChangeClicked = false;
                // The busy light control is hidden when no USB device reports ifwAdapter 5; the
                // next check does the same for the advanced control and ifwAdapter 7. Neither
                // check shows a control.
                if (connectedDevices.Where(x => x.ifwAdapter == 5 && x.iIsUsb).Count() <= 0)
                    ChangeBusyLightVisibility(false);
                if (connectedDevices.Where(x => x.ifwAdapter == 7 && x.iIsUsb).Count() <= 0)
                    ChangeAdvancedBusyLightVisibility(false);
                ViewModelBase.HomeViewModel.SetHomePage(connectedDevices);
                ViewModelBase.DetailsViewModel.SetDetailsPage(connectedDevices);
                ViewModelBase.UpdateViewModel.UpdateDeviceList(connectedDevices);
                ViewModelBase.SettingsViewModel.UpdateSettingsPage(connectedDevices);
            }
            catch (Exception ex)
            {
                CommonService.LogError("CheckConnectedDevices : " + ex.Message + ex.StackTrace);
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Caches the agent's softphone settings in connectedSoftPhoneSettings. If the call throws,
        /// the error is logged and the previous value stays.
        /// </summary>
        public void CheckConnectedSoftphones()
        {
            try
            {
                connectedSoftPhoneSettings = GetConnectedSoftPhones();
            }
            catch (Exception ex)
            {
                CommonService.LogError("CheckConnectedSoftphones : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Compares two device lists and announces the difference. It decides by list sizes only:
        /// equal counts announce nothing, even if one device was swapped for another.
        /// </summary>
        void DecideBalloonPopUp(List<DeviceInfo> connectedDevices, List<DeviceInfo> previouslyConnectedDevices)
        {
            try
            {
                // On a first connection every device in the new list is announced.
                if (previouslyConnectedDevices == null)
                {
                    foreach (DeviceInfo device in connectedDevices)
                    {
                        CommonService.LogMsg("DecideBalloonPopUp - " + device.deviceName + " " + Resources.DeviceConnectedMessage);
                        DisplayConnectedDevicesBallonPopup(device);
                    }
                    return;
                }
                // Connected devices are matched by devicePath, so each device that appears in this
                // refresh is announced, wherever it is in the list.
                if (previouslyConnectedDevices.Count < connectedDevices.Count)
                {
                    foreach (DeviceInfo device in connectedDevices.Where(x => !previouslyConnectedDevices.Any(y => y.devicePath == x.devicePath)))
                    {
                        CommonService.LogMsg("DecideBalloonPopUp - " + device.deviceName + " " + Resources.DeviceConnectedMessage);
                        DisplayConnectedDevicesBallonPopup(device);
                    }
                    return;
                }

                // Disconnected devices are matched by devicePath. Example: previous paths A, B and
                // C and current paths A and C leave only B, which gets a disconnect balloon.
                if (previouslyConnectedDevices.Count > connectedDevices.Count)
                {
                    var devices = previouslyConnectedDevices.Where(x => !connectedDevices.Any(y => (y.devicePath == x.devicePath))).ToList();
                    foreach (DeviceInfo device in devices)
                    {
                        CommonService.LogMsg("DecideBalloonPopUp - " + device.deviceName + " " + Resources.DeviceDisconnectedMessage);
                        DisplayDisconnectedDevicesBallonPopup(device);
                        // If the details page shows the removed device, matched by product name
                        // against deviceName, it is rebuilt from the shorter list.
                        if (ViewModelBase.DetailsViewModel.DeviceDetails.ProductName != null &&
                            ViewModelBase.DetailsViewModel.DeviceDetails.ProductName == device.deviceName)
                        {
                            ViewModelBase.DetailsViewModel.SetDetailsPage(connectedDevices);
                        }
                    }
                    return;
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("DecideBalloonPopUp : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Announces the unplugged device, closes popups tied to it and keeps the update queues
        /// consistent with the shorter device list.
        /// </summary>
        public void DisplayDisconnectedDevicesBallonPopup(DeviceInfo device)
        {
            try
            {
                // Every disconnect gets a balloon and a popup cleanup before any update
                // bookkeeping, including the early return below.
                DisplayBallonPopup(device.deviceName + " " + Resources.DeviceDisconnectedMessage);
                CloseExistingPopupWindows(device);
                var currentDevice = UpdatesViewModel.currentDevice;
                if (currentDevice != null)
                {
                    // A device is treated as the current update device when DeviceId matches or
                    // both have the same non-blank DeviceAddress. The queue entries below use the
                    // same rule.
                    if (currentDevice.DeviceId == device.deviceId ||
                        (!string.IsNullOrWhiteSpace(currentDevice.DeviceAddress) &&
                         currentDevice.DeviceAddress == device.deviceAddress))
                    {
                        // The disconnected device is the one picked for update and no progress
                        // event has arrived. Unless it is a paired device on adapter 1, 2 or 5,
                        // the updates page is reset and the queues are left untouched.
                        if (!UpdatesViewModel.IsProgressBarEventRecieved)
                        {
                            if ((currentDevice.IfwAdapter == 1 || currentDevice.IfwAdapter == 5 ||
                               currentDevice.IfwAdapter == 2) &&
                               (currentDevice.DevicePath.Contains("Paired@") || currentDevice.DevicePath.Contains("MasterHSPaired@")))
                            { }
                            else
                            {
                                CommonService.LogMsg("Device selected for update disconnected before starting update");
                                ViewModelBase.UpdateViewModel.SetUpdatesPage();
                                return;
                            }
                        }
                    }
                    // Queue bookkeeping runs only when some other device was removed. When the
                    // current update device itself disconnects, none of the lists change.
                    if (!(currentDevice.DeviceId == device.deviceId) &&
                        !(!string.IsNullOrWhiteSpace(currentDevice.DeviceAddress) &&
                          currentDevice.DeviceAddress == device.deviceAddress))
                    {
                        // deviceIndex is the removed device's position in updateDevicesList and
                        // serves as the threshold for shifting every stored DeviceIndex below.
                        int deviceIndex = UpdatesViewModel.updateDevicesList.FindIndex(x => x.DeviceId == device.deviceId ||
                        (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == device.deviceAddress));
                        // FindIndex returns -1 when the device is not in updateDevicesList; no
                        // position is freed then, so no index is shifted.
                        if (deviceIndex >= 0 && deviceIndex <= currentDevice.DeviceIndex)
                        {
                            // No shift happens when the current device is paired on adapter 1 or 5
                            // and the removed device is an unpaired device on adapter 1 or 5.
                            if ((currentDevice.IfwAdapter == 1 || currentDevice.IfwAdapter == 5) &&
                            (currentDevice.DevicePath.Contains("Paired@") || currentDevice.DevicePath.Contains("MasterHSPaired@")) &&
                            (device.ifwAdapter == 1 || device.ifwAdapter == 5) &&
                            (!device.devicePath.Contains("Paired@") && !device.devicePath.Contains("MasterHSPaired@"))) { }
                            else
                            {
                                // The current device moves up one slot. During a cloud update it
                                // never drops below 1, during a local update never below 0.
                                // Example: cloud update, current DeviceIndex 3, removed device at
                                // position 1, giving DeviceIndex 2.
                                if (UpdatesViewModel.IsCloudUpdateStarted &&
                                    UpdatesViewModel.currentDevice.DeviceIndex > 1)
                                {
                                    UpdatesViewModel.currentDevice.DeviceIndex -= 1;
                                }
                                else if (UpdatesViewModel.IsLocalUpdateStarted &&
                                    UpdatesViewModel.currentDevice.DeviceIndex > 0)
                                {
                                    UpdatesViewModel.currentDevice.DeviceIndex -= 1;
                                }
                            }
                        }
                        // These lines read the UpdatesViewModel lists, so the RemoveAll and
                        // DeviceIndex edits below change those lists themselves.
                        var localUpdateDevices = UpdatesViewModel.localUpdateDevicesList;
                        var cloudUpdateDevices = UpdatesViewModel.cloudUpdateDevicesList;
                        if (localUpdateDevices != null && localUpdateDevices.Count > 0)
                        {
                            // The same exemption guards each of the four lists. When both the
                            // current and the removed device are on adapter 1 or 5 and the removed
                            // path has no USB paired marker, the list is left as is.
                            if (((currentDevice.IfwAdapter == 1 || currentDevice.IfwAdapter == 5) &&
                                (device.ifwAdapter == 1 || device.ifwAdapter == 5)) &&
                                !device.devicePath.Contains("USBPaired@") && !device.devicePath.Contains("Paired@USBPaired@")) { }
                            else
                            {
                                // Entries for the removed device go first. Remaining entries at or
                                // after deviceIndex then move down one. Example: deviceIndex 2
                                // with remaining DeviceIndex values 1 and 3 gives 1 and 2.
                                localUpdateDevices.RemoveAll(x => x.DeviceId == device.deviceId ||
                                (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == device.deviceAddress));
                                foreach (UpdateInfo updateDevice in localUpdateDevices)
                                {
                                    if (deviceIndex >= 0 && deviceIndex <= updateDevice.DeviceIndex)
                                        updateDevice.DeviceIndex -= 1;

                                }
                            }
                        }
                        // The cloud queue is cleaned and re-indexed exactly like the local queue.
                        if (cloudUpdateDevices != null && cloudUpdateDevices.Count > 0)
                        {
                            if (((currentDevice.IfwAdapter == 1 || currentDevice.IfwAdapter == 5) &&
                                (device.ifwAdapter == 1 || device.ifwAdapter == 5)) &&
                                !device.devicePath.Contains("USBPaired@") && !device.devicePath.Contains("Paired@USBPaired@")) { }
                            else
                            {
                                cloudUpdateDevices.RemoveAll(x => x.DeviceId == device.deviceId ||
                                (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == device.deviceAddress));
                                foreach (UpdateInfo updateDevice in cloudUpdateDevices)
                                {
                                    if (deviceIndex >= 0 && deviceIndex <= updateDevice.DeviceIndex)
                                        updateDevice.DeviceIndex -= 1;

                                }
                            }
                        }
                        // The success and failure result lists are kept in step with the same
                        // removal and shift, so their indices match the queues.
                        var successUpdate = UpdatesViewModel.successfullUpdateDevicesList;
                        var failureUpdate = UpdatesViewModel.failureUpdateDevicesList;
                        if (successUpdate != null && successUpdate.Count > 0)
                        {
                            if (((currentDevice.IfwAdapter == 1 || currentDevice.IfwAdapter == 5) &&
                                (device.ifwAdapter == 1 || device.ifwAdapter == 5)) &&
                                !device.devicePath.Contains("USBPaired@") && !device.devicePath.Contains("Paired@USBPaired@")) { }
                            else
                            {
                                successUpdate.RemoveAll(x => x.DeviceId == device.deviceId ||
                                (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == device.deviceAddress));
                                foreach (UpdateInfo updateDevice in successUpdate)
                                {
                                    if (deviceIndex >= 0 && deviceIndex <= updateDevice.DeviceIndex)
                                        updateDevice.DeviceIndex -= 1;

                                }
                            }
                        }
                        if (failureUpdate != null && failureUpdate.Count > 0)
                        {
                            // This guard checks only the USBPaired@ marker, where the three lists
                            // above also check Paired@USBPaired@.
                            if (((currentDevice.IfwAdapter == 1 || currentDevice.IfwAdapter == 5) &&
                                (device.ifwAdapter == 1 || device.ifwAdapter == 5)) &&
                                !device.devicePath.Contains("USBPaired@")) { }
                            else
                            {
                                failureUpdate.RemoveAll(x => x.DeviceId == device.deviceId ||
                                (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == device.deviceAddress));
                                foreach (UpdateInfo updateDevice in failureUpdate)
                                {
                                    if (deviceIndex >= 0 && deviceIndex <= updateDevice.DeviceIndex)
                                        updateDevice.DeviceIndex -= 1;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("DisplayDisconnectedDevicesBallonPopup : " + ex.Message + ex.StackTrace);
            }

        }
        /// <summary>
        /// Announces a device that has just appeared, with special handling for the device chosen
        /// for update.
        /// </summary>
        public void DisplayConnectedDevicesBallonPopup(DeviceInfo device)
        {
            try
            {
                var currentDevice = UpdatesViewModel.currentDevice;

                if (currentDevice != null)
                {
                    if (currentDevice.DeviceId == device.deviceId ||
                        (!string.IsNullOrWhiteSpace(currentDevice.DeviceAddress) &&
                            currentDevice.DeviceAddress == device.deviceAddress))
                    {
                        // When the device being updated reconnects, the stored update target takes
                        // the adapter value reported now. The balloon is still shown afterwards.
                        UpdatesViewModel.currentDevice.IfwAdapter = device.ifwAdapter;
                    }
                    else if (!(currentDevice.DeviceId == device.deviceId) ||
                            !string.IsNullOrWhiteSpace(currentDevice.DeviceAddress) &&
                            currentDevice.DeviceAddress == device.deviceAddress)
                    {
                        if (UpdatesViewModel.successfullUpdateDevicesList != null &&
                          (UpdatesViewModel.successfullUpdateDevicesList.Select(x => x.DeviceId == device.deviceId))
                              .FirstOrDefault())
                        {
                            // Returning here suppresses the connected balloon for this device.
                            return;
                        }
                    }
                }
                DisplayBallonPopup(device.deviceName + " " + Resources.DeviceConnectedMessage);
            }
            catch (Exception ex)
            {
                CommonService.LogError("DisplayDisconnectedDevicesBallonPopup : " + ex.Message + ex.StackTrace);
            }

        }

        /// <summary>
        /// Closes dialogs that refer to a device which has just disconnected, so that no dialog is
        /// left acting on a missing device. Windows are found by Title; if two share a title, the
        /// last one listed is used.
        /// </summary>
        public void CloseExistingPopupWindows(DeviceInfo disconnectedDevice)
        {
            try
            {
                WindowCollection windowCollection = System.Windows.Application.Current.Windows;

                AlertWindow alertWindow = null;
                ConnectDeviceWindow connectDeviceWindow = null;
                DeviceUpdateFailedWindow deviceUpdateFailedWindow = null;
                RemoveDeviceWindow removeDeviceWindow = null;

                foreach (Window oWindow in windowCollection)
                {
                    switch (oWindow.Title)
                    {
                        case "AlertWindow":
                            alertWindow = (AlertWindow)oWindow;
                            break;
                        case "ConnectDeviceWindow":
                            connectDeviceWindow = (ConnectDeviceWindow)oWindow;
                            break;
                        case "DeviceUpdateFailedWindow":
                            deviceUpdateFailedWindow = (DeviceUpdateFailedWindow)oWindow;
                            break;
                        case "RemoveDeviceWindow":
                            removeDeviceWindow = (RemoveDeviceWindow)oWindow;
                            break;
                    }
                }

                // The alert window closes when its selected-for-update list becomes empty after
                // the device is removed. It also closes when its selected name contains the device
                // name, which is a substring match.
                if (alertWindow != null)
                {
                    if (AlertWindow.devicesSelectedForUpdate != null &&
                        AlertWindow.devicesSelectedForUpdate.Count > 0)
                    {
                        AlertWindow.devicesSelectedForUpdate.RemoveAll(x => x.DeviceId == disconnectedDevice.deviceId);
                        if (AlertWindow.devicesSelectedForUpdate.Count <= 0)
                        {
                            // The list is set to null, not left empty, once no device remains
                            // selected.
                            AlertWindow.devicesSelectedForUpdate = null;
                            CommonService.SetMainWindowNormalOpacity();
                            alertWindow.Close();
                        }
                    }
                    if (AlertWindow.SelectedDeviceName.Contains(disconnectedDevice.deviceName))
                    {
                        AlertWindow.SelectedDeviceName = string.Empty;
                        CommonService.SetMainWindowNormalOpacity();
                        alertWindow.Close();
                    }
                }

                // The connect dialog closes only when both the stored name and the stored id
                // contain the disconnected device's values.
                if (connectDeviceWindow != null
                    && ConnectDeviceWindow.SelectedDeviceName.Contains(disconnectedDevice.deviceName)
                    && ConnectDeviceWindow.SelectedDeviceId.Contains(disconnectedDevice.deviceId))
                {
                    ConnectDeviceWindow.SelectedDeviceName = string.Empty;
                    ConnectDeviceWindow.SelectedDeviceId = string.Empty;
                    CommonService.SetMainWindowNormalOpacity();
                    connectDeviceWindow.Close();

                    // For device names that contain this literal, closing the dialog also cancels
                    // the update flow: the cancel flag is set, IChangeState is called and the
                    // progress bar's OK button is enabled.
                    if (disconnectedDevice.deviceName.Contains("BTD 800"))
                    {
                        UpdatesViewModel.isCancelClicked = true;
                        IChangeState();
                        ViewModelBase.UpdateViewModel.EnableOkButtonForProgressBar();
                    }
                }

                // The failure dialog closes only when the disconnected device is the current
                // update device. Devices on adapter 1 or 5 are also removed from the update device
                // list before the updates page is reset.
                if (deviceUpdateFailedWindow != null && UpdatesViewModel.currentDevice.DeviceId == disconnectedDevice.deviceId )
                {
                    if (disconnectedDevice.ifwAdapter == 1 || disconnectedDevice.ifwAdapter==5)
                    {
                        ViewModelBase.UpdateViewModel.RemoveDectHeadSetFromDeviceList(disconnectedDevice);
                    }
                    CommonService.SetMainWindowNormalOpacity();
                    deviceUpdateFailedWindow.Close();
                    ViewModelBase.UpdateViewModel.SetUpdatesPage();
                }
                // Unlike the checks above, the remove dialog needs an exact id match.
                if (removeDeviceWindow != null && RemoveDeviceWindow.SelectedDeviceId == disconnectedDevice.deviceId)
                {
                    removeDeviceWindow.Close();
                    RemoveDeviceWindow.SelectedDeviceId = string.Empty;
                    CommonService.SetMainWindowNormalOpacity();
                }
                // The release note window for the device name is closed every time, unless an
                // earlier step threw.
                CommonService.CloseReleaseNoteWindow(disconnectedDevice.deviceName);
            }
            catch (Exception ex)
            {
                CommonService.LogError("CloseExistingPopupWindows : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Asks the agent for the connected devices as JSON and turns it into DeviceInfo objects,
        /// logging each device's fields. It returns null when the app is exiting, the agent returns
        /// a blank string or the JSON is the literal null. An empty JSON array gives an empty list.
        /// </summary>
        public List<DeviceInfo> GetConnectedDevices()
        {
            CommonService.LogMsg("GetConnectedDevices");
            List<DeviceInfo> oNewDeviceList = null;
            try
            {
                string strDevices = string.Empty;
                // During exit the agent is not called, so strDevices stays empty and null is
                // returned.
                if (!IsApplicationExit)
                {
                    CommonService.LogMsg("Calling IExposeDatatoUI");
                    strDevices = IExposeDatatoUI();
                }

                if (!string.IsNullOrWhiteSpace(strDevices))
                {
                    // Invalid JSON throws here. The catch then logs it and null is returned,
                    // because oNewDeviceList was never assigned.
                    oNewDeviceList = JsonConvert.DeserializeObject<List<DeviceInfo>>(strDevices);
                }

                if (oNewDeviceList == null)
                    return null;
                CommonService.LogMsg("Got data from IExposeDatatoUI Number of Devices: " + oNewDeviceList.Count);
                foreach (DeviceInfo device in oNewDeviceList)
                {
                    CommonService.LogMsg("DeviceInfo - DeviceName: " + device.deviceName + " DeviceId: " + device.deviceId + " Current Version: " + device.firmwareVersion +
                        " New Version: " + device.deviceNewFwVersion + " IsDefault: " + device.isDefault + " UpdateAvailable: " + device.updateAvailable + " IsUsb: " + device.iIsUsb +
                        " DevicePath: " + device.devicePath + " IfwAdapter: " + device.ifwAdapter + " ReleaseNotesPath: " + device.releaseNotesPath + " Configs : " + device.configs +
                         " DeviceAddress: " + device.deviceAddress + " ShowInCCSettings: " + device.showInCCSettings + " DualSoftphoneSupport: " + device.dualSoftphoneSupport +
                        " BaseDeviceId: " + device.baseDeviceId);
                }
            }
            catch (Exception ex)
            {
                // An exception thrown while logging the devices still returns the list parsed
                // before it.
                CommonService.LogError("GetConnectedDevices : " + ex.Message + ex.StackTrace);
            }
            return oNewDeviceList;
        }
    }
}
