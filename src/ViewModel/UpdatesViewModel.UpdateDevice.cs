/*
 * Prepares the update page's device rows and runs the update the user asks for. The two Set
 * methods fill in each row's label, image, name-column width and force-update membership.
 * UpdateDevice_Click gathers the clicked device and its partner: an adapter-1 base and its
 * "Paired@" headset, or an adapter-5 base and its "MasterHSPaired@" headset. LocalUpdateDevice and
 * CloudUpdate record the current device and its partner in shared fields, each with an index into
 * updateDevicesList, before they start a local file update, a cloud or recovery update, or an
 * elevated reinstall of the agent. The agent reinstall then blocks for up to a minute while it
 * waits on the installer.
 */
#region
using HeadSetupProUI.Model;
using HeadSetupProUI.PopupWindows;
using HeadSetupProUI.ViewModel;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
#endregion

namespace HeadSetupProUI.ViewModel
{
    public partial class UpdatesViewModel : ViewModelBase
    {
        /// <summary>
        /// Sets the updates for local upgrade.
        /// </summary>
        private List<UpdateInfo> SetUpdatesForLocalUpgrade(List<UpdateInfo> connectedDevices)
        {
            try
            {
                // A null list is returned as it came in. If an exception is thrown partway through
                // the loop, the devices already handled keep their changes and the same list is
                // still returned.
                if (connectedDevices != null)
                {
                    CommonService.LogMsg("SetUpdates For LocalUpgrade");
                    string productName;
                    string imgPath;
                    foreach (var device in connectedDevices)
                    {
                        // Every row's file label is reset to the select-firmware prompt, so a file
                        // name chosen earlier is not shown once the list is rebuilt.
                        device.UpdateFileName = Properties.Resources.SelectFirmware;
                        // Names containing any of these three substrings get a 95-wide name
                        // column; all other names get 65.
                        device.ProductNameColumnWidth = device.ProductName.Contains("HeadSetup") || device.ProductName.Contains("SP 30") || device.ProductName.Contains("SP30T") ? 95 : 65;
                        // The image name is the text before the first '(', with trailing spaces
                        // trimmed and the remaining spaces turned into underscores. For example,
                        // "SP 30 (USB)" splits to "SP 30 ", trims to "SP 30" and becomes "SP_30",
                        // so SP_30.png is looked up.
                        productName = device.ProductName.Split(new char[] { '(' }).FirstOrDefault().TrimEnd().Replace(' ', '_');
                        imgPath = pathTillNamespace + @"\Fenlanix\HeadSetup Pro\Images\UpdatesImages\" + productName + ".png";
                        // When no image exists for the product, the default device image is used.
                        device.ProductImage = File.Exists(imgPath) ? new BitmapImage(new Uri(imgPath)) : new BitmapImage(new Uri(defaultDeviceImagePath));

                        // Only in force-update mode, and only when the device id is in
                        // forceUpdates, is the row collected for the forced update.
                        if (IsForceUpdate && forceUpdates != null && forceUpdates.Contains(device.DeviceId))
                        {
                            forceUpdatesList.Add(device);
                        }
                    }                   
                    // While a local or cloud update is running, the browse button is switched off
                    // on every row so that no other file can be chosen.
                    if (IsLocalUpdateStarted || IsCloudUpdateStarted)
                    {//To restrict the user to update/modify file update again in update page while the update is in progress .
                        connectedDevices.ForEach(x => x.IsBrowseButtonEnabled = false);
                    }
                }

            }
            catch (Exception e)
            {
                CommonService.IUILogError("SetUpdatesForLocalUpgrade : " + e.Message + e.StackTrace);
            }
            return connectedDevices;
        }

