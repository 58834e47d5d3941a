/*
 * Handles keyboard input on the options menu items. Left/Right arrows are marked handled at chosen
 * items, so focus cannot move sideways out of the menu or into submenus. On Return, the matching
 * click handler runs on the shared ViewModelBase.OptionsMenuViewModel, and IsOptionsMenuOpened is
 * then cleared to close the menu. The handlers keep no state of their own.
 */
using HeadSetupProUI.Model;
using System.IO;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;

namespace HeadSetupProUI.View
{
    /// <summary>
    /// handles the key navigation of the options menu.
    /// </summary>
    public partial class OptionsMenuUserControl : UserControl
    {
        /// <summary>
        /// path of the executing assembly
        /// </summary>
        private readonly string localFolderPath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();

        public OptionsMenuUserControl()
        {
            InitializeComponent();
        }

        private void Menu_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // At the menu level only Left is blocked, so Right is still passed on.
            if (e.Key == Key.Left)
            {
                e.Handled = true;
            }
        }

        private void CommandItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Item handlers for Preview events run before the menu's own handling, so marking an
            // arrow handled here stops it from moving focus.
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                e.Handled = true;
            }
        }

        private void NormalModeItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // This item blocks only Right, so Left still reaches the menu handler, which blocks it
            // there.
            if (e.Key == Key.Right)
            {
                e.Handled = true;
            }
            else if (e.Key == Key.Return)
            {
                // The action runs before the menu is closed, so the sender item is still live when
                // the handler receives it.
                ViewModelBase.OptionsMenuViewModel.Normal_Click(sender);
                ViewModelBase.OptionsMenuViewModel.IsOptionsMenuOpened = false;
            }
        }

        private void UpdateFromFileItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                e.Handled = true;
            }
            else if (e.Key == Key.Return)
            {
                ViewModelBase.OptionsMenuViewModel.UpdateFromFile_Click(sender);
                ViewModelBase.OptionsMenuViewModel.IsOptionsMenuOpened = false;
            }
        }

        /// <summary>
        /// Return is not handled here, so activating this item is left to its default behaviour.
        /// </summary>
        private void MailItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Right)
            {
                e.Handled = true;
            }
        }

        private void LogFileItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Right)
            {
                e.Handled = true;
            }
            else if (e.Key == Key.Return)
            {
                ViewModelBase.OptionsMenuViewModel.LogFile_Click(sender);
                ViewModelBase.OptionsMenuViewModel.IsOptionsMenuOpened = false;
            }
        }

        private void UserGuideItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                e.Handled = true;
            }
            else if (e.Key == Key.Return)
            {
                ViewModelBase.OptionsMenuViewModel.UserGuide_Click(sender);
                ViewModelBase.OptionsMenuViewModel.IsOptionsMenuOpened = false;
            }
        }
    }
}
