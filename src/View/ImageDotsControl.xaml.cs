using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace HeadSetupProUI.View
{
    /// <summary>
    /// handles the events of the three image dots.
    /// </summary>
    public partial class ImageDotsControl : UserControl
    {
        public ImageDotsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// highlights the second ellipse
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void secondEllipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Exactly one dot is gray at a time; each handler sets all three fills so the earlier
            // highlight is cleared whatever it was.
            firstEllipse.Fill = Brushes.White;
            secondEllipse.Fill = Brushes.Gray;
            thirdEllipse.Fill = Brushes.White;
        }

        /// <summary>
        /// highlights the first ellipse
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void firstEllipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Same pattern as the other dot handlers: the clicked dot turns gray and the other two
            // are reset to white.
            firstEllipse.Fill = Brushes.Gray;
            secondEllipse.Fill = Brushes.White;
            thirdEllipse.Fill = Brushes.White;
        }

        /// <summary>
        /// highlights the third ellipse
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void thirdEllipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Setting every fill, not just the clicked one, keeps the single-highlight rule
            // without tracking the previous selection.
            firstEllipse.Fill = Brushes.White;
            secondEllipse.Fill = Brushes.White;
            thirdEllipse.Fill = Brushes.Gray;
        }
    }
}
