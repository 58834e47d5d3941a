using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using HeadSetupProUI.Constants;
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;
using HeadSetupProUI.ViewModel;
using Newtonsoft.Json;
using Xunit;
using static HeadSetupProUI.Constants.AgentEventMap;

namespace HeadSetupProUI.Tests
{
    /// <summary>
    /// The jobs that talk to the agent, through the program's own [DllImport] declarations and
    /// callback delegates. The agent is the stand-in (stubs/WebToolAgent) listing devices.json
    /// (agent.runsettings). It is one per process, so these tests share one class and run in turn.
    /// </summary>
    public class AgentTests
    {
        static readonly BlockingCollection<EventMap> events = new BlockingCollection<EventMap>();
        static readonly BlockingCollection<string> genericEvents = new BlockingCollection<string>();
        static readonly ConcurrentDictionary<EventMap, int> lastValue1 = new ConcurrentDictionary<EventMap, int>();
        // Kept in static fields, as MainWindowViewModel keeps its own, while the agent may call them.
        static readonly MainWindowViewModel.CallbackDelegate callback = (msg, value1, value2) =>
        {
            lastValue1[(EventMap)msg] = (int)value1;
            events.Add((EventMap)msg);
        };
        static readonly MainWindowViewModel.NewCallbackDelegate callbackNew = incomingEvent => genericEvents.Add(incomingEvent);

        /// <summary>As SetWndProc: callbacks, then the agent started, which reads the device file afresh.</summary>
        public AgentTests()
        {
            MainWindowViewModel.ISetUICallBack(callback);
            MainWindowViewModel.IStartAgentThread(callbackNew);
            MainWindowViewModel.IInitializeAgentAsync();
            // Its events, and what an earlier test started, end first.
            while (events.TryTake(out _, 300) || genericEvents.TryTake(out _)) { }
        }

        /// <summary>The agent's events up to and including last (or all that came within 5 s).</summary>
        static List<EventMap> EventsUntil(EventMap last)
        {
            var received = new List<EventMap>();
            while (events.TryTake(out var e, 5000))
            {
                received.Add(e);
                if (e == last)
                    break;
            }
            return received;
        }

        static List<DeviceInfo> ConnectedDevices() =>
            JsonConvert.DeserializeObject<List<DeviceInfo>>(MainWindowViewModel.IExposeDatatoUI());

        [Fact] // Job 1: SetWndProc hands the agent its callbacks and starts it; then what the device list implies.
        public void Start_AgentReportsInitializationWithCallControlThenRefreshAndListState()
        {
            MainWindowViewModel.IInitializeAgentAsync();

            Assert.Equal(new[] { EventMap.CALLBACK_INIATILIZATION_DONE, EventMap.REFRESHUI, EventMap.CALLBACK_CC_STATE_CHANGE, EventMap.UPDATES_AVAILABLE,
                EventMap.CALLBACK_MULTIPLE_RECOVERY_FOUND, EventMap.UPDATE_AVAILABLE_FORCE }, EventsUntil(EventMap.UPDATE_AVAILABLE_FORCE));
            Assert.Equal(1, lastValue1[EventMap.CALLBACK_INIATILIZATION_DONE]); // CallbackUI: value1 == 1 means call control is available
            Assert.Equal((int)IconState.HSIdle, lastValue1[EventMap.CALLBACK_CC_STATE_CHANGE]); // ChangeIconState
        }

        [Fact] // Job 2: GetConnectedDevices reads IExposeDatatoUI's JSON into List<DeviceInfo>.
        public void DeviceList_AgentJsonReadsIntoDeviceInfo()
        {
            var devices = ConnectedDevices();
            DeviceInfo headset = devices.Single(d => d.deviceId == "A1");

            Assert.Equal(("Headset A", "1.0", 5, true, "B1"),
                (headset.deviceName, headset.firmwareVersion, headset.ifwAdapter, headset.iIsUsb, headset.baseDeviceId));
            // Configs carry their preference; a blank one reads as the user's (ConfigurationPreferenceEnumConverter).
            Assert.Equal(new[] { ConfigurationPreference.User, ConfigurationPreference.Tenant },
                JsonConvert.DeserializeObject<List<Configuration>>(headset.configs).Select(c => c.Preference));
            // The UI tells devices apart by their paths (a disconnect, the update pages).
            Assert.Equal(devices.Count, devices.Select(d => d.devicePath).Where(p => !string.IsNullOrEmpty(p)).Distinct().Count());
        }

        [Fact] // Job 5: StartCloudUpdate -> IDeviceUpdateAsync with no file; progress and result events.
        public void CloudUpdate_DownloadsUploadsAndSucceeds()
        {
            MainWindowViewModel.IDeviceUpdateAsync(string.Empty, "B1", string.Empty, CodeConstants.CloudUpdateMode, false);

            Assert.Equal(new[] { EventMap.SHOW_PROGRESS_BAR, EventMap.DEVICE_START_DOWNLOAD, EventMap.FW_DOWNLOAD_COMPLETED,
                EventMap.DEVICE_START_UPLOAD, EventMap.FW_UPLOAD_COMPLETED, EventMap.UPDATE_SUCCESSFUL, EventMap.ENABLE_OK_BUTTON },
                EventsUntil(EventMap.ENABLE_OK_BUTTON));
        }

