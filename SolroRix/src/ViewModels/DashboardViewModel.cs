/*
 * Runs the network scan that the discovery wizard sets up and mirrors the dashboard model's
 * results in a grid. Once the wizard closes with Finish, StartScan reads its choices and probes
 * each resolved address on a background task, then waits for the model's tasks. Results reach the
 * grid through the model's collection-changed callback. That callback and the end of the scan are
 * both posted to ViewContext when one is set. The remaining commands copy grid rows to the
 * clipboard, open links with Process.Start, and show the build-list and connect windows.
 */
using SolroRix.Common;
using SolroRix.Helper;
using SolroRix.Interfaces.Models;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Interfaces.Views;
using SolroRix.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using TracerX;

namespace SolroRix.ViewModels
{
    /// <summary>
    /// View model of the dashboard: runs the scan that the discovery wizard sets up, keeps the
    /// grid in step with the dashboard model and opens the dashboard's windows and links.
    /// </summary>
    public class DashboardViewModel : ViewModelBase, IDashboardViewModel
    {
        #region Fields

        /// <summary>
        /// Column order used when copying each grid; CopyToClipboard passes the type's other
        /// properties separately.
        /// </summary>
        private static readonly string[] DiscoveryResultColumns = { "ServerName", "ServerIP", "Computer", "CurrentVersion", "LatestVersion", "ProbeType", "IsClustered", "Port" };
        private static readonly string[] UpdateColumns = { "Build", "Title", "Level", "Supported", "Status", "Url" };

        private readonly IDashboardModel _dashboardModel;
        private readonly IDiscoverServersModel _discoverServersModel;
        private readonly Logger _log;
        /// <summary>
        /// Holds the source of the current scan; StartScan replaces it and CancelScanCommand
        /// cancels it.
        /// </summary>
        private CancellationTokenSource _tokenSource;
        private ObservableCollection<DiscoveryResult> _discoveryResults;
        private DiscoveryResult _discoveryResultSelected;
        private PatchFileVersion _updateSelected;
        private string _discoverServerScanButtonText;
        private string _discoverServerScanTooltipText;
        private bool _showScanProgress;
        private bool _noSQLServerResult;
        private bool _noUpdatesAvailable;
        private bool _showConnectionProgress;
        private ICommand _launchDiscoverServersWizardCommand;
        private ICommand _copyToClipboardDiscoveryResults;
        private ICommand _copyToClipboardUpdatesAvailabel;
        private ICommand _launchViewKBArticleCommand;
        private ICommand _launchManageBuildListCommand;
        private ICommand _requestToNavigate;
        private ICommand _cancelScanCommand;
        private ICommand _launchConnectToServerCommand;

        #endregion

        #region Constructor

        public DashboardViewModel()
        {
            _dashboardModel = MelretroAppContainer.ResolveInstance<IDashboardModel>();
            _discoverServersModel = MelretroAppContainer.ResolveInstance<IDiscoverServersModel>();
            _log = MelretroAppContainer.ResolveInstance<Logger>();
            DiscoveryResults = new ObservableCollection<DiscoveryResult>();
            // Results come in only through this callback: the grid is a copy kept in step with the
            // model, never filled directly.
            _dashboardModel.RegisterCollection(DashboardModel_CollectionChanged);

            var connectToServerModel = MelretroAppContainer.ResolveInstance<IConnectToServerModel>();
            // The connect-to-server model raises these events; they only toggle the connection
            // progress flag.
            connectToServerModel.OnConnecting += () => ShowConnectionProgress = true;
            connectToServerModel.OnConnectionComplete += x => ShowConnectionProgress = false;

            DiscoverServerScanButtonText = "Discover SQL Servers";
            DiscoverServerScanTooltipText = "Scan the network for SQL Server instances";
        }

        #endregion

        #region IDashboardViewModel Members

