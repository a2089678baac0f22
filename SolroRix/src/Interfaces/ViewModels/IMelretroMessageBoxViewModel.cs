/*
 * Message box bindings: message, icon path and button caption set; IsPositive has only a getter,
 * so callers can read the answer but cannot set it.
 */
using SolroRix.Models;
using System.Windows.Input;

namespace SolroRix.Interfaces.ViewModels
{
    public interface IMelretroMessageBoxViewModel
    {
        string Message { get; set; }

        string IconPath { get; set; }

        MelretroMessageBoxButtonCaption ButtonCaption { get; set; }

        ICommand PositiveCommand { get; }

        ICommand CloseCommand { get; }

        bool IsPositive { get; }
    }
}
