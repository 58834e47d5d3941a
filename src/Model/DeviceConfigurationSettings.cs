/*
 * Notifying settings view for one device: its id, name, adapter number and a USB flag, plus a
 * mode-header visibility and a list of setting groups. Each setter stores the value and raises
 * PropertyChanged under the property's exact name, even when the value is unchanged. The group
 * list is the only link to the nested settings.
 */
using System.Collections.Generic;
using System.Windows;

namespace HeadSetupProUI.Model
{
    public class DeviceConfigurationSettings : ViewModelBase
    {
        string deviceId;
        string deviceName;
        int ifwAdapter;
        bool isUSB;
        /// <summary>
        /// Starts Collapsed, so the mode header takes no layout space until it is set to Visible.
        /// </summary>
        Visibility isModeHeaderVisible = Visibility.Collapsed;

        public string DeviceId
        {
            get
            {
                return deviceId;
            }
            set
            {
                deviceId = value;
                OnPropertyChanged("DeviceId");
            }
        }

        public string DeviceName
        {
            get
            {
                return deviceName;
            }
            set
            {
                deviceName = value;
                OnPropertyChanged("DeviceName");
            }
        }

        public int IfwAdapter
        {
            get
            {
                return ifwAdapter;
            }
            set
            {
                ifwAdapter = value;
                OnPropertyChanged("IfwAdapter");
            }
        }

        public bool IsUSB
        {
            get
            {
                return isUSB;
            }
            set
            {
                isUSB = value;
                OnPropertyChanged("IsUSB");
            }
        }

        public Visibility IsModeHeaderVisible
        {
            get
            {
                return isModeHeaderVisible;
            }
            set
            {
                isModeHeaderVisible = value;
                OnPropertyChanged("IsModeHeaderVisible");
            }
        }

        /// <summary>
        /// Null until assigned. Replacing the list notifies the view, but adding or removing groups
        /// in place raises nothing.
        /// </summary>
        List<GroupConfigurationSettings> groupConfigurationSettings;
        
        public List<GroupConfigurationSettings> GroupConfigurationSettings
        {
            get
            {
                return groupConfigurationSettings;
            }
            set
            {
                groupConfigurationSettings = value;
                OnPropertyChanged("GroupConfigurationSettings");
            }
        }

        
    }
}
