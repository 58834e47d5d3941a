using HeadSetupProUI.Common;
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using static HeadSetupProUI.Constants.TabItems;

namespace HeadSetupProUI.ViewModel
{
    /// <summary>
    /// View model for the Home page: a card for each connected device, or the Try again state
    /// after the agent failed to start.
    /// </summary>
    public class HomeViewModel : ViewModelBase
    {
        private ObservableCollection<Details> homeDevices;
        private bool isTryAgainButton;

        public HomeViewModel()
        {
            TryAgainKeyCmd = new RelayCommand(TryAgainButton_Click);
            DeviceDetailsKeyCmd = new RelayCommand(DeviceDetailsButton_Click);
        }

        #region Button Click Binding
        public ICommand TryAgainCmd
        {
            get { return TryAgainKeyCmd; }
        }

        /// <summary>
        /// Takes the clicked card (a Details) as its parameter.
        /// </summary>
        public ICommand DeviceDetailsCmd
        {
            get { return DeviceDetailsKeyCmd; }
        }
        #endregion

        #region Accessors
        /// <summary>
        /// The connected devices; the agent's own entry is not among them.
        /// </summary>
        public ObservableCollection<Details> HomeDevices
        {
            get { return homeDevices; }
            set
            {
                homeDevices = value;
                OnPropertyChanged("HomeDevices");
                OnPropertyChanged("NoDeviceConnectedLabel");
            }
        }

        /// <summary>
        /// Set when the agent failed to start (CALLBACK_INIATILIZATION_FAILED) and cleared when its
        /// service restarted or the user tries again.
        /// </summary>
        public bool IsTryAgainButton
        {
            get { return isTryAgainButton; }
            set
            {
                isTryAgainButton = value;
                OnPropertyChanged("IsTryAgainButton");
                OnPropertyChanged("TryAgainButtonVisibility");
                OnPropertyChanged("NoDeviceConnectedLabel");
            }
        }

        public Visibility TryAgainButtonVisibility
        {
            get { return IsTryAgainButton ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Visible when no device is connected, unless the Try again state is shown.
        /// </summary>
        public Visibility NoDeviceConnectedLabel
        {
            get { return !IsTryAgainButton && (HomeDevices == null || HomeDevices.Count == 0) ? Visibility.Visible : Visibility.Collapsed; }
        }
        #endregion

        /// <summary>
        /// To Set the Home Page from the agent's device list (null when none is connected)
        /// </summary>
        public void SetHomePage(List<DeviceInfo> connectedDevices)
        {
            try
            {
                CommonService commonService = new CommonService();
                // The converter puts the agent's own entry first; it and the other "HeadSetup"
                // rows are the ones with a collapsed device ID.
                HomeDevices = new ObservableCollection<Details>(commonService.ConvertDeviceInfoListToDetailInfoList(connectedDevices)
                    .Where(x => x.DeviceIdVisible == Visibility.Visible));
            }
            catch (Exception e)
            {
                CommonService.LogError("SetHomePage: " + e.Message + e.StackTrace);
            }
        }

        #region Private Methods
        /// <summary>
        /// Starts the agent again; a new CALLBACK_INIATILIZATION_FAILED brings the button back.
        /// </summary>
        private void TryAgainButton_Click(object obj)
        {
            try
            {
                CommonService.LogMsg("Try Again Button Clicked on Home Page");
                IsTryAgainButton = false;
                if (!MainWindowViewModel.IsApplicationExit)
                {
                    MainWindowViewModel.IInitializeAgentAsync();
                }
            }
            catch (Exception e)
            {
                CommonService.LogError("TryAgainButton_Click: " + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Shows the clicked device on the Details page, whose Back button returns here.
        /// </summary>
        private void DeviceDetailsButton_Click(object obj)
        {
            try
            {
                Details device = obj as Details;
                Details deviceDetails = (device == null || DetailsViewModel.deviceDetailsList == null) ? null :
                    DetailsViewModel.deviceDetailsList.FirstOrDefault(x => x.DeviceId == device.DeviceId);
                if (deviceDetails != null)
                {
                    DetailsViewModel.SetDetailsForDevice(deviceDetails);
                    ((MainWindow)MainWindow).SwitchToOtherTab(TabSelectionEnum.DetailsTab);
                }
            }
            catch (Exception e)
            {
                CommonService.LogError("DeviceDetailsButton_Click: " + e.Message + e.StackTrace);
            }
        }
        #endregion

        #region Button Commands
        private ICommand TryAgainKeyCmd;
        private ICommand DeviceDetailsKeyCmd;
        #endregion
    }
}
