/*
 * Handles the forced-update postpone prompt and the other popup windows of the updates view.
 * CheckForPostponeUpdate trims the pending force-update list to the connected devices and adds any
 * agent update. While postPoneAttemps is 1 to 3 it opens or refreshes the postpone window;
 * otherwise it starts the update itself. ShowForceUpdateForAgent gets the attempt count and
 * scheduler id, builds agentForceUpdate and asks for the devices to be checked again. The one-hour
 * timer counts down a postponement on that window, and Closing handlers clear the shared window
 * fields so the next call builds a fresh window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using HeadSetupProUI.Model;
using HeadSetupProUI.Constants;
using System.Security.Principal;
using System.IO;
using System.ComponentModel;
using HeadSetupProUI.Model.Device;
using HeadSetupProUI.PopupWindows;
using Newtonsoft.Json;
using HeadSetupProUI.Properties;

namespace HeadSetupProUI.ViewModel
{
    public partial class UpdatesViewModel : ViewModelBase
    {
        /// <summary>
        /// Works in three steps: filter forceUpdatesList, add the agent update if needed, then
        /// choose a branch from postPoneAttemps. For example, 2 shows or refreshes the prompt,
        /// while 0, a negative value or 4 goes straight to the automatic update. An empty list
        /// closes any open prompt.
        /// </summary>
        private void CheckForPostponeUpdate(List<UpdateInfo> connectedDevices)
        {
            try
            {
                CommonService.LogMsg("Check for force updates...");
                // Leaves at once while a forced update runs, so the list is neither filtered nor
                // changed under it.
                if (PostponeUpdateWindow.IsForceUpdateStarted)
                    return;

                if (forceUpdatesList != null && connectedDevices != null)
                {
                    // Keeps only entries whose DeviceId matches a connected device: a list {A, B}
                    // with connected {B, C} becomes {B}. A null connectedDevices leaves the list
                    // untouched.
                    forceUpdatesList = forceUpdatesList.Where(x => connectedDevices.Any(y => y.DeviceId == x.DeviceId)).ToList();
                }
                if (agentForceUpdate != null)
                {
                    if (forceUpdatesList == null)
                    {
                        forceUpdatesList = new List<UpdateInfo>();
                    }
                    // The agent entry is matched by a substring of ProductName, which keeps the
                    // agent update from being added a second time when an agent entry is already
                    // queued.
                    if (!(forceUpdatesList.Where(x => x.ProductName.Contains("HeadSetup")).Count() > 0))
                    {
                        forceUpdatesList.Add(agentForceUpdate);
                    }
                }

                if (forceUpdatesList != null && forceUpdatesList.Count > 0)
                {

                    // Only attempt counts 1, 2 and 3 let the user choose; every other value, zero
                    // included, falls to the automatic branch below.
                    if (postPoneAttemps > 0 && postPoneAttemps <= 3)
                    {

                        // The prompt needs the normal mode view, so it is switched on first
                        // through the options menu handler with a placeholder sender.
                        if (IsNormalModeVisible == Visibility.Collapsed)
                        {
                            object obj = new object();
                            OptionsMenuViewModel.Normal_Click(obj);
                        }

                        // A non-empty custom message selects the text constructor of the window;
                        // an empty one makes the window list the devices instead.
                        string text = getCustomText();

                        // A new window is created only when none is open. In silent mode no prompt
                        // is created, but an existing window is still refreshed in the else-if
                        // branch; with none open, nothing is shown.
                        if (postponeUpdateWindow == null && !IsSilentUpdate)
                        {
                            // Other popups are closed so they do not stack with the postpone
                            // window. The postpone window's own title is not in
                            // CloseExistingPopup's list.
                            CloseExistingPopup();

                            if (string.IsNullOrEmpty(text))
                                postponeUpdateWindow = new PostponeUpdateWindow(forceUpdatesList);
                            else
                                postponeUpdateWindow = new PostponeUpdateWindow(text);

                            // Queued at Send priority. It hooks the Closing handler that clears
                            // the field, shows the main window and moves to the updates tab. The
                            // postpone button is enabled only when no one-hour countdown is
                            // running, so a running postponement cannot be extended from this
                            // prompt.
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send,
                               new Action(() =>
                               {
                                   CommonService.LogMsg("Postpone Initialised");
                                   postponeUpdateWindow.Closing += postponeUpdateWindow_Closing;
                                   ShowMainWindow();
                                   if (!(oneHourTimer != null && oneHourTimer.IsEnabled))
                                   {
                                       postponeUpdateWindow.btnPostpone.IsEnabled = true;
                                   }
                                   else
                                   {
                                       postponeUpdateWindow.btnPostpone.IsEnabled = false;
                                   }
                                   ((MainWindow)MainWindow).SwitchToOtherTab(TabItems.TabSelectionEnum.UpdatesTab);
                                   CommonService.PopUpWindow(postponeUpdateWindow);
                               }));

                            ((Window)MainWindow).Activate();
                            // BeginInvoke returns without waiting, so these activations can run
                            // before the queued action has shown the window.
                            postponeUpdateWindow.Activate();
                        }
                        else if (postponeUpdateWindow != null)
                        {
                            ((MainWindow)MainWindow).SwitchToOtherTab(TabItems.TabSelectionEnum.UpdatesTab);
                            // The device list is refreshed only for a list-style window; a window
                            // built from custom text keeps its message.
                            if (string.IsNullOrEmpty(text))
                                postponeUpdateWindow.UpdateForceUpdateDevicesList(forceUpdatesList);
                            // Gray opacity is applied again on the main window, marking it as
                            // blocked while the prompt stays open.
                            CommonService.SetMainWindowGrayOpacity();
                        }

                    }
                    else
                    {
                        //Auto Update after 3rd postpone.
                        CommonService.LogMsg("Postpone Started automatically after third attempt over");
                        ShowMainWindow();

                        // This local hides the field of the same name, so the field is not changed
                        // here. It takes the first adapter-type-5 entry whose path does not yet
                        // carry the paired-master prefix.
                        UpdateInfo agentForceUpdate = forceUpdatesList.FirstOrDefault(x => x.IfwAdapter == 5 && !x.DevicePath.Contains("MasterHSPaired@"));
                        if (agentForceUpdate != null)
                        {
                            // For a device path "P" the paired master entry is looked up as
                            // "MasterHSPaired@P" in updateDevicesList. When found it is inserted
                            // at index 0 so it is updated before the other devices.
                            string modiHeadsetDevicePath = "MasterHSPaired@" + agentForceUpdate.DevicePath;
                            UpdateInfo masterHeadsetForceUpdate = updateDevicesList.FirstOrDefault(x => x.DevicePath == modiHeadsetDevicePath);
                            if (masterHeadsetForceUpdate != null)
                            {
                                forceUpdatesList.Insert(0, masterHeadsetForceUpdate);
                            }

                        }
                        // Set before ForceUpdateDevice runs so that the update can be recognised
                        // as started without the user.
                        isAutoUpdate = true;
                        ForceUpdateDevice(forceUpdatesList);
                    }
                }
                else
                {
                    // No force updates remain, so an open prompt is closed; its Closing handler
                    // stops the ten-minute timer and nulls the field.
                    if (postponeUpdateWindow != null)
                    {
                        postponeUpdateWindow.Close();
                        IsForceUpdate = false;
                    }
                }
            }
            catch (Exception e)
            {
                CommonService.LogError("CheckForPostponeUpdate : " + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Reads Update.txt under the local app data folder as a JSON list of UpdateDetails. It
        /// takes the message of the first entry whose UpdateSchedulerId equals iSchedulerID, which
        /// ShowForceUpdateForAgent sets, and converts that hex text to a UTF-8 string. If an
        /// exception occurs, the previous customText is returned unchanged.
        /// </summary>
        public string getCustomText()
        {
            List<UpdateDetails> updateDetailsList = null;
            try
            {
                CommonService.LogMsg("Reading Configuration From Update.txt File in app data");
                string json = string.Empty;
                string hexadecimalStrValue = string.Empty;


                string updateFilePath = Path.Combine(localAppDataFolderPath, "Fenlanix", "HeadSetup Pro", "UpdateDetails", "Update.txt");
                if (File.Exists(updateFilePath))
                {
                    using (StreamReader textStreamReader = new StreamReader(updateFilePath, Encoding.UTF8))
                    {
                        // Trailing whitespace is trimmed before the JSON is parsed.
                        json = textStreamReader.ReadToEnd().TrimEnd();
                    }
                    updateDetailsList = JsonConvert.DeserializeObject<List<UpdateDetails>>(json);
                }

                // When the file is missing, the list is null and so is the message, which gives
                // an empty text.
                hexadecimalStrValue =
                              updateDetailsList?.Where(x => x.UpdateSchedulerId == iSchedulerID).Select(x => x.UpdateMessage).
                              FirstOrDefault();
                // Writes to the class field rather than a local; a missing message empties it.
                customText = CommonService.ConvertHexToString(hexadecimalStrValue, Encoding.UTF8);
            }
            catch (Exception e)
            {
                CommonService.LogError("getCustomText : " + e.Message + e.StackTrace);
            }
            return customText;
        }

        /// <summary>
        /// Runs for every Close of the postpone window in this class. It stops the window's
        /// ten-minute timer, nulls the field so that CheckForPostponeUpdate and ShowPostPoneWindow
        /// see no window, and restores the normal opacity of the main window.
        /// </summary>
        private void postponeUpdateWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                postponeUpdateWindow.StopTenMinuteTimer();
                postponeUpdateWindow = null;
                CommonService.SetMainWindowNormalOpacity();
                CommonService.LogMsg("postponeUpdateWindow_Closing ");
            }
            catch (Exception ex)
            {
                CommonService.LogError("postponeUpdateWindow_Closing : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Restarts the postponement: the deadline is one hour from now and the timer ticks every
        /// second. The remaining time is worked out from the clock on each tick rather than by
        /// counting ticks, so time spent asleep is still counted.
        /// </summary>
        public void SetOneHourTimer()
        {
            try
            {
                oneHourTime = DateTime.Now.AddHours(1);
                if (oneHourTimer != null)
                {
                    // An existing timer is stopped before it is replaced, so two countdowns never
                    // tick at once.
                    oneHourTimer.Stop();
                    oneHourTimer = null;
                }
                oneHourTimer = new DispatcherTimer();
                oneHourTimer.Interval = new TimeSpan(0, 0, 1);
                oneHourTimer.Tick += oneHourTimer_Tick;
                oneHourTimer.Start();
            }
            catch (Exception ex)
            {
                CommonService.LogError("SetOneHourTimer : " + ex.Message + ex.StackTrace);
            }
        }

        private void oneHourTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Recomputed from the deadline on each tick. The mm:ss format drops hours, so 125
                // seconds left shows "02:05".
                TimeSpan timeSpan = oneHourTime - DateTime.Now;
                if (postponeUpdateWindow != null)
                {
                    postponeUpdateWindow.txtBlockTimerValue.Text = timeSpan.ToString(@"mm\:ss");
                }
                // TimeSpan components truncate toward zero, so any remainder between -1 and +1
                // second reads as all zeros. For example, 0.4 s left ends the countdown through
                // this branch.
                if (timeSpan.Hours == 0 && timeSpan.Minutes == 0 && timeSpan.Seconds == 0)
                {
                    CommonService.LogMsg("Without Sleep - Postpone onehour time completed");
                    // The timer that raised the tick is stopped through sender. Clearing the field
                    // re-enables the postpone button the next time a prompt is created.
                    var timer = (sender as DispatcherTimer);
                    timer.Stop();

                    if (oneHourTimer != null)
                    {
                        oneHourTimer.Stop();
                        oneHourTimer = null;
                    }
                }
                // When ticks were held up, for example by sleep, the deadline has passed and the
                // components go negative: 5 minutes overdue gives Minutes = -5. The display is
                // pinned to 00:00 and the timer ends.
                if (timeSpan.Hours < 0 || timeSpan.Minutes < 0 || timeSpan.Seconds < 0)
                {
                    CommonService.LogMsg("After Sleep - Postpone onehour time completed");
                    if (postponeUpdateWindow != null)
                    {
                        postponeUpdateWindow.txtBlockTimerValue.Text = "00:00";
                    }
                    var timer = (sender as DispatcherTimer);
                    timer.Stop();
                    if (oneHourTimer != null)
                    {
                        oneHourTimer.Stop();
                        oneHourTimer = null;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("oneHourTimer_Tick : " + ex.Message + ex.StackTrace);
            }

        }

        /// <summary>
        /// Stops and drops the countdown; ShowForceUpdateForAgent calls this when the agent update
        /// disappears.
        /// </summary>
        public void StopOneHourTimer()
        {
            try
            {
                if (oneHourTimer != null)
                {
                    oneHourTimer.Stop();
                    oneHourTimer = null;
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("StopOneHourTimer : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// This function is for display of forced update pop up for Agent
        /// </summary>
        public void ShowForceUpdateForAgent()
        {
            try
            {
                // An open connect-device window takes priority, so the forced prompt is skipped
                // entirely for this call.
                if (connnectDeviceWindow != null)
                {
                    CommonService.LogMsg("Paired Device Popup is Available. So discard forced popup");
                    return;
                }
                CommonService.LogMsg("ShowForceUpdateForAgent Entered");
                // IUpdatesForDevices fills this 4096-character buffer with the device id, updates
                // postPoneAttemps by ref and sets iSchedulerID. During application exit it is not
                // called, the buffer stays empty and the "no update" branch runs.
                StringBuilder deviceIDBuilder = new StringBuilder(4096);
                if(!HeadSetupProUI.ViewModel.MainWindowViewModel.IsApplicationExit)
                {
                    IUpdatesForDevices(deviceIDBuilder, ref postPoneAttemps, out iSchedulerID);
                }
                CommonService.LogMsg("ShowForceUpdateForAgent - Postpone attempts count : " + postPoneAttemps);
                CommonService.LogMsg("ShowForceUpdateForAgent - DeviceId : " + deviceIDBuilder.ToString());
                // An empty id means no agent update. The prompt, timer, agent entries and
                // agentForceUpdate are cleared only when a postpone window is open; otherwise they
                // are left as they are.
                if (string.IsNullOrEmpty(deviceIDBuilder.ToString()))
                {
                    CommonService.LogMsg("ShowForceUpdateForAgent - No Update for Agent");
                    if (postponeUpdateWindow != null)
                    {
                        CommonService.LogMsg("ShowForceUpdateForAgent - Close Postpone Window ");
                        postponeUpdateWindow.Close();
                        CommonService.SetMainWindowNormalOpacity();
                        StopOneHourTimer();
                        if (forceUpdatesList != null && forceUpdatesList.Count > 0)
                        {
                            forceUpdatesList.RemoveAll(x => x.ProductName.Contains("HeadSetup"));
                        }
                        agentForceUpdate = null;
                    }
                }
                else
                {
                    // An open prompt is closed only when no postponement countdown is running;
                    // during a countdown the window stays open.
                    if (postponeUpdateWindow != null && oneHourTimer == null)
                    {
                        postponeUpdateWindow.Close();
                    }
                    agentForceUpdate = new UpdateInfo();
                    CommonService commonService = new CommonService();
                    agentForceUpdate = commonService.SetAgentUpdates();

                    if (forceUpdatesList != null)
                    {
                        // Old agent entries are removed so that CheckForPostponeUpdate adds the
                        // fresh agentForceUpdate rather than keeping a stale one.
                        forceUpdatesList.RemoveAll(x => x.ProductName.Contains("HeadSetup"));
                    }
                    MainWindowViewModel.CheckConnectedDevices();
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("ShowForceUpdateForAgent : " + ex.Message + ex.StackTrace);
            }

        }

        /// <summary>
        /// Brings back an existing prompt over the main window. An already visible window is shown
        /// again without blocking; a hidden one is shown with ShowDialog, which blocks here until
        /// it closes.
        /// </summary>
        public void ShowPostPoneWindow()
        {
            try
            {
                CommonService.DisplayMainWindow();
                if (postponeUpdateWindow != null)
                {
                    CommonService.LogMsg("Bring PostPoneWindow Into Focus");
                    CommonService.SetMainWindowGrayOpacity();
                    ((MainWindow)MainWindow).SwitchToOtherTab(TabItems.TabSelectionEnum.UpdatesTab);
                    if (postponeUpdateWindow.IsVisible)
                    {
                        postponeUpdateWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        postponeUpdateWindow.ShowInTaskbar = false;
                        postponeUpdateWindow.Show();
                    }
                    else
                    {
                        postponeUpdateWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        postponeUpdateWindow.ShowInTaskbar = false;
                        postponeUpdateWindow.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.IUILogError("ShowPostPoneWindow : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Handles only the first device whose normalised name is in SpDevices and whose id equals
        /// the literal shown. The name is taken before "(", trimmed and has spaces turned into
        /// underscores, so "Foo Bar (USB)" becomes "Foo_Bar".
        /// </summary>
        public void ShowSpDeviceUpdate(List<DeviceInfo> deviceList)
        {
            try
            {
                foreach (DeviceInfo device in deviceList)
                {
                    if (SpDevices.Contains(device.deviceName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_')) && device.deviceId == "0-0-0-0")
                    {
                        CloseExistingPopup();
                        ShowMainWindow();
                        AlertWindow alertWindow = new AlertWindow();
                        // The device name is kept in a static field, which ShowUpdatesTab also
                        // reads.
                        AlertWindow.SelectedDeviceName = device.deviceName;
                        alertWindow.imageAlertWindow.Margin = new Thickness(0);
                        alertWindow.txtSpDeviceMsg.Visibility = Visibility.Visible;
                        alertWindow.txtSpDeviceMsg.Text += " " + device.deviceName + " " + Resources.AlertMessageTextDuplexDevicesSecond;
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send,
                                new Action(() =>
                                {
                                    CommonService.PopUpWindow(alertWindow);

                                    // After the alert returns, the static button flags set by
                                    // AlertWindow decide the outcome: Continue alone prepares
                                    // currentDevice and starts a cloud update, and Cancel alone
                                    // shows a balloon. The flags are reset afterwards.
                                    if (AlertWindow.IsBtnContinueClicked && !AlertWindow.IsBtnCancelClicked)
                                    {
                                        if (IsNormalModeVisible == Visibility.Collapsed)
                                        {
                                            object obj = new object();
                                            OptionsMenuViewModel.Normal_Click(obj);
                                        }
                                        currentDevice = new UpdateInfo();
                                        currentDeviceUpdateMode = "Cloud";
                                        currentDevice = CommonService.ConvertDeviceInfoToUpdateInfo(device);
                                        currentDevice.UpdateFileName = Resources.SelectFirmware;
                                        // Product names containing the agent marker get a 90-pixel
                                        // column, others 65. The image comes from the normalised
                                        // name, with the default image used when that file is
                                        // missing.
                                        currentDevice.ProductNameColumnWidth = currentDevice.ProductName.Contains("HeadSetup") ? 90 : 65;
                                        string modiProductName = currentDevice.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_');
                                        string modiProductImage = pathTillNamespace + @"\Fenlanix\HeadSetup Pro\Images\UpdatesImages\" + modiProductName + ".png";
                                        currentDevice.ProductImage = File.Exists(modiProductImage) ? new BitmapImage(new Uri(modiProductImage)) : new BitmapImage(new Uri(defaultDeviceImagePath));
                                        // FindIndex gives -1 when the device is not in
                                        // updateDevicesList.
                                        currentDevice.DeviceIndex = updateDevicesList.FindIndex(x => x.DeviceId == currentDevice.DeviceId);
                                        mainWindowViewModel.StartCloudUpdate(device.deviceId, device.deviceAddress, "Cloud");
                                    }
                                    else if (!AlertWindow.IsBtnContinueClicked && AlertWindow.IsBtnCancelClicked)
                                    {
                                        mainWindowViewModel.ShowBallonPopUp(Resources.UpdateCancelled);
                                    }

                                    AlertWindow.IsBtnContinueClicked = false;
                                    AlertWindow.IsBtnCancelClicked = false;
                                }));
                        break;
                    }
                }
                // Runs right after the alert is queued, usually before it is shown, so no flags
                // from an earlier alert carry over into it.
                AlertWindow.IsBtnContinueClicked = false;
                AlertWindow.IsBtnCancelClicked = false;
            }
            catch (Exception ex)
            {
                CommonService.LogError("ShowSpDeviceUpdate : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Close raises postponeUpdateWindow_Closing, which clears the field and restores opacity.
        /// </summary>
        public void ClosePostPoneWindow()
        {
            try
            {
                if (postponeUpdateWindow != null)
                {
                    postponeUpdateWindow.Close();
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("ClosePostPoneWindow : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds the update list from the current connectedDevicesList.
        /// </summary>
        public void SetLatestUpdates()
        {
            try
            {
                UpdateDeviceList(connectedDevicesList);
            }
            catch (Exception e)
            {
                CommonService.LogError("SetLatestUpdates : " + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Switches to the updates tab only while a cloud or local update runs, an alert device
        /// name is set, or silent mode is on.
        /// </summary>
        public void ShowUpdatesTab()
        {
            try
            {
                if (IsCloudUpdateStarted || IsLocalUpdateStarted || !string.IsNullOrEmpty(AlertWindow.SelectedDeviceName) || IsSilentUpdate)
                {
                    ((MainWindow)MainWindow).SwitchToOtherTab(TabItems.TabSelectionEnum.UpdatesTab);
                }
            }
            catch (Exception e)
            {
                CommonService.LogError("ShowUpdatesTab : " + e.Message + e.StackTrace);
            }

        }

        /// <summary>
        /// Shows the window at once and raises it by setting Topmost true then false, which brings
        /// it to the front without leaving it always on top. Restoring WindowState and activating
        /// are queued at ContextIdle, so they run after pending higher-priority work.
        /// </summary>
        public void ShowMainWindow()
        {
            try
            {
                Window dialogWindow = (Window)MainWindow;
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
                    new Action(() =>
                    {
                        dialogWindow.WindowState = WindowState.Normal;
                        dialogWindow.Activate();
                    }));
                dialogWindow.Show();

                dialogWindow.Topmost = true;
                dialogWindow.Topmost = false;
                dialogWindow.Focus();
                dialogWindow.ShowInTaskbar = true;
            }
            catch (Exception ex)
            {
                CommonService.LogError("ShowMainWindow : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Windows are matched only by these six titles; the postpone window is not among them and
        /// stays open. Normal opacity is restored for each window closed.
        /// </summary>
        public void CloseExistingPopup()
        {
            try
            {
                WindowCollection windowCollection = (Application.Current.Windows);

                foreach (Window window in windowCollection)
                {
                    if (window.Title.Equals("ConnectDeviceWindow") || window.Title.Equals("AlertWindow") || window.Title.Equals("DeviceUpdateStatusWindow") || window.Title.Equals("DeviceUpdateFailedWindow") || window.Title.Equals("RemoveDeviceWindow") || window.Title.Equals("CheckUpdateStatusWindow"))
                    {
                        CommonService.SetMainWindowNormalOpacity();
                        window.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("CloseExistingPopup : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Uses the calling thread's dispatcher, unlike the other popups here. An existing window
        /// is reused as is, so the message of a later call is not shown until the window has closed
        /// and its handler has cleared the field.
        /// </summary>
        public void ShowRemoveDeviceMessage(string message)
        {
            try
            {
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Send,
                    new Action(() =>
                    {
                        if (removeDeviceWindow == null)
                        {
                            removeDeviceWindow = new RemoveDeviceWindow(message);
                            removeDeviceWindow.Closing += removeDeviceWindow_Closing;
                        }
                        CommonService.PopUpWindow(removeDeviceWindow);
                    }));
            }
            catch (Exception ex)
            {
                CommonService.LogError("ShowRemoveDeviceMessage : " + ex.Message + ex.StackTrace);
            }
        }

        void removeDeviceWindow_Closing(object sender, CancelEventArgs e)
        {
            removeDeviceWindow = null;
        }

        /// <summary>
        /// Only adapter types 1 and 5 get the cradle prompt. The static name and id are set first
        /// so that the window, new or reused, refers to this device.
        /// </summary>
        public void ShowPutHeadsetOnCradleWindow(UpdateInfo pairedDevice)
        {
            try
            {
                CommonService.SetMainWindowGrayOpacity();
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send,
                    new Action(() =>
                    {
                        if (pairedDevice.IfwAdapter == 5 || pairedDevice.IfwAdapter == 1)
                        {
                            ConnectDeviceWindow.SelectedDeviceName = pairedDevice.ProductName;
                            ConnectDeviceWindow.SelectedDeviceId = pairedDevice.DeviceId;
                            if (connnectDeviceWindow == null)
                            {
                                connnectDeviceWindow = new ConnectDeviceWindow(Resources.PlacingHeadsetOntoCradle);
                                connnectDeviceWindow.Closing += connnectDeviceWindow_Closing;
                            }
                            else
                            {
                                // A reused window has its Continue button disabled again.
                                connnectDeviceWindow.connectDeviceWindowContinueBtn.IsEnabled = false;
                            }
                            CommonService.PopUpWindow(connnectDeviceWindow);
                        }
                    }));
            }
            catch (Exception ex)
            {
                CommonService.LogError("ShowPutHeadsetOnCradleWindow : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Three product-name substrings select a ConnectDeviceWindow built for that substring;
        /// every other product uses MBConnectDeviceWindow with text naming the device. An existing
        /// ConnectDeviceWindow is reused whatever substring built it, with only Continue disabled
        /// again.
        /// </summary>
        public void ShowConnectDeviceWindow(UpdateInfo pairedDevice)
        {
            try
            {
                CommonService.SetMainWindowGrayOpacity();
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send,
                    new Action(() =>
                {
                    ConnectDeviceWindow.SelectedDeviceName = pairedDevice.ProductName;
                    ConnectDeviceWindow.SelectedDeviceId = pairedDevice.DeviceId;
                    if (pairedDevice.ProductName.Contains("Presence"))
                    {
                        if (connnectDeviceWindow == null)
                        {
                            connnectDeviceWindow = new ConnectDeviceWindow("Presence");
                            connnectDeviceWindow.Closing += connnectDeviceWindow_Closing;
                        }
                        else
                        {
                            connnectDeviceWindow.connectDeviceWindowContinueBtn.IsEnabled = false;
                        }
                    }
                    else if (pairedDevice.ProductName.Contains("MB Pro"))
                    {
                        if (connnectDeviceWindow == null)
                        {
                            connnectDeviceWindow = new ConnectDeviceWindow("MB Pro");
                            connnectDeviceWindow.Closing += connnectDeviceWindow_Closing;
                        }
                        else
                        {
                            connnectDeviceWindow.connectDeviceWindowContinueBtn.IsEnabled = false;
                        }
                    }
                    else if (pairedDevice.ProductName.Contains("BTD 800"))
                    {
                        if (connnectDeviceWindow == null)
                        {
                            connnectDeviceWindow = new ConnectDeviceWindow("BTD 800");
                            connnectDeviceWindow.Closing += connnectDeviceWindow_Closing;
                        }
                        else
                        {
                            connnectDeviceWindow.connectDeviceWindowContinueBtn.IsEnabled = false;
                        }
                    }
                    else if (mbConnnectdeviceWindow == null)
                    {
                        mbConnnectdeviceWindow = new MBConnectDeviceWindow();
                        mbConnnectdeviceWindow.pluginMB660DeviceTextBlock1.Text = Resources.PluginMB660DeviceWindowText1 + " " + pairedDevice.ProductName + " " + Resources.PluginMB660DeviceWindowText2;
                        mbConnnectdeviceWindow.Closing += connnectDeviceWindow_Closing;
                    }
                    else
                    {
                        mbConnnectdeviceWindow.pluginMB660DeviceTextBlock1.Text = Resources.PluginMB660DeviceWindowText1 + " " + pairedDevice.ProductName + " " + Resources.PluginMB660DeviceWindowText2;
                        mbConnnectdeviceWindow.connectDeviceWindowContinueBtn.IsEnabled = false;
                    }
                    // The same substring test is repeated to pick which of the two windows to
                    // show.
                    if (pairedDevice.ProductName.Contains("Presence") || pairedDevice.ProductName.Contains("MB Pro") || pairedDevice.ProductName.Contains("BTD 800"))
                    {
                        CommonService.PopUpWindow(connnectDeviceWindow);
                    }
                    else
                    {
                        CommonService.PopUpWindow(mbConnnectdeviceWindow);
                    }
                }));
            }
            catch (Exception ex)
            {
                CommonService.LogError("ShowConnectDeviceWindow : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Shared by both connect windows; it clears both fields whichever window closed. A null
        /// connnectDeviceWindow also lets ShowForceUpdateForAgent continue.
        /// </summary>
        void connnectDeviceWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                CommonService.SetMainWindowNormalOpacity();
                connnectDeviceWindow = null;
                mbConnnectdeviceWindow = null;
            }
            catch (Exception ex)
            {
                CommonService.LogError("connnectDeviceWindow_Closing : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Adds currentDevice to both success lists, which are created on first use; nothing stops
        /// the same device from being added twice. An adapter-type-3 device also sets
        /// IsSCDeviceUpdateCompleted and is kept in connexantDevice.
        /// </summary>
        public void SetSuccessfullUpdateDevicesList()
        {
            try
            {
                if (currentDevice != null)
                {
                    if (currentDevice.IfwAdapter == 3)
                    {
                        IsSCDeviceUpdateCompleted = true;
                        connexantDevice = currentDevice;
                    }

                    if (successfullUpdateDevicesList == null)
                    {
                        successfullUpdateDevicesList = new List<UpdateInfo>();
                    }
                    if (updateSuccessfulList == null)
                    {
                        updateSuccessfulList = new List<UpdateInfo>();
                    }
                    successfullUpdateDevicesList.Add(currentDevice);
                    updateSuccessfulList.Add(currentDevice);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("SetSuccessfullUpdateDevicesList : " + ex.Message + ex.StackTrace);
            }
        }

        public void SetFailureUpdateDevicesList()
        {
            try
            {
                // The list is created even when currentDevice is null and nothing is added.
                if (failureUpdateDevicesList == null)
                {
                    failureUpdateDevicesList = new List<UpdateInfo>();
                }
                if (currentDevice != null)
                {
                    failureUpdateDevicesList.Add(currentDevice);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("SetFailureUpdateDevicesList : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// In cloud or silent mode, a non-null dectHeadSetDevice replaces currentDevice, and the
        /// cloud progress bar replaces the version text. Otherwise the local progress bar is shown.
        /// </summary>
        public void SetCurrentDevice()
        {
            try
            {
                if (IsCloudUpdateStarted || IsSilentUpdate)
                {
                    if (dectHeadSetDevice != null)
                    {
                        currentDevice = dectHeadSetDevice;
                    }
                    if (currentDevice != null)
                    {
                        currentDevice.CloudUpdateProgressBarVisibilty = Visibility.Visible;
                        currentDevice.CloudUpdateCurrentVersionVisibilty = Visibility.Collapsed;
                    }
                    // A first cloud entry whose path contains "Paired@" and has adapter type 1 is
                    // dropped from the queue; only that one entry is removed.
                    if (cloudUpdateDevicesList != null && cloudUpdateDevicesList.Count > 0 && cloudUpdateDevicesList.FirstOrDefault().DevicePath.Contains("Paired@") && cloudUpdateDevicesList.FirstOrDefault().IfwAdapter == 1)
                    {
                        cloudUpdateDevicesList.RemoveAt(0);
                    }

                }
                else
                {
                    if (currentDevice != null)
                    {
                        currentDevice.LocalUpdateProgressBarVisibilty = Visibility.Visible;
                        currentDevice.LocalUpdateCurrentVersionVisibilty = Visibility.Collapsed;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("SetCurrentDevice : " + ex.Message + ex.StackTrace);
            }
        }


    }
}
