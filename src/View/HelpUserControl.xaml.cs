/*
 * Code-behind for a WPF user control whose constructor only calls InitializeComponent to load the
 * markup from its XAML file; it adds no logic or state of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Resources;
using HeadSetupProUI.PopupWindows;
using HeadSetupProUI.Properties;
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;
using HeadSetupProUI.ViewModel;

namespace HeadSetupProUI.View
{
    /// <summary>
    /// Interaction logic for HelpUserControl.xaml
    /// </summary>
    public partial class HelpUserControl : UserControl
    {
        #region Constructor

        public HelpUserControl()
        {
            InitializeComponent();
        }
        #endregion
    }
}
