/*
 * Reads the device list from a JSON config file, shows recovery and message popups, and turns JSON
 * events from the agent into UI actions. GetDeviceRecoveryPopupWindow filters the configured
 * products and maps them through GetRecoveryDeviceListForUpdate into entries that pair a name with
 * an image. It then returns whatever the user picks in a modal window.
 * ShowDeviceRecoveryMessageWindow gets a message and window height for a numeric code from
 * GetDeviceRecoveryMessage, and queues at most one message window at a time. NewCallbackUI parses
 * an incoming event and its nested payload, then runs a switch on the UI dispatcher that shows
 * balloons or message windows, refreshes settings, or starts a silent update. Each popup is
 * tracked in a field that its Closing handler sets back to null, and that null decides whether a
 * new one may open.
 */
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;
using HeadSetupProUI.View;
using HeadSetupProUI.Properties;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using HeadSetupProUI.PopupWindows;
using System.Windows.Threading;
using HeadSetupProUI.Constants;
using HeadSetupProUI.ViewModel;
using System.Windows.Media.Imaging;
using System.Collections.ObjectModel;
using System.Windows.Shapes;
using System.ComponentModel;
using Xceed.Wpf.Toolkit;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using System.IO.Compression;
using System.Diagnostics;

namespace HeadSetupProUI.ViewModel
{
    public partial class MainWindowViewModel : Model.ViewModelBase
    {
        /// <summary>
        ///  Gets the DeviceInfoConfig File info After Reading Config File Content
        /// </summary>
        /// <returns></returns>
        public List<DeviceInfoConfig> GetProductsFromDeviceInfoConfigFile()
        {
            // Starts as null so that a failed read or parse falls through to the empty list
            // returned at the end.
            List<DeviceInfoConfig> _productTypeList = null;
            try
            {
                CommonService.LogMsg("Reading Products From DeviceInfoConfig File");
                string fileContent = string.Empty;
                string filePath = string.Empty;

                // The config folder sits under pathTillNamespace; when the folder is absent,
                // filePath stays empty and File.Exists below returns false for it.
                string configDirectory = System.IO.Path.Combine(pathTillNamespace, "Fenlanix", "HeadSetup Pro", "Config");

                if (Directory.Exists(configDirectory))
                {
                    filePath = System.IO.Path.Combine(configDirectory, "DeviceInfoConfig.txt");
                }
                if (File.Exists(filePath) && filePath != null)
                {
                    using (var reader = new StreamReader(filePath, Encoding.UTF8))
                    {
                        // Trailing whitespace and newlines are trimmed before the text reaches the
                        // JSON parser, which expects an array of DeviceInfoConfig objects.
                        fileContent = reader.ReadToEnd().TrimEnd();
                    }
                }
                // When the directory or file is missing, fileContent stays empty and deserializing
                // it yields null; that, like any exception, gives callers an empty list.
                _productTypeList = JsonConvert.DeserializeObject<List<DeviceInfoConfig>>(fileContent);
            }
            catch (Exception ex)
            {
                // Errors are logged with message and stack trace rather than rethrown, so a
                // malformed file does not stop callers such as GetDeviceRecoveryPopupWindow.
                CommonService.LogError("GetProductsFromDeviceInfoConfigFile: " + ex.Message + ex.StackTrace);
            }
            // The result is never null, so callers can enumerate it without a null check.
            return _productTypeList ?? new List<DeviceInfoConfig>();
        }

        /// <summary>
        /// Clearing the field when the window closes lets the next GetDeviceRecoveryPopupWindow
        /// call build a fresh window, since it only builds one while the field is null.
        /// </summary>
        private void recoveryDeviceWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            recoveryDeviceWindow = null;
        }

