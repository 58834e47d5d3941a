/*
 * Defines the settings page view model's state, its native agent entry points and the properties
 * the settings view binds to. The constructor registers the instance in the shared
 * ViewModelBase.SettingsViewModel slot. It then wraps the save, restore, configure and
 * disable-call-control handlers in RelayCommand objects, which the read-only command properties
 * expose. Almost every property setter stores its backing field and raises OnPropertyChanged with
 * the property's name so bound controls refresh. Setting SelectedDevice also drives the save
 * button and reboot message through UpdateSaveRestoreButton, using the last value stored in
 * IsCallBackRecieved. The static P/Invoke declarations hand configuration changes, resets, voice
 * prompt updates and device updates to WebToolAgent.dll.
 */
#region Using directives

using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using System.Collections.Generic;
using HeadSetupProUI.Common;
using System.Configuration;
using Xceed.Wpf.Toolkit;
using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;
using HeadSetupProUI.Model;
using HeadSetupProUI.View;
using System.Windows.Threading;
using HeadSetupProUI.Model.Device;
using System.Windows.Forms;
#endregion

namespace HeadSetupProUI.ViewModel
{
    /// <summary>
    /// View model for Settings page. Stores all settings of connected device and their corresponding data. 
    /// Take data from user , save it and send it to agent.
    /// </summary>
    public partial class SettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Resolved once per instance from Environment.SpecialFolder.CommonApplicationData, the
        /// machine-wide application data folder, rather than a per-user location.
        /// </summary>
        private string pathTillNamespace = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        /// <summary>
        /// Assembly.Location is the full file path of this assembly, so Directory.GetParent yields
        /// the folder that holds it, and ToString turns that DirectoryInfo into a path string.
        /// </summary>
        private string localFolderPath = Directory.GetParent(System.Reflection.Assembly.GetExecutingAssembly().Location).ToString();


