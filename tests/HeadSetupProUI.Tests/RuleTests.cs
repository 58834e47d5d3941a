using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using HeadSetupProUI.Constants;
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;
using HeadSetupProUI.Properties;
using HeadSetupProUI.ViewModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace HeadSetupProUI.Tests
{
    /// <summary>
    /// The rules the jobs rest on where the job itself runs through WPF or Windows Forms (which do
    /// not load here): the program's data files, models, strings and helpers, and their error paths.
    /// </summary>
    public class RuleTests
    {
        /// <summary>A file of src/ProgramData/Config as installed under %ProgramData% (copied beside the tests).</summary>
        public static string Installed(string fileName) =>
            Path.Combine(AppContext.BaseDirectory, "ProgramData", "Fenlanix", "HeadSetup Pro", "Config", fileName);

        /// <summary>DeviceInfoConfig.txt read as GetProductsFromDeviceInfoConfigFile reads it.</summary>
        public static List<DeviceInfoConfig> DeviceInfoConfigProducts() =>
            JsonConvert.DeserializeObject<List<DeviceInfoConfig>>(File.ReadAllText(Installed(CodeConstants.DeviceInfoConfigFile), Encoding.UTF8).TrimEnd());

        [Fact] // Job 3: the Home tab's Try again button clears the Try again state.
        public void Home_TryAgainClearsTheTryAgainState()
        {
            var home = new HomeViewModel { IsTryAgainButton = true };
            var changed = new List<string>();
            home.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            home.TryAgainCmd.Execute(null);

            Assert.False(home.IsTryAgainButton);
            Assert.Contains("TryAgainButtonVisibility", changed);
        }

        [Fact] // Job 4: Details and Updates rows show what a device is paired with (GetPairedDevices).
        public void Details_PairedDevicesOnBothSidesWithBluetoothNameAndNoRecoveryDevice()
        {
            var devices = JsonConvert.DeserializeObject<List<DeviceInfo>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "devices.json")));

            Assert.Equal(new[] { "Base B" }, CommonService.GetPairedDevices("B1", "A1", devices));
            Assert.Equal(new[] { "Headset A (Hi)" }, CommonService.GetPairedDevices(null, "B1", devices));
        }

        [Fact] // Job 7: HandleCheckforUpdates tells the agent's check results apart by their texts.
        public void CheckForUpdates_StatusTextsDiffer()
        {
            var texts = new[] { Resources.DownloadingUpdates, Resources.UpToDate, Resources.UpdatesAvailable, Resources.UpdateFailed, Resources.CancellingDownload };

            Assert.All(texts, t => Assert.False(string.IsNullOrWhiteSpace(t)));
            Assert.Equal(texts.Length, texts.Distinct().Count());
        }

        [Fact] // Job 9: the ringtone upload's progress (UpdatesViewModel.StartProgressBar) is shown in the group named Ringtone.
        public void Settings_RingtoneUploadIsInTheRingtoneGroup()
        {
            var upload = JArray.Parse(File.ReadAllText(Installed(CodeConstants.DeviceSettingsFile))).SelectTokens("$..Settings[*]")
                .Single(s => (string)s["ControlType"] == "Upload");

            Assert.Equal(CodeConstants.RingtoneFeatureName, Resources.ResourceManager.GetString((string)upload["FeatureGroupName"]));
        }

        [Fact] // Job 12: the busy light values the tray and options menu send are the ones the settings offer.
        public void BusyLight_MenuValuesAreTheSettingsFeatureValues()
        {
            var setting = JArray.Parse(File.ReadAllText(Installed(CodeConstants.DeviceSettingsFile))).SelectTokens("$..Settings[*]")
                .Single(s => (string)s["FeatureName"] == SP_FeatureName.Busy_Light_Integration_Level_HSUP.ToString());

            Assert.Equal(new[] { CodeConstants.Manual_Red_Busy_Light_HSUP, CodeConstants.Manual_Yellow_Busy_Light_HSUP, CodeConstants.Manual_Green_Busy_Light_HSUP,
                CodeConstants.Automatic_Busy_Light_HSUP, CodeConstants.None_Busy_Light_HSUP, CodeConstants.Off_Busy_Light_HSUP },
                setting["FeatureValues"].ToObject<string[]>());
        }

        [Fact] // Job 13: MapLanguages keys the culture map on the language names; the installer's choice is one of them.
        public void Language_NamesDifferAndTheInstallerChoiceIsOne()
        {
            var names = new[] { Resources.Danish, Resources.Dutch, Resources.English, Resources.French, Resources.German, Resources.Italian,
                Resources.Japanese, Resources.Korean, Resources.Portuguese, Resources.Russian, Resources.Spanish, Resources.Turkish };
            var installerChoice = JArray.Parse(File.ReadAllText(Installed(CodeConstants.LanguagePreferedinInstallationFile)))[0];

            Assert.Equal(names.Length, names.Distinct().Count());
            Assert.Contains((string)installerChoice[CodeConstants.LanguagePreferedTextinFile], names);
        }

        [Fact] // Job 15: the tray tooltip puts the trademark sign after "HeadSetup"; the tray icon is embedded.
        public void Tray_TooltipAndEmbeddedIcon()
        {
            // SetNotifyIcon and UpdateNotifyIcon insert GetTradeMarkSymbol's U+2122 at index 9.
            Assert.Equal("HeadSetup\u2122 Pro", Resources.HeadSetupPro.Insert(9, "\u2122"));
            Assert.Equal("HeadSetup\u2122 Pro", Resources.BallonPopupTitle.Insert(9, "\u2122"));
            Assert.Contains(typeof(CommonService).Assembly.GetManifestResourceNames(), n => n.EndsWith("." + CodeConstants.ImageTrayIcon));
        }

        [Fact] // Job 16: NewCallbackUI reads a SilentUpdate event; SilentUpdateStart reads its first payload value.
        public void SilentUpdate_EventPayloadGivesDeviceAndVersion()
        {
            // The event as the agent sends it: each level holds the next as a JSON string.
            string details = "[{\"DeviceID\":\"A1\",\"NewVersion\":\"1.1\"}]";
            string payload = "[{\"Key\":\"Devices\",\"Value\":" + JsonConvert.ToString(details) + "}]";
            string incomingEvent = "{\"EventType\":\"Notification\",\"EventSubType\":\"SilentUpdate\",\"EventMsg\":\"\",\"Payload\":" + JsonConvert.ToString(payload) + "}";

            var genericEvent = JsonConvert.DeserializeObject<GenericEventMapper>(incomingEvent);
            var payloadDetails = JsonConvert.DeserializeObject<List<PayloadDetails>>(genericEvent.Payload);
            var silentUpdate = JsonConvert.DeserializeObject<List<SilentUpdateDetails>>(payloadDetails.Select(x => x.Value).First()).Single();

            Assert.Equal(AgentEventMap.SilentUpdate, genericEvent.EventSubType);
            Assert.Equal(("A1", "1.1"), (silentUpdate.DeviceID, silentUpdate.NewVersion));
        }

        [Fact] // ConvertHexToString (Bluetooth names, ringtone names, update messages): malformed hex gives "", no error.
        public void HexNames_MalformedGivesEmpty()
        {
            Assert.Equal(string.Empty, CommonService.ConvertHexToString("486", Encoding.UTF8));
        }

        [Theory] // GetReleaseNotes: the link text only when the notes file exists, else "-".
        [InlineData(true)]
        [InlineData(false)]
        public void ReleaseNotes_LinkOnlyForAnExistingFile(bool exists)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "devices.json");

            Assert.Equal(exists ? Resources.ReleaseNotesText : "-", CommonService.GetReleaseNotes(exists ? file : file + ".missing"));
        }

        [Fact] // ConfigurationPreferenceEnumConverter: a config whose preference is null reads as the user's.
        public void Preference_NullReadsAsUser()
        {
            var config = JsonConvert.DeserializeObject<Configuration>("{\"FeatureName\":\"X\",\"Preference\":null}");

            Assert.Equal(ConfigurationPreference.User, config.Preference);
        }

        [Fact] // GetPairedDevices on no device list gives an empty list, not an error.
        public void PairedDevices_NoDeviceListGivesNone()
        {
            Assert.Empty(CommonService.GetPairedDevices("B1", "A1", null));
        }
    }
}
