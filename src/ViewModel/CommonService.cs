/*
 * Connects the WPF views to a native agent library. It reads the connected-device array and agent
 * version data over P/Invoke, turns each device into UpdateInfo or Details rows with version,
 * color, image and button state, and drives the popup, release-notes and About windows.
 * GetAgentNewVersion and GetAgentReleaseNotes store the agent's new version and release-notes path
 * in static fields. SetAgentUpdates, SetAgentDetails and ShowReleaseNotes read those fields later,
 * so the two fetches must run first. Window references and the IsControlEnabled and
 * IsCallControlAvailable flags are static and shared by all instances. Most methods catch their
 * own exceptions, send them to LogError and return a default or partly built result.
 */
using HeadSetupProUI.Constants;
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;
using HeadSetupProUI.PopupWindows;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows.Controls;

namespace HeadSetupProUI.ViewModel
{
    /// <summary>
    /// Instance methods rely on the per-instance folder paths and view model. Static members hold
    /// the shared window references, the cached agent data and the gating flags for every instance.
    /// </summary>
    public class CommonService
    {
        /// <summary>
        /// Folder of the running assembly. The Logos images for the version and default-headset
        /// indicators are loaded relative to it.
        /// </summary>
        private string localFolderPath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();
        /// <summary>
        /// Machine-wide CommonApplicationData root. Product images and the installed-version file
        /// are read from fixed subfolders under it.
        /// </summary>
        private string pathTillNamespace = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

        /// <summary>
        /// Each CommonService builds its own MainWindowViewModel here. It is used only for the
        /// balloon popups in ShowReleaseNotes and GetConfigObject.
        /// </summary>
        private MainWindowViewModel mainWindowViewModel = new MainWindowViewModel();
        /// <summary>
        /// Per-user LocalApplicationData root, where GetConfigObject looks for the user preference
        /// file.
        /// </summary>
        private static string localAppDataFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        /// <summary>
        /// One shared release notes window. ShowReleaseNotes creates it on demand, and its Closing
        /// handler resets this field to null so the next call builds a fresh one.
        /// </summary>
        public static ReleaseNotesWindow releaseNoteWindow = null;

        /// <summary>
        /// One shared About window, created by ShowAboutWindow and cleared by aboutWindow_Closing.
        /// </summary>
        public static AboutWindow aboutWindow = null;

        /// <summary>
        /// Holds the result of the last GetAgentNewVersion call. SetAgentUpdates and
        /// SetAgentDetails read it, so it stays empty until that call has run.
        /// </summary>
        public static string agentNewVersion = string.Empty;

        /// <summary>
        /// Holds the path from the last GetAgentReleaseNotes call. It is used for the agent row and
        /// by ShowReleaseNotes when the selected row is the agent.
        /// </summary>
        public static string agentReleaseNotesPath = string.Empty;

        /// <summary>
        /// While this is false, ConvertDeviceInfoListToDetailInfoList never sets the default
        /// headset indicator on any row.
        /// </summary>
        public static bool IsCallControlAvailable = false;

        /// <summary>
        /// Gate for presenting an update. Without it, device and agent update rows get no
        /// new-version highlight and no visible update button. SetAgentDetails does not consult it.
        /// </summary>
        public static bool IsControlEnabled = false;

        /// <summary>
        /// The native exports use the Cdecl convention. String arguments are marshaled with
        /// DllImport's default ANSI charset.
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]

        public static extern void IUILog(string logMsg);

