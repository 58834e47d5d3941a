namespace HeadSetupProUI.PopupWindows {
	using System;
	using System.IO;
	using System.Reflection;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Media.Imaging;
	using ViewModel;

	/// <summary>
	/// Shows the release notes of a device or of the application.
	/// </summary>
	public partial class ReleaseNotesWindow : Window {
		/// <summary>
		/// Selected device Name
		/// </summary>
		public string SelectedDeviceName = string.Empty;

		/// <summary>
		/// The folder path
		/// </summary>
		private static string localFolderPath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();
		/// <summary>
		/// Initializes a new instance of the <see cref="ReleaseNotesWindow"/> class.
		/// </summary>
		public ReleaseNotesWindow() {
			this.InitializeComponent();
		}

		/// <summary>
		/// ReleaseNotes title bar close [X] event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event argument.</param>
		private void buttonClose_Click(object sender, RoutedEventArgs e) {
			Close();
		}
		
		/// <summary>
		/// Button is restore for release notes title bar.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event argument.</param>
		private void buttonRestore_Click(object sender, RoutedEventArgs e) {
			// The restore button and a double-click on the title share one toggle, so the window
			// state and the icon stay in step.
			this.ChangeRestoreImage();
		}

		/// <summary>
		/// Button is minimize for release notes title bar.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event argument.</param>
		private void buttonMinimize_Click(object sender, RoutedEventArgs e) {
			WindowState = WindowState.Minimized;
		}

		/// <summary>
		/// Window mouse down.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event argument.</param>
		private void releaseNoteTitle_MouseDown(object sender, MouseButtonEventArgs e) {
			// if left button was pressed
			if (e.ChangedButton == MouseButton.Left) {
				// if double click executed
				if (e.ClickCount == 2) {
					// A double-click toggles maximize. A single left press drags the window,
					// because WindowStyle="None" removes the system title bar.
					this.ChangeRestoreImage();
				} else {
					CommonService.MovePopupWindow(this, e);
				}	
			}
		}

		/// <summary>
		/// Changes the restore image.
		/// </summary>
		private void ChangeRestoreImage() {
			if (WindowState == WindowState.Maximized) {
				WindowState = WindowState.Normal;
				// Going back to Normal shows the maximize icon. The image path is built from the
				// executable's folder, so the Logos folder must sit next to it.
				imgRestore.Source = new BitmapImage(new Uri(localFolderPath + @"\Logos\MaximizeNormal.png"));
			} else {
				// Maximizing shows the restore icon.
				WindowState = WindowState.Maximized;
				imgRestore.Source = new BitmapImage(new Uri(localFolderPath + @"\Logos\MaximizeExpand.png"));
			}
		}
	}
}
