namespace HeadSetupProUI.Model.Device
{
    /// <summary>
    /// One connected device as the agent lists it (IExposeDatatoUI); the field names match the
    /// keys of the agent's JSON. A struct, so FirstOrDefault on an empty list gives a default
    /// value with null strings rather than null.
    /// </summary>
    public struct DeviceInfo
    {
        public string deviceName;
        public string deviceId;
        public string firmwareVersion;
        public string deviceNewFwVersion;
        public bool isDefault;
        public bool updateAvailable;
        public bool iIsUsb;
        public string devicePath;
        /// <summary>
        /// The agent's adapter number, e.g. 0 for the software-only entry, 1 DECT, 3 SC, 5 Modi.
        /// </summary>
        public int ifwAdapter;
        public string releaseNotesPath;
        /// <summary>
        /// JSON text of the device's List&lt;Configuration&gt;; null or empty when it has none.
        /// </summary>
        public string configs;
        public string deviceAddress;
        public bool showInCCSettings;
        public bool dualSoftphoneSupport;
        public string baseDeviceId;
        /// <summary>
        /// JSON text of the softphone feature names the headset supports (List&lt;string&gt;).
        /// </summary>
        public string softphoneFeatures;
        /// <summary>
        /// Bluetooth name as hex text (see CommonService.ConvertHexToString).
        /// </summary>
        public string BtName;
        public string serialNo;
        public string telephonyPath;
        public bool isRecoveryDevice;
        public bool voicePromptAvailable;
    }
}
