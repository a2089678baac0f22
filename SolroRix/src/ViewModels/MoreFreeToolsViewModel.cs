/*
 * Ties the more free tools tab to the shared notification routine. On construction it resolves its
 * collaborators and subscribes to OnUpdateReceived. It then asks the routine to check the
 * MoreFreeToolsPage server data. The handler detaches on the first update it receives, so this
 * instance reacts at most once. It reloads the view only when that update is a non-first-run
 * notification for the MoreFreeTools tab.
 */
using SolroRix.Helper;
using SolroRix.Interfaces.Models;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Interfaces.Views;


namespace SolroRix.ViewModels
{
    public class MoreFreeToolsViewModel
    {
        //handle to dashboard viewmodel
        IDashboardViewModel _dashboardViewModel;
        //hanlde to underlying notification routine
        INotificationRoutine _notificationRoutine;

        IMoreFreeToolsView _moreFreeToolsView;

        /// <summary>
        /// constructor
        /// </summary>
        public MoreFreeToolsViewModel()
        {
            _dashboardViewModel = MelretroAppContainer.ResolveInstance(typeof(IDashboardViewModel)) as IDashboardViewModel;
            _notificationRoutine = MelretroAppContainer.ResolveInstance(typeof(INotificationRoutine)) as INotificationRoutine;
            _moreFreeToolsView = MelretroAppContainer.ResolveInstance(typeof(IMoreFreeToolsView)) as IMoreFreeToolsView;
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
                _notificationRoutine.CheckServerDataStatus(SolroRix.Models.DynamicServerPageKeysEnum.MoreFreeToolsPage);
            }
        }

        private void _notificationRoutine_OnUpdateReceived(bool showNotification, bool isFirstRun, Models.MainTabs notifyTo)
        {
            // Unsubscribing first makes this a one-shot handler. An update meant for another tab,
            // or a first-run update, still uses it up, and no later update reaches this instance.
            _notificationRoutine.OnUpdateReceived -= _notificationRoutine_OnUpdateReceived;
            if(!isFirstRun && showNotification && notifyTo == Models.MainTabs.MoreFreeTools)
            {
                //reload the more free tools tab
                _moreFreeToolsView.ReloadPage();
            }
        }
    }
}
