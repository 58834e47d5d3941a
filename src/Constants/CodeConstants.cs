/*
 * Holds the shared string, number and enum values for the UI: folder and file names, image and
 * font resource names, window keys, device and feature names, mode and status words, and
 * connection markers. Nothing here runs; each value is a const, so it is copied into every caller
 * at build time, and a changed value takes effect only after those callers are rebuilt. The folder
 * constants start and end with a backslash, so a root, a folder and a file name can be joined by
 * plain concatenation. Many values are compared as text elsewhere, so case and exact spelling
 * matter. The enums give device adapters, features, feature values and control kinds fixed names
 * and numbers.
 */
namespace HeadSetupProUI.Constants
{
    public static class CodeConstants
    {
        #region Path

        public const string AgentCurrVersionFile = "HeadSetupProVersion.dat";
        public const string AgentLaunchFile = "AgentLaunch.txt";
        /// <summary>
        /// Because this starts and ends with a backslash, a root such as C:\Data plus this plus
        /// UpdateFile gives C:\Data\…\UpdateDetails\Update.txt with no extra separators; the other
        /// folder constants here have the same shape.
        /// </summary>
        public const string UpdateFilePath = "\\Fenlanix\\HeadSetup Pro\\UpdateDetails\\";
        public const string UpdateFile = "Update.txt";
        public const string ConfigFilePath = "\\Fenlanix\\HeadSetup Pro\\Config\\";
        public const string ConfigText = "Config";
        public const string DescriptionFolderPath = "\\Fenlanix\\HeadSetup Pro\\Description\\";
        /// <summary>
        /// Ends with an underscore and has no extension, so it is only a prefix and another name
        /// part must follow it.
        /// </summary>
        public const string DescriptionMessage = "Description_";
        public const string ExceptionPath = "\\Fenlanix\\HeadSetup Pro\\Exceptions\\";
        public const string ExceptionsFile = "Exceptions.dat";
        /// <summary>
        /// Uses the file-dialog Filter format: display text, a pipe, then the pattern, which here
        /// matches every file.
        /// </summary>
        public const string File_Extension = "All Files (*.*)|*.*";
        /// <summary>
        /// Appending this to a device name gives the matching headset key, e.g. FenlanixD10Device +
        /// "_Headset" equals FenlanixD10Headset.
        /// </summary>
        public const string HeadsetWithUnderScore = "_Headset";
        /// <summary>
        /// This lacks the leading underscore of HeadsetWithUnderScore, so appending it to a device
        /// name gives something like …_D_10Headset, which matches none of the headset values below.
        /// </summary>
        public const string HeadsetWithoutUnderScore = "Headset";
        public const string HeadSetupProLogFile = "HeadSetupPro.log";
        public const string HeadSetupProText = "HeadSetup Pro";
        public const string HeadSetup = "HeadSetup";
        public const string HeadSetupProGuidFile = "HEADSETUP™ PRO GUIDE.pdf";
        /// <summary>
        /// This is a single folder between backslashes rather than a full relative path, like
        /// LogosPath and the fonts folder, so it goes after a base folder and before a file name.
        /// </summary>
        public const string HelpText = "\\Help\\";
        public const string IconAbout = "About.ico";
        public const string IconClose = "Close.bmp";
        public const string IconHelp = "Help.bmp";
        public const string IconBusyLight = "Busylight.png";
        public const string IconLanguage = "Language.ico";
        public const string ImageSennCom_S = "SennCom_S.png";
        public const string ImageCloseButton = "close.JPG";
        public const string UpdatesImageFolderPath = "\\Fenlanix\\HeadSetup Pro\\Images\\UpdatesImages\\";
        public const string TwoPanelImageFolderPath = "\\Fenlanix\\HeadSetup Pro\\Images\\TwoPanelImages\\";
        public const string FourPanelImageFolderPath = "\\Fenlanix\\HeadSetup Pro\\Images\\FourPanelImages\\";
        public const string DetailsImageFolderPath = "\\Fenlanix\\HeadSetup Pro\\Images\\DetailsImages\\";
        public const string ImageNoHeadsetSelected = "NoHeadsetSelected.png";
        /// <summary>
        /// Includes the leading dot, so a bare image name plus this needs no separator:
        /// "NoHeadsetSelected" + ".png" gives "NoHeadsetSelected.png".
        /// </summary>
        public const string ImagePngExtension = ".png";
        public const string ImageTrayIcon = "TrayIcon.ico";
        public const string ImageHeadSetupPro = "HeadSetupPro.ico";
        public const string LogosPath = "\\Logos\\";
        public const string LogsPath = "\\Fenlanix\\HeadSetup Pro\\Logs\\";
        /// <summary>
        /// These are standard Windows Installer switches: /qn runs with no user interface,
        /// /norestart suppresses any reboot, and UPDATETOOL=1 sets that public installer property
        /// to 1.
        /// </summary>
        public const string MsiParameters = "/qn /norestart UPDATETOOL=1";
        public const string OpenSourceLicenceFile = "HeadSetupProOpenSourceLicence.txt";
        /// <summary>
        /// Device names form families: a base name, the base plus a variant suffix such as
        /// "_for_upgrading", and each of those plus HeadsetWithUnderScore for its headset value;
        /// for example, the SD base "…_SD" + "_for_upgrading" + "_Headset" gives exactly the SD
        /// upgrading headset value below.
        /// </summary>
        public const string FenlanixD10Device = "Fenlanix_D_10";
        public const string FenlanixD10ForLyncDevice = "Fenlanix_D_10_for_Lync";
        public const string FenlanixD10ForLyncHeadset = "Fenlanix_D_10_for_Lync_Headset";
        public const string FenlanixD10ForUpgradingDevice = "Fenlanix_D_10_for_upgrading";
        public const string FenlanixD10ForUpgradingHeadset = "Fenlanix_D_10_for_upgrading_Headset";
        public const string FenlanixD10Headset = "Fenlanix_D_10_Headset";
        public const string FenlanixDectDevice = "Fenlanix_DECT";
        public const string FenlanixDectDeviceForLync = "Fenlanix_DECT_for_Lync";
        public const string FenlanixDectDeviceForUpgradring = "Fenlanix_DECT_for_upgrading";
        public const string FenlanixDectForLyncHeadset = "Fenlanix_DECT_for_Lync_Headset";
        public const string FenlanixDectForUpgradingHeadset = "Fenlanix_DECT_for_upgrading_Headset";
        public const string FenlanixDectHeadset = "Fenlanix_DECT_Headset";
        public const string FenlanixSDDevice = "Fenlanix_SD";
        public const string FenlanixSDForLyncDevice = "Fenlanix_SD_for_Lync";
        public const string FenlanixSDForLyncHeadset = "Fenlanix_SD_for_Lync_Headset";
        public const string FenlanixSDForUpgradingDevice = "Fenlanix_SD_for_upgrading";
        public const string FenlanixSDForUpgradingHeadset = "Fenlanix_SD_for_upgrading_Headset";
        public const string FenlanixSDHeadset = "Fenlanix_SD_Headset";
        /// <summary>
        /// Unlike the families above, the SP names have no matching "_Headset" constant here.
        /// </summary>
        public const string FenlanixSP10Device = "Fenlanix_SP_10";
        public const string FenlanixSP10ForLyncDevice = "Fenlanix_SP_10_for_Lync";
        public const string FenlanixSP20Device = "Fenlanix_SP_20";
        public const string FenlanixSP20ForLyncDevice = "Fenlanix_SP_20_for_Lync";
        public const string FenlanixCEHSCI02Device = "Fenlanix_CEHS-CI_02";
        /// <summary>
        /// These values use spaces instead of underscores, so they do not follow the scheme above
        /// and cannot be built by appending HeadsetWithUnderScore.
        /// </summary>
        public const string FenlanixSDW30 = "SDW 30 HS";
        public const string FenlanixSDW60 = "SDW 60 HS";
        public const string FenlanixText = "Fenlanix";
        public const string SilentInstallation = "/S /v";
        public const string LanguagePreferenceForSilentInstallation = "/L";
        public const string TextFilePathExtension = ".txt";
        public const string TenantConfigurationFile = "TenantConfiguration.dat";
        public const string UserPreferenceConfig = "UserPreference.config";
        public const string fenlanixFontsPath = "\\FenlanixFonts\\";
        /// <summary>
        /// Unlike FenlanixDemiFile, these two carry leading and trailing backslashes, so they are
        /// combined differently.
        /// </summary>
        public const string FenlanixBoldFile = "\\sennbd__.TTF\\";
        /// <summary>
        /// The leading # follows WPF's location#family font reference syntax, in which the text
        /// after # is the family name within the font files at that location.
        /// </summary>
        public const string FenlanixBold = "#Fenlanix-Bold";
        public const string FenlanixBookFile = "\\sennbk__.TTF\\";
        public const string FenlanixBook = "#Fenlanix-Book";
        public const string FenlanixDemiFile = "senndm__.TTF";
        public const string FenlanixDemi = "#Fenlanix-Demi";
        public const string NewVersionImage = "NewVersionImage.png";
        public const string DeleteButtonImage = "Delete_ringtoneFileName.png";
        public const string DeletePairedDeviceImage = "delete_PairedDevice.png";
        public const string SidetoneMuteButtonImage = "sidetone_mute.png";
        public const string SidetoneUnmuteButtonImage = "sidetone_unmute.png";
        public const string UpdatedVersionImage = "UpdatedVersionImage.png";
        /// <summary>
        /// These are #RRGGBB hex strings, so a colour or brush converter must parse them before
        /// they can be used as colours; the lower-case digits in the dot colours below parse the
        /// same way.
        /// </summary>
        public const string NewVersionColor = "#62B8E8";
        public const string UpdatedVersionColor = "#36362D";
        public const string HomePageUpdateIconImage = "HomePageUpdateIcon.png";
        public const string DetailsPageUpdateIconImage = "DetailsPageUpdateIcon.png";
        public const string DotNormalFillColor = "#d4d6d7";
        public const string DotShadedFillColor = "#919191";
        #endregion

