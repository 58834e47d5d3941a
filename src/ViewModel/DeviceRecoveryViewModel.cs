using HeadSetupProUI.Model;
using System.Collections.ObjectModel;

namespace HeadSetupProUI.ViewModel
{
    /// <summary>
    /// Backs DeviceRecoveryWindow: the products a device in recovery mode can be recovered as, and
    /// whether the Update button is enabled (it is once a product is chosen).
    /// </summary>
    public class DeviceRecoveryViewModel : ViewModelBase
    {
        private ObservableCollection<DeviceRecovery> recoverableProducts;
        private bool isUpdateEnabled;

        public ObservableCollection<DeviceRecovery> RecoverableProducts
        {
            get { return recoverableProducts; }
            set
            {
                recoverableProducts = value;
                OnPropertyChanged("RecoverableProducts");
            }
        }

        public bool IsUpdateEnabled
        {
            get { return isUpdateEnabled; }
            set
            {
                isUpdateEnabled = value;
                OnPropertyChanged("IsUpdateEnabled");
            }
        }
    }
}
