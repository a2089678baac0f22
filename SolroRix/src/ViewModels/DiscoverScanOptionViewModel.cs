/*
 * Records which scan type the wizard's option page chose and maps it to the wizard page that comes
 * next. ScanCommand parses its parameter into a WizardSelectionOptionEnum. OptionSelected turns
 * that choice into a DiscoverServerScanWizardEnum page. InitViewModel restores the IP range choice
 * through DefaultSelection.
 */
using SolroRix.Helper;
using SolroRix.Interfaces.ViewModels;
using System;
using System.Windows.Input;

namespace SolroRix.ViewModels
{
    /// <summary>
    /// The wizard's scan type: ScanCommand takes the name of the chosen WizardSelectionOptionEnum.
    /// </summary>
    public class DiscoverScanOptionViewModel : ViewModelBase, IDiscoverScanOptionViewModel
    {
        private WizardSelectionOptionEnum _option;
        private bool _defaultSelection;
        private ICommand _scanCommand;

        public ICommand ScanCommand
        {
            // The parameter must be the exact name of a member. Example: "SQLServer" selects
            // SQLServer, while an unknown name makes Enum.Parse throw.
            get { return _scanCommand ?? (_scanCommand = new RelayCommand(x => _option = (WizardSelectionOptionEnum)Enum.Parse(typeof(WizardSelectionOptionEnum), x.ToString()))); }
        }

        /// <summary>
        /// Any unmapped option gives ScanType, the page the wizard is already on, so Next then
        /// stays there.
        /// </summary>
        public DiscoverServerScanWizardEnum OptionSelected
        {
            get
            {
                switch (_option)
                {
                    case WizardSelectionOptionEnum.IPRange:
                        return DiscoverServerScanWizardEnum.IPScan;
                    case WizardSelectionOptionEnum.SQLServer:
                        return DiscoverServerScanWizardEnum.SQLServerScan;
                    case WizardSelectionOptionEnum.Computer:
                        return DiscoverServerScanWizardEnum.ComputerScan;
                    case WizardSelectionOptionEnum.StealthMode:
                        return DiscoverServerScanWizardEnum.StealthProbeScan;
                    default:
                        return DiscoverServerScanWizardEnum.ScanType;
                }
            }
        }

        /// <summary>
        /// The IP range scan is the default choice.
        /// </summary>
        public bool DefaultSelection
        {
            get { return _defaultSelection; }
            set
            {
                _defaultSelection = value;
                // Setting false leaves the current choice unchanged; only true forces IPRange.
                if (value)
                {
                    _option = WizardSelectionOptionEnum.IPRange;
                }
                NotifyPropertyChanged("DefaultSelection");
            }
        }

        public void InitViewModel()
        {
            DefaultSelection = true;
        }
    }
}