        #region Process

        /// <summary>
        /// These are executable names without the .exe extension, the form that process-name
        /// lookups take.
        /// </summary>
        public const string NotePad = "notepad";
        public const string AdobeReader = "acrord32";

        #endregion

        #region WindowType

        /// <summary>
        /// Window keys are plain strings; most values equal the constant's name, but any comparison
        /// sees the value.
        /// </summary>
        public const string AboutWindow = "AboutWindow";
        public const string ProgressBarWindow = "ProgressBarWindow";
        public const string AlertWindow = "AlertWindow";
        public const string PostponeUpdateWindow = "PostponeUpdateWindow";
        public const string BackgroundWindow = "BackgroundWindow";
        public const string RemoveDeviceWindow = "RemoveDeviceWindow";
        public const string ConfigurationStatusWindow = "ConfigurationStatusWindow";
        public const string ConnectDeviceWindow = "ConnectDeviceWindow";
        public const string ManagePairedDeviceWindow = "ManagePairedDeviceWindow";
        /// <summary>
        /// The value drops the "Window" suffix that the constant's name carries, so
        /// "CheckforUpdates" is what is compared; CheckforUpdatesFailedWindow works the same way.
        /// </summary>
        public const string CheckforUpdatesWindow = "CheckforUpdates";
        public const string CheckUpdateStatusWindow = "CheckUpdateStatusWindow";
        public const string ColorPickerWindow = "ColorPickerWindow";
        public const string CheckforUpdatesFailedWindow = "CheckforUpdatesFailed";
        public const string ExceptionMessage = "The operation was canceled by the user";
        #endregion

