/*
 * Collects discovery results for the dashboard; callers register a collection-changed handler so
 * that pushes and clears can be observed.
 */
using SolroRix.Models;
using System.Collections.Specialized;

namespace SolroRix.Interfaces.Models
{
    public interface IDashboardModel
    {
        void PushResults(DiscoveryResult result);
        void RegisterCollection(NotifyCollectionChangedEventHandler actionToBeRegistered);
        void ClearResult();
    }
}
