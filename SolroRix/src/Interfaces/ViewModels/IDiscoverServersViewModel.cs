/*
 * Drives the discovery wizard as a tabbed sequence: TabSelected holds the current page, the Back,
 * Next, Finish and Exit commands move between pages, and each page has its own child view model.
 */
using System.Windows.Input;

namespace SolroRix.Interfaces.ViewModels
{
    public interface IDiscoverServersViewModel
    {
        int TabSelected { get; set; }

        ICommand ExitDiscoveryScanWizardCommand { get; }

        ICommand BackWizardCommand { get; }

        ICommand NextWizardCommand { get; }

        ICommand FinishWizardCommand { get; }

        IDiscoverScanOptionViewModel DiscoverScanOption { get; }

        IIPRangeViewModel IPRangeViewModel { get; }

        ISQLServersSelectionViewModel SQLServersSelectionViewModel { get; }

        IComputerSelectionViewModel ComputerSelectionViewModel { get; }

        IStealthProbesSelectionViewModel StealthProbesSelectionViewModel { get; }

        IProbeSelectionViewModel ProbeSelectionViewModel { get; }

        /// <summary>
        /// The wizard and every child page each declare their own InitViewModel.
        /// </summary>
        void InitViewModel();
    }
}
