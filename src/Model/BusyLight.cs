/*
 * Notifying node for one menu entry, holding a label, a text, a checked-state image and child
 * entries of the same type, so entries nest to any depth. Each setter always raises
 * PropertyChanged under the property's exact name.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;
namespace HeadSetupProUI.Model
{
    public class BusyLight : ViewModelBase
    {
        string busyLightMenuItem;
        string busyLightText;
        BitmapImage busyLightMenuItemChecked;
        /// <summary>
        /// Stays null for a leaf entry. A plain List gives no add or remove notifications, so a
        /// bound view sees changes only when a new list is assigned.
        /// </summary>
        List<BusyLight> busyLightSubMenuItemList;

        public string BusyLightMenuItem
        {
            get
            {
                return busyLightMenuItem;
            }
            set
            {
                busyLightMenuItem = value;
                OnPropertyChanged("BusyLightMenuItem");
            }
        }
        public string BusyLightText
        {
            get
            {
                return busyLightText;
            }
            set
            {
                busyLightText = value;
                OnPropertyChanged("BusyLightText");
            }
        }
        public BitmapImage BusyLightMenuItemChecked
        {
            get
            {
                return busyLightMenuItemChecked;
            }
            set
            {
                busyLightMenuItemChecked = value;
                OnPropertyChanged("BusyLightMenuItemChecked");
            }
        }
        public List<BusyLight> BusyLightSubMenuItemList
        {
            get
            {
                return busyLightSubMenuItemList;
            }
            set
            {
                busyLightSubMenuItemList = value;
                OnPropertyChanged("BusyLightSubMenuItemList");
            }
        }
    }
}