        /// <summary>
        /// Clears the tracked message window on close so ShowDeviceRecoveryMessageWindow may open
        /// another.
        /// </summary>
        private void deviceRecoveryMessageWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            deviceRecoveryMessageWindow = null;
        }

        /// <summary>
        /// The predicate selects which configured products are offered for recovery. The result is
        /// null when the user cancels, makes no update choice, or a recovery window is already
        /// open.
        /// </summary>
        public UpdateInfo GetDeviceRecoveryPopupWindow(Func<DeviceInfoConfig, bool> condition)
        {
            // The config file is read again on every call, so edits to it show up the next time
            // the popup is requested.
            List<DeviceInfoConfig> _listOfProducts = GetProductsFromDeviceInfoConfigFile().Where(condition).ToList();
            UpdateInfo _selectedRecoveryDevice = null;
            // Invoke runs the popup inline on this thread's dispatcher and PopUpWindow shows it
            // modally, so the user's choice is known when this method returns.
            Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Send, new Action(() =>
            {
                // While a recovery window is still tracked, nothing is shown and the method
                // returns null.
                if (recoveryDeviceWindow == null)
                {
                    List<DeviceRecovery> _listOfRecoveryImages = GetRecoveryDeviceListForUpdate(_listOfProducts);

                    // The recovery view model is created once and reused; its product list is
                    // refilled on each call with the devices gathered now.
                    if (drvm == null)
                    {
                        drvm = new DeviceRecoveryViewModel();
                    }
                    drvm.RecoverableProducts = new ObservableCollection<DeviceRecovery>(_listOfRecoveryImages);
                    // The window gets the shared view model, so it shows the product list just
                    // assigned.
                    recoveryDeviceWindow = new DeviceRecoveryWindow(drvm);
                    // Subscribing before PopUpWindow makes sure the field is cleared once the user
                    // closes the window.
                    recoveryDeviceWindow.Closing += recoveryDeviceWindow_Closing;
                    CommonService.PopUpWindow(recoveryDeviceWindow);
                    // Both flags are read as static state of the window class after the modal
                    // PopUpWindow returns with the user's choice.
                    if (!DeviceRecoveryWindow.IsBtnCancelClicked && DeviceRecoveryWindow.IsBtnUpdateClicked)
                    {
                        // The selection is copied only when Update, not Cancel, was the button
                        // used.
                        _selectedRecoveryDevice = DeviceRecoveryWindow._selectedDevice;
                    }
                }
            }));
            return _selectedRecoveryDevice;
        }

        /// <summary>
        /// Get recovery Device list for JSON update
        /// </summary>
        /// <param name="_productList"></param>
        /// <returns></returns>
        public List<DeviceRecovery> GetRecoveryDeviceListForUpdate(List<DeviceInfoConfig> _productList)
        {
            DeviceRecovery _device = null;
            string _imagePath = string.Empty;
            // The list is kept across calls and cleared on each, so every product appears once.
            if (_recoveryDeviceList == null)
            {
                _recoveryDeviceList = new List<DeviceRecovery>();
            }
            _recoveryDeviceList.Clear();
            // Each product yields one entry with an image and a display name; an empty product
            // list returns the cleared, empty list.
            foreach (var _productItem in _productList)
            {
                _device = new DeviceRecovery();
                // The image is looked up by the raw friendly name, so a name "ABC_12" expects a
                // file ABC_12.png in the update images folder.
                _imagePath = pathTillNamespace +
                    "\\Fenlanix\\HeadSetup Pro\\" +
                    "Images\\UpdatesImages\\" + _productItem.USB_userfriendly_Name + ".png";

                if (File.Exists(_imagePath))
                {
                    _device.ProductImage = new BitmapImage(new Uri(_imagePath));
                }
                else
                {
                    // A product without its own PNG falls back to the shared default image.
                    _device.ProductImage = new BitmapImage(new Uri(defaultDeviceImagePath));
                }
                // The display name drops trailing spaces and turns underscores into spaces, so
                // "ABC_12 " shows as "ABC 12".
                _device.ProductName = _productItem.USB_userfriendly_Name.TrimEnd().Replace('_', ' ');

                _recoveryDeviceList.Add(_device);
            }
            // The returned list is the shared field itself, so a later call clears and refills the
            // list that earlier callers hold.
            return _recoveryDeviceList;
        }

        /// <summary>
        /// Maps a message code to a resource string and a window height. The height defaults to
        /// 150, and only the ringtone case (250) and code 21453 (200) change it.
        /// </summary>
        private void GetDeviceRecoveryMessage(int MsgCode, out string message, out int windowHeight)
        {
            windowHeight = 150;
            switch (MsgCode)
            {
                case (int)RecoveryDevice.DeviceEnteringIntoDFU:
                    message = Properties.Resources.DeviceRecoveryMessage;
                    break;
                case (int)RecoveryDevice.MultipleRecoveryDeviceFound:
                    message = Properties.Resources.MultipleRecoveryDevicesConnectedMsg;
                    break;
                case (int)RecoveryDevice.UnableToContinueWithUpgradeProcess:
                    message = Properties.Resources.FileNotFound_ContactAdminMsg;
                    break;
                case (int)RecoveryDevice.RingtoneUpgradeFailed:
                    message = Properties.Resources.IncorrectRingtoneFilenameMsg;
                    windowHeight = 250;
                    break;
                case (int)RecoveryDevice.Sp30VoicePromptLanguageUpdateFailed:
                    message = Properties.Resources.SP30VPUPDATE_FAILURE_MSG;
                    break;
                // This literal code, not a RecoveryDevice member, selects BTNameErrorMsg with a
                // taller window.
                case 21453:
                    message = Properties.Resources.BTNameErrorMsg;
                    windowHeight = 200;
                    break;
                case (int)RecoveryDevice.DeviceBusyFailureForConfig:
                    message = Properties.Resources.CallBack_DeviceBusy_Msg;
                    break;
                case (int)RecoveryDevice.DeviceBusyFailureForUpgrade:
                    message = Properties.Resources.CallBack_DeviceBusyforUpdate_Msg;
                    break;
                // Codes 531694 and 51694 are the literals NewCallbackUI passes for its two
                // incompatible-device events; they pick the no-update and update-available texts.
                case 531694:
                    message = Properties.Resources.UpdateUnavailable_IncompatibleDevice_Msg;
                    break;
                case 51694:
                    message = Properties.Resources.UpdateAvailable_IncompatibleDevice_Msg;
                    break;
                default:
                    // Any unmatched code gives the low-battery alert, prefixed with the current
                    // device's product name when UpdatesViewModel.currentDevice is set.
                    message = (UpdatesViewModel.currentDevice != null) ? UpdatesViewModel.currentDevice.ProductName + " " + Properties.Resources.LOWBATTERY_ALERT_MSG : Properties.Resources.LOWBATTERY_ALERT_MSG;
                    break;
            }
        }
        /// <summary>
        /// Both callers in NewCallbackUI pass true for the flag, which goes unchanged to the
        /// message window.
        /// </summary>
        public void ShowDeviceRecoveryMessageWindow(bool _isMultipleRecoveryFound, int code)
        {
            string _message = string.Empty;
            // Width is fixed at 300, while wHeight is overwritten by the out value from
            // GetDeviceRecoveryMessage.
            int wWidth = 300;
            int wHeight = 150;
            GetDeviceRecoveryMessage(code, out _message, out wHeight);
            // The check runs before the work is queued and again when it runs, so two calls that
            // arrive before the first window is created open only one window.
            if (deviceRecoveryMessageWindow == null)
            {
                // BeginInvoke queues the work on the calling thread's dispatcher and returns at
                // once, so this method does not wait for the window. The message and size are
                // captured by the lambda.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                {
                    if (deviceRecoveryMessageWindow != null) return;
                    // A new DRMessageWindowViewModel is created for each window, so no view-model
                    // state carries over between messages.
                    deviceRecoveryMessageWindow = new DeviceRecoveryMessageWindow(_message, _isMultipleRecoveryFound, new DRMessageWindowViewModel(), wWidth, wHeight);
                    deviceRecoveryMessageWindow.Closing += deviceRecoveryMessageWindow_Closing;
                    CommonService.PopUpWindow(deviceRecoveryMessageWindow);
                }));
            }
        }

        /// <summary>
        /// Clears the tracked notification window when it closes.
        /// </summary>
        private void hSUNotificationWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            hSUNotificationWindow = null;
        }

        /// <summary>
        /// Takes an agent event as a JSON string whose Payload property is itself a JSON string
        /// holding a list of PayloadDetails.
        /// </summary>
        public void NewCallbackUI(string incomingEvent)
        {
            GenericEventMapper genericEvent;
            try
            {
                List<PayloadDetails> payloadDetails = null;
                try
                {
                    // A JSON literal null yields a null object here, and reading its Payload then
                    // throws into the catch below, just as malformed text does.
                    genericEvent = JsonConvert.DeserializeObject<GenericEventMapper>(incomingEvent);
                    if (!String.IsNullOrWhiteSpace(genericEvent.Payload))
                    {
                        payloadDetails = JsonConvert.DeserializeObject<List<PayloadDetails>>(genericEvent.Payload);
                    }
                }
                catch (Exception ex)
                {
                    CommonService.LogError("Error while Deserializing genericEvent received as JSON string : " + ex.Message + ex.StackTrace);
                    // If either parse fails, the event is replaced with a placeholder subtype that
                    // no case matches, so only the default log line runs and payloadDetails stays
                    // null.
                    genericEvent = new GenericEventMapper
                    {
                        EventType = "default_generic_event",
                        EventSubType = "default_generic_event"
                    };
                }

                // Invoke runs the handler synchronously on the UI thread, and any exception the
                // handler throws comes back here to be logged by the outer catch.
                Application.Current.Dispatcher.Invoke(new Action(() => HandleGenericEvent()));

                /// <summary>
                /// Handle the payload in WPF UI
                /// </summary>

                void HandleGenericEvent()
                {
                    // Only EventSubType drives the dispatch; EventType is not read here.
                    switch (genericEvent.EventSubType) //EventSubType
                    {
                        case "Mute_Notification":
                            CommonService.LogMsg("Event: Mute_Notification - Recieved from Agent.");
                            DisplayBallonPopup(Properties.Resources.Mute_Notification_Msg);
                            break;

                        case "LowBattery_Alert_Indication":
                            CommonService.LogMsg("Event: LowBattery_Alert_Indication - Recieved from Agent.");
                            // Code 0 reaches the default branch of GetDeviceRecoveryMessage, and
                            // so the low-battery text, unless a RecoveryDevice member has that
                            // value.
                            ShowDeviceRecoveryMessageWindow(true, 0);
                            break;

                        case "Voice_Prompt_Activation":
                            CommonService.LogMsg("Event: Voice_Prompt_Activation - Recieved from Agent.");
                            SettingsViewModel.VoicePromptLanguageChangeCallback();
                            break;

                        case "Voice_Prompt_Change_Success":
                            CommonService.LogMsg("Event: Voice_Prompt_Change_Success - Recieved from Agent.");
                            // The pending-callback flag is cleared before the settings page is
                            // rebuilt from connectedDevices, and then the success text is shown.
                            HeadSetupProUI.ViewModel.SettingsViewModel.IsVPLangChangeCallbackOccured = false;
                            SettingsViewModel.UpdateSettingsPage(connectedDevices);
                            DisplayBallonPopup(HeadSetupProUI.ViewModel.SettingsViewModel.VP_LanguageChange_Success_Msg);
                            break;

                        case "Voice_Prompt_Change_Failed":
                            CommonService.LogMsg("Event: Voice_Prompt_Change_Failed - Recieved from Agent.");
                            DisplayBallonPopup(Properties.Resources.VP_ChangeFailed_Msg);
                            HeadSetupProUI.ViewModel.SettingsViewModel.IsVPLangChangeCallbackOccured = false;
                            SettingsViewModel.UpdateSettingsPage(connectedDevices);
                            break;

                        case "No_Update_Available_For_Incompatible_Device":
                            CommonService.LogMsg("Event: No_Update_Available_For_Incompatible_Device - Recieved from Agent.");
                            // When a safe-mode device's DeviceId appears among the payload values,
                            // the event is only logged. Otherwise the incompatible-device message
                            // opens unless a silent or cloud update is running.
                            if (UpdatesViewModel.safeModeUpdateDeviceList != null &&  UpdatesViewModel.safeModeUpdateDeviceList.Count > 0)
                            {
                                // Each payload entry's Value is compared with the DeviceId of
                                // every safe-mode device in the list.
                                if (UpdatesViewModel.safeModeUpdateDeviceList.Any(x => payloadDetails.Select(y => y.Value).Contains(x.DeviceId)))
                                {
                                    CommonService.LogMsg($"Device found for {genericEvent.EventSubType}");
                                    // This break leaves the whole switch, so the popup below is
                                    // skipped.
                                    break;
                                }
                            }
                            // No popup is shown while a silent update runs or a cloud update has
                            // started.
                            if (!UpdateViewModel.IsSilentUpdate && !UpdatesViewModel.IsCloudUpdateStarted)
                            {
                                ShowDeviceRecoveryMessageWindow(true, 531694);
                            }
                            break;

                        case "Update_Available_For_Incompatible_Device":
                            CommonService.LogMsg("Event: Update_Available_For_Incompatible_Device - Recieved from Agent.");
                            // Works like the check in the case above, but a miss shows the
                            // update-available text through code 51694.
                            if (UpdatesViewModel.safeModeUpdateDeviceList != null && UpdatesViewModel.safeModeUpdateDeviceList.Count > 0)
                            {
                                if (UpdatesViewModel.safeModeUpdateDeviceList.Any(x => payloadDetails.Select(y => y.Value).Contains(x.DeviceId)))
                                {
                                    CommonService.LogMsg($"Device found for {genericEvent.EventSubType}");
                                    break;
                                }
                            }
                            if (!UpdateViewModel.IsSilentUpdate && !UpdatesViewModel.IsCloudUpdateStarted)
                            {
                                ShowDeviceRecoveryMessageWindow(true, 51694);
                            }
                            break;

                        case "SilentUpdate": //Silent Update
                            CommonService.LogMsg("Event: SilentUpdate - Recieved from Agent.");
                            // The parsed payload list, which is null when no Payload was sent,
                            // goes to SilentUpdateStart before the progress bar is restarted.
                            SilentUpdateStart(payloadDetails);

                            CommonService.LogMsg($"Event {AgentEventMap.EventMap.SHOW_PROGRESS_BAR} - Show Progress Bar " + " value1 0 " + " value2 0");
                            UpdateViewModel.StartProgressBar();//to bring back the progress bar after agent process start for silent update.
                            break;

                        default:
                            // Unknown subtypes, including the placeholder set after a parse
                            // failure, are only logged.
                            CommonService.LogMsg("Event: " + genericEvent.EventSubType + " - Recieved from Agent.");
                            break;
                    }
                }

            }
            catch (Exception ex)
            {
                // Catches failures from the handler or the dispatcher call; the event is logged
                // and dropped without a retry.
                CommonService.LogError("NewCallbackUI : " + ex.Message + ex.StackTrace);
            }
        }
    }
}
