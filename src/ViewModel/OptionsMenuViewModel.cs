/*
 * Backs the application's options menu. It exposes ICommand properties for the about, update-mode,
 * log file, user guide, mail, language, busy-light and exit items, and bindable properties for
 * their checkbox images, visibilities and item collections. Menu actions call the native
 * WebToolAgent.dll through P/Invoke, for example to start an update check, export logs or send
 * changed configurations as JSON. Update-check results arrive in HandleCheckforUpdates as
 * localized event texts and drive a progress window and two status windows, whose references are
 * cleared by their Closing handlers. Static lists and the held Dect and Modi entries carry state
 * from HandleCheckforUpdates to UpdateCheckUpdatesStatusWindow and
 * UpdateDevicesFromCheckforUpdates.
 */
namespace HeadSetupProUI.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using Microsoft.Win32;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
   
    using HeadSetupProUI.Common;
    using HeadSetupProUI.Constants;
    using static HeadSetupProUI.Constants.AgentEventMap;
    using HeadSetupProUI.Model;
    using HeadSetupProUI.Model.Device;
    using HeadSetupProUI.PopupWindows;
    using Forms = System.Windows.Forms;
    public class OptionsMenuViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Folder holding the running assembly. The checkbox logos under Logos and the PDF guide
        /// under Help are resolved against it, so those files have to sit beside the executable.
        /// </summary>
        private static string localFolderPath = Directory.GetParent(System.Reflection.Assembly.GetExecutingAssembly().Location).ToString();
        /// <summary>
        /// Machine-wide CommonApplicationData root. Logs, device images and the tenant
        /// configuration are read below it rather than beside the executable.
        /// </summary>
        private static string localFolderroot = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        /// <summary>
        /// Static, so the lists that HandleCheckforUpdates builds for the two status windows are
        /// shared by every instance, and UpdateCheckUpdatesStatusWindow later prunes them. Each
        /// stays null until its matching event has been handled once.
        /// </summary>
        public static List<UpdateInfo> updateInfoListForUpdateAvailable = null;
        public static List<UpdateInfo> updateInfoListForUptoDate = null;
        /// <summary>
        /// The current status windows. Each is set to null by its Closing handler, and
        /// HandleCheckforUpdates closes an existing one before opening a replacement.
        /// </summary>
        public CheckUpdateStatusWindow updatestatuswindowForUpdateAvailable;
        public CheckUpdateStatusWindow updatestatuswindowForUptoDate;
        /// <summary>
        /// Non-null while a check window exists. CheckUpdate_Click starts a check only when this is
        /// null, and checkforupdatewindow_Closing resets it.
        /// </summary>
        public CheckforUpdates checkforupdatewindow = null;
        /// <summary>
        /// A paired Dect entry and a Modi master entry that HandleCheckforUpdates takes out of the
        /// status list. They are held here so UpdateDevicesFromCheckforUpdates can put them back
        /// into the updates grid, and that method resets both to null.
        /// </summary>
        public UpdateInfo dectHeadSet = null;
        public UpdateInfo modiHeadSetDevice = null;
        /// <summary>
        /// Fallback picture for an update row when no image named after the product exists in the
        /// update images folder.
        /// </summary>
        private string defaultDeviceImagePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Fenlanix\HeadSetup Pro\Images\UpdatesImages\AldeZa_S.png";

        /// <summary>
        /// Static master list of the twelve menu languages built by MapLanguages. UpdateLanguages
        /// and GetLanguageCode look up names and codes here, so both depend on MapLanguages having
        /// run first.
        /// </summary>
        private static List<Language> languageList;

        #region Commands

        /// <summary>
        /// Backing fields for the menu commands. All except CheckUpdateKeyCmd are created in the
        /// constructor; the CheckUpdateCmd getter creates that one on first use.
        /// </summary>
        private ICommand AboutKeyCmd;
        private ICommand NormalKeyCmd;
        private ICommand UpdateFromFileKeyCmd;
        private ICommand LogFileKeyCmd;
        private ICommand HelpKeyCmd;
        private ICommand ExitKeyCmd;
        private ICommand CheckUpdateKeyCmd;
        private ICommand MailKeyCmd;
        private ICommand LanguageKeyCmd;
        private ICommand BusyLightKeyCmd;
        private ICommand AdvancedBusyLightKeyCmd;
        #endregion

        #region Boolean Fields
        private bool isOptionsMenuOpened;
        private bool isSubMenuOpened;

        /// <summary>
        /// Visibility of the update-from-file item. EnableUpdateFromFile refreshes it from the
        /// native side each time IsSubMenuOpened is set.
        /// </summary>
        private Visibility isUpdateFromFileVisible;
        private bool isOptionsEnabled;
        #endregion

        /// <summary>
        /// Initial mode images: normal mode starts checked and update-from-file starts unchecked.
        /// Normal_Click and UpdateFromFile_Click swap them.
        /// </summary>
        private BitmapImage normalModeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(localFolderPath + @"\Logos\Checkbox.png"));
        private BitmapImage updateFromFileModeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(localFolderPath + @"\Logos\UnCheckbox.png"));

        #region boolean fields
        private bool isOptionsMenuEnabled = true;

        /// <summary>
        /// Both busy-light menus start hidden until EnableBusyLight or EnableAdvancedBusyLight
        /// turns them on.
        /// </summary>
        private Visibility isBusyLightVisible = System.Windows.Visibility.Collapsed;
        private Visibility isAdvancedBusyLightVisible = System.Windows.Visibility.Collapsed;
        #endregion

        #region ObservableCollections
        /// <summary>
        /// Bound collections. The update methods replace the whole collection through the property
        /// setters, so the raised PropertyChanged makes the view pick up the new items.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<Language> languageItems = new System.Collections.ObjectModel.ObservableCollection<Language>();
        private System.Collections.ObjectModel.ObservableCollection<BusyLight> busyLightItems = new System.Collections.ObjectModel.ObservableCollection<BusyLight>();
        private System.Collections.ObjectModel.ObservableCollection<AdvancedBusyLight> advancedBusyLightItems = new System.Collections.ObjectModel.ObservableCollection<AdvancedBusyLight>();
        #endregion
        #endregion

        #region Constructor
        /// <summary>
        /// Publishes this instance through the static ViewModelBase.OptionsMenuViewModel so other
        /// view models can reach it. It then wires each menu command to its click handler and a
        /// can-execute predicate.
        /// </summary>
        public OptionsMenuViewModel()
        {
            ViewModelBase.OptionsMenuViewModel = this;
            this.AboutKeyCmd = new RelayCommand(new Action<object>(this.About_Click), new Predicate<object>(this.CanAboutClick));
            this.NormalKeyCmd = new RelayCommand(new Action<object>(this.Normal_Click), new Predicate<object>(this.CanNormalClick));
            this.UpdateFromFileKeyCmd = new RelayCommand(new Action<object>(this.UpdateFromFile_Click), new Predicate<object>(this.CanUpdateFromFileClick));
            this.LogFileKeyCmd = new RelayCommand(new Action<object>(this.LogFile_Click), new Predicate<object>(this.CanLogFileClick));
            this.ExitKeyCmd = new RelayCommand(new Action<object>(this.Exit_Click), new Predicate<object>(this.CanExitClick));
            this.HelpKeyCmd = new RelayCommand(new Action<object>(this.UserGuide_Click), new Predicate<object>(this.CanUserGuideClick));
            this.MailKeyCmd = new RelayCommand(new Action<object>(this.Mail_Click), new Predicate<object>(this.CanMailClick));
            this.LanguageKeyCmd = new RelayCommand(new Action<object>(this.Language_Click), new Predicate<object>(this.CanLangugeClick));
            this.BusyLightKeyCmd = new RelayCommand(new Action<object>(this.BusyLight_Click), new Predicate<object>(CanBusyLightClick));
            this.AdvancedBusyLightKeyCmd = new RelayCommand(new Action<object>(this.AdvancedBusyLight_Click), new Predicate<object>(CanAdvancedBusyLightClick));
        }
        #endregion

        /// <summary>
        /// Every can-execute predicate in this class returns true, so CanExecute never disables a
        /// menu item.
        /// </summary>
        private bool CanBusyLightClick(object obj)
        {
            return true;
        }
        private bool CanAdvancedBusyLightClick(object obj)
        {
            return true;
        }

        /// <summary>
        /// Sets the busy-light integration level while a Modi adapter device is connected over USB.
        /// The command parameter is the new feature value, and empty or whitespace input is
        /// ignored.
        /// </summary>
        public void BusyLight_Click(object obj)
        {
            try
            {
                string busyLightFeatureValue = obj as string;
                if (string.IsNullOrEmpty(busyLightFeatureValue))
                {
                    return;
                }

                if (string.IsNullOrWhiteSpace(busyLightFeatureValue))
                {
                    return;
                }

                //Fetching device list
                List<DeviceInfo> devicesList = MainWindowViewModel.connectedDevices;
                // The change goes ahead only when the first Modi adapter device connected over USB
                // has a non-blank configs string. Otherwise the method returns without sending
                // anything.
                DeviceInfo? device = devicesList.Where(x => x.ifwAdapter == (int)DeviceAdapterEnum.Modi && x.iIsUsb == true)?.FirstOrDefault();

                if (!device.HasValue || string.IsNullOrWhiteSpace(device.Value.configs))
                {
                    return;
                }
                //Fetching config list
                List<Configuration> configList = MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs;
                // The edit goes into the softphone settings list held by MainWindowViewModel,
                // changing that shared list in place, not the device's own configs. The whole list
                // is then serialized.
                Configuration busyLightSettings = configList.Where(x => x.FeatureName == SP_FeatureName.Busy_Light_Integration_Level_HSUP.ToString())?.FirstOrDefault();
                busyLightSettings.FeatureValue = busyLightFeatureValue;

                string configMessage = JsonConvert.SerializeObject(configList);
                // The JSON is sent under the fixed id "HeadSetupPro" rather than a device id,
                // unlike AdvancedBusyLight_Click.
                ISetChangedConfigs("HeadSetupPro",configMessage);
            }
            catch (Exception e)
            {
                // Any exception is logged with its stack trace and swallowed, so a failed click
                // leaves the setting unsent without ending the application.
                CommonService.LogError("OptionsMenu BusyLight_Click : " + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Sets the LED colour on a USB device of the ABL adapter. Unlike BusyLight_Click, the
        /// configuration list comes from that device's own configs JSON and is sent back under its
        /// device id.
        /// </summary>
        public void AdvancedBusyLight_Click(object obj)
        {
            try
            {
                string advancedBusyLightFeatureValue = obj as string;

                //Fetching device list
                List<DeviceInfo> devicesList = MainWindowViewModel.connectedDevices;
                DeviceInfo? device = devicesList.Where(x => x.ifwAdapter == (int)DeviceAdapterEnum.ABL && x.iIsUsb == true)?.FirstOrDefault();

                // Nothing is sent unless the parameter is non-blank and a matching device with
                // non-blank configs exists. All three tests are folded into this one condition.
                if (!string.IsNullOrWhiteSpace(advancedBusyLightFeatureValue) && device.HasValue && !string.IsNullOrWhiteSpace(device.Value.configs))
                {
                    //Fetching config list
                    List<Configuration> configList = JsonConvert.DeserializeObject<List<Configuration>>(device.Value.configs);
                    Configuration advancedBusyLightSettings = configList.Where(x => x.FeatureName == SP_FeatureName.LED_Color_ABL.ToString())?.FirstOrDefault();
                    // The stored value is the first allowed option that contains the parameter as
                    // a substring. The parameter only needs to be part of an option string, and
                    // the full option text is what gets stored; if no option contains it,
                    // FirstOrDefault stores null.
                    advancedBusyLightSettings.FeatureValue = advancedBusyLightSettings.Options.FirstOrDefault(x => x.Contains(advancedBusyLightFeatureValue));

                    string configMessage = JsonConvert.SerializeObject(configList);
                    ISetChangedConfigs(device.Value.deviceId, configMessage);
                }
            }
            catch (Exception e)
            {
                CommonService.LogError("OptionsMenu AdvancedBusyLight_Click : " + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Opens a new mail with the exported support attachment. When the mail client cannot be
        /// used, it falls back to saving that attachment through ShowDialogBoxToSave.
        /// </summary>
        public void Mail_Click(object obj)
        {
            // Output buffers for the native export calls. Their 4096-character capacity is the
            // room the native side has to write the attachment path and the support address.
            StringBuilder str = new StringBuilder(4096);
            StringBuilder mail = new StringBuilder(4096);

            try
            {
                // A null type means no Outlook.Application COM class is registered, which leads to
                // the save-dialog branch below.
                Type outlook = Type.GetTypeFromProgID("Outlook.Application");
                if (outlook != null)
                {
                    // Once exit has started, no native call is made and the click does nothing.
                    if (!MainWindowViewModel.IsApplicationExit)
                    {
                        //Get the Complete Path
                        IExportAttachment(str);
                        //Get the Mail ID
                        IExportSupportEmail(mail);
                        //Mail Click
                        RegistryKey rkCu = Registry.CurrentUser;
                        // Without the Windows Messaging Subsystem profiles key under the current
                        // user, the mail path is skipped and the save dialog is shown instead.
                        RegistryKey outProfile = rkCu.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Windows Messaging Subsystem\\Profiles");
                        if (outProfile == null)
                        {
                            this.ShowDialogBoxToSave();
                        }
                        else
                        {
                            outProfile.Close();
                            // If an OUTLOOK process is running, the code attaches to it through
                            // the running-object table; otherwise it creates a new instance from
                            // its class id.
                            Process[] procs = Process.GetProcessesByName("OUTLOOK");
                            Microsoft.Office.Interop.Outlook.Application app = null;

                            if (procs.Length > 0)
                            {
                                app = (Microsoft.Office.Interop.Outlook.Application)Marshal.GetActiveObject("Outlook.Application");
                            }
                            else
                            {
                                app = (Microsoft.Office.Interop.Outlook.Application)Activator.CreateInstance(System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("0006F03A-0000-0000-C000-000000000046")));
                            }
                            Microsoft.Office.Interop.Outlook._MailItem mailItem = (Microsoft.Office.Interop.Outlook._MailItem)app.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olMailItem);
                            // A support address returned as the text "null", or as nothing, leaves
                            // the To field empty.
                            mailItem.To = mail.ToString() == "null" || mail.Length <= 0 ? "" : mail.ToString();
                            // The attachment is added by value at position 1, so the mail item
                            // holds its own copy and the exported folder can be deleted right
                            // after Display.
                            mailItem.Attachments.Add(str.ToString(), Microsoft.Office.Interop.Outlook.OlAttachmentType.olByValue, 1, "Attachment");
                            // Display(false) shows the mail non-modally, so the method goes on to
                            // delete the export folder while the user is still editing.
                            mailItem.Display(false);
                            IDeleteSendLogFolder();
                        }
                    }
                }
                else
                {
                    this.ShowDialogBoxToSave();
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("Mail_Click : " + ex.Message + ex.StackTrace);
                // Any COM, registry or interop failure ends in the save dialog, so the user can
                // still get the logs out.
                this.ShowDialogBoxToSave();
            }
        }

        /// <summary>
        /// Has the native side export the attachment, then lets the user copy it to a chosen .zip
        /// path, overwriting an existing file. Every exit path, including cancel and exceptions,
        /// calls IDeleteSendLogFolder.
        /// </summary>
        public void ShowDialogBoxToSave()
        {
            StringBuilder str = new StringBuilder(4096);
            try
            {
                Forms.SaveFileDialog sfd = new Forms.SaveFileDialog();
                IExportAttachment(str);
                sfd.Filter = "ZIP files (*.zip)|*.zip";
                if (sfd.ShowDialog() == Forms.DialogResult.OK)
                {
                    string fullPath = sfd.FileName;
                    if (fullPath != null)
                        File.Copy(str.ToString(),Path.GetFullPath(fullPath), true);
                    IDeleteSendLogFolder();
                }
                else
                { IDeleteSendLogFolder(); }
            }
            catch (Exception e)
            {//Log 
                CommonService.LogError("ShowDialogBoxToSave Logs : " + e.Message + e.StackTrace);
                IDeleteSendLogFolder();
            }
        }

        private bool CanMailClick(object obj)
        {
            return true;
        }

        /// <summary>
        /// Native shutdown notification. HandleExit is the only caller here and calls it at most
        /// once.
        /// </summary>
        [DllImport("WebToolAgent.dll", EntryPoint = "IOnExitAgentAsync", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern void IOnExitAgentAsync();

        /// <summary>
        /// Marks the application as exiting and notifies the native side. The flag makes this
        /// one-shot, so later calls do nothing. The mail, update-check and update-from-file paths
        /// test the same flag before calling native code.
        /// </summary>
        public void HandleExit()
        {
            try
            {
                if (!MainWindowViewModel.IsApplicationExit)
                {
                    MainWindowViewModel.IsApplicationExit = true;
                    IOnExitAgentAsync();
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("Exit_Click : " + ex.Message + ex.StackTrace);
            }

        }
        private void Exit_Click(object obj)
        {
            this.HandleExit();
        }
        private bool CanExitClick(object obj)
        {
            return true;
        }
        /// <summary>
        /// Calls CloseLogFile to kill notepad windows already showing the log, then opens the log
        /// with its associated program, so only one copy stays open. Nothing opens if the file does
        /// not exist.
        /// </summary>
        public void LogFile_Click(object obj)
        {
            try
            {
                string path = localFolderroot + @"\Fenlanix\HeadSetup Pro\Logs\HeadSetupPro.log";
                this.CloseLogFile();
                if (File.Exists(path))
                {
                    System.Diagnostics.Process.Start(path);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("OptionsMenu LogFile_Click : " + ex.Message + ex.StackTrace);
            }

        }

        private bool CanLogFileClick(object obj)
        {
            return true;
        }

        /// <summary>
        /// Same pattern for the PDF guide beside the executable: CloseGuideFile runs first, then
        /// the guide is opened if the file is present.
        /// </summary>
        public void UserGuide_Click(object obj)
        {
            try
            {
                string path = localFolderPath + @"\Help\HEADSETUP™ PRO GUIDE.pdf";
                this.CloseGuideFile();
                if (File.Exists(path))
                {
                    System.Diagnostics.Process.Start(path);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("OptionsMenu UserGuide_Click : " + ex.Message + ex.StackTrace);
            }
        }

        private bool CanUserGuideClick(object obj)
        {
            return true;
        }

        /// <summary>
        /// Starts an update check on the native side. CheckUpdate_Click calls it from its queued
        /// dispatcher action.
        /// </summary>
        [DllImport("WebToolAgent.dll", EntryPoint = "ICheckForUpdates", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ICheckForUpdates();

        /// <summary>
        /// Reports whether update from file is enabled. The return value is marshalled as a
        /// one-byte bool.
        /// </summary>
        [DllImport("WebToolAgent.dll", EntryPoint = "IGetUpdateFromFile", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IGetUpdateFromFile();
        /// <summary>
        /// Switches the updates tab to local file mode. It selects the tab, swaps the checkbox
        /// images so this item is checked, and closes the menu. It then shows the file-mode part of
        /// the updates view, hides the normal part and refreshes the latest updates. Normal_Click
        /// is its mirror.
        /// </summary>
        public void UpdateFromFile_Click(object obj)
        {
            try
            {
                CommonService.LogMsg("UpdateFromFile/Local Update Mode Selected");
                ((MainWindow)ViewModelBase.MainWindow).SwitchToOtherTab(HeadSetupProUI.Constants.TabItems.TabSelectionEnum.UpdatesTab);
                this.UpdateFromFileModeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\Checkbox.png"));
                this.NormalModeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png"));
                this.IsOptionsMenuOpened = false;
                ViewModelBase.UpdateViewModel.IsUpdateFromFileVisible = Visibility.Visible;
                ViewModelBase.UpdateViewModel.IsNormalModeVisible = Visibility.Collapsed;
                ViewModelBase.UpdateViewModel.SetLatestUpdates();
            }
            catch (Exception ex)
            {
                CommonService.LogError("UpdateFromFile_Click : " + ex.Message + ex.StackTrace);
            }


        }
        private bool CanUpdateFromFileClick(object obj)
        {
            return true;
        }


        /// <summary>
        /// Switches the updates tab back to normal mode, with the opposite images and visibilities.
        /// HandleCheckforUpdates also calls it when updates become available while file mode is
        /// shown.
        /// </summary>
        public void Normal_Click(object obj)
        {
            try
            {
                CommonService.LogMsg("Normal/Cloud Update Mode Selected");
                ((MainWindow)ViewModelBase.MainWindow).SwitchToOtherTab(HeadSetupProUI.Constants.TabItems.TabSelectionEnum.UpdatesTab);
                this.UpdateFromFileModeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png"));
                this.NormalModeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\Checkbox.png"));
                this.IsOptionsMenuOpened = false;
                ViewModelBase.UpdateViewModel.IsUpdateFromFileVisible = Visibility.Collapsed;
                ViewModelBase.UpdateViewModel.IsNormalModeVisible = Visibility.Visible;
                ViewModelBase.UpdateViewModel.SetLatestUpdates();
            }
            catch (Exception ex)
            {
                CommonService.LogError("Normal_Click : " + ex.Message + ex.StackTrace);
            }

        }
        private bool CanNormalClick(object obj)
        {
            return true;
        }
        /// <summary>
        /// Shows the about window through a new CommonService instance.
        /// </summary>
        public void About_Click(object obj)
        {
            try
            {
                CommonService comm = new CommonService();
                comm.ShowAboutWindow();
            }
            catch (Exception ex)
            {
                CommonService.LogError("OptionsMenu About_Click : " + ex.Message + ex.StackTrace);
            }

        }
        private bool CanAboutClick(object obj)
        {
            return true;
        }
        /// <summary>
        /// Shows and restores the main window. Show and ShowInTaskbar run at once, while the
        /// restore to Normal and Activate are queued at Background priority and run after pending
        /// dispatcher work of higher priority.
        /// </summary>
        public void ShowMainWindow()
        {
            try
            {
                Window mainWindow = (Window)ViewModelBase.MainWindow;
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    mainWindow.WindowState = WindowState.Normal;
                    mainWindow.Activate();
                }));
                mainWindow.Show();
                mainWindow.ShowInTaskbar = true;
            }
            catch (Exception ex)
            {
                CommonService.IUILogError("ShowMainWindow : " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Starts an update check unless a check window already exists. The window is created here,
        /// but its text, its Closing handler, the native ICheckForUpdates call and the popup are
        /// queued on the dispatcher. BeginInvoke returns at once, so the two Activate calls below
        /// do not wait for that queued work.
        /// </summary>
        public void CheckUpdate_Click(object obj)
        {
            try
            {

                if (checkforupdatewindow == null)
                {
                    checkforupdatewindow = new CheckforUpdates();
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() => {
                        CommonService.LogMsg("Check for Updates  Initialised");
                        checkforupdatewindow.messagechecking.Text = Properties.Resources.CheckforUpdates;
                        checkforupdatewindow.Closing += checkforupdatewindow_Closing;
                        CommonService.IUILog("Check for Updates - Agent method called");
                        if (!MainWindowViewModel.IsApplicationExit)
                        {
                            ICheckForUpdates();
                        }
                        this.ShowMainWindow();
                        CommonService.PopUpWindow(checkforupdatewindow);
                    }));
                    ((Window)ViewModelBase.MainWindow).Activate();
                    checkforupdatewindow.Activate();
                }

            }
            catch (Exception ex)
            {
                CommonService.LogError("CheckUpdate_Click : " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Clearing the reference lets the next CheckUpdate_Click start a new check.
        /// </summary>
        private void checkforupdatewindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            checkforupdatewindow = null;
        }
        private bool CanCheckUpdateClick(object obj)
        {
            return true;
        }

        #region UpdateFirmware

        /// <summary>
        /// Reacts to update-check event texts by comparing them with localized resource strings, so
        /// a text has to match the current UI language exactly; a text that matches none is
        /// ignored. Each branch closes the progress window where needed and queues its popup on the
        /// dispatcher.
        /// </summary>
        public void HandleCheckforUpdates(string eventmessage)
        {
            try
            {

                // Downloading: the progress window stays open and shows the message in its
                // download line.
                if (eventmessage == Properties.Resources.DownloadingUpdates)
                {
                    if (checkforupdatewindow != null)
                    {
                        this.checkforupdatewindow.download.Visibility = Visibility.Visible;
                        this.checkforupdatewindow.download.Text = eventmessage;
                    }
                    CommonService.LogMsg("Downloading Updates completed");
                }
                else if (eventmessage == Properties.Resources.UpToDate)
                {
                    // Up to date: closes the progress window and builds the status list from all
                    // connected devices in UpdatesViewModel.
                    CommonService.LogMsg("UpToDate event received");
                    if (checkforupdatewindow != null)
                    {
                        this.checkforupdatewindow.Close();
                        CommonService.LogMsg("Close checkforupdatewindow when no update event");
                    }
                    List<DeviceInfo> connectedDevicesList = UpdatesViewModel.connectedDevicesList;
                    CommonService commonServices = new CommonService();
                    updateInfoListForUptoDate = commonServices.ConvertDeviceInfoListToUpdateInfoList(connectedDevicesList);
                    // Only the first entry is tested. If its product name lacks "HeadSetup", the
                    // agent's own entry is put in front. An empty list yields false and gets no
                    // agent entry.
                    if (updateInfoListForUptoDate.Select(x => !x.ProductName.Contains("HeadSetup")).FirstOrDefault())
                    {
                        updateInfoListForUptoDate.Insert(0, commonServices.SetAgentUpdates());
                    }
                    // A status window left from an earlier check is closed before the new one
                    // replaces it.
                    if (this.updatestatuswindowForUptoDate != null)
                    {
                        this.updatestatuswindowForUptoDate.Close();
                    }
                    if (updateInfoListForUptoDate != null)
                    {//Whether DECT PlugIn Need to be removed or added in the view from configuration list
                        this.dectHeadSet = new UpdateInfo();
                        // A Dect entry whose path contains "Paired@" and a Modi entry whose path
                        // contains "MasterHSPaired@" are looked up. Every row sharing their
                        // DeviceId is removed, and the entries are kept in fields.
                        this.dectHeadSet = updateInfoListForUptoDate.Where(x => x.IfwAdapter == (int)DeviceAdapterEnum.Dect && x.DevicePath.Contains("Paired@")).FirstOrDefault();
                        if (this.dectHeadSet != null)
                        {
                            updateInfoListForUptoDate.RemoveAll(x => x.DeviceId == dectHeadSet.DeviceId);
                        }
                        this.modiHeadSetDevice = new UpdateInfo();
                        this.modiHeadSetDevice = updateInfoListForUptoDate.Where(x => x.IfwAdapter == (int)DeviceAdapterEnum.Modi && x.DevicePath.Contains("MasterHSPaired@")).FirstOrDefault();
                        if (modiHeadSetDevice != null)
                        {
                            updateInfoListForUptoDate.RemoveAll(x => x.DeviceId == modiHeadSetDevice.DeviceId);
                        }
                    }
                    // The false argument builds the window in its no-updates form. The Closing
                    // handler that clears the field is attached in the queued action.
                    this.updatestatuswindowForUptoDate = new CheckUpdateStatusWindow(false, updateInfoListForUptoDate);
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() =>
                    {
                        this.updatestatuswindowForUptoDate.Closing += new System.ComponentModel.CancelEventHandler(this.updatestatuswindowForUptoDate_Closing);
                        CommonService.PopUpWindow(this.updatestatuswindowForUptoDate);
                    }));
                    CommonService.LogMsg("UpToDate event completed");
                }
                else if (eventmessage == Properties.Resources.UpdatesAvailable)
                {
                    // Updates available: if the updates view is in file mode, Normal_Click first
                    // switches it back to normal mode.
                    if (ViewModelBase.UpdateViewModel.IsNormalModeVisible == System.Windows.Visibility.Collapsed)
                    {
                        this.Normal_Click(new object());
                    }
                    CommonService.LogMsg("UpdatesAvailable event received");
                    if (checkforupdatewindow != null)
                    {
                        this.checkforupdatewindow.Close();
                        CommonService.LogMsg("Close checkforupdatewindow when updates available event");
                    }
                    CommonService commonServices = new CommonService();
                    // Only devices whose update button is enabled go into the list.
                    updateInfoListForUpdateAvailable = UpdatesViewModel.updateDevicesList.Where(x => x.IsButtonEnabled == true).ToList();
                    
                    if (updateInfoListForUpdateAvailable.Select(x => !x.ProductName.Contains("HeadSetup")).FirstOrDefault())
                    {
                        // The agent entry goes in front under the same first-entry test, and only
                        // when its own button is enabled.
                        var data = commonServices.SetAgentUpdates();
                        if (data.IsButtonEnabled)
                        {
                            updateInfoListForUpdateAvailable.Insert(0, data);
                        }
                    }

                    // Each row gets the select-firmware text, a name column of 90 for HeadSetup
                    // products and 65 for others, and a product image.
                    foreach (UpdateInfo updateinfo in updateInfoListForUpdateAvailable)
                    {
                        updateinfo.UpdateFileName = Properties.Resources.SelectFirmware;
                        updateinfo.ProductNameColumnWidth = updateinfo.ProductName.Contains("HeadSetup") ? 90 : 65;
                        //Setting image source of updates datagrid row
                        string productNameFromUpdateInfo = updateinfo.ProductName.Split('(').FirstOrDefault().Split('[').FirstOrDefault().TrimEnd().Replace(' ', '_');
                        string productImagePath = localFolderroot + @"\Fenlanix\HeadSetup Pro\Images\UpdatesImages\" + productNameFromUpdateInfo + ".png";
                        updateinfo.ProductImage = File.Exists(productImagePath) ? new BitmapImage(new Uri(productImagePath)) : new BitmapImage(new Uri(defaultDeviceImagePath));
                    }
                    if (this.updatestatuswindowForUpdateAvailable != null)
                    {
                        this.updatestatuswindowForUpdateAvailable.Close();
                    }
                    if (updateInfoListForUpdateAvailable != null)
                    {
                        // Same Dect and Modi extraction as the up-to-date branch.
                        // UpdateDevicesFromCheckforUpdates later puts the held entries back.
                        this.dectHeadSet = updateInfoListForUpdateAvailable.Where(x => x.IfwAdapter == (int)DeviceAdapterEnum.Dect && x.DevicePath.Contains("Paired@")).FirstOrDefault();
                        if (this.dectHeadSet != null)
                        {
                            updateInfoListForUpdateAvailable.RemoveAll(x => x.DeviceId == dectHeadSet.DeviceId);
                        }
                        this.modiHeadSetDevice = updateInfoListForUpdateAvailable.Where(x => x.IfwAdapter == (int)DeviceAdapterEnum.Modi && x.DevicePath.Contains("MasterHSPaired@")).FirstOrDefault();
                        if (this.modiHeadSetDevice != null)
                        {
                            updateInfoListForUpdateAvailable.RemoveAll(x => x.DeviceId == modiHeadSetDevice.DeviceId);
                        }
                    }
                    // The true argument builds the status window in its updates-available form.
                    this.updatestatuswindowForUpdateAvailable = new CheckUpdateStatusWindow(true, updateInfoListForUpdateAvailable);

                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() =>
                    {
                        this.updatestatuswindowForUpdateAvailable.Closing += new System.ComponentModel.CancelEventHandler(updatestatuswindowForUpdateAvailable_Closing);
                        CommonService.PopUpWindow(this.updatestatuswindowForUpdateAvailable);
                    }));
                    CommonService.LogMsg("UpToDate event completed");
                }
                else if (eventmessage == Properties.Resources.UpdateFailed)
                {
                    // Update failed: closes the progress window and queues the connection-failed
                    // popup.
                    CommonService.LogMsg("UpdateFailed event received");
                    if (checkforupdatewindow != null)
                    {
                        this.checkforupdatewindow.Close();
                        CommonService.LogMsg("checkforupdatewindow closed for update failed");
                    }
                    CheckforUpdatesFailed connectionfailedwindow = new CheckforUpdatesFailed();
                    connectionfailedwindow.ConnectionFailed.Text = Properties.Resources.ConnectionFailed;
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() => {
                        CommonService.PopUpWindow(connectionfailedwindow);
                    }));
                    CommonService.LogMsg("UpdateFailed event completed");
                }
                else if (eventmessage == Properties.Resources.VoicePromptNotAvailable)
                {
                    //Update MessageText
                    CheckforUpdatesFailed connectionfailedwindow = new CheckforUpdatesFailed();
                    // The failure window is reused to say the voice prompt package is not
                    // available. The progress window is left as it is in this branch.
                    connectionfailedwindow.ConnectionFailed.Text = Properties.Resources.VoicePromptNotAvailable;
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() => {
                        CommonService.PopUpWindow(connectionfailedwindow);
                    }));
                    CommonService.LogMsg("Language Package not found");
                }
                else if (eventmessage == Properties.Resources.CancellingDownload)
                {
                    // Cancelling: only when a progress window is open, restores the main window's
                    // normal opacity and closes that window.
                    CommonService.LogMsg("CancellingDownload event received");
                    if (checkforupdatewindow != null)
                    {
                        CommonService.SetMainWindowNormalOpacity();
                        this.checkforupdatewindow.Close();
                        CommonService.IUILog("checkforupdatewindow closed for cancel");
                    }
                    CommonService.LogMsg("CancellingDownload event completed");
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("HandleCheckforUpdates : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Clearing the field keeps HandleCheckforUpdates and UpdateCheckUpdatesStatusWindow from
        /// working on a closed window.
        /// </summary>
        private void updatestatuswindowForUptoDate_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            CommonService.LogMsg("CheckUpdateStatusWindow For UptoDate closing");
            updatestatuswindowForUptoDate = null;
        }

        private void updatestatuswindowForUpdateAvailable_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            CommonService.LogMsg("CheckUpdateStatusWindow For Update Available closing");
            updatestatuswindowForUpdateAvailable = null;
        }

        /// <summary>
        /// Get Tenant Id of Checkforupdates
        /// </summary>
        /// <returns></returns>
        private string GetTenantId()
        {
            // Reads TenantID from the JSON tenant configuration under the common data folder. A
            // missing file or a parse error leaves the empty string, which is then returned.
            string tenantId = string.Empty;
            try
            {
                string path = Path.Combine(localFolderroot + @"\Fenlanix\HeadSetup Pro\Config\", "TenantConfiguration.dat");

                if (File.Exists(path))
                {
                    string fileContindVal = File.ReadAllText(path);
                    dynamic jobject = JObject.Parse(fileContindVal);
                    tenantId = jobject.TenantID;
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetTenantId : " + ex.Message + ex.StackTrace);
            }
            return tenantId;
        }

        /// <summary>
        /// Shows a short balloon with the given text from a temporary tray icon. The finally block
        /// disposes that icon on every path, which removes it from the tray.
        /// </summary>
        public void ShowBallonPopUp(string ballonPopupText)
        {
            Forms.NotifyIcon notifyIcon = new Forms.NotifyIcon();
            try
            {
                // A balloon shows only from a visible tray icon that has an icon.
                notifyIcon.Icon = MainWindowViewModel.GetIconFromEmbeddedResource("TrayIcon.ico", new System.Drawing.Size(16, 16));
                notifyIcon.Visible = true;
                notifyIcon.BalloonTipText = ballonPopupText;
                // On Windows 10 the title, text and info icon are passed explicitly; on other
                // systems only the timeout is passed and the preset BalloonTipText is shown.
                if (CommonService.IsWindows10())
                {
                    // The 1 ms timeout is passed as given. The Sleep that follows keeps this
                    // icon, and its balloon, for one second before it is disposed.
                    notifyIcon.ShowBalloonTip(1, notifyIcon.BalloonTipTitle, notifyIcon.BalloonTipText, Forms.ToolTipIcon.Info);
                }
                else
                {
                    notifyIcon.ShowBalloonTip(1);
                }
                System.Threading.Thread.Sleep(1000);
            }
            catch (Exception ex)
            {
                CommonService.LogError("ShowBallonPopUp : " + ex.Message + ex.StackTrace);
            }
            finally
            {
                notifyIcon.Dispose();
            }
        }

        /// <summary>
        /// Close Opened NotePad File
        /// </summary>
        public void CloseLogFile()
        {
            try
            {
                // Finds every process named notepad, compared in lower case, and kills those whose
                // window title contains the log file name.
                List<Process> allNotePads = Process.GetProcesses().Where(x => x.ProcessName.ToLower() == "notepad").ToList();
                foreach (Process notepad in allNotePads)
                {
                    if (notepad.MainWindowTitle.Contains("HeadSetupPro.log"))
                    {
                        notepad.Kill();
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("CloseLogFile : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Close Opened Guide File
        /// </summary>
        public void CloseGuideFile()
        {
            try
            {
                // Does the same for processes named acrord32 showing the guide. Other programs
                // that have the guide open are left alone.
                List<Process> allAcrobatReaders = Process.GetProcesses().Where(x => x.ProcessName.ToLower() == "acrord32").ToList();
                foreach (Process acrobatReader in allAcrobatReaders)
                {
                    if (acrobatReader.MainWindowTitle.Contains("HEADSETUP™ PRO GUIDE.pdf"))
                    {
                        acrobatReader.Kill();
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("CloseGuideFile : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Fills the buffer with the path of the exported support attachment. Mail_Click attaches
        /// that file and ShowDialogBoxToSave copies it.
        /// </summary>
        [DllImport("WebToolAgent.dll", EntryPoint = "IExportAttachment", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IExportAttachment(StringBuilder str);

        /// <summary>
        /// Fills the buffer with the support mail address used in Mail_Click.
        /// </summary>
        [DllImport("WebToolAgent.dll", EntryPoint = "IExportSupportEmail", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IExportSupportEmail(StringBuilder mail);

        /// <summary>
        /// Sends a serialized configuration list for the given device id. Both busy-light handlers
        /// call it.
        /// </summary>
        [DllImport("WebToolAgent.dll", EntryPoint = "ISetChangedConfigs", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ISetChangedConfigs(string deviceId, string newConfig);

        /// <summary>
        /// Removes the exported log folder after the attachment has been mailed or saved, or after
        /// the save was cancelled or failed.
        /// </summary>
        [DllImport("WebToolAgent.dll", EntryPoint = "IDeleteSendLogFolder", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IDeleteSendLogFolder();

        /// <summary>
        /// Asks the native side whether update from file is enabled and shows or collapses the menu
        /// item to match. After exit has started the native side is not asked and the item is
        /// collapsed. On an exception the visibility is left unchanged.
        /// </summary>
        public void EnableUpdateFromFile()
        {
            bool updateFromFile = false;
            try
            {
                if (!MainWindowViewModel.IsApplicationExit)
                {
                    updateFromFile = IGetUpdateFromFile();
                }
                if (updateFromFile)
                {
                    this.IsUpdateFromFileVisible = System.Windows.Visibility.Visible;
                    return;
                }
                this.IsUpdateFromFileVisible = System.Windows.Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                CommonService.LogError("EnableUpdateFromFile : " + ex.Message + ex.StackTrace);
            }
        }
        public ICommand AboutCmd
        {
            get
            {
                return this.AboutKeyCmd;
            }
        }
        public ICommand NormalModeCmd
        {
            get
            {
                return this.NormalKeyCmd;
            }
        }

        public ICommand UpdateFromFileCmd
        {
            get
            {
                return this.UpdateFromFileKeyCmd;
            }
        }
        public ICommand LogFileCmd
        {
            get
            {
                return this.LogFileKeyCmd;
            }
        }

        public ICommand HelpCmd
        {
            get
            {
                return this.HelpKeyCmd;
            }
        }
        public ICommand ExitCmd
        {
            get
            {
                return this.ExitKeyCmd;
            }
        }
        /// <summary>
        /// Created lazily on first get, unlike the other commands; later gets return the same
        /// instance.
        /// </summary>
        public ICommand CheckUpdateCmd
        {
            get
            {
                if (this.CheckUpdateKeyCmd == null)
                {
                    this.CheckUpdateKeyCmd = new RelayCommand(new Action<object>(this.CheckUpdate_Click), new Predicate<object>(this.CanCheckUpdateClick));
                }
                return this.CheckUpdateKeyCmd;
            }
        }
        public ICommand MailCmd
        {
            get
            {
                return this.MailKeyCmd;
            }
        }
        public ICommand LanguageCmd
        {
            get
            {
                return this.LanguageKeyCmd;
            }
        }

        public ICommand BusyLightCmd
        {
            get
            {
                return this.BusyLightKeyCmd;
            }
        }

        public ICommand AdvancedBusyLightCmd
        {
            get
            {
                return this.AdvancedBusyLightKeyCmd;
            }
        }
        public bool IsOptionsEnabled
        {
            get
            {
                return isOptionsEnabled;
            }
            set
            {
                isOptionsEnabled = value;
                OnPropertyChanged("IsOptionsEnabled");
            }
        }

        /// <summary>
        /// Checkbox images for the two update modes. Normal_Click and UpdateFromFile_Click assign
        /// them in opposite pairs.
        /// </summary>
        public BitmapImage NormalModeImage
        {
            get
            {
                return normalModeImage;
            }
            set
            {
                normalModeImage = value;
                OnPropertyChanged("NormalModeImage");
            }
        }

        public BitmapImage UpdateFromFileModeImage
        {
            get
            {
                return updateFromFileModeImage;
            }
            set
            {
                updateFromFileModeImage = value;
                OnPropertyChanged("UpdateFromFileModeImage");
            }
        }

        //Main Window to Check if Options Menu is  Opened
        public bool IsOptionsMenuOpened
        {
            get
            {
                return this.isOptionsMenuOpened;
            }
            set
            {
                this.isOptionsMenuOpened = value;
                OnPropertyChanged("IsOptionsMenuOpened");
            }
        }
        //Options Menu to Check if Visible
        public bool IsSubMenuOpened
        {
            get
            {
                return this.isSubMenuOpened;
            }
            set
            {
                this.isSubMenuOpened = value;
                // Opening or closing the submenu also re-queries update-from-file support, before
                // the view is notified.
                this.EnableUpdateFromFile();
                OnPropertyChanged("IsSubMenuOpened");
            }
        }

        //To know If Update From the File is Supported or not
        public Visibility IsUpdateFromFileVisible
        {
            get
            {
                return this.isUpdateFromFileVisible;
            }
            set
            {
                this.isUpdateFromFileVisible = value;
                OnPropertyChanged("IsUpdateFromFileVisible");
            }
        }

        public bool IsOptionsMenuEnabled
        {
            get
            {
                return isOptionsMenuEnabled;
            }
            set
            {
                isOptionsMenuEnabled = value;
                OnPropertyChanged("IsOptionsMenuEnabled");
            }
        }

        /// <summary>
        /// Set through EnableBusyLight; the advanced one below is set through
        /// EnableAdvancedBusyLight.
        /// </summary>
        public Visibility IsBusyLightVisible
        {
            get
            {
                return isBusyLightVisible;
            }
            set
            {
                isBusyLightVisible = value;
                OnPropertyChanged(nameof(IsBusyLightVisible));
            }
        }

        public Visibility IsAdvancedBusyLightVisible
        {
            get
            {
                return isAdvancedBusyLightVisible;
            }
            set
            {
                isAdvancedBusyLightVisible = value;
                OnPropertyChanged(nameof(IsAdvancedBusyLightVisible));
            }
        }


        public System.Collections.ObjectModel.ObservableCollection<Language> LanguageItems
        {
            get
            {
                return languageItems;
            }
            set
            {
                languageItems = value;
                OnPropertyChanged(nameof(LanguageItems));
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<BusyLight> BusyLightItems
        {
            get
            {
                return busyLightItems;
            }
            set
            {
                busyLightItems = value;
                OnPropertyChanged(nameof(BusyLightItems));
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<AdvancedBusyLight> AdvancedBusyLightItems
        {
            get
            {
                return advancedBusyLightItems;
            }
            set
            {
                advancedBusyLightItems = value;
                OnPropertyChanged(nameof(AdvancedBusyLightItems));
            }
        }


        #endregion
        
        #region Methods

        /// <summary>
        /// Brings up the main window and shows the progress window again, centred on its owner. A
        /// visible window is shown again modelessly; a hidden one is shown with ShowDialog, which
        /// blocks until it closes.
        /// </summary>
        public void ShowCheckForUpdatesWindow()
        {
            try
            {
                CommonService.DisplayMainWindow();
                if (checkforupdatewindow != null)
                {
                    if (checkforupdatewindow.IsVisible)
                    {
                        checkforupdatewindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        checkforupdatewindow.ShowInTaskbar = false;
                        checkforupdatewindow.Show();
                    }
                    else
                    {
                        checkforupdatewindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        checkforupdatewindow.ShowInTaskbar = false;
                        checkforupdatewindow.ShowDialog();
                    }
                }
            }
            catch(Exception ex)
            {
                CommonService.LogError("ShowCheckForUpdatesWindow : " + ex.Message + ex.StackTrace); 
            }
        }

        /// <summary>
        /// Drops status rows whose DeviceId is not in the given connected list and pushes the
        /// pruned list to whichever status window is open. For example, with rows A, B and C and
        /// connected devices A and C, row B goes.
        /// </summary>
        public void UpdateCheckUpdatesStatusWindow(List<UpdateInfo> connectedDevices)
        {
            try
            {
                if (updatestatuswindowForUpdateAvailable != null)
                {
                    CommonService.IUILog("UpdateCheckUpdatesStatusWindow For Updates Available");
                    updateInfoListForUpdateAvailable = updateInfoListForUpdateAvailable.Where(x => connectedDevices.Any(y => y.DeviceId == x.DeviceId)).ToList();
                    updatestatuswindowForUpdateAvailable.SetCheckUpdateStatusWindowForUpdatesAvailable(updateInfoListForUpdateAvailable);
                }

                if (updatestatuswindowForUptoDate != null)
                {
                    CommonService.IUILog("UpdateCheckUpdatesStatusWindow For UpToDate");
                    updateInfoListForUptoDate = updateInfoListForUptoDate.Where(x => connectedDevices.Any(y => y.DeviceId == x.DeviceId)).ToList();
                    updatestatuswindowForUptoDate.SetCheckUpdateStatusWindowForNoUpdates(updateInfoListForUptoDate);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("UpdateCheckUpdatesStatusWindow : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds the updates grid after a check. The agent entry goes in front, and the held
        /// Dect and Modi entries go back at the end; they are removed first, so there are no
        /// duplicates. It needs the updates-available list built by HandleCheckforUpdates, and it
        /// clears the held entries when done.
        /// </summary>
        public void UpdateDevicesFromCheckforUpdates()
        {
            try
            {
                CommonService commonService = new CommonService();
                updateInfoListForUpdateAvailable.Insert(0, commonService.SetAgentUpdates());// Add Agent and check it in Updates Grid
                if (dectHeadSet != null)
                {//update (Or) Add headset device on updates view
                    updateInfoListForUpdateAvailable.RemoveAll(x => x.DeviceId == dectHeadSet.DeviceId);
                    updateInfoListForUpdateAvailable.Add(dectHeadSet);
                }
                if (modiHeadSetDevice != null)
                {//update (Or) Add headset device on updates view
                    updateInfoListForUpdateAvailable.RemoveAll(x => x.DeviceId == modiHeadSetDevice.DeviceId);
                    updateInfoListForUpdateAvailable.Add(modiHeadSetDevice);
                }
                System.Collections.Generic.List<HeadSetupProUI.Model.UpdateInfo> updatesviewlist = ViewModelBase.UpdateViewModel.UpdateDevices.ToList<UpdateInfo>();
                // The view's existing rows are filtered rather than replaced. Only devices already
                // in the updates view whose DeviceId also appears in the updates-available list
                // remain.
                updatesviewlist.RemoveAll(a => !updateInfoListForUpdateAvailable.Exists(w => w.DeviceId == a.DeviceId));
                ViewModelBase.UpdateViewModel.UpdateAllDevices(updatesviewlist);
                dectHeadSet = null;
                modiHeadSetDevice = null;
            }
            catch (Exception ex)
            {
                CommonService.LogError("UpdateDevicesFromCheckforUpdates : " + ex.Message + ex.StackTrace);
            }
        }

        #endregion

        #region LanguageMethodsHandling

        /// <summary>
        /// Builds the language menu. It rebuilds the busy-light items first, then creates the
        /// twelve languages unchecked. It checks the one named in the config file, or English when
        /// that name is not in the list, and then calls UpdateLanguages to localize the display
        /// names.
        /// </summary>
        public void MapLanguages()
        {
            try
            {
                this.SetBusyLight();
                CommonService.LogMsg("Add All languages into Options Menu");
                CommonService commonservices = new CommonService();
                string langPref = commonservices.GetSelectedLanguageFromConfigFile();
                languageList = new List<Language>();
                languageList.Add(new Language { LanguageName = "Danish", LanguageDisplayName = Properties.Resources.Danish, LanguageCode = "da-DK", LanguageIsCheckedImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png")) });
                languageList.Add(new Language { LanguageName = "Dutch", LanguageDisplayName = Properties.Resources.Dutch, LanguageCode = "nl-NL", LanguageIsCheckedImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png")) });
                languageList.Add(new Language { LanguageName = "English", LanguageDisplayName = Properties.Resources.English, LanguageCode = "en-US", LanguageIsCheckedImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png")) });
                languageList.Add(new Language { LanguageName = "French", LanguageDisplayName = Properties.Resources.French, LanguageCode = "fr-FR", LanguageIsCheckedImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png")) });
                languageList.Add(new Language { LanguageName = "German", LanguageDisplayName = Properties.Resources.German, LanguageCode = "de-DE", LanguageIsCheckedImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png")) });
                languageList.Add(new Language { LanguageName = "Italian", LanguageDisplayName = Properties.Resources.Italian, LanguageCode = "it-IT", LanguageIsCheckedImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png")) });
                languageList.Add(new Language { LanguageName = "Japanese", LanguageDisplayName = Properties.Resources.Japanese, LanguageCode = "ja-JP", LanguageIsCheckedImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png")) });
                languageList.Add(new Language { LanguageName = "Korean", LanguageDisplayName = Properties.Resources.Korean, LanguageCode = "ko-KR", LanguageIsCheckedImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png")) });
                languageList.Add(new Language { LanguageName = "Portuguese", LanguageDisplayName = Properties.Resources.Portuguese, LanguageCode = "pt-PT", LanguageIsCheckedImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png")) });
                languageList.Add(new Language { LanguageName = "Russian", LanguageDisplayName = Properties.Resources.Russian, LanguageCode = "ru-RU", LanguageIsCheckedImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png")) });
                languageList.Add(new Language { LanguageName = "Spanish", LanguageDisplayName = Properties.Resources.Spanish, LanguageCode = "es-ES", LanguageIsCheckedImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png")) });
                languageList.Add(new Language { LanguageName = "Turkish", LanguageDisplayName = Properties.Resources.Turkish, LanguageCode = "tr-TR", LanguageIsCheckedImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png")) });
                Language selectLang = languageList.Where(x => x.LanguageName == langPref).FirstOrDefault();

                if (selectLang != null)
                {
                    // Checks every entry with the configured name; the names in the list are
                    // unique, so exactly one gets checked.
                    languageList.Where(x => x.LanguageName == langPref).ToList().ForEach(x => x.LanguageIsCheckedImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\Checkbox.png")));
                }
                else
                {
                    languageList.Where(x => x.LanguageName == "English").FirstOrDefault().LanguageIsCheckedImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\Checkbox.png"));
                }
                CommonService.LogMsg("Language List is :");
                foreach (var newlanguage in languageList)
                {
                    CommonService.LogMsg("Language For Display: " + newlanguage.LanguageDisplayName);
                }
                // This first collection is replaced straight away by the one UpdateLanguages
                // builds.
                LanguageItems = new System.Collections.ObjectModel.ObservableCollection<Language>(languageList);
                UpdateLanguages(langPref);
            }
            catch (Exception ex)
            {
                CommonService.LogError("MapLanguages : " + ex.Message + ex.StackTrace);
            }

        }
        private bool CanLangugeClick(object obj)
        {
            return true;
        }


        //Inner Methods In Options Menu
        private void Language_Click(object obj)
        {
            try
            {
                // The parameter has to be a Language; any other object makes the cast throw, and
                // the click is only logged. A new MainWindowViewModel applies the localization and
                // repaints the tray icon.
                Language data = (Language)obj;
                MainWindowViewModel mainWindowViewModel = new MainWindowViewModel();
                mainWindowViewModel.SetLocalization(data.LanguageName);
                // The mute icon timer is stopped for every state other than muted. For the muted
                // state it keeps running, and ChangeMuteIcons is called below.
                if (MainWindowViewModel.SelectedIconState != IconState.HSMuted)
                {
                    mainWindowViewModel.StopMuteIconTimer();
                }

                // The icon and tooltip are set again from localized resources so the tooltip
                // follows the new language. States not listed keep their current icon.
                switch (MainWindowViewModel.SelectedIconState)
                {
                    case HeadSetupProUI.Constants.AgentEventMap.IconState.HSIdle:
                        mainWindowViewModel.UpdateNotifyIcon("HSIdle.png", Properties.Resources.HSIdle);
                        break;

                    case HeadSetupProUI.Constants.AgentEventMap.IconState.HSInUse:
                        mainWindowViewModel.UpdateNotifyIcon("HSInUse.png", Properties.Resources.HSInUse);
                        break;

                    case HeadSetupProUI.Constants.AgentEventMap.IconState.HSMuted:
                        mainWindowViewModel.UpdateNotifyIcon("HSMuted1.png", Properties.Resources.HSMuted);
                        MainWindowViewModel.isMuted1 = true;
                        mainWindowViewModel.ChangeMuteIcons();
                        break;

                    case HeadSetupProUI.Constants.AgentEventMap.IconState.HSNotConnected:
                        mainWindowViewModel.UpdateNotifyIcon("HSNotConnected.png", Properties.Resources.HSNotConnected);
                        break;
                    case HeadSetupProUI.Constants.AgentEventMap.IconState.NoLoggedSP:
                        mainWindowViewModel.UpdateNotifyIcon("NoLoggedSP.png", Properties.Resources.HSNoLoggedSP);
                        break;
                };
            }
            catch (Exception ex)
            {
                CommonService.LogError("OptionsMenu Language_Click : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds the language items with display names localized into the culture of
        /// languageName. The checked mark follows the language stored in the config file, not the
        /// argument. For example, languageName French with German in the file shows French display
        /// names with German checked.
        /// </summary>
        public void UpdateLanguages(string languageName)
        {
            string languageCode = "en-US";
            string languageNameInFile = string.Empty;
            try
            {
                CommonService.LogMsg("Update Selected Language in Options Menu is : " + languageName);
                CommonService commonServices = new CommonService();
                languageNameInFile = commonServices.GetSelectedLanguageFromConfigFile();

                // A config-file language that is not in the master list is treated as English for
                // the checked mark.
                if (languageList.Where(x => x.LanguageName == languageNameInFile).FirstOrDefault() == null)
                {
                    languageNameInFile = "English";
                }

                System.Collections.Generic.List<HeadSetupProUI.Model.Language> actualLangList = new List<Language>();

                // The culture comes from the argument; an empty or unknown name keeps en-US.
                if (languageList != null && languageList.Count > 0 && !string.IsNullOrEmpty(languageName))
                {
                    Language language = languageList.Where(x => x.LanguageName == languageName).FirstOrDefault();
                    if (language != null)
                    {
                        languageCode = language.LanguageCode;
                    }
                    CommonService.LogMsg("Language Code of Selected Language is : " + languageCode);
                }

                if (languageList != null && languageList.Count > 0)
                {
                    foreach (Language lang in languageList)
                    {
                        Language newLang = new Language();
                        newLang.LanguageName = lang.LanguageName;
                        // Looks up the resource named after the language in the chosen culture.
                        // Each item is a new Language object, so the master list keeps its
                        // original values.
                        newLang.LanguageDisplayName = Properties.Resources.ResourceManager.GetString(lang.LanguageName, new System.Globalization.CultureInfo(languageCode));
                        newLang.LanguageCode = lang.LanguageCode;
                        if (!string.IsNullOrEmpty(lang.LanguageName) && languageNameInFile == lang.LanguageName)
                        {
                            newLang.LanguageIsCheckedImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\Checkbox.png"));
                        }
                        else
                        {
                            newLang.LanguageIsCheckedImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png"));
                        }
                        actualLangList.Add(newLang);
                    }
                    CommonService.LogMsg("Update & Binding Languages to Language Menu");
                    LanguageItems = new System.Collections.ObjectModel.ObservableCollection<Language>(actualLangList);
                    CommonService.LogMsg("Total Languages added to Language Menu: " + LanguageItems.Count);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("UpdateLanguages : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns the culture code of the language in the config file. It returns en-US when that
        /// name is empty or unknown, or when MapLanguages has not yet filled the list.
        /// </summary>
        public string GetLanguageCode()
        {
            string languageCode = "en-US";
            try
            {
                CommonService commonServices = new CommonService();
                string languageName = commonServices.GetSelectedLanguageFromConfigFile();
                if (languageList != null && languageList.Count > 0 && !string.IsNullOrEmpty(languageName))
                {
                    Language language = languageList.Where(x => x.LanguageName == languageName).FirstOrDefault();
                    if (language != null)
                    {
                        languageCode = language.LanguageCode;
                    }
                    CommonService.LogMsg("GetLanguage Code : Language in Local app data is : " + languageName);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetLanguageCode : " + ex.Message + ex.StackTrace);
            }
            return languageCode;
        }


        public void EnableBusyLight(bool isVisible)
        {
            try
            {
                // Maps the flag to Visible or Collapsed for the busy-light menu.
                IsBusyLightVisible = isVisible ? System.Windows.Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                CommonService.LogError("EnableBusyLight : " + ex.Message + ex.StackTrace);
            }
        }

        public void EnableAdvancedBusyLight(bool isVisible)
        {
            try
            {
                IsAdvancedBusyLightVisible = isVisible ? System.Windows.Visibility.Visible : Visibility.Collapsed;

            }
            catch (Exception ex)
            {
                CommonService.LogError("EnableAdvancedBusyLight : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds the busy-light menu unchecked through SetBusyLight. It then checks every item
        /// whose localized text is contained in the resource value of the
        /// Busy_Light_Integration_Level_HSUP setting.
        /// </summary>
        public void UpdateOptionMenuBusyLightValue(List<Configuration> configSettings)
        {
            try
            {
                this.SetBusyLight();
                string busyLightValue = string.Empty;
                // A null settings list, or no matching entry, leaves the value empty.
                Configuration busyLightConfig = configSettings != null ? configSettings.Where(x => x.FeatureName == SP_FeatureName.Busy_Light_Integration_Level_HSUP.ToString()).FirstOrDefault() : null;
                if (busyLightConfig != null)
                {
                    busyLightValue = busyLightConfig.FeatureValue;
                }

                // The stored value is mapped through GetResourceValue so it can be compared with
                // the localized menu texts.
                string dataField = CommonService.GetResourceValue(busyLightValue);

                List<BusyLight> refBusyLightItems = this.BusyLightItems != null ? this.BusyLightItems.ToList() : null;

                if (refBusyLightItems != null)
                {
                    foreach (BusyLight bLiItem in refBusyLightItems)
                    {
                        if (bLiItem.BusyLightSubMenuItemList != null && bLiItem.BusyLightSubMenuItemList.Count > 0)
                        {
                            foreach (BusyLight bLiItemInner in bLiItem.BusyLightSubMenuItemList)
                            {
                                // A substring test. Sub-items and their parent are tested
                                // independently, so a parent is checked only when its own text
                                // appears in the value.
                                bLiItemInner.BusyLightMenuItemChecked = dataField.Contains(bLiItemInner.BusyLightMenuItem) ? new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\Checkbox.png")) : new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png"));
                            }
                        }

                        bLiItem.BusyLightMenuItemChecked = dataField.Contains(bLiItem.BusyLightMenuItem) ? new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\Checkbox.png")) : new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png"));
                    }
                }

                // Assigned as a new collection so PropertyChanged fires for BusyLightItems.
                this.BusyLightItems = new System.Collections.ObjectModel.ObservableCollection<BusyLight>(refBusyLightItems);
                
            }
            catch (Exception ex)
            {
                CommonService.LogError("UpdateOptionMenuBusyLightValue : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Works like the busy-light update but for the LED_Color_ABL setting. Here a parent is
        /// also checked when any of its sub-items matches.
        /// </summary>
        public void UpdateOptionMenuAdvancedBusyLightValue(List<Configuration> configSettings)
        {
            try
            {
                this.SetAdvancedBusyLight();
                string advancedBusyLightValue = string.Empty;
                Configuration advanceBusyLightConfig = configSettings != null ? configSettings.Where(x => x.FeatureName == SP_FeatureName.LED_Color_ABL.ToString()).FirstOrDefault() : null;
                if (advanceBusyLightConfig != null)
                {
                    advancedBusyLightValue = advanceBusyLightConfig.FeatureValue;
                }

                // For a custom value, the last underscore-separated segment is cut off. For
                // example, "LED_Manual_Custom_ABL_abc" has the last segment "abc" of 3 characters,
                // so 4 characters are removed, leaving "LED_Manual_Custom_ABL". Other values pass
                // through unchanged.
                string dataField = advanceBusyLightConfig.FeatureValue.Contains("_Manual_Custom_ABL_") ? advanceBusyLightConfig.FeatureValue.Substring(0, (advanceBusyLightConfig.FeatureValue.Length - (advanceBusyLightConfig.FeatureValue.Split('_').Last().Length + 1))) : advanceBusyLightConfig.FeatureValue;
                dataField = CommonService.GetResourceValue(dataField);

                List<AdvancedBusyLight> refAdvancedBusyLightItems = this.AdvancedBusyLightItems != null ? this.AdvancedBusyLightItems.ToList() : null;

                if (refAdvancedBusyLightItems != null)
                {
                    // Tracks whether any sub-item of the current parent matched. It is set in the
                    // inner loop and reset once that parent has been checked.
                    bool isMainMenuItemSelected = false;

                    foreach (AdvancedBusyLight bLiItem in refAdvancedBusyLightItems)
                    {
                        if (bLiItem.AdvancedBusyLightSubMenuItemList != null && bLiItem.AdvancedBusyLightSubMenuItemList.Count > 0)
                        {
                            foreach (AdvancedBusyLight bLiItemInner in bLiItem.AdvancedBusyLightSubMenuItemList)
                            {
                                bLiItemInner.AdvancedBusyLightMenuItemChecked = dataField.Contains(bLiItemInner.AdvancedBusyLightMenuItem) ? new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\Checkbox.png")) : new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png"));
                                if (!isMainMenuItemSelected)
                                {
                                    isMainMenuItemSelected = dataField.Contains(bLiItemInner.AdvancedBusyLightMenuItem);
                                }
                            }
                        }

                        if (isMainMenuItemSelected)
                        {
                            bLiItem.AdvancedBusyLightMenuItemChecked = new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\Checkbox.png"));
                            // Resetting here keeps a match from carrying over to the next
                            // top-level item.
                            isMainMenuItemSelected = !isMainMenuItemSelected;
                        }
                        else
                        {
                            bLiItem.AdvancedBusyLightMenuItemChecked = dataField.Contains(bLiItem.AdvancedBusyLightMenuItem) ? new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\Checkbox.png")) : new System.Windows.Media.Imaging.BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png"));
                        }
                    }
                }

                // Assigned as a new collection so PropertyChanged fires for
                // AdvancedBusyLightItems.
                this.AdvancedBusyLightItems = new System.Collections.ObjectModel.ObservableCollection<AdvancedBusyLight>(refAdvancedBusyLightItems);

            }
            catch (Exception ex)
            {
                CommonService.LogError("UpdateOptionMenuAdvancedBusyLightValue : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds the busy-light menu fresh with every item unchecked. The order is a Manual parent
        /// with red, yellow and green sub-items, then Automatic, None and Off. Every entry except
        /// the Manual parent carries a BusyLightText key.
        /// </summary>
        public void SetBusyLight()
        {
            try
            {
                List<BusyLight> busyLights = new List<BusyLight>();

                busyLights.Add(new BusyLight()
                {
                    BusyLightMenuItem = Properties.Resources.ManualTrayModi,
                    BusyLightMenuItemChecked = new BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png")),
                    BusyLightSubMenuItemList = new System.Collections.Generic.List<BusyLight>()
                    {
                        new BusyLight()
                        {
                            BusyLightMenuItem = Properties.Resources.ManualRedTrayModi,
                            BusyLightText = "Manual_Red_Busy_Light_HSUP",
                            BusyLightMenuItemChecked = new BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png"))
                        },

                         new BusyLight()
                         {
                             BusyLightMenuItem = Properties.Resources.ManualYellowTrayModi,
                             BusyLightText = "Manual_Yellow_Busy_Light_HSUP",
                             BusyLightMenuItemChecked = new BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png"))
                       },

                          new BusyLight()
                          {
                              BusyLightMenuItem = Properties.Resources.ManualGreenTrayModi,
                              BusyLightText = "Manual_Green_Busy_Light_HSUP",
                              BusyLightMenuItemChecked = new BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png"))
                          }
                    }
                });

                busyLights.Add(new BusyLight()
                {
                    BusyLightMenuItem = Properties.Resources.AutomaticTrayModi,
                    BusyLightText = "Automatic_Busy_Light_HSUP",
                    BusyLightMenuItemChecked = new BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png")),
                });

                busyLights.Add(new BusyLight()
                {
                    BusyLightMenuItem = Properties.Resources.NoneTrayModi,
                    BusyLightText = "None_Busy_Light_HSUP",
                    BusyLightMenuItemChecked = new BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png")),
                });

                busyLights.Add(new BusyLight()
                {
                    BusyLightMenuItem = Properties.Resources.OffTrayModi,
                    BusyLightText = "Off_Busy_Light_HSUP",
                    BusyLightMenuItemChecked = new BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png")),
                });

                this.BusyLightItems = new System.Collections.ObjectModel.ObservableCollection<BusyLight>(busyLights);
            }
            catch (Exception ex)
            {
                CommonService.LogError("SetBusyLight : " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Builds the advanced busy-light menu unchecked. The order is LED off, then a Manual
        /// parent with red, yellow, green, blue, purple and custom sub-items, then softphone
        /// integration.
        /// </summary>
        public void SetAdvancedBusyLight()
        {
            try
            {
                List<AdvancedBusyLight> advancedBusyLights = new List<AdvancedBusyLight>();


                advancedBusyLights.Add(new AdvancedBusyLight()
                {
                    AdvancedBusyLightMenuItem = Properties.Resources.LED_Off_ABL,
                    AdvancedBusyLightText = "LED_Off_ABL",
                    AdvancedBusyLightMenuItemChecked = new BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png")),
                });

                advancedBusyLights.Add(new AdvancedBusyLight()
                {
                    AdvancedBusyLightMenuItem = Properties.Resources.ManualTrayABL,
                    AdvancedBusyLightMenuItemChecked = new BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png")),
                    AdvancedBusyLightSubMenuItemList = new System.Collections.Generic.List<AdvancedBusyLight>()
                    {
                        new AdvancedBusyLight()
                        {
                            AdvancedBusyLightMenuItem = Properties.Resources.LED_Manual_Red_ABL,
                            AdvancedBusyLightText = "LED_Manual_Red_ABL",
                            AdvancedBusyLightMenuItemChecked = new BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png"))
                        },

                         new AdvancedBusyLight()
                         {
                             AdvancedBusyLightMenuItem = Properties.Resources.LED_Manual_Yellow_ABL,
                             AdvancedBusyLightText = "LED_Manual_Yellow_ABL",
                             AdvancedBusyLightMenuItemChecked = new BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png"))
                       },

                          new AdvancedBusyLight()
                          {
                              AdvancedBusyLightMenuItem = Properties.Resources.LED_Manual_Green_ABL,
                              AdvancedBusyLightText = "LED_Manual_Green_ABL",
                              AdvancedBusyLightMenuItemChecked = new BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png"))
                          },

                          new AdvancedBusyLight()
                          {
                              AdvancedBusyLightMenuItem = Properties.Resources.LED_Manual_Blue_ABL,
                              AdvancedBusyLightText = "LED_Manual_Blue_ABL",
                              AdvancedBusyLightMenuItemChecked = new BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png"))
                          },


                          new AdvancedBusyLight()
                          {
                              AdvancedBusyLightMenuItem = Properties.Resources.LED_Manual_Purple_ABL,
                              AdvancedBusyLightText = "LED_Manual_Purple_ABL",
                              AdvancedBusyLightMenuItemChecked = new BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png"))
                          },

                          new AdvancedBusyLight()
                          {
                              AdvancedBusyLightMenuItem = Properties.Resources.LED_Manual_Custom_ABL,
                              AdvancedBusyLightText = "LED_Manual_Custom_ABL",
                              AdvancedBusyLightMenuItemChecked = new BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png"))
                          }
                    }
                });

                advancedBusyLights.Add(new AdvancedBusyLight()
                {
                    AdvancedBusyLightMenuItem = Properties.Resources.LED_Softphone_Integration_ABL,
                    AdvancedBusyLightText = "LED_Softphone_Integration_ABL",
                    AdvancedBusyLightMenuItemChecked = new BitmapImage(new Uri(OptionsMenuViewModel.localFolderPath + @"\Logos\UnCheckbox.png")),
                });

                this.AdvancedBusyLightItems = new System.Collections.ObjectModel.ObservableCollection<AdvancedBusyLight>(advancedBusyLights);
            }
            catch (Exception ex)
            {
                CommonService.LogError("SetAdvancedBusyLight : " + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        public void EnableOptions(bool isEnable)
        {
            // Sets IsOptionsEnabled, whose setter notifies the view.
            IsOptionsEnabled = isEnable;
        }

    }
}
