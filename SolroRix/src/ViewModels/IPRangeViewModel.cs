/*
 * Keeps an observable list of IP entries to scan and expands it into individual addresses. An
 * entry is a single address or a range written with "-" or "to". Entries come from the local
 * address, the local subnet or an add-range dialog, and all of them pass through SetLocalIP or
 * SetLocalSubnet, which reject error strings and exact duplicates. The IPs property parses each
 * entry again on every read and enumerates its addresses through Utility's long conversions.
 * Command availability depends on the IsSelected flags of the entries.
 */
using SolroRix.Interfaces.Views;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Helper;
using SolroRix.Models;
using System.Collections.Generic;
using System.Linq;
using System;
using SolroRix.Interfaces;
using System.Windows.Input;
using System.Collections.ObjectModel;
namespace SolroRix.ViewModels
{
    public class IPRangeViewModel : ViewModelBase, IIPRangeViewModel
    {
        #region Fields

        ICommand _addIPRangeCommand;
        ICommand _addLocalIPAddressCommand;
        ICommand _addLocalSubnetCommand;
        ICommand _deselectAllCommand;
        ICommand _removeCommand;
        ICommand _selectAllCommand;
        ObservableCollection<IPAddressModel> _ipRangeToScan;
        readonly IMelretroMessageBox _messageBox;

        #endregion

        /// <summary>
        /// Static, so a subscriber hears SelectAll from every instance of this view model, not just
        /// one.
        /// </summary>
        public static event RaiseSelectAll OnSelectAll;

        #region Constructor

        public IPRangeViewModel()
        {
            _messageBox = MelretroAppContainer.ResolveInstance<IMelretroMessageBox>();
            // Set through the property so the collection is never null once construction finishes.
            IPRangeToScan = new ObservableCollection<IPAddressModel>();
        }

        #endregion

        #region Properties

        public ObservableCollection<IPAddressModel> IPRangeToScan
        {
            get { return _ipRangeToScan; }
            // Replacing the collection raises the change notification, so bindings follow the new
            // instance. Handlers attached to the old collection's own events do not move with it.
            set
            {
                _ipRangeToScan = value;
                NotifyPropertyChanged("IPRangeToScan");
            }
        }

        public ICommand AddIPRangeCommand { get { return _addIPRangeCommand ?? (_addIPRangeCommand = new RelayCommand(x => AddIPRange())); } }
        public ICommand AddLocalIPAddressCommand { get { return _addLocalIPAddressCommand ?? (_addLocalIPAddressCommand = new RelayCommand(x => AddLocalIPAddress())); } }
        public ICommand AddLocalSubnetCommand { get { return _addLocalSubnetCommand ?? (_addLocalSubnetCommand = new RelayCommand(x => AddLocalSubnet())); } }
        /// <summary>
        /// Enabled only while at least one entry is selected.
        /// </summary>
        public ICommand DeselectAllCommand { get { return _deselectAllCommand ?? (_deselectAllCommand = new RelayCommand(x => DeselectAllAddress(), x => IPRangeToScan != null && IPRangeToScan.Count > 0 && IPRangeToScan.Any(y => y.IsSelected == true))); } }
        /// <summary>
        /// Also enabled only while at least one entry is selected.
        /// </summary>
        public ICommand RemoveCommand { get { return _removeCommand ?? (_removeCommand = new RelayCommand(x => RemoveAddress(), x => IPRangeToScan != null && IPRangeToScan.Any(y => y.IsSelected == true))); } }
        /// <summary>
        /// Enabled whenever the list has an entry, whether or not any is already selected.
        /// </summary>
        public ICommand SelectAllCommand { get { return _selectAllCommand ?? (_selectAllCommand = new RelayCommand(x => SelectAllAddress(), x => IPRangeToScan != null && IPRangeToScan.Count > 0)); } }

        /// <summary>
        /// Rebuilt on every read. Entries that fail ParseIpRange are skipped without notice, and an
        /// address shared by two entries appears once, in first-seen order.
        /// </summary>
        public List<string> IPs
        {
            get
            {
                var list = new List<string>();

                foreach (var ip in IPRangeToScan)
                {
                    string startIp, endIp;
                    if (ParseIpRange(ip.Address, out startIp, out endIp))
                    {
                        // A single address is treated as a range from that address to itself, so
                        // the loop below runs once.
                        if (endIp == "")
                            endIp = startIp;

                        for (long i = Utility.IPToLong(startIp); i <= Utility.IPToLong(endIp); i++)
                        {
                            var item = Utility.LongToIP(i);
                            // Linear search per address, so the cost grows with the square of the
                            // total count.
                            if (!list.Contains(item))
                                list.Add(item);
                        }
                    }
                }

                return list;
            }
        }

        #endregion Properties

        #region Methods

        public void InitViewModel()
        {
            IPRangeToScan.Clear();
        }

