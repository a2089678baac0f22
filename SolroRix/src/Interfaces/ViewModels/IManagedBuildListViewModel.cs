/*
 * Build list window bindings: the loaded PatchFile, the selected PatchFileVersion, a progress
 * flag, and commands to check for updates, update manually, view an article or exit.
 */
using System.Windows.Input;
using SolroRix.Common;

namespace SolroRix.Interfaces.ViewModels
{
    public interface IManagedBuildListViewModel
    {
        PatchFile ManagedBuildList { get; set; }
        ICommand CheckForUpdateCommand { get; }
        ICommand ManuallyUpdateCommand { get; }
        ICommand ExitCommand { get; }
        ICommand ViewKBArticleCommand { get; }
        void InitViewModel();
        bool ShowProgress { get; set; }
        PatchFileVersion BuildVersionSelected { get; set; }
    }
}
