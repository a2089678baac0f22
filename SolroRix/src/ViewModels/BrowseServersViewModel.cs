/*
 * Backs a server-browse dialog. A model fetches host names and reports them through two callbacks,
 * which are handed to it in the constructor. This view model posts each name to the captured UI
 * synchronization context, where it is added to MachineNames as a HostMachineInfo.
 * PopulateHostNames starts a fetch after queuing a clear of any earlier results. The completion
 * callback blanks the loading caption and tells the resolved IBrowseServers view that the process
 * is done. OK closes the dialog once a machine is selected, and Cancel nulls the selection before
 * closing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Input;
using SolroRix.Helper;
using SolroRix.Interfaces.Models;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Interfaces.Views;
using SolroRix.Models;

namespace SolroRix.ViewModels
{
    /// <summary>
    /// Browse servers view model.
    /// </summary>
    public sealed class BrowseServersViewModel : ViewModelBase, IBrowseServersViewModel
    {
        #region Declaration
        /// <summary>
        /// Machine names observable collection.
        /// </summary>
        private ObservableCollection<HostMachineInfo> _machineNames;

        /// <summary>
        /// Selected machine name.
        /// </summary>
        private HostMachineInfo _selectedMachineName;

        /// <summary>
        /// Intial text.
        /// </summary>
        private string _initialText;

        /// <summary>
        /// Ok relay command.
        /// </summary>
        private ICommand _okCommand;

        /// <summary>
        /// Cancel relay command.
        /// </summary>
        private ICommand _cancelCommand;

        /// <summary>
        /// Browse server model.
        /// </summary>
        private readonly IBrowseServersModel _serverModel;

        /// <summary>
        /// selected machines.
        /// </summary>
        private IList _selectedMachines;
        #endregion

        #region Constructor

        /// <summary>
        /// constructor.
        /// </summary>
        public BrowseServersViewModel()
        {
            MachineNames = new ObservableCollection<HostMachineInfo>();
            // Captured here, so the instance must be built on the thread that owns the bound
            // collection; every later add and clear is posted to this context.
            ViewContext = SynchronizationContext.Current;
            InitialText = "Loading...";
            IsEnterKeyPressed = false;
            // The model receives the two private callbacks: the first with lists of host names,
            // the second when population ends.
            _serverModel = new BrowseServersModel(HostNamePopulateInProgress, HostNamePopulateComplete);
        }

        #endregion

        #region IBrowseServersViewModel Members

        /// <summary>
        /// View Context.
        /// </summary>
        public SynchronizationContext ViewContext { get; set; }

        /// <summary>
        /// Selected machines.
        /// </summary>
        public IList SelectedMachines
        {
            get { return this._selectedMachines; }
            set
            {
                this._selectedMachines = value;
                this.NotifyPropertyChanged("SelectedMachines");
            }
        }

        /// <summary>
        /// Machine nsme observable collection.
        /// </summary>
        public ObservableCollection<HostMachineInfo> MachineNames
        {
            get
            {
                return this._machineNames;
            }

            set
            {
                this._machineNames = value;
                this.NotifyPropertyChanged("MachineNames");
            }
        }

        /// <summary>
        /// Selected machine name.
        /// </summary>
        public HostMachineInfo SelectedMachineName
        {
            get
            {
                return this._selectedMachineName;
            }

            set
            {
                // While IsEnterKeyPressed is true, every assignment is dropped and no change is
                // raised, including the null that CancelCommand writes, so the selection made
                // before the key press stays.
                if (!IsEnterKeyPressed)
                {
                    this._selectedMachineName = value;
                    this.NotifyPropertyChanged("SelectedMachineName");
                }
            }
        }

        /// <summary>
        /// Is enter key pressed on list.
        /// </summary>
        public bool IsEnterKeyPressed { get; set; }

        /// <summary>
        /// Intial text.
        /// </summary>
        public string InitialText
        {
            get
            {
                return this._initialText;
            }

            set
            {
                this._initialText = value;
                this.NotifyPropertyChanged("InitialText");
            }
        }

        /// <summary>
        /// Ok relay command.
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                // Created once and cached. It can execute only while SelectedMachineName is
                // non-null, and executing just hides the dialog, leaving the selection in place.
                return _okCommand ??
                    (_okCommand = new RelayCommand(x =>
                    {
                        (MelretroAppContainer.ResolveInstance(typeof(IBrowseServers)) as IBrowseServers)
                            .HideDialog();
                    }, x => SelectedMachineName != null));
            }
        }

        /// <summary>
        /// Cancel relay command.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return this._cancelCommand ?? (this._cancelCommand = new RelayCommand(x =>
                {
                    // Clearing the selection first means a cancelled dialog leaves no machine
                    // chosen, unless IsEnterKeyPressed blocks the write.
                    this.SelectedMachineName = null;
                    (MelretroAppContainer.ResolveInstance(typeof(IBrowseServers)) as IBrowseServers)
                            .HideDialog();
                }));
            }
        }

        /// <summary>
        /// Populate host names.
        /// </summary>
        public void PopulateHostNames()
        {
            // Clear collection first.
            if (MachineNames != null && MachineNames.Count > 0 && ViewContext != null)
            {
                // The clear is queued on the UI context instead of run directly. Because it is
                // posted before the model is asked for names, a context that runs posts in order
                // empties the list before the new adds arrive. With no context or an empty list
                // nothing is cleared.
                ViewContext.Post(param =>
                {
                    this.MachineNames.Clear();
                }, null);
            }

            this._serverModel.GetServerMachinesInfo();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Host name populate success.
        /// </summary>
        /// <param name="listHostNames">Host names.</param>
        private void HostNamePopulateInProgress(List<string> listHostNames)
        {
            // One post per name, passing the name as the state argument so each lambda reads its
            // own value; a list of three names yields three HostMachineInfo items in list order.
            foreach (string hostName in listHostNames)
            {
                ViewContext.Post(param =>
                {
                    this.MachineNames.Add(new HostMachineInfo { MachineName = (string)param });
                }, hostName);
            }
        }

        /// <summary>
        /// Host name population complete.
        /// </summary>
        private void HostNamePopulateComplete()
        {
            // Blanking InitialText removes the loading caption; ProcessCompleted then goes to
            // whichever IBrowseServers the container resolves.
            InitialText = string.Empty;
            (MelretroAppContainer.ResolveInstance(typeof(IBrowseServers)) as IBrowseServers)
                             .ProcessCompleted();
        }
        #endregion
    }
}
