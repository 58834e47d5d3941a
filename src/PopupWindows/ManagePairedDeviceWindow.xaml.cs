using HeadSetupProUI.Model;
using HeadSetupProUI.ViewModel;
using Newtonsoft.Json;
using System;
using System.Windows;
using System.Windows.Input;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Confirms removing a paired device (the window removes it on Continue), or installing a new
    /// voice prompt language on a device (the caller reads the static flags after the dialog).
    /// </summary>
    public partial class ManagePairedDeviceWindow : Window
    {
        public static bool IsBtnCancelClicked;
        public static bool IsBtnContinueClicked;

        /// <summary>
        /// The paired device to remove; null when the window asks about the voice prompt language.
        /// </summary>
        private PairedDevices pairedDevice;

        #region Constructors
        public ManagePairedDeviceWindow(PairedDevices pairedDevice) : this(Properties.Resources.RemovePairedDeviceMsg, pairedDevice?.DeviceName)
        {
            this.pairedDevice = pairedDevice;
        }

        /// <param name="deviceConfiguration">The device whose voice prompt language changes; may be null.</param>
        public ManagePairedDeviceWindow(DeviceConfigurationSettings deviceConfiguration) : this(Properties.Resources.VoicePromptUpdateMsg, deviceConfiguration?.DeviceName)
        {
        }

        private ManagePairedDeviceWindow(string message, string deviceName)
        {
            try
            {
                InitializeComponent();
                CommonService.SetMainWindowGrayOpacity();
                // The flags are static, so the previous window's answer is cleared first.
                IsBtnCancelClicked = false;
                IsBtnContinueClicked = false;
                managePairedDeviceWindowTextBlock.Text = message;
                managePairedDeviceNameTextBlock.Text = deviceName;
            }
            catch (Exception ex)
            {
                CommonService.LogError("ManagePairedDeviceWindow: " + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// For a paired device, sends {"Port":index,"DeviceFeature":"Remove"} the way the lock
        /// toggle sends "Lock".
        /// </summary>
        private void managePairedDeviceWindowContinueBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                IsBtnContinueClicked = true;
                if (pairedDevice != null)
                {
                    string configurationJSON = JsonConvert.SerializeObject(new { Port = pairedDevice.DeviceIndex, DeviceFeature = "Remove" });
                    ViewModelBase.SettingsViewModel.ExecuteDeviceFeaturesCommand(pairedDevice.CurrentDeviceSetting, configurationJSON);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("managePairedDeviceWindowContinueBtn_Click: " + ex.Message + ex.StackTrace);
            }
            CommonService.PopupWindowClose(this);
        }

        private void managePairedDeviceWindowCancelBtn_Click(object sender, RoutedEventArgs e)
        {
            IsBtnCancelClicked = true;
            CommonService.PopupWindowClose(this);
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonService.MovePopupWindow(this, e);
        }
        #endregion
    }
}
