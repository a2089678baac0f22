/*
 * IP range wizard page: an editable collection of address entries with add, remove, select-all and
 * deselect-all commands, and IPs as a flat string list.
 */
using SolroRix.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace SolroRix.Interfaces.ViewModels
{
    public interface IIPRangeViewModel
    {
        ObservableCollection<IPAddressModel> IPRangeToScan { get; set; }

        ICommand AddIPRangeCommand { get; }

        ICommand AddLocalIPAddressCommand { get; }

        ICommand AddLocalSubnetCommand { get; }

        ICommand RemoveCommand { get; }

        ICommand SelectAllCommand { get; }

        ICommand DeselectAllCommand { get; }

        List<string> IPs { get; }

        void InitViewModel();
    }
}
