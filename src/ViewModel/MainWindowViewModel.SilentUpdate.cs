/*
 * Starts a silent firmware update in the UI. SilentUpdateStart logs the payload, puts the updates
 * view into silent-update mode and reads the first payload value as a JSON list of update details.
 * It takes the first entry's device ID and new version and matches them against the connected
 * devices, after converting those devices into update entries. The matched device, and the device
 * paired with it for adapter values 1 and 5, are stored in static UpdatesViewModel fields and
 * shown with the new version, image, colour and product picture. If there is no device, no payload
 * or no match, only a warning is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Diagnostics;
using System.Windows;
using HeadSetupProUI.Properties;
using HeadSetupProUI.Model;
using HeadSetupProUI.PopupWindows;
using Newtonsoft.Json;
using HeadSetupProUI.Model.Device;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using static HeadSetupProUI.Constants.TabItems;
using System.Windows.Media;
using Microsoft.Win32;
using System.Runtime.CompilerServices;

namespace HeadSetupProUI.ViewModel
{
    public partial class MainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Common application data folder; it is the root of each product image path built below.
        /// </summary>
        static string pathTillNamespace = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

        /// <summary>
        /// Folder holding the executing assembly; the new-version logo is read from its Logos
        /// subfolder.
        /// </summary>
        static string localFolderPath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();

        static string localAppDataFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        public static bool IsApplicationExit = false;

        public static bool IsRefreshUIcalled = false;

        public static bool HeartBeatEventRecieved = false;

        public static bool IsLanguageChangeClicked = false;

        // Muteicon
        public static bool isMuted1 = false;

        private static DispatcherTimer muteIcontimer = null;
        public delegate void CallbackDelegate(int n, IntPtr value1, IntPtr value2);
        public delegate void NewCallbackDelegate(String incomingEvent);

        private static DeviceRecoveryWindow recoveryDeviceWindow = null;

        public static DeviceRecoveryMessageWindow deviceRecoveryMessageWindow = null;

        private static int initializationFailureCount = 0;

        public static HSUNotificationWindow hSUNotificationWindow = null;

        /// <summary>
        /// Updates shared static state on UpdatesViewModel rather than returning anything, so the
        /// updates view reads whichever devices this leaves in currentDevice, dectHeadSetDevice,
        /// modiBaseDevice and modiHeadsetDevice.
        /// </summary>
        public void SilentUpdateStart(List<PayloadDetails> payloadDetails)
        {
            // The whole payload list is serialized into the log before anything is changed, so a
            // later failure can be traced back to its input.
            CommonService.LogMsg("Payload silentupdate: " + JsonConvert.SerializeObject(payloadDetails));

            // The popup closing, tab switch and control disabling below all run before the payload
            // is checked. Every exit path, including the warning branches, therefore leaves the
            // app on the updates tab with other controls disabled.
            UpdateViewModel.IsSilentUpdate = true;

            //close the popupwindow at the time of silent update
            UpdateViewModel.ClosePopupWindowDuringUpdate();

            (MainWindow as MainWindow).SwitchToOtherTab(TabSelectionEnum.UpdatesTab);

            //Disable the other controls during update process
            UpdateViewModel.DisableOtherControlDuringUpdate();

            // Stays null if the payload value is blank or fails to deserialize.
            List<SilentUpdateDetails> silentUpdateDetails = null;

            // Select(...).Any() is true whenever the payload list has at least one element, even
            // one whose Value is null. For example, an empty payload list, or no connected
            // devices, goes to the warning branch at the end.
            if (connectedDevices != null && connectedDevices.Count != 0 && payloadDetails != null && payloadDetails.Select(y => y.Value).Any())
            {
                try
                {
                    // Only the first payload element's value is read; any further elements are
                    // ignored.
                    var deviceUpdatestatusjson = payloadDetails.Select(x => x.Value).FirstOrDefault();

                    if (!string.IsNullOrWhiteSpace(deviceUpdatestatusjson))
                    {
                        silentUpdateDetails = JsonConvert.DeserializeObject<List<SilentUpdateDetails>>(deviceUpdatestatusjson);
                    }
                }
                catch (Exception ex)
                {
                    // A deserialization failure is logged and the details stay unset, so no device
                    // is found below.
                    CommonService.LogError("Error while Deserializing genericEvent received as JSON string : " + ex.Message + ex.StackTrace);
                }

                // The converted list is the collection that every later search and DeviceIndex
                // lookup runs against. The objects marked below come from it, not from
                // connectedDevices.
                CommonService convertdevicetoupdate = new CommonService();
                var devicelist = convertdevicetoupdate.ConvertDeviceInfoListToUpdateInfoList(connectedDevices);

                // Only the first details entry is used. A null list gives null through the ?.
                // operators, and an empty list gives null from FirstOrDefault.
                string deviceID = silentUpdateDetails?.Select(x => x.DeviceID).FirstOrDefault();
                string newversion = silentUpdateDetails?.Select(x => x.NewVersion).FirstOrDefault();

                // The deviceID null test stops a missing ID from matching a device whose own
                // DeviceId is null.
                UpdatesViewModel.currentDevice = devicelist.Where(x => deviceID != null && x.DeviceId == deviceID).FirstOrDefault();

                // Details that did not parse, or that name no connected device, leave no device to
                // mark; the updates view shows the silent-update warning instead.
                if (UpdatesViewModel.currentDevice == null)
                {
                    UpdateViewModel.WarningMessageForUpdate = Visibility.Visible;
                    UpdateViewModel.WarningMessage = Resources.SilentUpdate_Progress;
                    return;
                }

                // Devices with adapter value 1 or 5 do not get the progress bar here. The
                // adapter-5 device whose path contains "MasterHSPaired@" gets it at the next
                // adapter-5 block.
                if (UpdatesViewModel.currentDevice.IfwAdapter != 1 && UpdatesViewModel.currentDevice.IfwAdapter != 5)
                {
                    UpdatesViewModel.currentDevice.CloudUpdateProgressBarVisibilty = Visibility.Visible;
                }

                UpdatesViewModel.currentDevice.CloudUpdateCurrentVersionVisibilty = Visibility.Collapsed;
                UpdatesViewModel.currentDevice.NewVersion = newversion;
                UpdatesViewModel.currentDevice.NewVersionImage = new BitmapImage
                      (new Uri(localFolderPath + "\\Logos\\NewVersionImage.png"));

                // One converter builds every brush in this method. The same colour string is
                // applied to each marked device's new version.
                BrushConverter bc = new BrushConverter();

                UpdatesViewModel.currentDevice.NewVersionColor = (System.Windows.Media.Brush)bc.ConvertFrom("#62B8E8");

                // An adapter-1 device whose path lacks "Paired@" takes the first adapter-1 device
                // whose path has it as its paired headset. That headset gets the same version,
                // colour and picture.
                if (UpdatesViewModel.currentDevice.IfwAdapter == 1 && !UpdatesViewModel.currentDevice.DevicePath.Contains("Paired@"))
                {
                    UpdatesViewModel.dectHeadSetDevice = devicelist.FirstOrDefault(x => x.IfwAdapter == 1 && x.DevicePath.Contains("Paired@"));

                    if (UpdatesViewModel.dectHeadSetDevice != null)
                    {
                        // The product name is cut at the first "(", trimmed, and has its spaces
                        // replaced by underscores. For example, "Model X (USB)" becomes "Model_X",
                        // so the file looked up is UpdatesImages\Model_X.png. If that file is
                        // missing, the default device image path is used.
                        var productname = UpdatesViewModel.dectHeadSetDevice.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_');
                        var imagePath = pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\UpdatesImages\\" + productname + ".png";

                        UpdatesViewModel.dectHeadSetDevice.ProductImage = File.Exists(imagePath) ? new BitmapImage
                                             (new Uri(imagePath)) : new BitmapImage
                                             (new Uri(defaultDeviceImagePath));

                        // The index is the device's position in the converted list. FindIndex
                        // gives -1 only if no entry has that DeviceId.
                        UpdatesViewModel.dectHeadSetDevice.DeviceIndex = devicelist.FindIndex(x => x.DeviceId == UpdatesViewModel.dectHeadSetDevice.DeviceId);
                        UpdatesViewModel.dectHeadSetDevice.UpdateFileName = Resources.SelectFirmware;
                        UpdatesViewModel.dectHeadSetDevice.NewVersion = newversion;
                        UpdatesViewModel.dectHeadSetDevice.NewVersionColor = (System.Windows.Media.Brush)bc.ConvertFrom("#62B8E8");
                    }
                }

                if (UpdatesViewModel.currentDevice.IfwAdapter == 5)
                {
                    // Here the current device is the headset marked by "MasterHSPaired@". It is
                    // registered for the silent update first, and the base is then the first
                    // adapter-5 device without that marker.
                    if (UpdatesViewModel.currentDevice.DevicePath.Contains("MasterHSPaired@"))
                    {
                        UpdateViewModel.AddModiSilentUpdateDevices(UpdatesViewModel.currentDevice);

                        UpdatesViewModel.currentDevice.CloudUpdateProgressBarVisibilty = Visibility.Visible;

                        UpdatesViewModel.modiBaseDevice = devicelist.FirstOrDefault(x => x.IfwAdapter == 5 && !x.DevicePath.Contains("MasterHSPaired@"));

                        if (UpdatesViewModel.modiBaseDevice != null)
                        {
                            UpdatesViewModel.modiBaseDevice.CloudUpdateCurrentVersionVisibilty = Visibility.Collapsed;
                            UpdatesViewModel.modiBaseDevice.NewVersion = newversion;
                            UpdatesViewModel.modiBaseDevice.NewVersionImage = new BitmapImage
                                  (new Uri(localFolderPath + "\\Logos\\NewVersionImage.png"));
                            UpdatesViewModel.modiBaseDevice.CloudUpdateProgressBarVisibilty = Visibility.Visible;
                            // The base is shown as waiting, not in progress.
                            UpdatesViewModel.modiBaseDevice.UpdateStatus = Resources.WaitingText;
                            UpdatesViewModel.modiBaseDevice.NewVersionColor = (System.Windows.Media.Brush)bc.ConvertFrom("#62B8E8");

                            var productname = UpdatesViewModel.modiBaseDevice.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_');
                            var imagePath = pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\UpdatesImages\\" + productname + ".png";

                            UpdatesViewModel.modiBaseDevice.ProductImage = File.Exists(imagePath) ? new BitmapImage
                                                 (new Uri(imagePath)) : new BitmapImage
                                                 (new Uri(defaultDeviceImagePath));

                            UpdatesViewModel.modiBaseDevice.DeviceIndex = devicelist.FindIndex(x => x.DeviceId == UpdatesViewModel.modiBaseDevice.DeviceId);
                            UpdatesViewModel.modiBaseDevice.UpdateFileName = Resources.SelectFirmware;

                            UpdatesViewModel.modiBaseDevice.CloudUpdateProgressBarVisibilty = Visibility.Visible;
                        }

                        // The base is registered only after all its display fields are set, and
                        // after the headset, so the registration order is headset then base.
                        if (UpdatesViewModel.modiBaseDevice != null)
                        {
                            UpdateViewModel.AddModiSilentUpdateDevices(UpdatesViewModel.modiBaseDevice);
                        }
                    }
                }

                if (UpdatesViewModel.currentDevice.IfwAdapter == 5)
                {
                    // Here the current device is the base itself. The headset is the first
                    // adapter-5 device whose path contains "MasterHSPaired@".
                    if (!UpdatesViewModel.currentDevice.DevicePath.Contains("MasterHSPaired@"))
                    {
                        UpdatesViewModel.modiHeadsetDevice = devicelist.FirstOrDefault(x => x.IfwAdapter == 5 && x.DevicePath.Contains("MasterHSPaired@"));
                        // The base being updated is the current device.
                        UpdatesViewModel.modiBaseDevice = UpdatesViewModel.currentDevice;

                        // The headset is shown as completed, with progress 100, only if its
                        // BaseDeviceId equals the BaseDeviceId of an entry in
                        // updateSuccessfulList. If several entries match, the same values are
                        // simply assigned again.
                        if (UpdatesViewModel.modiHeadsetDevice != null && UpdatesViewModel.updateSuccessfulList != null)
                        {
                            foreach (var item in UpdatesViewModel.updateSuccessfulList)
                            {
                                if (UpdatesViewModel.modiHeadsetDevice.BaseDeviceId == item.BaseDeviceId)
                                {
                                    UpdatesViewModel.modiHeadsetDevice.CloudUpdateProgressBarVisibilty = Visibility.Visible;
                                    UpdatesViewModel.modiHeadsetDevice.NewVersion = newversion;
                                    UpdatesViewModel.modiHeadsetDevice.NewVersionImage = new BitmapImage
                                          (new Uri(localFolderPath + "\\Logos\\NewVersionImage.png"));
                                    UpdatesViewModel.modiHeadsetDevice.CloudUpdateCurrentVersionVisibilty = Visibility.Collapsed;
                                    UpdatesViewModel.modiHeadsetDevice.UpdateStatus = Resources.UpdateCompleted;
                                    UpdatesViewModel.modiHeadsetDevice.UpdateProgress = 100;
                                    UpdatesViewModel.modiHeadsetDevice.NewVersionColor = (System.Windows.Media.Brush)bc.ConvertFrom("#62B8E8");
                                    // This sets the base's index, not the headset's; the headset's
                                    // own index is set a few lines further down.
                                    UpdatesViewModel.modiBaseDevice.DeviceIndex = devicelist.FindIndex(x => x.DeviceId == UpdatesViewModel.modiBaseDevice.DeviceId);

                                    if (UpdatesViewModel.modiHeadsetDevice != null)
                                    {
                                        var productname = UpdatesViewModel.modiHeadsetDevice.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_');
                                        var imagePath = pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\UpdatesImages\\" + productname + ".png";

                                        UpdatesViewModel.modiHeadsetDevice.ProductImage = File.Exists(imagePath) ? new BitmapImage
                                                             (new Uri(imagePath)) : new BitmapImage
                                                             (new Uri(defaultDeviceImagePath));

                                        UpdatesViewModel.modiHeadsetDevice.DeviceIndex = devicelist.FindIndex(x => x.DeviceId == UpdatesViewModel.modiHeadsetDevice.DeviceId);
                                        UpdatesViewModel.modiHeadsetDevice.UpdateFileName = Resources.SelectFirmware;
                                    }
                                }
                            }
                        }
                    }
                }

                // These last steps run for every matched device, whatever its adapter value, after
                // any paired device has been handled.
                UpdatesViewModel.currentDevice.UpdateFileName = Resources.SelectFirmware;

                // Same name-to-file rule as above, applied to the current device's product
                // picture.
                var productname1 = UpdatesViewModel.currentDevice.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_');
                var imagePath1 = pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\UpdatesImages\\" + productname1 + ".png";

                UpdatesViewModel.currentDevice.ProductImage = File.Exists(imagePath1) ? new BitmapImage
                                     (new Uri(imagePath1)) : new BitmapImage
                                     (new Uri(defaultDeviceImagePath));

                // Normal_Click is called with a new throwaway object as its argument.
                OptionsMenuViewModel.Normal_Click(new object());

                CommonService.LogMsg("Device Id is received and current device is updated");
            }
            else {
                // Same warning as when the details name no connected device, but here the payload
                // was never parsed.
                UpdateViewModel.WarningMessageForUpdate = Visibility.Visible;
                UpdateViewModel.WarningMessage = Resources.SilentUpdate_Progress;
            }
        }
    }
}
