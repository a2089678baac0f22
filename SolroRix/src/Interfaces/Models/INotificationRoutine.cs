using SolroRix.Models;

namespace SolroRix.Interfaces.Models
{
    /// <summary>
    /// notifyTo names the main tab the update is meant for.
    /// </summary>
    public delegate void NotifyUpdate(bool showNotification, bool isFirstRun, MainTabs notifyTo);

    /// <summary>
    /// Reports changes in web-served page content through OnUpdateReceived.
    /// </summary>
    public interface INotificationRoutine
    {
        event NotifyUpdate OnUpdateReceived;

        /// <summary>
        /// Checks the new version information status from web service.
        /// </summary>
        /// <param name="key">The key.</param>
        void CheckServerDataStatus(DynamicServerPageKeysEnum key);
    }
}