        /// <summary>
        /// Splits an entry into start and end text. It returns true only for a valid start with an
        /// empty or identical end, or for two valid addresses that Utility.ValidateSameSubnet
        /// accepts. On false, both outputs are empty.
        /// </summary>
        private bool ParseIpRange(string range, out string start, out string end)
        {
            bool isValid = false;
            bool hasDash = false;

            // A dash is looked for first. "to" is tried only when no dash exists, so "a-b" and "a
            // to b" both split, and "atob" splits too.
            var idx = range.IndexOf("-");

            if (idx != -1)
                hasDash = true;
            else
                idx = range.IndexOf("to");


            if (idx == -1)
            {
                start = range.Trim();
                end = "";
            }
            else
            {
                start = range.Substring(0, idx).Trim();

                // The skip length matches the separator: one character for "-", two for "to".
                if (hasDash)
                    end = range.Substring(idx + 1).Trim();
                else
                    end = range.Substring(idx + 2).Trim();
            }


            if (Utility.ValidateIPAddress(start))
            {
                if (end.Trim().Length == 0 || end == start)
                {
                    isValid = true;
                }
                else if (Utility.ValidateIPAddress(end))
                {
                    if (Utility.ValidateSameSubnet(start, end))
                        isValid = true;
                }
            }

            if (!isValid)
            {
                start = "";
                end = "";
            }

            return isValid;
        }

        private void AddLocalIPAddress()
        {
            var localIP = Utility.GetLocalIP();
            SetLocalIP(localIP);
        }

        private void AddLocalSubnet()
        {
            var localSubNet = Utility.GetLocalSubnet();
            SetLocalSubnet(localSubNet);
        }

        private void DeselectAllAddress()
        {
            var allAddress = IPRangeToScan;

            for (int i = 0; i < allAddress.Count; i++)
            {
                allAddress[i].IsSelected = false;
            }
        }

        /// <summary>
        /// Builds a new collection of the unselected entries instead of removing items in place, so
        /// the property setter raises its notification.
        /// </summary>
        private void RemoveAddress()
        {
            var unselectedAddresses = IPRangeToScan.Where(x => x.IsSelected == false);
            IPRangeToScan = new ObservableCollection<IPAddressModel>(unselectedAddresses);
        }

        private void SelectAllAddress()
        {
            var allAddress = IPRangeToScan;

            for (int i = 0; i < allAddress.Count; i++)
            {
                allAddress[i].IsSelected = true;
            }
            // Raised only after every flag is set, so listeners see the full selection.
            if(OnSelectAll != null)
            {
                OnSelectAll();
            }

        }

        /// <summary>
        /// Start and end are cleared before the window opens. After ShowWindow returns, both set
        /// adds a "start - end" range, start alone adds a single address, and neither adds nothing.
        /// </summary>
        private void AddIPRange()
        {
            var specifyIPRangeViewModel = MelretroAppContainer.ResolveInstance<ISpecifyIPRangeViewModel>();
            specifyIPRangeViewModel.StartAddress = string.Empty;
            specifyIPRangeViewModel.EndAddress = string.Empty;

            var addRangeView = MelretroAppContainer.ResolveInstance<IAddRangeView>();
            addRangeView.ShowWindow();

            // The results are read only when the dialog's view model reports valid input.
            if (specifyIPRangeViewModel.IsValidIPAddress)
            {
                if (!(string.IsNullOrEmpty(specifyIPRangeViewModel.StartAddress)) && !(string.IsNullOrEmpty(specifyIPRangeViewModel.EndAddress)))
                {
                    // The " - " separator matches the dash that ParseIpRange looks for first.
                    var localSubNet = string.Format("{0} - {1}", specifyIPRangeViewModel.StartAddress, specifyIPRangeViewModel.EndAddress);
                    SetLocalSubnet(localSubNet);
                }
                else if (!(string.IsNullOrEmpty(specifyIPRangeViewModel.StartAddress)))
                {
                    var localIP = specifyIPRangeViewModel.StartAddress;
                    SetLocalIP(localIP);
                }
            }
        }

        /// <summary>
        /// Not limited to subnets: AddIPRange sends any start-end pair through here, and only the
        /// duplicate message differs from SetLocalIP.
        /// </summary>
        private void SetLocalSubnet(string localSubnet)
        {
            // Any string containing "Error" is shown to the user as a message and not added to the
            // list.
            if (localSubnet.Contains("Error"))
            {
                _messageBox.ShowWindow(localSubnet, MelretroMessageBoxIcon.Error, MelretroMessageBoxButtonCaption.OK);
                return;
            }

            // Plain string equality, so "a - b" and "a-b" count as different entries even though
            // IPs expands them identically.
            var isContains = IPRangeToScan.Any(x => x.Address == localSubnet);

            if (!isContains)
                IPRangeToScan.Add(new IPAddressModel() { Address = localSubnet, IsSelected = false });
            else
                _messageBox.ShowWindow(string.Format("The IP address range '{0}' is already specified in the list of addresses to be searched.", localSubnet), MelretroMessageBoxIcon.Error, MelretroMessageBoxButtonCaption.OK);
        }

        private void SetLocalIP(string localIP)
        {
            if (localIP.Contains("Error"))
            {
                _messageBox.ShowWindow(localIP, MelretroMessageBoxIcon.Error, MelretroMessageBoxButtonCaption.OK);
                return;
            }

            var isContains = IPRangeToScan.Any(x => x.Address == localIP);

            if (!isContains)
                IPRangeToScan.Add(new IPAddressModel() { Address = localIP, IsSelected = false });
            else
                _messageBox.ShowWindow(string.Format("The IP address '{0}' is already specified in the list of addresses to be searched.", localIP), MelretroMessageBoxIcon.Error, MelretroMessageBoxButtonCaption.OK);
        }
        #endregion Methods
    }
}