        /// <summary>
        /// Sets the updates for cloud upgrade.
        /// </summary>
        private List<UpdateInfo> SetUpdatesForCloudUpgrade(List<UpdateInfo> connectedDevices)
        {
            try
            {
                if (connectedDevices != null)
                {
                    CommonService.LogMsg("SetUpdates For CloudUpgrade");
                    string productName;
                    string imgPath;
                    foreach (var device in connectedDevices)
                    {
                        device.UpdateFileName = Properties.Resources.SelectFirmware;
                        // Same width rule as the local list, but this test checks only "HeadSetup"
                        // and "SP 30".
                        device.ProductNameColumnWidth = device.ProductName.Contains("HeadSetup") || device.ProductName.Contains("SP 30") ? 95 : 65;
                        productName = device.ProductName.Split(new char[] { '(' }).FirstOrDefault().TrimEnd().Replace(' ', '_');
                        imgPath = pathTillNamespace + @"\Fenlanix\HeadSetup Pro\Images\UpdatesImages\" + productName + ".png";
                        device.ProductImage = File.Exists(imgPath) ? new BitmapImage(new Uri(imgPath)) : new BitmapImage(new Uri(defaultDeviceImagePath));

                        if (IsForceUpdate && forceUpdates != null && forceUpdates.Contains(device.DeviceId))
                        {
                            forceUpdatesList.Add(device);
                        }
                    }                 
                    // Unlike the local list, a silent update also locks the rows, and here the
                    // flag cleared is IsButtonEnabled rather than the browse button.
                    if (IsLocalUpdateStarted || IsCloudUpdateStarted || IsSilentUpdate)
                    {//To restrict the user to update/modify file update again in update page while the update is in progress .
                        connectedDevices.ForEach(x => x.IsButtonEnabled = false);
                    }
                }

            }
            catch (Exception e)
            {
                CommonService.IUILogError("SetUpdatesForCloudUpgrade : " + e.Message + e.StackTrace);
            }
            return connectedDevices;
        }

        #region Hyperlink Click

        /// <summary>
        /// Always true, so the release-notes link is always clickable.
        /// </summary>
        private bool CanHyperlinkClick(object obj)
        {
            return true;
        }

        /// <summary>
        /// The command parameter is cast to UpdateInfo. A parameter of any other type throws
        /// InvalidCastException, which is caught and logged through LogMsg.
        /// </summary>
        private void ReleaseNotes_Click(object obj)
        {
            try
            {
                UpdateInfo selectedDevice = (UpdateInfo)obj;
                CommonService commonService = new CommonService();
                commonService.ShowReleaseNotes(selectedDevice);
            }
            catch (Exception e)
            {
                CommonService.LogMsg("Updates ReleaseNotes_Click : " + e.Message + e.StackTrace);
            }
        }

        #endregion Hyperlink Click

        #region CanUpdate Button

        /// <summary>
        /// Always true, so the update button's command is never blocked here.
        /// </summary>
        private bool CanUpdate(object obj)
        {        
            return true;          
        }

        #endregion

        #region Device Recovery

        /// <summary>
        /// Gets the recovery device list for update.
        /// </summary>
        /// <returns>recovery Device List.</returns>
        public List<DeviceRecovery> GetRecoveryDeviceListForUpdate(List<DeviceInfoConfig> _productList)
        {
            DeviceRecovery recoveryDevice = null;
            string imgPath = string.Empty;
            // _recoveryDeviceList is a field created on first use and only appended to, so each
            // call adds one entry per product on top of any earlier entries.
            if (_recoveryDeviceList == null)
            {
                _recoveryDeviceList = new List<DeviceRecovery>();
            }
            foreach (var product in _productList)
            {
                recoveryDevice = new DeviceRecovery();
                // The image name uses USB_userfriendly_Name exactly as stored, while the display
                // name swaps underscores for spaces. For example, "SP_30" looks up SP_30.png and
                // shows as "SP 30".
                imgPath = pathTillNamespace + @"\Fenlanix\HeadSetup Pro\Images\UpdatesImages\" + product.USB_userfriendly_Name + ".png";
                recoveryDevice.ProductImage = File.Exists(imgPath) ? new BitmapImage(new Uri(imgPath)) : new BitmapImage(new Uri(defaultDeviceImagePath));
                recoveryDevice.ProductName = product.USB_userfriendly_Name.TrimEnd().Replace('_', ' ');
                _recoveryDeviceList.Add(recoveryDevice);
            }
            // A new list sorted by display name is returned, and the field keeps its insertion
            // order.
            return _recoveryDeviceList.OrderBy(x => x.ProductName).ToList();
        }

