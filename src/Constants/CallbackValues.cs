namespace HeadSetupProUI.Constants
{
    /// <summary>
    /// Mute state sent with CALLBACK_SIDETONE_MUTESTATUS_TOGGLED; the same 0/1 flag ends the
    /// sidetone feature value ("5_1" is level 5, not muted).
    /// </summary>
    public enum HeadsetMuteStatus
    {
        Mute = 0,
        UnMute = 1
    }

    /// <summary>
    /// Value sent with CALLBACK_TRANSFER_CALL; any other value turns call transfer off.
    /// </summary>
    public enum TransferCallAction
    {
        enablecall = 1
    }
}
