/*
 * Code-behind for a WPF user control. The constructor loads the XAML and sets the detailsGrid
 * margin, and the hyperlink handler passes the link's absolute URI to Process.Start and marks the
 * event handled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Diagnostics;
using System.Resources;
using HeadSetupProUI.PopupWindows;
using HeadSetupProUI.Properties;
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;
using HeadSetupProUI.ViewModel;

namespace HeadSetupProUI.View
{
    /// <summary>
    /// Interaction logic for DetailsUserControl.xaml
    /// </summary>
    public partial class DetailsUserControl : UserControl
    {
        #region Constructor

        public DetailsUserControl()
        {
            InitializeComponent();
            // The margin order is left, top, right, bottom: when IsWindows7 is true, right and
            // bottom grow from 22 and 21 to 26 and 25.
            detailsGrid.Margin = CommonService.IsWindows7() ? new Thickness(21, 21, 26, 25) : new Thickness(21, 21, 22, 21);

        }

        #endregion

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
    }
}
