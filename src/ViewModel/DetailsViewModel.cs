/*
 * Backs the device details page: it turns the connected-device list into Details entries, picks
 * which one to show, and fills that entry's display properties for the view to bind to. Those
 * properties cover labels, dotted leaders, firmware and update state, description text, product
 * image and image-carousel dots. SetDetailsPage is the entry point and calls SetDetailsForDevice,
 * which in turn calls GetDescriptionText, the three dot-leader helpers and the carousel helpers
 * EnableImageDots and FillDots. The shown entry lives in DeviceDetails and the carousel position
 * in PictureCount and TotalImage; the arrow and dot commands read and change these after
 * SetDetailsForDevice has reset them. The update, release-notes and default-headset commands
 * convert the bound entry to an UpdateInfo and pass it on to other view models or CommonService.
 * The converted list is kept in a static field shared by all instances, and the constructor
 * registers the instance in ViewModelBase.
 */
using Newtonsoft.Json.Linq;
using HeadSetupProUI.Common;
using static HeadSetupProUI.Constants.TabItems;
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using HeadSetupProUI.Constants;

namespace HeadSetupProUI.ViewModel
{
    /// <summary>
    /// View model for the device details page
    /// </summary>
    public class DetailsViewModel : ViewModelBase
    {
        // This is the Device value clicked from MainWindowViewModel
        private Details detailDeviceInfo;

        // This value contains multiple device details
        public static List<Details> deviceDetailsList;

        // This to find the local folder path
        private string localFolderPath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();

        public DetailsViewModel()
        {
            // Registers this instance in the shared ViewModelBase slot so code outside this class
            // can reach the page through that static; creating a second instance replaces the
            // first there.
            ViewModelBase.DetailsViewModel = this;

            // Each command pairs a handler with a predicate, and every predicate in this class
            // returns true, so all commands are always executable. The four dot commands reuse
            // CanRightArrowClick.
            BackKeyCmd = new RelayCommand(BackButton_Click, CanBackButtonExecute);
            UpdateKeyCmd = new RelayCommand(UpdateButton_Click, CanUpdateClick);
            HyperlinkKeyCmd = new RelayCommand(ReleaseNotes_Click, CanHyperlinkClick);
            LeftArrowKeyCmd = new RelayCommand(LeftArrowButton_Click, CanLeftArrowClick);
            RightArrowKeyCmd = new RelayCommand(RightArrowButton_Click, CanRightArrowClick);
            FirstDotKeycmd = new RelayCommand(FirstDotButton_Click, CanRightArrowClick);
            SecondDotKeycmd = new RelayCommand(SecondDotButton_Click, CanRightArrowClick);
            ThirdDotKeycmd = new RelayCommand(ThirdDotButton_Click, CanRightArrowClick);
            FourthDotKeycmd = new RelayCommand(FourthDotButton_Click, CanRightArrowClick);
            DefaultHeadsetKeyCmd = new RelayCommand(DefaultHeadsetButton_Click, CanDefaultHeadsetClick);
        }

        #region Navigation bar buttons

        // For Button Click Binding
        public ICommand BackCmd
        {
            get { return BackKeyCmd; }
        }

        /// <summary>
        /// Like BackCmd, this and the following properties only expose commands created once in the
        /// constructor, so bindings see the same instance for the page's lifetime.
        /// </summary>
        public ICommand UpdateCmd
        {
            get { return UpdateKeyCmd; }
        }

        public ICommand HyperLinkCmd
        {
            get { return HyperlinkKeyCmd; }
        }

        public ICommand LeftArrowCmd
        {
            get { return LeftArrowKeyCmd; }
        }

        public ICommand RightArrowCmd
        {
            get { return RightArrowKeyCmd; }
        }

        public ICommand FirstDotCmd
        {
            get { return FirstDotKeycmd; }
        }

        public ICommand SecondDotCmd
        {
            get { return SecondDotKeycmd; }
        }

        public ICommand ThirdDotCmd
        {
            get { return ThirdDotKeycmd; }
        }

        public ICommand FourthDotCmd
        {
            get { return FourthDotKeycmd; }
        }

        public ICommand DefaultHeadsetCmd
        {
            get { return DefaultHeadsetKeyCmd; }
        }

        //End of Button Click Binding
        #endregion

