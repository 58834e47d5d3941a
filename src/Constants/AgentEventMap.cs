/*
 * Defines the identifiers the UI uses to name agent events: string keys for notifications and the
 * EventMap integer codes, alongside small enums for the launcher icon appearance and
 * reboot-related device configuration. Every enum member carries an explicit value, so the
 * numbers, not the declaration order, are what identify an event.
 */
using HeadSetupProUI.Common;
using HeadSetupProUI.ViewModel;

namespace HeadSetupProUI.Constants
{
    public class AgentEventMap
    {
        /// <summary>
        /// Being const, each string is copied into callers when they compile, so editing a value
        /// here reaches other assemblies only after they are rebuilt too.
        /// </summary>
        public const string MUTE_NOTIFICATION = "Mute_Notification";

        public const string LOWBATTERY_ALERT_INDICATION = "LowBattery_Alert_Indication";

        public const string No_Update_Available_For_Incompatible_Device = "No_Update_Available_For_Incompatible_Device";

        public const string Update_Available_For_Incompatible_Device = "Update_Available_For_Incompatible_Device";

        /// <summary>
        /// Unlike the other keys, this value is all lower case, so a case-sensitive comparison
        /// matches it only when written exactly this way.
        /// </summary>
        public const string DEFAULT_GENERIC_EVENT = "default_generic_event";

        public const string VOICE_PROMPT_ACTIVATION = "Voice_Prompt_Activation";

        public const string VOICE_PROMPT_CHANGE_SUCCESS = "Voice_Prompt_Change_Success";

        public const string VOICE_PROMPT_CHANGE_FAILED = "Voice_Prompt_Change_Failed";

        public const string SilentUpdate = "SilentUpdate";

