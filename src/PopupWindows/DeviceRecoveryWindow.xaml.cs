using HeadSetupProUI.Constants;
using HeadSetupProUI.Model;
using HeadSetupProUI.ViewModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Lets the user choose which product a device in recovery mode is. The caller reads the
    /// static results after the dialog closes and starts the recovery with the chosen product.
    /// </summary>
    public partial class DeviceRecoveryWindow : Window
    {
        /// <summary>
        /// The chosen product (ProductName) and its new firmware version (NewVersion).
        /// </summary>
        public static UpdateInfo _selectedDevice;
        public static bool IsBtnCancelClicked;
        public static bool IsBtnUpdateClicked;
        /// <summary>
        /// Null until Update is clicked; then whether a new firmware version was found for the
        /// chosen product.
        /// </summary>
        public static bool? IsNewFirmwareVersionFound;

        #region Constructor
        public DeviceRecoveryWindow(DeviceRecoveryViewModel deviceRecoveryViewModel)
        {
            try
            {
                InitializeComponent();
                CommonService.SetMainWindowGrayOpacity();
                // The results are static, so the previous window's answer is cleared first.
                _selectedDevice = null;
                IsBtnCancelClicked = false;
                IsBtnUpdateClicked = false;
                IsNewFirmwareVersionFound = null;
                DataContext = deviceRecoveryViewModel;
                deviceRecoveryWindowTextBlock.Text = Properties.Resources.SelectRecoveryDevice;
            }
            catch (Exception ex)
            {
                CommonService.LogError("DeviceRecoveryWindow: " + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region Event Handlers
        private void productRadioButton_Click(object sender, RoutedEventArgs e)
        {
            ((DeviceRecoveryViewModel)DataContext).IsUpdateEnabled = true;
        }

        /// <summary>
        /// Closes with the chosen product when a new firmware version is found for it; otherwise
        /// the window stays open and says that no update file is available.
        /// </summary>
        private void deviceRecoveryWindowUpdateBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DeviceRecovery product = ((DeviceRecoveryViewModel)DataContext).RecoverableProducts?.FirstOrDefault(x => x.IsRadioChecked);
                if (product == null)
                {
                    return;
                }
                string newVersion = GetNewFirmwareVersion(product.ProductName);
                IsNewFirmwareVersionFound = !string.IsNullOrEmpty(newVersion);
                if (IsNewFirmwareVersionFound.Value)
                {
                    _selectedDevice = new UpdateInfo { ProductName = product.ProductName, NewVersion = newVersion };
                    IsBtnUpdateClicked = true;
                    CommonService.PopupWindowClose(this);
                }
                else
                {
                    deviceRecoveryWindowMessageTextBlock.Text = Properties.Resources.UpdateFileNotAvailable;
                    deviceRecoveryWindowMessageTextBlock.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("deviceRecoveryWindowUpdateBtn_Click: " + ex.Message + ex.StackTrace);
            }
        }

        private void deviceRecoveryWindowCancelBtn_Click(object sender, RoutedEventArgs e)
        {
            IsBtnCancelClicked = true;
            CommonService.PopupWindowClose(this);
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonService.MovePopupWindow(this, e);
        }
        #endregion

        /// <summary>
        /// The product's version in the agent's Update.txt (IProduct, Version; underscores in
        /// IProduct match the spaces of the shown name), else the new version the agent reports
        /// for the connected recovery device. Null or empty when neither has one.
        /// </summary>
        private static string GetNewFirmwareVersion(string productName)
        {
            string updateFilePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + CodeConstants.UpdateFilePath + CodeConstants.UpdateFile;
            List<UpdateDetails> updateDetailsList = File.Exists(updateFilePath) ? JsonConvert.DeserializeObject<List<UpdateDetails>>(File.ReadAllText(updateFilePath, Encoding.UTF8)) : null;
            return updateDetailsList?.Where(x => x.IProduct != null && x.IProduct.Replace('_', ' ').Trim() == productName).Select(x => x.Version).FirstOrDefault()
                ?? MainWindowViewModel.connectedDevices?.FirstOrDefault(x => x.isRecoveryDevice).deviceNewFwVersion;
        }
    }
}
