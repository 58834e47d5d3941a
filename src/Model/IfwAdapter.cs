namespace HeadSetupProUI.Model
{
    /// <summary>
    /// The agent's adapter numbers (DeviceInfo.ifwAdapter, UpdateInfo.IfwAdapter) under the names
    /// each part of the code uses. Only the numbers the code compares are named; they must match
    /// the agent, so they are not renumbered.
    /// </summary>
    public enum FwAdapter
    {
        DECT = 1,
        SC = 3,
        SCDECT = 5
    }

    public enum IfwAdapterType
    {
        IFW_ADAPTER_TYPE_HEADSET = 1,
        IFW_ADAPTER_TYPE_WIRELESS_SPEAKER = 3,
        IFW_ADAPTER_TYPE_MASTER_HEADSET = 5
    }

    /// <summary>
    /// Chooses the settings section ("Software Config", "Wireless DECT", "Speakerphone",
    /// "Wired USB", ...) for a device.
    /// </summary>
    public enum SP_IFWAdapter
    {
        SOFTWARE_ONLY = 0,
        DECT = 1,
        BT_HFP = 2,
        USB_HID = 3,
        EMEA_MIM = 5,
        JABRA_HID = 7
    }

    /// <summary>
    /// Station families whose configuration is not restored while two of them are connected.
    /// </summary>
    public enum IfwAdapter
    {
        Legacy = 1,
        Duplex_BT = 6
    }

    /// <summary>
    /// Families with their own reboot notice on the settings page.
    /// </summary>
    public enum HeadsetAdapter
    {
        iD = 1,
        MODI = 5
    }
}