        /// <summary>
        /// Members are numbered explicitly and listed out of numeric order, e.g. SHOW_PROGRESS_BAR
        /// 2525 sits before ENABLE_OK_BUTTON 2524. The integer is the identity, so keep existing
        /// numbers unchanged when reordering or renaming.
        /// </summary>
        public enum EventMap
        {
            SHOW_PROGRESS_BAR = 2525,
            ENABLE_OK_BUTTON = 2524,
            FW_RECONFIGURE_COMPLETED = 2277,
            FW_DOWNLOAD_COMPLETED = 2278,
            FW_MANIFEST_COMPLETED = 2279,
            FW_UPLOAD_COMPLETED = 2286,
            FW_DEVICE_START_RECONFIGURE = 2300,
            DEVICE_START_DOWNLOAD = 2301,
            DEVICE_START_MANIFEST = 2302,
            DEVICE_START_UPLOAD = 2305,
            DEVICE_INITIALIZATION = 2298,
            DEVICE_ENTERING_DFU_MODE = 2299,
            UPDATE_FAILED = 2291,
            UPDATE_SUCCESSFUL = 2290,
            PATCH_VERIFICATION_FAILED = 2306,
            FAILED_TO_HANDLE_PATCH_FILE = 2307,
            INVALID_PATCH_FILE = 2308,
            PATCH_FILE_EMPTY = 2309,
            ANOTHER_HID_DEVICE_RUNNING = 2310,
            DEVICE_NOT_CONNECTED = 2311,
            AGENT_EXCEPTION = 2287,
            REFRESHUI = 2526,
            CALLBACK_INIATILIZATION_DONE = 2324,
            CALLBACK_SHUTDOWN_DONE = 2325,
            CALLBACK_HEARTBEAT_DONE = 2326,
            CALLBACK_UPDATE_DONE = 2327,
            DEVICE_CHANGE = 537,
            UPDATES_AVAILABLE = 2328,
            UPDATE_AVAILABLE_FORCE = 2329,
            FWUEVT_DECT_BASE_UPDATE_SUCCESSFUL = 2312,
            FWUEVT_DECT_HS_UPDATE_SUCCESSFUL = 2313,
            UPDATE_AVAILABLE_FORCE_AGENT = 2330,
            BASE_CHECKING = 2331,
            BASE_WRITING = 2332,
            BASE_VERIFYING = 2333,
            HS_IDLE = 2334,
            HS_CHECKING = 2335,
            HS_WRITING = 2336,
            HS_VERIFYING = 2337,
            CALLBACK_PUT_HEADSET_ON_CRADLE = 2360,
            FWUEVT_REBOOT_DEVICE = 2280,
            CALLBACK_PAIRED_DEVICE_NOTIFICATION = 2340,
            TRIGGER_DUPLEX_DEVICE_UPDATE = 2527,
            CALLBACK_REMOVE_FORCE_POPUP_NOTIFICATION = 2341,
            CALLBACK_CHECK_FOR_UPDATE_FAILED = 2343,
            CALLBACK_UPDATE_AVAILABLE_CFU = 2344,
            CALLBACK_DOWNLOADING_CFU = 2345,
            CALLBACK_NO_UPDFATES_CFU = 2346,
            CALLBACK_CHECK_FOR_UPDATES_CANCELLED = 2347,
            MSG_NOT_IN_DEVICE_LIST = 33,
            CALLBACK_SHOW_HS_PROGRESS_BAR = 2348,
            CALLBACK_CONFIG_SUCCESS = 2349,
            CALLBACK_CONFIG_FAILED = 2350,
            FWUEVT_UPDATE_IN_PROGRESS = 2339,
            FWUEVT_PICUPDATE_IN_PROGRESS = 2342,
            /// <summary>
            /// 2400 is also assigned to FWUEVT_UPDATE_ACTIVATION below, so both names compare
            /// equal, a switch cannot list both as case labels, and converting 2400 back to a name
            /// may produce either one.
            /// </summary>
            FWUEVT_OTAUPDATE_ACTIVATION = 2400,
            CALLBACK_SHOW_MOMO_UPDATE_POPUP = 2353,
            CALLBACK_CLOSE_MOMO_UPDATE_POPUP = 2354,
            CALLBACK_DEVICE_IN_CALL = 2355,
            CALLBACK_DEVICE_IN_CALL_CONFIG = 2356,
            CALLBACK_CC_REDIAL = 2357,
            CALLBACK_CC_STATE_CHANGE = 2358,
            CALLBACK_CC_REDIAL_FAILED = 2361,
            CALLBACK_INCORRECT_FILENAME = 2362,
            CALLBACK_MULTIPLE_RECOVERY_FOUND = 2367,
            CALLBACK_RECOVERY_DEV_IN_DFU = 2368,
            CALLBACK_FileNotFound_CONTACT_ADMIN = 2369,
            CALLBACK_MAJORFIRMWARE_DOWNGRADE = 2363,
            CALLBACK_SHOW_HSU_NOTIFICATION = 2364,
            CALLBACK_TRANSFER_CALL = 2365,
            CALLBACK_CLOSE_RECOVERY_POPUP = 2370,
            /// <summary>
            /// Shares 2400 with FWUEVT_OTAUPDATE_ACTIVATION, so a check against either name also
            /// matches the other.
            /// </summary>
            FWUEVT_UPDATE_ACTIVATION = 2400,
            CALLBACK_SIDETONE_MUTESTATUS_TOGGLED = 2528,
            FWUEVT_OTAU_BATTERY_LOW = 2402,
            CALLBACK_DEVICEBUSY_POPUP = 2372,
            CALLBACK_SP30VPUPDATE_FAILURE = 2373,
            CALLBACK_OTAU_VPCONFIG_SUCCESS = 2403,
            CALLBACK_OTAU_VPCONFIG_FAILED = 2404,
            CALLBACK_DEVICEBUSYFORUPDATE_POPUP = 2374,
            CALLBACK_VPNOTAVAILABLE_POPUP = 2375,
            CALLBACK_Voice_Prompt_Activation = 2376,
            CALLBACK_LOCK_TOGGLED = 2378,
            CALLBACK_INIATILIZATION_FAILED = 2379,
            CALLBACK_UI_SILENTUPDATE_START = 2530,
            /// <summary>
            /// A member added after this one without a number would take 2533, one more than the
            /// preceding member's value.
            /// </summary>
            CALLBACK_UI_RESTART_SERVICE_SUCCESS = 2532,
        }

        /// <summary>
        /// Enum to hold the different appearances for the Launcher Icon
        /// </summary>
        public enum IconState
        {
            /// <summary>
            /// Zero is the default for an enum, so an unassigned IconState reads as HSNotConnected.
            /// </summary>
            HSNotConnected = 0,
            HSIdle = 1,
            HSInUse = 2,
            HSMuted = 3,
            HSCallOnHold = 4,
            NoLoggedSP = 5
        }
        /// <summary>
        /// Enum to hold the ModicAccessory reboot device configuration properties.
        /// </summary>
        public enum ModiRebootConfigs
        {
            /// <summary>
            /// An unassigned ModiRebootConfigs holds 0 and so reads as Desk_Phone_Mode_Modi.
            /// </summary>
            Desk_Phone_Mode_Modi = 0,
            Audio_Quality_Modi = 1,
            HID_Commands_Modi = 2,
            USB_Port_Modi = 3
        }

        /// <summary>
        /// Enum to hold the boolean constant for device reboot.
        /// </summary>
        public enum IsConfigForDeviceReboot
        {
            /// <summary>
            /// YES is 0, so a default or unassigned IsConfigForDeviceReboot means YES, and casting
            /// a bool-style 1 for true would give NO.
            /// </summary>
            YES = 0,
            NO = 1
        }
    }
}
