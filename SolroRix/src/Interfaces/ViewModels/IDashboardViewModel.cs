/*
 * Bindings for the dashboard: discovery results and the selected update, scan and connection
 * progress flags, empty-state flags, and commands that launch the wizard, build list, connect
 * dialog and article viewer or copy to the clipboard.
 */
using SolroRix.Common;
using SolroRix.Models;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Input;

namespace SolroRix.Interfaces.ViewModels
{
    public interface IDashboardViewModel
    {
        SynchronizationContext ViewContext { get; set; }
        string DiscoverServerScanButtonText { get; set; }
        string DiscoverServerScanTooltipText { get; set; }
        ICommand LaunchDiscoverServersWizardCommand { get; }
        ICommand CopyToClipboardDiscoveryResults { get; }
        ICommand CopyToClipboardUpdatesAvailabel { get; }
        ICommand LaunchViewKBArticleCommand { get; }
        ICommand LaunchManageBuildListCommand { get; }
        ICommand RequestToNavigate { get; }
        ObservableCollection<DiscoveryResult> DiscoveryResults { get; set; }
        DiscoveryResult DiscoveryResultSelected { get; set; }
        /// <summary>
        /// A PatchFileVersion, the same type the build list uses, so a selected update carries its
        /// build, title and Url fields.
        /// </summary>
        PatchFileVersion UpdateSelected { get; set; }
        Boolean ShowScanProgress { get; set; }
        ICommand CancelScanCommand { get; }
        ICommand LaunchConnectToServerCommand { get; }
        Boolean NoSQLServerResult { get; set; }
        Boolean NoUpdatesAvailable { get; set; }
        Boolean ShowConnectionProgress { get; set; }
    }
}
