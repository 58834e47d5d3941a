namespace HeadSetupProUI.Model.Device
{
    /// <summary>
    /// Adapter number of a Bluetooth dongle and the devices paired to it ("USBPaired@" paths).
    /// </summary>
    public enum CommunicationModeTypes
    {
        BTD = 5
    }
}
