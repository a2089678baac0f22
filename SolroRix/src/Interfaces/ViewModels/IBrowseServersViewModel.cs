/*
 * View model for a dialog that lists host machines, supporting both single and multiple selection,
 * with OK and Cancel commands.
 */
using SolroRix.Models;
using System.Collections;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Input;

namespace SolroRix.Interfaces.ViewModels
{
    public interface IBrowseServersViewModel
    {
        ObservableCollection<HostMachineInfo> MachineNames { get; set; }
        HostMachineInfo SelectedMachineName { get; set; }
        IList SelectedMachines { get; set; }
        void PopulateHostNames();
        ICommand OKCommand { get; }
        ICommand CancelCommand { get; }
        /// <summary>
        /// Set by the view so the view model can marshal changes back to the UI thread through this
        /// context.
        /// </summary>
        SynchronizationContext ViewContext { get; set; }
        string InitialText { get; set; }
        bool IsEnterKeyPressed { get; set; }
    }
}
