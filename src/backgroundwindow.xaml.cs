/*
 * Code-behind for a window that closes when its OK button is clicked. It passes each mouse-down on
 * the window, together with the window itself, to CommonService.MovePopupWindow.
 */
using System.Windows;
using System.Windows.Input;
using HeadSetupProUI.ViewModel;

namespace HeadSetupProUI
{
    /// <summary>
    /// Interaction logic for Background window.
    /// </summary>
    public partial class BackgroundWindow : Window
    {
        public BackgroundWindow()
        {
            InitializeComponent();
        }
        private void removeDeviceWindowOkBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonService.MovePopupWindow(this, e);
        }

    }
}
