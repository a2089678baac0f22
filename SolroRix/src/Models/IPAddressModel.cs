using SolroRix.ViewModels;

namespace SolroRix.Models
{
    /// <summary>
    /// One entry of the IP range list: an address or a range, and whether it is checked.
    /// </summary>
    public class IPAddressModel : ViewModelBase
    {
        private string _address;
        private bool _isSelected;

        public string Address
        {
            get { return _address; }
            set { _address = value; NotifyPropertyChanged("Address"); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; NotifyPropertyChanged("IsSelected"); }
        }
    }
}
