/*
 * Collects discovery results from concurrent probes into one list with one entry per server
 * instance, merging repeated sightings of the same instance instead of adding duplicates.
 * PushResults derives a key, then either fills gaps in the matching entry through UpdateRecord or
 * stores the new result through AddRecord. ClearResult empties the list. Both take the same lock,
 * and consumers see only a read-only wrapper whose change events they subscribe to through
 * RegisterCollection.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using SolroRix.Common;
using SolroRix.Interfaces.Models;
using TracerX;

namespace SolroRix.Models
{
    public class DashboardModel : IDashboardModel
    {
        /// <summary>
        /// Guards every change to _results made by PushResults and ClearResult, since results can
        /// be pushed from several threads at once.
        /// </summary>
        private readonly object _syncLock;

        private ObservableCollection<DiscoveryResult> _results = new ObservableCollection<DiscoveryResult>();
        /// <summary>
        /// Wraps _results, so change events raised by Add and Clear reach subscribers through this
        /// wrapper; their handlers run on the pushing thread while the lock is held.
        /// </summary>
        private readonly ReadOnlyObservableCollection<DiscoveryResult> _readonlyCollection;

        public DashboardModel()
        {
            _syncLock = new object();
            _readonlyCollection = new ReadOnlyObservableCollection<DiscoveryResult>(_results);

        }

        public void RegisterCollection(System.Collections.Specialized.NotifyCollectionChangedEventHandler actionToBeRegistered)
        {
            ((INotifyCollectionChanged)_readonlyCollection).CollectionChanged += actionToBeRegistered;
        }

        public void PushResults(DiscoveryResult result)
        {
            lock (_syncLock)
            {
                // Instance part of the key: "HOST\SQL01" gives "SQL01"; a ServerName equal to
                // Computer, ignoring case, is treated as no instance and becomes empty; any other
                // name is kept whole. Split keeps only the second segment.
                var instanceName = result.ServerName;
                if (instanceName.Contains("\\"))
                    instanceName = instanceName.Split('\\')[1];
                else if (instanceName.ToLower() == result.Computer.ToLower())
                    instanceName = string.Empty;
                var key = string.IsNullOrEmpty(result.Key) ? string.Format("{0}{1}", result.ServerIP, instanceName) : result.Key;
                var existingResult = _results.FirstOrDefault(x => x.Key == key);
                if (existingResult != null)
                {
                    // The stored entry is updated in place and the incoming object is never added,
                    // so the list keeps one object per key.
                    UpdateRecord(result, existingResult);
                    return;
                }
                else
                {
                    AddRecord(result, key);
                }
            }
        }

        public void ClearResult()
        {
            lock (_syncLock)
            {
              _results.Clear();
            }
        }

        /// <summary>
        /// Stamps the computed key on the result so later pushes for the same instance find it by
        /// Key.
        /// </summary>
        private void AddRecord(DiscoveryResult result, string key)
        {
            result.Key = key;
            _results.Add(result);
        }

        /// <summary>
        /// Empty fields of the stored entry are filled from the incoming result, while the version
        /// fields, the update list and the probe type follow their own rules below.
        /// </summary>
        private static void UpdateRecord(DiscoveryResult result, DiscoveryResult existingResult)
        {
            
            if (string.IsNullOrEmpty(existingResult.ServerIP))
            {
                existingResult.ServerIP = result.ServerIP;
            }

            if (string.IsNullOrEmpty(existingResult.Port))
            {
                existingResult.Port = result.Port;
            }

            if (string.IsNullOrEmpty(existingResult.ServerName))
            {
                // A name filled in here is upper-cased, unlike the name kept on a newly added
                // result.
                existingResult.ServerName = result.ServerName.ToUpper();
            }

            if (string.IsNullOrEmpty(existingResult.CurrentVersion))
            {
                existingResult.CurrentVersion = result.CurrentVersion;
            }
            else
            {
                // A stored version is overwritten by any incoming value other than this constant,
                // so a probe that could not read the version does not replace one already found.
                if (result.CurrentVersion != MelretroConstants.ConnectToGetVersion)
                    existingResult.CurrentVersion = result.CurrentVersion;
            }

            if (string.IsNullOrEmpty(existingResult.LatestVersion))
            {
                existingResult.LatestVersion = result.LatestVersion;
            }
            else
            {
                // Same rule for the latest version, with NA as the one value that never
                // overwrites.
                if(result.LatestVersion != MelretroConstants.NA)
                existingResult.LatestVersion = result.LatestVersion;
            }
                

            if (string.IsNullOrEmpty(existingResult.Computer))
            {
                existingResult.Computer = result.Computer;
            }

            if (string.IsNullOrEmpty(existingResult.IsClustered))
            {
                existingResult.IsClustered = result.IsClustered;
            }

            // The update list is replaced with a copy of the incoming one when none is stored or
            // the counts differ; equal counts keep the stored list even if its items differ.
            if ((existingResult.Updates == null && result.Updates != null) || (result.Updates != null && existingResult.Updates.Count != result.Updates.Count))
            {
                existingResult.Updates = new ObservableCollection<PatchFileVersion>(result.Updates);
            }
           
            if (string.IsNullOrEmpty(existingResult.ProbeType))
            {
                existingResult.ProbeType = result.ProbeType;
            }
            else
            {
                // Probe names accumulate, separated by spaces: "UDP" and then "TCP" gives "UDP
                // TCP". Contains is a substring check, so a name already in the string is not
                // added again.
                if (!existingResult.ProbeType.Contains(result.ProbeType))
                    existingResult.ProbeType = string.Format("{0} {1}", existingResult.ProbeType, result.ProbeType);
            }
        }
    }
}
