using System.Windows;

namespace HeadSetupProUI.Model
{
    /// <summary>
    /// Object to hold the values related to paging.
    /// </summary>
    public class Paging : ViewModelBase
    {

        /// <summary>
        /// Hidden, not Collapsed, so the page panel keeps its layout space while it is not shown.
        /// </summary>
        private Visibility pageStackPanelVisible = Visibility.Hidden;
        /// <summary>
        /// Property to hold visibility value of the Page Count StackPanel.
        /// </summary>
        public Visibility PageStackPanelVisible
        {
            get { return pageStackPanelVisible; }
            set
            {
                pageStackPanelVisible = value;
                OnPropertyChanged("PageStackPanelVisible");
            }
        }

        /// <summary>
        /// Both arrows start enabled; whoever sets up paging has to disable them at the first or
        /// last page.
        /// </summary>
        private bool isLeftArrowEnabled = true;
        /// <summary>
        /// Property to hold whether left Arrow is enabled or not.
        /// </summary>
        public bool IsLeftArrowEnabled
        {
            get
            {
                return isLeftArrowEnabled;
            }
            set
            {
                isLeftArrowEnabled = value;
                OnPropertyChanged("IsLeftArrowEnabled");
            }
        }

        private bool isRightArrowEnabled = true;
        /// <summary>
        /// Property to hold whether right Arrow is enabled or not.
        /// </summary>
        public bool IsRightArrowEnabled
        {
            get
            {
                return isRightArrowEnabled;
            }
            set
            {
                isRightArrowEnabled = value;
                OnPropertyChanged("IsRightArrowEnabled");
            }
        }

        /// <summary>
        /// The labels are doubles that bind to the page numbers on either side of the pager.
        /// </summary>
        private double leftLabel;

        public double LeftLabel
        {
            get { return leftLabel; }
            set
            {
                leftLabel = value;
                OnPropertyChanged("LeftLabel");
            }
        }

        private double rightLabel;

        public double RightLabel
        {
            get { return rightLabel; }
            set
            {
                rightLabel = value;
                OnPropertyChanged("RightLabel");
            }
        }
    }
}