        /// <summary>
        /// Starts true so the data grid takes mouse input until the view model turns hit testing
        /// off through DatagridHitTestVisibility.
        /// </summary>
        private bool _datagridHitTestVisibility = true;
        /// <summary>
        /// Kept as a string rather than a number and handed to the view unchanged through
        /// TabHeight.
        /// </summary>
        private string tabHeight = "391";
        /// <summary>
        /// Starts true and is only changed through LockStatus, which notifies the view.
        /// </summary>
        private bool lockstatus = true;
        /// <summary>
        /// Created up front so bindings see an empty collection instead of null before any device
        /// data arrives; replacing it through ConfigurationSettings raises a change notification.
        /// </summary>
        private ObservableCollection<DeviceConfigurationSettings> configurationSettings = new ObservableCollection<DeviceConfigurationSettings>();
        /// <summary>
        /// The four command fields are assigned only in the constructor; if that constructor throws
        /// before an assignment, the matching property returns null.
        /// </summary>
        private ICommand SaveKeyCmd;
        private ICommand RestoreKeyCmd;
        private ICommand ConfigureKeyCmd;
        private ICommand DisableCallControlKeyCmd;
        /// <summary>
        /// Public field with no change notification, so the view is not told when it changes; it is
        /// separate from the bindable SelectedDevice property.
        /// </summary>
        public DeviceConfigurationSettings deviceSelected = null;
        public List<DeviceConfigurationSettings> deviceConfigurationSettingsList;
        private DeviceConfigurationSettings generalConfigurationSettings = null;
        /// <summary>
        /// Static, so its value is shared across instances and is not reset
        /// by constructing a new view model.
        /// </summary>
        private static bool isCallTransferEnabled;
        private bool isRingtoneUploadStarted = false;
        private Visibility noDeviceConnectedLabel;
        private Visibility stackPanelVisibilityForSettings;
        private DeviceConfigurationSettings selectedDevice;
        /// <summary>
        /// Static like isCallTransferEnabled, so one value is shared by every instance of this view
        /// model.
        /// </summary>
        private static DeviceConfigurationSettings deltaSelectedDevice = null;
        /// <summary>
        /// Read by the SelectedDevice setter and passed to UpdateSaveRestoreButton each time a
        /// non-null device is selected.
        /// </summary>
        private bool isCallBackRecieved = false;
        /// <summary>
        /// Save starts disabled and Restore starts enabled; both change only through their
        /// properties.
        /// </summary>
        private bool isSaveButtonEnabled = false;
        private bool isRestoreButtonEnabled = true;
        private bool isDisableCCChecked;
        private bool isTabControlEnabled = true;
        private bool isPauseMediaChecked;
        private bool isAlwaysAudioChecked;
        /// <summary>
        /// All the optional group visibilities and the reboot message start collapsed, so these
        /// sections stay hidden until the view model shows them.
        /// </summary>
        private Visibility isDisableCCVisible = System.Windows.Visibility.Collapsed;
        private Visibility isDisableCCMessageVisible = System.Windows.Visibility.Collapsed;
        private Visibility isPauseMediaVisible = System.Windows.Visibility.Collapsed;
        private Visibility isAlwaysAudioVisible = System.Windows.Visibility.Collapsed;
        private Visibility isRebootMessageVisible = System.Windows.Visibility.Collapsed;
        private string rebootWarningMsg;
        private bool isPauseMediaEnabled;
        private bool isDisableCCEnabled;
        /// <summary>
        /// The always-on-audio checkbox starts enabled, unlike the pause-media and
        /// disable-call-control checkboxes, whose enabled flags default to false.
        /// </summary>
        private bool isAlwaysAudioEnabled = true;
        private bool isDisableCCLocked; 
        private bool isPauseMediaLocked;
        private int configTabSelectedIndex;
        private bool enableSettingsTabControl = false;
        /// <summary>
        /// The device settings file as last read, and the softphone template taken from it.
        /// </summary>
        private List<DeviceConfiguration> DEVICE_SETTINGS_CONFIGS;
        private DeviceConfigurationSettings DEVICE_FOR_SI;
        /// <summary>
        /// Change message for each voice prompt language option, filled by GetVoicePromptLanguage.
        /// </summary>
        private Dictionary<string, string> VpLanguageChangeMsg = new Dictionary<string, string>();
        /// <summary>
        /// Static, so the agent's voice prompt events in MainWindowViewModel read and clear them
        /// through the class.
        /// </summary>
        public static bool IsVPLangChangeCallbackOccured;
        /// <summary>
        /// Static, shared across instances in the same way as IsVPLangChangeCallbackOccured.
        /// </summary>
        public static string VP_LanguageChange_Success_Msg;
        private bool isAgentSaveCCConfigSent;
        private PopupWindows.ManagePairedDeviceWindow managePairedDeviceWindow;
        private PopupWindows.ColorPickerWindow colorPickerPopupWindow;



