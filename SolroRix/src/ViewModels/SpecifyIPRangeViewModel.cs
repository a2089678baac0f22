/*
 * Backs the dialog for entering an IP address range. StartAddress and EndAddress are bound to the
 * text boxes, and helper commands fill them from the local address or subnet. OK validates and
 * normalizes them before hiding the view. IsValidIPAddress holds the outcome: OK sets it true only
 * when every check passes, and Exit sets it false. Validation, subnet comparison and numeric
 * conversion come from Utility, and each failed check shows an error while the dialog stays open.
 */
using SolroRix.Helper;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Interfaces.Views;
using System;
using System.Linq;
using System.Windows.Input;

namespace SolroRix.ViewModels
{
    public class SpecifyIPRangeViewModel : ViewModelBase, ISpecifyIPRangeViewModel
    {
        ICommand _exitCommand;
        ICommand _getLocalIPCommand;
        ICommand _getLocalSubnetCommand;
        ICommand _okCommand;
        string _startAddress;
        string _endAddress;
        /// <summary>
        /// The message box is resolved once in the constructor and used for all validation errors.
        /// </summary>
        readonly IMelretroMessageBox _messageBox;
        bool _isValidIPAddress;
        /// <summary>
        /// constructor
        /// </summary>
        public SpecifyIPRangeViewModel()
        {
            _messageBox = MelretroAppContainer.ResolveInstance<IMelretroMessageBox>();
        }

        #region public properties
        /// <summary>
        /// command that binds to Exit button
        /// </summary>
        public ICommand ExitCommand
        {
            get
            {
                return _exitCommand ?? (_exitCommand = new RelayCommand(x =>
                {
                    ExitWindow();
                }));
            }
        }

        /// <summary>
        /// command that binds to GetLocalIP button
        /// </summary>
        public ICommand GetLocalIPCommand
        {
            get
            {
                return _getLocalIPCommand ?? (_getLocalIPCommand = new RelayCommand(x =>
                {
                    GetLocalIP();
                }));
            }
        }

        /// <summary>
        /// command that binds to GetLocalSubnet button
        /// </summary>
        public ICommand GetLocalSubnetCommand
        {
            get
            {
                return _getLocalSubnetCommand ?? (_getLocalSubnetCommand = new RelayCommand(x =>
                {
                    GetLocalSubnet();
                }));
            }
        }

        /// <summary>
        /// command that binds to OKButton
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                // OK is enabled only while the start address is not blank. The end address is
                // optional.
                return _okCommand ?? (_okCommand = new RelayCommand(x =>
                 {
                     ExecuteOK();
                 }, x =>
                 {
                     return CheckCondition();
                 }));
            }
        }

        /// <summary>
        /// binding property for StartAddress textbox
        /// </summary>
        public string StartAddress
        {
            get
            {
                return _startAddress;
            }
            set
            {
                _startAddress = value;
                NotifyPropertyChanged("StartAddress");
            }
        }
       

        /// <summary>
        /// binding property for EndAddress textbox
        /// </summary>
        public string EndAddress
        {
            get
            {
                return _endAddress;
            }
            set
            {
                _endAddress = value;
                NotifyPropertyChanged("EndAddress");
            }
        }
        #endregion

        /// <summary>
        /// The setter is private and raises no change notification. Only ExecuteOK and ExitWindow
        /// change the value.
        /// </summary>
        public bool IsValidIPAddress
        {
            get
            {
                return _isValidIPAddress;
            }
            private set
            {
                _isValidIPAddress = value;
            }
        }
        

        #region private methods

        private void ExecuteOK()
        {
            // The flag is reset first, so any early return below leaves the dialog reporting
            // failure.
            IsValidIPAddress = false;
            if (!Utility.ValidateIPAddress(StartAddress))
            {
                _messageBox.ShowWindow("Specify a valid IP Address for the starting IP address.",Models.MelretroMessageBoxIcon.Error,Models.MelretroMessageBoxButtonCaption.OK);
                return;
            }
            // The start address is validated as typed and trimmed only after it passes.
            StartAddress = StartAddress.Trim();
            // An end address of only whitespace counts as absent and is stored as an empty string,
            // which makes the range a single address.
            if (EndAddress != null && EndAddress.Trim().Length > 0)
            {

                if (!Utility.ValidateIPAddress(EndAddress))
                {
                    _messageBox.ShowWindow("Specify a valid IP Address for the ending IP address.", Models.MelretroMessageBoxIcon.Error, Models.MelretroMessageBoxButtonCaption.OK);
                    return;
                }
                // Both ends must share a subnet. Ranges across subnets are rejected, not split.
                if (!Utility.ValidateSameSubnet(StartAddress, EndAddress))
                {
                    _messageBox.ShowWindow("The starting and ending IP address must be in the same subnet. To scan multiple subnets, enter each subnet separately.", Models.MelretroMessageBoxIcon.Error, Models.MelretroMessageBoxButtonCaption.OK);
                    return;
                }
                EndAddress = EndAddress.Trim();
                //The following code block swaps the IP addresses if the IP address supplied by the user as first IP, doesn't start from less than second IP
                if (Utility.IPToLong(StartAddress) > Utility.IPToLong(EndAddress))
                {
                    string newEndAddress = StartAddress;
                    StartAddress = EndAddress;
                    EndAddress = newEndAddress;
                } 
            }
            else
            {
                EndAddress = "";
            }
            // The flag is set only after all checks pass and both addresses are normalized.
            IsValidIPAddress = true;
            MelretroAppContainer.ResolveInstance<IAddRangeView>().HideWindow();
        }

        private bool CheckCondition()
        {
            // A start address made only of spaces keeps OK disabled.
            return (!string.IsNullOrEmpty(StartAddress) && !string.IsNullOrWhiteSpace(StartAddress));
        }

        private void ExitWindow()
        {
            // Both addresses are cleared on exit so the dialog opens empty the next time, and the
            // caller does not take the exit for an earlier OK.
            StartAddress = EndAddress = string.Empty;
            IsValidIPAddress = false;
            MelretroAppContainer.ResolveInstance<IAddRangeView>().HideWindow();
        }

        private void GetLocalIP()
        {
            string localIPAddress = Utility.GetLocalIP();
            // A result containing "Error" is treated as a failure and leaves both fields
            // unchanged. Otherwise the local address becomes a single-address range with an empty
            // end.
            if (localIPAddress.Contains("Error") == false)
            {
                StartAddress = localIPAddress;
                EndAddress = string.Empty;
            }
        }

        private void GetLocalSubnet()
        {
            string localSubnet = Utility.GetLocalSubnet();
            if (localSubnet.Contains("Error") == false)
            {
                if (localSubnet.Contains("-"))
                {
                    string[] subnetIPs = localSubnet.Split('-');
                    StartAddress = (subnetIPs[0].Trim());                    
                    EndAddress = (subnetIPs[1].Trim());
                }
            }
        }

        #endregion
    }
}
