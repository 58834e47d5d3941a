using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using HeadSetupProUI.Common;
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;
using HeadSetupProUI.PopupWindows;
using HeadSetupProUI.Properties;
using Microsoft.Win32;

namespace HeadSetupProUI.ViewModel
{
    public partial class UpdatesViewModel : ViewModelBase
    {
        #region Declarations
        /// <summary>
        /// This field is public and mutable, so any holder of this view model can change it.
        /// </summary>
        public string customText = string.Empty;
        /// <summary>
        /// string to store the common application data path
        /// </summary>
        private string pathTillNamespace = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        /// <summary>
        /// string to store the local folder path
        /// </summary>
        private string localFolderPath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();
        /// <summary>
        /// Each UpdatesViewModel builds its own MainWindowViewModel here instead of receiving a
        /// shared one. State in this copy is separate from any other MainWindowViewModel instance.
        /// </summary>
        private MainWindowViewModel mainWindowViewModel = new MainWindowViewModel();
        /// <summary>
        /// variable for hyper link command
        /// </summary>
        private ICommand HyperlinkKeyCmd;
        /// <summary>
        /// variable for update command
        /// </summary>
        private ICommand UpdateKeyCmd;
        /// <summary>
        /// variable for cloud update all command
        /// </summary>
        private ICommand CloudUpdateAllKeyCmd;
        /// <summary>
        /// variable for back command
        /// </summary>
        private ICommand BackKeyCmd;
        /// <summary>
        /// variable for browse command
        /// </summary>
        private ICommand BrowseKeyCmd;
        /// <summary>
        /// variable for local update all command
        /// </summary>
        private ICommand LocalUpdateAllKeyCmd;
        /// <summary>
        /// variable for remove command
        /// </summary>
        private ICommand RemoveKeyCmd;
        /// <summary>
        /// String to store default deviceimage path
        /// </summary>
        private string defaultDeviceImagePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Fenlanix\\HeadSetup Pro\\Images\\UpdatesImages\\AldeZa_S.png";
        /// <summary>
        /// UpdateInfo object to currentdevice
        /// </summary>
        public static UpdateInfo currentDevice = null;
        /// <summary>
        /// List to store the connected devices
        /// </summary>
        public static List<HeadSetupProUI.Model.Device.DeviceInfo> connectedDevicesList = new List<HeadSetupProUI.Model.Device.DeviceInfo>();
        /// <summary>
        /// List to store the force update devices
        /// </summary>
        public static List<HeadSetupProUI.Model.UpdateInfo> forceUpdatesList = new List<UpdateInfo>();
        /// <summary>
        /// list to store update devices
        /// </summary>
        public static List<HeadSetupProUI.Model.UpdateInfo> updateDevicesList = new List<HeadSetupProUI.Model.UpdateInfo>();
        /// <summary>
        /// list to store cloud update devices
        /// </summary>
        public static List<HeadSetupProUI.Model.UpdateInfo> cloudUpdateDevicesList = new List<HeadSetupProUI.Model.UpdateInfo>();
        /// <summary>
        /// list to store local update devices
        /// </summary>
        public static List<HeadSetupProUI.Model.UpdateInfo> localUpdateDevicesList = new List<HeadSetupProUI.Model.UpdateInfo>();
        /// <summary>
        /// list to store devices with safe mode operation required
        /// </summary>
        public static List<HeadSetupProUI.Model.UpdateInfo> safeModeUpdateDeviceList = new List<HeadSetupProUI.Model.UpdateInfo>();
        /// <summary>
        /// list to store successfully updated devices
        /// </summary>
        public static List<HeadSetupProUI.Model.UpdateInfo> successfullUpdateDevicesList = new List<HeadSetupProUI.Model.UpdateInfo>();
        /// <summary>
        /// list to store failure update devices
        /// </summary>
        public static List<HeadSetupProUI.Model.UpdateInfo> failureUpdateDevicesList = new List<HeadSetupProUI.Model.UpdateInfo>();
        /// <summary>
        /// list to store successful update information
        /// </summary>
        public static List<UpdateInfo> updateSuccessfulList = new List<UpdateInfo>();
        /// <summary>
        /// list to store forced update devices
        /// </summary>
        public static System.Collections.Generic.List<string> forceUpdates;
        /// <summary>
        /// This is the backing field for IsSilentUpdate, which raises change notification whenever
        /// it is set.
        /// </summary>
        private bool isSilentUpdate;
        /// <summary>
        /// variable to store one hour time
        /// </summary>
        private DateTime oneHourTime;
        /// <summary>
        /// dispatcher timer of one hour
        /// </summary>
        public static System.Windows.Threading.DispatcherTimer oneHourTimer;
        /// <summary>
        /// UpdateInfo object to store 151DECT HeadSet device
        /// </summary>
        public static UpdateInfo dectHeadSetDevice = null;