        /// <summary>
        /// When null, collection changes and scan completion run on the thread that raised them,
        /// which is the scan's background thread for the completion.
        /// </summary>
        public SynchronizationContext ViewContext { get; set; }

        public string DiscoverServerScanButtonText
        {
            get { return _discoverServerScanButtonText; }
            set { _discoverServerScanButtonText = value; NotifyPropertyChanged("DiscoverServerScanButtonText"); }
        }

        public string DiscoverServerScanTooltipText
        {
            get { return _discoverServerScanTooltipText; }
            set { _discoverServerScanTooltipText = value; NotifyPropertyChanged("DiscoverServerScanTooltipText"); }
        }

        public ObservableCollection<DiscoveryResult> DiscoveryResults
        {
            get { return _discoveryResults; }
            set { _discoveryResults = value; NotifyPropertyChanged("DiscoveryResults"); }
        }

        /// <summary>
        /// The updates grid shows the updates of the selected row; NoUpdatesAvailable tells when it
        /// has none.
        /// </summary>
        public DiscoveryResult DiscoveryResultSelected
        {
            get { return _discoveryResultSelected; }
            set
            {
                _discoveryResultSelected = value;
                NotifyPropertyChanged("DiscoveryResultSelected");
                // Example: a selected row whose Updates is null or empty gives true. With no row
                // selected the flag is false, so the message only shows for a real selection.
                NoUpdatesAvailable = value != null && (value.Updates == null || value.Updates.Count == 0);
            }
        }

        public PatchFileVersion UpdateSelected
        {
            get { return _updateSelected; }
            set { _updateSelected = value; NotifyPropertyChanged("UpdateSelected"); }
        }

        public bool ShowScanProgress
        {
            get { return _showScanProgress; }
            set { _showScanProgress = value; NotifyPropertyChanged("ShowScanProgress"); }
        }

        public bool NoSQLServerResult
        {
            get { return _noSQLServerResult; }
            set { _noSQLServerResult = value; NotifyPropertyChanged("NoSQLServerResult"); }
        }

        public bool NoUpdatesAvailable
        {
            get { return _noUpdatesAvailable; }
            set { _noUpdatesAvailable = value; NotifyPropertyChanged("NoUpdatesAvailable"); }
        }

        public bool ShowConnectionProgress
        {
            get { return _showConnectionProgress; }
            set { _showConnectionProgress = value; NotifyPropertyChanged("ShowConnectionProgress"); }
        }

        public ICommand LaunchDiscoverServersWizardCommand
        {
            // Disabled while ShowScanProgress is true, so a second scan cannot start over a
            // running one.
            get { return _launchDiscoverServersWizardCommand ?? (_launchDiscoverServersWizardCommand = new RelayCommand(x => LaunchDiscoverServersWizard(), x => !ShowScanProgress)); }
        }

        public ICommand CancelScanCommand
        {
            // Offered only while the progress flag is on, which StartScan sets after a scan is set
            // up.
            get { return _cancelScanCommand ?? (_cancelScanCommand = new RelayCommand(x => _tokenSource.Cancel(), x => ShowScanProgress)); }
        }

        public ICommand CopyToClipboardDiscoveryResults
        {
            get
            {
                // The rows come from the view, so the clipboard gets them in the grid's current
                // sort order.
                return _copyToClipboardDiscoveryResults ?? (_copyToClipboardDiscoveryResults = new RelayCommand(
                    x => CopyToClipboard(View.GetSortedDiscoveryResults(), DiscoveryResultColumns),
                    x => DiscoveryResults.Count > 0));
            }
        }

        public ICommand CopyToClipboardUpdatesAvailabel
        {
            get
            {
                return _copyToClipboardUpdatesAvailabel ?? (_copyToClipboardUpdatesAvailabel = new RelayCommand(
                    x => CopyToClipboard(View.GetSortedAvailableUpdates(), UpdateColumns),
                    x => DiscoveryResultSelected != null && !NoUpdatesAvailable));
            }
        }

