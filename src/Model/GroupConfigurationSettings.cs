/*
 * Holds a named, ordered group of DeviceSetting rows for a bound view, along with the visibility
 * of the group's header, configure button and general settings area. Every setter stores its value
 * and raises a change notice under the property's name.
 */
using System.Collections.Generic;
using System.Windows;

namespace HeadSetupProUI.Model
{
    public class GroupConfigurationSettings : ViewModelBase
    {
        private string featureGroupName;
        /// <summary>
        /// No initializer, so the group name starts as Visibility.Visible, the enum's zero value.
        /// The configure button and general settings below start Collapsed.
        /// </summary>
        private Visibility featureGroupNameVisible;
        private int featureGroupOrder;
        private Visibility isConfigureButtonVisible = Visibility.Collapsed;
        private Visibility isGeneralSettingsVisible = Visibility.Collapsed;
        private List<DeviceSetting> deviceSettings;

        public string FeatureGroupName
        {
            get { return featureGroupName; }
            set
            {
                featureGroupName = value;
                OnPropertyChanged("FeatureGroupName");
            }
        }

        public Visibility FeatureGroupNameVisible
        {
            get
            {
                return featureGroupNameVisible;
            }
            set
            {
                featureGroupNameVisible = value;
                OnPropertyChanged("FeatureGroupNameVisible");
            }
        }

        public int FeatureGroupOrder
        {
            get { return featureGroupOrder; }
            set
            {
                featureGroupOrder = value;
                OnPropertyChanged("FeatureGroupOrder");
            }
        }


        public Visibility IsConfigureButtonVisible
        {
            get
            {
                return isConfigureButtonVisible;
            }
            set
            {
                isConfigureButtonVisible = value;
                OnPropertyChanged("IsConfigureButtonVisible");
            }
        }

        public Visibility IsGeneralSettingsVisible
        {
            get
            {
                return isGeneralSettingsVisible;
            }
            set
            {
                isGeneralSettingsVisible = value;
                OnPropertyChanged("IsGeneralSettingsVisible");
            }
        }

        /// <summary>
        /// Only replacing the list raises a notice; adding to or removing from the same List
        /// instance does not, since List&lt;T&gt; raises no change events.
        /// </summary>
        public List<DeviceSetting> DeviceSettings
        {
            get { return deviceSettings; }
            set
            {
                deviceSettings = value;
                OnPropertyChanged("DeviceSettings");
            }
        }
    }
}