        /// <summary>
        /// UpdateInfo object to store 151DECT Base Device
        /// </summary>
        public static UpdateInfo dectBaseDevice = null;
        /// <summary>
        /// UpdateInfo object to store connexant device
        /// </summary>
        public static UpdateInfo connexantDevice = null;

        /// <summary>
        /// UpdateInfo object to store MB Pro modi/Hystreet modi device
        /// </summary>
        public static UpdateInfo modiBaseDevice = null;
        /// <summary>
        /// UpdateInfo object to store MB Pro modi/Hystreet modi device
        /// </summary>
        public static UpdateInfo modiHeadsetDevice = null;
        /// <summary>
        /// These window fields start as null and are set only when the matching popup is opened.
        /// </summary>
        private DeviceUpdateStatusWindow deviceUpdateStatusWindow = null;
        private ConnectDeviceWindow connnectDeviceWindow = null;
        private MBConnectDeviceWindow mbConnnectdeviceWindow = null;
        /// <summary>
        /// The worker is null until a background task is started.
        /// </summary>
        private BackgroundWorker worker = null;
        private RemoveDeviceWindow removeDeviceWindow = null;
        /// <summary>
        /// This holds the recovery entries used by the device recovery flow.
        /// </summary>
        private List<HeadSetupProUI.Model.DeviceRecovery> _recoveryDeviceList;
        private DeviceRecoveryViewModel drvm;
        /// <summary>
        /// This map is static, so every instance of this view model shares one language lookup for
        /// the agent update.
        /// </summary>
        private static Dictionary<string, string> agentUpdateLanguageMap;
        /// <summary>
        /// The agent update process handle is kept per instance.
        /// </summary>
        private Process agentUpdateProcess;
        /// <summary>
        /// This backing field starts false, so the cloud button is disabled until code enables it.
        /// </summary>
        private bool isCloudUpdateAllButtonEnabled;
        /// <summary>
        /// This backing field starts false, so the local button is disabled until a file is chosen
        /// for a device.
        /// </summary>
        private bool isLocalUpdateAllButtonEnabled;
        /// <summary>
        /// This field is never initialized, so its default value is Visibility.Visible, the enum's
        /// zero value.
        /// </summary>
        private Visibility isNormalModeVisible;

        #endregion Declarations
        #region Properties
        /// <summary>
        /// Gets or sets the IsSilentUpdate
        /// </summary>
        public bool IsSilentUpdate
        {
            get
            {
                return isSilentUpdate;
            }
            set
            {
                isSilentUpdate = value;
                // The name passed here must match the property name exactly, or bindings will not
                // refresh.
                OnPropertyChanged("IsSilentUpdate");
            }

        }

        /// <summary>
        /// Gets or sets the Updatedevices
        /// </summary>
        public ObservableCollection<HeadSetupProUI.Model.UpdateInfo> UpdateDevices
        {
            get
            {
                return _updateDevices;
            }
            set
            {
                _updateDevices = value;
                // Assigning a new collection raises change notification so bindings move to it.
                // Changes to items inside the collection notify through ObservableCollection
                // instead.
                OnPropertyChanged("UpdateDevices");
            }
        }



