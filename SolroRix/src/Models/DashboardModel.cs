using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using SolroRix.Interfaces.Models;
using TracerX;

namespace SolroRix.Models
{
    public class DashboardModel : IDashboardModel
    {
        private readonly object _syncLock;

        private ObservableCollection<DiscoveryResult> _results = new ObservableCollection<DiscoveryResult>();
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
                var temp = result.ServerName;
                if (temp.Contains("\\"))
                    temp = temp.Split('\\')[1];
                else if (temp.ToLower() == result.Computer.ToLower())
                    temp = string.Empty;
                var key = string.IsNullOrEmpty(result.Key) ? string.Format("{0}{1}", result.ServerIP, temp) : result.Key;
                var tempResult = _results.FirstOrDefault(x => x.Key == key);
                if (tempResult != null)
                {
                    UpdateRecord(result, tempResult);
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

        private void AddRecord(DiscoveryResult result, string key)
        {
            result.Key = key;
            _results.Add(result);
        }

        private static void UpdateRecord(DiscoveryResult result, DiscoveryResult tempResult)
        {
            
            if (string.IsNullOrEmpty(tempResult.ServerIP))
            {
                tempResult.ServerIP = result.ServerIP;
            }

            if (string.IsNullOrEmpty(tempResult.Port))
            {
                tempResult.Port = result.Port;
            }

            if (string.IsNullOrEmpty(tempResult.ServerName))
            {
                tempResult.ServerName = result.ServerName.ToUpper();
            }

            if (string.IsNullOrEmpty(tempResult.CurrentVersion))
            {
                tempResult.CurrentVersion = result.CurrentVersion;
            }
            else
            {
                if (result.CurrentVersion != "Connect to get Version")
                    tempResult.CurrentVersion = result.CurrentVersion;
            }

            if (string.IsNullOrEmpty(tempResult.LatestVersion))
            {
                tempResult.LatestVersion = result.LatestVersion;
            }
            else
            {
                if(result.LatestVersion != "N/A")
                tempResult.LatestVersion = result.LatestVersion;
            }
                

            if (string.IsNullOrEmpty(tempResult.Computer))
            {
                tempResult.Computer = result.Computer;
            }

            if (string.IsNullOrEmpty(tempResult.IsClustered))
            {
                tempResult.IsClustered = result.IsClustered;
            }

            if ((tempResult.Updates == null && result.Updates != null) || (result.Updates != null && tempResult.Updates.Count != result.Updates.Count))
            {
                tempResult.Updates = new ObservableCollection<Common.PatchFileVersion>(result.Updates);
            }
           
            if (string.IsNullOrEmpty(tempResult.ProbeType))
            {
                tempResult.ProbeType = result.ProbeType;
            }
            else
            {
                if (!tempResult.ProbeType.Contains(result.ProbeType))
                    tempResult.ProbeType = string.Format("{0} {1}", tempResult.ProbeType, result.ProbeType);
            }
        }
    }
}
