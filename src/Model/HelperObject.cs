using HeadSetupProUI.Common;
using HeadSetupProUI.Constants;
using HeadSetupProUI.PopupWindows;
using HeadSetupProUI.ViewModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace HeadSetupProUI.Model
{
    /// <summary>
    /// Language model to have values related to languages available within the application.
    /// </summary>
    public class Language : ViewModelBase
    {
        private String languageName;
        /// <summary>
        /// Property to hold the language name.
        /// </summary>
        public String LanguageName
        {
            get
            {
                return languageName;
            }
            set
            {
                languageName = value;
                OnPropertyChanged("LanguageName");
            }
        }

        private String languageDisplayName;
        /// <summary>
        /// /// Property to hold the language display name.
        /// </summary>
        public String LanguageDisplayName
        {
            get { return languageDisplayName; }
            set
            {
                languageDisplayName = value;
                OnPropertyChanged("LanguageDisplayName");
            }
        }

        private String languageCode;
        /// <summary>
        /// /// Property to hold the language code.
        /// </summary>
        public String LanguageCode
        {
            get
            {
                return languageCode;
            }
            set
            {
                languageCode = value;
                OnPropertyChanged("LanguageCode");
            }
        }

        private BitmapImage languageIsCheckedImage;
        /// <summary>
        /// /// Property to hold the language checked image details. It is checked when current language and this language details match.
        /// </summary>
        public BitmapImage LanguageIsCheckedImage
        {
            get { return languageIsCheckedImage; }
            set
            {
                languageIsCheckedImage = value;
                OnPropertyChanged("LanguageIsCheckedImage");
            }
        }
    }

    /// <summary>
    /// Object created to hold details about paired device.
    /// </summary>
    public class PairedDevices : ViewModelBase
    {
        /// <summary>
        /// Property to hold name of the device.
        /// </summary>

        private String deviceName;
        public String DeviceName
        {
            get { return deviceName; }
            set
            {
                deviceName = value;
                // The tooltip is shown for a name wider than MaxWidth and collapsed again for one
                // that fits. An empty or null name skips the width measurement.
                if (!string.IsNullOrEmpty(deviceName) && ViewModelBase.SettingsViewModel.GetNumberOfPixelForDescription(deviceName).Width > MaxWidth)
                {
                    IsTooltipVisible = Visibility.Visible;
                    // The icon path is built from the folder holding the executing assembly, so
                    // the Logos folder has to sit beside the binary.
                    DeviceNameToolTip = new BitmapImage(new Uri(localFolderPath + CodeConstants.LogosPath + CodeConstants.ToolTipImage));
                }
                else
                {
                    IsTooltipVisible = Visibility.Collapsed;
                }
                OnPropertyChanged("DeviceName");
            }
        }

        private Visibility isLockedStatusVisible = Visibility.Collapsed;

        private Visibility isTooltipVisible = Visibility.Collapsed;

        private int maxWidth = 100;
        /// <summary>
        /// Property to hold the maximum width of the device name before a tooltip is shown.
        /// </summary>
        public int MaxWidth
        {
            get { return maxWidth; }
            set { maxWidth = value; }
        }

        private int? deviceIndex = null;
        /// <summary>
        /// /// Property to hold the index of the paired device.
        /// </summary>
        public int? DeviceIndex
        {
            get { return deviceIndex; }
            set { deviceIndex = value; }
        }

        private int? toggledDeviceIndex = null;
        /// <summary>
        /// /// Property to hold the index of the locked device.
        /// </summary>
        public int? ToggledDeviceIndex
        {
            get { return toggledDeviceIndex; }
            set { toggledDeviceIndex = value; }
        }

        private Boolean isSelected;
        /// <summary>
        /// Property to hold whether the paired device is the selected device or not.
        /// </summary>
        public Boolean IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        private string localFolderPath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();

        /// <summary>
        /// Property to hold the bitmap of the lock image.
        /// </summary>
        private BitmapImage lockedStatus;
        public BitmapImage LockedStatus
        {
            get { return lockedStatus; }
            set
            {
                lockedStatus = value;


                // The lock state comes from the image file name, so both icons must keep exactly
                // these names, compared case-sensitively. A null image or one without a UriSource
                // throws here before the change is raised.
                if (System.IO.Path.GetFileName(lockedStatus.UriSource.AbsolutePath).Equals(CodeConstants.LockModeImage))
                {
                    // In lock mode the remove button is hidden and the toggle moves right by two
                    // pixels to take up the freed space.
                    PairedDeviceLockToggleCommandMargin = "2,0";
                    CommonService.LogMsg("Visibility Collapsed from LockedStatus in PairedDevices" + lockedStatus.UriSource.AbsolutePath + "::" + IsRemoveDeviceVisible);
                    IsRemoveDeviceVisible = Visibility.Collapsed;

                }
                else if (System.IO.Path.GetFileName(lockedStatus.UriSource.AbsolutePath).Equals(CodeConstants.UnlockModeImage))
                {
                    CommonService.LogMsg("Visibility Visible from LockedStatus in PairedDevices" + lockedStatus.UriSource.AbsolutePath + " " + IsRemoveDeviceVisible);
                    IsRemoveDeviceVisible = Visibility.Visible;
                    // The remove icon is loaded only when the device becomes unlocked, so
                    // RemoveDevice stays null until then.
                    RemoveDevice = new BitmapImage(new Uri(localFolderPath + CodeConstants.LogosPath + CodeConstants.DeletePairedDeviceImage));
                    PairedDeviceLockToggleCommandMargin = "0,0";
                }
                OnPropertyChanged("LockedStatus");
            }
        }

        /// <summary>
        /// Property to hold the bitmap of the cross image.
        /// </summary>
        private BitmapImage removeDevice;
        public BitmapImage RemoveDevice
        {
            get { return removeDevice; }
            set
            {
                removeDevice = value;
                OnPropertyChanged("RemoveDevice");
            }
        }

        /// <summary>
        /// Property to hold the tooltip.
        /// </summary>
        private BitmapImage deviceNameToolTip;
        public BitmapImage DeviceNameToolTip
        {
            get { return deviceNameToolTip; }
            set
            {
                deviceNameToolTip = value;
                OnPropertyChanged("DeviceNameToolTip");
            }
        }


        /// <summary>
        /// Indicates whether to show the Remove Device button
        /// </summary>

        private Visibility isRemoveDeviceVisible;
        public Visibility IsRemoveDeviceVisible
        {
            get { return isRemoveDeviceVisible; }
            set
            {
                isRemoveDeviceVisible = value;
                OnPropertyChanged("IsRemoveDeviceVisible");
            }
        }


        private Visibility isSeparatorVisible;
        /// <summary>
        /// Property to hold whether a separator is visible or not.
        /// </summary>
        public Visibility IsSeparatorVisible
        {
            get
            {
                return isSeparatorVisible;
            }
            set
            {
                isSeparatorVisible = value;
                OnPropertyChanged("IsSeparatorVisible");
            }
        }

        /// <summary>
        /// Property to hold whether a lock image is visible or not.
        /// </summary>
        public Visibility IsLockedStatusVisible
        {
            get
            {
                return isLockedStatusVisible;
            }
            set
            {
                isLockedStatusVisible = value;
                OnPropertyChanged("IsLockedStatusVisible");
            }
        }


        /// <summary>
        /// Property to hold whether a tooltip is visible or not.
        /// </summary>
        public Visibility IsTooltipVisible
        {
            get
            {
                return isTooltipVisible;
            }
            set
            {
                isTooltipVisible = value;
                OnPropertyChanged("IsTooltipVisible");
            }
        }

        /// <summary>
        /// Margin in WPF thickness text form; the lock setter switches it between "2,0" and "0,0".
        /// </summary>
        private string pairedDeviceLockToggleCommandMargin = "0,0,0,0";
        public string PairedDeviceLockToggleCommandMargin
        {
            get
            {
                return pairedDeviceLockToggleCommandMargin;
            }
            set
            {
                pairedDeviceLockToggleCommandMargin = value;
                OnPropertyChanged("PairedDeviceLockToggleCommandMargin");
            }
        }

        /// <summary>
        /// [ICommand] property to hold the remove button click command.
        /// </summary>
        private ICommand pairedDeviceRemoveCommand;
        public ICommand PairedDeviceRemoveCommand
        {
            get
            {
                return pairedDeviceRemoveCommand ?? (pairedDeviceRemoveCommand = new RelayCommand(PairedDeviceRemoveButton_Click, CanPairedDeviceRemoveCommandExecute));
            }
        }

        /// <summary>
        /// [ICommand] property to hold the lock button click command.
        /// </summary>
        private ICommand pairedDeviceLockToggleCommand;
        public ICommand PairedDeviceLockToggleCommand
        {
            get
            {
                return pairedDeviceLockToggleCommand ?? (pairedDeviceLockToggleCommand = new RelayCommand(PairedDeviceLockButton_Click, CanPairedDeviceLockCommandExecute));
            }
        }

        /// <summary>
        /// Window object to provide the values to ManagePairedDevice window.
        /// </summary>
        public static ManagePairedDeviceWindow managePairedDeviceWindow;

        private DeviceSetting currentDeviceSetting;
        /// <summary>
        /// Property to hold the device settings which have to be modified.
        /// </summary>
        public DeviceSetting CurrentDeviceSetting
        {
            get { return currentDeviceSetting; }
            set { currentDeviceSetting = value; }
        }

        public PairedDevices(DeviceSetting dSetting)
        {
            CurrentDeviceSetting = dSetting;
        }

        /// <summary>
        /// Method performed on selection of Remove Device
        /// </summary>
        /// <param name="obj"></param>
        private void PairedDeviceRemoveButton_Click(object obj)
        {

            // A second click while the window is open does nothing; the field is cleared only when
            // that window closes.
            if (PairedDevices.managePairedDeviceWindow == null)
            {
                // Opening is queued on the dispatcher at Send priority, so the field stays null
                // until the delegate runs and rapid clicks in between can each queue a window.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Send, (Action)delegate ()
                {
                    PairedDevices.managePairedDeviceWindow = new ManagePairedDeviceWindow(this);
                    PairedDevices.managePairedDeviceWindow.Closing += ManagePairedDeviceWindow_Closing;
                    CommonService.PopUpWindow(PairedDevices.managePairedDeviceWindow);
                });
            }
        }

        /// <summary>
        /// Method performed on selection of Lock
        /// </summary>
        /// <param name="obj"></param>
        private void PairedDeviceLockButton_Click(object obj)
        {
            try
            {
                string configurationJSON = string.Empty;
                // The command parameter has to be a PairedDevices item; any other type throws and
                // ends up in the log below.
                PairedDevices pd = (PairedDevices)obj;
                // Serialises to, for example, {"Port":2,"DeviceFeature":"Lock"}; a null index
                // gives "Port":null.
                var jsonObject = new
                {
                    Port = pd.DeviceIndex,
                    DeviceFeature = "Lock"
                };
                configurationJSON = JsonConvert.SerializeObject(jsonObject);
                var pairedDevices = CurrentDeviceSetting.PairedDevices.ToList();
                // If no device in the list has the same index, this is null and the next line
                // throws, which is logged and stops the command from being sent.
                PairedDevices existingPairedDevice = pairedDevices.FirstOrDefault(x => x.DeviceIndex == pd.DeviceIndex);
                existingPairedDevice.ToggledDeviceIndex = pd.DeviceIndex;
                // Assigning a new collection instead of editing items in place replaces the device
                // list object that the settings hold.
                CurrentDeviceSetting.PairedDevices = new System.Collections.ObjectModel.ObservableCollection<PairedDevices>(pairedDevices);
                ViewModelBase.SettingsViewModel.ExecuteDeviceFeaturesCommand(CurrentDeviceSetting, configurationJSON);
            }
            catch (Exception ex)
            {
                CommonService.LogError("PairedDeviceLockButton_Click : " + ex.Message + ex.StackTrace);
            }
        }

        private void ManagePairedDeviceWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Releases the shared reference so that the next remove click can open a fresh window.
            managePairedDeviceWindow = null;
        }

        private bool CanPairedDeviceRemoveCommandExecute(object obj)
        {
            return true;
        }

        private bool CanPairedDeviceLockCommandExecute(object obj)
        {
            return true;
        }
    }

    /// <summary>
    /// Object to hold the Details of Paired Device.
    /// </summary>
    public class PairedDeviceData
    {
        /// <summary>
        /// Property to hold the device name of the paired device. 
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Property to hold the Status Lock/Unlock of the paired device.
        /// </summary>
        public string LockedStatus { get; set; }

        /// <summary>
        /// Property to hold the port data.
        /// </summary>
        public int Data { get; set; }
    }

    /// <summary>
    /// Object to hold the Details of Soft Phone.
    /// </summary>
    public class SoftPhone
    {
        /// <summary>
        /// Property which holds information about name of the soft phone.
        /// </summary>
        public string SPName { get; set; }

        /// <summary>
        /// Property which holds information about is call transferable or not.
        /// </summary>
        public bool IsCallTransferable { get; set; }
    }
    /// <summary>
    /// Object to hold the Details of Soft Phone Settings.
    /// </summary>
    public class SoftPhoneSettings
    {

        /// <summary>
        ///  Property to hold the Call Control Configurations.
        /// </summary>
        [JsonProperty("CCConfigs")]
        public List<Configuration> CCConfigs { get; set; }

        /// <summary>
        /// Property to hold the details about the soft phones.
        /// </summary>
        [JsonProperty("SPDetails")]
        public List<SoftPhone> SPDetails { get; set; }
    }
    /// <summary>
    /// Object to hold the Details of Device Updates.
    /// </summary>
    public class UpdateDetails
    {
        /// <summary>
        /// Property to hold the Action details.
        /// </summary>
        public string Action { get; set; }
        /// <summary>
        /// Property to hold the ForceUpdate details.
        /// </summary>
        public string ForceUpdate { get; set; }
        /// <summary>
        /// Property to hold the IProduct Name.
        /// </summary>
        public string IProduct { get; set; }
        /// <summary>
        /// Property to hold the ScheduledTime details.
        /// </summary>
        public string ScheduledTime { get; set; }
        /// <summary>
        /// Property to hold the Type details.
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// Property to hold the UpdateScheduler Id.
        /// </summary>
        public int UpdateSchedulerId { get; set; }

        /// <summary>
        /// Property to hold the URL for update
        /// </summary>
        public string UpdatesURL { get; set; }

        /// <summary>
        /// Property to hold the Upload Id details.
        /// </summary>
        public string UploadID { get; set; }

        /// <summary>
        /// Property to hold the Version details.
        /// </summary>
        public string Version { get; set; }


        /// <summary>
        /// Property to hold Download Status details.
        /// </summary>
        public string DownloadStatus { get; set; }

        /// <summary>
        /// Property to Update Deployed Time details.
        /// </summary>
        public string UpdateDeployedTime { get; set; }

        /// <summary>
        /// Property to hold Update Message details.
        /// </summary>
        public string UpdateMessage { get; set; }
    }
}
