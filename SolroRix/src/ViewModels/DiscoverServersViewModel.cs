/*
 * Moves the discovery wizard between pages by setting TabSelected to an enum value; the view shows
 * the tab with that index. Next picks the following page from the current page and the scan type,
 * and pushes the page it leaves onto a stack that Back pops. On the SQL Server and computer pages,
 * names the page's model refuses raise a message box and keep the wizard in place. Finish is only
 * allowed on a probe page with at least one probe chosen. Finish and Exit both set an end state
 * and hide the window, and the dashboard then reads that state.
 */
using SolroRix.Helper;
using SolroRix.Interfaces.Models;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Interfaces.Views;
using SolroRix.Models;
using System.Collections.Generic;
using System.Windows.Input;

namespace SolroRix.ViewModels
{
    /// <summary>
    /// Drives the discovery wizard: TabSelected is the page shown, and Finished or Cancelled once
    /// the wizard is closed.
    /// </summary>
    public class DiscoverServersViewModel : ViewModelBase, IDiscoverServersViewModel
    {
        #region Fields

        /// <summary>
        /// Holds the pages already passed, newest on top; Back is enabled only while it is not
        /// empty.
        /// </summary>
        private readonly Stack<DiscoverServerScanWizardEnum> _pagesBefore = new Stack<DiscoverServerScanWizardEnum>();
        private int _tabSelected;
        private ICommand _exitDiscoveryScanWizardCommand;
        private ICommand _backWizardCommand;
        private ICommand _nextWizardCommand;
        private ICommand _finishWizardCommand;

        #endregion

        #region Constructor

        public DiscoverServersViewModel()
        {
            // The child page view models come from the container; this class reaches them only
            // through the properties below.
            DiscoverScanOption = MelretroAppContainer.ResolveInstance<IDiscoverScanOptionViewModel>();
            IPRangeViewModel = MelretroAppContainer.ResolveInstance<IIPRangeViewModel>();
            SQLServersSelectionViewModel = MelretroAppContainer.ResolveInstance<ISQLServersSelectionViewModel>();
            ComputerSelectionViewModel = MelretroAppContainer.ResolveInstance<IComputerSelectionViewModel>();
            StealthProbesSelectionViewModel = MelretroAppContainer.ResolveInstance<IStealthProbesSelectionViewModel>();
            ProbeSelectionViewModel = MelretroAppContainer.ResolveInstance<IProbeSelectionViewModel>();
        }

        #endregion

        #region IDiscoverServersViewModel Members

        public int TabSelected
        {
            get { return _tabSelected; }
            set { _tabSelected = value; NotifyPropertyChanged("TabSelected"); }
        }

        public IDiscoverScanOptionViewModel DiscoverScanOption { get; private set; }

        public IIPRangeViewModel IPRangeViewModel { get; private set; }

        public ISQLServersSelectionViewModel SQLServersSelectionViewModel { get; private set; }

        public IComputerSelectionViewModel ComputerSelectionViewModel { get; private set; }

        public IStealthProbesSelectionViewModel StealthProbesSelectionViewModel { get; private set; }

        public IProbeSelectionViewModel ProbeSelectionViewModel { get; private set; }

        public ICommand ExitDiscoveryScanWizardCommand
        {
            get { return _exitDiscoveryScanWizardCommand ?? (_exitDiscoveryScanWizardCommand = new RelayCommand(x => Close(DiscoverServerScanWizardEnum.Cancelled))); }
        }

        public ICommand BackWizardCommand
        {
            get { return _backWizardCommand ?? (_backWizardCommand = new RelayCommand(x => TabSelected = (int)_pagesBefore.Pop(), x => _pagesBefore.Count > 0)); }
        }

        public ICommand NextWizardCommand
        {
            // Next is disabled on both probe pages, where only Finish or Back remain.
            get { return _nextWizardCommand ?? (_nextWizardCommand = new RelayCommand(x => Next(), x => !IsLastPage)); }
        }

