/*
 * Models one feature row of the device settings view: its names, order, values, chosen item, and
 * many visibility, enablement and layout values that a bound view reads. Most displayed properties
 * raise a change notice when set, while several plain ones only store the value. Button commands
 * are created lazily as RelayCommands whose handlers adjust this row's state and then call into
 * SettingsViewModel for the device work. The paired-device list is built once from
 * PairedDeviceData and LockStatus, headed by a placeholder item, and wrapped in an observable
 * collection. Setting SelectedFeatureItem or RingtoneFileName also calls back into
 * SettingsViewModel.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using HeadSetupProUI.Common;
using HeadSetupProUI.Constants;
using HeadSetupProUI.ViewModel;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Reflection;
using HeadSetupProUI.Properties;

namespace HeadSetupProUI.Model
{
    /// <summary>
    /// Each notifying setter passes its own property name as a string literal, so renaming a
    /// property means changing that string too. None of the setters compares old and new values, so
    /// every assignment raises the notice.
    /// </summary>
    public class DeviceSetting : ViewModelBase
    {
        private string featureGroupName;
        private int featureGroupOrder;
        private string featureName;
        private string featureNameLocalized;
        private string buttonText;
        private string buttonTooltipText;
        private int featureOrder;
        private List<string> featureValues;
        private string selectedFeatureItem;
        private string featureDescription;
        private bool isLocked;
        /// <summary>
        /// These start Collapsed, so each control stays hidden until the code that fills the row
        /// switches it on.
        /// </summary>
        private Visibility isToolTipEnabled = Visibility.Collapsed;
        private Visibility checkBoxVisible = Visibility.Collapsed;
        private Visibility buttonVisible = Visibility.Collapsed;
        private Visibility uploadButtonVisible = Visibility.Collapsed;
        private Visibility uploadTextBoxVisible = Visibility.Collapsed;
        private Visibility deleteButtonVisible = Visibility.Collapsed;
        private Visibility customColorButtonVisible = Visibility.Collapsed;
        private Visibility isIntegerUpDownVisible = Visibility.Collapsed;
        private Visibility uploadProgressBarVisible = Visibility.Collapsed;
        private Visibility uploadProgressBarStatusVisible = Visibility.Collapsed;
        private Visibility ringtoneUploadStatusChanged = Visibility.Collapsed;
        private Visibility isPairedDevicesListVisible = Visibility.Collapsed;
        /// <summary>
        /// Both start enabled. CustomColorButton_Click checks isCustomColorBtnEnabled before doing
        /// anything, and the sidetone path of DeleteButton_Click turns isDeleteButtonEnabled off.
        /// </summary>
        private bool isCustomColorBtnEnabled = true;
        private bool isDeleteButtonEnabled = true;
        private string toolTipMargin = "1";
        /// <summary>
        /// 170 is the normal width. It drops to 140 once a ringtone file is picked and the upload
        /// and delete buttons show, and returns to 170 on cancel or delete.
        /// </summary>
        private int customRingtoneFileNameTextBoxWidth = 170;
        /// <summary>
        /// 170 normally, and 155 while a manual custom color item is chosen and its color button is
        /// shown.
        /// </summary>
        private int comboBoxWidth = 170;
        private string buttonMargin = "8,3";
        private ConfigurationPreference preference;
        private bool isFeatureDisabled;
        private Dictionary<string, string> featureKeyValues;
        private List<string> supportedDevices;
        /// <summary>
        /// These four have no initializer, so they start as Visibility.Visible, the enum's zero
        /// value, unlike the Collapsed fields above.
        /// </summary>
        private Visibility dropDownVisible;
        private Visibility isModeVisible;
        private Visibility featureNameLocalizedVisible;
        private Visibility featureDescriptionVisible;
        private bool isFeatureChecked;
        private string isRebootRequired;
        private string isWarningRequired;
        private string ringtoneFileName;
        private string ringtoneFileNameSelected;
        private string controlType;
        /// <summary>
        /// Folder of the running assembly. It is joined with CodeConstants.LogosPath and an image
        /// name to build the lock, unlock and delete image URIs.
        /// </summary>
        private string localFolderPath = System.IO.Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();
        private Visibility featureNameToolTipEnabled = Visibility.Collapsed;
        private Visibility buttonToolTipEnabled = Visibility.Collapsed;
        private ICommand settingButtonCommand;
        private ICommand uploadKeyCmd;
        private ICommand deleteKeyCmd;
        private ICommand customRingtoneBrowseFileCmd;
        private ICommand customColorButtonKeyCmd;
        private bool isButtonEnabled;
        private bool isUploadButtonEnabled;
        private bool isProgressBarIndeterminate;
        private string modeMargin;
        private string colorCode;
        private string customRingtoneFilePath;
        private string uploadProgressBarStatus;
        private string deleteBtnTooltipMsg;
        private int ringtoneUploadProgress;
        private int integerUpDownValue;
        private int integerUpDownSelectedValue;
        private SolidColorBrush customColorButtonBackground;
        private System.Windows.Media.Imaging.BitmapImage buttonImage;
        private bool customRingtoneTextboxIsReadOnly;
        private CursorType customRingtoneTextboxCursorType;

        /// <summary>
        /// pairingList and pairedDevices are filled on first read and then kept; see PairingList
        /// and PairedDevices.
        /// </summary>
        private List<PairedDevices> pairingList;
        private System.Collections.ObjectModel.ObservableCollection<PairedDevices> pairedDevices;
        private PairedDevices pairingListSelectedItem;
        private List<PairedDeviceData> pairedDeviceData;
        private bool lockStatus;
        private bool isCallBackRecieved;
        private bool isSidetoneToggled;


        /// <summary>
        /// Placeholder first entry of the paired-device list, created on first read with the
        /// PairedDeviceCmbHeader_Capricon text and DeviceIndex -1, while real entries carry their
        /// device's Data value. The same instance is reused by every GetPairingList call. Setting
        /// this property only raises a change notice.
        /// </summary>
        public PairedDevices PairingListSelectedItem
        {
            get
            {
                pairingListSelectedItem = pairingListSelectedItem ??
                    new PairedDevices(this)
                    {
                        DeviceName = Properties.Resources.PairedDeviceCmbHeader_Capricon,
                        IsSelected = true,
                        IsSeparatorVisible = Visibility.Collapsed,
                        DeviceIndex = -1
                    };
                return pairingListSelectedItem;
            }
            set
            {
                OnPropertyChanged("PairingListSelectedItem");
            }
        }

        /// <summary>
        /// Each read copies SettingsViewModel.LockStatus into the field, so a value assigned here
        /// is returned only until the next read.
        /// </summary>
        public bool LockStatus
        {
            get
            {
                lockStatus = SettingsViewModel.LockStatus;
                return lockStatus;
            }
            set
            {
                lockStatus = value;
                OnPropertyChanged("LockStatus");
            }
        }

        /// <summary>
        /// Built from PairedDeviceData and LockStatus on first read, unless the PairedDeviceData
        /// setter has already built it. After that the cached list is returned until it is replaced
        /// through this setter.
        /// </summary>
        public List<PairedDevices> PairingList
        {
            get
            {
                pairingList = pairingList ?? GetPairingList(PairedDeviceData, LockStatus);
                return pairingList;
            }
            set
            {
                pairingList = value;
                OnPropertyChanged("PairingList");
            }
        }

        public List<PairedDeviceData> PairedDeviceData
        {
            get { return pairedDeviceData; }
            set
            {
                pairedDeviceData = value;
                // The list is built only when none exists yet. A second assignment replaces the
                // data but leaves PairingList and PairedDevices as they were, and no change notice
                // is raised here.
                pairingList = pairingList ?? GetPairingList(pairedDeviceData, LockStatus);
            }
        }

        /// <summary>
        /// Copies PairingList into an observable collection on first read. Later changes to
        /// PairingList don't reach this collection unless this property is set as well.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<PairedDevices> PairedDevices
        {
            get
            {
                pairedDevices = pairedDevices ?? new System.Collections.ObjectModel.ObservableCollection<PairedDevices>(PairingList);
                return pairedDevices;
            }
            set
            {
                pairedDevices = value;
                OnPropertyChanged("PairedDevices");
            }
        }

        /// <summary>
        /// Each command is created once on first read and then reused; its can-execute check always
        /// returns true.
        /// </summary>
        public ICommand SettingButtonCommand
        {
            get
            {
                settingButtonCommand = settingButtonCommand ?? new RelayCommand(DeviceFeatureCommand_Click, CanDeviceFeatureCommandExecute);
                return settingButtonCommand;
            }
        }

        public ICommand CustomRingtoneBrowseFileCmd
        {
            get
            {
                customRingtoneBrowseFileCmd = customRingtoneBrowseFileCmd ??
                                              new RelayCommand(CustomRingtoneTextBox_Click, CanCustomRingtoneBrowseFileCommandExecute);
                return customRingtoneBrowseFileCmd;
            }
        }

        public ICommand UploadKeyCmd
        {
            get
            {
                uploadKeyCmd = uploadKeyCmd ?? new RelayCommand(UploadButton_Click, CanUploadExecute);
                return uploadKeyCmd;
            }
        }

        public ICommand DeleteKeyCmd
        {
            get
            {
                deleteKeyCmd = deleteKeyCmd ?? new RelayCommand(DeleteButton_Click, CanDeleteExecute);
                return deleteKeyCmd;
            }
        }

        public ICommand CustomColorButtonKeyCmd
        {
            get
            {
                customColorButtonKeyCmd = customColorButtonKeyCmd ?? new RelayCommand(CustomColorButton_Click, CanCustomColorButtonExecute);
                return customColorButtonKeyCmd;
            }
        }

        /// <summary>
        /// Set to the delete image when a ringtone file is picked in CustomRingtoneTextBox_Click.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage ButtonImage
        {
            get
            {
                return buttonImage;
            }
            set
            {
                buttonImage = value;
                OnPropertyChanged("ButtonImage");
            }
        }

        public bool CustomRingtoneTextboxIsReadOnly
        {
            get
            {
                return customRingtoneTextboxIsReadOnly;
            }
            set
            {
                customRingtoneTextboxIsReadOnly = value;
                OnPropertyChanged("CustomRingtoneTextboxIsReadOnly");
            }
        }

        public CursorType CustomRingtoneTextboxCursorType
        {
            get
            {
                return customRingtoneTextboxCursorType;
            }
            set
            {
                customRingtoneTextboxCursorType = value;
                OnPropertyChanged("CustomRingtoneTextboxCursorType");
            }
        }

        public int RingtoneUploadProgress
        {
            get { return ringtoneUploadProgress; }
            set
            {
                ringtoneUploadProgress = value;
                OnPropertyChanged("RingtoneUploadProgress");
            }
        }

        public int IntegerUpDownSelectedValue
        {
            get { return integerUpDownSelectedValue; }
            set { integerUpDownSelectedValue = value; }
        }

        public int IntegerUpDownValue
        {
            get { return integerUpDownValue; }
            set
            {
                integerUpDownValue = value;
                OnPropertyChanged("IntegerUpDownValue");
            }
        }

        /// <summary>
        /// Set from the R,G,B part of a manual custom color item when SelectedFeatureItem is
        /// assigned.
        /// </summary>
        public SolidColorBrush CustomColorButtonBackground
        {
            get
            {
                return customColorButtonBackground;
            }
            set
            {
                customColorButtonBackground = value;
                OnPropertyChanged("CustomColorButtonBackground");
            }
        }

        public int ComboBoxWidth
        {
            get { return comboBoxWidth; }
            set
            {
                comboBoxWidth = value;
                OnPropertyChanged("ComboBoxWidth");
            }
        }

        public string ToolTipMargin
        {
            get { return toolTipMargin; }
            set
            {
                toolTipMargin = value;
                OnPropertyChanged("ToolTipMargin");
            }
        }

        public string DeleteBtnTooltipMsg
        {
            get { return deleteBtnTooltipMsg; }
            set
            {
                deleteBtnTooltipMsg = value;
                OnPropertyChanged("DeleteBtnTooltipMsg");
            }
        }

        /// <summary>
        /// Every assignment runs SettingsViewModel.CheckRingtoneFileNameForSettings after the
        /// notice, so that check sees the new name. This includes the resets to
        /// Resources.SelectRingtone in the cancel and delete paths.
        /// </summary>
        public string RingtoneFileName
        {
            get { return ringtoneFileName; }
            set
            {
                ringtoneFileName = value;
                OnPropertyChanged("RingtoneFileName");

                SettingsViewModel.CheckRingtoneFileNameForSettings(this);
            }
        }

        /// <summary>
        /// RingtoneFileNameSelected, ColorCode and CustomRingtoneFilePath only store their value
        /// and raise no notice.
        /// </summary>
        public string RingtoneFileNameSelected
        {
            get { return ringtoneFileNameSelected; }
            set { ringtoneFileNameSelected = value; }
        }

        public string ColorCode
        {
            get { return colorCode; }
            set { colorCode = value; }
        }

        public int CustomRingtoneFileNameTextBoxWidth
        {
            get { return customRingtoneFileNameTextBoxWidth; }
            set
            {
                customRingtoneFileNameTextBoxWidth = value;
                OnPropertyChanged("CustomRingtoneFileNameTextBoxWidth");
            }
        }

        /// <summary>
        /// Full path of the picked ringtone file, while RingtoneFileName holds only the file's
        /// name. The ringtone delete path clears it to empty.
        /// </summary>
        public string CustomRingtoneFilePath
        {
            get { return customRingtoneFilePath; }
            set { customRingtoneFilePath = value; }
        }

        public string ModeMargin
        {
            get { return modeMargin; }
            set
            {
                modeMargin = value;
                OnPropertyChanged("ModeMargin");
            }
        }

        /// <summary>
        /// IsRebootRequired and IsWarningRequired are held as strings and raise no notice.
        /// </summary>
        public string IsRebootRequired
        {
            get { return isRebootRequired; }
            set { isRebootRequired = value; }
        }

        public string IsWarningRequired
        {
            get { return isWarningRequired; }
            set { isWarningRequired = value; }
        }

        /// <summary>
        /// The identity and order properties from here on store plain values with no change notice,
        /// so a bound view isn't told if they change after binding.
        /// </summary>
        public string FeatureGroupName
        {
            get { return featureGroupName; }
            set { featureGroupName = value; }
        }

        public string ControlType
        {
            get { return controlType; }
            set { controlType = value; }
        }

        public int FeatureGroupOrder
        {
            get { return featureGroupOrder; }
            set { featureGroupOrder = value; }
        }

        /// <summary>
        /// Compared with SelectedFeatureName names to decide what the browse and delete clicks do.
        /// Custom_Ringtone_ABL and Sidetone_Modi are the names checked there.
        /// </summary>
        public string FeatureName
        {
            get { return featureName; }
            set { featureName = value; }
        }

        public string FeatureNameLocalized
        {
            get { return featureNameLocalized; }
            set
            {
                featureNameLocalized = value;
                OnPropertyChanged("FeatureNameLocalized");
            }
        }

        public string ButtonText
        {
            get
            {
                return buttonText;
            }
            set
            {
                buttonText = value;
                OnPropertyChanged("ButtonText");
            }
        }

        public string ButtonTooltipText
        {
            get
            {
                return buttonTooltipText;
            }
            set
            {
                buttonTooltipText = value;
                OnPropertyChanged("ButtonTooltipText");
            }
        }

        public string UploadProgressBarStatus
        {
            get { return uploadProgressBarStatus; }
            set
            {
                uploadProgressBarStatus = value;
                OnPropertyChanged("UploadProgressBarStatus");
            }
        }
        public int FeatureOrder
        {
            get { return featureOrder; }
            set { featureOrder = value; }
        }

        public List<string> FeatureValues
        {
            get { return featureValues; }
            set
            {
                featureValues = value;
                OnPropertyChanged("FeatureValues");
            }
        }

        /// <summary>
        /// Passed to SettingsViewModel.UpdateSaveRestoreButton each time SelectedFeatureItem is
        /// set.
        /// </summary>
        public bool IsCallBackRecieved
        {
            get { return isCallBackRecieved; }
            set
            {
                isCallBackRecieved = value;
                OnPropertyChanged("IsCallBackRecieved");
            }
        }

        /// <summary>
        /// Set to true by the sidetone delete path before ExecuteDeviceFeaturesCommand runs; raises
        /// no notice.
        /// </summary>
        public bool IsSidetoneToggled
        {
            get { return isSidetoneToggled; }
            set
            {
                isSidetoneToggled = value;
            }
        }

        public bool IsDeleteButtonEnabled
        {
            get { return isDeleteButtonEnabled; }
            set
            {
                isDeleteButtonEnabled = value;
                OnPropertyChanged("IsDeleteButtonEnabled");
            }
        }

        public bool IsProgressBarIndeterminate
        {
            get { return isProgressBarIndeterminate; }
            set
            {
                isProgressBarIndeterminate = value;
                OnPropertyChanged("IsProgressBarIndeterminate");
            }
        }
        public bool IsCustomColorBtnEnabled
        {
            get { return isCustomColorBtnEnabled; }
            set
            {
                isCustomColorBtnEnabled = value;
                OnPropertyChanged("IsCustomColorBtnEnabled");
            }
        }
        /// <summary>
        /// The setter stores and announces the value first. For a non-empty item it then reports
        /// the item to SettingsViewModel.CheckToAddSoftphoneIntegration and shows or hides the
        /// custom color button. Any exception is logged and swallowed, and it also skips the
        /// UpdateSaveRestoreButton call at the end.
        /// </summary>
        public string SelectedFeatureItem
        {
            get { return selectedFeatureItem; }
            set
            {
                try
                {
                    selectedFeatureItem = value;
                    OnPropertyChanged("SelectedFeatureItem");

                    // Null or empty skips the softphone check and the color handling but still
                    // reaches UpdateSaveRestoreButton.
                    if (!string.IsNullOrEmpty(SelectedFeatureItem))
                    {
                        SettingsViewModel.CheckToAddSoftphoneIntegration(SelectedFeatureItem);

                        // Items with this marker carry an R,G,B triple after their last
                        // underscore.
                        if (SelectedFeatureItem.Contains("_Manual_Custom_ABL_"))
                        {
                            CustomColorButtonVisible = Visibility.Visible;
                            ComboBoxWidth = 155;
                            // Example: "A_Manual_Custom_ABL_255,128,0" gives "255,128,0", whose
                            // parts 255, 128 and 0 then become a brush of that color.
                            var colours = SelectedFeatureItem.Split('_').Last();
                            var customColor = colours.Split(',');
                            // Convert.ToByte throws for a part above 255 or one that isn't a
                            // number, and indexing throws when there are fewer than three parts.
                            // The catch logs the error and leaves the button visible, the width at
                            // 155 and the background unchanged.
                            CustomColorButtonBackground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(Convert.ToByte(customColor[0]),
                                Convert.ToByte(customColor[1]), Convert.ToByte(customColor[2])));
                        }
                        else
                        {
                            // Any other non-empty item hides the color button and restores the 170
                            // width.
                            CustomColorButtonVisible = Visibility.Collapsed;
                            ComboBoxWidth = 170;
                        }
                    }

                    SettingsViewModel.UpdateSaveRestoreButton(IsCallBackRecieved);
                }
                catch (Exception ex)
                {
                    CommonService.LogError(ex.Message + ex.StackTrace);
                }
            }
        }

        public string FeatureDescription
        {
            get { return featureDescription; }
            set { featureDescription = value; }
        }

        public bool IsLocked
        {
            get { return isLocked; }
            set { isLocked = value; }
        }

        public Visibility IsPairedDevicesListVisible
        {
            get { return isPairedDevicesListVisible; }
            set
            {
                isPairedDevicesListVisible = value;
                OnPropertyChanged("IsPairedDevicesListVisible");
            }
        }

        public Visibility IsToolTipEnabled
        {
            get { return isToolTipEnabled; }
            set { isToolTipEnabled = value; }
        }

        public Visibility FeatureNameToolTipEnabled
        {
            get { return featureNameToolTipEnabled; }
            set { featureNameToolTipEnabled = value; }
        }

        public Visibility ButtonToolTipEnabled
        {
            get { return buttonToolTipEnabled; }
            set { buttonToolTipEnabled = value; }
        }

        public Visibility ButtonVisible
        {
            get
            {
                return buttonVisible;
            }
            set
            {
                buttonVisible = value;
                OnPropertyChanged("ButtonVisible");
            }
        }


        public Visibility CustomColorButtonVisible
        {
            get
            {
                return customColorButtonVisible;
            }
            set
            {
                customColorButtonVisible = value;
                OnPropertyChanged("CustomColorButtonVisible");
            }
        }

        public Visibility UploadProgressBarVisible
        {
            get
            {
                return uploadProgressBarVisible;
            }
            set
            {
                uploadProgressBarVisible = value;
                OnPropertyChanged("UploadProgressBarVisible");
            }
        }

        public Visibility IsIntegerUpDownVisible
        {
            get
            {
                return isIntegerUpDownVisible;
            }
            set
            {
                isIntegerUpDownVisible = value;
                OnPropertyChanged("IsIntegerUpDownVisible");
            }
        }

        public Visibility UploadProgressBarStatusVisible
        {
            get
            {
                return uploadProgressBarStatusVisible;
            }
            set
            {
                uploadProgressBarStatusVisible = value;
                OnPropertyChanged("UploadProgressBarStatusVisible");
            }
        }

        public Visibility RingtoneUploadStatusChanged
        {
            get
            {
                return ringtoneUploadStatusChanged;
            }
            set
            {
                ringtoneUploadStatusChanged = value;
                OnPropertyChanged("RingtoneUploadStatusChanged");
            }
        }

        public Visibility UploadButtonVisible
        {
            get
            {
                return uploadButtonVisible;
            }
            set
            {
                uploadButtonVisible = value;
                OnPropertyChanged("UploadButtonVisible");
            }
        }

        public Visibility UploadTextBoxVisible
        {
            get
            {
                return uploadTextBoxVisible;
            }
            set
            {
                uploadTextBoxVisible = value;
                OnPropertyChanged("UploadTextBoxVisible");
            }
        }

        public Visibility DeleteButtonVisible
        {
            get
            {
                return deleteButtonVisible;
            }
            set
            {
                deleteButtonVisible = value;
                OnPropertyChanged("DeleteButtonVisible");
            }
        }

        public Visibility FeatureNameLocalizedVisible
        {
            get
            {
                return featureNameLocalizedVisible;
            }
            set
            {
                featureNameLocalizedVisible = value;
                OnPropertyChanged("FeatureNameLocalizedVisible");
            }
        }

        public Visibility FeatureDescriptionVisible
        {
            get
            {
                return featureDescriptionVisible;
            }
            set
            {
                featureDescriptionVisible = value;
                OnPropertyChanged("FeatureDescriptionVisible");
            }
        }

        public Visibility IsModeVisible
        {
            get
            {
                return isModeVisible;
            }
            set
            {
                isModeVisible = value;
                OnPropertyChanged("IsModeVisible");
            }
        }

        public ConfigurationPreference Preference
        {
            get { return preference; }
            set { preference = value; }
        }

        public bool IsFeatureDisabled
        {
            get { return isFeatureDisabled; }
            set
            {
                isFeatureDisabled = value;
                OnPropertyChanged("IsFeatureDisabled");
            }
        }

        public bool IsButtonEnabled
        {
            get { return isButtonEnabled; }
            set
            {
                isButtonEnabled = value;
                OnPropertyChanged("IsButtonEnabled");
            }
        }

        public bool IsUploadButtonEnabled
        {
            get
            {
                return isUploadButtonEnabled;
            }
            set
            {
                isUploadButtonEnabled = value;
                OnPropertyChanged("IsUploadButtonEnabled");
            }
        }

        public Dictionary<string, string> FeatureKeyValues
        {
            get { return featureKeyValues; }
            set
            {
                featureKeyValues = value;
                OnPropertyChanged("FeatureKeyValues");
            }
        }

        public List<string> SupportedDevices
        {
            get { return supportedDevices; }
            set { supportedDevices = value; }
        }

        public Visibility DropDownVisible
        {
            get
            {
                return dropDownVisible;
            }
            set
            {
                dropDownVisible = value;
                OnPropertyChanged("DropDownVisible");
            }
        }

        public Visibility CheckBoxVisible
        {
            get
            {
                return checkBoxVisible;
            }
            set
            {
                checkBoxVisible = value;
                OnPropertyChanged("CheckBoxVisible");
            }
        }

        public bool IsFeatureChecked
        {
            get { return isFeatureChecked; }
            set
            {
                isFeatureChecked = value;
                OnPropertyChanged("IsFeatureChecked");
            }
        }

        public string ButtonMargin
        {
            get { return buttonMargin; }
            set
            {
                buttonMargin = value;
                OnPropertyChanged("ButtonMargin");
            }
        }

        /// <summary>
        /// Turns each PairedDeviceData into a PairedDevices item and puts the placeholder from
        /// PairingListSelectedItem first. A null input gives a list holding only the placeholder.
        /// The visible flag both shows the lock indicator and allows the lock image.
        /// </summary>
        public List<PairedDevices> GetPairingList(List<PairedDeviceData> pairedDevices, bool visible)
        {
            var pairingList = new List<PairedDevices>();

            if (pairedDevices != null)
                pairingList = (from x in pairedDevices
                               select new PairedDevices(this)
                               {
                                   // DeviceName is passed through CommonService.ConvertHexToString
                                   // with UTF-8 before display.
                                   DeviceName =  CommonService.ConvertHexToString(x.DeviceName, Encoding.UTF8),
                                   LockedStatus = x.LockedStatus == "1" && visible != false ? new System.Windows.Media.Imaging.BitmapImage(new Uri(localFolderPath + CodeConstants.LogosPath + CodeConstants.LockModeImage))
                                   : new System.Windows.Media.Imaging.BitmapImage(new Uri(localFolderPath + CodeConstants.LogosPath + CodeConstants.UnlockModeImage)),
                                   IsLockedStatusVisible = visible ? Visibility.Visible : Visibility.Collapsed,
                                   DeviceIndex = x.Data
                               }).ToList();

            // Either branch leaves the placeholder at index 0; with no devices it is the only
            // item.
            if (pairingList.Count > 0)
                pairingList.Insert(0, PairingListSelectedItem);
            else
                pairingList.Add(PairingListSelectedItem);

            return pairingList;
        }

        /// <summary>
        /// Hands the whole row to SettingsViewModel.ExecuteDeviceFeaturesCommand with an empty
        /// string. Failures are logged, not rethrown.
        /// </summary>
        private void DeviceFeatureCommand_Click(object obj)
        {
            try
            {
                SettingsViewModel.ExecuteDeviceFeaturesCommand(this, string.Empty);
            }
            catch (Exception ex)
            {
                CommonService.LogError("DeviceFeatureCommand_Click: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Acts only for the Custom_Ringtone_ABL row. OK shows the picked file with upload and
        /// delete buttons, Cancel returns to the prompt text, and other dialog results change
        /// nothing.
        /// </summary>
        private void CustomRingtoneTextBox_Click(object obj)
        {
            try
            {
                if (FeatureName == SelectedFeatureName.Custom_Ringtone_ABL.ToString())
                {
                    System.Windows.Forms.OpenFileDialog openFileDlg = new System.Windows.Forms.OpenFileDialog();
                    openFileDlg.Filter = CodeConstants.File_Extension;
                    openFileDlg.Title = CodeConstants.CustomRingtoneFileDialogTitle;
                    // ShowDialog blocks until the dialog is closed.
                    System.Windows.Forms.DialogResult result = openFileDlg.ShowDialog();
                    switch (result)
                    {
                        case System.Windows.Forms.DialogResult.OK:
                            // RingtoneFileName gets only the file's name. Setting it runs the
                            // settings check before CustomRingtoneFilePath below holds the new
                            // full path.
                            RingtoneFileName = openFileDlg.SafeFileName;
                            DeleteButtonVisible = Visibility.Visible;
                            CustomRingtoneFilePath = openFileDlg.FileName;
                            UploadButtonVisible = Visibility.Visible;
                            ButtonImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(localFolderPath + CodeConstants.LogosPath + CodeConstants.DeleteButtonImage));
                            DeleteBtnTooltipMsg = Resources.DeleteRingtoneBtnToolTip;
                            IsUploadButtonEnabled = true;
                            // Narrower box while the upload and delete buttons are shown.
                            CustomRingtoneFileNameTextBoxWidth = 140;
                            break;
                        case System.Windows.Forms.DialogResult.Cancel:
                            // Cancel restores the prompt text, hides both buttons and restores the
                            // 170 width.
                            RingtoneFileName = Resources.SelectRingtone;
                            DeleteButtonVisible = Visibility.Collapsed;
                            UploadButtonVisible = Visibility.Collapsed;
                            FeatureNameLocalizedVisible = Visibility.Visible;
                            IsUploadButtonEnabled = false;
                            CustomRingtoneFileNameTextBoxWidth = 170;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("CustomRingtoneTextBox_Click: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Disables upload and hides the delete button and file box, then hands the command
        /// parameter to SettingsViewModel.ExecuteUploadButton_Click. If that call throws, the row
        /// keeps this state and the error is only logged.
        /// </summary>
        private void UploadButton_Click(object obj)
        {
            try
            {
                IsUploadButtonEnabled = false;
                DeleteButtonVisible = Visibility.Collapsed;
                UploadTextBoxVisible = Visibility.Collapsed;
                SettingsViewModel.ExecuteUploadButton_Click(obj);
            }
            catch (Exception ex)
            {
                CommonService.LogError("UploadButton_Click: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Serves two rows. For Sidetone_Modi it sets the toggle flag, disables the delete button
        /// and reruns the feature command. For Custom_Ringtone_ABL it clears the chosen file and
        /// returns to the prompt. Any other FeatureName does nothing.
        /// </summary>
        private void DeleteButton_Click(object obj)
        {
            try
            {
                if (FeatureName == SelectedFeatureName.Sidetone_Modi.ToString())
                {
                    // Set first so the flag is already on the row when it is passed to
                    // ExecuteDeviceFeaturesCommand.
                    IsSidetoneToggled = true;
                    IsDeleteButtonEnabled = false;
                    SettingsViewModel.ExecuteDeviceFeaturesCommand(this, string.Empty);
                }
                else if (FeatureName == SelectedFeatureName.Custom_Ringtone_ABL.ToString())
                {
                    // Setting the prompt text runs CheckRingtoneFileNameForSettings before the
                    // path is cleared two lines below.
                    RingtoneFileName = Resources.SelectRingtone;
                    DeleteButtonVisible = Visibility.Collapsed;
                    CustomRingtoneFilePath = string.Empty;
                    IsUploadButtonEnabled = false;
                    UploadButtonVisible = Visibility.Collapsed;
                    FeatureNameLocalizedVisible = Visibility.Visible;
                    CustomRingtoneFileNameTextBoxWidth = 170;
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("DeleteButton_Click: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// The command itself is always executable, so the IsCustomColorBtnEnabled check here is
        /// the gate inside it. When enabled, true is passed as the last argument to
        /// GetCustomColorForSelectedFeature.
        /// </summary>
        private void CustomColorButton_Click(object obj)
        {
            try
            {
                if (IsCustomColorBtnEnabled)
                {
                    SettingsViewModel.GetCustomColorForSelectedFeature(SelectedFeatureItem, FeatureGroupName, FeatureName, true);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("CustomColorButton_Click: " + ex.Message + ex.StackTrace);
            }
        }
          
        #region Command Execution

        /// <summary>
        /// Every can-execute check returns true, so none of these commands ever reports itself
        /// unavailable.
        /// </summary>
        private bool CanDeviceFeatureCommandExecute(object obj)
        {
            return true;
        }

        private bool CanCustomRingtoneBrowseFileCommandExecute(object obj)
        {
            return true;
        }

        private bool CanUploadExecute(object obj)
        {
            return true;
        }

        private bool CanDeleteExecute(object obj)
        {
            return true;
        }

        private bool CanCustomColorButtonExecute(object obj)
        {
            return true;
        }
        #endregion
    }
}