        /// <summary>
        /// Gets the products from device information configuration file.
        /// </summary>
        public List<DeviceInfoConfig> GetProductsFromDeviceInfoConfigFile()
        {
            List<DeviceInfoConfig> allProductValues = null;
            try
            {
                CommonService.LogMsg("Reading Products From DeviceInfoConfig File");
                string jsonContent = string.Empty;
                string deviceInfoConfigFilePath = string.Empty;
                // If the config folder or file is missing, jsonContent stays empty and
                // deserializing it yields null; that, like any exception, gives an empty list.
                string hupPath = Path.Combine(pathTillNamespace, "Fenlanix", "HeadSetup Pro", "Config");
                if (Directory.Exists(hupPath))
                {
                    deviceInfoConfigFilePath = Path.Combine(hupPath, "DeviceInfoConfig.txt");
                }
                if (File.Exists(deviceInfoConfigFilePath) && deviceInfoConfigFilePath != null)
                {
                    using (StreamReader sr = new StreamReader(deviceInfoConfigFilePath, Encoding.UTF8))
                    {
                        // Trailing whitespace and newlines are trimmed before the JSON is parsed.
                        jsonContent = sr.ReadToEnd().TrimEnd();
                    }
                }
                allProductValues = JsonConvert.DeserializeObject<List<DeviceInfoConfig>>(jsonContent);
            }
            catch (Exception e)
            {
                CommonService.LogError("GetProductsFromDeviceInfoConfigFile: " + e.Message + e.StackTrace);
            }
            // A null result is never handed to callers; they get an empty list they can iterate.
            return allProductValues ?? new List<DeviceInfoConfig>();
        }      
       
        #endregion
      
        private void recoveryDeviceWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Drops the reference once the recovery window closes.
            recoveryDeviceWindow = null;
        }


