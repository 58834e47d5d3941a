using System.Windows.Controls;

namespace HeadSetupProUI.View
{
    /// <summary>
    /// handles the events and properties used in the Update user control.
    /// </summary>
    public partial class UpdatesUserControl : UserControl
    {
        /// <summary>
        /// Loads the control and sets the page margin based on the OS version
        /// </summary>
        public UpdatesUserControl()
        {
            InitializeComponent();
            // Same OS-dependent margins as the settings page, so both pages line up.
            updatesPageGrid.Margin = !HeadSetupProUI.ViewModel.CommonService.IsWindows7() ? new System.Windows.Thickness(21, 21, 26, 25) : new System.Windows.Thickness(21, 21, 22, 21);
        }

        private void updateDeviceGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both grids are cleared, because the handler may serve either grid, so neither keeps
            // a row highlighted.
            updateDeviceGrid.UnselectAllCells();
            updateDeviceFromFileGrid.UnselectAllCells();
        }
    }
}