        public ICommand LaunchViewKBArticleCommand
        {
            get
            {
                // Only enabled when a selected update has a non-blank Url, which is passed to
                // Process.Start.
                return _launchViewKBArticleCommand ?? (_launchViewKBArticleCommand = new RelayCommand(
                    x => Process.Start(UpdateSelected.Url),
                    x => UpdateSelected != null && !string.IsNullOrWhiteSpace(UpdateSelected.Url)));
            }
        }

        public ICommand RequestToNavigate
        {
            // The command parameter's text is passed to Process.Start; a null parameter disables
            // the command.
            get { return _requestToNavigate ?? (_requestToNavigate = new RelayCommand(x => Process.Start(x.ToString()), x => x != null)); }
        }

        public ICommand LaunchManageBuildListCommand
        {
            get
            {
                return _launchManageBuildListCommand ?? (_launchManageBuildListCommand = new RelayCommand(x =>
                {
                    // The build-list view model is initialized before its window is shown, so the
                    // window opens on fresh data.
                    MelretroAppContainer.ResolveInstance<IManagedBuildListViewModel>().InitViewModel();
                    MelretroAppContainer.ResolveInstance<IManagedBuildListView>().ShowWindow();
                }));
            }
        }

        public ICommand LaunchConnectToServerCommand
        {
            get { return _launchConnectToServerCommand ?? (_launchConnectToServerCommand = new RelayCommand(x => MelretroAppContainer.ResolveInstance<IConnectToServer>().ShowWindow())); }
        }

        #endregion

        #region Private Methods

        private IDashboardView View
        {
            // Resolved from the container on every access rather than cached.
            get { return MelretroAppContainer.ResolveInstance<IDashboardView>(); }
        }

        /// <summary>
        /// The wizard is a dialog: once it is closed with Finish, the scan it set up starts.
        /// </summary>
        private void LaunchDiscoverServersWizard()
        {
            var wizard = MelretroAppContainer.ResolveInstance<IDiscoverServersViewModel>();
            wizard.InitViewModel();
            MelretroAppContainer.ResolveInstance<IDiscoverServersView>().ShowWindow();
            // Close in the wizard sets TabSelected to Finished or Cancelled before hiding the
            // window, so only a Finish starts a scan.
            if (wizard.TabSelected == (int)DiscoverServerScanWizardEnum.Finished)
            {
                StartScan(wizard);
            }
        }

        /// <summary>
        /// Scans every address or name with the chosen probes, or runs the stealth probes, off the
        /// UI thread.
        /// </summary>
        private void StartScan(IDiscoverServersViewModel wizard)
        {
            // Clearing the model raises a reset, which empties the grid and the selection through
            // the collection callback.
            _dashboardModel.ClearResult();
            NoSQLServerResult = false;
            ShowScanProgress = true;
            _tokenSource = new CancellationTokenSource();
            // The background work captures this local, so a later scan that replaces the field
            // does not change the token this scan checks.
            var tokenSource = _tokenSource;
            var option = wizard.DiscoverScanOption.OptionSelected;
            var probes = wizard.ProbeSelectionViewModel.SelectedProbes.ToList();
            var stealthProbes = wizard.StealthProbesSelectionViewModel.SelectedProbes.ToList();
            // The stealth option falls through to an empty list, so the address loop below does
            // nothing for a stealth scan.
            var addresses = option == DiscoverServerScanWizardEnum.IPScan ? wizard.IPRangeViewModel.IPs
                : option == DiscoverServerScanWizardEnum.SQLServerScan ? wizard.SQLServersSelectionViewModel.SQLServers
                : option == DiscoverServerScanWizardEnum.ComputerScan ? wizard.ComputerSelectionViewModel.ComputerNames
                : new List<string>();

            Task.Run(() =>
            {
                try
                {
                    if (option == DiscoverServerScanWizardEnum.StealthProbeScan)
                    {
                        foreach (var probe in stealthProbes)
                        {
                            _discoverServersModel.ExecuteScan(probe, tokenSource);
                        }
                    }

                    // A name such as SERVER\INSTANCE is reduced to its host and resolved. Distinct
                    // then removes addresses reached through more than one name; for example, two
                    // instances on one server are probed once.
                    foreach (var address in addresses.SelectMany(ResolveAddresses).Distinct())
                    {
                        // Checked before each address, so cancelling stops further addresses from
                        // being started.
                        if (tokenSource.IsCancellationRequested)
                            break;
                        _discoverServersModel.ExecuteScan(probes, Utility.IPToLong(address), tokenSource);
                    }

                    // Waits for the tasks the model holds. A fault from these tasks or from the
                    // loop is logged in the catch below.
                    Task.WaitAll(_discoverServersModel.Tasks.ToArray());
                }
                catch (Exception ex)
                {
                    _log.Error(string.Format("Scan ended: {0}", ex.Message));
                }
                // Outside the try, so the progress flag is cleared and the view told even when the
                // scan failed.
                Post(ScanCompleted);
            });
        }

