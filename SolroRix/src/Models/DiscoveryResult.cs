/*
 * Holds one discovered server instance for display, raising a change notification whenever a
 * displayed value is set. Setting ServerIP, CurrentVersion or LatestVersion also computes a
 * numeric sort key, so lists can be ordered by number rather than by text. The sort keys and Key
 * are plain properties that raise no notification.
 */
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
                if (!string.IsNullOrEmpty(value) && value != MelretroConstants.NA && value != MelretroConstants.ConnectToGetVersion)
                {
                    int first, second, third, fourth;
                    PatchFileVersion.SplitVersion(value, out first, out second, out third, out fourth);
                    ServerIPSorting = ((first * 256L + second) * 256 + third) * 256 + fourth;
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
                if(!string.IsNullOrEmpty(value) && value != MelretroConstants.NA && value != MelretroConstants.ConnectToGetVersion)
                {
                    int majorVersion, minorVersion, build, revision;
                    PatchFileVersion.SplitVersion(value, out majorVersion, out minorVersion, out build, out revision);
                    // Minor gets two decimal digits and build and revision five each, so parts 13,
                    // 0, 5026, 0 give 13000502600000. Parts wider than those widths would spill
                    // into the next field and break the ordering.
                    CurrentVersionSortingIndex = ((majorVersion * 100L + minorVersion) * 100000 + build) * 100000 + revision;
                }
                else
                {
                    CurrentVersionSortingIndex = 0;
                }
            }
        }

        public long ServerIPSorting { get; set; }

        public string LatestVersion
        {
            get { return _latestVersion; }
            set
            {
                _latestVersion = value;
                NotifyPropertyChanged("LatestVersion");
                // Only the major part becomes the sort key, so values that differ only in later
                // parts sort together. Here only empty and NA map to 0.
                if (!string.IsNullOrEmpty(value) && value != MelretroConstants.NA)
                {
                    int majorVersion, minorVersion, build;
                    PatchFileVersion.SplitVersion(value, out majorVersion, out minorVersion, out build);
                    LatestVersionSortingIndex = majorVersion;
                }
                else
                {
                    LatestVersionSortingIndex = 0;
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

        /// <summary>
        /// Set by DashboardModel when the result is first stored, and used there to match later
        /// pushes for the same instance.
        /// </summary>
        public string Key { get; set; }
        public int LatestVersionSortingIndex { get; set; }
        public long CurrentVersionSortingIndex { get; set; }
        public ObservableCollection<PatchFileVersion> Updates
        {
            get { return _updates; }
            set { _updates = value; NotifyPropertyChanged("Updates"); }
        
        }
    }
}