        #region Images
        public const string Checked = "Checkbox.png";
        public const string UnChecked = "UnCheckbox.png";
        public const string PresenceDevice = "Presence";
        public const string MBProDevice = "MB Pro";
        public const string ImageMaximizeNormal = "MaximizeNormal.png";
        public const string ImageMaximizeExpand = "MaximizeExpand.png";
        #endregion

        #region Opacity
        /// <summary>
        /// Opacity runs from 0 (clear) to 1 (opaque), so 0.6 shows the main window at 60% and 1.0
        /// restores it fully.
        /// </summary>
        public const double MainWindowGrayOpacity = 0.6;
        public const double MainWindowNormalOpacity = 1.0;
        #endregion

        #region AgentLaunch
        public const string AgentLaunchModeFile = "AgentLaunchMode.txt";
        /// <summary>
        /// Both values are lower case, and a default ordinal comparison is case-sensitive, so text
        /// such as "Silent" would match neither.
        /// </summary>
        public const string AgentLaunchSilentMode = "silent";
        public const string AgentLaunchNormalMode = "normal";
        #endregion

        #region HSU Update Status

        public const string UpdateStatusWindow = "UpdateStatusWindow";
        public const string ImageUpdateSuccessfull = "UptoDate.png";
        public const string ImageUpdateFailed = "failed.png";

