/*
 * Main window bindings: one command per tab, notification flags for the three non-dashboard tabs,
 * and minimize, maximize and exit commands.
 */
using System.Windows.Input;

namespace SolroRix.Interfaces.ViewModels
{
    public interface IMainWindowViewModel
    {
        bool LevelUpNotification { get; set; }
        bool ResourcesNotification { get; set; }
        bool MoreFreeToolsNotification { get; set; }
        ICommand DashBoardCommand { get; }
        ICommand LevelUpCommand { get; }
        ICommand ResourcesCommand { get; }
        ICommand MoreFreeToolsCommand { get; }
        /// <summary>
        /// Settable so the maximize button image can change with the window state.
        /// </summary>
        string MaxButtonImagePath { get; set; }
        ICommand MinimizeCommand { get; }
        ICommand MaximizeCommand { get; }
        ICommand ExitCommand { get; }
    }
}
