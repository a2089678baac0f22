/*
 * Range dialog bindings: start and end address text, a read-only validity flag, and commands that
 * fill in the local address or subnet.
 */
using System.Windows.Input;

namespace SolroRix.Interfaces.ViewModels
{
    public interface ISpecifyIPRangeViewModel
    {
        string StartAddress { get; set; }
        string EndAddress { get; set; }
        ICommand ExitCommand { get; }
        ICommand OKCommand { get; }
        bool IsValidIPAddress { get; }
        ICommand GetLocalIPCommand { get; }
        ICommand GetLocalSubnetCommand { get; }
    }
}
