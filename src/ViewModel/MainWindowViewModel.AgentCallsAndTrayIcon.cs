/*
 * Extends the main window view model with the calls made into the agent and with the tray icon
 * handling. Startup runs through SetWndProc: it keeps two callback delegates in fields, passes
 * them to ISetUICallBack and IStartAgentThread, starts agent initialization, and then uses two
 * config files to decide whether to show the main window or start hidden in the tray. The update
 * and recovery entry points disable the matching update controls and then hand the work to the
 * agent's async calls. Icon states from the agent select tray images loaded from PNG files, and a
 * DispatcherTimer alternates two muted frames.
 */
namespace HeadSetupProUI.ViewModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Threading;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Constants;
    using HeadSetupProUI.Model;
    using HeadSetupProUI.PopupWindows;
    using HeadSetupProUI.Properties;
    using Application = System.Windows.Application;
    using Brushes = System.Windows.Media.Brushes;
    using System.Drawing;
    using System.Windows.Forms;
    using Path = System.IO.Path;
    using System.Resources;
    using IconState = HeadSetupProUI.Constants.AgentEventMap.IconState;

    public partial class MainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Returns the soft phone settings parsed from the JSON the agent exposes. It returns null
        /// while the application is exiting, when the response is blank, or when deserialization
        /// yields null; otherwise it logs the call control flags and the soft phone names before
        /// returning the object.
        /// </summary>
        public SoftPhoneSettings GetConnectedSoftPhones()
        {
            SoftPhoneSettings softPhoneObj = null;
            try
            {
                string response = string.Empty;
                if (!IsApplicationExit)
                {
                    CommonService.LogMsg("Calling IExposeSPDatatoUI");
                    // Runs only while the application is not exiting, so during shutdown the
                    // response stays empty and the method returns null.
                    response = IExposeCCSettingstoUI();
                }
                if (!string.IsNullOrWhiteSpace(response))
                {
                    softPhoneObj = JsonConvert.DeserializeObject<SoftPhoneSettings>(response);
                }

                // A JSON literal of null deserializes to a null object, so this check also covers
                // a response that is not blank but carries no settings.
                if (softPhoneObj == null)
                    return null;

                CommonService.LogMsg("Got data from IExposeSPDatatoUI");

                // Each flag is looked up by feature name. Select maps the value to a bool, so a
                // feature missing from CCConfigs logs as false, not as null. A null CCConfigs
                // throws here; the catch logs it and the object already parsed is still returned.
                CommonService.LogMsg(string.Concat("SoftPhoneSettingInfo - Default SP: ",
                    softPhoneObj.CCConfigs.Where(s => s.FeatureName == SP_FeatureName.Default_Softphone_HSUP.ToString()).Select(s => s.FeatureValue).FirstOrDefault(),
                    " Disable CC: ",
                    softPhoneObj.CCConfigs.Where(s1 => s1.FeatureName == SP_FeatureName.Disable_Call_Control_HSUP.ToString()).Select(s1 => s1.FeatureValue.Equals(SP_DisableCC.Disable_Call_Control_Enabled_HSUP.ToString())).FirstOrDefault(),
                    " PauseMedia: ",
                    softPhoneObj.CCConfigs.Where(s2 => s2.FeatureName == SP_FeatureName.Pause_Media_HSUP.ToString()).Select(s2 => s2.FeatureValue.Equals(SP_PauseMedia.Pause_Media_Enabled_HSUP.ToString())).FirstOrDefault()));

                // SPDetails may be absent from the JSON; in that case only the call control flags
                // are logged.
                if (softPhoneObj.SPDetails != null)
                {
                    CommonService.LogMsg("SoftPhoneList Count: " + softPhoneObj.SPDetails.Count);
                    foreach (SoftPhone spdetails in softPhoneObj.SPDetails)
                    {
                        CommonService.LogMsg("SoftPhoneInfo - SoftPhone Name: " + spdetails.SPName);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetConnectedSoftPhones : " + ex.Message + ex.StackTrace);
            }
            return softPhoneObj;
        }

        /// <summary>
        /// Startup sequence. It creates the two callback delegates once, passes them to the agent
        /// and runs requirement setup, the device count and agent initialization. It then either
        /// shows the main window on a first launch or hides it and removes it from the taskbar,
        /// leaving only the tray icon. In both cases the tray double click handler is attached.
        /// </summary>
        public void SetWndProc()
        {
            try
            {
                if (callback == null)//Pinvoke objects are garbage collected in default mode until the delegate is alive
                {
                    callback = new CallbackDelegate(CallbackUI);
                }
                if (callbackNew == null)//Pinvoke objects are garbage collected in default mode until the delegate is alive
                {
                    callbackNew = new NewCallbackDelegate(NewCallbackUI);
                }
                //call agent iteration thread function
                if (!IsApplicationExit)
                {
                    // The delegates are stored in the callback and callbackNew fields before they
                    // are passed on. Native code keeps only a function pointer, so a delegate held
                    // nowhere else could be collected while the agent still calls it.
                    ISetUICallBack(callback);
                    IStartAgentThread(callbackNew);

                    CommonService.LogMsg("SetRequirements Started");

                    SetRequirements();

                    // new device count initializing
                    CheckConnectedDevices();

                    CommonService.LogMsg("InitializeAgent Started");
                    // Code to start/initialize agent thread
                    IInitializeAgentAsync();

                    CommonService.LogMsg("SetRequirements Ended");
                }
                // FirstTimeLaunch reads the launch mode and AgentLaunch files. Any read or parse
                // failure returns false, so startup then falls back to the hidden tray mode.
                if (FirstTimeLaunch())
                {
                    ((Window)MainWindow).Show();
                    // This runs after the window is shown. It rewrites the AgentLaunch value to
                    // false, so later starts take the hidden branch.
                    SetAgentLaunchFile();
                    TrayIconDoubleClickEvent();
                }
                else
                {
                    ((Window)MainWindow).Visibility = Visibility.Hidden;
                    ((Window)MainWindow).ShowInTaskbar = false;
                    TrayIconDoubleClickEvent();
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("SetWndProc : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Clears the first launch flag. It rereads AgentLaunch.txt, takes the value of its first
        /// JSON property and writes the whole text back, lowercased, with that value replaced by
        /// "false". A missing file or bad JSON is logged and leaves the file unchanged.
        /// </summary>
        private void SetAgentLaunchFile()
        {
            try
            {
                //read the json file AgentLaunch.txt
                string launchPath = System.IO.Path.Combine(localAppDataFolderPath + "\\Fenlanix\\HeadSetup Pro\\Config\\", "AgentLaunch.txt");

                //Declare StreamReader
                StreamReader sr = new StreamReader(launchPath);

                //Read from the StreamReader
                var launchData = sr.ReadToEnd();

                //convert to lower case
                string lowerCase = launchData.ToLower();

                // close stream reader
                sr.Close();

                // The text is lowercased before parsing, so a value written as True or TRUE parses
                // the same way as true.
                JObject obj = JObject.Parse(lowerCase);

                // First is the first property of the object and Last is that property's value
                // token. For content such as {"key": true} this gives "true", which the next step
                // turns into "false".
                string getValue = obj.First.Last.ToString().ToLower();

                // Replace changes every occurrence of the value text in the file, not just the
                // first property's value.
                launchData = launchData.ToLower().Replace(getValue, "false");

                System.IO.File.WriteAllText(launchPath, launchData);
            }
            catch (Exception ex)
            {
                CommonService.LogError("SetAgentLaunchFile : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Decides whether the main window is shown at startup. The result is true only when
        /// AgentLaunchMode.txt exists and does not contain "silent" in any letter case, and
        /// AgentLaunch.txt exists and its first property's value converts to true. Every other
        /// case, and any exception, gives false.
        /// </summary>
        private bool FirstTimeLaunch()
        {
            bool IsFirstTimeLaunch = false;
            try
            {
                // The launch mode file is located under pathTillNamespace, while AgentLaunch.txt
                // is located under the local app data folder; the two files are looked up in
                // different base folders.
                string launchModePath = System.IO.Path.Combine(pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Config\\", "AgentLaunchMode.txt");
                string filePath = System.IO.Path.Combine(localAppDataFolderPath + "\\Fenlanix\\HeadSetup Pro\\Config\\", "AgentLaunch.txt");
                //Check the AgentLaunchMode.txt 
                if (System.IO.File.Exists(launchModePath))
                {
                    //read the json file AgentLaunchMode.txt
                    //Declare StreamReader
                    StreamReader sr1 = new StreamReader(launchModePath);

                    //Read from the StreamReader
                    var launchMode = sr1.ReadToEnd();

                    // close stream reader
                    sr1.Close();

                    //Check for Silent in file
                    if (launchMode.ToLower().Contains("silent"))
                    {
                        IsFirstTimeLaunch = false;
                    }
                    else
                    {
                        if (System.IO.File.Exists(filePath))
                        {
                            //read the json file AgentLaunch.txt
                            //Declare StreamReader
                            StreamReader sr = new StreamReader(filePath);

                            //Read from the StreamReader
                            var useprofile = sr.ReadToEnd();

                            // close stream reader
                            sr.Close();

                            //convert to lower case
                            string lowerCase = useprofile.ToLower();

                            // The text is lowercased so that Convert.ToBoolean below accepts
                            // "true" or "false" whatever case the file used.
                            JObject obj = JObject.Parse(lowerCase);

                            // Same path as in SetAgentLaunchFile: the value of the first property.
                            // For {"x": true} this yields "true".
                            string getValue = obj.First.Last.ToString();

                            // A value that is not a boolean text, such as "yes", makes
                            // Convert.ToBoolean throw a FormatException. The catch logs it and the
                            // method returns false.
                            var isUserProfile = Convert.ToBoolean(getValue);



                            if (isUserProfile)
                            {
                                IsFirstTimeLaunch = true;
                            }
                            else
                            {
                                IsFirstTimeLaunch = false;
                            }
                        }
                        else
                        {
                            CommonService.IUILog("AgentLaunch File Not Found");
                        }
                    }
                }
                else
                {
                    CommonService.IUILog("Launch Mode File Not Found --- hence setting Launch mode as Silent");
                    // With no launch mode file the application starts silently, hidden in the
                    // tray.
                    IsFirstTimeLaunch = false;
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("FirstTimeLaunch : " + ex.Message + ex.StackTrace);
            }
            return IsFirstTimeLaunch;
        }

        /// <summary>
        /// Starts a cloud firmware update for one device. It marks a cloud update as running,
        /// disables the current device's button, all update buttons, other controls and the
        /// update-all button, and then calls IDeviceUpdateAsync with an empty file path so the
        /// agent does not use a local file. Nothing happens while the application is exiting.
        /// </summary>
        public void StartCloudUpdate(string deviceId, string deviceAddress, string upgradeMode)
        {
            try
            {
                if (!IsApplicationExit)
                {
                    CommonService.LogMsg("CloudUpdate Started for DeviceId: " + deviceId + " Mode: " + upgradeMode);
                    UpdatesViewModel.currentDevice.IsButtonEnabled = false;
                    UpdatesViewModel.IsCloudUpdateStarted = true;
                    UpdateViewModel.DisableUpdateButtonOfAllDevices();
                    UpdateViewModel.DisableOtherControlDuringUpdate();
                    UpdateViewModel.IsCloudUpdateAllButtonEnabled = false;
                    // The auto update flag is passed to the agent as the last argument and then
                    // cleared, so it applies to this one update only.
                    if (UpdatesViewModel.isAutoUpdate)
                    {
                        IDeviceUpdateAsync(string.Empty, deviceId, deviceAddress, upgradeMode, true);
                        UpdatesViewModel.isAutoUpdate = false;
                    }
                    else
                    {
                        IDeviceUpdateAsync(string.Empty, deviceId, deviceAddress, upgradeMode, false);
                    }
                }

            }
            catch (Exception ex)
            {
                CommonService.LogError("StartCloudUpdate : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Cloud counterpart of recovery. It disables the same cloud update controls as
        /// StartCloudUpdate, but calls IRecoverDeviceAsync with a file path and device name instead
        /// of a device id and address.
        /// </summary>
        public void StartCloudRecoveryForDevice(string deviceUpdateFilePath, string deviceName, string upgradeMode)
        {
            try
            {
                if (!IsApplicationExit)
                {
                    CommonService.LogMsg("CloudRecovery Started for Device: " + deviceName + " Mode: " + upgradeMode);
                    UpdatesViewModel.currentDevice.IsButtonEnabled = false;
                    UpdatesViewModel.IsCloudUpdateStarted = true;
                    UpdateViewModel.DisableUpdateButtonOfAllDevices();
                    UpdateViewModel.DisableOtherControlDuringUpdate();
                    UpdateViewModel.IsCloudUpdateAllButtonEnabled = false;
                    IRecoverDeviceAsync(deviceUpdateFilePath, deviceName, upgradeMode);
                }

            }
            catch (Exception ex)
            {
                CommonService.LogError("StartCloudRecoveryForDevice : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Local firmware update from a file the user picked. Unlike the cloud path, it disables
        /// the browse and remove buttons and the local update-all button, and it always passes
        /// false for the auto update flag.
        /// </summary>
        public void StartLocalUpdate(string filePath, string deviceId, string deviceAddress, string upgradeMode)
        {
            try
            {
                if (!IsApplicationExit)
                {
                    CommonService.LogMsg("LocalUpdate Started for DeviceId: " + deviceId + " Mode: " + upgradeMode);
                    // IsLocalUpdateStarted is set here, while the cloud methods set
                    // IsCloudUpdateStarted, so the two kinds of update are tracked on separate
                    // flags.
                    UpdatesViewModel.IsLocalUpdateStarted = true;
                    UpdateViewModel.DisableBrowseButtonForAllDevices();
                    UpdateViewModel.DisableRemoveButtonForDevicesInUpdate();
                    UpdateViewModel.DisableOtherControlDuringUpdate();
                    UpdateViewModel.IsLocalUpdateAllButtonEnabled = false;
                    IDeviceUpdateAsync(filePath, deviceId, deviceAddress, upgradeMode, false);
                }

            }
            catch (Exception ex)
            {
                CommonService.LogError("StartLocalUpdate : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Local recovery. It disables the same local controls as StartLocalUpdate and then calls
        /// IRecoverDeviceAsync with the chosen update file.
        /// </summary>
        public void StartLocalDeviceRecovery(string deviceUpdateFilePath, string deviceName, string upgradeMode)
        {
            try
            {
                if (!IsApplicationExit)
                {
                    CommonService.LogMsg("LocalDeviceRecovery Started for Device: " + deviceName + " Mode: " + upgradeMode);
                    UpdatesViewModel.IsLocalUpdateStarted = true;
                    UpdateViewModel.DisableBrowseButtonForAllDevices();
                    UpdateViewModel.DisableRemoveButtonForDevicesInUpdate();
                    UpdateViewModel.DisableOtherControlDuringUpdate();
                    UpdateViewModel.IsLocalUpdateAllButtonEnabled = false;
                    IRecoverDeviceAsync(deviceUpdateFilePath, deviceName, upgradeMode);
                }

            }
            catch (Exception ex)
            {
                CommonService.LogError("StartLocalUpdate : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows a tray balloon with the given text and then blocks the calling thread for one
        /// second. DisplayBallonPopup is the same method without the pause.
        /// </summary>
        public void ShowBallonPopUp(string ballonPopupText)
        {
            try
            {
                ni.BalloonTipText = ballonPopupText;
                if (CommonService.IsWindows10())
                {
                    // On Windows 10 the title, text and Info icon are passed explicitly; other
                    // versions use the values already set on the NotifyIcon.
                    ni.ShowBalloonTip(1, ni.BalloonTipTitle, ni.BalloonTipText, ToolTipIcon.Info);
                }
                else
                {
                    ni.ShowBalloonTip(1);
                }
                // The one second sleep runs on the calling thread, so a call from the UI thread
                // freezes the UI for that time.
                System.Threading.Thread.Sleep(1000);
            }
            catch(Exception ex)
            {
                CommonService.LogError("ShowBallonPopUp : " + ex.Message + ex.StackTrace);
            }
        }
        
        /// <summary>
        /// Non-blocking version of ShowBallonPopUp. It is also used to report a failed shutdown and
        /// a redial.
        /// </summary>
        public void DisplayBallonPopup(string ballonPopupMsg)
        {
            try
            {
                ni.BalloonTipText = ballonPopupMsg;
                if (CommonService.IsWindows10())
                {
                    ni.ShowBalloonTip(1, ni.BalloonTipTitle, ni.BalloonTipText, ToolTipIcon.Info);
                }
                else
                {
                    ni.ShowBalloonTip(1);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("DisplayBallonPopup : " + ex.Message + ex.StackTrace);
            }
        }
        
        /// <summary>
        /// Shuts the application down. It removes and disposes the tray icon, drops the callback
        /// delegates, closes the log and guide files, kills the background window process and then
        /// shuts down WPF. If any step throws, the remaining steps are skipped and a crash balloon
        /// is shown.
        /// </summary>
        private void HandleExitApplication()
        {
            try
            {
                // delete the icon part              
                ni.Icon = null;
                // The icon is cleared before Dispose so the tray entry is removed, not left behind
                // until the mouse passes over it.
                ni.Dispose();
                callback = null;
                callbackNew = null;
                OptionsMenuViewModel.CloseLogFile();
                OptionsMenuViewModel.CloseGuideFile();
                CloseBackgroundWindow();
                // Shutdown comes last because the steps before it use ni and the option menu view
                // model.
                Application.Current.Shutdown();
            }
            catch (Exception ex)
            {
                CommonService.LogError("HandleExitApplication : " + ex.Message + ex.StackTrace);
                DisplayBallonPopup(Resources.ApplicationCrashed);
            }
        }

        /// <summary>
        /// Kills every process whose main window title contains "BackgroundWindow", across all
        /// running processes. An exception from any process, such as a denied Kill, ends the scan
        /// and is logged.
        /// </summary>
        private void CloseBackgroundWindow()
        {
            try
            {
                Process[] procs = Process.GetProcesses();
                foreach (Process proc in procs)
                {
                    // MainWindowTitle is an empty string for processes without a visible main
                    // window, so those processes never match.
                    if (proc.MainWindowTitle.Contains("BackgroundWindow"))
                    {
                        proc.Kill();
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("CloseBackgroundWindow : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Brings the main window back from the tray and then asks the options and update view
        /// models to show their check-for-updates, postpone and updates tab windows.
        /// </summary>
        public void ShowAllOpenedWindows()
        {
            if (MainWindow != null)
            {
                Window window = (Window)MainWindow;
                // Queued at Background priority, so the restore, Activate and popup display run
                // after the synchronous Show and Topmost lines below, once the window exists on
                // screen.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate()
                {
                    window.WindowState = System.Windows.WindowState.Normal;
                    window.Activate();
                    CommonService.ShowPopupsOnClickEvents();
                }));
                window.Show();
                // Setting Topmost on and then off brings the window in front of others without
                // keeping it pinned above them.
                window.Topmost = true;
                window.Topmost = false;
                window.ShowInTaskbar = true;
            }
            OptionsMenuViewModel.ShowCheckForUpdatesWindow();
            UpdateViewModel.ShowPostPoneWindow();
            UpdateViewModel.ShowUpdatesTab();
        }

        /// <summary>
        /// Applies a language choice. The language config is written first, then the tray menu is
        /// rebuilt, the option menu languages are updated and the connected devices are checked
        /// again.
        /// </summary>
        public void SetLocalization(string languageName)
        {
            try
            {
                CommonService.LogMsg("SetLocalization : User Changed language to " + languageName);
                // A null or empty name falls back to English, so the config never receives an
                // empty language.
                if (string.IsNullOrEmpty(languageName))
                {
                    languageName = "English";
                }
                // IsLanguageChangeClicked is set before the tray and menus are rebuilt, so code
                // reached from these calls can tell that a language change is in progress.
                IsLanguageChangeClicked = true;
                CreateUserPreferenceLanguageConfig(languageName);
                SetTray();
                OptionsMenuViewModel.UpdateLanguages(languageName);
                CheckConnectedDevices();
            }
            catch (Exception ex)
            {
                CommonService.LogError("SetLocalization : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Closes every open window whose title contains "RemoveDeviceWindow" and restores the main
        /// window opacity after each one it closes.
        /// </summary>
        public void CloseRemoveDevicePopup()
        {
            try
            {
                WindowCollection openWindows = System.Windows.Application.Current.Windows;
                foreach (Window openWindow in openWindows)
                {

                    if (openWindow.Title.Contains("RemoveDeviceWindow"))
                    {                       
                        // A non-empty SelectedDeviceId marks the alert shown for a device in a
                        // call. It is cleared after closing so the next alert starts with no
                        // device selected.
                        if (!string.IsNullOrWhiteSpace(RemoveDeviceWindow.SelectedDeviceId))
                        {
                            CommonService.LogMsg("Closing Alert Popup showed for Device In Call");
                            openWindow.Close();
                            RemoveDeviceWindow.SelectedDeviceId = string.Empty;
                        }
                        else
                        {
                            CommonService.LogMsg("Closing Alert Popup showed for Dongle device connected to MODI");
                            openWindow.Close();
                        }
                        // Both opacity calls run after either kind of close, because an open alert
                        // dims the main window.
                        CommonService.SetMainWindowNormalOpacity();
                        CommonService.ResetMainWindowOpacity();
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("CloseRemoveDevicePopup: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Asks the agent which soft phone started a redial and reports it in a balloon. Nothing is
        /// shown when the application is exiting or the agent writes nothing into the buffer.
        /// </summary>
        public void GetSoftphoneNameForRedial()
        {
            // Buffer with a 4096 character capacity that IExposeRedialDatatoUI fills in place.
            StringBuilder sb = new StringBuilder(4096);
            string response = string.Empty;
            try
            {
                if (!IsApplicationExit)
                {
                    IExposeRedialDatatoUI(sb);
                }
                response = sb.ToString();
                // Whitespace-only text counts as no answer, so no balloon is shown for it.
                if (!string.IsNullOrWhiteSpace(response))
                {
                    DisplayBallonPopup("Redial initiated from " + sb);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetSoftphoneName: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Maps the icon state number sent by the agent to a tray image and tooltip, and records it
        /// in SelectedIconState. Numbers with no matching case leave the icon unchanged, although
        /// the mute timer is still stopped.
        /// </summary>
        public void ChangeIconState(IntPtr iconStateNumber)
        {
            try
            {
                // The state arrives as an IntPtr and is narrowed to int before the enum cast. The
                // cast does not check that the number is defined in IconState.
                int iconNumber = (int)iconStateNumber;
                IconState selectedIconEnum = (IconState)iconNumber;
                CommonService.LogMsg("IconState Number: " + iconNumber + " IconState Name: " + selectedIconEnum);
                // Any state other than muted stops the blinking, so a mute that has ended does not
                // keep swapping icons.
                if (selectedIconEnum != IconState.HSMuted)
                {
                    StopMuteIconTimer();
                }
                switch (selectedIconEnum)
                {
                    case IconState.HSIdle:
                        UpdateNotifyIcon(@"HSIdle.png", Resources.HSIdle);
                        SelectedIconState = IconState.HSIdle;
                        break;
                    case IconState.HSInUse:
                        UpdateNotifyIcon(@"HSInUse.png", Resources.HSInUse);
                        SelectedIconState = IconState.HSInUse;
                        break;
                    // A held call shows the in-use icon and is recorded as HSInUse, not as
                    // HSCallOnHold.
                    case IconState.HSCallOnHold:
                        UpdateNotifyIcon(@"HSInUse.png", Resources.HSInUse);
                        SelectedIconState = IconState.HSInUse;
                        break;
                    // Muted shows the first frame, sets isMuted1 to true to match it, and starts
                    // the timer that alternates frames every second.
                    case IconState.HSMuted:
                        UpdateNotifyIcon(@"HSMuted1.png", Resources.HSMuted);
                        SelectedIconState = IconState.HSMuted;
                        isMuted1 = true;
                        ChangeMuteIcons();
                        break;
                    case IconState.HSNotConnected:
                        UpdateNotifyIcon(@"HSNotConnected.png", Resources.HSNotConnected);
                        SelectedIconState = IconState.HSNotConnected;
                        break;
                    case IconState.NoLoggedSP:
                        UpdateNotifyIcon(@"NoLoggedSP.png", Resources.HSNoLoggedSP);
                        SelectedIconState = IconState.NoLoggedSP;
                        break;
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("ChangeIconState: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Replaces the tray image with the named PNG from the Logos folder and sets the tooltip to
        /// the product name resource with the trademark symbol added, followed by " - " and the
        /// given message. Nothing happens when the tray icon does not exist.
        /// </summary>
        public void UpdateNotifyIcon(string iconName, string toolTipMsg)
        {
            try
            {
                if (ni != null)
                {
                    // GetIconFromPng returns null when the file cannot be loaded, which leaves the
                    // tray without an icon. The replaced icon is no longer shown and is disposed.
                    Icon previousIcon = ni.Icon;
                    ni.Icon = GetIconFromPng(iconName);
                    previousIcon?.Dispose();
                    CommonService commonService = new CommonService();
                    string tradeMarkSymbol = commonService.GetTradeMarkSymbol();
                    // The symbol goes in at character index 9 of the product name resource. A
                    // resource shorter than 9 characters, or a tooltip longer than NotifyIcon
                    // accepts, throws, and the catch logs it.
                    ni.Text = Resources.HeadSetupPro.Insert(9, tradeMarkSymbol) + " - " + toolTipMsg;
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("UpdateNotifyIcon: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows or hides the busy light item in the tray menu and passes the same visibility to
        /// the option menu.
        /// </summary>
        public void ChangeBusyLightVisibility(bool isVisible)
        {
            try
            {
                busyLight.Visible = isVisible;
                OptionsMenuViewModel.EnableBusyLight(isVisible);
            }
            catch (Exception ex)
            {
                CommonService.LogError("EnableBusyLight: " + ex.Message + ex.StackTrace);
            }
        }

        public void ChangeAdvancedBusyLightVisibility(bool isVisible)
        {
            try
            {
                advancedBusyLight.Visible = isVisible;
                OptionsMenuViewModel.EnableAdvancedBusyLight(isVisible);
            }
            catch (Exception ex)
            {
                CommonService.LogError("EnableBusyLight: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Checks the tray's busy light menu items that match the configured integration level,
        /// then passes the settings to the option menu.
        /// </summary>
        public void UpdateTrayIconBusyLightValue(List<Configuration> configSettings)
        {
            try
            {
                string settingValue = string.Empty;

                // A null list or a missing feature leaves settingValue empty, and that empty value
                // is still passed to GetResourceValue.
                Configuration busyLightSetting = configSettings != null ? configSettings.Where(x => x.FeatureName == SP_FeatureName.Busy_Light_Integration_Level_HSUP.ToString()).FirstOrDefault() : null;

                if (busyLightSetting != null)
                {
                    settingValue = busyLightSetting.FeatureValue;
                }

                // The stored setting is turned into display text through the resources, so it can
                // be matched against menu item captions.
                string value = CommonService.GetResourceValue(settingValue);

                // "NA" skips the tray update but not the option menu update below. The foreach
                // casts every drop-down item to ToolStripMenuItem.
                if (busyLight != null && value != "NA")
                {
                    foreach (ToolStripMenuItem busyLightItem in busyLight.DropDownItems)
                    {
                        if (busyLightItem.DropDownItems != null && busyLightItem.DropDownItems.Count > 0)
                        {
                            foreach (ToolStripMenuItem deviceItem in busyLightItem.DropDownItems)
                            {
                                // This is a substring test against the display text, so several
                                // items can be checked together; a parent and a child both match
                                // when their captions appear in the text.
                                deviceItem.Checked = value.Contains(deviceItem.Text);
                            }
                        }
                        busyLightItem.Checked = value.Contains(busyLightItem.Text);
                    }
                }
                // Runs for any value, including "NA", unlike the advanced version, which updates
                // the option menu only inside its check.
                OptionsMenuViewModel.UpdateOptionMenuBusyLightValue(configSettings);
            }
            catch (Exception ex)
            {
                CommonService.LogError("UpdateBusyLightValue: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Checks the advanced busy light tray items that match the LED colour setting. A parent
        /// item is checked when any of its children matched or when its own caption matches.
        /// </summary>
        public void UpdateTrayIconAdvancedBusyLightValue(List<Configuration> configSettings)
        {
            try
            {
                string fwSettingValue = string.Empty;

                Configuration colorCodingBusyLight = configSettings != null ? configSettings.Where(x => x.FeatureName == SP_FeatureName.LED_Color_ABL.ToString()).FirstOrDefault() : null;

                if (colorCodingBusyLight != null)
                {
                    fwSettingValue = colorCodingBusyLight.FeatureValue;
                }

                string deviceValue = string.Empty;

                // Manual custom values carry a trailing part after the last underscore, which is
                // removed. For example "A_Manual_Custom_ABL_5" gives lastStr "5" of length 1, and
                // a substring of length 21 - 2 = 19, "A_Manual_Custom_ABL".
                if (fwSettingValue.Contains("_Manual_Custom_ABL_"))
                {
                    string lastStr = fwSettingValue.Split('_').Last();
                    deviceValue = fwSettingValue.Substring(0, fwSettingValue.Length - (lastStr.Length + 1));
                }
                else
                {
                    deviceValue = fwSettingValue;
                }

                // An empty device value is passed as "NA", so a missing or empty setting leaves
                // the menu unchanged.
                string value = CommonService.GetResourceValue(string.IsNullOrEmpty(deviceValue) ? "NA" : deviceValue);

                if (advancedBusyLight != null && value != null && value != "NA")
                {
                    bool foundDevice = false;
                    foreach (ToolStripMenuItem busyLightItem in advancedBusyLight.DropDownItems)
                    {
                        if (busyLightItem.DropDownItems != null && busyLightItem.DropDownItems.Count > 0)
                        {
                            foreach (ToolStripMenuItem deviceItem in busyLightItem.DropDownItems)
                            {
                                deviceItem.Checked = value.Contains(deviceItem.Text);
                                // foundDevice stays true once any child of this parent matched,
                                // even though later children are still checked or cleared on their
                                // own.
                                if (foundDevice == false)
                                {
                                    foundDevice = value.Contains(deviceItem.Text);
                                }
                            }
                        }
                        // A parent with a matching child is checked whatever its own caption says.
                        if (foundDevice)
                        {
                            busyLightItem.Checked = foundDevice;
                            // The flag is reset after use so the next parent starts its search
                            // afresh.
                            foundDevice = !foundDevice;
                        }
                        else
                        {
                            busyLightItem.Checked = value.Contains(busyLightItem.Text);
                        }
                    }
                    // Called only when the menu was updated, so an "NA" value also leaves the
                    // option menu unchanged.
                    OptionsMenuViewModel.UpdateOptionMenuAdvancedBusyLightValue(configSettings);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("UpdateTrayIconAdvancedBusyLightValue: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Frees an icon handle; here it is the handle made by Bitmap.GetHicon, released once the
        /// Icon clone holds its own copy.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// Builds a tray Icon from a PNG in the Logos folder under localFolderPath. It returns null
        /// when the file is missing or cannot be read, so callers must handle a null icon.
        /// </summary>
        public Icon GetIconFromPng(string iconName)
        {
            Icon icon = null;
            try
            {
                // Icons are read from the Logos folder under the application folder on each call,
                // so a missing file yields a null icon rather than an exception. The bitmap and
                // the handle GetHicon makes are released here; the icon returned is a copy that
                // owns its handle, released when the icon is disposed.
                using (Bitmap bmp = new Bitmap(localFolderPath + @"\Logos\" + iconName))
                {
                    // GetHicon makes an unmanaged icon handle that Icon.FromHandle does not take
                    // ownership of, so the clone is taken before DestroyIcon frees that handle.
                    IntPtr hIcon = bmp.GetHicon();
                    icon = (Icon)System.Drawing.Icon.FromHandle(hIcon).Clone();
                    DestroyIcon(hIcon);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetIconFromPng: " + ex.Message + ex.StackTrace);
            }

            return icon;
        }

        /// <summary>
        /// Starts the mute blink. The timer is created only once, with a one second interval, so
        /// repeated mute states restart the same timer and do not add another Tick handler.
        /// </summary>
        public void ChangeMuteIcons()
        {
            try
            {
                // StopMuteIconTimer sets the field back to null, so the next mute creates a new
                // timer with a single handler.
                if (muteIcontimer == null)
                {
                    muteIcontimer = new DispatcherTimer();
                    muteIcontimer.Interval = new TimeSpan(0, 0, 0, 1);
                    muteIcontimer.Tick += muteIcontimer_Tick;
                }
                muteIcontimer.Start();
            }
            catch (Exception ex)
            {
                CommonService.LogError("ChangeMuteIcons: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Alternates between the two muted frames on each tick. isMuted1 records which frame is
        /// showing: true means HSMuted1, so the next tick shows HSMuted2.
        /// </summary>
        private void muteIcontimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (ni != null)
                {
                    Icon previousIcon = ni.Icon;
                    if (isMuted1)
                    {
                        ni.Icon = GetIconFromPng(@"HSMuted2.png");
                        isMuted1 = false;
                    }
                    else
                    {
                        ni.Icon = GetIconFromPng(@"HSMuted1.png");
                        isMuted1 = true;
                    }
                    // The replaced icon is disposed only after the new one is assigned, so the
                    // tray never holds a disposed icon.
                    previousIcon?.Dispose();
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("ChangeMuteIcons: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Stops and releases the blink timer. Calling it with no timer does nothing, which is why
        /// ChangeIconState can call it for every state.
        /// </summary>
        public void StopMuteIconTimer()
        {
            try
            {
                if (muteIcontimer != null)
                {
                    muteIcontimer.Stop();
                    // Setting the field to null makes ChangeMuteIcons build a new timer next time.
                    muteIcontimer = null;
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("StopMuteIconTimer: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Copies every entry of one resx file into a second resx file with each value wrapped in
        /// '#' marks. Both file paths are fixed in the code, and the destination is overwritten.
        /// </summary>
        public void ConvertResourceValues()
        {
            string sourceFile = @"D:\Git\Developer WebToolAgent\Localization - Copy\WebToolAgent\Source\WebToolAgent\HeadSetupProUI\Properties\Resources.resx";
            string destFile = @"D:\Git\Developer WebToolAgent\Localization - Copy\WebToolAgent\Source\WebToolAgent\HeadSetupProUI\Properties\Resources.da-DK.resx";

            // Opening the Resources via ResXResourceReader, and the file to which we want to
            // write; both are closed when the copy ends, also when it throws.
            using (ResXResourceReader resxReader = new ResXResourceReader(sourceFile))
            using (ResXResourceWriter resxWriter = new ResXResourceWriter(destFile))
            {
                /*
                 Read the Resource and Write it in Second File.
                */
                foreach (DictionaryEntry res in resxReader)
                {
                    // The marks wrap the text value, so a value "Cancel" is written as "#Cancel#".
                    // Keys are copied unchanged, which keeps lookups by name working.
                    resxWriter.AddResource(res.Key.ToString(), "#" + res.Value.ToString() + "#");
                }
            }
        

        }
    }
}
