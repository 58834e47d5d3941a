/*
 * Enumerations for softphone settings: where a configuration preference comes from, plus the
 * on/off values and the feature names of the softphone features. ConfigurationPreference goes
 * through its own converter whenever Newtonsoft.Json reads or writes it. Each on/off enum has two
 * members numbered 0 and 1.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using HeadSetupProUI.Constants;

namespace HeadSetupProUI.Model
{
    [JsonConverter(typeof(ConfigurationPreferenceEnumConverter))]
    public enum ConfigurationPreference
    {
        Hardware,
        User,
        Tenant
    }
    public enum SP_CallTransfer
    {
        Transfer_Call_Enabled_HSUP,
        Transfer_Call_Disabled_HSUP
    }
    public enum SP_PauseMedia
    {
        Pause_Media_Enabled_HSUP,
        Pause_Media_Disabled_HSUP
    }
    public enum SP_DisableCC
    {
        Disable_Call_Control_Enabled_HSUP,
        Disable_Call_Control_Disabled_HSUP
    }
    public enum SP_AlwaysAudio
    {
        /// <summary>
        /// Here OFF is 0 and ON is 1, the reverse of the Enabled-first order of the other pairs, so
        /// the number 0 does not mean "on" across all of these enums.
        /// </summary>
        Always_Audio_OFF_HSUP,
        Always_Audio_ON_HSUP
    }
    public enum SP_FeatureName
    {
        Default_Softphone_HSUP,
        Default_Headset_HSUP,
        Pause_Media_HSUP,
        Disable_Call_Control_HSUP,
        Always_Audio_HSUP,
        Headset_Status_Sync_HSUP,
        Busy_Light_HSUP,
        Busy_Light_Integration_Level_HSUP,
        Mute_Notification_HSUP,
        /// <summary>
        /// This is 9 here but 2 in DeviceConfigFeatures, so a number stored from one enum cannot be
        /// read as the other.
        /// </summary>
        Transfer_Call_HSUP,
        LED_Color_ABL
    }
}