        /// <summary>
        /// Works out the set of devices a click on one row should update, then passes that set to
        /// UpdateAllDevices. Failures are logged and nothing is updated.
        /// </summary>
        public void UpdateDevice_Click(object obj)
        {
            try
            {
                // If more than one connected device is in recovery mode, a message is shown and
                // nothing is updated.
                if (UpdateDevices.ToList().Where(x => x.IsRecoveryDevice).ToList().Count > 1)
                {
                    ViewModelBase.MainWindowViewModel.ShowDeviceRecoveryMessageWindow(true, (int)MessageType.OneRecoveryDevice);
                    return;
                }
                UpdateInfo selectedDevice = (UpdateInfo)obj;
                List<UpdateInfo> lstUpdateInfo = new List<UpdateInfo>();

                // To terminate the Device Update Setting by click cancel button without removing HD 450 SP                   
                lstUpdateInfo = UpdateDevices.ToList();
                // SpDevices holds underscore names, so the product name is converted first. The
                // count that follows covers every adapter-2 row whose id is "0-0-0-0" or empty,
                // not only SP rows, and more than one such row stops the update with a
                // remove-device message.
                if (selectedDevice.IfwAdapter == 2 && SpDevices.Contains(selectedDevice.ProductName.Replace(' ', '_')))
                {
                    int spCount = lstUpdateInfo.Where(x => (x.IfwAdapter == 2 && (x.DeviceId == "0-0-0-0" || String.IsNullOrEmpty(x.DeviceId)))).Count();
                    if (spCount > 1)
                    {
                        ShowRemoveDeviceMessage(Properties.Resources.RemoveSPDeviceMessage);
                        return;
                    }
                }

                // For Galaxy Purple and Orange, only one device (that is base Device) should be managed
                // Updating Galaxy Purple and Orange at once
                if (selectedDevice.IfwAdapter == 1 && selectedDevice.DevicePath.Contains("Paired@"))
                {
                    // A paired headset row is swapped for its base. For example, the path
                    // "Paired@X" becomes "X", and the row with path "X" becomes the selection when
                    // it exists.
                    var baseDevicePath = selectedDevice.DevicePath.Replace("Paired@", "").TrimEnd();
                    var dectBase = lstUpdateInfo.FirstOrDefault(x => x.DevicePath == baseDevicePath);
                    if (dectBase != null)
                        selectedDevice = dectBase;
                }

                // For Modi headsets, only one device (that is Headset Device) should be taken for update
                if (selectedDevice.IfwAdapter == 5 && !selectedDevice.DevicePath.Contains("MasterHSPaired@") && !selectedDevice.DevicePath.Contains("USBPaired@") && !selectedDevice.DevicePath.Contains("Paired@USBPaired@"))
                {
                    // An adapter-5 base path with no pairing prefix gets "MasterHSPaired@" added
                    // in front, and the headset with that path becomes the selection when it
                    // exists.
                    var modiheadsetpath = "MasterHSPaired@" + selectedDevice.DevicePath;
                    var modiHeadset = lstUpdateInfo.FirstOrDefault(x => x.DevicePath == modiheadsetpath);
                    if (modiHeadset != null)
                        selectedDevice = modiHeadset;
                }
                // Keeps only the rows that share the selected device id; the partner rows are
                // added back below.
                lstUpdateInfo.RemoveAll(w => w.DeviceId != selectedDevice.DeviceId);
                if (selectedDevice.IfwAdapter == 1)
                {
                    // Adds the enabled DECT headset paired with the selected base: its path less
                    // "Paired@" is the base's path, as found above.
                    UpdateInfo headSetDevice = UpdateDevices.FirstOrDefault(x => x.IfwAdapter == 1 && x.IsButtonEnabled && x.DevicePath.Contains("Paired@") && x.DevicePath.Replace("Paired@", "").TrimEnd() == selectedDevice.DevicePath);
                    if (headSetDevice != null)
                    {
                        lstUpdateInfo.Add(headSetDevice);
                    }
                }

                if (selectedDevice.IfwAdapter == 5 && !selectedDevice.DevicePath.Contains("USBPaired@") && !selectedDevice.DevicePath.Contains("Paired@USBPaired@"))
                {
                    // The base path is the selected path without its "MasterHSPaired@" prefix;
                    // when the headset lookup above found nothing, the base is selected and its
                    // own path is kept.
                    var basePath = selectedDevice.DevicePath.Replace("MasterHSPaired@", "");
                    UpdateInfo baseDevice = UpdateDevices.FirstOrDefault(x => x.IfwAdapter == 5 && x.IsButtonEnabled && (x.DeviceId == selectedDevice.DeviceId || x.DeviceId == selectedDevice.BaseDeviceId || x.DevicePath == basePath));
                    if (baseDevice != null)
                    {
                        // The base is placed first in the list, ahead of the headset.
                        lstUpdateInfo.Insert(0, baseDevice);
                    }
                }

                // The base found above may also have passed the id filter, so it can be listed
                // twice. Distinct removes such repeats as far as UpdateInfo equality treats them
                // as the same.
                UpdateAllDevices(lstUpdateInfo.ToList().Distinct().ToList());
            }
            catch (Exception e)
            {
                CommonService.LogError("UpdateDevice_Click : " + e.Message + e.StackTrace);
            }
        }


