/*
 * Manual update steps window, whose only binding is an exit command.
 */
using System.Windows.Input;

namespace SolroRix.Interfaces.ViewModels
{
    public interface IManualUpdateStepsViewModel
    {
        ICommand ExitCommand { get; }
    }
}