        public ICommand FinishWizardCommand
        {
            get
            {
                // The probe list checked depends on the page. Example: on the stealth page, Finish
                // needs at least one stealth probe; on the probe page, at least one ordinary
                // probe.
                return _finishWizardCommand ?? (_finishWizardCommand = new RelayCommand(x => Close(DiscoverServerScanWizardEnum.Finished),
                    x => IsLastPage && (Page == DiscoverServerScanWizardEnum.ProbeScan ? ProbeSelectionViewModel.SelectedProbes : StealthProbesSelectionViewModel.SelectedProbes).Count > 0));
            }
        }

        public void InitViewModel()
        {
            // The history is cleared first, so Back cannot lead into a previous run of the wizard.
            _pagesBefore.Clear();
            DiscoverScanOption.InitViewModel();
            IPRangeViewModel.InitViewModel();
            SQLServersSelectionViewModel.InitViewModel();
            ComputerSelectionViewModel.InitViewModel();
            StealthProbesSelectionViewModel.InitViewModel();
            ProbeSelectionViewModel.InitViewModel();
            TabSelected = (int)DiscoverServerScanWizardEnum.Intro;
        }

        #endregion

        #region Private Methods

        private DiscoverServerScanWizardEnum Page
        {
            // Tab indexes must match the enum values, because the selected tab is read back as a
            // page.
            get { return (DiscoverServerScanWizardEnum)TabSelected; }
        }

        private bool IsLastPage
        {
            get { return Page == DiscoverServerScanWizardEnum.ProbeScan || Page == DiscoverServerScanWizardEnum.StealthProbeScan; }
        }

        /// <summary>
        /// The scan type leads to its page, and the address, SQL Server and computer pages to the
        /// probes. Names that the page's model refuses keep the wizard on the page.
        /// </summary>
        private void Next()
        {
            // Default target: the IP range page, and the SQL Server and computer pages once
            // checked, all lead to the probe page.
            var next = DiscoverServerScanWizardEnum.ProbeScan;
            switch (Page)
            {
                case DiscoverServerScanWizardEnum.Intro:
                    next = DiscoverServerScanWizardEnum.ScanType;
                    break;
                case DiscoverServerScanWizardEnum.ScanType:
                    // A stealth choice goes straight to the stealth probe page, which is itself a
                    // last page.
                    next = DiscoverScanOption.OptionSelected;
                    break;
                case DiscoverServerScanWizardEnum.SQLServerScan:
                    // Reading the names has the page's model check them.
                    _ = SQLServersSelectionViewModel.SQLServers;
                    // The error is read from the model as resolved from the container, after the
                    // names have been read.
                    var serversModel = MelretroAppContainer.ResolveInstance<ISQLServersSelectionModel>();
                    if (IsRefused(serversModel.ErrorMessage, serversModel.ClearError))
                        return;
                    break;
                case DiscoverServerScanWizardEnum.ComputerScan:
                    _ = ComputerSelectionViewModel.ComputerNames;
                    var computersModel = MelretroAppContainer.ResolveInstance<IComputerSelectionModel>();
                    if (IsRefused(computersModel.ErrorMessage, computersModel.ClearError))
                        return;
                    break;
            }

            // When the target is the current page, for example ScanType with no option mapped,
            // nothing is pushed, so Back history gets no repeats.
            if ((int)next != TabSelected)
            {
                _pagesBefore.Push(Page);
                TabSelected = (int)next;
            }
        }

        /// <summary>
        /// Shows the error that the page's model gave while splitting the names, then clears it.
        /// </summary>
        private static bool IsRefused(string errorMessage, System.Action clearError)
        {
            if (string.IsNullOrEmpty(errorMessage))
                return false;

            MelretroAppContainer.ResolveInstance<IMelretroMessageBox>().ShowWindow(errorMessage, MelretroMessageBoxIcon.Error, MelretroMessageBoxButtonCaption.OK);
            // Cleared once shown, so the same message does not appear again before the names are
            // checked anew.
            clearError();
            return true;
        }

        private void Close(DiscoverServerScanWizardEnum endState)
        {
            // The end state is set before the window is hidden, so the dashboard can read it as
            // soon as ShowWindow returns.
            TabSelected = (int)endState;
            MelretroAppContainer.ResolveInstance<IDiscoverServersView>().HideWindow();
        }

        #endregion
    }
}
