using HeadSetupProUI.ViewModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace HeadSetupProUI.PopupWindows
{
    public partial class EndUserLicenseWindow : Window
    {
        /// <summary>
        /// No opacity change or popup cleanup is done here, so closing this window touches only
        /// itself.
        /// </summary>
        public EndUserLicenseWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shared by all instances; the maximize icons are loaded from the Logos folder beside the
        /// assembly.
        /// </summary>
        private static string localFolderPath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();

        #region Events

        /// <summary>  
        /// to trigger this method when the left mouse is clicked to move the popup Window.  
        /// </summary> 
        private void txtLicense_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A double left click toggles maximize like a normal title bar; a single click drags.
            // Other buttons are ignored.
            if (e.ChangedButton == MouseButton.Left)
            {
                if (e.ClickCount == 2)
                {
                    ChangeMaximizeImage();
                }
                else
                {
                    CommonService.MovePopupWindow(this, e);
                }
            }
        }

        /// <summary>  
        /// to trigger this method to Minimize the popup Window.  
        /// </summary>  
        /// <param name="sender">The source of the event.</param>  
        /// <param name="e">Event arguments.</param>  
        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }


        /// <summary>  
        /// to trigger this method to maximize the popup Window.  
        /// </summary>  
        /// <param name="sender">The source of the event.</param>  
        /// <param name="e">Event arguments.</param> 
        private void btnMaximize_Click(object sender, RoutedEventArgs e)
        {
            ChangeMaximizeImage();
        }

        /// <summary>  
        /// to close the popup window.
        /// </summary>  
        /// <param name="sender">The source of the event.</param>  
        /// <param name="e">Event arguments.</param>  
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>  
        /// to trigger this method when the left mouse is clicked to move the popup Window.  
        /// </summary> 
        private void txtHeader_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Same behaviour as the license heading, so both the header text and the heading act
            // as a title bar.
            if (e.ChangedButton == MouseButton.Left)
            {
                if (e.ClickCount == 2)
                {
                    ChangeMaximizeImage();
                }
                else
                {
                    CommonService.MovePopupWindow(this, e);
                }
            }
        }

        /// <summary>  
        /// to change the Maximize image whether to maximize or  expand.
        /// </summary>  
        private void ChangeMaximizeImage()
        {
            // The icon set after each toggle matches the new state: Normal after restore, Expand
            // after maximize.
            if (this.WindowState == WindowState.Maximized)
            {
                this.WindowState = WindowState.Normal;
                imgMaximize.Source = new BitmapImage(new System.Uri(localFolderPath + @"\Logos\MaximizeNormal.png"));
            }
            else
            {
                this.WindowState = WindowState.Maximized;
                imgMaximize.Source = new BitmapImage(new System.Uri(localFolderPath + @"\Logos\MaximizeExpand.png"));
            }
        }
        #endregion
    }
}