        /// <summary>
        /// To Set the Details Page
        /// </summary>
        public void SetDetailsPage(List<DeviceInfo> connectedDevices)
        {
            // Exceptions from conversion, filtering or selection are caught and logged here;
            // SetDetailsForDevice catches and logs its own failures separately.
            try
            {
                Details selectedDeviceDetailInfo = null;
                CommonService commonService = new CommonService();

                // Rebuilds the shared static list from scratch on every call, so entries from an
                // earlier call are dropped.
                deviceDetailsList = commonService.ConvertDeviceInfoListToDetailInfoList(connectedDevices);

                //SP_DefaultHSETPREF_1226 Headset is an application on its own. 
                //If Headset (which is regarded as a device connected to HSP) is A: then it can be set as the default device, B: HSP will not show this device in other UI Pages
                if (deviceDetailsList.Count > 1)
                {
                    // Entries whose product name contains the marker text are removed only when
                    // other entries exist. A lone entry is kept even if it matches, so the list
                    // never becomes empty at this step. Example: three entries with one matching
                    // leave two.
                    deviceDetailsList.RemoveAll(x => x.ProductName.Contains("HeadSetup"));
                }
                else if (deviceDetailsList.Count == 0)
                {
                    // With no devices connected, a single entry built by
                    // CommonService.SetAgentDetails is inserted, so the page still has something
                    // to show.
                    deviceDetailsList.Insert(0, commonService.SetAgentDetails());
                }

                if (DeviceDetails != null && deviceDetailsList != null)
                {
                    // Keeps the page on the device that was shown before the refresh, matched by
                    // DeviceId. A device that is no longer connected gives null here, and the
                    // first entry is shown instead.
                    selectedDeviceDetailInfo = deviceDetailsList.Where(x => x.DeviceId == DeviceDetails.DeviceId).FirstOrDefault();
                }

                if (selectedDeviceDetailInfo != null)
                {
                    SetDetailsForDevice(selectedDeviceDetailInfo);
                }
                else
                {
                    //HTDNAHSPRO-3050 :: Removing hard coded index for multiple devices
                    SetDetailsForDevice(deviceDetailsList.FirstOrDefault());
                    //End HTDNAHSPRO-3050 
                }
            }
            catch (Exception e)
            {
                CommonService.LogError("SetDetailsPage: " + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// To set the details for the selected device
        /// </summary>
        /// <param name="device"></param>
        public void SetDetailsForDevice(Details device)
        {
			// SP_DefaultHSETPREF-1168: Headset on blueprint should be disabled
			try
			{
                // Both stay null when no softphone settings or configurations are loaded, which
                // later leaves the default-headset option enabled.
                List<Configuration> ccConfigs = null;
                Configuration conf = null;
                // Fetching CC configuration preferences to check if the feature is disabled for the Tenant
                if (MainWindowViewModel.connectedSoftPhoneSettings != null &&
                    MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs != null)
                {
                    ccConfigs = MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs;
                    // Only the first configuration whose FeatureName equals the default-headset
                    // enum member's name is used.
                    conf = ccConfigs.Where(s => s.FeatureName == SP_FeatureName.Default_Headset_HSUP.ToString()).FirstOrDefault();
                }

                // The entry is assigned first because every step below reads and writes through
                // DeviceDetails. The setter raises the change notification for the view.
                DeviceDetails = device;
                // SP_RING_GLOWING_BT_NAME: Displaying Ring Name for the device on Details Page
                if (!string.IsNullOrEmpty(DeviceDetails.BTName))
                {
                    // Visibility is only ever set to visible here; an entry without a BT name
                    // keeps whatever visibility it already had.
                    DeviceDetails.IsBTNameVisible = Visibility.Visible;
                }

                if (DeviceDetails.IsRecoveryDevice)
                {
                    // Recovery devices always get the update button and icon, whether or not a new
                    // version is known.
                    DeviceDetails.IsUpdateButtonVisible = Visibility.Visible;
                    DeviceDetails.UpdateIconImage = new BitmapImage(new Uri(this.localFolderPath + "\\Logos\\DetailsPageUpdateIcon.png"));
                }


                // GetNumberOfDots fills this width with dots. It must be set before the dot
                // helpers below run, because they read it from the entry.
                DeviceDetails.TextBlockWidth = 290;
                // Carousel state is reset for the new device. TotalImage is recounted below, and
                // PictureCount 0 means the base image is shown.
                this.TotalImage = 0;
                this.PictureCount = 0;

                DeviceDetails.DeviceIdLabel = Properties.Resources.DeviceId;
                DeviceDetails.DeviceIdDots = GetDeviceIdDots(DeviceDetails);

                if (conf != null)
                {
                    // A Tenant-level preference disables the default-headset control. Any other
                    // preference, or no configuration entry at all, enables it.
                    DeviceDetails.IsDefaultHeadSetEnabled = conf.Preference == ConfigurationPreference.Tenant ? false : true;
                }
                else
                {
                    DeviceDetails.IsDefaultHeadSetEnabled = true;
                }
				// End SP_DefaultHSETPREF-1168
                if (device.ProductName.Contains("HeadSetup"))
                {
                    // The marker entry is labelled with the current-version text instead of the
                    // firmware text.
                    DeviceDetails.Firmware = Properties.Resources.CurrentVersion;
                }

                else
                {
                    DeviceDetails.Firmware = Properties.Resources.Firmware;
                }

                // This runs after Firmware is set because GetFirmwareDots measures that label
                // text.
                DeviceDetails.FirmwareDots = GetFirmwareDots(DeviceDetails);

                if (!string.IsNullOrEmpty(DeviceDetails.NewVersion))
                {
                    // A non-empty NewVersion means an update is available. NewFirmware is set
                    // before GetNewFirmwareDots, which measures that label.
                    DeviceDetails.NewFirmwareEnabled = Visibility.Visible;
                    DeviceDetails.NewFirmware = Properties.Resources.UpdateAvailable;
                    DeviceDetails.NewFirmwareDots = GetNewFirmwareDots(DeviceDetails);

                    // The release-notes link text is shown only when the notes file exists on
                    // disk; an empty string leaves no link text.
                    if (File.Exists(DeviceDetails.ReleaseNotesPath))
                        DeviceDetails.ReleaseNotes = Properties.Resources.ReleaseNotesText;
                    else
                        DeviceDetails.ReleaseNotes = string.Empty;

                    DeviceDetails.UpdateIconImage = new BitmapImage(new Uri(this.localFolderPath + "\\Logos\\DetailsPageUpdateIcon.png"));
                }

                // New Feature - Device Details Page - Change
                GetDescriptionText(DeviceDetails);

                // Entries other than the marker entry get a product image and carousel. The marker
                // entry, in the else branch, gets the default image with no arrows or dots.
                if (!DeviceDetails.ProductName.Contains("HeadSetup"))
                {

                    DeviceDetails.FirstEllipseVisible = Visibility.Visible;

                    try
                    {
                        // The image file name is the product name up to the first '(' with
                        // trailing spaces trimmed and spaces turned to underscores; for example,
                        // 'Model X (USB)' becomes 'Model_X.png'. If creating the bitmap throws,
                        // the default image in the catch is used instead.
                        DeviceDetails.ProductImage = new BitmapImage(new Uri(pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\DetailsImages\\" + DeviceDetails.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_') + ".png"));
                    }
                    catch
                    {
                        DeviceDetails.ProductImage = new BitmapImage(new Uri(pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\DetailsImages\\" + "AldeZa_S.png"));
                    }

                    // Counts which of the numbered extras _1 to _3 exist. Each file is checked on
                    // its own, so having only _1 and _3 gives TotalImage 2.
                    for (int i = 1; i < 4; ++i)
                    {
                        if (File.Exists(pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\DetailsImages\\" + DeviceDetails.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_') + "_" + i + ".png"))
                        {
                            this.TotalImage++;
                        }
                    }

                    // EnableImageDots shows one dot per image, counting the base image, so
                    // TotalImage must be final before it runs. FillDots then marks dot one active
                    // because PictureCount is 0.
                    this.EnableImageDots();
                    this.FillDots();

                    if (TotalImage != 0)
                    {
                        DeviceDetails.FirstDotColor = (Brush)bc.ConvertFrom("#919191");
                    }
                    else
                    {
                        // With no extra images, the arrows and the single dot are hidden, leaving
                        // a plain image.
                        DeviceDetails.IsLeftArrowEnabled = Visibility.Hidden;
                        DeviceDetails.IsRightArrowEnabled = Visibility.Hidden;
                        DeviceDetails.FirstEllipseVisible = Visibility.Hidden;
                    }
                }
                else
                {
                    DeviceDetails.IsRightArrowEnabled = Visibility.Hidden;
                    DeviceDetails.IsLeftArrowEnabled = Visibility.Hidden;
                    DeviceDetails.FirstEllipseVisible = Visibility.Hidden;
                    DeviceDetails.ProductImage = new BitmapImage(new Uri(pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\DetailsImages\\" + "AldeZa_S.png"));

                    if (!string.IsNullOrEmpty(DeviceDetails.NewVersion))
                    {
                        // For the marker entry, the update button appears only when a new version
                        // exists.
                        DeviceDetails.IsUpdateButtonVisible = Visibility.Visible;
                    }
                }
            }
            catch (Exception e)
            {
                CommonService.LogError("SetDetailsForDevice : " + e.Message + e.StackTrace + e.InnerException);
            }
        }

        /// <summary>
        /// setting Details for the first Device in DeviceDetailsList
        /// </summary>
        public void SetDefaultDeviceForDetails()
        {
            try
            {
                // Shows the first entry of the static list from the last SetDetailsPage call.
                // Before any such call the list is null and nothing happens.
                if (deviceDetailsList != null)
                    SetDetailsForDevice(deviceDetailsList.FirstOrDefault());
            }
            catch (Exception e)
            {
                CommonService.LogError("SetDefaultDeviceForDetails : " + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// To get the Description Text for a selected Device
        /// </summary>
        /// <param name="selecteddevice"></param>
        public void GetDescriptionText(Details selecteddevice)
        {
            // New Feature - Device Details Page - Change
            string descriptionFilepath = String.Empty;
            string descriptionFileData = String.Empty;
            String languageCode = String.Empty;

            //Loading from Resource Dictionary
            string device_descriptionText = string.Empty;
            string englishDescriptionText = Properties.Resources.English;

            // SP_SDK_Integration Changes
            CommonService commonService = new CommonService();
            try
            {
                // If OptionsMenuViewModel is not set yet, this throws and the description is left
                // unchanged.
                languageCode = OptionsMenuViewModel.GetLanguageCode();

                // An empty language code falls back to US English.
                if (String.IsNullOrEmpty(languageCode))
                {
                    languageCode = "en-US";
                }

                if (!string.IsNullOrEmpty(selecteddevice.ProductName))
                {
                    descriptionFilepath = string.Empty;

                    // Uses the same product-name-to-file rule as the images: 'Model X (USB)' reads
                    // 'Model_X.txt' from the Description folder under common application data.
                    descriptionFilepath = pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Description\\" + selecteddevice.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_') + ".txt";

                    if (File.Exists(descriptionFilepath))
                    {
                        descriptionFileData = File.ReadAllText(descriptionFilepath,Encoding.UTF8);
                        // The language check is a plain substring search over the whole file text,
                        // so any occurrence of the code counts, not only one inside a key name.
                        // When the code is absent, the US English keys are used.
                        bool isKeyAvailable = descriptionFileData.Contains(languageCode);
                        if (!isKeyAvailable)
                        {
                            languageCode = "en-US";
                        }

                        // The file must hold a JSON array whose items carry 'Description_<code>'
                        // and 'ReadMoreLink'. A missing key makes the indexer return null and
                        // ToString throw; the exception is logged and the previous description
                        // stays.
                        JArray jsonArray = JArray.Parse(descriptionFileData);

                        List<dynamic> data = jsonArray.Select(item => new {Description = item["Description_"+languageCode].ToString(), ReadMore = item["ReadMoreLink"].ToString()}).ToList<dynamic>();
                        // Only the first array item is used. Results are written to DeviceDetails
                        // rather than to the parameter, which in SetDetailsForDevice is the same
                        // object.
                        DeviceDetails.Description = data[0].Description;
                        DeviceDetails.ReadMore = data[0].ReadMore;
                    }
                    else
                    {
                        CommonService.LogMsg("Description File Is Not Available");
                    }
                }
                else
                {
                    CommonService.IUILogError("GetDescriptionText : DeviceName Empty So Can't get DeviceDescription.");
                }
            }
            catch (Exception e)
            {
                CommonService.LogError("GetDescriptionText : " + e.Message + e.StackTrace);
            }
        }

        // New Feature - Device Details Page - Change
        /// <summary>
        /// To Calculate How many dots to be pasted between Device and Label to align it properly
        /// </summary>
        /// <param name="DeviceDetails"></param>
        /// <returns></returns>
        public string GetDeviceIdDots(Details DeviceDetails)
        {
            // The label is measured with the bold font, and the value with the normal-weight font
            // from GetNumberOfPixelForValue.
            double labelWidth = GetNumberOfPixelForName(Properties.Resources.DeviceId.ToString()).WidthIncludingTrailingWhitespace;

            double valueWidth = 0;
            string numberOfDots = string.Empty;
            FormattedText formattedValue = null;

            try
            {
                double dotWidth = GetNumberOfPixelForValue(".").Width;

                // An entry with no DeviceId leaves formattedValue null, so an empty string of dots
                // is returned.
                if (DeviceDetails != null && !string.IsNullOrEmpty(DeviceDetails.DeviceId))
                {
                    formattedValue = GetNumberOfPixelForValue(DeviceDetails.DeviceId);
                }

                if (formattedValue != null)
                {
                    valueWidth = formattedValue.WidthIncludingTrailingWhitespace;

                    numberOfDots = GetNumberOfDots(DeviceDetails.TextBlockWidth, labelWidth, valueWidth);
                }
            }
            catch (Exception e)
            {
                CommonService.LogError("GetDeviceIdDots : " + e.Message + e.StackTrace);
            }

            return numberOfDots;
        }

        /// <summary>
        /// Follows the same scheme as GetDeviceIdDots, measuring the Firmware label against
        /// CurrentVersion. Firmware must already be set on the entry.
        /// </summary>
        public string GetFirmwareDots(Details DeviceDetails)
        {
            double labelWidth = GetNumberOfPixelForName(DeviceDetails.Firmware).WidthIncludingTrailingWhitespace;
            double valueWidth = 0;
            string numberOfDots = string.Empty;
            FormattedText formattedValue = null;

            try
            {
                double dotWidth = GetNumberOfPixelForValue(".").Width;

                if (DeviceDetails != null && !string.IsNullOrEmpty(DeviceDetails.CurrentVersion))
                {
                    formattedValue = GetNumberOfPixelForValue(DeviceDetails.CurrentVersion);
                }

                if (formattedValue != null)
                {
                    valueWidth = formattedValue.WidthIncludingTrailingWhitespace;

                    numberOfDots = GetNumberOfDots(DeviceDetails.TextBlockWidth, labelWidth, valueWidth);
                }
            }
            catch (Exception e)
            {
                CommonService.LogError("GetFirmwareDots : " + e.Message + e.StackTrace);
            }

            return numberOfDots;
        }

        /// <summary>
        /// Follows the same scheme for the new-firmware line, measuring the NewFirmware label
        /// against NewVersion.
        /// </summary>
        public string GetNewFirmwareDots(Details DeviceDetails)
        {
            double labelWidth = GetNumberOfPixelForName(DeviceDetails.NewFirmware).WidthIncludingTrailingWhitespace;

            double valueWidth = 0;
            string numberOfDots = string.Empty;
            FormattedText formattedValue = null;

            try
            {
                double dotWidth = GetNumberOfPixelForValue(".").Width;

                if (DeviceDetails != null && !string.IsNullOrEmpty(DeviceDetails.NewVersion))
                {
                    formattedValue = GetNumberOfPixelForValue(DeviceDetails.NewVersion);
                }

                if (formattedValue != null)
                {
                    valueWidth = formattedValue.WidthIncludingTrailingWhitespace;

                    numberOfDots = GetNumberOfDots(DeviceDetails.TextBlockWidth, labelWidth, valueWidth);
                }
            }
            catch (Exception e)
            {
                CommonService.LogError("GetNewFirmwareDots : " + e.Message + e.StackTrace);
            }

            return numberOfDots;
        }

        /// <summary>
        /// Returns enough dots to fill the gap between label and value on a line textBlockWidth
        /// wide. If measuring the dot fails, the exception is logged and an empty string is
        /// returned.
        /// </summary>
        private string GetNumberOfDots(double textBlockWidth, double labelWidth, double valueWidth)
        {
            double remainingWidth = 0;
            double numberOfDots = 0;
            string dots = string.Empty;

            try
            {
                double dotWidth = GetNumberOfPixelForValue(".").Width;

                // Example: width 290, label 60 and value 200 leave 30.
                remainingWidth = textBlockWidth - labelWidth - valueWidth;

                //If the value exceeds the threshold, the label width is left out
                if (remainingWidth < -7)
                {
                    // When label plus value overflow the line by more than 7, only the value is
                    // subtracted, so a long value still gets a leader. Example: 290 - 100 - 200 =
                    // -10 becomes 290 - 200 = 90.
                    remainingWidth = textBlockWidth - valueWidth;
                }

                if (remainingWidth > 0)
                {
                    // A zero remainder, or a negative one down to -7, yields no dots.
                    numberOfDots = remainingWidth / dotWidth;
                }

                // numberOfDots can be fractional and the loop runs while i is below it, so the
                // count rounds up. Example: 30 / 4 = 7.5 gives 8 dots.
                for (int i = 0; i < numberOfDots; i++)
                {
                    dots += ".";
                }
            }
            catch (Exception e)
            {
                CommonService.LogError("Details - GetNumberOfDots : " + e.Message + e.StackTrace);
            }

            return dots;
        }

        /// <summary>
        /// Measures text in the bold font at size 12, loaded from the font folder beside the
        /// executable. Returns null for null or empty text, or when building the FormattedText
        /// throws.
        /// </summary>
        public FormattedText GetNumberOfPixelForName(string text)
        {
            FormattedText formattedName = null;

            try
            {
                if (!string.IsNullOrEmpty(text))
                {
                    formattedName = new FormattedText(text,
                     System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                     new Typeface(
                   new FontFamily(new Uri(this.localFolderPath + "\\FenlanixFonts\\" + "\\sennbd__.TTF\\", UriKind.Absolute), "#Fenlanix-Bold"),
                     FontStyles.Normal,
                     FontWeights.Bold,
                     FontStretches.Normal), 12, Brushes.Black);
                }
            }
            catch (Exception e)
            {
                CommonService.LogError("GetNumberOfPixelForName : " + e.Message + e.StackTrace);
            }

            return formattedName;
        }
        // End New Feature - Device Details Page - Change

        #region Navigation bar buttons

        private void BackButton_Click(object obj)
        {
            // Returns to the home tab through the main window; nothing on this page is reset.
            CommonService.LogMsg("Back Button Clicked on Details Page");

            var mainWindow = (MainWindow)ViewModelBase.MainWindow;
            mainWindow.SwitchToOtherTab(TabSelectionEnum.HomeTab);
        }

        private bool CanBackButtonExecute(object obj)
        {
            return true;
        }

        /// <summary>
        /// Measuring counterpart used for values and for the dot itself: normal weight, size 12, a
        /// different font file. Returns null on empty text or failure, and the dot helpers then
        /// produce no dots.
        /// </summary>
        public FormattedText GetNumberOfPixelForValue(string text)
        {
            FormattedText formattedValue = null;

            try
            {
                if (!string.IsNullOrEmpty(text))
                {
                    formattedValue = new FormattedText(text,
                    System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                    new Typeface(
                    new FontFamily(new Uri(this.localFolderPath + "\\FenlanixFonts\\" + "\\sennbk__.TTF\\", UriKind.Absolute), "#Fenlanix-Book"),
                    FontStyles.Normal,
                    FontWeights.Normal,
                    FontStretches.Normal), 12, Brushes.Black);
                }
            }
            catch (Exception e)
            {
                CommonService.LogError("GetNumberOfPixelForValue : " + e.Message + e.StackTrace);
            }

            return formattedValue;
        }

        /// <summary>
        /// To check whether update cmd can execute
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool CanUpdateClick(object obj)
        {
            return true;
        }

        /// <summary>
        /// To Update Device
        /// </summary>
        /// <param name="obj"></param>
        private void UpdateButton_Click(object obj)
        {
            try
            {
                // The command parameter is expected to be the bound Details entry; any other type
                // makes the cast throw, which is logged.
                UpdateInfo updateInfo = ConvertDetailInfoToUpdateInfo((Details)obj);

                // The converted copy, not the entry itself, is handed to the update flow.
                UpdateViewModel.UpdateDevice_Click(updateInfo);

            }
            catch (Exception e)
            {
                CommonService.LogError("UpdateButton_Click : " + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Copies the display entry into a new UpdateInfo for the update, release-notes and
        /// default-headset handlers. If a step fails part way, the failure is logged and the partly
        /// filled object is still returned.
        /// </summary>
        public UpdateInfo ConvertDetailInfoToUpdateInfo(Details detailInfo)
        {
            UpdateInfo updateInfo = new UpdateInfo();
            try
            {
                updateInfo.DeviceId = detailInfo.DeviceId;
                updateInfo.CurrentVersion = detailInfo.CurrentVersion; 
                updateInfo.NewVersion = detailInfo.NewVersion;
                updateInfo.DevicePath = detailInfo.DevicePath;
                updateInfo.IsRecoveryDevice = detailInfo.IsRecoveryDevice;

                // Recovery devices start with the button enabled, which selects the highlighted
                // new-version styling below.
                if (updateInfo.IsRecoveryDevice)
                {
                    updateInfo.IsButtonEnabled = true;
                }

                updateInfo.IsDefault = detailInfo.IsDefault;
                updateInfo.IsUsb = detailInfo.IsUsb;
                updateInfo.ProductName = detailInfo.ProductName;
                updateInfo.ReleaseNotesPath = detailInfo.ReleaseNotesPath;
                updateInfo.IfwAdapter = detailInfo.IfwAdapter;
                updateInfo.SerialNo = detailInfo.SerialNo;
                updateInfo.IsPairedToAnyDevice = detailInfo.IsPairedToAnyDevice;
                updateInfo.ConnectedToDevices = detailInfo.ConnectedToDevices;
                updateInfo.IsUpdateStatusChanged = detailInfo.IsUpdateStatusChanged;
                //For Softphone
                updateInfo.BaseDeviceId = detailDeviceInfo.BaseDeviceId;
                updateInfo.DeviceAddress = detailDeviceInfo.DeviceAddress;
                updateInfo.ShowInCCSettings = detailDeviceInfo.ShowInCCSettings;
                updateInfo.DualSoftPhoneSupport = detailDeviceInfo.DualSoftPhoneSupport;
                updateInfo.TelephonyPath = detailInfo.TelephonyPath;
                updateInfo.ReleaseNotes = CommonService.GetReleaseNotes(detailInfo.ReleaseNotesPath);

                if (updateInfo.IsButtonEnabled)
                {
                    updateInfo.NewVersion = detailInfo.NewVersion;
                    updateInfo.NewVersionImage = new BitmapImage(new Uri(Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString() + "\\Logos\\NewVersionImage.png"));
                    var bc = new BrushConverter();
                    updateInfo.NewVersionColor = (Brush)bc.ConvertFrom("#62B8E8");
                    updateInfo.NewVersionFontWeight = FontWeights.SemiBold;
                    updateInfo.IsUpdateButtonVisible = Visibility.Visible;
                }

                // This runs after the recovery branch and overrides it: with no NewVersion, the
                // button is disabled and the up-to-date text, icon and styling are used. Example:
                // a recovery device with an empty NewVersion ends with IsButtonEnabled false.
                if (string.IsNullOrEmpty(updateInfo.NewVersion))
                {
                    updateInfo.IsButtonEnabled = false;
                    updateInfo.NewVersion = Properties.Resources.UpToDate;
                    updateInfo.NewVersionImage = new BitmapImage(new Uri(Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString() + "\\Logos\\UpdatedVersionImage.png"));
                    var bc = new BrushConverter();
                    updateInfo.NewVersionColor = (Brush)bc.ConvertFrom("#36362D");
                    updateInfo.NewVersionFontWeight = FontWeights.Normal;
                    updateInfo.IsUpdateButtonVisible = Visibility.Hidden;
                }

                updateInfo.UpdateFileName = Properties.Resources.SelectFirmware;
                // The marker entry gets the wider product-name column.
                updateInfo.ProductNameColumnWidth = detailInfo.ProductName.Contains("HeadSetup") ? 90 : 65;
                string productImageName = detailInfo.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_');
                string productImagePath = pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\UpdatesImages\\" + productImageName + ".png";
                // Uses the Updates image folder, not the Details one; a missing file falls back to
                // defaultDeviceImagePath.
                updateInfo.ProductImage = File.Exists(productImagePath) ? new BitmapImage(new Uri(productImagePath)) : new BitmapImage(new Uri(defaultDeviceImagePath));

            }
            catch (Exception e)
            {
                CommonService.LogError("ConvertDetailInfoToUpdateInfo : " + e.Message + e.StackTrace);
            }

            return updateInfo;

        }

        /// <summary>
        /// To check whether the Release Notes cmd can execute
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool CanHyperlinkClick(object obj)
        {
            return true;
        }

        /// <summary>
        /// To check whether the left arrow cmd can execute
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool CanLeftArrowClick(object obj)
        {
            return true;
        }

        /// <summary>
        /// To check whether the right arrow and dot cmds can execute
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool CanRightArrowClick(object obj)
        {
            return true;
        }

        /// <summary>
        /// To open the Release notes based on Path
        /// </summary>
        /// <param name="obj"></param>
        private void ReleaseNotes_Click(object obj)
        {
            try
            {
                // Release notes go through the same conversion, so the notes text is read from
                // ReleaseNotesPath before ShowReleaseNotes is called.
                UpdateInfo updateInfo = this.ConvertDetailInfoToUpdateInfo((Details)obj);
                CommonService commonService = new CommonService();
                commonService.ShowReleaseNotes(updateInfo);
            }
            catch (Exception e)
            {
                CommonService.LogError("Home ReleaseNote Click : " + e.Message + e.StackTrace);
            }
        }
        #endregion

        #region Accessors
        /// <summary>
        /// Assigning replaces the bound entry and raises the change notification;
        /// SetDetailsForDevice assigns it before filling the entry's display properties.
        /// </summary>
        public Details DeviceDetails
        {
            get { return detailDeviceInfo; }
            set
            {
                detailDeviceInfo = value;

                OnPropertyChanged("DeviceDetails");
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Steps back one image; at PictureCount 0 nothing happens.
        /// </summary>
        private void LeftArrowButton_Click(object obj)
        {
            try
            {
                if (PictureCount >= 1)
                {
                    PictureCount--;

                    // Loads the numbered image for the new position when that file exists.
                    // Example: at position 2, left goes to 1 and shows '_1'.
                    if (File.Exists(pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\DetailsImages\\" + DeviceDetails.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_') + "_" + PictureCount + ".png"))
                    {
                        DeviceDetails.ProductImage = new BitmapImage(new Uri(pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\DetailsImages\\" + DeviceDetails.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_') + "_" + PictureCount + ".png"));
                        EnableImageDots();
                        this.FillDots();
                    }
                    else if (!DeviceDetails.ProductName.Contains("HeadSetup"))
                    {
                        // Reached when the numbered file is missing, which includes position 0
                        // unless an '_0' file exists. The dots are refreshed, and at 0 the base
                        // image is shown; otherwise the image one step further back is shown.
                        // Example: at position 1, left goes to 0 and shows the base image with dot
                        // one active.
                        EnableImageDots();
                        this.FillDots();

                        if (PictureCount >= 1)
                        {
                            DeviceDetails.ProductImage = new BitmapImage(new Uri(pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\DetailsImages\\" + DeviceDetails.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_') + "_" + (PictureCount - 1) + ".png"));
                        }
                        else
                        {
                            DeviceDetails.ProductImage = new BitmapImage(new Uri(pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\DetailsImages\\" + DeviceDetails.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_') + ".png"));
                        }
                    }
                    else
                    {
                        // The marker entry always shows the default image.
                        DeviceDetails.ProductImage = new BitmapImage(new Uri(pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\DetailsImages\\" + "AldeZa_S.png"));
                    }


                    //New Scenario: When there is an unexpected Error, Arrow button should continue to work 
                }

            }
            catch
            {
                // Any exception falls back to the base product image, and PictureCount keeps its
                // decremented value.
                DeviceDetails.ProductImage = new BitmapImage(new Uri(pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\DetailsImages\\" + DeviceDetails.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_') + ".png"));
            }
        }

        /// <summary>
        /// Steps forward while PictureCount is below TotalImage, so the last reachable position
        /// equals the number of extras found. Example: TotalImage 2 allows positions 0, 1 and 2.
        /// </summary>
        private void RightArrowButton_Click(object obj)
        {
            try
            {
                if (PictureCount < TotalImage)
                {
                    PictureCount++;

                    if (File.Exists(pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\DetailsImages\\" + DeviceDetails.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_') + "_" + PictureCount + ".png"))
                    {
                        DeviceDetails.ProductImage = new BitmapImage(new Uri(pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\DetailsImages\\" + DeviceDetails.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_') + "_" + PictureCount + ".png"));
                        EnableImageDots();
                        this.FillDots();
                    }
                    else if (!DeviceDetails.ProductName.Contains("HeadSetup"))
                    {
                        // When the numbered file is missing, the image for the previous number is
                        // shown and the dots are not refreshed; PictureCount still advances.
                        DeviceDetails.ProductImage = new BitmapImage(new Uri(pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\DetailsImages\\" + DeviceDetails.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_') + "_" + (PictureCount - 1) + ".png"));
                    } else
                    {
                        DeviceDetails.ProductImage = new BitmapImage(new Uri(pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\DetailsImages\\AldeZa_S.png"));
                    }

                }
            }
            catch
            {
                DeviceDetails.ProductImage = new BitmapImage(new Uri(pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\DetailsImages\\" + DeviceDetails.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_') + ".png"));
            }
        }

        /// <summary>
        /// Position 0 is the base image without a number suffix; FillDots then highlights dot one.
        /// </summary>
        private void FirstDotButton_Click(object obj)
        {
            try
            {
                PictureCount = 0;
                DeviceDetails.ProductImage = new BitmapImage(new Uri(pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\DetailsImages\\" + DeviceDetails.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_') + ".png"));
                this.FillDots();
            }
            catch
            {
                DeviceDetails.ProductImage = new BitmapImage(new Uri(pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\DetailsImages\\" + DeviceDetails.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_') + ".png"));
            }
        }

        /// <summary>
        /// The handlers for positions 1 to 3 load '_1' to '_3' directly without checking
        /// TotalImage. If loading throws, the base image is shown while PictureCount keeps the new
        /// value.
        /// </summary>
        private void SecondDotButton_Click(object obj)
        {
            try
            {
                PictureCount = 1;
                DeviceDetails.ProductImage = new BitmapImage(new Uri(pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\DetailsImages\\" + DeviceDetails.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_') + "_" + PictureCount + ".png"));
                this.FillDots();
            }
            catch
            {
                DeviceDetails.ProductImage = new BitmapImage(new Uri(pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\DetailsImages\\" + DeviceDetails.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_') + ".png"));
            }
        }

        private void ThirdDotButton_Click(object obj)
        {
            try
            {
                PictureCount = 2;
                DeviceDetails.ProductImage = new BitmapImage(new Uri(pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\DetailsImages\\" + DeviceDetails.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_') + "_" + PictureCount + ".png"));
                this.FillDots();
            }

            catch
            {
                DeviceDetails.ProductImage = new BitmapImage(new Uri(pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\DetailsImages\\" + DeviceDetails.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_') + ".png"));
            }

        }

        /// <summary>
        /// Position 3 is the highest and matches the '_3' file, the last one counted in
        /// SetDetailsForDevice.
        /// </summary>
        private void FourthDotButton_Click(object obj)
        {
            try
            {
                PictureCount = 3;
                DeviceDetails.ProductImage = new BitmapImage(new Uri(pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\DetailsImages\\" + DeviceDetails.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_') + "_" + PictureCount + ".png"));
                this.FillDots();
            }

            catch
            {
                DeviceDetails.ProductImage = new BitmapImage(new Uri(pathTillNamespace + "\\Fenlanix\\HeadSetup Pro\\Images\\DetailsImages\\" + DeviceDetails.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_') + ".png"));
            }

        }

        /// <summary>
        /// Highlights the dot matching PictureCount with the first colour and dims the other three
        /// with the second. Any value outside 0 to 3 is treated as position 0.
        /// </summary>
        private void FillDots()
        {
            try
            {

                if (PictureCount == 0)
                {
                    DeviceDetails.FirstDotColor = (Brush)bc.ConvertFrom("#919191");
                    DeviceDetails.SecondDotColor = (Brush)bc.ConvertFrom("#d4d6d7");
                    DeviceDetails.ThirdDotColor = (Brush)bc.ConvertFrom("#d4d6d7");
                    DeviceDetails.FourthDotColor = (Brush)bc.ConvertFrom("#d4d6d7");
                }
                else if (PictureCount == 1)
                {
                    DeviceDetails.SecondDotColor = (Brush)bc.ConvertFrom("#919191");
                    DeviceDetails.FirstDotColor = (Brush)bc.ConvertFrom("#d4d6d7");
                    DeviceDetails.ThirdDotColor = (Brush)bc.ConvertFrom("#d4d6d7");
                    DeviceDetails.FourthDotColor = (Brush)bc.ConvertFrom("#d4d6d7");
                }
                else if (PictureCount == 2)
                {
                    DeviceDetails.ThirdDotColor = (Brush)bc.ConvertFrom("#919191");
                    DeviceDetails.FirstDotColor = (Brush)bc.ConvertFrom("#d4d6d7");
                    DeviceDetails.SecondDotColor = (Brush)bc.ConvertFrom("#d4d6d7");
                    DeviceDetails.FourthDotColor = (Brush)bc.ConvertFrom("#d4d6d7");
                }
                else if (PictureCount == 3)
                {
                    DeviceDetails.FourthDotColor = (Brush)bc.ConvertFrom("#919191");
                    DeviceDetails.FirstDotColor = (Brush)bc.ConvertFrom("#d4d6d7");
                    DeviceDetails.SecondDotColor = (Brush)bc.ConvertFrom("#d4d6d7");
                    DeviceDetails.ThirdDotColor = (Brush)bc.ConvertFrom("#d4d6d7");
                }
                else
                {
                    DeviceDetails.FirstDotColor = (Brush)bc.ConvertFrom("#919191");
                    DeviceDetails.SecondDotColor = (Brush)bc.ConvertFrom("#d4d6d7");
                    DeviceDetails.ThirdDotColor = (Brush)bc.ConvertFrom("#d4d6d7");
                    DeviceDetails.FourthDotColor = (Brush)bc.ConvertFrom("#d4d6d7");
                }
            }
            catch (Exception e)
            {
                CommonService.LogError(" FillDots : " + e.Message + e.StackTrace);
            }

        }

        /// <summary>
        /// Shows one dot per image, counting the base image: TotalImage 1 shows two dots, 2 shows
        /// three, and 3 shows four. Any other value, such as 0, shows only dot one and highlights
        /// it. Dots are only made visible here, never hidden.
        /// </summary>
        private void EnableImageDots()
        {
            try
            {
                if (TotalImage == 1)
                {
                    DeviceDetails.FirstEllipseVisible = Visibility.Visible;
                    DeviceDetails.SecondEllipseVisible = Visibility.Visible;
                }
                else if (TotalImage == 2)
                {
                    DeviceDetails.FirstEllipseVisible = Visibility.Visible;
                    DeviceDetails.SecondEllipseVisible = Visibility.Visible;
                    DeviceDetails.ThirdEllipseVisible = Visibility.Visible;
                }
                else if (TotalImage == 3)
                {
                    DeviceDetails.FirstEllipseVisible = Visibility.Visible;
                    DeviceDetails.SecondEllipseVisible = Visibility.Visible;
                    DeviceDetails.ThirdEllipseVisible = Visibility.Visible;
                    DeviceDetails.FourthEllipseVisible = Visibility.Visible;

                }
                else
                {
                    DeviceDetails.FirstEllipseVisible = Visibility.Visible;
                    DeviceDetails.FirstDotColor = (Brush)bc.ConvertFrom("#919191");
                }
            }
            catch (Exception e)
            {
                CommonService.LogError("EnableImageDots : " + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Always executable; whether a click acts is decided inside the handler.
        /// </summary>
        private bool CanDefaultHeadsetClick(object obj)
        {
            // Done for SP_DefaultHSETPREF_1263
            return true;
        }

        private void DefaultHeadsetButton_Click(object obj)
        {
            try
            {
                // The parameter must be the bound Details entry.
                Details selectedDevice = (Details)obj;
                // Acts only while the entry's default-headset image is the unchecked one; if any
                // other image is showing, the click does nothing.
                if (!selectedDevice.DefaultHeadsetImage.UriSource.ToString().Contains("uncheckmark.png")) return;
                //SP_ConfigurationBar_1195 Show Configuration bar for Default headset
                UpdateInfo updateInfo = this.ConvertDetailInfoToUpdateInfo(selectedDevice);
                if(!updateInfo.DualSoftPhoneSupport)
                {
                    // The warning does not stop the save: settings are still saved for a device
                    // without dual softphone support.
                    CommonService.DisplayWarningWindow(HeadSetupProUI.Properties.Resources.DualSPNotSupported);    
                }
                // Saving goes through SettingsViewModel with the converted copy.
                SettingsViewModel.SaveSoftPhoneSettings(updateInfo);
            }
            catch (Exception e)
            {
                CommonService.LogError("DefaultHeadsetButton_Click: " + e.Message + e.StackTrace);
            }
        }
        #endregion

        public void EnableUpdate(bool isEnable)
        {
            // The shown device's update button (bound to its IsButtonEnabled) is enabled or
            // disabled; with no device shown there is nothing to change.
            if (DeviceDetails != null)
            {
                DeviceDetails.IsButtonEnabled = isEnable;
            }
        }
        /// <summary>
        /// PictureCount is the carousel position, 0 for the base image and 1 to 3 for the numbered
        /// extras. TotalImage is how many numbered extras were found. Both are reset in
        /// SetDetailsForDevice and changed by the arrow and dot handlers.
        /// </summary>
        private int PictureCount, TotalImage;

        /// <summary>
        /// Root folder for product images and description files, shared by all instances.
        /// </summary>
        private static string pathTillNamespace = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
        private static string localAppDataFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        /// <summary>
        /// Fallback image used by ConvertDetailInfoToUpdateInfo when the Updates folder has no
        /// image for the product.
        /// </summary>
        private string defaultDeviceImagePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Fenlanix\\HeadSetup Pro\\Images\\UpdatesImages\\AldeZa_S.png";

        #region Button Commands for Navigation
        /// <summary>
        /// Backing fields for the public command properties, each created once in the constructor.
        /// </summary>
        private ICommand BackKeyCmd;
        private ICommand UpdateKeyCmd;
        private ICommand HyperlinkKeyCmd;
        private ICommand LeftArrowKeyCmd;
        private ICommand RightArrowKeyCmd;
        private ICommand FirstDotKeycmd;
        private ICommand SecondDotKeycmd;
        private ICommand ThirdDotKeycmd;
        private ICommand FourthDotKeycmd;
        private ICommand DefaultHeadsetKeyCmd;

        /// <summary>
        /// A single converter shared by FillDots, EnableImageDots and SetDetailsForDevice to turn
        /// the hex colour strings into brushes.
        /// </summary>
        private BrushConverter bc = new BrushConverter();
        #endregion

    }
}