        /// <summary>
        /// Error-level counterpart of IUILog; LogError calls it.
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]

        public static extern void IUILogError(string logErrorMsg);

        /// <summary>
        /// The native side writes the available agent version into the supplied StringBuilder, and
        /// the buffer's capacity bounds what it can write.
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]

        public static extern void IGetNewAgentVersion(StringBuilder agentNewVersion);

        /// <summary>
        /// Returns a pointer to DeviceInfo structures laid out back to back and writes their count
        /// into noOfDevices. GetConnectedDevices walks this block.
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]

        public static extern IntPtr IExposeDatatoUI(ref int noOfDevices);

        /// <summary>
        /// Fills the buffer with the agent release notes file path. GetAgentReleaseNotes supplies a
        /// 4096-character buffer.
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]

        public static extern void ICfgMgrGetAgentReleaseNotesPath(StringBuilder agentReleaseNotesPath);

        /// <summary>
        /// Sends softphone settings to the native agent as a single string.
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]

        public static extern void ISetCCConfigSettings(string softphoneSettingsData);

        /// <summary>
        /// Builds the agent's own row for the updates table from the installed-version file and the
        /// cached new version. Example: current 2.1.0 and new 2.3.0 with IsControlEnabled set gives
        /// the highlighted new-version row; 2.3.0 against 2.3.0 gives the up-to-date row. If a
        /// version string does not parse, System.Version throws, the catch logs it, and the partly
        /// filled row is still returned.
        /// </summary>
        public UpdateInfo SetAgentUpdates()
        {
            UpdateInfo agent = new UpdateInfo();
            try
            {
                // Image URI under common application data. Whether the file exists is not checked
                // here.
                agent.ProductImage = new BitmapImage(new Uri(pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\UpdatesImages\\AldeZa_S.png"));
                // The symbol from GetTradeMarkSymbol is inserted at index 9 of the localized
                // product name. A name shorter than nine characters makes Insert throw, which
                // lands in the catch below.
                agent.ProductName = HeadSetupProUI.Properties.Resources.HeadSetupPro.Insert(9, GetTradeMarkSymbol());
                agent.IsUsb = true;
                agent.CurrentVersion = GetAgentCurrentVersion();
                agent.NewVersion = agentNewVersion;
                agent.ReleaseNotesPath = agentReleaseNotesPath;
                agent.ProductNameColumnWidth = 90;
                agent.DeviceIndex = 0;// Intentionally using this for arrow keys navigation in the ReferesTable updates page.
                // Gives the localized release-notes text when the cached path names an existing
                // file. Otherwise it gives the "-" placeholder, which ShowReleaseNotes treats as
                // meaning no notes.
                agent.ReleaseNotes = GetReleaseNotes(agent.ReleaseNotesPath);
                agent.DevicePath = string.Empty;
                // Both strings must be non-blank before System.Version is built from them, because
                // an empty string would make the constructor throw.
                if (!string.IsNullOrWhiteSpace(agent.CurrentVersion) && !string.IsNullOrWhiteSpace(agent.NewVersion))
                {
                    // Version compares component by component, so 2.10.0 counts as newer than
                    // 2.9.0, unlike a plain string comparison.
                    if (new System.Version(agent.CurrentVersion) < new System.Version(agent.NewVersion) && IsControlEnabled)
                    {
                        agent.IsButtonEnabled = true;
                        agent.IsUpdateButtonVisible = Visibility.Visible;
                        agent.NewVersionImage = new BitmapImage(new Uri(localFolderPath + "\\Logos\\NewVersionImage.png"));
                        var brushConverter = new BrushConverter();
                        agent.NewVersionColor = (Brush)brushConverter.ConvertFrom("#62B8E8");
                        agent.NewVersionFontWeight = FontWeights.SemiBold;
                    }
                    else if(new System.Version(agent.CurrentVersion) >= new System.Version(agent.NewVersion))
                    {
                        // Reached when the installed version is equal or newer. If the installed
                        // version is older but IsControlEnabled is false, neither branch runs, and
                        // the row keeps the raw new version with the default button state.
                        agent.IsButtonEnabled = false;
                        agent.NewVersion = HeadSetupProUI.Properties.Resources.UpToDate;
                        agent.NewVersionImage = new BitmapImage(new Uri(localFolderPath + "\\Logos\\UpdatedVersionImage.png"));
                        var brushConverter = new BrushConverter();
                        agent.NewVersionColor = (Brush)brushConverter.ConvertFrom("#36362D");
                    }
                }
                // Covers the case where no new version was fetched, because GetAgentNewVersion has
                // not run or returned nothing; the row is then shown as up to date. After the
                // equal-or-newer branch, NewVersion already holds the up-to-date text, so this
                // block does not run as well.
                if (string.IsNullOrWhiteSpace(agent.NewVersion))
                {
                    agent.IsButtonEnabled = false;
                    agent.NewVersion = HeadSetupProUI.Properties.Resources.UpToDate;
                    agent.NewVersionImage = new BitmapImage(new Uri(localFolderPath + "\\Logos\\UpdatedVersionImage.png"));
                    var brushConverter = new BrushConverter();
                    agent.NewVersionColor = (Brush)brushConverter.ConvertFrom("#36362D");
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("SetAgentUpdates: " + ex.Message + ex.StackTrace);
            }
            return agent;
        }

        /// <summary>
        /// Builds the agent's row for the details view. It uses the same version comparison as
        /// SetAgentUpdates, but without the IsControlEnabled condition and without images or
        /// colors. A newer available version enables the button and sets the release-notes link
        /// text; otherwise the notes are empty.
        /// </summary>
        public Details SetAgentDetails() 
        {
            Details agent = new Details();
            try
            {
                // Image URI under common application data, in the details images folder.
                agent.ProductImage = new BitmapImage(new Uri(pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\DetailsImages\\AldeZa_S.png"));
                // Same insertion at index 9 as in SetAgentUpdates, with the same failure if the
                // name is shorter.
                agent.ProductName = HeadSetupProUI.Properties.Resources.HeadSetupPro.Insert(9, GetTradeMarkSymbol());
                agent.IsUsb = true;
                agent.CurrentVersion = GetAgentCurrentVersion();
                agent.NewVersion = agentNewVersion;
                agent.ReleaseNotesPath = agentReleaseNotesPath;
                // The agent row never shows a device ID.
                agent.DeviceIdVisible = Visibility.Collapsed;
                if (!String.IsNullOrEmpty(agent.CurrentVersion) && !String.IsNullOrEmpty(agent.NewVersion))
                {
                    if (new System.Version(agent.CurrentVersion) < new System.Version(agent.NewVersion))
                    {
                        agent.IsButtonEnabled = true;
                        agent.ReleaseNotes = HeadSetupProUI.Properties.Resources.ReleaseNotesText;
                    }
                    else if (new System.Version(agent.CurrentVersion) >= new System.Version(agent.NewVersion))
                    {
                        agent.IsButtonEnabled = false;
                        agent.ReleaseNotes =  string.Empty;
                    }
                }
                // When no new version was fetched, the button stays disabled whatever the version
                // comparison would have produced.
                if (String.IsNullOrEmpty(agent.NewVersion))
                {
                    agent.IsButtonEnabled = false;
                }
               
            }
            catch (Exception ex)
            {
                CommonService.LogError("SetAgentDetails: " + ex.Message + ex.StackTrace);
            }
            return agent;
        }

        /// <summary>
        /// This method is used to log errors to log file.
        /// </summary>
        /// <param name="message"></param>
        public static void LogError(string message)
        {
            // Once MainWindowViewModel.IsApplicationExit is set, the native logger is skipped. Any
            // exception from the native call is swallowed, so logging never throws back into the
            // many catch blocks that call this method.
            try
            {
                if (!MainWindowViewModel.IsApplicationExit)
                {
                    IUILogError(message);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This method is used to log informations in the log file.
        /// </summary>
        /// <param name="message"></param>
        public static void LogMsg(string message)
        {
            // Same exit guard and exception swallowing as LogError, but sent to the
            // information-level native log.
            try
            {
                if (!MainWindowViewModel.IsApplicationExit)
                {
                    IUILog(message);
                }
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Reads the installed agent version from a JSON file under common application data and
        /// returns the value of its first property. It returns an empty string when the file is
        /// missing or cannot be parsed.
        /// </summary>
        public String GetAgentCurrentVersion()
        {
            string agentCurrentVersion = string.Empty;
            try
            {
                string installationPath = Path.Combine(pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Config\\", "HeadSetupProVersion.dat");

                if (File.Exists(installationPath))
                {
                    string userpreferences;
                    // FileShare.ReadWrite lets the read succeed while another process has the file
                    // open for writing.
                    using (Stream stream = File.Open(installationPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        userpreferences = reader.ReadToEnd();
                    }
                    JObject jsonObject = JObject.Parse(userpreferences);
                    // First is the object's first property and Last is that property's value. For
                    // content such as {"Version":"3.4.1"} this returns "3.4.1"; only the
                    // property's position matters, not its name.
                    agentCurrentVersion = jsonObject.First.Last.ToString();
                }
            }
            catch(Exception ex)
            {
                CommonService.LogError("GetAgentCurrentVersion: " + ex.Message + ex.StackTrace);
            }
            return agentCurrentVersion;
        }

        /// <summary>
        /// Asks the native agent for the available agent version, stores it in agentNewVersion and
        /// returns it. During application exit the native call is skipped and the stored value
        /// becomes an empty string, which later shows the agent as up to date.
        /// </summary>
        public static string GetAgentNewVersion()
        {
            try
            {
                // Passed with default capacity; the native side writes the version text into it.
                StringBuilder agentVersion = new StringBuilder();
                if (!MainWindowViewModel.IsApplicationExit)
                {
                    IGetNewAgentVersion(agentVersion);
                }
                agentNewVersion = agentVersion.ToString();
                LogMsg("Agent New Version : " + agentNewVersion);
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetAgentNewVersion: " + ex.Message + ex.StackTrace);
            }
            return agentNewVersion;
        }

        /// <summary>
        /// Fetches the agent release notes file path, not the notes text, into a 4096-character
        /// buffer. It stores the path in agentReleaseNotesPath and returns it; during application
        /// exit both end up empty.
        /// </summary>
        public static string GetAgentReleaseNotes()
        {
            StringBuilder releaseNotesPath = new StringBuilder(4096);
            try
            {
                if (!MainWindowViewModel.IsApplicationExit)
                {
                    ICfgMgrGetAgentReleaseNotesPath(releaseNotesPath);
                }
                agentReleaseNotesPath = releaseNotesPath.ToString();
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetAgentReleaseNotes: " + ex.Message + ex.StackTrace);
            }
            // Returned from the buffer rather than the field, so the same text comes back even if
            // an exception skipped the assignment above.
            return releaseNotesPath.ToString();
        }

        /// <summary>
        /// Builds the rows of the updates table: an optional agent row first, then one UpdateInfo
        /// per connected device, and finally a DeviceIndex for every row. Each device row gets a
        /// truncated ID, decoded Bluetooth name, version state and paired-device names. A null
        /// input list yields only the agent row, or an empty list outside normal mode. An exception
        /// part way through stops the loop and returns the rows already added.
        /// </summary>
        public List<UpdateInfo> ConvertDeviceInfoListToUpdateInfoList(List<DeviceInfo> connectedDevicesList)
        {
            List<UpdateInfo> deviceList = new List<UpdateInfo>();
            try
            {
                //If the mode is normal mode, then also display the agent update information.
                if (ViewModelBase.UpdateViewModel.IsNormalModeVisible == Visibility.Visible)
                {
                    // SetAgentUpdates reads the cached agent version and path. GetAgentNewVersion
                    // and GetAgentReleaseNotes must therefore have run first for the agent row to
                    // show them.
                    deviceList.Add(SetAgentUpdates());
                }
                if (connectedDevicesList != null)
                {
                    foreach (var device in connectedDevicesList)
                    {
                        var deviceInfo = new UpdateInfo();
                        if (!String.IsNullOrEmpty(device.deviceId))
                        {
                            // The shown ID is cut to at most 19 characters; GetPairedDevices below
                            // gets the full ID.
                            if (device.deviceId.Length >= 19)
                            {
                                deviceInfo.DeviceId = device.deviceId.Substring(0, 19);
                            }
                            else
                            {
                                // IDs shorter than 19 characters are kept whole.
                                deviceInfo.DeviceId = device.deviceId.Substring(0, device.deviceId.Length);
                            }
                        }
                        deviceInfo.IsRecoveryDevice = device.isRecoveryDevice;
                        deviceInfo.DevicePath = device.devicePath;
                        deviceInfo.ProductName = device.deviceName;
                        if (!string.IsNullOrEmpty(device.BtName))
                        {
                            // BtName holds hex-encoded UTF-8 bytes, which are decoded and wrapped
                            // in parentheses after the product name. A value containing "?" or
                            // invalid hex decodes to an empty string, giving " ()".
                            deviceInfo.BTName = " (" + ConvertHexToString(device.BtName, Encoding.UTF8) + ")";
                            deviceInfo.IsBTNameVisible = Visibility.Visible;
                        }
                        else
                        {
                            deviceInfo.IsBTNameVisible = Visibility.Collapsed;
                        }
                        deviceInfo.SerialNo = device.serialNo;                       
                        deviceInfo.IsDefault = device.isDefault;
                        deviceInfo.IsUsb = device.iIsUsb;
                        // Recovery devices get an enabled button even when the agent reports no
                        // update.
                        deviceInfo.IsButtonEnabled = deviceInfo.IsRecoveryDevice || device.updateAvailable;
                        deviceInfo.IfwAdapter = device.ifwAdapter;
                        deviceInfo.CurrentVersion = device.firmwareVersion;
                        deviceInfo.ReleaseNotesPath = device.releaseNotesPath;
                        deviceInfo.ReleaseNotes = GetReleaseNotes(device.releaseNotesPath);
                        deviceInfo.ProductNameColumnWidth = 65;
                        deviceInfo.BaseDeviceId = device.baseDeviceId;
                        deviceInfo.DeviceAddress = device.deviceAddress;
                        deviceInfo.ShowInCCSettings = device.showInCCSettings;
                        deviceInfo.DualSoftPhoneSupport = device.dualSoftphoneSupport;
                        deviceInfo.TelephonyPath = device.telephonyPath;

                        //If no updates available for the device then make the New column as N/A.
                        if ((deviceInfo.IsButtonEnabled || deviceInfo.IsRecoveryDevice) && IsControlEnabled)
                        {
                            // Recovery devices enter this branch too. With IsControlEnabled false
                            // nothing here runs, so NewVersion stays empty and the next check
                            // marks the row up to date.
                            deviceInfo.NewVersion = device.deviceNewFwVersion;
                            deviceInfo.NewVersionImage = new BitmapImage(new Uri(localFolderPath + "\\Logos\\NewVersionImage.png"));
                            var brushConverter = new BrushConverter();
                            deviceInfo.NewVersionColor = (Brush)brushConverter.ConvertFrom("#62B8E8");
                            deviceInfo.NewVersionFontWeight = FontWeights.SemiBold;
                            deviceInfo.IsUpdateButtonVisible = Visibility.Visible;
                        }
                        // Example: updateAvailable true with IsControlEnabled false leaves
                        // NewVersion empty, so the row becomes up to date with a hidden button. A
                        // recovery device is exempt and keeps its enabled button with an empty
                        // new-version column.
                        if (string.IsNullOrEmpty(deviceInfo.NewVersion) && !deviceInfo.IsRecoveryDevice)
                        {
                            deviceInfo.IsButtonEnabled = false;
                            deviceInfo.NewVersion = HeadSetupProUI.Properties.Resources.UpToDate;
                            deviceInfo.NewVersionImage = new BitmapImage(new Uri(localFolderPath + "\\Logos\\UpdatedVersionImage.png"));
                            var brushConverter = new BrushConverter();
                            deviceInfo.NewVersionColor = (Brush)brushConverter.ConvertFrom("#36362D");
                            deviceInfo.NewVersionFontWeight = FontWeights.Normal;
                            deviceInfo.IsUpdateButtonVisible = Visibility.Hidden;
                        }
                        //Devices Vore prompt update should be visible in Update UI
                        if (device.voicePromptAvailable)
                        {
                            // Applied last, so a pending voice prompt overrides the up-to-date
                            // state set just above. It enables the button and puts the voice
                            // prompt text in the new-version column.
                            deviceInfo.IsButtonEnabled = true;
                            deviceInfo.NewVersion = HeadSetupProUI.Properties.Resources.VoicePrompt;
                            deviceInfo.IsUpdateButtonVisible = Visibility.Visible;
                        }
                        
                        // The full, untruncated device ID is passed so it can match other devices'
                        // baseDeviceId exactly.
                        var connectedTo = GetPairedDevices(deviceInfo.BaseDeviceId, device.deviceId, connectedDevicesList);
                        if (connectedTo != null && connectedTo.Count > 0)
                        {
                            deviceInfo.IsPairedToAnyDevice = Visibility.Visible;
                            deviceInfo.ConnectedToDevices = connectedTo;
                        }
                       
                        deviceList.Add(deviceInfo);
                    }
                }
                //To store the index of the devices.
                foreach (var device in deviceList)
                {
                    // FindIndex returns the first row with an equal DeviceId. Rows that end up
                    // with the same DeviceId, including rows never given one, all get that first
                    // row's index, and this overwrites the agent row's preset 0.
                    device.DeviceIndex = deviceList.FindIndex(x => x.DeviceId == device.DeviceId);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("ConvertDeviceInfoListToUpdateInfoList: " + ex.Message + ex.StackTrace);
            }
            return deviceList;
        }

        /// <summary>
        /// Decodes a string of hex digit pairs into bytes, then into text with the given encoding.
        /// Example: "414243" gives bytes 0x41, 0x42, 0x43, which UTF-8 turns into "ABC". Null,
        /// empty or any input containing "?" returns an empty string at once. An odd length or a
        /// non-hex pair makes parsing throw, which is logged and also yields an empty string.
        /// </summary>
        public static string ConvertHexToString(string hexInput, Encoding encoding)
        {
            byte[] stringBytes = null;
            string strInput = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(hexInput) || hexInput.Contains("?"))
                {
                    return strInput;
                }
                int numberChars = hexInput.Length;
                // The length is halved because each byte takes two hex characters.
                stringBytes = new byte[numberChars / 2];
                for (int i = 0; i < numberChars; i += 2)
                    stringBytes[i / 2] = Convert.ToByte(hexInput.Substring(i, 2), 16);
                strInput = encoding.GetString(stringBytes);
            }
            catch (Exception ex)
            {
                CommonService.LogError("ConvertHexToString: " + ex.Message + ex.StackTrace);
            }
            return strInput;
        }

        /// <summary>
        /// Inverse of ConvertHexToString. For "ABC" in UTF-8, BitConverter gives "41-42-43", and
        /// removing the dashes leaves "414243". A null input throws, since nothing here catches.
        /// </summary>
        public static string ConvertStringToHex(string strInput, System.Text.Encoding encoding)
        {
            return BitConverter.ToString(encoding.GetBytes(strInput)).Replace("-", string.Empty);
        }

        /// <summary>
        /// Builds rows for the details view: the agent row from SetAgentDetails always comes first,
        /// then one Details row per connected device. Each device row gets a truncated ID, decoded
        /// Bluetooth name, update state, default-headset indicator and paired-device names. An
        /// exception stops the loop, and the rows built so far are returned.
        /// </summary>
        public List<Details> ConvertDeviceInfoListToDetailInfoList(List<DeviceInfo> connectedDevicesList)
        {
            List<Details> deviceList = new List<Details>();
            try
            {
                deviceList.Add(SetAgentDetails());
                if (connectedDevicesList != null)
                {
                    foreach (var device in connectedDevicesList)
                    {
                        var deviceInfo = new Details();
                        if (!String.IsNullOrEmpty(device.deviceId))
                        {
                            // Same 19-character cap on the shown ID as in the updates list.
                            if (device.deviceId.Length >= 19)
                            {
                                deviceInfo.DeviceId = device.deviceId.Substring(0, 19);
                            }
                            else
                            {
                                deviceInfo.DeviceId = device.deviceId.Substring(0, device.deviceId.Length);
                            }
                        }
                        deviceInfo.DeviceIdLabel = HeadSetupProUI.Properties.Resources.DeviceId;
                        deviceInfo.DevicePath = device.devicePath;
                        deviceInfo.ProductName = device.deviceName;
                        if (!string.IsNullOrEmpty(device.BtName))
                        {
                            deviceInfo.BTName = " (" + ConvertHexToString(device.BtName, Encoding.UTF8) + ")";
                            deviceInfo.IsBTNameVisible = Visibility.Visible;
                        }
                        else
                        {
                            deviceInfo.IsBTNameVisible = Visibility.Collapsed;
                        }
                        deviceInfo.SerialNo = device.serialNo;
                        
                        deviceInfo.IsDefault = device.isDefault;
                       
                        deviceInfo.IsUsb = device.iIsUsb;
                        // Unlike the updates list, recovery status does not enable the button
                        // here; only the agent's updateAvailable flag does.
                        deviceInfo.IsButtonEnabled = device.updateAvailable;
                        deviceInfo.IfwAdapter = device.ifwAdapter;
                        deviceInfo.CurrentVersion = device.firmwareVersion;
                        deviceInfo.ReleaseNotesPath = device.releaseNotesPath;
                        deviceInfo.BaseDeviceId = device.baseDeviceId;
                        deviceInfo.DeviceAddress = device.deviceAddress;
                        deviceInfo.ShowInCCSettings = device.showInCCSettings;
                        deviceInfo.DualSoftPhoneSupport = device.dualSoftphoneSupport;
                        deviceInfo.TelephonyPath = device.telephonyPath;
                        deviceInfo.IsRecoveryDevice = device.isRecoveryDevice;
                        if (deviceInfo.IsButtonEnabled && IsControlEnabled)
                        {
                            deviceInfo.NewVersion = device.deviceNewFwVersion;
                            deviceInfo.IsUpdateButtonVisible = Visibility.Visible;
                            // The link text appears only when the notes file exists. Otherwise the
                            // column is left empty rather than showing the "-" placeholder.
                            if (File.Exists(deviceInfo.ReleaseNotesPath))
                            {
                                deviceInfo.ReleaseNotes = HeadSetupProUI.Properties.Resources.ReleaseNotesText;
                            }
                            else
                            {
                                deviceInfo.ReleaseNotes = string.Empty;
                            }
                        }
                        
                        // Hides and disables the update control when the block above was skipped
                        // and the row has no new version, for example when updateAvailable or
                        // IsControlEnabled is false.
                        if (string.IsNullOrEmpty(deviceInfo.NewVersion))
                        {
                            deviceInfo.IsButtonEnabled = false;
                            deviceInfo.IsUpdateButtonVisible = Visibility.Hidden;
                        }
                        // Rows whose product name contains the fixed substring get no device ID
                        // column. A null deviceName throws here and ends the loop through the
                        // catch.
                        if (deviceInfo.ProductName.Contains("HeadSetup"))
                        {
                            deviceInfo.DeviceIdVisible = Visibility.Collapsed;
                        }
						//The default headset indicator is shown only for the devices which are shown in the call control settings.
                        if(IsCallControlAvailable && deviceInfo.ShowInCCSettings)
						{
							// The indicator follows the ID column, so rows whose ID column was
							// collapsed just above also hide it.
							deviceInfo.IsDefaultHeadsetVisible = (deviceInfo.DeviceIdVisible == Visibility.Visible)
								? Visibility.Visible
								: Visibility.Collapsed;
							// Shows the checked or unchecked image from the Logos folder, chosen
							// by the device's isDefault flag.
							deviceInfo.DefaultHeadsetImage = (deviceInfo.IsDefault)
								? new BitmapImage(new Uri(localFolderPath + "\\Logos\\checkmark.png"))
								: new BitmapImage(new Uri(localFolderPath + "\\Logos\\uncheckmark.png"));
						}
                        // Paired names are looked up by the full device ID, not the truncated one
                        // shown.
                        var connectedTo = GetPairedDevices(deviceInfo.BaseDeviceId, device.deviceId, connectedDevicesList);
                        if (connectedTo != null && connectedTo.Count > 0)
                        {
                            deviceInfo.IsPairedToAnyDevice = Visibility.Visible;
                            deviceInfo.ConnectedToDevices = connectedTo;
                        }
                        deviceList.Add(deviceInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("ConvertDeviceInfoListToUpdateInfoList: " + ex.Message + ex.StackTrace);
            }
            return deviceList;
        }

        /// <summary>
        /// Converts a single DeviceInfo into an UpdateInfo, separately from the list builders. It
        /// keeps the full device ID, appends the raw BtName in square brackets without hex
        /// decoding, and gives recovery devices no special handling. Because it is static, it
        /// rebuilds the assembly folder path instead of using the instance field.
        /// </summary>
        public static UpdateInfo ConvertDeviceInfoToUpdateInfo(DeviceInfo deviceInfo)
        {
            UpdateInfo updateInfo = new UpdateInfo();
            try
            {
                updateInfo.DeviceId = deviceInfo.deviceId;
                updateInfo.CurrentVersion = deviceInfo.firmwareVersion;
                updateInfo.NewVersion = deviceInfo.deviceNewFwVersion;
                updateInfo.DevicePath = deviceInfo.devicePath;
                updateInfo.IsButtonEnabled = deviceInfo.updateAvailable;
                updateInfo.IsDefault = deviceInfo.isDefault;
                updateInfo.IsUsb = deviceInfo.iIsUsb;
                // Example: deviceName "Headset" with BtName "4142" yields "Headset [4142]".
                updateInfo.ProductName = !string.IsNullOrEmpty(deviceInfo.BtName) ? deviceInfo.deviceName + " [" + deviceInfo.BtName + "]" : deviceInfo.deviceName;
                updateInfo.ReleaseNotesPath = deviceInfo.releaseNotesPath;
                updateInfo.IfwAdapter = deviceInfo.ifwAdapter;
                updateInfo.SerialNo = deviceInfo.serialNo;
                updateInfo.BaseDeviceId = deviceInfo.baseDeviceId;
                updateInfo.DeviceAddress = deviceInfo.deviceAddress;
                updateInfo.ShowInCCSettings = deviceInfo.showInCCSettings;
                updateInfo.DualSoftPhoneSupport = deviceInfo.dualSoftphoneSupport;
                updateInfo.TelephonyPath = deviceInfo.telephonyPath;
                // NewVersion was already copied above, so this branch only adds the highlight, the
                // visible button and the release-notes text. With IsControlEnabled false the raw
                // new version stays unhighlighted, and the button state stays as copied from
                // updateAvailable.
                if (updateInfo.IsButtonEnabled && IsControlEnabled)
                {
                    updateInfo.NewVersion = deviceInfo.deviceNewFwVersion;
                    updateInfo.NewVersionImage = new BitmapImage(new Uri(Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString()  + "\\Logos\\NewVersionImage.png"));
                    var brushConverter = new BrushConverter();
                    updateInfo.NewVersionColor = (Brush)brushConverter.ConvertFrom("#62B8E8");
                    updateInfo.NewVersionFontWeight = FontWeights.SemiBold;
                    updateInfo.IsUpdateButtonVisible = Visibility.Visible;
                    updateInfo.ReleaseNotes = GetReleaseNotes(deviceInfo.releaseNotesPath);
                }
                // Only an empty new version from the agent turns the row into the up-to-date
                // state; a non-empty one keeps its text even when no update is flagged.
                if (string.IsNullOrEmpty(updateInfo.NewVersion))
                {
                    updateInfo.IsButtonEnabled = false;
                    updateInfo.NewVersion = HeadSetupProUI.Properties.Resources.UpToDate;
                    updateInfo.NewVersionImage = new BitmapImage(new Uri(Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString() + "\\Logos\\UpdatedVersionImage.png"));
                    var brushConverter = new BrushConverter();
                    updateInfo.NewVersionColor = (Brush)brushConverter.ConvertFrom("#36362D");
                    updateInfo.NewVersionFontWeight = FontWeights.Normal;
                    updateInfo.IsUpdateButtonVisible = Visibility.Hidden;
                }
            }
            catch(Exception ex)
            {
                CommonService.LogError("ConvertDeviceInfoToUpdateInfo: " + ex.Message + ex.StackTrace);
            }
            return updateInfo;
        }

        /// <summary>
        /// Parses the code point from hex text and converts it to a string with
        /// char.ConvertFromUtf32. On failure it returns an empty string, so callers insert nothing.
        /// </summary>
        public string GetTradeMarkSymbol()
        {
            string tradeMarkSymbol = string.Empty;
            try
            {
                string hexValue = "2122";
                int unicode = Int32.Parse(hexValue, System.Globalization.NumberStyles.HexNumber);
                tradeMarkSymbol = char.ConvertFromUtf32(unicode);
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetTradeMarkSymbol: " + ex.Message + ex.StackTrace);
            }
            return tradeMarkSymbol;
        }

        /// <summary>
        /// PopUpWindow Display popup windows as a child Windows.
        /// </summary>
        /// <param name="PopUpWindow">Window Type</param>
        public static void PopUpWindow(Window PopUpWindow)
        {
            try
            {
                // Null windows are ignored. The main window is shown and put back in the taskbar
                // first, so the popup has a visible owner to center on.
                if (PopUpWindow != null)
                {
                    ((Window)ViewModelBase.MainWindow).Show();
                    ((MainWindow)ViewModelBase.MainWindow).ShowInTaskbar = true;
                    PopUpWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    PopUpWindow.ShowInTaskbar = false;
                    // WPF throws InvalidOperationException when ShowDialog is called on an already
                    // visible window, so a visible popup is only shown again.
                    if(PopUpWindow.IsVisible)
                    {
                        PopUpWindow.Show();
                    }
                    else
                    {
                        PopUpWindow.Owner = (Window)ViewModelBase.MainWindow;
                        
                        // This is modal: the call blocks until the popup closes, so the Focus call
                        // below runs only after that.
                        PopUpWindow.ShowDialog();
                    }
                    PopUpWindow.Focus();
                }
            }
            catch(Exception ex)
            {
                CommonService.LogError("PopUpWindow: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Walks every open application window and focuses those whose Title equals one of the
        /// listed names. PopupWindowClose calls it after activating the main window to bring those
        /// popups forward. The titles must match exactly, including case.
        /// </summary>
        public static void ShowPopupsOnClickEvents()
        {
            try
            {
                WindowCollection windows = System.Windows.Application.Current.Windows;
                foreach (Window win in windows)
                {
                    if (win.Title.Equals("AboutWindow") || win.Title.Equals("ProgressBarWindow") || win.Title.Equals("AlertWindow") || win.Title.Equals("BackgroundWindow") || win.Title.Equals("RemoveDeviceWindow") || win.Title.Equals("ConnectDeviceWindow") || win.Title.Equals("CheckUpdateStatusWindow") || win.Title.Equals("CheckforUpdatesFailed") || win.Title.Equals("ConfigurationStatusWindow"))
                    {
                        win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        win.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("ShowPopupsOnClickEvents: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// To move popup windows
        /// </summary>
        /// <param name="popupWindow"></param>
        /// <param name="e"></param>
        public static void MovePopupWindow(Window popupWindow, MouseButtonEventArgs e)
        {
            // Only the left button is accepted because WPF's DragMove throws unless the left mouse
            // button is down.
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                popupWindow.DragMove();
            }
        }

        /// <summary>
        /// Whether the OS is Windows 10 or not 
        /// </summary>
        /// <returns></returns>
        public static bool IsWindows10()
        {
            // Reads ProductName under HKLM and checks it with a plain prefix match. A missing key
            // or value makes this method throw, since nothing here catches it.
            using (RegistryKey operatingSystem = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion"))
            {
                string productName = (string)operatingSystem.GetValue("ProductName");
                return productName.StartsWith("Windows 10");
            }
        }

        /// <summary>
        /// Whether the OS is Windows 7 or not
        /// </summary>
        /// <returns></returns>
        public static bool IsWindows7()
        {
            //WINDOWS 7 version is 6.1
            if ((Environment.OSVersion.Version.Major == 6) & (Environment.OSVersion.Version.Minor == 1))
            {
                // Only version 6.1 counts; any other major or minor number returns false.
                return true;
            }
            return false;
        }
        /// <summary>
        /// This method is used to show release notes window
        /// </summary>
        /// <param name="selectedDevice"></param>
        public void ShowReleaseNotes(UpdateInfo selectedDevice)
        {
            try
            {
                string releaseNotesFile = string.Empty;
                // "-" is the placeholder GetReleaseNotes returns when no notes file exists, so
                // nothing opens.
                if (selectedDevice.ReleaseNotes == "-")
                {
                    return;
                }
                // The agent row is recognized by a substring of its product name and uses the
                // cached path from GetAgentReleaseNotes. Device rows use their own path.
                if (selectedDevice.ProductName.Contains( "HeadSetup"))
                {
                    releaseNotesFile = CommonService.agentReleaseNotesPath;
                }
                else
                {
                    releaseNotesFile = selectedDevice.ReleaseNotesPath;
                }
                if (File.Exists(releaseNotesFile))
                {
                    // The open window is reused. A newly created one gets the Closing handler that
                    // clears the static reference.
                    if (releaseNoteWindow == null)
                    {
                        releaseNoteWindow = new ReleaseNotesWindow();
                        releaseNoteWindow.Closing += releaseNoteWindow_Closing;
                    }
                    releaseNoteWindow.SelectedDeviceName = selectedDevice.ProductName;
                    // The whole file is read on each call and replaces the previous text.
                    // Encoding.Default applies when the file has no byte order mark.
                    releaseNoteWindow.releaseNoteTextBlock.Text = File.ReadAllText(releaseNotesFile, Encoding.Default);
                    releaseNoteWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    releaseNoteWindow.Show();
                    releaseNoteWindow.Focus();
                }
                else
                {
                    // For a missing file, a balloon message is shown through this instance's
                    // MainWindowViewModel and an information-level log entry is written.
                    mainWindowViewModel.ShowBallonPopUp(HeadSetupProUI.Properties.Resources.ReleaseNoteNotAvailable);
                    LogMsg(HeadSetupProUI.Properties.Resources.ReleaseNoteNotAvailable);
                }
            }
            catch (Exception ex)
            {
               // Errors here are sent through LogMsg rather than LogError.
               LogMsg("CommonService ReleaseNotes Click: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Restores the main window opacity to the CodeConstants value; PopupWindowClose calls this
        /// after closing a popup.
        /// </summary>
        public static void SetMainWindowNormalOpacity()
        {
            ((Window)ViewModelBase.MainWindow).Opacity = CodeConstants.MainWindowNormalOpacity;
        }       

        /// <summary>
        /// Dims the main window; ResetMainWindowOpacity calls this for each listed popup it finds
        /// open.
        /// </summary>
        public static void SetMainWindowGrayOpacity()
        {
            ((Window)ViewModelBase.MainWindow).Opacity = CodeConstants.MainWindowGrayOpacity;
        }

        /// <summary>
        /// Clears the shared reference, so ShowReleaseNotes and CloseReleaseNoteWindow treat the
        /// window as gone.
        /// </summary>
        private void releaseNoteWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            releaseNoteWindow = null;
        }

        /// <summary>
        /// To close release note window when connected device is disconnect
        /// </summary>
        /// <param name="disconnectedDeviceName"></param>
        public static void CloseReleaseNoteWindow(string disconnectedDeviceName)
        {
            try
            {
                // This is a substring match. Closing for "Model" also closes a window opened for
                // "Model (Name)", and an empty name matches any open window. Close raises Closing,
                // whose handler sets the field to null.
                if (releaseNoteWindow != null && releaseNoteWindow.SelectedDeviceName.Contains(disconnectedDeviceName))
                {
                    releaseNoteWindow.Close();
                }
            }
            catch(Exception ex)
            {
                CommonService.LogError("CloseReleaseNoteWindow: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Hides rather than closes the windows whose title is one of two fixed names or contains a
        /// fixed substring, so they can be shown again later. The postpone window has its timer
        /// restarted before it is hidden. Any exception is ignored without logging.
        /// </summary>
        public static void WindowClose()
        {
            try
            {
                WindowCollection windows = System.Windows.Application.Current.Windows;
                foreach (Window win in windows)
                {
                    //Hides all the dialog windows if the application is running in the system tray
                        if (win.Title.Equals("PostponeUpdateWindow") || win.Title.Equals("CheckforUpdates") || win.Title.Contains("HeadSetup"))
                        {
                            if (win.Title.Equals("PostponeUpdateWindow"))
                            {
                                UpdatesViewModel.postponeUpdateWindow.StartPostPoneTimer();
                            }
                            // Hide keeps the window object alive, and setting ShowInTaskbar to
                            // false removes its taskbar button.
                            win.Hide();
                            win.ShowInTaskbar = false;
                        }                  
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// This method is used to normalize opacity if windows are closed without proper closing
        /// </summary>
        public static void ResetMainWindowOpacity()
        {
            try
            {
                WindowCollection windows = System.Windows.Application.Current.Windows;
                foreach (Window win in windows)
                {
                    // Each matching popup is focused and the main window is dimmed. If no listed
                    // popup is open, the opacity is left as it is.
                    if (win.Title.Equals("AboutWindow") || win.Title.Equals("ProgressBarWindow") || win.Title.Equals("AlertWindow") || win.Title.Equals("CheckforUpdates") || win.Title.Equals("BackgroundWindow") || win.Title.Equals("RemoveDeviceWindow") || win.Title.Equals("ConnectDeviceWindow") || win.Title.Equals("MBConnectDeviceWindow") || win.Title.Equals("PostponeUpdateWindow") || win.Title.Equals("CheckUpdateStatusWindow") || win.Title.Equals("ConfigurationStatusWindow"))
                    {
                        win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        win.Focus();
                        CommonService.SetMainWindowGrayOpacity();
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("ResetMainWindowOpacity: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Closes a popup and then restores the main window. Opacity returns to normal at once.
        /// Restoring the window state, activating it and refocusing the remaining popups is queued
        /// at Background priority, so it runs after pending higher-priority dispatcher work.
        /// </summary>
        public static void PopupWindowClose(Window popupWindow)
        {
            try
            {
                popupWindow.Close();
                Window mainWindow = (Window)ViewModelBase.MainWindow;
                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {                   
                    mainWindow.WindowState = WindowState.Normal;                   
                    mainWindow.Activate();
                    CommonService.ShowPopupsOnClickEvents();
                }));
                SetMainWindowNormalOpacity();
            }
            catch (Exception ex)
            {
                CommonService.LogError("PopupWindowClose: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// This method shows about window.
        /// </summary>
        public void ShowAboutWindow()
        {
            try
            {
                // On the first call the window is created now, but hooking Closing and showing it
                // are queued on the dispatcher at Send priority. They run when the dispatcher
                // processes its queue, not before the two calls below start. Later calls show the
                // existing window directly.
                if (aboutWindow == null)
                {
                    aboutWindow = new AboutWindow();
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                    {
                        aboutWindow.Closing += aboutWindow_Closing;
                        CommonService.PopUpWindow(aboutWindow);
                    }));
                }
                else
                {
                    CommonService.PopUpWindow(aboutWindow);
                }
                // The postpone and check-for-updates windows are also asked to show after the
                // About window has been requested.
                ViewModelBase.UpdateViewModel.ShowPostPoneWindow();
                ViewModelBase.OptionsMenuViewModel.ShowCheckForUpdatesWindow();
            }
            catch (Exception ex)
            {
                CommonService.LogError("ShowAboutWindow: " + ex.Message + ex.StackTrace);
            }

        }

        /// <summary>
        /// Clears the shared reference, so the next ShowAboutWindow creates a new window.
        /// </summary>
        private void aboutWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            aboutWindow = null;
        }

        /// <summary>
        /// This method is used to get all the devices connected to system and its details
        /// </summary>
        /// <returns></returns>
        public List<DeviceInfo> GetConnectedDevices()
        {
            LogMsg("GetConnectedDevices");
            List<DeviceInfo> deviceLists = null;
            try
            {
                DeviceInfo deviceInfo;
                // Marshaled size of DeviceInfo, used as the stride between entries in the native
                // block.
                int offset = Marshal.SizeOf(typeof(DeviceInfo));
                int numDevices = 0;
                var devices = IntPtr.Zero;
                // During application exit the native call is skipped, so numDevices stays 0 and
                // the method returns null.
                if(!MainWindowViewModel.IsApplicationExit)
                {
                     devices = IExposeDatatoUI(ref numDevices);
                }
                // Returns null, not an empty list, when there are no devices. The list builders
                // treat a null list as having no devices.
                if (numDevices == 0)
                {

                    deviceInfo = new DeviceInfo();
                    deviceInfo.deviceName = null;
                    return null;
                }
                deviceLists = new List<DeviceInfo>();
                for (int i = 0; i < numDevices; ++i)
                {
                    // Example: with a 200-byte stride, entry 2 is read at base plus 400. ToInt64
                    // keeps the arithmetic whole for 64-bit pointers.
                    IntPtr pDevInfo = new IntPtr(devices.ToInt64() + (offset * i));
                    deviceInfo = (DeviceInfo)Marshal.PtrToStructure(pDevInfo, typeof(DeviceInfo));
                    // A device with a null ID discards everything read so far and returns null.
                    if (deviceInfo.deviceId == null)
                    {
                        return null;
                    }
                    deviceLists.Add(deviceInfo);
                    // Logs directly through IUILog, without the exit check that LogMsg adds.
                    IUILog("DeviceInfo :  DeviceId " + deviceInfo.deviceId + " DeviceName " + deviceInfo.deviceName + " CurrentVersion " + deviceInfo.firmwareVersion + " NewVersion " + deviceInfo.deviceNewFwVersion + " ReleaseNotesPath " + deviceInfo.releaseNotesPath + " UpdateAvailable " + deviceInfo.updateAvailable + " iIsUsb " + deviceInfo.iIsUsb);
                }
            }
            catch (Exception ex)
            {
               // On an exception the partly filled list is returned, not null.
               CommonService.LogError("Get ConnectedDevices: " + ex.Message + ex.StackTrace);
            }
            return deviceLists;
        }

        /// <summary>
        /// This method is used to get data from json object.
        /// </summary>
        /// <returns></returns>
        public JObject GetConfigObject()
        {
            JObject jsonObject = null;
            try
            {
                //Checks if the UserPreference.config exists in the %LocalAppData%. If yes, then return the object, else notify the user.
                string configPath = Path.Combine(localAppDataFolderPath, "Fenlanix", "HeadSetup Pro", "Config", "UserPreference.config");
                if (File.Exists(configPath))
                {
                    // The reader is closed right after reading, before the text is parsed.
                    StreamReader reader = new StreamReader(configPath);
                    string userpreferences = reader.ReadToEnd();
                    reader.Close();
                    jsonObject = JObject.Parse(userpreferences);
                }
                else
                {
                    // For a missing file a balloon message is shown and null is returned.
                    mainWindowViewModel.DisplayBallonPopup(HeadSetupProUI.Properties.Resources.LanguagePreferenceFile);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetConfigObject: " + ex.Message + ex.StackTrace);
                // A read or parse failure is logged and the preference file is recreated with
                // English. This call still returns null.
                ViewModelBase.MainWindowViewModel.CreateUserPreferenceLanguageConfig("English");
            }
            return jsonObject;
        }

        /// <summary>
        /// This method is used to get selected language from user preference file
        /// </summary>
        /// <returns></returns>
        public string GetSelectedLanguageFromConfigFile()
        {
            // English is returned when the file is missing, empty or unparsable, or when its first
            // value is empty.
            string selectedLanguage = "English";
            try
            {
                CommonService commonServices = new CommonService();
                JObject jsonObject = GetConfigObject();
                // As in GetAgentCurrentVersion, the first property's value is taken whatever its
                // name, so {"Language":"German"} returns "German". An object with no properties
                // makes First null, the dereference throws, and the catch falls back to English.
                if (jsonObject != null && jsonObject.First.Last.ToString() != string.Empty)
                {
                    selectedLanguage = jsonObject.First.Last.ToString();
                    LogMsg("Language in Local app data is : " + selectedLanguage);
                }
            }
            catch(Exception ex)
            {
                CommonService.LogError("GetSelectedLanguageFromConfigFile: " + ex.Message + ex.StackTrace);
            }
            return selectedLanguage;
        }

        /// <summary>
        /// This method is used to bring the main window in focus when it is in system tray while silent updates running.
        /// </summary>
        public static void DisplayMainWindow()
        {
            try
            {
                Window mainWindow = (Window)ViewModelBase.MainWindow;
                // Only shows the window; it does not restore a minimized state or activate it.
                if (mainWindow != null)
                {
                    mainWindow.Show();
                }
            }
            catch(Exception ex)
            {
                CommonService.LogError("DisplayMainWindow: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// To get release notes
        /// </summary>
        /// <param name="releaseNotesPath"></param>
        /// <returns></returns>
        public static string GetReleaseNotes(string releaseNotesPath)
        {
            // Returns the localized link text when the path names an existing file, otherwise "-",
            // the marker ShowReleaseNotes checks before opening anything. A null path does not
            // throw because the blank check comes first.
            if (!string.IsNullOrWhiteSpace(releaseNotesPath) && File.Exists(releaseNotesPath))
            {
                return HeadSetupProUI.Properties.Resources.ReleaseNotesText;
            }
            return "-";
        }

        /// <summary>
        /// Lists the display names of devices paired with the given one. A device matches if its
        /// deviceId equals the given baseDeviceId (its base) or its baseDeviceId equals the given
        /// deviceId (devices built on it). Recovery devices are left out, and a device that passes
        /// both tests is listed twice. A null list throws inside the try and gives an empty result.
        /// </summary>
        public static List<string> GetPairedDevices(string baseDeviceId, string deviceId, List<DeviceInfo> connectedDevices)
        {
            List<string> connectedTo = new List<string>();
            try
            {
                // Reassigning the parameter only changes the local reference; the caller's list is
                // untouched.
                connectedDevices = connectedDevices.Where(x => x.isRecoveryDevice == false).ToList();
                foreach (var device in connectedDevices)
                {
                    if (device.deviceId == baseDeviceId)
                    {
                        // With a Bluetooth name the entry reads "deviceName (decoded BtName)", the
                        // same format as the rows in the list builders.
                        connectedTo.Add(!string.IsNullOrEmpty(device.BtName) ? device.deviceName + " (" + ConvertHexToString(device.BtName,Encoding.UTF8) + ")" : device.deviceName);
                    }
                    if (device.baseDeviceId == deviceId)
                    {
                        connectedTo.Add(!string.IsNullOrEmpty(device.BtName) ? device.deviceName + " (" + ConvertHexToString(device.BtName, Encoding.UTF8) + ")" : device.deviceName);
                    }
                }
            }
            catch (Exception ex)
            {
               CommonService.LogError("GetPairedDevices: " + ex.Message + ex.StackTrace);
            }
            return connectedTo;
        }

        /// <summary>
        /// Shows a RemoveDeviceWindow with the given message. A new window is not yet visible, so
        /// PopUpWindow opens it modally over the main window.
        /// </summary>
        public static void DisplayWarningWindow(string message)
        {
            try
            {
                RemoveDeviceWindow removeDeviceWindow = new RemoveDeviceWindow(message);
                CommonService.PopUpWindow(removeDeviceWindow);
            }
            catch (Exception ex)
            {
                CommonService.LogError("DisplayWarningWindow: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Looks up a resource string for the language code chosen in the options menu.
        /// ResourceManager falls back to neutral resources when that culture lacks the key. An
        /// unknown culture code makes the CultureInfo constructor throw, and an empty string is
        /// returned.
        /// </summary>
        public static string GetResourceValue(string resourceKey)
        {
            var result = string.Empty;
            try
            {
                var code = ViewModelBase.OptionsMenuViewModel.GetLanguageCode();
                result = HeadSetupProUI.Properties.Resources.ResourceManager.GetString(resourceKey, new CultureInfo(code));
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetResourceValue: " + ex.Message + ex.StackTrace);
            }
            return result;
        }
    }
}
