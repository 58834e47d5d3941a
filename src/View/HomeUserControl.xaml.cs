/*
 * Code-behind for a WPF user control that only runs InitializeComponent in its constructor to load
 * its XAML; none of the imported namespaces, animation and dispatcher included, is used here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Resources;
using HeadSetupProUI.PopupWindows;
using HeadSetupProUI.Properties;
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;
using HeadSetupProUI.ViewModel;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace HeadSetupProUI.View
{
    /// <summary>
    /// Interaction logic for HomeUserControl.xaml
    /// </summary>
    public partial class HomeUserControl : UserControl
    {
        #region Constructor

        public HomeUserControl()
        {
            InitializeComponent();
        }
        #endregion
    }
}
