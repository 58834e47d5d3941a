/*
 * Base for notifying models, raising PropertyChanged under a given property name. It also holds
 * static slots for the shared view models and two windows. These statics belong to the type, not
 * to an instance, so every subclass reads and writes the same single set. They stay null until
 * some caller assigns them.
 */
using System.ComponentModel;

namespace HeadSetupProUI.Model
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot turn the invocation into a null call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }

        }

        /// <summary>
        /// One process-wide slot: assigning it from any instance replaces the value seen by all
        /// instances.
        /// </summary>
        public static ViewModel.HomeViewModel HomeViewModel
        {
            get;
            set;
        }

        public static ViewModel.UpdatesViewModel UpdateViewModel
        {
            get;
            set;
        }

        public static ViewModel.SettingsViewModel SettingsViewModel
        {
            get;
            set;
        }

        public static ViewModelBase TabViewModel
        {
            get;
            set;
        }

        public static ViewModel.DetailsViewModel DetailsViewModel
        {
            get;
            set;
        }

        public static ViewModel.OptionsMenuViewModel OptionsMenuViewModel
        {
            get;
            set;
        }

        public static ViewModel.MainWindowViewModel MainWindowViewModel
        {
            get;
            set;
        }

        #region Window
        /// <summary>
        /// Typed as object, so callers must cast before using it as a window.
        /// </summary>
        public static object MainWindow
        {
            get;
            set;
        }

        public static object AboutWindow
        {
            get;
            set;
        } 
        #endregion
    }
}
