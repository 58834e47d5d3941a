/*
 * Handles the "update all" request from the Updates page: it takes the devices the user selected,
 * checks which device combinations are allowed, orders them, and hands one of them to CloudUpdate
 * after a confirmation or recovery dialog. UpdateAllDevices first filters the enabled devices and
 * removes duplicates by DeviceId. It stops with a message for blocked combinations, moves paired
 * Duplex_BT and RIG entries next to their USB counterparts, and reverses the list. If any selected
 * device is a recovery device, a DeviceRecoveryWindow is queued on the dispatcher. Otherwise an
 * AlertWindow asks for confirmation. State is shared through the fields cloudUpdateDevicesList,
 * safeModeUpdateDeviceList, drvm and recoveryDeviceWindow, and through static click flags on the
 * two popup windows. The remaining methods handle the back button and turn the language chosen at
 * installation into an ID string through a lazily built dictionary.
 */
using HeadSetupProUI.Constants;
using HeadSetupProUI.Model;
using HeadSetupProUI.PopupWindows;
using HeadSetupProUI.Properties;
using HeadSetupProUI.View;
using HeadSetupProUI.ViewModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace HeadSetupProUI.ViewModel
{
    public partial class UpdatesViewModel:ViewModelBase // Class created to hold each devices commands
    {
        /// <summary>
        /// Method to trigger firmware update in cloud mode
        /// </summary>
        /// <param name="devices"></param>
        #region UpdateAllDevices
        public void UpdateAllDevices(List<UpdateInfo> devices)
        {
            try
            {
                // When normal mode is hidden, the app is switched back to normal mode before
                // anything is selected. The object passed to Normal_Click is only a placeholder
                // argument.
                if (IsNormalModeVisible == Visibility.Collapsed) 
                { //added to work in normal mode if user performs cloud update after safemode update
                    object param = new object();
                    ViewModelBase.OptionsMenuViewModel.Normal_Click(param);
                }
                // A snapshot of the page's devices is used for the index lookups and the
                // combination counts below.
                var devicesInUpdatePage = UpdateDevices.ToList();
                cloudUpdateDevicesList = new List<UpdateInfo>();
                foreach (var device in devices)
                {                    
                    if (device.IsButtonEnabled)
                    {
                        // DeviceIndex becomes the device's position on the page, or -1 if no page
                        // entry has the same DeviceId.
                        device.DeviceIndex = devicesInUpdatePage.FindIndex(x => x.DeviceId == device.DeviceId);
                        cloudUpdateDevicesList.Add(device);
                    }
                }

                // for suppporting multi variant target devices
                cloudUpdateDevicesList = cloudUpdateDevicesList.GroupBy(x => x.DeviceId)
                            .Select(g => g.First()).ToList();
                
                // If no passed device has IsButtonEnabled set, the list is empty and the method
                // ends without a popup or message.
                if (cloudUpdateDevicesList != null && cloudUpdateDevicesList.Count > 0)
                {
                    // HSCount counts only the selected Capricon devices. The other three counts
                    // are taken over every device on the page. DectCount and
                    // MasterHSCountInDonglePage leave out any entry whose DevicePath marks it as
                    // paired.
                    int HSCount = cloudUpdateDevicesList.Where(x => x.IfwAdapter == (int)DeviceAdapterEnum.Capricon).Count();
                    int DectCount = devicesInUpdatePage.Where(x => x.IfwAdapter == (int)DeviceAdapterEnum.Duplex_BT && !x.DevicePath.Contains("Paired@") && !x.DevicePath.Contains("MasterHSPaired@")).Count();
                    int HSCountInDonglePage = devicesInUpdatePage.Where(x => x.IfwAdapter == (int)DeviceAdapterEnum.Capricon).Count();
                    int MasterHSCountInDonglePage = devicesInUpdatePage.Where(x => x.IfwAdapter == (int)DeviceAdapterEnum.RIG && !x.DevicePath.Contains("Paired@") && !x.DevicePath.Contains("MasterHSPaired@")).Count();

                    // For example, one Capricon is selected and two Capricon devices are on the
                    // page: 1 > 0 and 2 > 1, so the remove-device message is shown and nothing is
                    // updated.
                    if (HSCount > 0 && HSCountInDonglePage > 1)
                    {
                        ShowRemoveDeviceMessage(Resources.RemoveSCDeviceMessage);
                        return;
                    }
                    else if(DectCount > 0 && ((DectCount + MasterHSCountInDonglePage) > 1))
                    {
                        // The check counts unpaired page devices, not the selection. One unpaired
                        // Duplex_BT plus one unpaired RIG gives 1 + 1 = 2 > 1, so the update is
                        // blocked.
                        ShowRemoveDeviceMessage(Resources.RemoveDectDeviceMessage);
                        return;
                    }

                    //Reordering Duplex_BT devices in cloudUpdateDevicesList. Paired@ item in list to be changed to 1st position and should be followed by USB Duplex_BT.
                    int duplexBtCount = cloudUpdateDevicesList.Where(x => x.IfwAdapter == (int)DeviceAdapterEnum.Duplex_BT).Count();
                    // Reordering happens only when two or more Duplex_BT devices are selected.
                    if (duplexBtCount > 1)
                    { 
                        var tempDuplexItem = cloudUpdateDevicesList.FirstOrDefault(x => x.IfwAdapter == (int)DeviceAdapterEnum.Duplex_BT && x.DevicePath.Contains("Paired@"));
                        int pairedItemIndex = cloudUpdateDevicesList.FindIndex(x => x.IfwAdapter == (int)DeviceAdapterEnum.Duplex_BT && x.DevicePath.Contains("Paired@"));
                        // FirstOrDefault and FindIndex use the same predicate, so tempDuplexItem
                        // is non-null here. Example: [A, usbD, B, pairedD] becomes [A, usbD, B]
                        // after the removal. usbD is found at index 1, giving [A, pairedD, usbD,
                        // B], which Reverse turns into [B, usbD, pairedD, A].
                        if (pairedItemIndex != -1)
                        {
                            // The USB item is looked up after the removal, so its index is where
                            // it now stands.
                            cloudUpdateDevicesList.RemoveAt(pairedItemIndex);
                            int defaultDuplexItemIndex = cloudUpdateDevicesList.FindIndex(x => x.IfwAdapter == (int)DeviceAdapterEnum.Duplex_BT && x.IsUsb);
                            // The paired Duplex_BT takes the slot of the first USB Duplex_BT,
                            // pushing that USB item one place later. After the Reverse, the USB
                            // adapter comes before the paired item. If no USB Duplex_BT is
                            // selected, the paired item stays where it was.
                            cloudUpdateDevicesList.Insert(defaultDuplexItemIndex != -1 ? defaultDuplexItemIndex : pairedItemIndex, tempDuplexItem);
                        }
                    }
                    //Reordering RIG devices in cloudUpdateDevicesList. MasterHSPaired@ item in list to be changed to 1st position and should be followed by USB RIG.
                    int rigCount = cloudUpdateDevicesList.Where(x => x.IfwAdapter == (int)DeviceAdapterEnum.RIG).Count();
                    // The RIG reordering works the same way, but the paired item is inserted after
                    // its USB match rather than before it.
                    if (rigCount > 1)
                    {
                        var tempRIGItem = cloudUpdateDevicesList.FirstOrDefault(x => x.IfwAdapter == (int)DeviceAdapterEnum.RIG && x.DevicePath.Contains("MasterHSPaired@"));
                        int pairedItemIndex = cloudUpdateDevicesList.FindIndex(x => x.IfwAdapter == (int)DeviceAdapterEnum.RIG && x.DevicePath.Contains("MasterHSPaired@"));
                        if (pairedItemIndex != -1)
                        {
                            cloudUpdateDevicesList.RemoveAt(pairedItemIndex);
                            // Only a USB RIG whose DeviceId equals the paired item's BaseDeviceId
                            // is a match, looked up after the removal. If none is found the result
                            // is -1, so the paired item is inserted at position 0.
                            int RIGItemIndex = cloudUpdateDevicesList.FindIndex(x => x.IfwAdapter == (int)DeviceAdapterEnum.RIG && x.IsUsb && tempRIGItem.BaseDeviceId == x.DeviceId);
                            // Example: [usbRIG(A), X, pairedRIG(base A)] becomes [usbRIG, X] after
                            // the removal. The match is at index 0, so the insert goes at 1,
                            // giving [usbRIG, pairedRIG, X]. After Reverse this is [X, pairedRIG,
                            // usbRIG].
                            cloudUpdateDevicesList.Insert(RIGItemIndex + 1, tempRIGItem);
                        }
                    }
                    // Reverse runs after both reorderings. The resulting first element is the one
                    // the alert path passes to CloudUpdate.
                    cloudUpdateDevicesList.Reverse();


                    //Getting base device from the list of devices for recovery page initialization
                    CommonService.LogMsg("Assigning safeModeUpdateDeviceList");
                    // An existing safeModeUpdateDeviceList is kept. Only when it is null does it
                    // refer to this same list object.
                    safeModeUpdateDeviceList = safeModeUpdateDeviceList ?? cloudUpdateDevicesList;

                    //checking if there exists only the base device for recovery (Base device - the connected device, show message - alert window else device recovery popup)                    
                    
                    if (cloudUpdateDevicesList.Exists(x => x.IsRecoveryDevice))
                    {
                        // If several selected devices are recovery devices, only the first is
                        // used.
                        var recoveryDevice = cloudUpdateDevicesList.FirstOrDefault(x => x.IsRecoveryDevice);

                        // The product list offered for recovery holds Duplex_BT products and
                        // Capricon products, except the one with that upgrade-mode friendly name.
                        var _listOfProducts = GetProductsFromDeviceInfoConfigFile().Where(x => x.FWAdapter == DeviceAdapterEnum.Duplex_BT.ToString()
                        || (x.FWAdapter == DeviceAdapterEnum.Capricon.ToString() && x.USB_userfriendly_Name != "Fenlanix_device_upgrade_mode")).ToList();

                        // BeginInvoke only queues the action on the calling thread's dispatcher
                        // and returns. UpdateAllDevices therefore finishes, and its catch no
                        // longer applies, before the dialog code runs. Send priority places the
                        // action ahead of other queued work.
                        System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Send,
                        new System.Action(() =>
                        {
                            // While a recovery window is already held in the field, the queued
                            // action does nothing.
                            if (recoveryDeviceWindow == null)
                            {
                                //assigning device recovery models to view model
                                if (drvm == null)
                                {
                                    var recoveryDevices = GetRecoveryDeviceListForUpdate(_listOfProducts);
                                    drvm = new DeviceRecoveryViewModel();
                                    drvm.RecoverableProducts = new ObservableCollection<DeviceRecovery>(recoveryDevices);
                                }
                                else
                                {
                                    // An existing view model keeps the product list built on first
                                    // use; only its update flag is reset.
                                    drvm.IsUpdateEnabled = false;
                                }

                                //passing view model to device selection window xaml.cs
                                recoveryDeviceWindow = new DeviceRecoveryWindow(drvm);
                                // The Closing handler is attached before the window is shown.
                                recoveryDeviceWindow.Closing += new CancelEventHandler(recoveryDeviceWindow_Closing);
                                CommonService.PopUpWindow(recoveryDeviceWindow);

                                //if the user clicks update button -> user should be redirected to Normal mode update
                                if (!DeviceRecoveryWindow.IsBtnCancelClicked
                                    && DeviceRecoveryWindow.IsBtnUpdateClicked
                                    && DeviceRecoveryWindow.IsNewFirmwareVersionFound != null && DeviceRecoveryWindow.IsNewFirmwareVersionFound.Value)
                                {

                                    // The outcome is read from static fields of
                                    // DeviceRecoveryWindow after PopUpWindow returns. A null
                                    // IsNewFirmwareVersionFound counts as no new firmware, so the
                                    // update is skipped.
                                    recoveryDevice.RecoveryDeviceProductName = DeviceRecoveryWindow._selectedDevice.ProductName;

                                    // The page list is copied, the chosen version is written into
                                    // every recovery entry, and UpdateDevices is replaced with a
                                    // new collection built from the copy.
                                    var tempUpdateDevices = UpdateDevices.ToList();
                                    tempUpdateDevices.ForEach(p =>
                                    {
                                        if (p.IsRecoveryDevice)
                                        {
                                            p.NewVersion = DeviceRecoveryWindow._selectedDevice.NewVersion;
                                        }
                                    });
                                    UpdateDevices = new ObservableCollection<UpdateInfo>(tempUpdateDevices);

                                    // The recovery flag is set on the device before it is handed
                                    // to CloudUpdate.
                                    recoveryDevice.IsRecoveryTriggered = true;
                                    CloudUpdate(recoveryDevice);
                                }
                                else if(DeviceRecoveryWindow.IsBtnCancelClicked
                                    && !DeviceRecoveryWindow.IsBtnUpdateClicked)
                                {
                                    // A message appears only for a plain cancel. Other flag
                                    // combinations, such as update clicked with no new firmware
                                    // found, end silently.
                                    mainWindowViewModel.DisplayBallonPopup(Resources.RecoveryCancelled);
                                }
                            }
                        }));
                    }
                    else
                    {
                        AlertWindow alertWindow = new AlertWindow();
                        // The selection is placed in a static field before the popup opens, so the
                        // window can read it.
                        AlertWindow.devicesSelectedForUpdate = cloudUpdateDevicesList;
                        CommonService.PopUpWindow(alertWindow);
                        if (AlertWindow.IsBtnContinueClicked && !AlertWindow.IsBtnCancelClicked)
                        {
                            IsCloudUpdateButtonSelected = true;
                            // Only the first entry of the reversed list is passed to CloudUpdate.
                            CloudUpdate(cloudUpdateDevicesList.FirstOrDefault());
                        }
                        else if (!AlertWindow.IsBtnContinueClicked && AlertWindow.IsBtnCancelClicked)
                        {
                            mainWindowViewModel.DisplayBallonPopup(Resources.UpdateCancelled);
                        }
                        // The static flags are cleared after every alert, so the next popup starts
                        // with neither button clicked.
                        AlertWindow.IsBtnContinueClicked = false;
                        AlertWindow.IsBtnCancelClicked = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so the caller gets no sign that the update
                // did not start.
                CommonService.LogError("UpdateAllDevices : " + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region BackButton_Logic
        /// <summary>
        /// Method to determine whether back button can execute
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool CanBackButtonExecute(object obj)
        {
            // The back command is always enabled.
            return true;
        }
        /// <summary>
        /// Method to redirect to Home Page on click of Back  button button
        /// </summary>
        /// <param name="obj"></param>
        private void BackButton_Click(object obj)
        {
            try
            {
                CommonService.LogMsg("Back Button Clicked on Updates Page");
                ((MainWindow)ViewModelBase.MainWindow).SwitchToOtherTab(TabItems.TabSelectionEnum.HomeTab);
            }
            catch (Exception ex)
            {
                // Navigation errors are logged and swallowed, leaving the user on the Updates
                // page.
                CommonService.LogError("UpdateAllDevices : " + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// Fills the language map only on first use. Calling Add again on a filled map would throw
        /// on the duplicate keys, so the null check is needed.
        /// </summary>
        private void MapLanguagesForAgentUpdate()
        {
            // The keys are English language names matched with the default case-sensitive
            // comparer; the values are returned as strings.
            if (agentUpdateLanguageMap == null)
            {
                agentUpdateLanguageMap = new Dictionary<string, string>();
                agentUpdateLanguageMap.Add("Danish", "1030");
                agentUpdateLanguageMap.Add("Dutch", "1043");
                agentUpdateLanguageMap.Add("English", "1033");
                agentUpdateLanguageMap.Add("French", "1036");
                agentUpdateLanguageMap.Add("German", "1031");
                agentUpdateLanguageMap.Add("Italian", "1040");
                agentUpdateLanguageMap.Add("Japanese", "1041");
                agentUpdateLanguageMap.Add("Korean", "1042");
                agentUpdateLanguageMap.Add("Portuguese", "2070");
                agentUpdateLanguageMap.Add("Russian", "1049");
                agentUpdateLanguageMap.Add("Spanish", "1034");
                agentUpdateLanguageMap.Add("Turkish","1055");
            }
        }
        /// <summary>
        /// Reads the language chosen at installation from a JSON file in the app's config folder.
        /// It returns an empty string when the file is missing or reading fails.
        /// </summary>
        private string GetLanguagePreferenceFromInstallationFile()
        {
            string language = string.Empty;
            try
            {
                dynamic installationPreferences;
                string data = string.Empty;
                // The folder is built by string concatenation onto pathTillNamespace. Path.Combine
                // with a single argument returns it unchanged.
                string dataFile = Path.Combine(pathTillNamespace + Path.Combine(@"\Fenlanix\HeadSetup Pro\Config\"), "LanguagePreferenceDuringInstallation.txt");
                if (File.Exists(dataFile))
                {
                    // The file is opened with read and write access, so a file that can only be
                    // read makes this throw; the catch then returns the empty string.
                    using (FileStream fs = new FileStream(dataFile, FileMode.Open, FileAccess.ReadWrite))
                    {
                        StreamReader sr = new StreamReader(fs);
                        data = sr.ReadToEnd();
                        sr.Close();
                    }
                    // The text must be a JSON array whose first element has a "Language Prefered"
                    // property. Empty text deserializes to null, and indexing that throws, which
                    // ends in the catch.
                    installationPreferences = JsonConvert.DeserializeObject(data);
                    language = installationPreferences[0]["Language Prefered"];
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetLanguagePreferenceFromInstallationFile : " + ex.Message + ex.StackTrace);
            }
            return language;
        }
        /// <summary>
        /// Builds the map if needed, then returns the ID for an exact name match. An unknown name
        /// gives an empty string.
        /// </summary>
        private string GetIDForPreferredLanguage(string language)
        {
            this.MapLanguagesForAgentUpdate();
            string ID = string.Empty;
            if (agentUpdateLanguageMap.ContainsKey(language))
            {
                ID = agentUpdateLanguageMap[language];
            }
            return ID;
        }
    }
}