        /// <summary>
        /// Constructor of class.
        /// </summary>
        public SettingsViewModel()
        {
            // Any exception raised while the view model is set up is logged and swallowed, so
            // construction still completes, possibly with some command fields left null.
            try
            {
                // Runs before the commands are built, so the shared reference points at this
                // instance even if building a command later throws.
                ViewModelBase.SettingsViewModel = this;

                // Each RelayCommand pairs an execute handler with a can-execute predicate; the
                // predicate receives the same command parameter the view passes to the handler.
                SaveKeyCmd = new RelayCommand(new Action<object>(SaveButton_Click), param => CanSaveExecute(param));
                RestoreKeyCmd = new RelayCommand(new Action<object>(RestoreButton_Click), param => CanRestoreExecute(param));
                ConfigureKeyCmd = new RelayCommand(new Action<object>(ConfigureButton_Click), param => CanConfigureExecute(param));
                DisableCallControlKeyCmd = new RelayCommand(new Action<object>(DisableCallControl_Click), param => CanDisableCCExecute(param));
            }
            catch (Exception ex)
            {
                // The message and stack trace are joined with no separator into one log entry.
                CommonService.LogError("SettingsViewModel : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Native export from WebToolAgent.dll with the cdecl calling convention; with no CharSet
        /// given, the string arguments are marshaled as ANSI strings by default.
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ISetChangedConfigs(string deviceId, string newConfig);

        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IResetUserConfig(string deviceId ,string featureName);

        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ISetCCConfigSettings(string softphoneSettingsData, string softPhoneId);

        /// <summary>
        /// Takes no arguments, unlike IResetUserConfig, which is scoped to a device id and a
        /// feature name.
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IResetCCUserConfig();

        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IServiceIntfApplyConfig(string deviceid, string configName, string payload);

        /// <summary>
        /// By default the bool argument is marshaled as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IDeviceUpdateAsync(string filePath, string deviceId, string deviceAddress, string Mode, bool autoUpdate);

        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IConfigVPupdate(string deviceid);

        #region Properties

        /// <summary>
        /// Tab Height 
        /// </summary>
        public string TabHeight
        {
            get
            {
                return tabHeight;
            }

            set
            {
                tabHeight = value;
                // The name passed to OnPropertyChanged must match the property name exactly, or
                // bindings to TabHeight will not refresh; the same holds for every notifying
                // setter below.
                OnPropertyChanged("TabHeight");
            }
        }

        /// <summary>
        /// Lock Status
        /// </summary>
        public bool LockStatus
        {
            get
            {
                return lockstatus;
            }

            set
            {
                lockstatus = value;
                OnPropertyChanged("LockStatus");
            }
        }

        /// <summary>
        /// Datagrid Mouse Action
        /// </summary>
        public bool DatagridHitTestVisibility
        {
            get
            {
                return _datagridHitTestVisibility;
            }

            set
            {
                _datagridHitTestVisibility = value;
                OnPropertyChanged("DatagridHitTestVisibility");
            }
        }

        /// <summary>
        /// Flag to check whether ringtone uploader is started
        /// </summary>
        public bool IsRingtoneUploadStarted
        {
            get
            {
                return isRingtoneUploadStarted;
            }

            // This setter raises no change notification, so a view bound to
            // IsRingtoneUploadStarted is not updated when the flag changes.
            set
            {
                isRingtoneUploadStarted = value;
            }
        }

        /// <summary>
        /// Visibility of no device connect label
        /// </summary>
        public Visibility NoDeviceConnectedLabel
        {
            get
            {
                return noDeviceConnectedLabel;
            }

            set
            {
                noDeviceConnectedLabel = value;
                OnPropertyChanged("NoDeviceConnectedLabel");
            }
        }

        /// <summary>
        /// Visibility of setting panel
        /// </summary>
        public Visibility StackPanelVisibilityForSettings
        {
            get
            {
                return stackPanelVisibilityForSettings;
            }
            set
            {
                stackPanelVisibilityForSettings = value;
                OnPropertyChanged("StackPanelVisibilityForSettings");
            }
        }



        /// <summary>
        /// Stores collection of configs
        /// </summary>
        public ObservableCollection<DeviceConfigurationSettings> ConfigurationSettings
        {
            get
            {
                return configurationSettings;
            }

            set
            {
                configurationSettings = value;
                OnPropertyChanged("ConfigurationSettings");
            }
        }

        /// <summary>
        /// Selected Device
        /// </summary>
        public DeviceConfigurationSettings SelectedDevice
        {
            get
            {
                return selectedDevice;
            }

            set
            {
                // The field is stored and the notification raised before the button logic below
                // runs, so UpdateSaveRestoreButton already sees the new device.
                selectedDevice = value;
                OnPropertyChanged("SelectedDevice");
                if (selectedDevice != null)
                {
                    // Uses the current value of the isCallBackRecieved field, so the button state
                    // follows whatever IsCallBackRecieved was last set to.
                    UpdateSaveRestoreButton(isCallBackRecieved);
                }
                else
                {
                    // When the selection is cleared, the reboot message is hidden and Save is
                    // disabled; IsRestoreButtonEnabled is left as it is.
                    IsRebootMessageVisible = System.Windows.Visibility.Collapsed;
                    IsSaveButtonEnabled = false;
                }
            }
        }

        /// <summary>
        /// Callback flag
        /// </summary>
        public bool IsCallBackRecieved
        {
            get
            {
                return isCallBackRecieved;
            }
            set
            {
                // Setting this flag does not re-run UpdateSaveRestoreButton by itself; the new
                // value only takes effect the next time a non-null device is assigned to
                // SelectedDevice.
                isCallBackRecieved = value;
                OnPropertyChanged("IsCallBackRecieved");
            }
        }

        /// <summary>
        /// Save Button Enabled
        /// </summary>
        public bool IsSaveButtonEnabled
        {
            get
            {
                return isSaveButtonEnabled;
            }

            set
            {
                // Sets only the bound enabled state; whether the save command may run is decided
                // separately by CanSaveExecute.
                isSaveButtonEnabled = value;
                OnPropertyChanged("IsSaveButtonEnabled");
            }
        }

        /// <summary>
        /// Restore Button Enabled
        /// </summary>
        public bool IsRestoreButtonEnabled
        {
            get
            {
                return isRestoreButtonEnabled;
            }

            set
            {
                isRestoreButtonEnabled = value;
                OnPropertyChanged("IsRestoreButtonEnabled");
            }
        }

        /// <summary>
        /// Setting Tab Control Enabled
        /// </summary>
        public bool IsTabControlEnabled
        {
            get
            {
                return isTabControlEnabled;
            }

            set 
            {
                isTabControlEnabled = value;
                OnPropertyChanged("IsTabControlEnabled");
            }
        }

        /// <summary>
        /// Disable CC group visibility
        /// </summary>
        public Visibility IsDisableCCVisible
        {
            get
            {
                return isDisableCCVisible;
            }

            set
            {
                isDisableCCVisible = value;
                OnPropertyChanged("IsDisableCCVisible");
            }
        }

        /// <summary>
        /// Disable CC Message group visibility
        /// </summary>
        public Visibility IsDisableCCMessageVisible
        {
            get
            {
                return isDisableCCMessageVisible;
            }
            set
            {
                isDisableCCMessageVisible = value;
                OnPropertyChanged("IsDisableCCMessageVisible");
            }
        }

        /// <summary>
        /// Pause media group visibility
        /// </summary>
        public Visibility IsPauseMediaVisible
        {
            get
            {
                return isPauseMediaVisible;
            }
            set
            {
                isPauseMediaVisible = value;
                OnPropertyChanged("IsPauseMediaVisible");
            }
        }

        /// <summary>
        /// Always on audio group visiblity
        /// </summary>
        public Visibility IsAlwaysAudioVisible
        {
            get
            {
                return isAlwaysAudioVisible;
            }
            set
            {
                isAlwaysAudioVisible = value;
                OnPropertyChanged("IsAlwaysAudioVisible");
            }
        }

        /// <summary>
        /// Disable call control check box value
        /// </summary>
        public bool IsDisableCCChecked
        {
            get
            {
                return isDisableCCChecked;
            }

            set
            {
                // Assigning the checkbox value here only stores it and notifies the view; nothing
                // is sent to the agent from this setter.
                isDisableCCChecked = value;
                OnPropertyChanged("IsDisableCCChecked");
            }
        }

        /// <summary>
        /// Pause media check box value
        /// </summary>
        public bool IsPauseMediaChecked
        {
            get
            {
                return isPauseMediaChecked;
            }

            set
            {
                isPauseMediaChecked = value;
                OnPropertyChanged("IsPauseMediaChecked");
            }
        }

        /// <summary>
        /// Always on audio check box value
        /// </summary>
        public bool IsAlwaysAudioChecked
        {
            get
            {
                return isAlwaysAudioChecked;
            }

            set
            {
                isAlwaysAudioChecked = value;
                OnPropertyChanged("IsAlwaysAudioChecked");
            }
        }

        /// <summary>
        /// Visibility of rebbot message
        /// </summary>
        public Visibility IsRebootMessageVisible
        {
            get
            {
                return isRebootMessageVisible;
            }

            set
            {
                isRebootMessageVisible = value;
                OnPropertyChanged("IsRebootMessageVisible");
            }
        }

        /// <summary>
        /// Reboot Warning Message to be displayed in settings page
        /// </summary>
        public string RebootWarningMsg
        {
            get
            {
                return rebootWarningMsg;
            }

            set
            {
                rebootWarningMsg = value;
                OnPropertyChanged("RebootWarningMsg");
            }
        }


        /// <summary>
        /// Pause media check box Enabled
        /// </summary>
        public bool IsPauseMediaEnabled
        {
            get
            {
                return isPauseMediaEnabled;
            }

            set
            {
                isPauseMediaEnabled = value;
                OnPropertyChanged("IsPauseMediaEnabled");
            }
        }

        /// <summary>
        /// Always on audio 
        /// </summary>
        public bool IsAlwaysAudioEnabled
        {
            get
            {
                return isAlwaysAudioEnabled;
            }

            set
            {
                isAlwaysAudioEnabled = value;
                OnPropertyChanged("IsAlwaysAudioEnabled");
            }
        }

        /// <summary>
        /// Disable CC check box Enabled
        /// </summary>
        public bool IsDisableCCEnabled
        {
            get
            {
                return isDisableCCEnabled;
            }

            set
            {
                isDisableCCEnabled = value;
                OnPropertyChanged("IsDisableCCEnabled");
            }
        }

        /// <summary>
        /// CC control whether option is locked
        /// </summary>
        public bool IsDisableCCLocked
        {
            get
            {
                return isDisableCCLocked;
            }

            set
            {
                // Kept separate from IsDisableCCEnabled, so the locked state and the enabled state
                // can be set independently of each other.
                isDisableCCLocked = value;
                OnPropertyChanged("IsDisableCCLocked");
            }
        }

        /// <summary>
        /// Pause media option is locked
        /// </summary>
        public bool IsPauseMediaLocked
        {
            get
            {
                return isPauseMediaLocked;
            }

            set
            {
                isPauseMediaLocked = value;
                OnPropertyChanged("IsPauseMediaLocked");
            }
        }

        /// <summary>
        /// Store currently index of the Config tab
        /// </summary>
        public int ConfigTabSelectedIndex
        {
            get
            {
                return configTabSelectedIndex;
            }
            set
            {
                // Stores whatever index is assigned, with no range check against the number of
                // tabs.
                configTabSelectedIndex = value;
                OnPropertyChanged("ConfigTabSelectedIndex");
            }
        }

        /// <summary>
        /// When device connected, this value will be true thereby enabling device settings
        /// </summary>
        public bool EnableSettingsTabControl
        {
            get
            {
                return enableSettingsTabControl;
            }
            set
            {
                // Unlike most setters, this one raises no change notification, so a binding to
                // EnableSettingsTabControl reads only the value present when the binding is
                // evaluated.
                enableSettingsTabControl = value;
            }
        }

        /// <summary>
        /// Read-only: the view binds to this property, and the command it returns is the one
        /// created in the constructor.
        /// </summary>
        public ICommand SaveCmd
        {
            get { return this.SaveKeyCmd; }
        }

        public ICommand RestoreCmd
        {
            get { return this.RestoreKeyCmd; }
        }

        public ICommand ConfigureCmd
        {
            get { return this.ConfigureKeyCmd; }
        }

        public ICommand DisableCallControlCmd
        {
            get { return this.DisableCallControlKeyCmd; }
        }
        #endregion

    }
}
