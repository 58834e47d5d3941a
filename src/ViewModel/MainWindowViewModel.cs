/*
 * Sets up the tray icon, the native agent entry points, the language map and the per-user config
 * files that the main window's view model needs at startup. SetRequirements drives the startup
 * path in order: it forces the UI culture to en-US, builds the tray icon (reading the version from
 * a JSON file), makes sure the config folders and preference files exist, fills the language maps,
 * and then calls SetTray. Much of the state is static (the tray icon, language map, device lists,
 * callback delegates and menu items), so every instance of the class shares it. The extern methods
 * bind to functions exported by a native agent DLL with the cdecl calling convention.
 * SetNotifyIcon, CreateValnevexPath and MapLanguages each catch and log their own exceptions, so a
 * failure in one does not skip the steps after it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using HeadSetupProUI.Constants;
using HeadSetupProUI.Model;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Application = System.Windows.Application;
using Cursors = System.Windows.Input.Cursors;
using Clipboard = System.Windows.Clipboard;
using System.Runtime.InteropServices;
using HeadSetupProUI.Model.Device;
using System.Text;
using System.Windows.Threading;
using System.Diagnostics;

namespace HeadSetupProUI.ViewModel
{
    public partial class MainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Static, so one tray icon is shared by all instances, and SetNotifyIcon builds it only
        /// while it is still null.
        /// </summary>
        static NotifyIcon ni;
        /// <summary>
        /// Maps each localized language display name to its culture code; it is rebuilt from
        /// scratch on every MapLanguages call.
        /// </summary>
        private static Dictionary<string, string> languageMap;
        ContextMenuStrip menu;
        public static List<DeviceInfo> connectedDevices;
        public static List<DeviceInfo> previouslyConnectedDevices;
        public static SoftPhoneSettings connectedSoftPhoneSettings;
        public bool IsUpdateTabFocus;
        public bool IsExitEventCalled;
        private List<DeviceRecovery> _recoveryDeviceList;
        private DeviceRecoveryViewModel drvm;

        /// <summary>
        /// With cdecl the caller cleans up the stack, so each import must match how the native
        /// function was exported or the stack is corrupted on return.
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IInitializeAgentAsync();

        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IStartAgentThread(NewCallbackDelegate fp);

        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ISetUICallBack(CallbackDelegate fp);

        /// <summary>
        /// The LPStr return makes the marshaler copy the native ANSI string into a managed string
        /// and free the native buffer with CoTaskMemFree.
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.LPStr)]
        public static extern string IExposeDatatoUI();

        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IDeviceUpdateAsync(
            string filePath, string deviceId, string deviceAddress, string Mode, bool autoUpdate);

        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IRecoverDeviceAsync(
            string filePath, string productname, string Mode);

        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl, 
            CharSet = CharSet.Auto)]
        public static extern void IGetDeviceUpdateStatus(int msg);

        [DllImport("WebToolAgent.dll",CallingConvention=CallingConvention.Cdecl, 
            CharSet = CharSet.Auto)]
        public static extern void IServiceIntfReleaseInstance();

        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.LPStr)]
        public static extern string IExposeCCSettingstoUI();

        /// <summary>
        /// The native side writes its result into the StringBuilder's buffer, so the caller must
        /// give it enough capacity before the call.
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IExposeRedialDatatoUI(StringBuilder spName);

        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IChangeState();

        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IDiscardForceUpdate();

        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IConfigVPupdate(string deviceid);

        private static AgentEventMap.IconState selectedIconState;
        public static AgentEventMap.IconState SelectedIconState
        {
            get => selectedIconState;
            set => selectedIconState = value;
        }

        /// <summary>
        /// Holding the delegates in static fields keeps them reachable for as long as the type is
        /// loaded.
        /// </summary>
        public static CallbackDelegate callback;
        public static NewCallbackDelegate callbackNew;

        public static string CheckforUpdatemessage;
        public static ToolStripMenuItem busyLight;
        public static ToolStripMenuItem advancedBusyLight;

        /// <summary>
        /// Built by plain concatenation, so pathTillNamespace must not end with a backslash or the
        /// path gets a doubled separator.
        /// </summary>
        private string defaultDeviceImagePath = pathTillNamespace +
                                                           "\\Fenlanix\\HeadSetup Pro\\Images\\UpdatesImages\\AldeZa_S.png";

        public MainWindowViewModel()
        {
            // Publishes this instance through the MainWindowViewModel member as soon as it is
            // constructed.
            MainWindowViewModel = this;
        }
       
        /// <summary>
        /// Runs the startup steps in a fixed order. The culture is changed first, before the later
        /// steps read localized resource strings, and SetTray comes last, after the icon and
        /// language map exist.
        /// </summary>
        private void SetRequirements()
        {
            string language = "en-US";
            try
            {
                // Always switches to en-US here, whatever the OS UI culture is; the installed
                // culture is only logged.
                CultureResources.ChangeCulture(new System.Globalization.CultureInfo(language));
                System.Globalization.CultureInfo cultureInformation = System.Globalization.CultureInfo.InstalledUICulture;
                CommonService.LogMsg("Language Information Of OS");
                CommonService.LogMsg("Name: " + cultureInformation.Name);
                CommonService.LogMsg("Display Name: " + cultureInformation.DisplayName);
                CommonService.LogMsg("English Name: " + cultureInformation.EnglishName);
                
                // Creates the icon before CreateValnevexPath writes the preference files, so the
                // tray shows even if the file steps fail.
                SetNotifyIcon();
                CreateValnevexPath();
                MapLanguages();
                OptionsMenuViewModel.MapLanguages();
                
                SetTray();
                CommonService.LogMsg("HeadSetup Pro UI Loaded Succesfully");
            }
            catch(Exception ex)
            {
                CommonService.LogError("Home ReleaseNote_Click : " + ex.Message + ex.StackTrace);
            }
        }


        /// <summary>
        /// Builds the tray icon only once, because the null check on the static field skips the
        /// work on later calls. It sets a 16x16 icon, the balloon click handler, and the hover text
        /// with the current version.
        /// </summary>
        private void SetNotifyIcon()
        {
            try
            {
                if (ni == null)
                {
                    ni = new NotifyIcon();
                    ni.Icon = GetIconFromEmbeddedResource("TrayIcon.ico", new System.Drawing.Size(16, 16));
                    ni.BalloonTipClicked += new EventHandler(NotifyIcon_BalloonTipClicked);
                    string HeadSetupProVersion = GetAgentCurrentVersion();
                    CommonService.LogMsg("HeadSetup Pro Current Version: " + HeadSetupProVersion);
                    CommonService commonService = new CommonService();

                    var tradeMarkSymbol = commonService.GetTradeMarkSymbol();

                    // The symbol is inserted at character index 9 of the resource string; Insert
                    // throws if the string is shorter than 9 characters, and the catch below then
                    // logs it.
                    ni.Text = Properties.Resources.HeadSetupPro.Insert(9, tradeMarkSymbol) + " - " + HeadSetupProVersion;
                    ni.BalloonTipTitle = Properties.Resources.BallonPopupTitle.Insert(9, tradeMarkSymbol);

                    ni.Visible = true;
                }
            }
            catch(Exception ex)
            {
                CommonService.LogError("SetNotifyIcon : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns the value of the first property in the version JSON file, or an empty string if
        /// the file is missing or cannot be read or parsed.
        /// </summary>
        public string GetAgentCurrentVersion()
        {
            string currentVersion = string.Empty;
            try
            {
                string filePath = Path.Combine(pathTillNamespace +
                                               "\\Fenlanix\\HeadSetup Pro\\Config\\", "HeadSetupProVersion.dat");
                if (File.Exists(filePath))
                {
                    // FileShare.ReadWrite lets the file be read while another process still has it
                    // open for writing. Both are closed when the using ends.
                    using (Stream fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (StreamReader streamReader = new StreamReader(fileStream))
                    {
                        string jsonInput = streamReader.ReadToEnd();
                        JObject jContent = JObject.Parse(jsonInput);
                        // First is the object's first JProperty and Last is that property's value,
                        // so {"Key":"abc"} yields "abc" whatever the key is named.
                        currentVersion = jContent.First.Last.ToString();
                    }
                }
            }
            catch(Exception ex)
            {
                CommonService.LogError("Get Agent CurrentVersion : " + ex.Message + ex.StackTrace);
            }
            return currentVersion;
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so if two resource strings are equal the catch
        /// leaves the map only partly filled.
        /// </summary>
        private void MapLanguages()
        {
            try
            {
                languageMap = new Dictionary<string, string>();
                languageMap.Add(Properties.Resources.Danish, "da-DK");
                languageMap.Add(Properties.Resources.Dutch, "nl-NL");
                languageMap.Add(Properties.Resources.English, "en-US");
                languageMap.Add(Properties.Resources.French, "fr-FR");
                languageMap.Add(Properties.Resources.German, "de-DE");
                languageMap.Add(Properties.Resources.Italian, "it-IT");
                languageMap.Add(Properties.Resources.Japanese, "ja-JP");
                languageMap.Add(Properties.Resources.Korean, "ko-KR");
                languageMap.Add(Properties.Resources.Portuguese, "pt-PT");
                languageMap.Add(Properties.Resources.Russian, "ru-RU");
                languageMap.Add(Properties.Resources.Spanish, "es-ES");
                languageMap.Add(Properties.Resources.Turkish, "tr-TR");
            }
            catch(Exception ex)
            {
                CommonService.LogError("MapLanguages : " + ex.Message + ex.StackTrace);
            }


        }

        /// <summary>
        /// Makes sure the three nested config folders exist, then writes UserPreference.config and
        /// AgentLaunch.txt from the language choice stored at install time.
        /// </summary>
        private void CreateValnevexPath()
        {
            try
            {
                string ValnevexFolderPath = Path.Combine(localAppDataFolderPath, "Fenlanix");
                string HeadSetupProFolderPath = Path.Combine(localAppDataFolderPath, "Fenlanix", "HeadSetup Pro");
                string JsonHeadSetupProPathUnderLocalAppDataFolder = Path.Combine(localAppDataFolderPath, "Fenlanix", "HeadSetup Pro", "Config");

                // Each branch creates the first missing level and every level below it. For
                // example, if the root exists but the middle folder does not, the middle folder
                // and Config are both created.
                if (!System.IO.Directory.Exists(ValnevexFolderPath))
                {
                    System.IO.Directory.CreateDirectory(ValnevexFolderPath);
                    System.IO.Directory.CreateDirectory(HeadSetupProFolderPath);
                    System.IO.Directory.CreateDirectory(JsonHeadSetupProPathUnderLocalAppDataFolder);
                }
                else if (!System.IO.Directory.Exists(HeadSetupProFolderPath))
                {
                    System.IO.Directory.CreateDirectory(HeadSetupProFolderPath);
                    System.IO.Directory.CreateDirectory(JsonHeadSetupProPathUnderLocalAppDataFolder);
                }
                else if (!System.IO.Directory.Exists(JsonHeadSetupProPathUnderLocalAppDataFolder))
                {
                    System.IO.Directory.CreateDirectory(JsonHeadSetupProPathUnderLocalAppDataFolder);
                }

                string language = string.Empty;
                string isOverRide = string.Empty;

                string JsonFilePath = Path.Combine(pathTillNamespace +
                                           "\\Fenlanix\\HeadSetup Pro\\Config\\", "LanguagePreferenceDuringInstallation.txt");

                string fileOutput = string.Empty;
                // If the install-time file is missing, language and isOverRide stay empty, so
                // control falls to the else branch below and English is written.
                if (File.Exists(JsonFilePath))
                {
                    using (System.IO.FileStream fs = new FileStream(JsonFilePath, FileMode.Open, FileAccess.ReadWrite))
                    {
                        StreamReader jsonFile = new StreamReader(fs);
                        fileOutput = jsonFile.ReadToEnd();

                        jsonFile.Close();
                        CommonService.LogMsg("Parsing Language Selected During Installation Json File");
                        // The file holds a JSON array whose first object carries "Language
                        // Prefered" and "Override"; an empty array makes items[0] throw, and the
                        // outer catch logs it.
                        JArray jar = JArray.Parse(fileOutput);
                        var items = jar
                        .Select(item => 
                        new
                        {
                            Language = item["Language Prefered"].ToString(),
                            Override = item["Override"].ToString(),
                        }).ToList<dynamic>();
                        language = items[0].Language;
                        isOverRide = items[0].Override;
                        CommonService.LogMsg("Language Selected During Installation: " + language + " Override Value: " + isOverRide);
                    }

                }
                // The comparison is case-sensitive and exact, so only "No" keeps an existing user
                // preference; "no", "Yes" or an empty value all take the overwrite path.
                if (isOverRide.Equals("No"))
                {
                    var objLanguageContent = new
                    {
                        Language = Properties.Resources.English,
                    };
                    CommonService.LogMsg("Serializing Json Data With Language Preference as English");
                    string json = JsonConvert.SerializeObject(objLanguageContent);
                    string userPreferenceFilePath = Path.Combine(JsonHeadSetupProPathUnderLocalAppDataFolder, "UserPreference.config");

                    // English is written only when no preference file exists yet, so a language
                    // the user chose later is not replaced.
                    if (!File.Exists(userPreferenceFilePath))
                    {
                        using (FileStream fs = new FileStream(userPreferenceFilePath, FileMode.OpenOrCreate, FileAccess.Write))
                        {
                            StreamWriter tw = new StreamWriter(fs);
                            tw.WriteLine(json);
                            tw.Close();
                        }
                    }

                }
                else
                {
                    dynamic objLanguageContent;
                    // An empty install-time language falls back to the English resource name.
                    if (string.IsNullOrEmpty(language))
                    {
                        objLanguageContent = new
                        {
                            Language = Properties.Resources.English,
                        };
                    }
                    else
                    {
                        objLanguageContent = new
                        {
                            Language = language,
                        };
                    }

                    CommonService.LogMsg("Serializing Json Data With Language Preference selected by user for first time");
                    string json = JsonConvert.SerializeObject(objLanguageContent);
                    string userPreferenceFilePath = Path.Combine(JsonHeadSetupProPathUnderLocalAppDataFolder, "UserPreference.config");
                    // FileMode.Create truncates any existing file, so the install-time language
                    // replaces whatever preference was saved before.
                    using (FileStream fs = new FileStream(userPreferenceFilePath, FileMode.Create, FileAccess.Write))
                    {
                        StreamWriter tw = new StreamWriter(fs);
                        tw.WriteLine(json);
                        tw.Close();
                    }
                    // Every "Yes" in the raw file text becomes "No". After a run with Override
                    // "Yes", the next launch reads "No" and takes the branch that keeps the user's
                    // preference.
                    string changeOverRideValueTo = fileOutput.Replace("Yes", "No");

                    // OpenOrCreate writes from the start of the file without truncating it first.
                    using (FileStream fs = new FileStream(JsonFilePath, FileMode.OpenOrCreate, FileAccess.Write))
                    {
                        StreamWriter tw = new StreamWriter(fs);
                        tw.WriteLine(changeOverRideValueTo);
                        tw.Close();
                    }



                }

                // Serializes to {"IsNotLaunchedFirstTime":true}.
                var agentLaunchContent = new
                {
                    IsNotLaunchedFirstTime = true,
                };
                CommonService.LogMsg("Serializing Json Data For Agent Launch");
                string json1 = JsonConvert.SerializeObject(agentLaunchContent);
                string agentLaunchFilePath = Path.Combine(JsonHeadSetupProPathUnderLocalAppDataFolder, "AgentLaunch.txt");

                // The launch marker is written only once; an existing file is left as it is.
                if (!File.Exists(agentLaunchFilePath))
                {
                    using (FileStream fs = new FileStream(agentLaunchFilePath, FileMode.OpenOrCreate, FileAccess.Write))
                    {
                        StreamWriter tw = new StreamWriter(fs);
                        tw.WriteLine(json1);
                        tw.Close();
                    }
                }
            }

            catch (Exception ex)
            {
                CommonService.LogError("CreateFenlanixPath : " + ex.Message + ex.StackTrace);
            }
        }
    }

}