        [Fact] // Job 6: StartLocalUpdate -> IDeviceUpdateAsync with the chosen file; nothing is downloaded.
        public void UpdateFromFile_UploadsTheChosenFile()
        {
            string file = Path.GetTempFileName();
            try
            {
                MainWindowViewModel.IDeviceUpdateAsync(file, "A1", string.Empty, CodeConstants.LocalUpdateMode, false);

                var received = EventsUntil(EventMap.ENABLE_OK_BUTTON);
                Assert.Contains(EventMap.UPDATE_SUCCESSFUL, received);
                Assert.DoesNotContain(EventMap.DEVICE_START_DOWNLOAD, received);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact] // Job 8: a recovery choice from DeviceInfoConfig.txt (UpdatesViewModel's filter) recovers the connected recovery device; so does a file.
        public void Recovery_ChoiceFromDeviceInfoConfigRecoversTheRecoveryDevice()
        {
            var choices = RuleTests.DeviceInfoConfigProducts().Where(x => x.FWAdapter == DeviceAdapterEnum.Duplex_BT.ToString()
                || (x.FWAdapter == DeviceAdapterEnum.Capricon.ToString() && x.USB_userfriendly_Name != CodeConstants.FenlanixUpgradeDeviceName));
            string shownName = choices.Single().USB_userfriendly_Name.TrimEnd().Replace('_', ' ');
            string file = Path.GetTempFileName();
            try
            {
                MainWindowViewModel.IRecoverDeviceAsync(string.Empty, shownName, CodeConstants.CloudUpdateMode);
                Assert.Contains(EventMap.UPDATE_SUCCESSFUL, EventsUntil(EventMap.ENABLE_OK_BUTTON));
                MainWindowViewModel.IRecoverDeviceAsync(file, string.Empty, CodeConstants.LocalUpdateMode);
                Assert.Contains(EventMap.UPDATE_SUCCESSFUL, EventsUntil(EventMap.ENABLE_OK_BUTTON));
            }
            finally
            {
                File.Delete(file);
            }

            Assert.DoesNotContain(ConnectedDevices(), d => d.isRecoveryDevice);
        }

        [Fact] // Job 9: the voice prompt language is sent (IConfigVPupdate); NewCallbackUI switches on the event's sub-type.
        public void Settings_VoicePromptUpdateAnswersWithChangeSuccess()
        {
            MainWindowViewModel.IConfigVPupdate("A1");

            Assert.True(genericEvents.TryTake(out string incomingEvent, 5000));
            Assert.Equal(VOICE_PROMPT_CHANGE_SUCCESS, JsonConvert.DeserializeObject<GenericEventMapper>(incomingEvent).EventSubType);
        }

        [Fact] // Job 10: softphone settings (IExposeCCSettingstoUI) and the commercial name from MapSoftphoneNames.txt.
        public void Softphone_DefaultSoftphoneReadBackAndShownByCommercialName()
        {
            // Settings saved as the agent holds them (SettingsViewModel's declaration does not load here).
            CommonService.ISetCCConfigSettings("{\"CCConfigs\":[{\"FeatureName\":\"Default_Softphone_HSUP\",\"FeatureValue\":\"ZelvoraCall\"}],"
                + "\"SPDetails\":[{\"SPName\":\"ZelvoraCall\",\"IsCallTransferable\":true}]}");

            var read = JsonConvert.DeserializeObject<SoftPhoneSettings>(MainWindowViewModel.IExposeCCSettingstoUI());
            string defaultSoftphone = read.CCConfigs.Single(s => s.FeatureName == SP_FeatureName.Default_Softphone_HSUP.ToString()).FeatureValue;
            var commercialNames = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(RuleTests.Installed(CodeConstants.SPNameMapFile)));

            Assert.Equal("Zelvora Call", commercialNames[defaultSoftphone]);
            Assert.True(read.SPDetails.Single().IsCallTransferable);
            // A redial (CALLBACK_CC_REDIAL) names the default softphone.
            var redial = new StringBuilder(4096);
            MainWindowViewModel.IExposeRedialDatatoUI(redial);
            Assert.Equal(defaultSoftphone, redial.ToString());
        }

        [Fact] // Job 11: the paired device list a device's config holds (SettingsViewModel -> ManagePairedDeviceWindow).
        public void PairedDevices_ListFromTheDeviceConfig()
        {
            var paired = PairedDevices("C1").Single();

            // DeviceSetting.GetPairingList: the name is hex UTF-8, "1" shows the lock.
            Assert.Equal(("Phone", "1", 2), (CommonService.ConvertHexToString(paired.DeviceName, Encoding.UTF8), paired.LockedStatus, paired.Data));
        }

        static List<Configuration> Configs(string deviceId) =>
            JsonConvert.DeserializeObject<List<Configuration>>(ConnectedDevices().Single(d => d.deviceId == deviceId).configs);

        static List<PairedDeviceData> PairedDevices(string deviceId) => JsonConvert.DeserializeObject<List<PairedDeviceData>>(
            Configs(deviceId).Single(c => c.FeatureName == SelectedFeatureName.Pairing_List_Handling_Duplex_BT.ToString()).FeatureValue);

        [Fact] // Job 14: the agent logs where LogFileKeyCmd opens %ProgramData%\Fenlanix\HeadSetup Pro\Logs\HeadSetupPro.log.
        public void Logs_LogLinesGoToTheFileTheOptionsMenuOpens()
        {
            string line = "log test " + Guid.NewGuid();
            CommonService.IUILog(line);

            string path = Path.GetFullPath(Environment.GetEnvironmentVariable("ProgramData")
                + (CodeConstants.LogsPath + CodeConstants.HeadSetupProLogFile).Replace('\\', Path.DirectorySeparatorChar));
            Assert.Contains(line, File.ReadAllText(path));
        }

        [Fact] // Job 17: at CALLBACK_SHUTDOWN_DONE the UI releases the agent (IServiceIntfReleaseInstance); no events follow.
        public void Exit_ReleasedAgentSendsNoMoreEvents()
        {
            MainWindowViewModel.IServiceIntfReleaseInstance();
            MainWindowViewModel.IInitializeAgentAsync();

            Assert.False(events.TryTake(out _, 500));
        }
    }
}
