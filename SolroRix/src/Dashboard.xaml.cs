/*
 * Code-behind for the dashboard control. It binds a view model from the container, sorts and
 * selects rows in the servers grid when a scan completes, and returns the rows of the servers and
 * updates grids in their on-screen order. Calls from other threads are moved onto the control's
 * dispatcher: ScanCompleted queues its work without waiting, while the two getters wait for it.
 * The view model gets the dispatcher thread's synchronization context when the control is
 * constructed and again each time it loads, and errors go to the container's Logger.
 */
using SolroRix.Common;
using SolroRix.Helper;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Interfaces.Views;
using SolroRix.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media.Animation;
using TracerX;


namespace SolroRix
{
    /// <summary>
    /// Interaction logic for Dashboard.xaml
    /// </summary>
    public partial class Dashboard : System.Windows.Controls.UserControl, IDashboardView
    {    
        #region Private Members
        private Logger _log;
        private bool _makeVisible;
        private Storyboard storyboard;
        private readonly Stopwatch _watch = new Stopwatch();
        #endregion

        #region Public Constractor

        public Dashboard()
        {
            InitializeComponent();
            // The next line's Dispatcher.Invoke runs its lambda on the control's dispatcher
            // thread, so the view model receives that thread's SynchronizationContext rather than
            // the context of whatever thread constructs the control.
            DataContext = MelretroAppContainer.ResolveInstance(typeof(IDashboardViewModel)) as IDashboardViewModel;
            ((IDashboardViewModel)DataContext).ViewContext = Dispatcher.Invoke(() => { return System.Threading.SynchronizationContext.Current; });
            _log = MelretroAppContainer.ResolveInstance(typeof(Logger)) as Logger;          
        }
        #endregion

        #region Public Properties

        public bool MakeVisible
        {
            get { return _makeVisible; }
            set
            {
                _makeVisible = value;                        
                // Collapsed rather than Hidden, so the control gives up its layout space.
                this.Visibility = _makeVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public void StartStoryboard()
        {
            // The FlashMe storyboard is looked up through the control's resource lookup on every
            // call, then started.
            storyboard = (Storyboard)this.TryFindResource("FlashMe");
            storyboard.Begin();
        }
        #endregion

        #region Private methods
        private void DataGrid_Sorting(object sender, System.Windows.Controls.DataGridSortingEventArgs e)
        {
            if (e != null && !string.IsNullOrEmpty(e.Column.SortMemberPath))
            {
                // Matches are substring checks run in this order, so a path containing "Build"
                // wins over the version checks. Each new name also matches its own rule:
                // "ActualBuild" contains "Build", so sorting the same column again keeps the same
                // path. Likewise "LatestVersion" becomes "LatestVersionSortingIndex" and stays so.
                if (e.Column.SortMemberPath.Contains("Build"))
                {
                    e.Column.SortMemberPath = "ActualBuild";
                }
                else if (e.Column.SortMemberPath.Contains("LatestVersion"))
                {
                    e.Column.SortMemberPath = "LatestVersionSortingIndex";
                }
                else if (e.Column.SortMemberPath.Contains("CurrentVersion"))
                {
                    e.Column.SortMemberPath = "CurrentVersionSortingIndex";
                }
            }
        }
        #endregion

        #region IDashboardView Members

        public void ScanCompleted()
        {
            try
            {
                // BeginInvoke queues the work on the UI thread and returns at once, so callers on
                // other threads are not blocked.
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    // Rows are sorted by ServerName and the first row selected only when there are
                    // at least two rows. With exactly one row, neither is done.
                    if (serversGrid.Items != null && serversGrid.Items.Count > 1)
                    {
                        serversGrid.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("ServerName", System.ComponentModel.ListSortDirection.Ascending));
                        serversGrid.SelectedItem = serversGrid.Items[0];
                    }
                    // The commands' CanExecute reads ShowScanProgress, which WPF does not watch.
                    System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                }));
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message, ex.StackTrace);                
            }

        }

        public IEnumerable<DiscoveryResult> GetSortedDiscoveryResults()
        {
            List<DiscoveryResult> sortedServers = new List<DiscoveryResult>();
            try
            {

                // Invoke blocks until the copy finishes, so the list is full when returned. Items
                // is the grid's view, so rows come in the user's current sort order. The as cast
                // adds null for any item that is not a DiscoveryResult.
                Dispatcher.Invoke(new Action(() =>
                {
                    foreach (var server in serversGrid.Items)
                    {
                        sortedServers.Add(server as DiscoveryResult);
                    }
                }));
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message, ex.StackTrace);
            }
            // After a logged failure, the rows copied so far are returned, possibly none.
            return sortedServers;
        }

        public IEnumerable<PatchFileVersion> GetSortedAvailableUpdates()
        {
            List<PatchFileVersion> updates = new List<PatchFileVersion>();
            try
            {

                // Same pattern as GetSortedDiscoveryResults, over the updates grid.
                Dispatcher.Invoke(new Action(() =>
                {
                    foreach (var update in updateGrid.Items)
                    {
                        updates.Add(update as PatchFileVersion);
                    }
                }));
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message, ex.StackTrace);
            }

            return updates;
        }

        #endregion

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataContext != null)
            {
                ((IDashboardViewModel)DataContext).ViewContext = Dispatcher.Invoke(() => { return System.Threading.SynchronizationContext.Current; });
            }
        }
    }
}
