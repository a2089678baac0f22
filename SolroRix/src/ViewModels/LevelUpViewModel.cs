/*
 * Resolves its collaborators from the app container and asks the notification routine to check the
 * server status of the LevelUp page. The first update callback then unsubscribes and reloads the
 * LevelUp view when the update calls for it.
 */
using SolroRix.Interfaces.ViewModels;

using SolroRix.Helper;

using SolroRix.Models;
using SolroRix.Interfaces.Models;
using SolroRix.Interfaces.Views;

namespace SolroRix.ViewModels
{
    public class LevelUpViewModel
    {

        #region Fields
        IDashboardViewModel _dashboardViewModel;
        INotificationRoutine _notificationRoutine;
        ILevelUpView _levelUpView;
        #endregion Fields

        #region Constructor
        public LevelUpViewModel()
        {
            _dashboardViewModel = MelretroAppContainer.ResolveInstance(typeof(IDashboardViewModel)) as IDashboardViewModel;
            _notificationRoutine = MelretroAppContainer.ResolveInstance(typeof(INotificationRoutine)) as INotificationRoutine;
            _levelUpView = MelretroAppContainer.ResolveInstance(typeof(ILevelUpView)) as ILevelUpView;
            BeginNotificationUpdateProcess();
        }
        #endregion Constructor

        #region Methods
        private void BeginNotificationUpdateProcess()
        {
            if (_notificationRoutine != null)
            {
                // Subscribed before the check so an update raised during CheckServerDataStatus
                // still reaches the handler.
                _notificationRoutine.OnUpdateReceived += _notificationRoutine_OnUpdateReceived;
                _notificationRoutine.CheckServerDataStatus(DynamicServerPageKeysEnum.LevelUpPage);
            }
        }

        private void _notificationRoutine_OnUpdateReceived(bool showNotification, bool isFirstRun, MainTabs notifyTo)
        {
            // The handler removes itself on its first call, so each instance reacts to at most one
            // update.
            _notificationRoutine.OnUpdateReceived -= _notificationRoutine_OnUpdateReceived;
            // A reload happens only on a later run, when a notification is wanted and it targets
            // the LevelUp tab.
            if (!isFirstRun & showNotification && notifyTo == MainTabs.LevelUp)
            {
                _levelUpView.ReloadPage();
            }
        }
        #endregion Methods
    }
}
