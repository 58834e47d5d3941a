using HeadSetupProUI.Model;
using HeadSetupProUI.ViewModel;
using System.ComponentModel;
using System.Windows;
using static HeadSetupProUI.Constants.TabItems;

namespace HeadSetupProUI
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml: the options menu and the tabs of TabSelectionEnum.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// EnableSettingsTab says whether a device (or call control) has settings to show, and
        /// SetTabAccessibilty whether an update leaves the Settings tab open; it is enabled when
        /// both allow it.
        /// </summary>
        private bool isSettingsTabAvailable;
        private bool isSettingsTabAccessible = true;

        #region Constructor

        /// <summary>
        /// Builds the view models into ViewModelBase's slots, binds the views to them and starts
        /// everything else through SetWndProc, which also shows or hides this window.
        /// </summary>
        public MainWindow()
        {
            ViewModelBase.HomeViewModel = new HomeViewModel();
            ViewModelBase.DetailsViewModel = new DetailsViewModel();
            ViewModelBase.UpdateViewModel = new UpdatesViewModel();
            ViewModelBase.OptionsMenuViewModel = new OptionsMenuViewModel();
            // The settings page puts the SettingsViewModel it builds in its slot.
            InitializeComponent();
            // Built last, so that this instance, which gets the agent callbacks, holds its slot
            // once the other view models have built theirs.
            MainWindowViewModel mainWindowViewModel = new MainWindowViewModel();
            ViewModelBase.MainWindowViewModel = mainWindowViewModel;
            ViewModelBase.MainWindow = this;
            DataContext = mainWindowViewModel;
            optionsMenuView.DataContext = ViewModelBase.OptionsMenuViewModel;
            homeView.DataContext = ViewModelBase.HomeViewModel;
            detailsView.DataContext = ViewModelBase.DetailsViewModel;
            updatesView.DataContext = ViewModelBase.UpdateViewModel;
            helpView.DataContext = ViewModelBase.OptionsMenuViewModel;
            UpdateTabItemsLanguages();
            mainWindowViewModel.SetWndProc();
        }
        #endregion

        #region Tabs
        public void SwitchToOtherTab(TabSelectionEnum tab)
        {
            mainTabControl.SelectedIndex = (int)tab;
        }

        /// <summary>
        /// Leaves the Settings tab for Home; any other tab stays selected.
        /// </summary>
        public void ShowHomeTab()
        {
            if (mainTabControl.SelectedItem == settingsTab)
            {
                SwitchToOtherTab(TabSelectionEnum.HomeTab);
            }
        }

        public void EnableSettingsTab(bool isEnable)
        {
            isSettingsTabAvailable = isEnable;
            settingsTab.IsEnabled = isSettingsTabAvailable && isSettingsTabAccessible;
        }

        /// <summary>
        /// Enables or disables the tabs while an update (isUpdate) or a configuration runs; the
        /// tab of the running job stays enabled.
        /// </summary>
        public void SetTabAccessibilty(bool isEnable, bool isUpdate)
        {
            homeTab.IsEnabled = isEnable;
            detailsTab.IsEnabled = isEnable;
            helpTab.IsEnabled = isEnable;
            updatesTab.IsEnabled = isEnable || isUpdate;
            isSettingsTabAccessible = isEnable || !isUpdate;
            settingsTab.IsEnabled = isSettingsTabAvailable && isSettingsTabAccessible;
        }

        /// <summary>
        /// Sets the tab headers in the current language.
        /// </summary>
        public void UpdateTabItemsLanguages()
        {
            homeTab.Header = Properties.Resources.Home;
            detailsTab.Header = Properties.Resources.Details;
            updatesTab.Header = Properties.Resources.UpdatesTab;
            settingsTab.Header = Properties.Resources.Settings;
            helpTab.Header = Properties.Resources.Help;
        }
        #endregion

        /// <summary>
        /// The program lives in the tray: closing the window hides it, and only the exit command
        /// (agent shutdown) ends the program.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!MainWindowViewModel.IsApplicationExit)
            {
                e.Cancel = true;
                Hide();
                ShowInTaskbar = false;
            }
        }
    }
}