        /// <summary>
        /// An address stays as it is; a name (with or without an instance) gives its IPv4 addresses,
        /// and (local) those of this machine.
        /// </summary>
        private IEnumerable<string> ResolveAddresses(string name)
        {
            // Only the part before a backslash is the host. Example: "(local)\SQLEXPRESS" becomes
            // "localhost", which then resolves to this machine's IPv4 addresses.
            var host = name.Split('\\')[0].Replace("(local)", "localhost");
            if (Utility.ValidateIPAddress(host))
            {
                return new[] { host.Trim() };
            }

            try
            {
                // Only IPv4 (InterNetwork) addresses are kept, which are the ones Utility.IPToLong
                // receives in StartScan.
                return Dns.GetHostAddresses(host).Where(x => x.AddressFamily == AddressFamily.InterNetwork).Select(x => x.ToString());
            }
            catch (Exception ex)
            {
                _log.Error(string.Format("Failed to resolve {0}: {1}", host, ex.Message));
                // A name that fails to resolve is logged and skipped, so the scan goes on with the
                // other names.
                return new string[0];
            }
        }

        private void ScanCompleted()
        {
            ShowScanProgress = false;
            // Read once the scan has ended, so the "no result" message depends on what the grid
            // holds at that moment.
            NoSQLServerResult = DiscoveryResults.Count == 0;
            var view = View;
            if (view != null)
            {
                view.ScanCompleted();
            }
        }

        private void DashboardModel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The new items and the action are read on the raising thread, before posting, so the
            // posted work does not depend on the event args afterwards.
            var newItems = e.NewItems == null ? new List<DiscoveryResult>() : e.NewItems.Cast<DiscoveryResult>().ToList();
            var reset = e.Action == NotifyCollectionChangedAction.Reset;
            Post(() =>
            {
                if (reset)
                {
                    DiscoveryResults.Clear();
                    // Clearing the selection also sets NoUpdatesAvailable back to false through
                    // its setter.
                    DiscoveryResultSelected = null;
                }
                foreach (var item in newItems)
                {
                    DiscoveryResults.Add(item);
                }
            });
        }

        /// <summary>
        /// Runs the action on the view's context, or at once when there is no view.
        /// </summary>
        private void Post(Action action)
        {
            if (ViewContext != null)
            {
                // Queued asynchronously on the view's context; the caller does not wait for the
                // action to run.
                ViewContext.Post(x => action(), null);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// Copies the rows in the grid's order, with the given columns in the given order.
        /// </summary>
        private static void CopyToClipboard<T>(IEnumerable<T> rows, string[] columns) where T : class
        {
            // Example: for a DiscoveryResult, the eight listed columns are passed, along with
            // every other public property name as a separate list.
            Utility.CopyToClipboard(rows, columns, typeof(T).GetProperties().Select(x => x.Name).Except(columns).ToArray());
        }

        #endregion
    }
}