        #endregion

        #region Update Mode Enum Type
        /// <summary>
        /// The case is mixed, so a case-sensitive match needs "Cloud" with a capital letter but
        /// "local" all in lower case.
        /// </summary>
        public const string CloudUpdateMode = "Cloud";
        public const string LocalUpdateMode = "local";
        #endregion

        #region DeviceUpdate Status
        public const string DeviceUpdateStatusWindow = "DeviceUpdateStatusWindow";
        public const string DeviceUpdateFailedWindow = "DeviceUpdateFailedWindow";
        #endregion

        public const string MBConnectDeviceWindow = "MBConnectDeviceWindow";
        public const string DeviceRecoveryMessageWindow = "DeviceRecoveryMessageWindow";
        public const string DeviceRecoveryWindow = "DeviceRecoveryWindow";
        public const string EndUserLicenseWindow = "EndUserLicenseWindow";
        public const string HSUNotificationWindow = "HSUNotificationWindow";
        public const string ReleaseNotesWindow = "ReleaseNotesWindow";
        /// <summary>
        /// MBProDevice "MB Pro" also begins with "MB", so a prefix test against this value matches
        /// both devices, while equality matches only this one.
        /// </summary>
        public const string MB660Device = "MB";

        #region Readmore hyperlink event
        public const string ReadMoreLinkMessage = "ReadMoreLink";
        #endregion

        #region Firmmware Update
        public const string SelectFirmware = "...";
        #endregion

        #region Installation file & TextBox key
        public const string LanguagePreferedinInstallationFile = "LanguagePreferenceDuringInstallation.txt";
        public const string LanguagePreferedTextinFile = "Language Prefered";
        public const string OverrideTextinFile = "Override";
        /// <summary>
        /// These are in title case, while YES further down is in upper case, so they are different
        /// strings under case-sensitive comparison.
        /// </summary>
        public const string Yes = "Yes";
        public const string No = "No";
        #endregion

        public const string LockModeImage = "lockmode.png";
        public const string UnlockModeImage = "unlockmode.png";
        public const string ToolTipImage = "ToolTip.PNG";

        #region new settings ui

