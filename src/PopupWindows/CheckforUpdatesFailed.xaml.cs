using HeadSetupProUI.ViewModel;
using System.Windows;
using System.Windows.Input;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Tells the user that the check for updates failed or a voice prompt package is missing; the
    /// caller sets the ConnectionFailed text.
    /// </summary>
    public partial class CheckforUpdatesFailed : Window
    {
        public CheckforUpdatesFailed()
        {
            InitializeComponent();
            CommonService.SetMainWindowGrayOpacity();
        }

        private void checkforUpdatesFailedOkBtn_Click(object sender, RoutedEventArgs e)
        {
            CommonService.PopupWindowClose(this);
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonService.MovePopupWindow(this, e);
        }
    }
}
