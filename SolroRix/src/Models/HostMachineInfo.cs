/*
 * Holds a machine name and a domain, raising a change notification through ViewModelBase whenever
 * either is set.
 */
using SolroRix.ViewModels;

namespace SolroRix.Models
{
    public class HostMachineInfo : ViewModelBase
    {
        private string _machineName;
        private string _domain;

        public string MachineName
        {
            get { return _machineName; }
            set { _machineName = value; NotifyPropertyChanged("MachineName"); }
        }

        public string Domain
        {
            get { return _domain; }
            set { _domain = value;  NotifyPropertyChanged("Domain"); }
        }
    }
}