        public const string DeviceSettingsFile = "DeviceSettings.txt";
        public const string DeviceInfoConfigFile = "DeviceInfoConfig.txt";
        public const string FenlanixUpgradeDeviceName = "Fenlanix_device_upgrade_mode";
        public const string DectDeviceType = "Wireless DECT";
        public const string ConnexantDeviceType = "Wired USB";
        public const string CapriconDeviceType = "Wireless BT";
        public const string SpeakerphoneDeviceType = "Speakerphone";
        public const string CapriconFamilyType = "Capricon";
        public const string SoftPhoneDeviceType = "Software Config";
        public const string DeviceInformationFolder = "DeviceInformation";
        public const string DeviceSettingsResourceFile = "DeviceSettingsResources.txt";
        /// <summary>
        /// This is a culture code in language-region form, unlike the English language names below,
        /// which are plain words.
        /// </summary>
        public const string DefaultLanguageCode = "en-US";
        public const string NotApplicable = "NA";
        public const string RemoveDeviceForConfiguration = "RemoveDevice";
        /// <summary>
        /// The successful constants share the text "Successful" and the failure constants share
        /// "Failure", so the status string by itself cannot tell a configuration result from a
        /// restore result.
        /// </summary>
        public const string ConfigurationSuccessful = "Successful";
        public const string ConfigurationFailure = "Failure";
        public const string ConfigurationRestoreSuccessful = "Successful";
        public const string ConfigurationRestoreFailure = "Failure";
        public const string PSTNFeatureName = "PSTN";
        public const string RingtoneFeatureName = "Ringtone";
        /// <summary>
        /// The Off and On values are this base plus "_OFF" or "_ON"; for example, "Boost_Charge" +
        /// "_ON" gives BoostChargeOn.
        /// </summary>
        public const string BoostCharge = "Boost_Charge";
        public const string BoostChargeOff = "Boost_Charge_OFF";
        public const string BoostChargeOn = "Boost_Charge_ON";
        public const string Danish = "Danish";
        public const string Dutch = "Dutch";
        public const string English = "English";
        public const string French = "French";
        public const string German = "German";
        public const string Italian = "Italian";
        public const string Japanese = "Japanese";
        public const string Korean = "Korean";
        public const string Portuguese = "Portuguese";
        public const string Russian = "Russian";
        public const string Spanish = "Spanish";
        public const string Turkish = "Turkish";
        public const string Chinese = "Chinese";
        public const string SwitchToOtherTab = "SwitchToOtherTab";
        public const string HomeTab = "HomeTab";
        public const string DetailsTab = "DetailsTab";
        public const string UpdatesTab = "UpdatesTab";
        public const string SettingsTab = "SettingsTab";
        public const string Hyphen = "-";

        public const string defaultHeadsetCheckImage = "checkmark.png";
        public const string defaultHeadsetUncheckImage = "uncheckmark.png";

        #endregion

        #region HSU-Softphone Connection

        /// <summary>
        /// Each marker ends with "@", and PairedUSBPaired is Paired + USBPaired. Because "Paired@"
        /// also occurs inside every other marker here, a Contains test for it matches all five, and
        /// only an equality test tells them apart.
        /// </summary>
        public const string Paired = "Paired@";
        public const string MasterHSPaired = "MasterHSPaired@";
        public const string USBPaired = "USBPaired@";
        public const string SlaveHS1Paired = "SlaveHS1Paired@";
        public const string PairedUSBPaired = "Paired@USBPaired@";
        #endregion

        /// <summary>
        /// ABLDeviceFamilyType is "Abl", while DeviceAdapterEnum.ABL.ToString() gives "ABL", so the
        /// two differ under case-sensitive comparison; in the same way, "MODI" here differs from
        /// the enum's "Modi".
        /// </summary>
        public const string ModiDeviceFamilyType = "MODI";
        public const string ABLDeviceFamilyType ="Abl";
        /// <summary>
        /// The value is ModiDeviceFamilyType + HeadsetWithUnderScore, that is, "MODI" + "_Headset".
        /// </summary>
        public const string ModiHeadsetDeviceFamilyType ="MODI_Headset";
        public const string DectDeviceFamilyType ="DWoffice";
        /// <summary>
        /// SoftPhoneDeviceFamilyType, SoftPhoneSupportedDevice and SoftphoneDeviceId all hold the
        /// same text, so any of them matches the same value.
        /// </summary>
        public const string SoftPhoneDeviceFamilyType ="HeadSetupPro";
        public const string SoftPhoneSupportedDevice ="HeadSetupPro";
        public const string DongleDevice = "BTD 800";
        public const string YES = "YES";

