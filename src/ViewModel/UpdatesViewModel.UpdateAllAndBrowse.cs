/*
 * Starts local and cloud "update all" runs and handles the per-device firmware file picker on the
 * updates view. The local path keeps only devices with a browsed file and rejects selections with
 * more than one SC or base-side DECT device. It then reorders paired DECT and SC/DECT entries,
 * reverses the list, and passes one entry to LocalUpdateDevice: the recovery device, or the first
 * entry after the user confirms in AlertWindow. Browse_Click stores the chosen file on a row and
 * sets the update button's text and enabled state. The cloud path hands the whole list to
 * UpdateAllDevices.
 */
#region using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using HeadSetupProUI.Model;
using HeadSetupProUI.Properties;
using HeadSetupProUI.PopupWindows;
using Xceed.Wpf.Toolkit;
using System.IO;
using System.Windows.Threading;
#endregion

namespace HeadSetupProUI.ViewModel
{
    public partial class UpdatesViewModel : ViewModelBase
    {
        /// <summary>
        /// obj must be this view model; a failed cast or any other exception is caught and only
        /// logged.
        /// </summary>
        private void LocalUpdateAllButton_Click(object obj)
        {
            try
            {
                var updateDevicesList = ((UpdatesViewModel)obj).UpdateDevices.ToList();
                // More than one recovery device in the full list stops the run before anything is
                // filtered.
                if (updateDevicesList.Where(x => x.IsRecoveryDevice).ToList().Count > 1)
                {
                    MainWindowViewModel.ShowDeviceRecoveryMessageWindow(true, (int)MessageType.OneRecoveryDevice);
                    return;
                }
                // Rebuilt on every click. A row still showing the SelectFirmware placeholder has
                // no browsed file and is skipped.
                localUpdateDevicesList = new List<UpdateInfo>();
                foreach (UpdateInfo device in updateDevicesList)
                {
                    if (!device.UpdateFileName.Contains(Resources.SelectFirmware))
                    {
                        // DeviceIndex is the position in the full list of the first row with this
                        // DeviceId, so rows sharing an id get the same index.
                        device.DeviceIndex = updateDevicesList.FindIndex(x => x.DeviceId == device.DeviceId);
                        localUpdateDevicesList.Add(device);
                    }
                }

                if (localUpdateDevicesList != null && localUpdateDevicesList.Count > 0)
                {
                    // Only this count looks at the selected rows; the DECT and SC/DECT counts
                    // below look at every listed device. A path without "Paired@" marks a base or
                    // adapter rather than a paired headset.
                    var noOfScDevices = localUpdateDevicesList.Where(x => x.IfwAdapter == (int)FwAdapter.SC).Count();
                    var noOfDectPairedDevices = updateDevicesList.Where(x => x.IfwAdapter == (int)FwAdapter.DECT &&
                                                                !(x.DevicePath.Contains("Paired@") ||
                                                                 x.DevicePath.Contains("MasterHSPaired@"))).Count();
                    var noOfAllScDevices = updateDevicesList.Where(x => x.IfwAdapter == (int)FwAdapter.SC).Count();
                    var noOfScPairedDevices = updateDevicesList.Where(x => (x.IfwAdapter == (int)FwAdapter.DECT || x.IfwAdapter == (int)FwAdapter.SCDECT)
                                                                && !(x.DevicePath.Contains("Paired@") ||
                                                                     x.DevicePath.Contains("MasterHSPaired@"))).Count();
                    var scDectPairedDevices = updateDevicesList.Where(x => x.IfwAdapter == (int)FwAdapter.SCDECT &&
                                                                !(x.DevicePath.Contains("Paired@") ||
                                                                 x.DevicePath.Contains("MasterHSPaired@"))).Count();

                    // Example: one SC device selected while two SC devices are listed gives
                    // noOfAllScDevices = 2, so the user is asked to remove one and nothing starts.
                    if (noOfScDevices > 0 && noOfAllScDevices > 1)
                    {
                        ShowRemoveDeviceMessage(Resources.RemoveSCDeviceMessage);
                        return;
                    }
                    // Example: one DECT base plus one SC/DECT base gives 1 + 1 = 2, which is
                    // rejected; a lone SC/DECT base passes because noOfDectPairedDevices is 0.
                    if (noOfDectPairedDevices > 0 && noOfDectPairedDevices + scDectPairedDevices > 1)
                    {
                        ShowRemoveDeviceMessage(Resources.RemoveDectDeviceMessage);
                        return;
                    }

                    var dectAdapters = localUpdateDevicesList.Where(x => x.IfwAdapter == (int)FwAdapter.DECT).Count();
                    if (dectAdapters > 1)
                    {
                        // With more than one DECT entry, the first "Paired@" DECT device is moved
                        // to the position of the first USB DECT device, shifting the USB one down
                        // one slot. The USB device is looked up after the removal; if no USB DECT
                        // device is selected, the paired one stays where it was.
                        var device = localUpdateDevicesList.FirstOrDefault(x => x.IfwAdapter == (int)FwAdapter.DECT && x.DevicePath.Contains("Paired@"));
                        var index = localUpdateDevicesList.FindIndex(x => x.IfwAdapter == (int)FwAdapter.DECT && x.DevicePath.Contains("Paired@"));
                        if (index != -1)
                        {
                            localUpdateDevicesList.RemoveAt(index);
                            var usbIndex = localUpdateDevicesList.FindIndex(x => x.IfwAdapter == (int)FwAdapter.DECT && x.IsUsb);
                            // Example: [DECT USB, DECT Paired@] becomes [DECT Paired@, DECT USB],
                            // since the USB entry is found at 0 after the removal.
                            localUpdateDevicesList.Insert(usbIndex != -1 ? usbIndex : index, device);
                        }
                    }
                    var scAdapters = localUpdateDevicesList.Where(x => x.IfwAdapter == (int)FwAdapter.SCDECT).Count();
                    if (scAdapters > 1)
                    {
                        // Same for SC/DECT, but the "MasterHSPaired@" device is inserted directly
                        // after the USB adapter (usbIndex + 1), which is looked up after the
                        // removal.
                        var device = localUpdateDevicesList.FirstOrDefault(x => x.IfwAdapter == (int)FwAdapter.SCDECT && x.DevicePath.Contains("MasterHSPaired@"));
                        var index = localUpdateDevicesList.FindIndex(x => x.IfwAdapter == (int)FwAdapter.SCDECT && x.DevicePath.Contains("MasterHSPaired@"));
                        if (index != -1)
                        {
                            localUpdateDevicesList.RemoveAt(index);
                            var usbIndex = localUpdateDevicesList.FindIndex(x => x.IfwAdapter == (int)FwAdapter.SCDECT && x.IsUsb);
                            // Example: [MasterHSPaired@, SCDECT USB] becomes [USB,
                            // MasterHSPaired@]. With no USB SC/DECT entry, usbIndex is -1 and the
                            // device goes to position 0.
                            localUpdateDevicesList.Insert(usbIndex + 1, device);
                        }
                    }
                    // Reversal sets the update order. The two examples above become [DECT USB,
                    // DECT Paired@] and [MasterHSPaired@, USB], and the first entry is what
                    // LocalUpdateDevice receives.
                    localUpdateDevicesList.Reverse();
                    // A selected recovery device skips the confirmation dialog and is passed to
                    // LocalUpdateDevice first, wherever it sits in the list.
                    if (localUpdateDevicesList.Exists(x => x.IsRecoveryDevice))
                    {
                        LocalUpdateDevice(localUpdateDevicesList.FirstOrDefault(x => x.IsRecoveryDevice));
                    }
                    else
                    {
                        var alertWindow = new AlertWindow();
                        // The dialog reads the selection from a static field, so it is set before
                        // the window is shown.
                        AlertWindow.devicesSelectedForUpdate = localUpdateDevicesList;
                        CommonService.PopUpWindow(alertWindow);
                        // The update starts only when Continue is set and Cancel is not. If both
                        // flags or neither are set, nothing happens and no balloon is shown.
                        if (AlertWindow.IsBtnContinueClicked && !AlertWindow.IsBtnCancelClicked)
                        {
                            LocalUpdateDevice(localUpdateDevicesList.FirstOrDefault());
                        }
                        else if (!AlertWindow.IsBtnContinueClicked && AlertWindow.IsBtnCancelClicked)
                        {
                            mainWindowViewModel.ShowBallonPopUp(Resources.UpdateCancelled);
                        }
                        // The flags are static and outlive the window, so they are cleared to keep
                        // the next dialog from seeing this answer.
                        AlertWindow.IsBtnContinueClicked = false;
                        AlertWindow.IsBtnCancelClicked = false;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("UpdateButton_Click : " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Browsing is always allowed.
        /// </summary>
        private bool CanBrowseClick(object obj)
        {
            return true;
        }

        /// <summary>
        /// obj is the UpdateInfo of the row whose Browse button was pressed. Exceptions are logged,
        /// not rethrown.
        /// </summary>
        private void Browse_Click(object obj)
        {
            try
            {
                var selectedDevice = (UpdateInfo)obj;

                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "All Files (*.*)|*.*";
                openFileDialog.Title = "Open Update File";

                DialogResult result = openFileDialog.ShowDialog();
                switch (result)
                {
                    case System.Windows.Forms.DialogResult.OK:
                        // SafeFileName is the bare file name shown in the row; FileName is the
                        // full path used for the update.
                        selectedDevice.UpdateFileName = openFileDialog.SafeFileName;
                        selectedDevice.UpdateFilePath = openFileDialog.FileName;
                        selectedDevice.RemoveButtonVisibility = Visibility.Visible;
                        selectedDevice.BrowseButtonVisibility = Visibility.Collapsed;
                        IsLocalUpdateAllButtonEnabled = true;
                        var updateDevices = UpdateDevices.ToList();
                        // The same choice is copied onto the UpdateDevices entry with matching
                        // DeviceId and ProductName, in case the bound row is a different object.
                        var device = updateDevices.Where(x => x.DeviceId == selectedDevice.DeviceId
                                                        && x.ProductName.Equals(selectedDevice.ProductName)).FirstOrDefault();
                        if (device != null)
                        {
                            device.UpdateFileName = openFileDialog.SafeFileName;
                            device.UpdateFilePath = openFileDialog.FileName;
                            device.RemoveButtonVisibility = Visibility.Visible;
                            device.BrowseButtonVisibility = Visibility.Collapsed;
                            IsLocalUpdateAllButtonEnabled = true;
                        }
                        // The number of rows with a visible Remove button decides the label: more
                        // than one gives the "update all" text, otherwise the single-update text.
                        int deviceCount = updateDevices.Where(x => x.RemoveButtonVisibility == Visibility.Visible).ToList().Count;
                        if (deviceCount > 1)
                        {
                            LocalUpdateAllButtonText = Resources.UpdateAllButton;
                        }
                        else
                        {
                            LocalUpdateAllButtonText = Resources.UpdateButton;
                        }
                        break;
                    case System.Windows.Forms.DialogResult.Cancel:
                        // Cancel puts the placeholder back, so the local update-all filter skips
                        // this row. The row's Remove/Browse visibility is left as it was.
                        selectedDevice.UpdateFileName = Resources.SelectFirmware;
                        var devices = UpdateDevices.ToList();
                        int noOfLocalUpdateBrowsedDevices = devices.Where(x => x.RemoveButtonVisibility == Visibility.Visible).ToList().Count;
                        if (noOfLocalUpdateBrowsedDevices > 1)
                        {
                            LocalUpdateAllButtonText = Resources.UpdateAllButton;
                        }
                        else
                        {
                            LocalUpdateAllButtonText = Resources.UpdateButton;
                        }

                        // The update button is disabled only when no row shows a Remove button.
                        if (noOfLocalUpdateBrowsedDevices == 0)
                        {
                            IsLocalUpdateAllButtonEnabled = false;
                        }
                        else
                        {
                            IsLocalUpdateAllButtonEnabled = true;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("Browse_Click : " + ex.Message + ex.StackTrace);
            }
        }
        private bool CanCloudUpdateAllClick(object obj)
        {
            return true;
        }

        /// <summary>
        /// Unlike the local path, there is no file filter, no SC/DECT check and no reordering.
        /// After the recovery-device check, the whole list goes to UpdateAllDevices, and errors are
        /// only logged.
        /// </summary>
        public void CloudUpdateAllButton_Click(object obj)
        {
            try
            {
                var updateDevicesList = ((UpdatesViewModel)obj).UpdateDevices.ToList();
                if (updateDevicesList.Where(x => x.IsRecoveryDevice).ToList().Count > 1)
                {
                    MainWindowViewModel.ShowDeviceRecoveryMessageWindow(true, (int)MessageType.OneRecoveryDevice);
                    return;
                }
                UpdateAllDevices(updateDevicesList);
            }
            catch (Exception ex)
            {
                CommonService.LogError("CloudUpdateAllButton_Click : " + ex.Message + ex.StackTrace);
            }
        }
    }
}
