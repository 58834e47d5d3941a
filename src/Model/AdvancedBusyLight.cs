/*
 * Notifying node for one entry of a nested menu: a label, a text, a checked-state image and a list
 * of child entries of the same type, forming a tree of any depth. Each setter stores the value and
 * then raises PropertyChanged with the property's own name, even when the value is unchanged.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace HeadSetupProUI.Model
{
    #region AdvancedBusyLight
    public class AdvancedBusyLight : ViewModelBase
    {
        string advancedBusyLightMenuItem;
        string advancedBusyLightText;
        BitmapImage advancedBusyLightMenuItemChecked;
        /// <summary>
        /// Null until set, which leaves the entry as a leaf. Adding to or removing from the list
        /// raises no notification; only assigning a new list does.
        /// </summary>
        List<AdvancedBusyLight> advancedBusyLightSubMenuItemList;

        public string AdvancedBusyLightMenuItem
        {
            get
            {
                return advancedBusyLightMenuItem;
            }
            set
            {
                advancedBusyLightMenuItem = value;
                OnPropertyChanged("AdvancedBusyLightMenuItem");
            }
        }
        public string AdvancedBusyLightText
        {
            get
            {
                return advancedBusyLightText;
            }
            set
            {
                advancedBusyLightText = value;
                OnPropertyChanged("AdvancedBusyLightText");
            }
        }
        public BitmapImage AdvancedBusyLightMenuItemChecked
        {
            get
            {
                return advancedBusyLightMenuItemChecked;
            }
            set
            {
                advancedBusyLightMenuItemChecked = value;
                OnPropertyChanged("AdvancedBusyLightMenuItemChecked");
            }
        }
        public List<AdvancedBusyLight> AdvancedBusyLightSubMenuItemList
        {
            get
            {
                return advancedBusyLightSubMenuItemList;
            }
            set
            {
                advancedBusyLightSubMenuItemList = value;
                OnPropertyChanged("AdvancedBusyLightSubMenuItemList");
            }
        }
    }
    #endregion
}
