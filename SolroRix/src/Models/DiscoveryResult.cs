using System.Collections.ObjectModel;
using SolroRix.Common;
using SolroRix.ViewModels;

namespace SolroRix.Models
{
    public class DiscoveryResult : ViewModelBase
    {
        private string _currentVersion;
        private string _probeType;
        private string _latestVersion;
        private string _serverName;
        private string _serverIP;
        private string _computer;
        private string _isClustered;
        private string _port;
        private ObservableCollection<PatchFileVersion> _updates;

        public string ServerName
        {
            get { return _serverName; }
            set { _serverName = value; NotifyPropertyChanged("ServerName"); }
        }

        public string ServerIP
        {
            get { return _serverIP; }
            set
            {
                _serverIP = value;
                NotifyPropertyChanged("ServerIP");
                if (!string.IsNullOrEmpty(value) && value != "N/A" && value != "Connect to get Version")
                {
                    int majorVersion, minVersion, build, revision;
                    Common.PatchFileVersion.SplitVersion(value, out majorVersion, out minVersion, out build, out revision);
                    ServerIPSorting = ((majorVersion * 256L + minVersion) * 256 + build) * 256 + revision;
                }
                else
                {
                    ServerIPSorting = 0;
                }
                    
            }
        }

        public string Computer
        {
            get { return _computer; }
            set { _computer = value; NotifyPropertyChanged("Computer"); }
        }

        public string CurrentVersion
        {
            get { return _currentVersion; }
            set
            {
                _currentVersion = value;
                NotifyPropertyChanged("CurrentVersion");
                if(!string.IsNullOrEmpty(value) && value != "N/A" && value != "Connect to get Version")
                {
                    int majorVersion, minVersion, build, revision;
                    Common.PatchFileVersion.SplitVersion(value, out majorVersion, out minVersion, out build, out revision);
                    CurrentVersionMajorVersion = ((majorVersion * 100L + minVersion) * 100000 + build) * 100000 + revision;
                }
                else
                {
                    CurrentVersionMajorVersion = 0;
                }
            }
        }

        public long CurrentVersionMajorVersion { get; set; }
       
        public long ServerIPSorting { get; set; }

        public string LatestVersion
        {
            get { return _latestVersion; }
            set
            {
                _latestVersion = value;
                NotifyPropertyChanged("LatestVersion");
                if (!string.IsNullOrEmpty(value) && value != "N/A")
                {
                    int majorVersion, minVersion, build;
                    Common.PatchFileVersion.SplitVersion(value, out majorVersion, out minVersion, out build);
                    LatestVersionMajorVersion = majorVersion;                    
                }
                else
                {
                    LatestVersionMajorVersion = 0;
                }
            }
        }

        public string ProbeType
        {
            get { return _probeType; }
            set { _probeType = value; NotifyPropertyChanged("ProbeType"); }
        }

        public string IsClustered
        {
            get { return _isClustered; }
            set { _isClustered = value; NotifyPropertyChanged("IsClustered"); }
        }

        public string Port
        {
            get { return _port; }
            set { _port = value; NotifyPropertyChanged("Port"); }
        }

        public string Key { get; set; }
        public int LatestVersionSortingIndex { get; set; }
        public int CurrentVersionSortingIndex { get; set; }
        public int LatestVersionMajorVersion { get; set; }
        public ObservableCollection<PatchFileVersion> Updates
        {
            get { return _updates; }
            set { _updates = value; NotifyPropertyChanged("Updates"); }
        
        }
    }
}
