/*
 * Lets the user pick a custom RGB colour for one feature of the selected device and writes it into
 * the settings view model. The constructor reads the starting colour from the last underscore
 * segment of the selected item key and greys the main window. OK rebuilds that key with the new
 * colour, and Cancel restores the value saved on the connected device. Both handlers find the
 * feature by device, group and feature name, then replace ConfigurationSettings with a new
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HeadSetupProUI.Model;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;
using HeadSetupProUI.ViewModel;
using System.Windows;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Interaction logic for ColorPickerWindow.xaml
    /// </summary>
    public partial class ColorPickerWindow
    {
        /// <summary>
        /// Static, so every instance shares them and they can be read after this window has closed;
        /// OK and Cancel each set one true and the other false.
        /// </summary>
        public static bool IsBtnCancelClicked = false;
        public static bool IsBtnOKClicked = false;
        public string selectedFeatureName;
        public string featureGroupName;
        public string featureName;
        /// <summary>
        /// Display text of the last colour accepted with OK, such as "Custom - R:255, G:128, B:0";
        /// being static, it outlives the window.
        /// </summary>
        public static string RGBCode = string.Empty;

        #region Constructor
        public ColorPickerWindow(string selectedFeatureName , string featureGroupName , string featureName)
        {
            this.featureName = featureName;
            this.featureGroupName = featureGroupName;
            this.selectedFeatureName = selectedFeatureName;
            // The key must end in an "R,G,B" segment after its last underscore: "A_B_10,20,30"
            // gives {"10","20","30"}. A value outside 0–255 or fewer than three parts throws
            // below, and the constructor has no catch.
            string[] colorCode = selectedFeatureName.Split('_').Last().Split(',');
            InitializeComponent();
            // colorCanvas exists only after InitializeComponent, so these assignments must follow
            // it.
            colorCanvas.R = Convert.ToByte(colorCode[0]);
            colorCanvas.G = Convert.ToByte(colorCode[1]);
            colorCanvas.B = Convert.ToByte(colorCode[2]);
            CommonService.SetMainWindowGrayOpacity();
        }
        #endregion

        #region Update SettingsPage Configurations
        private void UpdateSettingsPageConfigurations(string DeviceName,
                                                        string featureGroupName,
                                                        string featureName,
                                                        string _colorCode,
                                                        string selectedFeatureName)
        {
            try
            {              
                // Device, group and feature are found with FirstOrDefault; a missing match gives
                // null, the next dereference throws, and the catch below only logs it.
                List<DeviceConfigurationSettings> listConfigurationSettings = ViewModelBase.SettingsViewModel.ConfigurationSettings.ToList();

                DeviceConfigurationSettings selectedConfigSettings = listConfigurationSettings.FirstOrDefault(x => x.DeviceName.Equals(ViewModelBase.SettingsViewModel.SelectedDevice.DeviceName));

                GroupConfigurationSettings featureGroup = selectedConfigSettings.GroupConfigurationSettings.FirstOrDefault(a => a.FeatureGroupName.Equals(featureGroupName));

                DeviceSetting featureSettings = featureGroup.DeviceSettings.FirstOrDefault(y => y.FeatureName.Equals(featureName));

                // A null colour code is stored as an empty string.
                featureSettings.ColorCode = !string.IsNullOrEmpty(_colorCode) ? _colorCode : string.Empty;

                // Loops over a copy of the keys so values can be written during the loop; only the
                // entry whose key equals selectedFeatureName gets RGBCode as its display text.
                foreach (string key in featureSettings.FeatureKeyValues.Keys.ToList())
                {
                    if(key.Equals(selectedFeatureName))
                    {                        
                        featureSettings.FeatureKeyValues[key] = RGBCode;
                    }
                }

                // Assigns a new collection built from the same objects instead of editing the old
                // one in place, so the property setter runs.
                ViewModelBase.SettingsViewModel.ConfigurationSettings = new System.Collections.ObjectModel.ObservableCollection<DeviceConfigurationSettings>(listConfigurationSettings);
            }
            catch (Exception ex)
            {
                CommonService.LogError("UpdateSettingsPageConfigurations: " + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region Color Picker OK button Event Handler
        private void colorPickerWindowOKBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                IsBtnCancelClicked = false;
                IsBtnOKClicked = true;
                // With R=255, G=128, B=0 this gives "Custom - R:255, G:128, B:0", while ColorCode
                // below becomes "255,128,0".
                RGBCode = "Custom - R:" + colorCanvas.R + ", G:" + colorCanvas.G + ", B:" + colorCanvas.B;

                List<DeviceConfigurationSettings> listConfigurationSettings = ViewModelBase.SettingsViewModel.ConfigurationSettings.ToList();

                DeviceConfigurationSettings selectedConfigSettings = listConfigurationSettings.FirstOrDefault(x => x.DeviceName.Equals(ViewModelBase.SettingsViewModel.SelectedDevice.DeviceName));

                GroupConfigurationSettings featureGroup = selectedConfigSettings.GroupConfigurationSettings.FirstOrDefault(a => a.FeatureGroupName.Equals(featureGroupName));

                DeviceSetting featureSettings = featureGroup.DeviceSettings.FirstOrDefault(y => y.FeatureName.Equals(featureName));

                featureSettings.ColorCode = colorCanvas.R + "," + colorCanvas.G + "," + colorCanvas.B;
                // The brush paints the custom-colour button; the combo box narrows to 155 to leave
                // room for it, against 170 when Cancel hides it.
                featureSettings.CustomColorButtonBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(colorCanvas.R, colorCanvas.G, colorCanvas.B));
                featureSettings.ComboBoxWidth = 155;
                featureSettings.CustomColorButtonVisible = Visibility.Visible;

                // Keeps everything up to and including the last underscore and appends the new
                // code: "X_ABL_10,20,30" loses its 8-character tail and becomes "X_ABL_255,128,0".
                string newFeatureValue = selectedFeatureName.Substring(0, (selectedFeatureName.Length - (selectedFeatureName.Split('_').Last().Length))) + featureSettings.ColorCode;
                // The old key goes before the new one is added, so picking the same colour again
                // replaces the entry; the new key then becomes the selected item.
                featureSettings.FeatureKeyValues.Remove(selectedFeatureName);
                featureSettings.FeatureKeyValues.Add(newFeatureValue, RGBCode);
                featureSettings.SelectedFeatureItem = newFeatureValue;

                ViewModelBase.SettingsViewModel.ConfigurationSettings = new System.Collections.ObjectModel.ObservableCollection<DeviceConfigurationSettings>(listConfigurationSettings);
                // Marks the settings as changed so they can be saved.
                ViewModelBase.SettingsViewModel.IsSaveButtonEnabled = true;

                // If anything above throws, the catch only logs and this window stays open with
                // the main window still grey.
                CommonService.SetMainWindowNormalOpacity();
                this.Close();
                CommonService.ResetMainWindowOpacity();
            }
            catch(Exception ex)
            {
                CommonService.LogError("colorPickerWindowOKBtn_Click: " + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region Color Picker Cancel button Event Handler
        private void colorPickerWindowCancelBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                IsBtnCancelClicked = true;
                IsBtnOKClicked = false;

                // Cancel restores the value saved on the device, not the colour the window opened
                // with, unless an earlier OK replaced that saved custom colour in the list.
                List<HeadSetupProUI.Model.Device.DeviceInfo> connectedDevices = MainWindowViewModel.connectedDevices;
               
                // Takes the first connected device whose name contains the selected device name, a
                // substring test rather than equality.
                var connectedDevice = connectedDevices.FirstOrDefault(x => x.deviceName.Contains(ViewModelBase.SettingsViewModel.SelectedDevice.DeviceName));

                // When the match has no name, nothing is restored and the window just closes.
                if (connectedDevice.deviceName != null)
                {
                    var deviceConfigurations = ViewModelBase.SettingsViewModel.DeserializeConfigValues(connectedDevice.configs);

                    // If featureName is absent from the device's stored configs, this is null and
                    // the next read of FeatureValue throws into the catch, which still closes the
                    // window.
                    Configuration selectedFeatureConfig = deviceConfigurations.FirstOrDefault(y => y.FeatureName.Equals(featureName));

                    List<DeviceConfigurationSettings> listConfigurationSettings = ViewModelBase.SettingsViewModel.ConfigurationSettings.ToList();                    

                    DeviceConfigurationSettings selectedConfigSettings = listConfigurationSettings.FirstOrDefault(x => x.DeviceName.Equals(ViewModelBase.SettingsViewModel.SelectedDevice.DeviceName));

                    GroupConfigurationSettings featureGroup = selectedConfigSettings.GroupConfigurationSettings.FirstOrDefault(a => a.FeatureGroupName.Equals(featureGroupName));

                    DeviceSetting featureSettings = featureGroup.DeviceSettings.FirstOrDefault(y => y.FeatureName.Equals(featureName));

                    featureSettings.SelectedFeatureItem = featureSettings.FeatureKeyValues.ContainsKey(selectedFeatureConfig.FeatureValue) ? selectedFeatureConfig.FeatureValue : selectedFeatureName;

                    // Items containing "_Manual_Custom_ABL_" are custom colours, so the colour
                    // button is shown beside a 155-wide combo box; any other item hides it and
                    // widens the box to 170.
                    if (featureSettings.SelectedFeatureItem.Contains("_Manual_Custom_ABL_"))
                    {
                        featureSettings.CustomColorButtonVisible = Visibility.Visible;
                        featureSettings.ComboBoxWidth = 155;
                    }
                    else
                    {
                        featureSettings.CustomColorButtonVisible = Visibility.Collapsed;
                        featureSettings.ComboBoxWidth = 170;
                    }

                    ViewModelBase.SettingsViewModel.ConfigurationSettings = new System.Collections.ObjectModel.ObservableCollection<DeviceConfigurationSettings>(listConfigurationSettings);
                }

                CommonService.SetMainWindowNormalOpacity();
                this.Close();
                CommonService.ResetMainWindowOpacity();
            }
            catch (Exception ex)
            {
                // Unlike OK, a failing Cancel still restores opacity and closes the window.
                CommonService.LogError("colorPickerWindowCancelBtn_Click: " + ex.Message + ex.StackTrace);
                CommonService.SetMainWindowNormalOpacity();
                this.Close();
                CommonService.ResetMainWindowOpacity();
            }
        }
        #endregion

        #region Window Mouse Down Event Handler
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Passes mouse-down to CommonService.MovePopupWindow, the same call
            // ConfigurationStatusWindow uses.
            CommonService.MovePopupWindow(this, e);
        }
        #endregion
    }//End of ColorPickerWindow class
}//End of namespace