        /// <summary>
        /// Gets or sets the IsCloudUpdateAllButtonEnabled
        /// </summary>
        public bool IsCloudUpdateAllButtonEnabled
        {
            get
            {
                return isCloudUpdateAllButtonEnabled;
            }
            set
            {
                isCloudUpdateAllButtonEnabled = value;
                OnPropertyChanged("IsCloudUpdateAllButtonEnabled");
            }
        }

        /// <summary>
        /// Gets or sets IsLocalUpdateAllButtonEnabled
        /// </summary>
        public bool IsLocalUpdateAllButtonEnabled
        {
            get
            {
                return isLocalUpdateAllButtonEnabled;
            }
            set
            {
                isLocalUpdateAllButtonEnabled = value;
                OnPropertyChanged("IsLocalUpdateAllButtonEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the IsNormalModeVisible
        /// </summary>
        public Visibility IsNormalModeVisible
        {
            get
            {
                return isNormalModeVisible;
            }
            set
            {
                isNormalModeVisible = value;
                OnPropertyChanged("IsNormalModeVisible");
            }
        }

        /// <summary>
        /// Gets or sets the IsUpdateFromFileVisible
        /// </summary>
        public Visibility IsUpdateFromFileVisible
        {
            get
            {
                return isUpdateFromFileVisible;
            }
            set
            {
                isUpdateFromFileVisible = value;
                OnPropertyChanged("IsUpdateFromFileVisible");
            }
        }

        /// <summary>
        /// Gets or sets the IsLocalUpgradeChecked
        /// </summary>
        public bool IsLocalUpgradeChecked
        {
            get
            {
                return isLocalUpgradeChecked;
            }
            set
            {
                isLocalUpgradeChecked = value;
                OnPropertyChanged("IsLocalUpgradeChecked");
            }
        }
        /// <summary>
        /// Gets or sets the IsCloudUpgradeChecked
        /// </summary>
        public bool IsCloudUpgradeChecked
        {
            get
            {
                return isCloudUpgradeChecked;
            }
            set
            {
                isCloudUpgradeChecked = value;
                OnPropertyChanged("IsCloudUpgradeChecked");
            }
        }

        /// <summary>
        /// Gets or sets the back button enabled
        /// </summary>
        public bool BackButtonEnabled
        {
            get
            {
                return backButtonEnabled;
            }
            set
            {
                backButtonEnabled = value;
                OnPropertyChanged("BackButtonEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the Warning MessageFor Update
        /// </summary>
        public Visibility WarningMessageForUpdate
        {
            get
            {
                return warningMessageForUpdate;
            }
            set
            {
                warningMessageForUpdate = value;
                OnPropertyChanged("WarningMessageForUpdate");
            }
        }

        /// <summary>
        /// To Display a warning message
        /// </summary>
        private string warningMessage;

        /// <summary>
        /// Gets or sets the WarningMessage
        /// </summary>
        public string WarningMessage
        {
            get
            {
                return warningMessage;
            }
            set
            {
                warningMessage = value;
                OnPropertyChanged("WarningMessage");
            }
        }
        /// <summary>
        /// Gets or sets the Locaal Update All button text
        /// </summary>
        public string LocalUpdateAllButtonText
        {
            get
            {
                return localUpdateAllButtonText;
            }
            set
            {
                localUpdateAllButtonText = value;
                OnPropertyChanged("LocalUpdateAllButtonText");
            }
        }
        /// <summary>
        /// Gets or sets the Cloud Update All button text
        /// </summary>
        public string CloudUpdateAllButtonText
        {
            get
            {
                return cloudUpdateAllButtonText;
            }
            set
            {
                cloudUpdateAllButtonText = value;
                OnPropertyChanged("CloudUpdateAllButtonText");
            }
        }

        /// <summary>
        /// Gets or sets the hyper link command
        /// </summary>
        public ICommand HyperLinkCmd
        {
            get
            {
                return HyperlinkKeyCmd;
            }
        }

        /// <summary>
        /// Gets or sets the update command
        /// </summary>
        public ICommand UpdateCmd
        {
            get
            {
                return UpdateKeyCmd;
            }
        }

        /// <summary>
        /// Gets or sets the  cloud update all command
        /// </summary>
        public ICommand CloudUpdateAllCmd
        {
            get
            {
                return CloudUpdateAllKeyCmd;
            }
        }
        /// <summary>
        /// Gets or sets the back command
        /// </summary>
        public ICommand BackCmd
        {
            get
            {
                return BackKeyCmd;
            }
        }
        /// <summary>
        /// Gets or sets the browse command
        /// </summary>
        public ICommand BrowseCmd
        {
            get
            {
                return BrowseKeyCmd;
            }
        }
        /// <summary>
        /// Gets or sets the locals update all command
        /// </summary>
        public ICommand LocalUpdateAllCmd
        {
            get
            {
                return LocalUpdateAllKeyCmd;
            }
        }

        /// <summary>
        /// Gets or sets the remove command
        /// </summary>
        public ICommand RemoveCmd
        {
            get
            {
                return RemoveKeyCmd;
            }
        }

        /// <summary>
        /// list having devices that supports SP functionality
        /// </summary>
        List<string> SpDevices = new List<string>() { "Fenlanix_SP_10", "Fenlanix_SP_10_for_Lync", "Fenlanix_SP_20", "Fenlanix_SP_20_for_Lync", "Fenlanix_CEHS-CI_02" };
        #endregion Properties

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the UpdatesViewModel class
        /// </summary>
        public UpdatesViewModel()
        {
            try
            {
                // The view model registers itself through UpdateViewModel before the commands are
                // built. Code that reads that reference can therefore see this instance while its
                // commands are still null.
                UpdateViewModel = this;

                // Each command pairs a click handler with a can-execute check. CanRemoveClick and
                // CanLocalUpdateAllClick always return true, so enabling for those buttons comes
                // from bound properties such as IsLocalUpdateAllButtonEnabled.
                HyperlinkKeyCmd = new RelayCommand(ReleaseNotes_Click, CanHyperlinkClick);
                UpdateKeyCmd = new RelayCommand(UpdateDevice_Click, CanUpdate);
                BackKeyCmd = new RelayCommand(BackButton_Click, CanBackButtonExecute);
                CloudUpdateAllKeyCmd = new RelayCommand(CloudUpdateAllButton_Click, CanCloudUpdateAllClick);
                BrowseKeyCmd = new RelayCommand(Browse_Click, CanBrowseClick);
                LocalUpdateAllKeyCmd = new RelayCommand(LocalUpdateAllButton_Click, CanLocalUpdateAllClick);
                RemoveKeyCmd = new RelayCommand(Remove_Click, CanRemoveClick);
            }
            catch (Exception exc)
            {
                // A failure here is only logged, so the view model can exist with some commands
                // left null. Buttons bound to a null command do nothing.
                CommonService.LogError("UpdatesViewModel : " + exc.Message + exc.StackTrace);
            }
        }
        #endregion Constructor

        /// <summary>
        /// The entry points below are native exports loaded from WebToolAgent.dll with the Cdecl
        /// calling convention. The declared signatures must match the native side exactly, or the
        /// stack will be corrupted at the call.
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IGetNewAgentExe(System.Text.StringBuilder newAgentExePath);

        /// <summary>
        /// IUpdatesForDevices writes the device ids into a caller-supplied StringBuilder and
        /// updates the postpone attempt count by reference. It returns the schedule id through an
        /// out parameter and a native pointer as its result.
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr IUpdatesForDevices(System.Text.StringBuilder deviceIds, ref int iPostponeAttempts, out int scheduleId);

        /// <summary>
        /// IRecoverDeviceAsync takes the file path, product name and mode as plain strings.
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IRecoverDeviceAsync(string filePath, string productname, string Mode);
        //native method to get the windowhandle of the main window
        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        static extern IntPtr GetForegroundWindow();

        //native method to get the processid from windowhandle
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int GetWindowThreadProcessId(IntPtr handle, out int processId);

        /// <summary>
        /// list to store udpate details of devivces required for local update
        /// </summary>
        private ObservableCollection<HeadSetupProUI.Model.UpdateInfo> _updateDevices = new ObservableCollection<HeadSetupProUI.Model.UpdateInfo>();

        /// <summary>
        /// for visibility of update from file
        /// </summary>
        private Visibility isUpdateFromFileVisible = Visibility.Collapsed;

        /// <summary>
        /// For back button enable or disable
        /// </summary>
        private bool backButtonEnabled = true;

        /// <summary>
        /// For warning message for update visibility
        /// </summary>
        private Visibility warningMessageForUpdate = Visibility.Hidden;

        /// <summary>
        /// For local update all button text changing
        /// </summary>
        private string localUpdateAllButtonText = Resources.UpdateButton;
        /// <summary>
        /// For cloud update all button text changing
        /// </summary>
        private string cloudUpdateAllButtonText = Resources.UpdateButton;

        #region Methods

        /// <summary>
        /// Checking whether to enable remove button or not
        /// </summary>
        /// <param name="obj">objet of update info</param>
        /// <returns>True or False</returns>
        private bool CanRemoveClick(object obj)
        {
            // This always returns true, so the Remove command is never disabled by its own check.
            return true;
        }

        /// <summary>
        /// Remove button click to clear the selected update file
        /// </summary>
        /// <param name="obj">object of updatae info</param>
        private void Remove_Click(object obj)
        {
            try
            {
                // The command parameter must be an UpdateInfo. Any other type throws
                // InvalidCastException, which is caught and logged below, so nothing is reset and
                // the button state is left as it was.
                UpdateInfo selectedItem = (UpdateInfo)obj;

                // Putting back the placeholder text marks this device as having no firmware file.
                // The Remove button is then hidden and Browse is shown again so the user can pick
                // another file.
                selectedItem.UpdateFileName = Resources.SelectFirmware;
                selectedItem.RemoveButtonVisibility = Visibility.Collapsed;
                selectedItem.BrowseButtonVisibility = Visibility.Visible;
                // Only items whose UpdateFileName differs from the SelectFirmware placeholder
                // count as having a file chosen, so resetting the selected item to that
                // placeholder first drops it from the count. The count runs over the static
                // updateDevicesList, not the bound UpdateDevices collection, so it is right only
                // while both hold the same UpdateInfo objects.
                int count = updateDevicesList.Where(x => x.UpdateFileName != Resources.SelectFirmware).Count();
                // Two or more selected files switch the local button to the "update all" wording;
                // one or zero keep the single "update" wording. For example, with three devices of
                // which two still have files after this removal, the count is 2 and the text is
                // UpdateAllButton.
                if (count > 1)
                {
                    LocalUpdateAllButtonText = Resources.UpdateAllButton;
                }
                else
                {
                    LocalUpdateAllButtonText = Resources.UpdateButton;
                }
                // The local update button stays enabled while at least one device still has a file
                // chosen. When the last file is removed the count is 0 and the button is disabled.
                IsLocalUpdateAllButtonEnabled = (count > 0) ? true : false;
            }
            catch (Exception exc)
            {
                CommonService.LogError("Remove_Click : " + exc.Message + exc.StackTrace);
            }
        }
        /// <summary>
        /// Checking whether to enable local update all button or not
        /// </summary>
        /// <param name="obj">object</param>
        /// <returns>True or false</returns>
        bool CanLocalUpdateAllClick(object obj)
        {
            // This always returns true, so only IsLocalUpdateAllButtonEnabled controls whether the
            // local button is enabled.
            return true;
        }
        #endregion Methods
    }

}
