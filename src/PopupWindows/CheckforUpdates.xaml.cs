using HeadSetupProUI.ViewModel;
using System.Windows;
using System.Windows.Input;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Shown while the agent checks for updates; OptionsMenuViewModel fills the texts and closes it
    /// when the result arrives.
    /// </summary>
    public partial class CheckforUpdates : Window
    {
        public CheckforUpdates()
        {
            InitializeComponent();
            CommonService.SetMainWindowGrayOpacity();
        }

        /// <summary>
        /// Only closes the window; a result that arrives later still opens its status window.
        /// </summary>
        private void checkforUpdatesCancelBtn_Click(object sender, RoutedEventArgs e)
        {
            CommonService.PopupWindowClose(this);
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonService.MovePopupWindow(this, e);
        }
    }
}