        #region  SoftPhone Status Image
        public const string HSIdle = "HSIdle.png";
        public const string HSInUse = "HSInUse.png";
        public const string HSMuted1 = "HSMuted1.png";
        public const string HSMuted2 = "HSMuted2.png";
        public const string HSNotConnected = "HSNotConnected.png";
        public const string NoLoggedSP = "NoLoggedSP.png";
        #endregion

        public const string SoftphoneDeviceId = "HeadSetupPro";
        public const string DefaultHeadsetFeatureName = "Default Headset";
        public const string DefaultSoftphoneFeatureName = "Default softphone";
        public const string SPNameMapFile = "MapSoftphoneNames.txt";
        /// <summary>
        /// The HSUP busy-light keys name one state each: the three manual colours, automatic, off
        /// and none.
        /// </summary>
        public const string Busy_Light_Enable_Modi = "Busy_Light_Enable_Modi";
        public const string Busy_Light_Modi = "Busy_Light_Modi";
        public const string Busy_Light_Integration_Level_Modi = "Busy_Light_Integration_Level_Modi";
        public const string Manual_Red_Busy_Light_HSUP = "Manual_Red_Busy_Light_HSUP";
        public const string Manual_Yellow_Busy_Light_HSUP = "Manual_Yellow_Busy_Light_HSUP";
        public const string Manual_Green_Busy_Light_HSUP = "Manual_Green_Busy_Light_HSUP";
        public const string Automatic_Busy_Light_HSUP = "Automatic_Busy_Light_HSUP";
        public const string Off_Busy_Light_HSUP = "Off_Busy_Light_HSUP";
        public const string None_Busy_Light_HSUP = "None_Busy_Light_HSUP";

        /// <summary>
        /// The constant names drop the "LED_" prefix that the values keep; for example,
        /// Manual_Red_ABL holds "LED_Manual_Red_ABL".
        /// </summary>
        public const string Manual_Red_ABL = "LED_Manual_Red_ABL";
        public const string Manual_Green_ABL = "LED_Manual_Green_ABL";
        public const string Manual_Yellow_ABL = "LED_Manual_Yellow_ABL";
        public const string Manual_Blue_ABL = "LED_Manual_Blue_ABL";
        public const string Manual_Purple_ABL = "LED_Manual_Purple_ABL";
        public const string Manual_Custom_ABL = "LED_Manual_Custom_ABL";
        public const string Off_ABL = "LED_Off_ABL";
        public const string SPI_ABL = "LED_Softphone_Integration_ABL";

        public const string EndUserLicenseFolderPath = "\\Fenlanix\\HeadSetup Pro\\EndUserLicense\\";
        /// <summary>
        /// Unlike the separate folder and file pairs above, this holds the folder and the file name
        /// together, so only a root goes before it.
        /// </summary>
        public const string CallControlLicenceFile = "\\Fenlanix\\HeadSetup Pro\\CC_dlls\\OpenSourceLicense.txt";
        public const string FileDialogTitle = "Open Update File";
        public const string CustomRingtoneFileDialogTitle = "Open Ringtone File";

        #region Device Name

