/*
 * Rebuilds the rows shown on the updates page each time the set of connected devices changes.
 * UpdateDeviceList turns the devices into UpdateInfo rows through the local or cloud helper,
 * chosen by IsNormalModeVisible, and carries over firmware files already picked in the previous
 * rows. It then sets the Update/Update all button text and enabled state and marks rows that are
 * waiting or in progress. Next it builds a sorted list in which entries from the successful,
 * failed, in-progress and selected-for-update lists replace the fresh rows at their stored
 * DeviceIndex, and renumbers duplicate product names before publishing UpdateDevices. The stages
 * share static state such as currentDevice, the paired base and headset rows and the update lists,
 * and run in a fixed order, so a later stage can move or replace a row that an earlier stage
 * placed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using HeadSetupProUI.Model;
using System.Collections.ObjectModel;
using HeadSetupProUI.ViewModel;
using HeadSetupProUI.Model.Device;
using HeadSetupProUI.PopupWindows;
using System.Windows.Media;
using HeadSetupProUI.Properties;

namespace HeadSetupProUI.ViewModel
{
    public partial class UpdatesViewModel : ViewModelBase
    {    
        /// <summary>
        /// Produces no return value; the outcome is a new UpdateDevices collection plus changes to
        /// button fields and to the UpdateInfo objects held in the shared lists. Every row match
        /// below uses the same rule: equal DeviceId, or an equal DeviceAddress that is not blank.
        /// Two rows with blank addresses therefore only match by DeviceId.
        /// </summary>
        public void UpdateDeviceList(List<DeviceInfo> connectedDevices)
        {
            try
            {
                CommonService.LogMsg("Updating Updates Page");
                // The raw device list is kept in connectedDevicesList and the converted rows go
                // into updateDevicesList. updateDevicesList is replaced again by the sorted list
                // near the end, so between these points it holds the unsorted rows.
                connectedDevicesList = connectedDevices;
                CommonService commonService = new CommonService();
                updateDevicesList = commonService.ConvertDeviceInfoListToUpdateInfoList(connectedDevicesList);
                List<UpdateInfo> tempDeviceList = new List<UpdateInfo>();              
                // Collapsed selects the local helper and Visible the cloud helper. Any other
                // Visibility value leaves tempDeviceList as the empty list created above, and
                // every later stage then works on no fresh rows.
                if (IsNormalModeVisible == Visibility.Collapsed)
                {
                    tempDeviceList = SetUpdatesForLocalUpgrade(updateDevicesList);
                }
                else if (IsNormalModeVisible == Visibility.Visible)
                {
                    tempDeviceList = SetUpdatesForCloudUpgrade(updateDevicesList);
                }
                // On the first call UpdateDevices can still be null, so there are no earlier rows
                // whose chosen files could be carried over.
                if (UpdateDevices != null)
                {
                    // A snapshot of the rows currently on screen, so the user's earlier choices
                    // can be copied onto the freshly built rows.
                    List<UpdateInfo> lstTempUpdateDevices = UpdateDevices.ToList();
                    if (tempDeviceList != null)
                    {                      
                        try
                        {
                            // Compares every fresh row with every old row. A fresh row that
                            // matches several old rows ends up with the values of the last usable
                            // match.
                            foreach (var device in tempDeviceList)
                            {
                                //Iterating all the old devices which are in update
                                foreach (var tempDevice in lstTempUpdateDevices)
                                {
                                    if (device.DeviceId == tempDevice.DeviceId || (!string.IsNullOrWhiteSpace(device.DeviceAddress) && device.DeviceAddress == tempDevice.DeviceAddress))
                                    {
                                        // An old row whose UpdateFileName contains "..." is not
                                        // copied. Any other name is copied together with its path,
                                        // and the row switches from Browse to Remove. A file
                                        // chosen for local update therefore survives a refresh of
                                        // the device list.
                                        if (!tempDevice.UpdateFileName.Contains("..."))
                                        {
                                            device.UpdateFileName = tempDevice.UpdateFileName;
                                            device.UpdateFilePath = tempDevice.UpdateFilePath;
                                            device.BrowseButtonVisibility = Visibility.Collapsed;
                                            device.RemoveButtonVisibility = Visibility.Visible;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure while copying old selections is only logged. The button
                            // and list stages below still run on whatever was copied up to that
                            // point.
                            CommonService.LogMsg("Exception in old device: " + ex.Message + " -- " + ex.InnerException + "--" + ex.StackTrace);
                        }
                    }
                }

                {
                    // Local mode bases the button state on rows with a visible Remove button, that
                    // is, rows that have a file chosen, including those restored above.
                    if (IsNormalModeVisible == Visibility.Collapsed)
                    {
                        if (tempDeviceList != null)
                        {
                            CommonService.LogMsg("Modify Update or UpdateAll button in update is in local mode");
                            // For example, one row with a file gives the text "Update" and three
                            // rows give "Update all". While a local update is running the text is
                            // left unchanged.
                            List<UpdateInfo> visibleList = tempDeviceList.Where(x => x.RemoveButtonVisibility == Visibility.Visible).ToList();
                            if (visibleList != null && visibleList.Count > 0)
                            {
                                if (!IsLocalUpdateStarted)
                                {
                                    if (visibleList.Count == 1)
                                        LocalUpdateAllButtonText = Resources.UpdateButton;
                                    else
                                        LocalUpdateAllButtonText = Resources.UpdateAllButton;
                                }
                                // Same as !IsLocalUpdateStarted: the button is enabled only while
                                // no local update is running.
                                IsLocalUpdateAllButtonEnabled = !IsLocalUpdateStarted ? true : false;
                            }
                            else
                            {
                                // Enable visibility of Update all button to false in order to enable it again
                                if (!IsLocalUpdateStarted)
                                {
                                    // With no file chosen the button is reset to the single-device
                                    // text and disabled. During a running update both fields are
                                    // left as they are.
                                    LocalUpdateAllButtonText = Resources.UpdateButton;
                                    IsLocalUpdateAllButtonEnabled = false;
                                }                                
                            }
                        }
                    }
                    else if (IsNormalModeVisible == Visibility.Visible)
                    {
                        if (tempDeviceList != null)
                        {
                            CommonService.LogMsg("Modify Update or UpdateAll button in update is in cloud mode");
                            // Cloud mode counts rows whose own update button is enabled. The
                            // Update all button additionally needs CommonService.IsControlEnabled;
                            // without it the code takes the else branch even when rows are
                            // updatable.
                            List<UpdateInfo> updateList = tempDeviceList.Where(x => x.IsButtonEnabled == true).ToList();
                            if (updateList != null && updateList.Count > 0 && CommonService.IsControlEnabled)
                            {
                                if (!IsCloudUpdateStarted)
                                {
                                    if (updateList.Count == 1)
                                        CloudUpdateAllButtonText = Resources.UpdateButton;
                                    else
                                        CloudUpdateAllButtonText = Resources.UpdateAllButton;
                                }
                                // Enabled only while no cloud update is running. This also applies
                                // during a silent update, because only IsCloudUpdateStarted is
                                // checked here.
                                IsCloudUpdateAllButtonEnabled = !IsCloudUpdateStarted ? true : false;
                            }
                            else
                            {
                                // Enable visibility of Update all button to false in order to enable it again
                                if (!IsCloudUpdateStarted)
                                {
                                    CloudUpdateAllButtonText = Resources.UpdateButton;
                                    IsCloudUpdateAllButtonEnabled = false;
                                }
                                
                            }
                        }
                    }                    
                }

                {
                    // Marks rows that belong to a running update: the progress bar replaces the
                    // current version. The row of currentDevice keeps its own status, and every
                    // other marked row shows WaitingText.
                    if (IsLocalUpdateStarted)
                    {
                        CommonService.LogMsg("Update progressbar of devices which are in update in local mode");
                        // In local mode a row counts as part of the update when it has a file
                        // chosen. Its Remove button is disabled so the queued file cannot be taken
                        // away mid-run.
                        foreach (UpdateInfo device in tempDeviceList) 
                        {                           
                            if (device.RemoveButtonVisibility == Visibility.Visible)
                            {
                                device.IsRemoveButtonEnabled = false;
                                device.LocalUpdateCurrentVersionVisibilty = Visibility.Collapsed;
                                device.LocalUpdateProgressBarVisibilty = Visibility.Visible;
                                //If it is not the device which is in update then set displaystatus as waiting
                                if (device.DeviceId != UpdatesViewModel.currentDevice.DeviceId)
                                    device.UpdateStatus = Resources.WaitingText;
                            }
                        }
                    }  
                    else if (IsCloudUpdateStarted || isSilentUpdate)
                    {                        
                        // In cloud or silent mode a row is marked only when its update button is
                        // visible and its DeviceId appears in cloudUpdateDevicesList. Here the
                        // match is by DeviceId alone, not by address.
                        CommonService.LogMsg("Update progressbar of devices which are in update in cloud mode");
                        foreach (UpdateInfo device in tempDeviceList)
                        {                            
                            if (device.IsUpdateButtonVisible == Visibility.Visible)
                            {
                                if (cloudUpdateDevicesList != null && cloudUpdateDevicesList.Count > 0 
                                    && cloudUpdateDevicesList.Where(x => x.DeviceId == device.DeviceId).FirstOrDefault() != null)
                                {
                                    device.CloudUpdateCurrentVersionVisibilty = Visibility.Collapsed;
                                    device.CloudUpdateProgressBarVisibilty = Visibility.Visible;
                                    //If it is not the device which is in update then set displaystatus as waiting
                                    if (device.DeviceId != UpdatesViewModel.currentDevice.DeviceId)
                                        device.UpdateStatus = Resources.WaitingText;
                                }
                            }

                            // Checked after the block above, so once IsSCDeviceUpdateCompleted is
                            // set a wireless speaker row shows its current version again, even if
                            // it was just marked as in progress.
                            if(device.IfwAdapter == (int)IfwAdapterType.IFW_ADAPTER_TYPE_WIRELESS_SPEAKER && IsSCDeviceUpdateCompleted)
                            {                                
                                device.CloudUpdateCurrentVersionVisibilty = Visibility.Visible;
                                device.CloudUpdateProgressBarVisibilty = Visibility.Collapsed;
                            }
                        }
                    }
                }

                {
                    // A separate list over the same UpdateInfo objects. RemoveAll and Insert on it
                    // leave tempDeviceList unchanged, but property changes show in both lists.
                    List<UpdateInfo> sortedDeviceList = new List<UpdateInfo>();
                    sortedDeviceList = tempDeviceList.ToList();

                    // Each fresh row that matches a successful entry is swapped for that entry.
                    // For example, with rows A,B,C,D and a success entry for C with DeviceIndex 2:
                    // removing C leaves A,B,D, whose count 3 exceeds 2, so the entry goes in at 2
                    // and gives A,B,C',D. A DeviceIndex of 5 or -1 would append it at the end
                    // instead.
                    if (successfullUpdateDevicesList != null && successfullUpdateDevicesList.Count > 0)
                    {
                        CommonService.LogMsg("Iterate through successfull update device list and update status of those devices");
                        foreach (var device in tempDeviceList)
                        {
                            foreach (var successfulldevice in successfullUpdateDevicesList)
                            {
                                if (device.DeviceId == successfulldevice.DeviceId || (!string.IsNullOrWhiteSpace(device.DeviceAddress) && device.DeviceAddress == successfulldevice.DeviceAddress))
                                {
                                    sortedDeviceList.RemoveAll(x => x.DeviceId == device.DeviceId ||
                                                                    (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == device.DeviceAddress));
                                    // Wireless speaker entries keep the NewVersion text, image,
                                    // colour and weight they already had. Every other device is
                                    // shown as up to date, using the image under
                                    // localFolderPath\Logos.
                                    if (device.IfwAdapter != (int)IfwAdapterType.IFW_ADAPTER_TYPE_WIRELESS_SPEAKER)
                                    {
                                        successfulldevice.NewVersion = Resources.UpToDate;
                                        successfulldevice.NewVersionImage = new BitmapImage(new Uri(localFolderPath + "\\Logos\\UpdatedVersionImage.png"));
                                        BrushConverter bc = new BrushConverter();
                                        successfulldevice.NewVersionColor = (Brush)bc.ConvertFrom("#36362D");
                                        successfulldevice.NewVersionFontWeight = FontWeights.Normal;
                                    }
                                    // The version comes from the fresh row, so the entry shows the
                                    // firmware read back from the device after the update.
                                    successfulldevice.CurrentVersion = device.CurrentVersion;
                                    successfulldevice.CloudUpdateCurrentVersionVisibilty = Visibility.Visible;
                                    successfulldevice.CloudUpdateProgressBarVisibilty = Visibility.Collapsed;
                                    successfulldevice.LocalUpdateCurrentVersionVisibilty = Visibility.Visible;
                                    successfulldevice.LocalUpdateProgressBarVisibilty = Visibility.Collapsed;
                                    successfulldevice.BrowseButtonVisibility = Visibility.Visible;
                                    successfulldevice.RemoveButtonVisibility = Visibility.Collapsed;

                                    int listcount = sortedDeviceList.Count;
                                    // DeviceIndex is used only when it is a valid position
                                    // strictly inside the current list. Otherwise the entry is
                                    // appended.
                                    if (successfulldevice.DeviceIndex >= 0 && listcount > successfulldevice.DeviceIndex)
                                    {
                                        sortedDeviceList.Insert(successfulldevice.DeviceIndex, successfulldevice);
                                    }
                                    else
                                    {
                                        sortedDeviceList.Insert(listcount, successfulldevice);
                                    }
                                }
                            }
                        }
                    }                 
                    
                    // Failed entries are handled like successful ones, except that their version
                    // fields are left untouched. They are placed after the success stage, so a
                    // device found in both lists ends up as its failure entry.
                    if (failureUpdateDevicesList != null && failureUpdateDevicesList.Count > 0)
                    {
                        CommonService.LogMsg("Iterate through failure update device list and update status of those devices");
                        CommonService.LogMsg("Failure UpdateDevicesList Count: " + failureUpdateDevicesList.Count);

                        foreach (var faileddevice in failureUpdateDevicesList)
                        {
                            CommonService.LogMsg("UpdateInfo List Count: " + tempDeviceList.Count);
                            CommonService.LogMsg("Failed Device:" + faileddevice.ProductName + " Device Index: " + faileddevice.DeviceIndex);
                            // The failed entry is inserted into tempDeviceList itself, not into
                            // the sorted list, once tempDeviceList holds any row with a different
                            // DeviceId. The loop below iterates tempDeviceList, so it also sees
                            // these inserted entries.
                            if (tempDeviceList.Where(x => x.DeviceId != faileddevice.DeviceId).FirstOrDefault() != null)
                            {
                                //Add failed devices to the UpdateInfo list in order to get currentversions of those devices
                                int listcount = tempDeviceList.Count;
                                // Same bounds rule as for the sorted list: DeviceIndex is used
                                // only when it lies inside the list, otherwise the entry is
                                // appended to tempDeviceList.
                                if (faileddevice.DeviceIndex >= 0 && listcount > faileddevice.DeviceIndex)
                                {
                                    tempDeviceList.Insert(faileddevice.DeviceIndex, faileddevice);
                                }
                                else
                                {
                                    tempDeviceList.Insert(listcount, faileddevice);
                                }
                            }
                        }

                        // An inserted failed entry matches itself here as well, so it can be
                        // removed from the sorted list and inserted again once for each match.
                        // Each pass copies CurrentVersion from the row that matched.
                        foreach (var device in tempDeviceList)
                        {                            
                            //Iterate through each device in the list which contains to get currentversion to display in UI
                            foreach (var failuredevice in failureUpdateDevicesList)
                            {
                                if (device.DeviceId == failuredevice.DeviceId || (!string.IsNullOrWhiteSpace(device.DeviceAddress) && device.DeviceAddress == failuredevice.DeviceAddress))
                                {
                                    sortedDeviceList.RemoveAll(x => x.DeviceId == device.DeviceId ||
                                                                (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == device.DeviceAddress));
                                    failuredevice.CurrentVersion = device.CurrentVersion;
                                    failuredevice.CloudUpdateCurrentVersionVisibilty = Visibility.Visible;
                                    failuredevice.CloudUpdateProgressBarVisibilty = Visibility.Collapsed;
                                    failuredevice.LocalUpdateCurrentVersionVisibilty = Visibility.Visible;
                                    failuredevice.LocalUpdateProgressBarVisibilty = Visibility.Collapsed;
                                    failuredevice.BrowseButtonVisibility = Visibility.Visible;
                                    failuredevice.RemoveButtonVisibility = Visibility.Collapsed;

                                    // The count is taken after RemoveAll, so the index check is
                                    // made against the shortened list.
                                    int listcount = sortedDeviceList.Count;
                                    if (failuredevice.DeviceIndex >= 0 && listcount > failuredevice.DeviceIndex)
                                    {
                                        sortedDeviceList.Insert(failuredevice.DeviceIndex, failuredevice);
                                    }
                                    else
                                    {
                                        sortedDeviceList.Insert(listcount, failuredevice);
                                    }
                                }
                            }
                        }
                    }                   

                    // Puts the device being updated, and any paired base or headset, at fixed
                    // places next to each other. Runs for local, cloud and silent updates. It does
                    // nothing when currentDevice is null.
                    if (IsLocalUpdateStarted || IsCloudUpdateStarted || IsSilentUpdate)
                    {
                        CommonService.LogMsg("Add the device which is in update to sortedlist to display in UI");                        
                        if (sortedDeviceList != null && UpdatesViewModel.currentDevice != null)
                        {
                            // Applies when the device being updated is a headset whose DevicePath
                            // contains "Paired@" and dectBaseDevice is set. The base row then sits
                            // one slot above the headset.
                            if (UpdatesViewModel.currentDevice.IfwAdapter == (int)IfwAdapterType.IFW_ADAPTER_TYPE_HEADSET 
                                && UpdatesViewModel.currentDevice.DevicePath.Contains("Paired@")
                                && UpdatesViewModel.dectBaseDevice != null)
                            {
                                var dectbaseFwVersion = sortedDeviceList.FirstOrDefault(x => x.DeviceId == UpdatesViewModel.dectBaseDevice.DeviceId 
                                                        || (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == UpdatesViewModel.dectBaseDevice.DeviceAddress));
                                {
                                    if (dectbaseFwVersion != null)
                                    {
                                        // dectBaseDevice takes its CurrentVersion from the base's
                                        // fresh row before that row is removed. The inserted base
                                        // object therefore shows the version just read.
                                        UpdatesViewModel.dectBaseDevice.CurrentVersion = dectbaseFwVersion.CurrentVersion;
                                        sortedDeviceList.RemoveAll(x => x.DeviceId == dectbaseFwVersion.DeviceId || 
                                        (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == dectbaseFwVersion.DeviceAddress));
                                    }
                                }

                                // The paired base is placed one slot above the headset being
                                // updated so the pair shows together, kept inside the list: at
                                // the top for a headset in the first row, at the end when the
                                // list has shrunk below that slot.
                                UpdatesViewModel.dectBaseDevice.DeviceIndex = Math.Min(Math.Max(UpdatesViewModel.currentDevice.DeviceIndex - 1, 0), sortedDeviceList.Count);
                                // The clamp keeps the index between 0 and Count, which Insert
                                // accepts. For example, with currentDevice.DeviceIndex 3 and a
                                // list of 2 rows, Min(Max(2,0),2) gives 2, so the base is
                                // appended.
                                sortedDeviceList.Insert(UpdatesViewModel.dectBaseDevice.DeviceIndex, UpdatesViewModel.dectBaseDevice);
                            }

                            // The same placement for a master headset whose DevicePath contains
                            // "MasterHSPaired@", using modiBaseDevice as the paired base.
                            if (UpdatesViewModel.currentDevice.IfwAdapter == (int)IfwAdapterType.IFW_ADAPTER_TYPE_MASTER_HEADSET
                                && UpdatesViewModel.currentDevice.DevicePath.Contains("MasterHSPaired@")
                                && UpdatesViewModel.modiBaseDevice != null)
                            {
                                var dectbaseFwVersion = sortedDeviceList.FirstOrDefault(x => x.DeviceId == UpdatesViewModel.modiBaseDevice.DeviceId
                                                        || (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == UpdatesViewModel.modiBaseDevice.DeviceAddress));
                                {
                                    if (dectbaseFwVersion != null)
                                    {
                                        UpdatesViewModel.modiBaseDevice.CurrentVersion = dectbaseFwVersion.CurrentVersion;
                                        sortedDeviceList.RemoveAll(x => x.DeviceId == dectbaseFwVersion.DeviceId || 
                                        (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == dectbaseFwVersion.DeviceAddress));
                                    }
                                }

                                // Same clamping as for dectBaseDevice. A master headset at
                                // DeviceIndex 0 gives Max(-1,0) = 0, so its base goes to the top.
                                UpdatesViewModel.modiBaseDevice.DeviceIndex = Math.Min(Math.Max(UpdatesViewModel.currentDevice.DeviceIndex - 1, 0), sortedDeviceList.Count);
                                sortedDeviceList.Insert(UpdatesViewModel.modiBaseDevice.DeviceIndex, UpdatesViewModel.modiBaseDevice);
                            }

                            if (UpdatesViewModel.currentDevice.IfwAdapter == (int)IfwAdapterType.IFW_ADAPTER_TYPE_HEADSET)
                            {
                                // While a headset is being updated, headset rows whose DeviceId is
                                // exactly "0-0-0-0" are dropped from the list.
                                sortedDeviceList.RemoveAll(x => x.IfwAdapter == (int)IfwAdapterType.IFW_ADAPTER_TYPE_HEADSET && x.DeviceId == "0-0-0-0");
                            }
                            
                            // The fresh row of the device being updated is removed, and
                            // currentDevice itself is inserted in its place. This keeps its
                            // progress state in the row shown.
                            sortedDeviceList.RemoveAll(x => x.DeviceId == UpdatesViewModel.currentDevice.DeviceId 
                                                        || (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == UpdatesViewModel.currentDevice.DeviceAddress));                            
                            int listCount = sortedDeviceList.Count;
                            // For example, with DeviceIndex 1 and three remaining rows A,B,C, the
                            // order becomes A,cur,B,C. With DeviceIndex 4, currentDevice is
                            // appended as the fourth row.
                            if (UpdatesViewModel.currentDevice.DeviceIndex >= 0 && listCount > UpdatesViewModel.currentDevice.DeviceIndex)
                            {
                                sortedDeviceList.Insert(UpdatesViewModel.currentDevice.DeviceIndex, UpdatesViewModel.currentDevice);
                            }
                            else
                            {
                                sortedDeviceList.Insert(listCount, UpdatesViewModel.currentDevice);
                            }

                            // When the device being updated is a headset without "Paired@" in its
                            // DevicePath, it acts as the base here, and dectHeadSetDevice is moved
                            // to follow it.
                            if (UpdatesViewModel.currentDevice.IfwAdapter == (int)IfwAdapterType.IFW_ADAPTER_TYPE_HEADSET 
                                && !UpdatesViewModel.currentDevice.DevicePath.Contains("Paired@") 
                                && UpdatesViewModel.dectHeadSetDevice != null)
                            {
                                sortedDeviceList.RemoveAll(x => x.DeviceId == UpdatesViewModel.dectHeadSetDevice.DeviceId || 
                                (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == UpdatesViewModel.dectHeadSetDevice.DeviceAddress));
                                // The paired headset goes directly below the base being updated,
                                // wherever the base now stands (appended, or moved up by this
                                // removal).
                                UpdatesViewModel.dectHeadSetDevice.DeviceIndex = sortedDeviceList.IndexOf(UpdatesViewModel.currentDevice) + 1;
                                // IndexOf finds currentDevice because it was inserted just above.
                                // For example, if it sits at 2, the headset goes in at 3.
                                sortedDeviceList.Insert(UpdatesViewModel.dectHeadSetDevice.DeviceIndex, UpdatesViewModel.dectHeadSetDevice);
                            }

                            if (UpdatesViewModel.currentDevice.IfwAdapter == (int)IfwAdapterType.IFW_ADAPTER_TYPE_MASTER_HEADSET 
                                && !UpdatesViewModel.currentDevice.DevicePath.Contains("MasterHSPaired@") 
                                && UpdatesViewModel.modiHeadsetDevice != null)
                            {
                                // Same as above for a master headset without "MasterHSPaired@":
                                // modiHeadsetDevice is placed directly after it.
                                sortedDeviceList.RemoveAll(x => x.DeviceId == UpdatesViewModel.modiHeadsetDevice.DeviceId || 
                                (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == UpdatesViewModel.modiHeadsetDevice.DeviceAddress));
                                UpdatesViewModel.modiHeadsetDevice.DeviceIndex = sortedDeviceList.IndexOf(UpdatesViewModel.currentDevice) + 1;
                                sortedDeviceList.Insert(UpdatesViewModel.modiHeadsetDevice.DeviceIndex, UpdatesViewModel.modiHeadsetDevice);
                            }
                        }
                    }

                    if (IsLocalUpdateStarted)
                    {
                        // Selected entries take the ProductName of their fresh row and replace
                        // that row at their own DeviceIndex. Running after the in-progress stage,
                        // this can move rows placed there, including currentDevice when it is in
                        // localUpdateDevicesList.
                        if (localUpdateDevicesList != null && UpdatesViewModel.localUpdateDevicesList.Count > 0)
                        {
                            CommonService.LogMsg("Add the device which are selected for update into sortedlist to display in UI in local mode");
                            CommonService.LogMsg("LocalUpdateDeviceList Count: " + localUpdateDevicesList.Count);
                            foreach (UpdateInfo device in tempDeviceList)
                            {
                                foreach (UpdateInfo tempdevice in localUpdateDevicesList)
                                {
                                    if (device.DeviceId == tempdevice.DeviceId || (!string.IsNullOrWhiteSpace(device.DeviceAddress) && device.DeviceAddress == tempdevice.DeviceAddress))
                                    {
                                        tempdevice.ProductName = device.ProductName;
                                        sortedDeviceList.RemoveAll(x => x.DeviceId == device.DeviceId ||
                                                                    (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == device.DeviceAddress));
                                        // The count after removal decides whether DeviceIndex
                                        // fits; for example, index 4 in a list of 4 appends.
                                        int listcount = sortedDeviceList.Count;
                                        if (tempdevice.DeviceIndex >= 0 && listcount > tempdevice.DeviceIndex)
                                        {
                                            sortedDeviceList.Insert(tempdevice.DeviceIndex, tempdevice);
                                        }
                                        else
                                        {
                                            sortedDeviceList.Insert(listcount, tempdevice);
                                        }
                                    }
                                }
                            }
                        }  
                    }
                    // The cloud counterpart of the stage above, used during cloud and silent
                    // updates with cloudUpdateDevicesList.
                    if(IsCloudUpdateStarted || isSilentUpdate)
                    {
                        if (cloudUpdateDevicesList != null && UpdatesViewModel.cloudUpdateDevicesList.Count > 0)
                        {
                            CommonService.LogMsg("Add the device which are selected for update into sortedlist to display in UI in cloud mode");
                            CommonService.LogMsg("CloudUpdateDevicesList Count: " + cloudUpdateDevicesList.Count);
                            foreach (UpdateInfo device in tempDeviceList)
                            {
                                foreach (UpdateInfo tempdevice in cloudUpdateDevicesList)
                                {
                                    if (device.DeviceId == tempdevice.DeviceId || (!string.IsNullOrWhiteSpace(device.DeviceAddress) && device.DeviceAddress == tempdevice.DeviceAddress))
                                    {
                                        // Copying the fresh ProductName means the suffix stripping
                                        // and renumbering below start from the name the device
                                        // reports now.
                                        tempdevice.ProductName = device.ProductName;
                                        sortedDeviceList.RemoveAll(x => x.DeviceId == device.DeviceId ||
                                                                    (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == device.DeviceAddress));
                                        int listcount = sortedDeviceList.Count;
                                        if (tempdevice.DeviceIndex >= 0 && listcount > tempdevice.DeviceIndex)
                                        {
                                            sortedDeviceList.Insert(tempdevice.DeviceIndex, tempdevice);
                                        }
                                        else
                                        {
                                            sortedDeviceList.Insert(listcount, tempdevice);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // forceUpdates is cleared on every rebuild that gets this far.
                    forceUpdates = null;
                    // updateDevicesList now refers to the sorted list object itself. The "(n)"
                    // suffixes added below are set on the same UpdateInfo objects, so they also
                    // show through updateDevicesList.
                    updateDevicesList = sortedDeviceList;

                    foreach (UpdateInfo device in sortedDeviceList)
                    {
                        // Strips any earlier "(n)" suffix: "Name (2)" becomes "Name". Everything
                        // from the first '(' is dropped, so numbering restarts on each rebuild
                        // instead of piling up. A null ProductName would throw here and end in the
                        // outer catch.
                        device.ProductName = device.ProductName.Split('(').FirstOrDefault().TrimEnd();
                    }

                    List<UpdateInfo> tempUpdateDevicesList = new List<UpdateInfo>();
                    // The first row is never numbered, so it is added unchanged. An empty list
                    // yields an empty collection.
                    if (sortedDeviceList != null && sortedDeviceList.Count > 0)
                    {
                        tempUpdateDevicesList.Add(sortedDeviceList.FirstOrDefault());
                    }

                    CommonService.LogMsg("Update the device names in order to remove duplicate names");
                    // Each later row is numbered by how many rows up to and including it share its
                    // base name. For example, names X, Y, X, X become X, Y, X(2), X(3), with no
                    // space before the bracket.
                    for (int i = 1; i < sortedDeviceList.Count; ++i)
                    {
                        UpdateInfo updateInfo = new UpdateInfo();
                        updateInfo = sortedDeviceList[i];
                        int nCount = 1;
                        for (int j = 0; j < i; ++j)
                        {
                            // Rows before i may already carry a suffix added in an earlier pass of
                            // this loop, so both names are split again before comparing.
                            if (sortedDeviceList[j].ProductName.Split('(').FirstOrDefault().TrimEnd() == sortedDeviceList[i].ProductName.Split('(').FirstOrDefault().TrimEnd())
                            {
                                ++nCount;
                            }
                        }
                        if (nCount > 1)
                        {
                            updateInfo.ProductName = updateInfo.ProductName + "(" + nCount + ")";
                            tempUpdateDevicesList.Add(updateInfo);
                        }
                        else
                        {
                            tempUpdateDevicesList.Add(updateInfo);
                        }
                    }
                    // During a silent update, every row with currentDevice's DeviceId is removed
                    // and currentDevice is appended last. The match is by DeviceId only, and this
                    // row is not renumbered.
                    if (IsSilentUpdate && currentDevice != null && tempUpdateDevicesList != null)
                    {
                        tempUpdateDevicesList.RemoveAll(a => currentDevice.DeviceId.Equals(a.DeviceId));
                        tempUpdateDevicesList.Add(currentDevice);
                    }
                    if (tempUpdateDevicesList != null)
                    {
                        // A new ObservableCollection replaces the bound one instead of being
                        // edited in place. The view receives the whole list at once.
                        UpdateDevices = new ObservableCollection<UpdateInfo>(tempUpdateDevicesList);
                    }

                    // Skipped while PostponeUpdateWindow.IsForceUpdateStarted is set. Otherwise
                    // the final list, with numbered names, is passed to the postpone check and to
                    // the options menu's check-updates window.
                    if(tempUpdateDevicesList != null && !PostponeUpdateWindow.IsForceUpdateStarted)
                    {
                        CheckForPostponeUpdate(tempUpdateDevicesList);
                        ViewModelBase.OptionsMenuViewModel.UpdateCheckUpdatesStatusWindow(tempUpdateDevicesList);
                    }
                    CommonService.LogMsg("Updates Page Loaded Successfully");
                }
            }
            catch (Exception ex)
            {
                // Only the message and stack trace are logged and nothing is rethrown. Fields
                // changed before the failure, such as connectedDevicesList and updateDevicesList,
                // keep their new values, while UpdateDevices may still hold the previous rows.
                CommonService.LogError("UpdateDeviceList : " + ex.Message + ex.StackTrace);
            }
        }        
    }
}
