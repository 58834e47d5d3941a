namespace HeadSetupProUI.Model
{
    /// <summary>
    /// Codes passed to MainWindowViewModel.ShowDeviceRecoveryMessageWindow, which picks the text
    /// by code (GetDeviceRecoveryMessage). Most equal the agent event that raises them
    /// (AgentEventMap.EventMap); a code with no case there gets the low-battery text.
    /// </summary>
    public enum RecoveryDevice
    {
        RingtoneUpgradeFailed = 2362,
        MultipleRecoveryDeviceFound = 2367,
        DeviceEnteringIntoDFU = 2368,
        UnableToContinueWithUpgradeProcess = 2369,
        DeviceBusyFailureForConfig = 2372,
        Sp30VoicePromptLanguageUpdateFailed = 2373,
        DeviceBusyFailureForUpgrade = 2374,
        OTAUBatteryLow = 2402
    }

    public enum MessageType
    {
        /// <summary>
        /// Only one recovery device may be updated at a time (same text as
        /// MultipleRecoveryDeviceFound).
        /// </summary>
        OneRecoveryDevice = 2367
    }
}
