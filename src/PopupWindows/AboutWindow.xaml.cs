/*
 * Fills the about dialog's name and version text when it is built, and on the license link loads a
 * license file into a modal child window. OK closes the dialog and a mouse press moves it, both
 * through CommonService. The constructor and license handler catch every exception and log it
 * through CommonService.LogError, so a failure there leaves the dialog open.
 */
using HeadSetupProUI.Constants;
using HeadSetupProUI.ViewModel;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Shows the product name and installed version, and opens the end user license.
    /// </summary>
    public partial class AboutWindow : Window
    {
        #region Constructor
        public AboutWindow()
        {
            try
            {
                InitializeComponent();
                CommonService.SetMainWindowGrayOpacity();
                CommonService commService = new CommonService();
                // Insert puts the trademark symbol at character index 9 of the resource string; a
                // resource shorter than 9 characters throws ArgumentOutOfRangeException, which the
                // catch logs, and the version line below is then never set.
                aboutWindowProductName.Text = Properties.Resources.HeadSetupPro.Insert(9, commService.GetTradeMarkSymbol());
                aboutWindowVersion.Text = Properties.Resources.CurrentVersion + " " + commService.GetAgentCurrentVersion();
            }
            catch (Exception ex)
            {
                CommonService.LogError("AboutWindow: " + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Opens the first file of the EndUserLicense folder (rich text when it ends in .rtf,
        /// plain text otherwise); the window stays empty when the folder holds no file.
        /// </summary>
        private void aboutWindowLicenseLink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setting Owner keeps the license window above this dialog and closes it along
                // with it.
                EndUserLicenseWindow endUserLicenseWindow = new EndUserLicenseWindow { Owner = this };
                string licenseFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + CodeConstants.EndUserLicenseFolderPath;
                // A missing folder gives null instead of an exception; Directory.GetFiles returns
                // files in no fixed order, so with several files which one loads is not fixed.
                string licenseFile = Directory.Exists(licenseFolder) ? Directory.GetFiles(licenseFolder).FirstOrDefault() : null;
                if (licenseFile != null)
                {
                    using (FileStream stream = File.OpenRead(licenseFile))
                    {
                        FlowDocument document = endUserLicenseWindow.endUserLicenseRichTextBox.Document;
                        // The extension test ignores case, so License.RTF loads as rich text; any
                        // other extension loads as plain text, so RTF content under another name
                        // shows its raw markup.
                        new TextRange(document.ContentStart, document.ContentEnd).Load(stream, licenseFile.EndsWith(".rtf", StringComparison.OrdinalIgnoreCase) ? DataFormats.Rtf : DataFormats.Text);
                    }
                }
                endUserLicenseWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                CommonService.LogError("aboutWindowLicenseLink_Click: " + ex.Message + ex.StackTrace);
            }
        }

        private void aboutWindowOkBtn_Click(object sender, RoutedEventArgs e)
        {
            CommonService.PopupWindowClose(this);
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonService.MovePopupWindow(this, e);
        }
        #endregion
    }
}
