using System.ComponentModel;

namespace SolroRix.ViewModels
{
    /// <summary>
    /// Base of the bindable classes: raises PropertyChanged for a property name.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
