/*
 * Builds the notification-area (tray) context menu for the main window's view model, saves the
 * user's language choice, and handles the menu's clicks. SetTray reads the saved language,
 * switches the UI culture, builds every item from localized Resources strings, and only then
 * attaches the menu to ni. Later clicks either act directly (opening windows, switching language)
 * or pass a string key as the sender to OptionsMenuViewModel. The menu, busyLight and
 * advancedBusyLight fields are shared: UncheckRemainingLanguages walks the same menu that SetTray
 * built. Most failures are logged through CommonService.LogError and swallowed;
 * GetIconFromEmbeddedResource is the one method that throws.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using HeadSetupProUI.Constants;
using System.Runtime.CompilerServices;
using System.Windows.Automation;
using System.Windows.Threading;
using System.Globalization;
using HeadSetupProUI.Model;
using System.Security.Cryptography;
using HeadSetupProUI.ViewModel;
using HeadSetupProUI;
using System.Drawing.Drawing2D;
using System.Drawing;
using HeadSetupProUI.Properties;

namespace HeadSetupProUI.ViewModel
{
    public partial class MainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Update Language Meta data , whenever language is selected from tray.
        /// This will save Language even If user Reinstall product.
        /// </summary>
        /// <param name="languageName"></param>
        void UpdateLanguagePreferenceForInstallationFile(string languageName)
        {
            try
            {
                string text = string.Empty;
                // The folder string ends in a backslash, so Path.Combine only appends the file
                // name to the concatenated path.
                string installationConfigFileLocation = Path.Combine(pathTillNamespace + @"\Fenlanix\HeadSetup Pro\Config\", "LanguagePreferenceDuringInstallation.txt");
                // If the installation file does not exist, nothing is written and no message is
                // logged; the method simply returns.
                if (new FileInfo(installationConfigFileLocation).Exists)
                {
                    // The using block disposes the stream, so the file is unlocked before it is
                    // deleted and rewritten below.
                    using (FileStream fs = new FileStream(installationConfigFileLocation, FileMode.Open, FileAccess.ReadWrite))
                    {
                        StreamReader reader = new StreamReader(fs);
                        text = reader.ReadToEnd();
                        reader.Close();
                    }
                    // The file is expected to hold a JSON array whose first element is an object.
                    // Assigning the property through dynamic adds the key or replaces its value;
                    // any other shape throws and ends in the catch below.
                    dynamic jsonData = JsonConvert.DeserializeObject(text);
                    jsonData[0]["Language Prefered"] = languageName;
                    text = JsonConvert.SerializeObject(jsonData);
                    // The file is deleted first because FileMode.OpenOrCreate does not truncate.
                    // Without the delete, shorter new text would leave the tail of the old JSON in
                    // the file.
                    File.Delete(installationConfigFileLocation);
                    using (FileStream fs = new FileStream(installationConfigFileLocation, FileMode.OpenOrCreate, FileAccess.Write))
                    {
                        StreamWriter writer = new StreamWriter(fs);
                        CommonService.LogMsg("Updaing Language in Installation Json File Selected from Option-menu.");
                        // WriteLine adds a line break after the serialized JSON.
                        writer.WriteLine(text);
                        writer.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("UpdateLanguagePreferenceForInstallationFile : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Create and Update user preference language
        /// </summary>
        public void CreateUserPreferenceLanguageConfig(string languageName)
        {
            try
            {
                // The Config folder is not created here. If it is missing, the StreamWriter below
                // throws, the error is logged, and the installation file update at the end is
                // skipped.
                string filePath = Path.Combine(localAppDataFolderPath, "Fenlanix", "HeadSetup Pro", "Config");
                string userPrefFileLocation = Path.Combine(filePath, "UserPreference.config");
                // The anonymous object serializes to a single-key object, for example
                // {"LanguagePreference":"English"}.
                var jsonData = new
                {
                    LanguagePreference = languageName
                };
                var jsonValue = JsonConvert.SerializeObject(jsonData);

                // Passing false makes the writer overwrite the file instead of appending to it.
                using (StreamWriter sw = new StreamWriter(userPrefFileLocation, false))
                {
                    sw.WriteLine(jsonValue);
                    sw.Close();
                }
                // The installation copy is only updated after the user file has been written
                // successfully, because an earlier exception jumps straight to the catch.
                UpdateLanguagePreferenceForInstallationFile(languageName);
            }
            catch (Exception ex)
            {
                CommonService.LogError("CreateUserPreferenceLanguageConfig: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds the whole tray menu from scratch, so it can be called again after a language
        /// change to relabel every item in the new culture.
        /// </summary>
        void SetTray()
        {
            // These defaults only matter for the fallback branch. If
            // GetSelectedLanguageFromConfigFile throws, the whole method stops and no menu is
            // built.
            string selectedLanguage = "English";
            string defaultCultureName = "en-US";
            try
            {
                CommonService commonServices = new CommonService();
                selectedLanguage = commonServices.GetSelectedLanguageFromConfigFile();
                // The key match is exact and case-sensitive. When nothing matches, FirstOrDefault
                // returns a default pair whose Key is null, and the else branch runs.
                var langPref = languageMap.Where(x => x.Key == selectedLanguage).FirstOrDefault();
                if (langPref.Key != null)
                {
                    // The culture must change before the menu is built, because every Resources text
                    // below is read in the current culture.
                    CultureResources.ChangeCulture(new System.Globalization.CultureInfo(langPref.Value));
                }
                else
                {
                    // For an unknown saved language the UI falls back to en-US, and "English" is
                    // written back to both preference files so the next start finds a valid entry.
                    CultureResources.ChangeCulture(new System.Globalization.CultureInfo(defaultCultureName));
                    CreateUserPreferenceLanguageConfig("English");
                }

                // A new strip replaces the previous one on every call. ni still shows the old menu
                // until the assignment near the end of this method.
                menu = new ContextMenuStrip();

                ToolStripMenuItem subMenu = new ToolStripMenuItem();
                subMenu.Text = Resources.TrayAbout;
                // Image.FromFile throws if the file is missing. That aborts the rest of the build,
                // and ni keeps its previous menu because it is only reassigned at the end.
                subMenu.Image = Image.FromFile(localFolderPath + "\\Logos\\About.ico");               
                subMenu.Click += new EventHandler(About_Click);               
                menu.Items.Add(subMenu);

                subMenu = new ToolStripMenuItem();
                subMenu.Text = Resources.TrayOpen;
                subMenu.Click += new EventHandler(Open_Click);
                subMenu.Image = Image.FromFile(localFolderPath + "\\Logos\\TrayIcon.ico");
                menu.Items.Add(subMenu);

                //Busy Light Menu 
                busyLight = new ToolStripMenuItem();
                // The busy light menu starts hidden; it stays out of the menu until its Visible
                // flag is set to true.
                busyLight.Visible = false;
                busyLight.Text = Resources.BusyLightTrayModi;
                busyLight.Image = Image.FromFile(localFolderPath + "\\Logos\\Busylight.png");


                //Manual menu 
                subMenu = new ToolStripMenuItem();
                subMenu.Text = Resources.ManualTrayModi;

                var menuItem = new ToolStripMenuItem();
                menuItem.Text = Resources.ManualRedTrayModi;
                // Each busy light item passes a string key, not the menu item, as the sender.
                // BusyLight_Click forwards that key unchanged to OptionsMenuViewModel.
                menuItem.Click += new EventHandler((sender, e) => { BusyLight_Click("Manual_Red_Busy_Light_HSUP", e); });
                subMenu.DropDownItems.Add(menuItem);

                menuItem = new ToolStripMenuItem();
                menuItem.Text = Resources.ManualYellowTrayModi;
                menuItem.Click += new EventHandler((sender, e) => { BusyLight_Click("Manual_Yellow_Busy_Light_HSUP", e); });
                subMenu.DropDownItems.Add(menuItem);

                menuItem = new ToolStripMenuItem();
                menuItem.Text = Resources.ManualGreenTrayModi;
                menuItem.Click += new EventHandler((sender, e) => { BusyLight_Click("Manual_Green_Busy_Light_HSUP", e); });
                subMenu.DropDownItems.Add(menuItem);

                busyLight.DropDownItems.Add(subMenu);

                //Automatic sub-menu
                subMenu = new ToolStripMenuItem();
                subMenu.Text = Resources.AutomaticTrayModi;
                subMenu.Click += new EventHandler((sender, e) => { BusyLight_Click("Automatic_Busy_Light_HSUP", e); });
                busyLight.DropDownItems.Add(subMenu);

                //None sub-menu
                subMenu = new ToolStripMenuItem();
                subMenu.Text = Resources.NoneTrayModi;
                subMenu.Click += new EventHandler((sender, e) => { BusyLight_Click("None_Busy_Light_HSUP", e); });
                busyLight.DropDownItems.Add(subMenu);
                menu.Items.Add(busyLight);

                //Off busylight
                subMenu = new ToolStripMenuItem();
                subMenu.Text = Resources.OffTrayModi;
                subMenu.Click += new EventHandler((sender, e) => { BusyLight_Click("Off_Busy_Light_HSUP", e); });
                // Items appear in the drop-down in the order they are added, so Off comes last,
                // after Manual, Automatic and None.
                busyLight.DropDownItems.Add(subMenu);

                menu.Items.Add(busyLight);


                //ABL 
                advancedBusyLight = new ToolStripMenuItem();
                // Like the busy light menu, the advanced busy light menu starts hidden.
                advancedBusyLight.Visible = false;
                advancedBusyLight.Text = Resources.ABLTrayMenu;
                advancedBusyLight.Image = Image.FromFile(localFolderPath + "\\Logos\\Busylight.png");

                subMenu = new ToolStripMenuItem();
                subMenu.Text = Resources.OffTrayABL;
                // Off is added first, so it is the top entry of the advanced busy light drop-down,
                // above Manual and Softphone integration.
                subMenu.Click += new EventHandler((sender, e) => { AdvancedBusyLight_Click("LED_Off_ABL", e); });
                advancedBusyLight.DropDownItems.Add(subMenu);
                menu.Items.Add(advancedBusyLight);

                //Manual - ABL menu
                subMenu = new ToolStripMenuItem();
                subMenu.Text = Resources.ManualTrayABL;

                menuItem = new ToolStripMenuItem();
                menuItem.Text = Resources.ManualRedTrayABL;
                // Advanced busy light keys use the LED_..._ABL form and are routed through
                // AdvancedBusyLight_Click rather than BusyLight_Click.
                menuItem.Click += new EventHandler((sender, e) => { AdvancedBusyLight_Click("LED_Manual_Red_ABL", e); });
                subMenu.DropDownItems.Add(menuItem);

                menuItem = new ToolStripMenuItem();
                menuItem.Text = Resources.ManualYellowTrayABL;
                menuItem.Click += new EventHandler((sender, e) => { AdvancedBusyLight_Click("LED_Manual_Yellow_ABL", e); });
                subMenu.DropDownItems.Add(menuItem);

                menuItem = new ToolStripMenuItem();
                menuItem.Text = Resources.ManualGreenTrayABL;
                menuItem.Click += new EventHandler((sender, e) => { AdvancedBusyLight_Click("LED_Manual_Green_ABL", e); });
                subMenu.DropDownItems.Add(menuItem);

                menuItem = new ToolStripMenuItem();
                menuItem.Text = Resources.ManualBlueTrayABL;
                menuItem.Click += new EventHandler((sender, e) => { AdvancedBusyLight_Click("LED_Manual_Blue_ABL", e); });
                subMenu.DropDownItems.Add(menuItem);


                menuItem = new ToolStripMenuItem();
                menuItem.Text = Resources.ManualPurpleTrayABL;
                menuItem.Click += new EventHandler((sender, e) => { AdvancedBusyLight_Click("LED_Manual_Purple_ABL", e); });
                subMenu.DropDownItems.Add(menuItem);

                menuItem = new ToolStripMenuItem();
                menuItem.Text = Resources.ManualCustomTrayABL;
                menuItem.Click += new EventHandler((sender, e) => { AdvancedBusyLight_Click("LED_Manual_Custom_ABL", e); });
                subMenu.DropDownItems.Add(menuItem);

                advancedBusyLight.DropDownItems.Add(subMenu);


                //Softphone integration 
                subMenu = new ToolStripMenuItem();
                subMenu.Text = Resources.SPITrayABL;
                subMenu.Click += new EventHandler((sender, e) => { AdvancedBusyLight_Click("LED_Softphone_Integration_ABL", e); });
                advancedBusyLight.DropDownItems.Add(subMenu);

                menu.Items.Add(advancedBusyLight);

                //Language menu: UncheckRemainingLanguages finds it by its Name, and Language_Click
                //reads the language key from each item's Name.
                subMenu = new ToolStripMenuItem();
                subMenu.Name = "Language";
                subMenu.Text = Resources.Language;
                foreach (Language language in OptionsMenuViewModel.LanguageItems)
                {
                    menuItem = new ToolStripMenuItem();
                    menuItem.Name = language.LanguageName;
                    // The language name doubles as the resource key for its display text. If the
                    // key is missing, ResourceManager.GetString returns null and the item shows no
                    // text.
                    menuItem.Text = Resources.ResourceManager.GetString(language.LanguageName, Resources.Culture);
                    // At most one item starts checked: the one whose name exactly equals the saved
                    // language.
                    menuItem.Checked = language.LanguageName == selectedLanguage;
                    menuItem.Click += new EventHandler(Language_Click);
                    subMenu.DropDownItems.Add(menuItem);
                }
                menu.Items.Add(subMenu);

                subMenu = new ToolStripMenuItem();
                subMenu.Text = Resources.TrayHelp;
                subMenu.Image = Image.FromFile(localFolderPath + "\\Logos\\Help.bmp");

                menuItem = new ToolStripMenuItem();
                menuItem.Text = Resources.TrayLogFile;
                menuItem.Click += new EventHandler(LogFile_Click);
                subMenu.DropDownItems.Add(menuItem);

                menuItem = new ToolStripMenuItem();
                menuItem.Text = Resources.TrayMail;
                menuItem.Click += new EventHandler(Email_Click);
                subMenu.DropDownItems.Add(menuItem);

                menuItem = new ToolStripMenuItem();
                menuItem.Text = Resources.TrayUserGuide;
                menuItem.Click += new EventHandler(UserGuide_Click);
                subMenu.DropDownItems.Add(menuItem);



                menu.Items.Add(subMenu);

                subMenu = new ToolStripMenuItem();
                subMenu.Text = Resources.TrayExit;
                subMenu.Image = Image.FromFile(localFolderPath + "\\Logos\\Close.bmp");
                subMenu.Click += new EventHandler(Exit_Click);
                menu.Items.Add(subMenu);

                // The menu is attached only after every item has been built, so a failure part-way
                // never shows a half-built menu.
                ni.ContextMenuStrip = menu;                
                ((MainWindow)MainWindow).UpdateTabItemsLanguages();
            }
            catch (Exception ex)
            {
                CommonService.LogError("SetTray : " + ex.Message + ex.StackTrace);

            }
        }

        /// <summary>
        /// Returns the first manifest resource whose name ends with "." plus name, ignoring case.
        /// For name "Tray.ico", a resource named "X.Logos.Tray.ico" matches, but "X.LogosTray.ico"
        /// does not, because the dot is required.
        /// </summary>
        public static Icon GetIconFromEmbeddedResource(string name, System.Drawing.Size size)
        {
            try
            {
                var assembly = Assembly.GetExecutingAssembly();
                var resourceNames = assembly.GetManifestResourceNames();
                var endsWith = "." + name;
                foreach (var resourceName in resourceNames)
                {
                    if (resourceName.EndsWith(endsWith, StringComparison.CurrentCultureIgnoreCase))
                    {
                        using (var stream = assembly.GetManifestResourceStream(resourceName))
                        {
                            // The Icon constructor is given the requested size, and the using
                            // block disposes the resource stream once the icon has been created.
                            return new Icon(stream, size);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetIconFromEmbeddedResource : " + ex.Message + ex.StackTrace);
            }
            // This throw is reached both when no resource matches and after a logged exception.
            // Callers therefore get an ArgumentException on any failure and never a null icon.
            throw new ArgumentException("Icon not found");
        }

        protected void About_Click(object sender, EventArgs e)
        {
            try
            {
                // A fresh CommonService is created on each click; no instance is kept between
                // clicks.
                CommonService commonService = new CommonService();
                commonService.ShowAboutWindow();
            }
            catch (Exception ex)
            {
                CommonService.LogError("Tray Icon About_Click : " + ex.Message + ex.StackTrace);
            }
        }

        protected void Open_Click(object sender, EventArgs e)
        {
            try
            {
                ShowAllOpenedWindows();
            }
            catch (Exception ex)
            {
                CommonService.LogError("Tray Icon Open_Click : " + ex.Message + ex.StackTrace);

            }
        }

        /// <summary>
        /// Here sender is the string key supplied by the lambdas in SetTray. Unlike most handlers
        /// in this file, there is no try/catch.
        /// </summary>
        protected void BusyLight_Click(object sender, EventArgs e)
        {
            OptionsMenuViewModel.BusyLight_Click(sender);
        }

        /// <summary>
        /// As with BusyLight_Click, sender is an LED_..._ABL key string and is passed through
        /// unchanged.
        /// </summary>
        protected void AdvancedBusyLight_Click(object sender, EventArgs e)
        {
            OptionsMenuViewModel.AdvancedBusyLight_Click(sender);
        }

        protected void LogFile_Click(object sender, EventArgs e)
        {
            OptionsMenuViewModel.LogFile_Click(sender);
        }

        protected void Email_Click(object sender, EventArgs e)
        {
            try
            {
                // After the mail action, every WPF window whose title contains "HeadSetup" is
                // given focus. Contains is an ordinal, case-sensitive match.
                OptionsMenuViewModel.Mail_Click(sender);
                System.Windows.WindowCollection windowCollections = System.Windows.Application.Current.Windows;
                foreach (System.Windows.Window window in windowCollections)
                {
                    if (window.Title.Contains("HeadSetup"))
                    {
                        window.Focus();
                    }
                }
            }

            catch (Exception ex)
            {
                CommonService.LogError("Email_Click : " + ex.Message + ex.StackTrace);
            }
        }

        protected void UserGuide_Click(object sender, EventArgs e)
        {
            OptionsMenuViewModel.UserGuide_Click(sender);
        }

        /// <summary>
        /// Language items carry the language key in their Name, as set in SetTray.
        /// </summary>
        protected void Language_Click(object sender, EventArgs e)
        {
            try
            {
                // All items are unchecked before the clicked one is checked, which keeps exactly
                // one language checked.
                UncheckRemainingLanguages();
                // If sender is not a ToolStripMenuItem, targetItem is null and the next line
                // throws. That is logged, with every language already unchecked.
                ToolStripMenuItem targetItem = sender as ToolStripMenuItem;
                targetItem.Checked = true;
                // SetLocalization receives the item's Name, which is the language key, not its
                // localized display text.
                SetLocalization(targetItem.Name);

            }
            catch (Exception ex)
            {
                CommonService.LogError("Tray Icon Language_Click : " + ex.Message + ex.StackTrace);

            }
        }

        protected void Exit_Click(object sender, EventArgs e)
        {
            OptionsMenuViewModel.HandleExit();
        }

        /// <summary>
        /// Runs when the user clicks a balloon notification. It chooses which tab to show, then
        /// always brings the windows forward.
        /// </summary>
        private void NotifyIcon_BalloonTipClicked(object sender, EventArgs e)
        {
            try
            {
                // While a cloud or local update is running, the current tab is left alone; only
                // ShowAllOpenedWindows runs.
                if (!(UpdatesViewModel.IsCloudUpdateStarted) && !(UpdatesViewModel.IsLocalUpdateStarted))
                {
                    if (IsUpdateTabFocus)
                    {
                        CommonService.LogMsg("Focusing to Updates Page");
                        ((MainWindow)MainWindow).SwitchToOtherTab(HeadSetupProUI.Constants.TabItems.TabSelectionEnum.UpdatesTab);
                        // The flag is cleared after switching to the Updates tab, so the next
                        // balloon click without a new request goes to the Home tab.
                        UpdateViewModel.IsCloudUpgradeChecked = true;
                        IsUpdateTabFocus = false;
                    }
                    else
                    {
                        CommonService.LogMsg("Focusing to Home Page");
                        ((MainWindow)MainWindow).SwitchToOtherTab(HeadSetupProUI.Constants.TabItems.TabSelectionEnum.HomeTab);
                    }
                }
                // Runs whether or not a tab was switched, including while an update is in
                // progress.
                ShowAllOpenedWindows();

            }
            catch (Exception ex)
            {
                CommonService.LogError("NotifyIcon_BalloonTipClicked : " + ex.Message + ex.StackTrace);

            }
        }

        private void UncheckRemainingLanguages()
        {
            try
            {
                // The typed foreach casts every top-level item to ToolStripMenuItem. This works
                // because SetTray adds only ToolStripMenuItems; any other item type would throw
                // and be logged here.
                foreach (ToolStripMenuItem subMenu in menu.Items)
                {
                    // Only the submenu named "Language" in SetTray is touched; the busy light and
                    // help submenus keep their own check states.
                    if (subMenu.Name == "Language")
                    {
                        foreach (ToolStripMenuItem i in subMenu.DropDownItems)
                        {
                            if (i.Checked)
                            {
                                i.Checked = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("UncheckRemainingLanguages : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Each call adds another handler, so calling it twice would run Double_Click twice per
        /// double-click.
        /// </summary>
        private void TrayIconDoubleClickEvent()
        {
            ni.MouseDoubleClick += new MouseEventHandler(Double_Click);
        }
        private void Double_Click(object sender, MouseEventArgs e)
        {
            try
            {
                // Only a left-button double-click restores the windows; other buttons are ignored.
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    ShowAllOpenedWindows();
                }
            }

            catch (Exception ex)
            {
                CommonService.LogError("Tray Icon Double_Click : " + ex.Message + ex.StackTrace);

            }
        }      
    }
}
