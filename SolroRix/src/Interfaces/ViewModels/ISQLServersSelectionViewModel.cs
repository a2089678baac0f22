/*
 * SQL server selection page: free-text server names, the list form of them, and a command that
 * opens the server browser.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace SolroRix.Interfaces.ViewModels
{
    public interface ISQLServersSelectionViewModel
    {
        string SQLServersFormatted { get; set; }
        List<string> SQLServers { get; }
        ICommand LaunchServerBrowserCommand { get; }

        void InitViewModel();
    }
}
