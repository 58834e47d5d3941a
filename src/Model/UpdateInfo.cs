/*
 * Holds one updates-page row as a set of bindable values with no logic of its own. Every field
 * backs a property whose setter stores the value and then calls OnPropertyChanged with that
 * property's name as a literal string, so views bound to the row see each assignment. Callers
 * change what the row shows only by setting these properties, one at a time and in any order,
 * because no setter reads or changes another. The auto-properties at the end hold device identity,
 * paths and recovery state for the code that runs an update.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace HeadSetupProUI.Model
{
    #region UpdateInfo
    /// <summary>
    /// One row of the updates page, built from a DeviceInfo (CommonService) or a Details card
    /// (DetailsViewModel). The shown properties raise OnPropertyChanged; the auto-properties at
    /// the end carry device data and never do.
    /// </summary>
    public class UpdateInfo : ViewModelBase
    {
        /// <summary>
        /// Visibility fields without an initializer start Visible, the enum's zero value: the
        /// browse button, both current-version columns and the update status. The progress bars,
        /// the remove button, the BTName and paired marks start Collapsed and the update button
        /// Hidden, so a new row shows its versions and the browse button.
        /// </summary>
        BitmapImage productImage;
        string productName;
        string btName;
        Visibility isBTNameVisible = Visibility.Collapsed;
        string deviceId;
        string currentVersion;
        string newVersion;
        BitmapImage newVersionImage;
        Brush newVersionColor;
        FontWeight newVersionFontWeight;
        string releaseNotes;
        /// <summary>
        /// Starts false, so the control bound to IsButtonEnabled is disabled on a new row until a
        /// caller sets it to true.
        /// </summary>
        bool isButtonEnabled;
        Visibility isUpdateButtonVisible = Visibility.Hidden;
        Visibility isPairedToAnyDevice = Visibility.Collapsed;
        int productNameColumnWidth;
        string updateFileName;
        Visibility browseButtonVisibility;
        /// <summary>
        /// The browse and remove buttons start enabled, so on a new row only the Collapsed default
        /// keeps the remove button out of view.
        /// </summary>
        bool isBrowseButtonEnabled = true;
        Visibility removeButtonVisibility = Visibility.Collapsed;
        bool isRemoveButtonEnabled = true;
        Visibility cloudUpdateCurrentVersionVisibilty;
        Visibility cloudUpdateProgressBarVisibilty = Visibility.Collapsed;
        Visibility localUpdateCurrentVersionVisibilty;
        Visibility localUpdateProgressBarVisibilty = Visibility.Collapsed;
        string updateStatus;
        /// <summary>
        /// Starts at 0 and is stored as given; nothing here clamps it to a range or relates it to
        /// isIndeterminate.
        /// </summary>
        int updateProgress;
        bool isIndeterminate;
        /// <summary>
        /// Holds a Visibility, not a flag, so callers assign Visible, Hidden or Collapsed to it.
        /// </summary>
        Visibility isUpdateStatusChanged;

        public BitmapImage ProductImage
        {
            get { return productImage; }
            set
            {
                productImage = value;
                // Every setter notifies unconditionally, without comparing old and new values, so
                // assigning the same image twice still raises a change notification.
                OnPropertyChanged("ProductImage");
            }
        }

        public string ProductName
        {
            get { return productName; }
            set
            {
                productName = value;
                OnPropertyChanged("ProductName");
            }
        }

        public string BTName
        {
            get { return btName; }
            set
            {
                btName = value;
                OnPropertyChanged("BTName");
            }
        }

        /// <summary>
        /// Separate from BTName: assigning a name does not make it visible, so callers set this to
        /// Visible themselves.
        /// </summary>
        public Visibility IsBTNameVisible
        {
            get { return isBTNameVisible; }
            set
            {
                isBTNameVisible = value;
                OnPropertyChanged("IsBTNameVisible");
            }
        }

        public string DeviceId
        {
            get { return deviceId; }
            set
            {
                deviceId = value;
                OnPropertyChanged("DeviceId");
            }
        }

        public string CurrentVersion
        {
            get { return currentVersion; }
            set
            {
                currentVersion = value;
                OnPropertyChanged("CurrentVersion");
            }
        }

        public string NewVersion
        {
            get { return newVersion; }
            set
            {
                newVersion = value;
                OnPropertyChanged("NewVersion");
            }
        }

        /// <summary>
        /// NewVersionImage, NewVersionColor and every string property stay null until a caller
        /// assigns them, so bindings must cope with null on a new row.
        /// </summary>
        public BitmapImage NewVersionImage
        {
            get { return newVersionImage; }
            set
            {
                newVersionImage = value;
                OnPropertyChanged("NewVersionImage");
            }
        }

        public Brush NewVersionColor
        {
            get { return newVersionColor; }
            set
            {
                newVersionColor = value;
                OnPropertyChanged("NewVersionColor");
            }
        }

        /// <summary>
        /// With no initializer the field holds default(FontWeight) until a caller assigns a weight.
        /// </summary>
        public FontWeight NewVersionFontWeight
        {
            get { return newVersionFontWeight; }
            set
            {
                newVersionFontWeight = value;
                OnPropertyChanged("NewVersionFontWeight");
            }
        }

        public string ReleaseNotes
        {
            get { return releaseNotes; }
            set
            {
                releaseNotes = value;
                OnPropertyChanged("ReleaseNotes");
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

        /// <summary>
        /// IsButtonEnabled and this property are set apart and neither changes the other, so a row
        /// can be Visible here yet disabled.
        /// </summary>
        public Visibility IsUpdateButtonVisible
        {
            get { return isUpdateButtonVisible; }
            set
            {
                isUpdateButtonVisible = value;
                OnPropertyChanged("IsUpdateButtonVisible");
            }
        }

        public Visibility IsPairedToAnyDevice
        {
            get { return isPairedToAnyDevice; }
            set
            {
                isPairedToAnyDevice = value;
                OnPropertyChanged("IsPairedToAnyDevice");
            }
        }

        /// <summary>
        /// Starts at 0 until a caller sets a width; the value is stored without checks.
        /// </summary>
        public int ProductNameColumnWidth
        {
            get { return productNameColumnWidth; }
            set
            {
                productNameColumnWidth = value;
                OnPropertyChanged("ProductNameColumnWidth");
            }
        }

        /// <summary>
        /// Holds only the shown file name; UpdateFilePath is a plain auto-property, so callers set
        /// both, and setting the path alone refreshes nothing.
        /// </summary>
        public string UpdateFileName
        {
            get { return updateFileName; }
            set
            {
                updateFileName = value;
                OnPropertyChanged("UpdateFileName");
            }
        }

        public Visibility BrowseButtonVisibility
        {
            get { return browseButtonVisibility; }
            set
            {
                browseButtonVisibility = value;
                OnPropertyChanged("BrowseButtonVisibility");
            }
        }

        public bool IsBrowseButtonEnabled
        {
            get { return isBrowseButtonEnabled; }
            set
            {
                isBrowseButtonEnabled = value;
                OnPropertyChanged("IsBrowseButtonEnabled");
            }
        }

        public Visibility RemoveButtonVisibility
        {
            get { return removeButtonVisibility; }
            set
            {
                removeButtonVisibility = value;
                OnPropertyChanged("RemoveButtonVisibility");
            }
        }

        public bool IsRemoveButtonEnabled
        {
            get { return isRemoveButtonEnabled; }
            set
            {
                isRemoveButtonEnabled = value;
                OnPropertyChanged("IsRemoveButtonEnabled");
            }
        }

        /// <summary>
        /// The string passed must equal the property name exactly, Visibilty spelling included;
        /// renaming one without the other leaves the notification naming no property, and bindings
        /// to the renamed property stop refreshing.
        /// </summary>
        public Visibility CloudUpdateCurrentVersionVisibilty
        {
            get { return cloudUpdateCurrentVersionVisibilty; }
            set
            {
                cloudUpdateCurrentVersionVisibilty = value;
                OnPropertyChanged("CloudUpdateCurrentVersionVisibilty");
            }
        }

        /// <summary>
        /// The cloud and local fields are independent; nothing here keeps a current-version column
        /// and its progress bar from both being Visible.
        /// </summary>
        public Visibility CloudUpdateProgressBarVisibilty
        {
            get { return cloudUpdateProgressBarVisibilty; }
            set
            {
                cloudUpdateProgressBarVisibilty = value;
                OnPropertyChanged("CloudUpdateProgressBarVisibilty");
            }
        }

        public Visibility LocalUpdateCurrentVersionVisibilty
        {
            get { return localUpdateCurrentVersionVisibilty; }
            set
            {
                localUpdateCurrentVersionVisibilty = value;
                OnPropertyChanged("LocalUpdateCurrentVersionVisibilty");
            }
        }

        public Visibility LocalUpdateProgressBarVisibilty
        {
            get { return localUpdateProgressBarVisibilty; }
            set
            {
                localUpdateProgressBarVisibilty = value;
                OnPropertyChanged("LocalUpdateProgressBarVisibilty");
            }
        }

        public string UpdateStatus
        {
            get { return updateStatus; }
            set
            {
                // Null on a new row and stored as given, with no link to IsUpdateStatusChanged,
                // which callers set separately.
                updateStatus = value;
                OnPropertyChanged("UpdateStatus");
            }
        }

        public int UpdateProgress
        {
            get { return updateProgress; }
            set
            {
                updateProgress = value;
                OnPropertyChanged("UpdateProgress");
            }
        }

        public bool IsIndeterminate
        {
            get { return isIndeterminate; }
            set
            {
                isIndeterminate = value;
                OnPropertyChanged("IsIndeterminate");
            }
        }

        public Visibility IsUpdateStatusChanged
        {
            get { return isUpdateStatusChanged; }
            set
            {
                isUpdateStatusChanged = value;
                OnPropertyChanged("IsUpdateStatusChanged");
            }
        }

        public int IfwAdapter { get; set; }
        /// <summary>
        /// IsUsb, IsDefault, ShowInCCSettings and DualSoftPhoneSupport start false until set by
        /// whoever builds the row.
        /// </summary>
        public bool IsUsb { get; set; }
        public bool IsDefault { get; set; }
        public string SerialNo { get; set; }
        public string DevicePath { get; set; }
        public string DeviceAddress { get; set; }
        public string BaseDeviceId { get; set; }
        public bool ShowInCCSettings { get; set; }
        public bool DualSoftPhoneSupport { get; set; }
        public string TelephonyPath { get; set; }
        public string ReleaseNotesPath { get; set; }
        /// <summary>
        /// Null until a caller assigns a list, so readers must check for null before enumerating.
        /// </summary>
        public List<string> ConnectedToDevices { get; set; }
        /// <summary>
        /// Position of the row in the page's list, kept while the list is rebuilt during updates.
        /// </summary>
        public int DeviceIndex { get; set; }
        /// <summary>
        /// Full path of the firmware file chosen for a local update; UpdateFileName shows its name.
        /// </summary>
        public string UpdateFilePath { get; set; }
        /// <summary>
        /// The recovery flags start false and RecoveryDeviceProductName starts null; the class sets
        /// none of them itself.
        /// </summary>
        public bool IsRecoveryDevice { get; set; }
        public bool IsRecoveryTriggered { get; set; }
        public string RecoveryDeviceProductName { get; set; }
    }
    #endregion
}
