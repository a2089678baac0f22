/*
 * Ties the resources tab to the shared notification routine. On construction it resolves its
 * collaborators and subscribes to OnUpdateReceived. It then asks the routine to check the
 * ResourcesPage server data. The handler detaches on the first update it receives, so this
 * instance reacts at most once. It reloads the view only when that update is a non-first-run
 * notification for the Resources tab.
 */
using SolroRix.Helper;
using SolroRix.Interfaces.Models;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Interfaces.Views;


namespace SolroRix.ViewModels
{
    public class ResourcesViewModel
    {
        //handle to dashboard viewmodel
        IDashboardViewModel _dashboardViewModel;
        //hanlde to underlying notification routine
        INotificationRoutine _notificationRoutine;

        IResourcesView _resourcesView;

        /// <summary>
        /// constructor
        /// </summary>
        public ResourcesViewModel()
        {
            _dashboardViewModel = MelretroAppContainer.ResolveInstance(typeof(IDashboardViewModel)) as IDashboardViewModel;
            _notificationRoutine = MelretroAppContainer.ResolveInstance(typeof(INotificationRoutine)) as INotificationRoutine;
            _resourcesView = MelretroAppContainer.ResolveInstance(typeof(IResourcesView)) as IResourcesView;
            BeginNotificationUpdateProcess();
        }


        /// <summary>
        /// hooks up to notification routine and start pulling server resource whenever necessary
        /// </summary>
        private void BeginNotificationUpdateProcess()
        {
            if (_notificationRoutine != null)
            {
                // The handler is subscribed before the check starts. If the routine raises the
                // event during CheckServerDataStatus, the handler is already attached to receive
                // it.
                _notificationRoutine.OnUpdateReceived += _notificationRoutine_OnUpdateReceived;
                _notificationRoutine.CheckServerDataStatus(SolroRix.Models.DynamicServerPageKeysEnum.ResourcesPage);
            }
        }

        private void _notificationRoutine_OnUpdateReceived(bool showNotification, bool isFirstRun, Models.MainTabs notifyTo)
        {
            // Unsubscribing first makes this a one-shot handler. An update for another tab, or a
            // first-run update, still uses it up, and later updates never reach this instance.
            _notificationRoutine.OnUpdateReceived -= _notificationRoutine_OnUpdateReceived;
            if(!isFirstRun && showNotification && notifyTo == Models.MainTabs.Resources)            
            {
                //reload the resources tab
                _resourcesView.ReloadPage();
            }
        }

    }
}
