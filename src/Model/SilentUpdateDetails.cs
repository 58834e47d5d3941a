/*
 * Pairs a device ID string with a new version string, with no checks.
 */
namespace HeadSetupProUI.Model
{
    public class SilentUpdateDetails
    {
        public string DeviceID { get; set; }

        public string NewVersion { get; set; }
    }
}
