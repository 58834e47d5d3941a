namespace HeadSetupProUI.PopupWindows {
	using System;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Collections.Generic;
	using System.IO;
	using System.Reflection;
	using System.Runtime.InteropServices;
	using System.Windows.Input;
	using System.Windows.Threading;
	using ViewModel;
	using Model;

	/// <summary>
	/// Asks to update now or to postpone a forced update; the update starts by itself after ten minutes.
	/// </summary>
	public partial class PostponeUpdateWindow : Window {
		/// <summary>
		/// The folder path
		/// </summary>
		private static string localFolderPath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();

		/// <summary>
		/// The force updates list
		/// </summary>
		private static List<UpdateInfo> postPoneforceUpdatesList;

		/// <summary>
		/// Set once an update has been triggered from this dialog; the tick handler checks it so
		/// the zero-second branch cannot start a second update.
		/// </summary>
		public static bool IsForceUpdateStarted = false;

		/// <summary>
		/// The end of the ten-minute countdown
		/// </summary>
		private static DateTime tenMinuteEndTime;

		/// <summary>
		/// The ten-minute countdown timer
		/// </summary>
		public static DispatcherTimer tenMinuteTimer;

		/// <summary>
		/// Informs the agent that the updates are postponed.
		/// </summary>
		/// <param name="deviceid">The Devie Serial Number.</param>
		/// <param name="deviceNames">The Devie Name.</param>
		/// <param name="f_iAttempt">The postpone Attempt count.</param>
		[DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void IWaitforPostponeUpdates(string deviceid, string deviceNames, int f_iAttempt);

		/// <summary>
		/// Log calls are passed to the local agent through the same native library as the postpone
		/// notice.
		/// </summary>
		[DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void IUILog(string logMsg);

		[DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void IUILogError(string errorLogMsg);

		/// <summary>
		/// Taken once at construction; ForceUpdate and StartPostPoneTimer use this instance to
		/// control the one-hour timer and start the update.
		/// </summary>
		UpdatesViewModel updatesViewModel = ViewModelBase.UpdateViewModel;

		/// <summary>
		/// Initializes a new instance of the <see cref="PostponeUpdateWindow"/> class.
		/// </summary>
		/// <param name="forceUpdatesList">The force updates list.</param>
		public PostponeUpdateWindow(List<UpdateInfo> forceUpdatesList) {
			try {
				this.InitializeComponent();
				CommonService.SetMainWindowGrayOpacity();
				PostponeUpdateWindow.postPoneforceUpdatesList = forceUpdatesList;
				// The attempt count comes from UpdatesViewModel and is shown out of a fixed
				// maximum of 3, for example "Later 1/3".
				btnPostpone.Content = Properties.Resources.Later + UpdatesViewModel.postPoneAttemps + "/3";
				this.UpdateForceUpdateDevicesList(forceUpdatesList);
				// The ten-minute countdown only starts when no postpone hour is running, so
				// reopening the dialog during a postpone does not restart the countdown.
				if (UpdatesViewModel.oneHourTimer == null || !UpdatesViewModel.oneHourTimer.IsEnabled) {
					tenMinuteEndTime = DateTime.Now.AddMinutes(10);
					if (tenMinuteTimer == null) {
						tenMinuteTimer = new DispatcherTimer();
					}
					// Ticks every second so the mm:ss label counts down smoothly; the deadline is
					// kept in tenMinuteEndTime rather than counted in ticks.
					tenMinuteTimer.Interval = new TimeSpan(0, 0, 1);
					// The timer is static, but the handler belongs to this instance. A reused
					// timer keeps any earlier handlers, and StopTenMinuteTimer sets the field to null
					// so the next dialog makes a new timer.
					tenMinuteTimer.Tick += new EventHandler(this.tenMinuteTimer_Tick);
					tenMinuteTimer.Start();
				}
			}  catch (Exception ex) {
				CommonService.LogError("PostponeException - " + ex.Message + ex.StackTrace);
			}
		}

		/// <summary>
		/// Update the Force update list.
		/// </summary>
		/// <param name="forceUpdatesList">The force updates list.</param>
		public void UpdateForceUpdateDevicesList(List<UpdateInfo> forceUpdatesList) {
			try {
				PostponeUpdateWindow.postPoneforceUpdatesList = forceUpdatesList;
				txtforPostponeWindow.Text = string.Empty;
				txtPostPoneWindowNote.Text = string.Empty;
				btnPostpone.Content = Properties.Resources.Later + UpdatesViewModel.postPoneAttemps + "/3";
				customPostponeUpdateWindowStackPanel.Visibility = Visibility.Collapsed;
				// Each pass overwrites both texts, so only the last update in the list is shown.
				// An empty list leaves both texts empty.
				foreach (UpdateInfo item in forceUpdatesList) {
					// BTName is added directly after ProductName, with no separator, to name the
					// slot.
					string slotName = !string.IsNullOrEmpty(item.BTName) ? item.BTName : string.Empty;
					// Entries whose product name contains "HeadSetup" are described as software
					// updates and have no slot suffix; all others are described as firmware.
					if (item.ProductName.Contains("HeadSetup")) {
						txtforPostponeWindow.Text = Properties.Resources.SoftwareforPostponeWindow + Properties.Resources.PostponeUpdateText1 + item.ProductName + ".";
					} else {
						txtforPostponeWindow.Text = Properties.Resources.FirmwareforPostponeWindow + Properties.Resources.PostponeUpdateText1 + item.ProductName + slotName + ".";
					}

					txtPostPoneWindowNote.Text = Properties.Resources.PostponeUpdateText2 + item.ProductName + slotName + " " + Properties.Resources.PostponeUpdateText7;

				}
				 
			}  catch (Exception ex) {
				CommonService.LogError("UpdateForceUpdateDevicesList - " + ex.Message + ex.StackTrace);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PostponeUpdateWindow"/> class.
		/// </summary>
		/// <param name="customText">To display custom postpone message.</param>
		public PostponeUpdateWindow(string customText) {
			this.InitializeComponent();
			CommonService.SetMainWindowGrayOpacity();
			btnPostpone.Content = Properties.Resources.Later + UpdatesViewModel.postPoneAttemps + "/3";
			customPostponeUpdateWindowStackPanel.Visibility = Visibility.Visible;
			postponeUpdateWindowStackPanel.Visibility = Visibility.Collapsed;
			CustomText.Text = customText;
			// This dialog has no list of its own, so the forced list is taken from the view model
			// for use by ForceUpdate and postpone.
			PostponeUpdateWindow.postPoneforceUpdatesList = UpdatesViewModel.forceUpdatesList;
			if (UpdatesViewModel.oneHourTimer == null || !UpdatesViewModel.oneHourTimer.IsEnabled) {
				tenMinuteEndTime = DateTime.Now.AddMinutes(10);
				if (tenMinuteTimer == null) {
					tenMinuteTimer = new DispatcherTimer();
				}
				tenMinuteTimer.Interval = new TimeSpan(0, 0, 1);
				tenMinuteTimer.Tick += new EventHandler(this.tenMinuteTimer_Tick);
				tenMinuteTimer.Start();
			}
		}

		/// <summary>
		/// Ten-minute timer tick.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event argument.</param>
		private void tenMinuteTimer_Tick(object sender, EventArgs e) {
			// The deadline is compared with the wall clock on every tick, so the countdown keeps
			// its pace even if ticks are delayed.
			TimeSpan duration = tenMinuteEndTime - DateTime.Now;
			this.txtBlockTimerValue.Text = duration.ToString(@"mm\:ss");

			// Fires when the remaining time rounds down to 00:00. IsForceUpdateStarted prevents a
			// repeat because ForceUpdate sets it before stopping the timer.
			if (!IsForceUpdateStarted && duration.Minutes == 0 && duration.Seconds == 0) {
				CommonService.LogMsg("Postpone - Started automatically after time expires");
				UpdatesViewModel.isAutoUpdate = true;
				this.ForceUpdate();
				
			}
			// Backup for when the exact zero second is missed; once the deadline has passed, the
			// components become negative. IsForceUpdateStarted keeps the handlers of earlier
			// dialogs on the same timer from starting the update again.
			if (!IsForceUpdateStarted && ((duration.Hours < 0) || (duration.Minutes < 0) || (duration.Seconds < 0))) {
				CommonService.LogMsg("Postpone TenMin timer completed");
				this.txtBlockTimerValue.Text = "00:00";
				UpdatesViewModel.isAutoUpdate = true;
				this.ForceUpdate();
			}
		}

		/// <summary>
		/// Force the updates firmware.
		/// </summary>
		private void ForceUpdate() {
			try {
                CommonService.LogMsg("ForceUpdate Triggered");
				// This is set first so a tick that is already queued cannot start a second update.
				IsForceUpdateStarted = true;
                StopTenMinuteTimer();
				this.updatesViewModel.StopOneHourTimer();
				CommonService.SetMainWindowNormalOpacity();
				Close();
				CommonService.ResetMainWindowOpacity();
				this.updatesViewModel.ShowMainWindow();
				ViewModelBase.UpdateViewModel.ClosePostPoneWindow();
                if (postPoneforceUpdatesList != null) {
					// Finds a device on adapter 5 whose path has no paired prefix. Its
					// "MasterHSPaired@" counterpart is looked up and put first, so it is updated
					// before the listed devices.
					UpdateInfo headphone = postPoneforceUpdatesList.FirstOrDefault(x => x.IfwAdapter == (int)FwAdapter.SCDECT && !x.DevicePath.Contains("MasterHSPaired@") && !x.DevicePath.Contains("USBPaired@") && !x.DevicePath.Contains("Paired@USBPaired@"));
					if (headphone != null) {
						string modiHeadsetDevicePath = "MasterHSPaired@" + headphone.DevicePath;
						var headphoneSide = UpdatesViewModel.updateDevicesList.FirstOrDefault(x => x.DevicePath == modiHeadsetDevicePath);
                        if (headphoneSide != null) {
							// This changes the shared list in place. Calling ForceUpdate again
							// could insert the same entry a second time.
							postPoneforceUpdatesList.Insert(0, headphoneSide);
						}
					}
				}
				this.updatesViewModel.ForceUpdateDevice(postPoneforceUpdatesList);
			} catch (Exception ex) {
				CommonService.LogError("Force update :" + ex.Message);
			}
		}
		#region Postpone

		/// <summary>
		/// Posts the pone button click.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event argument.</param>
		private void btnPostpone_Click(object sender, RoutedEventArgs e) {
			//Call POSTPONE METHOD..
			this.StartPostPoneTimer();
		}

		/// <summary>
		/// Starts the post pone timer.
		/// </summary>
		public void StartPostPoneTimer() {
			try {
				// Both the dialog and the main window are hidden even when the button is already
				// disabled, so a second postpone only hides the windows.
				this.Hide();
				((Window)ViewModelBase.MainWindow).Hide();
				if (btnPostpone.IsEnabled) {
					CommonService.LogMsg("Postpone Button Clicked at : " + DateTime.Now);
					string deviceID = string.Empty;
					string deviceName = string.Empty;
					this.StopTenMinuteTimer();
					// The postpone hour takes over from the ten-minute countdown, and the button
					// is disabled so only one postpone is sent per dialog.
					this.updatesViewModel.SetOneHourTimer();
					btnPostpone.IsEnabled = false;

					foreach (var postPoneDevice in postPoneforceUpdatesList) {
						if (postPoneDevice.ProductName.Contains("HeadSetup")) {
							// A HeadSetup entry sends an empty ID and a fixed name. For example, a
							// HeadSetup entry plus a device "X" with ID 7 gives "/7" and
							// "HeadSetup Pro/X".
							deviceID = deviceID + "/";
							deviceName = deviceName + "HeadSetup Pro" + "/";
						} else {
							deviceID = deviceID + postPoneDevice.DeviceId + "/";
							deviceName = deviceName + postPoneDevice.ProductName + "/";
						}
					}
					// Only the trailing '/' is removed. An empty leading segment from a HeadSetup
					// entry stays.
					deviceID = deviceID.TrimEnd('/');
					deviceName = deviceName.TrimEnd('/');

					CommonService.LogMsg("StartPostPoneTimer :Checking Application Exit");
					// The agent is not notified while the application is exiting.
					if (!MainWindowViewModel.IsApplicationExit) {
						CommonService.LogMsg("StartPostPoneTimer : Calling Agent method for Postpone");
						CommonService.LogMsg("StartPostPoneTimer :Checking Application Exit");
						if (!MainWindowViewModel.IsApplicationExit) {
							CommonService.LogMsg("StartPostPoneTimer : Calling Agent method for Postpone");
							PostponeUpdateWindow.IWaitforPostponeUpdates(deviceID, deviceName, UpdatesViewModel.postPoneAttemps);
						}
					}
				}
			} catch (Exception ex) {
				CommonService.LogError("btnPostpone_Click - " + ex.Message + ex.StackTrace);
			}
		} 
		#endregion

		/// <summary>
		/// Update button click.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event argument.</param>
		private void btnUpdate_Click(object sender, RoutedEventArgs e) {
			this.ForceUpdate();
		}

		/// <summary>
		/// Windows the mouse down event (Move the postpone window)
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event argument..</param>
		private void Window_MouseDown(object sender, MouseButtonEventArgs e) {
			CommonService.MovePopupWindow(this, e);
		}

		/// <summary>
		/// Stops the ten-minute timer.
		/// </summary>
		public void StopTenMinuteTimer() {
			if (tenMinuteTimer != null) {
				tenMinuteTimer.Stop();
				tenMinuteTimer = null;
			}
		}

		/// <summary>
		/// Posts the pone window close can execute.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event argument.</param>
		private void PostponeWindowClose_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
			e.CanExecute = true;
		}

		/// <summary>
		/// Posts the pone window close executed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event argument.</param>
		private void PostponeWindowClose_Executed(object sender, ExecutedRoutedEventArgs e) {
			try {
				// Both the close command and the title-bar buttons lead to a postpone. Any window
				// whose title contains "HeadSetup" is also hidden and removed from the taskbar.
				foreach (Window winItem in Application.Current.Windows) {
					if (winItem.Title.Equals("PostponeUpdateWindow") || winItem.Title.Contains("HeadSetup")) {
						if (winItem.Title.Equals("PostponeUpdateWindow")) {
							CommonService.LogMsg("PostponeWindowClose_Executed : Postpone Started");
							this.StartPostPoneTimer();
						}
						winItem.Hide();
						winItem.ShowInTaskbar = false;
					}
				}
			} catch (Exception ex) {
				CommonService.LogError("PostponeWindowClose_Executed : " + ex.Message + ex.StackTrace);
			}
		}
	} 
}
