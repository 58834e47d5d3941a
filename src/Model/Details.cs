/*
 * Binding source for one device card, holding device identity, current and new version and
 * firmware text, update and settings button state, release-note paths, and layout values such as
 * sizes, margins, orientation and opacity. It also holds four dot ellipses with brushes and arrow
 * visibilities. Most setters store the value and then raise PropertyChanged through ViewModelBase
 * under the property's exact name. The identity and routing values are different: BaseDeviceId,
 * ConnectedToDevices, DeviceAddress, TelephonyPath, ShowInCCSettings, DualSoftPhoneSupport,
 * IsRecoveryDevice and the auto-properties store silently, so a view bound to them is not told
 * when they change.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace HeadSetupProUI.Model
{
    #region Details
    /// <summary>
    /// Notifying setters raise the event unconditionally, even when the new value equals the old
    /// one. The string passed to OnPropertyChanged must match the property name exactly, or
    /// bindings never refresh.
    /// </summary>
    public class Details : ViewModelBase
    {
        /// <summary>
        /// Fields without an initializer start at their type defaults: strings and images null,
        /// ints 0, doubles 0.0, bools false, and Thickness all zero.
        /// </summary>
        BitmapImage _productImage;
        string productName;
        string currentVersion;
        string newVersion;
        string _new;
        string firmware;
        string newfirmware;
        string releaseNotes;
        string releaseNotesPath;
        string deviceId;
        string deviceIdlabel;
        bool isButtonEnabled;
        string deviceIdDots;
        string firmwareDots;
        string newFirmwareDots;
        string description;
        string readmore;

        int stackPanelWidth;
        int stackPanelHeight;
        Thickness stackPanelMargin;
        Thickness buttonPanelMargin;
        /// <summary>
        /// With no initializer this is Visibility.Visible, the enum's zero value. The device id
        /// therefore shows until something hides it.
        /// </summary>
        Visibility deviceIdVisible;

        BitmapImage updateIconImage;

        /// <summary>
        /// These three also default to Visible. The second to fourth ellipses start Hidden, so a
        /// fresh instance shows only the first dot and both arrows.
        /// </summary>
        Visibility firstEllipseVisible;
        Visibility isLeftArrowEnabled;
        Visibility isRightArrowEnabled;
        /// <summary>
        /// Brushes stay null until assigned, and a null brush paints nothing.
        /// </summary>
        Brush firstdotColor;
        Brush seconddotColor;
        Brush thirddotColor;
        Brush fourthdotColor;

        List<string> connectedToDevices;
        BitmapImage defaultHeadsetImage;

        /// <summary>
        /// Starts at 0.0. In WPF's 0 to 1 opacity range that is fully transparent until a caller
        /// sets it.
        /// </summary>
        double emptystackopacity;
        double textBlockWidth;
        double textBlockHeight;
        int imageWidth;
        int imageHeight;
        Thickness imageMargin;
        /// <summary>
        /// Defaults to Orientation.Horizontal, the enum's zero value.
        /// </summary>
        Orientation parentStackOrientationType;
        Visibility isUpdateStatusChanged;

        /// <summary>
        /// The auto-properties here raise no PropertyChanged, so bindings to them read only the
        /// value present when the binding first evaluates.
        /// </summary>
        public int IfwAdapter { get; set; }
        public bool IsUsb { get; set; } //true for USB devices
        public bool IsDefault { get; set; } //indicates if device is default
        public string SerialNo { get; set; } //serial number
        public string DevicePath { get; set; }
        /// <summary>
        /// Hidden keeps the element's layout space while invisible. The Collapsed fields below give
        /// their space up, so switching between the two states moves neighbouring elements.
        /// </summary>
        Visibility isUpdateButtonVisible = Visibility.Hidden;
        Visibility isSettingsButtonVisible = Visibility.Hidden;
        Visibility newFirmwareEnabled = Visibility.Hidden;
        Visibility secondEllipseVisible = Visibility.Hidden;
        Visibility thirdEllipseVisible = Visibility.Hidden;
        Visibility fourthEllipseVisible = Visibility.Hidden;
        Visibility isPairedToAnyDevice = Visibility.Collapsed;
        /// <summary>
        /// Starts as an empty string rather than null, unlike the uninitialised string fields
        /// above.
        /// </summary>
        string baseDeviceId = string.Empty;
        Visibility isDefaultHeadsetVisible = Visibility.Collapsed;
        string deviceAddress = string.Empty;
        string telephonyPath = string.Empty;
        /// <summary>
        /// This is the only bool field that starts true, so the default-headset control is enabled
        /// on a fresh instance.
        /// </summary>
        bool _isDefaultHeadSetEnabled = true;
        string btName;

        public bool IsDefaultHeadSetEnabled
        {
            get
            {
                return _isDefaultHeadSetEnabled;
            }
            set
            {
                _isDefaultHeadSetEnabled = value;
                OnPropertyChanged("IsDefaultHeadSetEnabled");
            }
        }
         /// <summary>
         /// Starts Collapsed, so the Bluetooth name takes no space until it is made visible.
         /// </summary>
         Visibility isBTNameVisible = Visibility.Collapsed;
        public string BTName
        {
            get
            {

                return btName;
            }
            set
            {
                btName = value;
                OnPropertyChanged("BTName");
            }
        }
        public Visibility IsBTNameVisible
        {
            get
            {
                return isBTNameVisible;
            }
            set
            {
                isBTNameVisible = value;
                OnPropertyChanged("IsBTNameVisible");
            }
        }
        
        /// <summary>
        /// Starts false. This flag is separate from IsButtonEnabled, and setting one does not
        /// change the other.
        /// </summary>
        bool isUpdateButtonEnabled;
        public bool IsUpdateButtonEnabled
        {
            get
            {
                return isUpdateButtonEnabled;
            }
            set
            {
                isUpdateButtonEnabled = value;
                OnPropertyChanged("IsUpdateButtonEnabled");
            }
        }

        public BitmapImage UpdateIconImage
        {
            get
            {
                return updateIconImage;
            }
            set
            {
                updateIconImage = value;
                OnPropertyChanged("UpdateIconImage");
            }
        }
        
        public string Firmware
        {
            get
            {
                return firmware;
            }
            set
            {
                firmware = value;
                OnPropertyChanged("Firmware");
            }
        }

        public string New
        {
            get
            {
                return _new;
            }
            set
            {
                _new = value;
                OnPropertyChanged("New");
            }
        }

        public string NewFirmware
        {
            get
            {
                return newfirmware;
            }
            set
            {
                newfirmware = value;
                OnPropertyChanged("NewFirmware");
            }
        }

        /// <summary>
        /// Despite the name this is a Visibility, not a bool. It starts Hidden, so the new-firmware
        /// row keeps its space while invisible.
        /// </summary>
        public Visibility NewFirmwareEnabled
        {
            get
            {
                return newFirmwareEnabled;
            }
            set
            {
                newFirmwareEnabled = value;
                OnPropertyChanged("NewFirmwareEnabled");
            }
        }

        /// <summary>
        /// A bound Opacity takes values from 0 (transparent) to 1 (opaque).
        /// </summary>
        public double EmptyStackOpacity
        {
            get
            {
                return emptystackopacity;
            }
            set
            {
                emptystackopacity = value;
                OnPropertyChanged("EmptyStackOpacity");
            }
        }

        public Visibility DeviceIdVisible
        {
            get
            {
                return deviceIdVisible;
            }
            set
            {
                deviceIdVisible = value;
                OnPropertyChanged("DeviceIdVisible");
            }
        }

        /// <summary>
        /// The three Dots strings are stored separately from DeviceId, Firmware and NewFirmware.
        /// Changing a value does not update its Dots text.
        /// </summary>
        public string DeviceIdDots
        {
            get
            {
                return deviceIdDots;
            }
            set
            {
                deviceIdDots = value;
                OnPropertyChanged("DeviceIdDots");
            }
        }

        public string FirmwareDots
        {
            get
            {
                return firmwareDots;
            }
            set
            {
                firmwareDots = value;
                OnPropertyChanged("FirmwareDots");
            }
        }

        public string NewFirmwareDots
        {
            get
            {
                return newFirmwareDots;
            }
            set
            {
                newFirmwareDots = value;
                OnPropertyChanged("NewFirmwareDots");
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
                OnPropertyChanged("Description");
            }
        }

        public string ReadMore
        {
            get
            {
                return readmore;
            }
            set
            {
                readmore = value;
                OnPropertyChanged("ReadMore");
            }
        }

        /// <summary>
        /// Thickness is a struct, so a caller cannot change one side through this property;
        /// StackPanelMargin.Left = 5 does not compile. A whole new Thickness must be assigned, and
        /// that raises the notification.
        /// </summary>
        public Thickness StackPanelMargin
        {
            get
            {
                return stackPanelMargin;
            }
            set
            {
                stackPanelMargin = value;
                OnPropertyChanged("StackPanelMargin");
            }
        }

        public Thickness ButtonPanelMargin
        {
            get
            {
                return buttonPanelMargin;
            }
            set
            {
                buttonPanelMargin = value;
                OnPropertyChanged("ButtonPanelMargin");
            }
        }

        /// <summary>
        /// Panel and image sizes are ints while TextBlockWidth and TextBlockHeight are doubles, so
        /// fractional sizes survive only for the text block.
        /// </summary>
        public int StackPanelWidth
        {
            get
            {
                return stackPanelWidth;
            }
            set
            {
                stackPanelWidth = value;
                OnPropertyChanged("StackPanelWidth");
            }
        }

        public int StackPanelHeight
        {
            get
            {
                return stackPanelHeight;
            }
            set
            {
                stackPanelHeight = value;
                OnPropertyChanged("StackPanelHeight");
            }
        }

        public double TextBlockWidth
        {
            get
            {
                return textBlockWidth;
            }
            set
            {
                textBlockWidth = value;
                OnPropertyChanged("TextBlockWidth");
            }
        }

        public double TextBlockHeight
        {
            get
            {
                return textBlockHeight;
            }
            set
            {
                textBlockHeight = value;
                OnPropertyChanged("TextBlockHeight");
            }
        }

        public int ImageWidth
        {
            get
            {
                return imageWidth;
            }
            set
            {
                imageWidth = value;
                OnPropertyChanged("ImageWidth");
            }
        }

        public int ImageHeight
        {
            get
            {
                return imageHeight;
            }
            set
            {
                imageHeight = value;
                OnPropertyChanged("ImageHeight");
            }
        }

        public Thickness ImageMargin
        {
            get
            {
                return imageMargin;
            }
            set
            {
                imageMargin = value;
                OnPropertyChanged("ImageMargin");
            }
        }

        public Orientation ParentStackOrientationType
        {
            get
            {
                return parentStackOrientationType;
            }
            set
            {
                parentStackOrientationType = value;
                OnPropertyChanged("ParentStackOrientationType");
            }
        }

        public BitmapImage ProductImage
        {
            get
            {
                return _productImage;
            }
            set
            {
                _productImage = value;
                OnPropertyChanged("ProductImage");
            }
        }

        public string ProductName
        {
            get
            {
                return productName;
            }
            set
            {
                productName = value;
                OnPropertyChanged("ProductName");
            }
        }

        public string CurrentVersion
        {
            get
            {
                return currentVersion;
            }
            set
            {
                currentVersion = value;
                OnPropertyChanged("CurrentVersion");
            }
        }

        public string NewVersion
        {
            get
            {
                return newVersion;
            }
            set
            {
                newVersion = value;
                OnPropertyChanged("NewVersion");
            }
        }

        public string DeviceId
        {
            get
            {
                return deviceId;
            }
            set
            {
                deviceId = value;
                OnPropertyChanged("DeviceId");
            }
        }

        public string DeviceIdLabel
        {
            get
            {
                return deviceIdlabel;
            }
            set
            {
                deviceIdlabel = value;
                OnPropertyChanged("DeviceIdLabel");
            }
        }

        public string ReleaseNotes
        {
            get
            {
                return releaseNotes;
            }
            set
            {
                releaseNotes = value;
                OnPropertyChanged("ReleaseNotes");
            }
        }

        /// <summary>
        /// Independent of IsUpdateButtonEnabled; each is notified under its own name.
        /// </summary>
        public bool IsButtonEnabled
        {
            get
            {
                return isButtonEnabled;
            }
            set
            {
                isButtonEnabled = value;
                OnPropertyChanged("IsButtonEnabled");
            }
        }

        /// <summary>
        /// Starts Hidden, like IsSettingsButtonVisible below.
        /// </summary>
        public Visibility IsUpdateButtonVisible
        {
            get
            {
                return isUpdateButtonVisible;
            }
            set
            {
                isUpdateButtonVisible = value;
                OnPropertyChanged("IsUpdateButtonVisible");
            }
        }

        public Visibility IsSettingsButtonVisible
        {
            get
            {
                return isSettingsButtonVisible;
            }
            set
            {
                isSettingsButtonVisible = value;
                OnPropertyChanged("IsSettingsButtonVisible");
            }
        }

        public string ReleaseNotesPath
        {
            get
            {
                return releaseNotesPath;
            }
            set
            {
                releaseNotesPath = value;
                OnPropertyChanged("ReleaseNotesPath");
            }
        }

        /// <summary>
        /// The four ellipse visibilities are separate properties and nothing here keeps them
        /// consistent with one another. For example, showing a third dot means setting both
        /// SecondEllipseVisible and ThirdEllipseVisible to Visible.
        /// </summary>
        public Visibility FirstEllipseVisible
        {
            get
            {
                return firstEllipseVisible;
            }
            set
            {
                firstEllipseVisible = value;
                OnPropertyChanged("FirstEllipseVisible");
            }
        }

        public Visibility SecondEllipseVisible
        {
            get
            {
                return secondEllipseVisible;
            }
            set
            {
                secondEllipseVisible = value;
                OnPropertyChanged("SecondEllipseVisible");
            }
        }

        public Visibility ThirdEllipseVisible
        {
            get
            {
                return thirdEllipseVisible;
            }
            set
            {
                thirdEllipseVisible = value;
                OnPropertyChanged("ThirdEllipseVisible");
            }
        }

        public Visibility FourthEllipseVisible
        {
            get
            {
                return fourthEllipseVisible;
            }
            set
            {
                fourthEllipseVisible = value;
                OnPropertyChanged("FourthEllipseVisible");
            }
        }
        
        /// <summary>
        /// Although named as an enabled flag, this is a Visibility. Like IsRightArrowEnabled it
        /// starts Visible.
        /// </summary>
        public Visibility IsLeftArrowEnabled
        {
            get
            {
                return isLeftArrowEnabled;
            }
            set
            {
                isLeftArrowEnabled = value;
                OnPropertyChanged("IsLeftArrowEnabled");
            }
        }

        public Visibility IsRightArrowEnabled
        {
            get
            {
                return isRightArrowEnabled;
            }
            set
            {
                isRightArrowEnabled = value;
                OnPropertyChanged("IsRightArrowEnabled");
            }
        }

        /// <summary>
        /// Each dot brush is independent, and a dot's colour stays null until its brush is set.
        /// </summary>
        public Brush FirstDotColor
        {
            get
            {
                return firstdotColor;
            }
            set
            {
                firstdotColor = value;
                OnPropertyChanged("FirstDotColor");
            }
        }

        public Brush SecondDotColor
        {
            get
            {
                return seconddotColor;
            }
            set
            {
                seconddotColor = value;
                OnPropertyChanged("SecondDotColor");
            }
        }

        public Brush ThirdDotColor
        {
            get
            {
                return thirddotColor;
            }
            set
            {
                thirddotColor = value;
                OnPropertyChanged("ThirdDotColor");
            }
        }

        public Brush FourthDotColor
        {
            get
            {
                return fourthdotColor;
            }
            set
            {
                fourthdotColor = value;
                OnPropertyChanged("FourthDotColor");
            }
        }

        /// <summary>
        /// Starts Collapsed, so the paired-device element takes no layout space by default.
        /// </summary>
        public Visibility IsPairedToAnyDevice
        {
            get
            {
                return isPairedToAnyDevice;
            }
            set
            {
                isPairedToAnyDevice = value;
                OnPropertyChanged("IsPairedToAnyDevice");
            }
        }

        public BitmapImage DefaultHeadsetImage
        {
            get
            {
                return defaultHeadsetImage;
            }
            set
            {
                defaultHeadsetImage = value;
                OnPropertyChanged("DefaultHeadsetImage");
            }
        }

        /// <summary>
        /// Stores the value without raising PropertyChanged.
        /// </summary>
        public string BaseDeviceId
        {
            get
            {
                return baseDeviceId;
            }
            set
            {
                baseDeviceId = value;
            }
        }

        /// <summary>
        /// Null until assigned and stored without notification. Changes to the list's contents
        /// raise nothing either.
        /// </summary>
        public List<string> ConnectedToDevices
        {
            get
            {
                return connectedToDevices;
            }
            set
            {
                connectedToDevices = value;
            }
        }

        public Visibility IsDefaultHeadsetVisible
        {
            get
            {
                return isDefaultHeadsetVisible;
            }
            set
            {
                isDefaultHeadsetVisible = value;
                OnPropertyChanged("IsDefaultHeadsetVisible");
            }
        }

        /// <summary>
        /// Despite the name this holds a Visibility. It starts Visible because its field has no
        /// initializer.
        /// </summary>
        public Visibility IsUpdateStatusChanged
        {
            get
            {
                return isUpdateStatusChanged;
            }
            set
            {
                isUpdateStatusChanged = value;
                OnPropertyChanged("IsUpdateStatusChanged");
            }
        }

        /// <summary>
        /// Starts empty and changes silently, without notification.
        /// </summary>
        public string DeviceAddress
        {
            get
            {
                return deviceAddress;
            }
            set
            {
                deviceAddress = value;
            }
        }

        /// <summary>
        /// The backing fields for this and the next property are declared further down. C# field
        /// order has no effect here.
        /// </summary>
        public bool ShowInCCSettings
        {
            get
            {
                return showInCCSettings;
            }
            set
            {
                showInCCSettings = value;
            }
        }

        public bool DualSoftPhoneSupport
        {
            get
            {
                return dualSoftPhoneSupport;
            }
            set
            {
                dualSoftPhoneSupport = value;
            }
        }



        /// <summary>
        /// Both default to false, and their setters raise no notification.
        /// </summary>
        bool showInCCSettings;
        bool dualSoftPhoneSupport;

        /// <summary>
        /// Defaults to false. Like TelephonyPath below, it changes without notifying bindings.
        /// </summary>
        public bool IsRecoveryDevice
        {
            get
            {
                return isRecoveryDevice;
            }
            set
            {
                isRecoveryDevice = value;
            }
        }

        /// <summary>
        /// Starts as an empty string, not null.
        /// </summary>
        public string TelephonyPath
        {
            get
            {
                return telephonyPath;
            }
            set
            {
                telephonyPath = value;
            }
        }

        bool isRecoveryDevice;
    }
    #endregion
}
