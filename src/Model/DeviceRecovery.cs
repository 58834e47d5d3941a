/*
 * Bindable entry with a product name, a product image and a radio-button checked flag. Each setter
 * stores its value and then raises a change notice under the property's name, so a bound view is
 * told on every assignment, even one that doesn't change the value.
 */
using System.Windows.Media.Imaging;

namespace HeadSetupProUI.Model
{
    public class DeviceRecovery : ViewModelBase
    {
        private string productName;
        private BitmapImage productImage;
        private bool isRadioChecked;

        public string ProductName
        {
            get { return productName; }
            set
            {
                productName = value;
                OnPropertyChanged("ProductName");
            }
        }

        public BitmapImage ProductImage
        {
            get { return productImage; }
            set
            {
                productImage = value;
                OnPropertyChanged("ProductImage");
            }
        }

        public bool IsRadioChecked
        {
            get { return isRadioChecked; }
            set
            {
                isRadioChecked = value;
                OnPropertyChanged("IsRadioChecked");
            }
        }
    }
}