        public const string NoRedialHistory = "NoRedialHistory_Message";
        /// <summary>
        /// These two values equal the names of the DeviceConfigFeatures members of the same name,
        /// so DeviceConfigFeatures.Clear_Paired_List_Capricon.ToString() gives this string.
        /// </summary>
        public const string Clear_Paired_List_Capricon = "Clear_Paired_List_Capricon";
        public const string Enable_Pairing_Mode_Capricon = "Enable_Pairing_Mode_Capricon";
        /// <summary>
        /// The word order here is reversed from DeviceConfigFeatures.Transfer_Call_HSUP and
        /// SP_FeatureName.Transfer_Call_HSUP, so this string equals neither enum name.
        /// </summary>
        public const string Call_Transfer_HSUP = "Call_Transfer_HSUP";
        public const string Version = "1.3.45";

        #endregion 
    }

    /// <summary>
    /// Values 0 to 3 are implicit; the others are explicit.
    /// </summary>
    public enum DeviceAdapterEnum
    {
        HSUP_SoftPhone,
        Dect,
        Capricon,
        Connexant,
        /// <summary>
        /// Casting the int 4 gives RIG; any int outside 0 to 7 still casts without error but
        /// matches no member, so Enum.IsDefined is needed to check it.
        /// </summary>
        RIG = 4,
        Modi = 5,
        Duplex_BT = 6,
        ABL = 7
    }

    /// <summary>
    /// The members are numbered 0 to 3 in order, so inserting a member shifts the numbers of those
    /// after it.
    /// </summary>
    public enum SoftphoneTabGroups
    {
        Headset_HSUP,
        Softphone_HSUP,
        Softphone_Integration_HSUP,
        General_HSUP
    }

    /// <summary>
    /// Each name ends with an adapter name from DeviceAdapterEnum (Modi, ABL, Duplex_BT); the
    /// implicit numbers run from 0 to 8 in order.
    /// </summary>
    public enum SelectedFeatureName
    {
        Sidetone_Modi,
        Custom_Ringtone_ABL,
        Bluetooth_Name_Duplex_BT,
        Factory_Reset_Duplex_BT,
        Configure_PdlMode_Duplex_BT,
        Device_PdlMode_Duplex_BT,
        Voice_Prompt_Language_Duplex_BT,
        Pairing_List_Handling_Duplex_BT,
        Boom_Arm_Placement_Modi
    }

    /// <summary>
    /// Each name is a feature followed by its state; for example,
    /// Enable_Pairing_Mode_Enabled_Capricon is 0 and pairs with
    /// DeviceConfigFeatures.Enable_Pairing_Mode_Capricon. Because the numbers are explicit,
    /// reordering the lines does not change them.
    /// </summary>
    public enum SelectedFeatureValue
    {
        Enable_Pairing_Mode_Enabled_Capricon = 0,
        Enable_Pairing_Mode_Disabled_Capricon = 1,
        Clear_Paired_List_Enabled_Capricon = 2,
        Clear_Paired_List_Disabled_Capricon = 3,
        Factory_Reset_Enabled_Duplex_BT = 4,
        Configure_PdlMode_Disabled_Duplex_BT = 5,
        Clear_Pairing_MMI_Enabled_Duplex_BT = 6,
        PdlMode_Personal_Duplex_BT = 7
    }

    public enum DeviceSettingControlType
    {
        Button,
        DropDown,
        CheckBox,
        Upload
    }

    /// <summary>
    /// The single member is DeviceConfigFeatures.Enable_Pairing_Mode_Capricon with "_btnText"
    /// appended to its name.
    /// </summary>
    public enum DeviceConfigFeatures_BtnTextKey
    {
        Enable_Pairing_Mode_Capricon_btnText
    }

    /// <summary>
    /// The members take the numbers 0 to 4 in order; Transfer_Call_HSUP is 2 here but 9 in
    /// SP_FeatureName, so convert between the two by name, not by number.
    /// </summary>
    public enum DeviceConfigFeatures
    {
        Enable_Pairing_Mode_Capricon,
        Clear_Paired_List_Capricon,
        Transfer_Call_HSUP,
        Clear_Pairing_MMI_Duplex_BT,
        Clear_Paired_List_Duplex_BT
    }
}