        /// <summary>
        /// Starts a local update from the device's chosen file. Before the call into
        /// mainWindowViewModel, it fills currentDevice, the partner fields and their indexes. If
        /// the file is missing, it shows a balloon and rebuilds the page instead.
        /// </summary>
        private void LocalUpdateDevice(UpdateInfo updateDevice)
        {
            try
            {
                CommonService.LogMsg("LocalUpdateDevice : " + updateDevice.ProductName + "DeviceId: " + updateDevice.DeviceId + "path: " + updateDevice.UpdateFilePath);
                string filePath = updateDevice.UpdateFilePath;
                if (File.Exists(filePath))
                {
                    currentDeviceUpdateMode = "local";
                    currentDevice = new UpdateInfo();
                    currentDevice = updateDevice;
                    string deviceID = currentDevice.DeviceId;
                    string deviceAdr = currentDevice.DeviceAddress;
                    // DeviceIndex is the row's position in updateDevicesList, or -1 when the id is
                    // not there.
                    currentDevice.DeviceIndex = updateDevicesList.FindIndex(x => x.DeviceId == currentDevice.DeviceId);
                    // For an adapter-1 base, the headset recorded is the first "Paired@" adapter-1
                    // row in updateDevicesList; its path is not compared with this base.
                    if (currentDevice.IfwAdapter == 1 && !currentDevice.DevicePath.Contains("Paired@"))
                    {
                        dectHeadSetDevice = new UpdateInfo();
                        dectHeadSetDevice = updateDevicesList.FirstOrDefault(x => x.IfwAdapter == 1 && (x.DevicePath.Contains("Paired@")));
                        if (dectHeadSetDevice != null)
                        {
                            dectHeadSetDevice.DeviceIndex = updateDevicesList.FindIndex(x => x.DeviceId == dectHeadSetDevice.DeviceId);
                        }
                    }
                    // For a selected adapter-1 headset, deviceID and deviceAdr are replaced with
                    // the base's id and address, so StartLocalUpdate is aimed at the base.
                    if (currentDevice.IfwAdapter == 1 && currentDevice.DevicePath.Contains("Paired@"))
                    {
                        dectBaseDevice = new UpdateInfo();
                        var baseDevicePath = currentDevice.DevicePath.Replace("Paired@", "");
                        dectBaseDevice = updateDevicesList.FirstOrDefault(x => x.DevicePath == baseDevicePath);
                        if (dectBaseDevice != null)
                        {
                            dectBaseDevice.DeviceIndex = updateDevicesList.FindIndex(x => x.DeviceId == dectBaseDevice.DeviceId);
                        }
                        deviceID = dectBaseDevice.DeviceId;
                        deviceAdr = dectBaseDevice.DeviceAddress;
                    }
                    // For an adapter-5 base, the headset is only recorded; the id and address
                    // passed on below stay this device's own.
                    if (currentDevice.IfwAdapter == 5 && !currentDevice.DevicePath.Contains("MasterHSPaired@") &&
                    !currentDevice.DevicePath.Contains("USBPaired@") && !currentDevice.DevicePath.Contains("Paired@USBPaired@"))
                    {
                        modiHeadsetDevice = new UpdateInfo();
                        modiHeadsetDevice = updateDevicesList.FirstOrDefault(x => x.IfwAdapter == 5 && (x.DevicePath.Contains("MasterHSPaired@")));
                        if (modiHeadsetDevice != null)
                        {
                            modiHeadsetDevice.DeviceIndex = updateDevicesList.FindIndex(x => x.DeviceId == modiHeadsetDevice.DeviceId);
                        }
                    }
                    // For an adapter-5 headset, the base is the row whose path is the headset path
                    // with "MasterHSPaired@" removed.
                    if (currentDevice.IfwAdapter == 5 && currentDevice.DevicePath.Contains("MasterHSPaired@"))
                    {
                        modiBaseDevice = new UpdateInfo();
                        var baseDevicePath = currentDevice.DevicePath.Replace("MasterHSPaired@", "");
                        modiBaseDevice = updateDevicesList.FirstOrDefault(x => x.DevicePath == baseDevicePath);
                        if (modiBaseDevice != null)
                        {
                            modiBaseDevice.DeviceIndex = updateDevicesList.FindIndex(x => x.DeviceId == modiBaseDevice.DeviceId);
                        }
                    }
                    IsLocalUpdateButtonSelected = true;

                    // A recovery run removes every recovery row from the pending local list and
                    // passes an empty string where a device id would go.
                    if (currentDevice.IsRecoveryDevice)
                    {
                        localUpdateDevicesList.RemoveAll(x => x.IsRecoveryDevice == currentDevice.IsRecoveryDevice);
                        mainWindowViewModel.StartLocalDeviceRecovery(filePath, string.Empty, currentDeviceUpdateMode);
                    }
                    else
                    {
                        // A normal run removes this device's pending rows, so it is not queued
                        // again, then starts the update with the id and address chosen above.
                        localUpdateDevicesList.RemoveAll(x => x.DeviceId == currentDevice.DeviceId);
                        mainWindowViewModel.StartLocalUpdate(filePath, deviceID, deviceAdr, currentDeviceUpdateMode);
                    }
                }
                else
                {
                    CommonService.LogMsg("LocalUpdateDevice : Update file is not available");
                    mainWindowViewModel.ShowBallonPopUp(Properties.Resources.UpdateFileNotAvailable);
                    SetUpdatesPage();
                }
            }
            catch (Exception e)
            {
                CommonService.LogError("LocalUpdateDevice : " + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Starts a cloud update for one row. A product named "HeadSetup" reinstalls the agent. For
        /// any other product, the row is sent to the agent as a forced, selected or recovery
        /// update.
        /// </summary>
        private void CloudUpdate(UpdateInfo updateDevice)
        {
            try
            {
                CommonService.LogMsg("CloudUpdate");
                // When normal mode is hidden, the app switches to it first; the placeholder object
                // only fills the handler's parameter.
                if (IsNormalModeVisible == System.Windows.Visibility.Collapsed)
                {
                    object obj = new object();
                    ViewModelBase.OptionsMenuViewModel.Normal_Click(obj);
                }
                if (updateDevice == null)
                {
                    CommonService.LogMsg("CloudUpdate- Device information is not available");
                    SetUpdatesPage();
                    return;
                }
                // A name containing "HeadSetup" means the app's own agent is updated rather than
                // device firmware. A running forced update first clears agentForceUpdate.
                if (updateDevice.ProductName.Contains("HeadSetup"))
                {
                    if (PostponeUpdateWindow.IsForceUpdateStarted)
                    {
                        agentForceUpdate = null;
                    }
                    UpdateAgent();
                }
                else
                {
                    // For an adapter-1 base, the clicked row is recorded as the base, and the
                    // first "Paired@" adapter-1 row in the list as its headset.
                    if (updateDevice.IfwAdapter == 1 && !updateDevice.DevicePath.Contains("Paired@"))
                    {
                        dectBaseDevice = new UpdateInfo();
                        dectBaseDevice = updateDevice;
                        if (dectBaseDevice != null)
                        {
                            dectBaseDevice.DeviceIndex = updateDevicesList.FindIndex(x => x.DeviceId == dectBaseDevice.DeviceId);
                        }
                        dectHeadSetDevice = new UpdateInfo();
                        dectHeadSetDevice = updateDevicesList.FirstOrDefault(x => x.IfwAdapter == 1 && (x.DevicePath.Contains("Paired@")));
                        if (dectHeadSetDevice != null)
                        {
                            dectHeadSetDevice.DeviceIndex = updateDevicesList.FindIndex(x => x.DeviceId == dectHeadSetDevice.DeviceId);
                        }
                    }
                    // For adapter 5, the first row without "MasterHSPaired@" is recorded as the
                    // base and the first row with it as the headset, whichever of them was
                    // clicked.
                    if (updateDevice.IfwAdapter == 5 && !updateDevice.DevicePath.Contains("USBPaired@") && !updateDevice.DevicePath.Contains("Paired@USBPaired@"))
                    {
                        modiBaseDevice = new UpdateInfo();
                        modiBaseDevice = updateDevicesList.FirstOrDefault(x => x.IfwAdapter == 5 && !x.DevicePath.Contains("MasterHSPaired@"));
                        if (modiBaseDevice != null)
                        {
                            modiBaseDevice.DeviceIndex = updateDevicesList.FindIndex(x => x.DeviceId == modiBaseDevice.DeviceId);
                        }
                        modiHeadsetDevice = new UpdateInfo();
                        modiHeadsetDevice = updateDevicesList.FirstOrDefault(x => x.IfwAdapter == 5 && x.DevicePath.Contains("MasterHSPaired@"));
                        if (modiHeadsetDevice != null)
                        {
                            modiHeadsetDevice.DeviceIndex = updateDevicesList.FindIndex(x => x.DeviceId == modiHeadsetDevice.DeviceId);
                        }
                    }
                    // In force-update mode, nothing is sent while the postpone window is still
                    // open. Outside it, only a selected cloud update of a non-recovery row is
                    // sent, after that row is removed from the pending list and Update All is
                    // disabled.
                    if (IsForceUpdate && forceUpdatesList != null && forceUpdatesList.Count > 0)
                    {
                        if (postponeUpdateWindow != null)
                        {
                            CommonService.LogMsg("postponeUpdateWindow is not null");
                            return;
                        }
                        CallAgentMethodForUpdate(updateDevice, "Cloud");
                    }
                    else if (IsCloudUpdateButtonSelected && !updateDevice.IsRecoveryDevice)
                    {
                        cloudUpdateDevicesList.RemoveAll(x => x.DeviceId == updateDevice.DeviceId);
                        IsCloudUpdateAllButtonEnabled = false;
                        CallAgentMethodForUpdate(updateDevice, "Cloud");
                    }
                    // This check stands apart from the ones above. A recovery row whose recovery
                    // was triggered clears every recovery row from the pending cloud list and goes
                    // to the agent's recovery call.
                    if (updateDevice.IsRecoveryDevice && updateDevice.IsRecoveryTriggered)
                    {
                        cloudUpdateDevicesList.RemoveAll(x => x.IsRecoveryDevice == updateDevice.IsRecoveryDevice);
                        IsCloudUpdateAllButtonEnabled = false;
                        CallAgentMethodForDeviceRecovery(updateDevice, "Cloud");
                    }
                }
            }
            catch (Exception e)
            {
                CommonService.LogError("CloudUpdate : " + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Reinstalls the agent from the installer path the agent reports. It starts that installer
        /// elevated and silent, then waits on it through AgentSWUpdateTimer.
        /// </summary>
        private void UpdateAgent()
        {
            bool availableAgent = false;
            try
            {
                // IGetNewAgentExe fills this 4096-character buffer with the installer path. It is
                // skipped while the app is exiting; the path then stays empty, File.Exists is
                // false, and "update file not available" is shown.
                StringBuilder newAgentExePath = new StringBuilder(4096);

                if (!MainWindowViewModel.IsApplicationExit)
                {                                 
                    IGetNewAgentExe(newAgentExePath);                                           
                }

                string path = newAgentExePath.ToString();
                if (File.Exists(path))
                {
                    string lang = GetLanguagePreferenceFromInstallationFile();
                    CommonService.LogMsg("Language preferred from the Install File : " + lang);
                    // The language read from the installation file is turned into the id passed
                    // with /L.
                    string id = GetIDForPreferredLanguage(lang);

                    mainWindowViewModel.DisplayBallonPopup(Properties.Resources.UpdateStarted);
                    availableAgent = true;
                    // With an id of 1033 this produces /L"1033" /S /v"/qn /norestart
                    // UPDATETOOL=1". The /v part is handed to the MSI, where /qn and /norestart
                    // are msiexec's options for no user interface and no restart.
                    string arguments = "/L\"" + id + "\" /S /v\"/qn /norestart UPDATETOOL=1\"";
                    ProcessStartInfo procInfo = new ProcessStartInfo
                    {
                        FileName = path,
                        Arguments = arguments,
                        Verb = "runas",
                        UseShellExecute = true,
                    };
                    agentUpdateProcess = Process.Start(procInfo);
                    CommonService.LogMsg("Process for updating agent has started");
                    // Runs on the calling thread, so this method does not return until the
                    // installer exits or the one-minute wait ends.
                    AgentSWUpdateTimer();
                }
                // availableAgent is set only after the installer file is found, so any earlier
                // exit from that branch shows the not-available message.
                if (!availableAgent)
                {
                    mainWindowViewModel.DisplayBallonPopup(Properties.Resources.UpdateFileNotAvailable);
                }
            }
            catch (Exception e)
            {
                // The "runas" elevation prompt throws when the user declines. Its error code
                // (ERROR_CANCELLED, 1223) shows "cancelled" rather than "failed", in any language.
                if (e is Win32Exception && ((Win32Exception)e).NativeErrorCode == 1223)
                {
                    mainWindowViewModel.ShowBallonPopUp(Properties.Resources.UpdateCancelled);
                }
                else
                {
                    CommonService.LogError("UpdateAgent : " + e.Message + e.StackTrace);
                    mainWindowViewModel.ShowBallonPopUp(Properties.Resources.UpdateFailed);
                }
            }
        }

        #region  Timer for Agent Software update

        /// <summary>
        /// Waits up to 60000 ms (one minute) for the agent installer. If it is still running and
        /// this app owns the foreground window, the installer is killed and a failure popup is
        /// queued. If the app is in the background, the installer is left running.
        /// </summary>
        public void AgentSWUpdateTimer()
        {
            try
            {
                CommonService.IUILog("Timer started");
                agentUpdateProcess.WaitForExit(60000);
                CommonService.IUILog("Timer ended for wait");
                if (!agentUpdateProcess.HasExited && ApplicationIsActivated() == true)
                {
                    CommonService.IUILog("ready to kill");
                    agentUpdateProcess.Kill();
                    // Dispatcher.CurrentDispatcher belongs to the calling thread, so the popup is
                    // queued on that thread at Send, the highest dispatcher priority.
                    var dispatcher = Dispatcher.CurrentDispatcher;
                    DispatcherPriority dispatcherPriority = DispatcherPriority.Send;
                    dispatcher.BeginInvoke(dispatcherPriority, (Action)(() =>
                    {
                        CommonService.SetMainWindowGrayOpacity();
                        hSUNotificationWindow_inUpdates = new HSUNotificationWindow(true, Properties.Resources.HSUPUpdateFailed);
                        // The closing handler clears the field, so no reference to a closed window
                        // is kept.
                        hSUNotificationWindow_inUpdates.Closing += hSUNotificationWindow_Closing_inUpdates;
                        CommonService.PopUpWindow(hSUNotificationWindow_inUpdates);                   
                    }));
                    
                }
            }
            catch (Exception e)
            {
                CommonService.LogError("AgentSWUpdateTimer : " + e.Message + e.StackTrace);
            }
        }

        private void hSUNotificationWindow_Closing_inUpdates(object sender, System.ComponentModel.CancelEventArgs e)
        {
            hSUNotificationWindow_inUpdates = null;
        }

        /// <summary>
        /// Checks whether the foreground window belongs to this process. When no window is in the
        /// foreground, it returns false.
        /// </summary>
        public static bool ApplicationIsActivated()
        {
            IntPtr activatedHandle = GetForegroundWindow();
            if (activatedHandle == IntPtr.Zero)
            {
                return false;       // No window is currently activated
            }

            var procId = Process.GetCurrentProcess().Id;
            int activeProcId;
            // The out parameter receives the owning process id; the returned thread id is not
            // used.
            GetWindowThreadProcessId(activatedHandle, out activeProcId);
            CommonService.IUILog("Active pro id is : " + activeProcId);
            return activeProcId == procId;
        }

        #endregion

    }
}
