/*
 * Holds the single message string for the recovery message window and calls OnPropertyChanged on
 * every assignment, even when the value is unchanged.
 */
using HeadSetupProUI.Model;

namespace HeadSetupProUI.ViewModel
{
    /// <summary>
    /// Backs DeviceRecoveryMessageWindow: the message it shows.
    /// </summary>
    public class DRMessageWindowViewModel : ViewModelBase
    {
        private string message;

        public string Message
        {
            get { return message; }
            set
            {
                message = value;
                OnPropertyChanged("Message");
            }
        }
    }
}
