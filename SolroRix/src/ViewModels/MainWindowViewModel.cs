/*
 * Drives the main window. Its commands ask a lazily resolved IMainWindowView to switch tabs,
 * minimize, maximize or restore, and exit. Three bool properties tell the view which tab
 * notification images to show. On construction it subscribes to the INotificationRoutine resolved
 * from MelretroAppContainer. Each OnUpdateReceived call then recomputes those flags from its
 * arguments and from the clicked flags on the container's HostInformation. The first private
 * method that needs the view resolves it and stores it for all the others.
 */
using SolroRix.Helper;
using SolroRix.Interfaces.Models;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Interfaces.Views;
using System.Linq;
using System.Windows.Input;

namespace SolroRix.ViewModels
{
    public class MainWindowViewModel : ViewModelBase, IMainWindowViewModel
    {
        //notification routine which checks the server resources for updates
        INotificationRoutine _notificationRoutine;
        //main window UI
        IMainWindowView _mainWindowViewHandler;

        public MainWindowViewModel()
        {
            // The routine is resolved from the container, not passed in. If the container yields
            // nothing of that type, the cast gives null, no handler is attached, and the
            // notification flags keep their default false.
            _notificationRoutine = MelretroAppContainer.ResolveInstance(typeof(INotificationRoutine)) as INotificationRoutine;
            if(_notificationRoutine != null)
            {
                // This class never detaches the handler, so every update the routine raises
                // afterwards reaches this instance.
                _notificationRoutine.OnUpdateReceived += _notificationRoutine_OnUpdateReceived;
            }
            // This goes through the property so the bound button image is notified. MaximizeWindow
            // later overwrites it with the path the view returns.
            MaxButtonImagePath = "../Assets/Maximize-Melretro.png";
        }

        #region public properties

        string _maxButtonImagePath;
        /// <summary>
        /// This is the relative image path bound to the maximize/restore button. The setter raises
        /// change notification on every assignment, even when the value is unchanged.
        /// </summary>
        public string MaxButtonImagePath
        {
            get
            {
                return _maxButtonImagePath;
            }
            set
            {
                _maxButtonImagePath = value;
                 NotifyPropertyChanged("MaxButtonImagePath");
            }
        }

        bool _levelUpNotification;
        /// <summary>
        /// notification property to show/hide notification image
        /// </summary>
        public bool LevelUpNotification
        {
            get
            {
                return _levelUpNotification;
            }
            set
            {
                // There is no equality check, so each assignment raises PropertyChanged, including
                // the repeated ones from the update handler.
                _levelUpNotification = value;
                NotifyPropertyChanged("LevelUpNotification");
            }
        }

        bool _resourcesNotification;
        /// <summary>
        /// notification property to show/hide notification image
        /// </summary>
        public bool ResourcesNotification
        {
            get
            {
                return _resourcesNotification;
            }
            set
            {
                _resourcesNotification = value;
                NotifyPropertyChanged("ResourcesNotification");
            }
        }

        bool _moreFreeToolsNotification;
        /// <summary>
        /// notification property to show/hide notification image
        /// </summary>
        public bool MoreFreeToolsNotification
        {
            get
            {
                return _moreFreeToolsNotification;
            }
            set
            {
                _moreFreeToolsNotification = value;
                NotifyPropertyChanged("MoreFreeToolsNotification");
            }
        }

        ICommand _dashBoardCommand;
        /// <summary>
        /// command property for "Dashboard" on UI
        /// </summary>
        public ICommand DashBoardCommand
        {
            get
            {
                // Each command is created on first read and cached, so every binding shares one
                // RelayCommand instance. With no predicate, it can always execute.
                return _dashBoardCommand ?? (_dashBoardCommand = new RelayCommand(x =>
                {
                    NotifyUI(Models.MainTabs.Dashboard);
                }));
            }
        }

        ICommand _levelUpCommand;
        /// <summary>
        /// command to notify UI to bring the "Levelup" tab to front
        /// </summary>
        public ICommand LevelUpCommand
        {
            get
            {
                return _levelUpCommand ?? (_levelUpCommand = new RelayCommand(x =>
                {
                    NotifyUI(Models.MainTabs.LevelUp);
                }));
            }
        }

        ICommand _resourcesCommand;
        /// <summary>
        /// command to notify UI to bring the "Resources" tab to front
        /// </summary>
        public ICommand ResourcesCommand
        {
            get
            {
                return _resourcesCommand ?? (_resourcesCommand = new RelayCommand(x =>
                {
                    NotifyUI(Models.MainTabs.Resources);
                }));
            }
        }
        /// <summary>
        /// command to notify UI to bring the "MoreFreeTools" tab to front
        /// </summary>
        ICommand _moreFreeToolsCommand;

        /// <summary>
        /// This command is cached like the other tab commands and brings the MoreFreeTools tab
        /// forward through NotifyUI.
        /// </summary>
        public ICommand MoreFreeToolsCommand
        {
            get
            {
                return _moreFreeToolsCommand ?? (_moreFreeToolsCommand = new RelayCommand(x =>
                {
                    NotifyUI(Models.MainTabs.MoreFreeTools);
                }));
            }
        }

        ICommand _minimizeCommand;
        /// <summary>
        /// command to minimize the main window
        /// </summary>
        public ICommand MinimizeCommand
        {
            get
            {
                return _minimizeCommand ?? (_minimizeCommand = new RelayCommand(x =>
                {
                    // The command parameter is passed along, but the window methods below do not
                    // read it.
                    MinimizeWindow(x);
                }));
            }
        }

        ICommand _maximizeCommand;
        /// <summary>
        /// command to maximize the main window
        /// </summary>
        public ICommand MaximizeCommand
        {
            get
            {
                return _maximizeCommand ?? (_maximizeCommand = new RelayCommand(x =>
                {
                    MaximizeWindow(x);
                }));
            }
        }

        ICommand _exitCommand;
        /// <summary>
        /// command to close the application
        /// </summary>
        public ICommand ExitCommand
        {
            get
            {
                return _exitCommand ?? (_exitCommand = new RelayCommand(x =>
                {
                    ExitWindow(x);
                }));
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// This flag alternates on every maximize command. The first click passes false and the
        /// second passes true, and so on. The view decides what each value means and returns the
        /// image path for the button.
        /// </summary>
        bool _isRestore;
        /// <summary>
        /// maximizes and restores the window
        /// </summary>
        /// <param name="obj"></param>
        private void MaximizeWindow(object obj)
        {
            // The same lazy resolution appears in MinimizeWindow, ExitWindow and NotifyUI.
            // Whichever runs first stores the view for the others.
            if(_mainWindowViewHandler == null)
            {
                _mainWindowViewHandler = MelretroAppContainer.ResolveInstance(typeof(IMainWindowView)) as IMainWindowView;
            }
            MaxButtonImagePath =  _mainWindowViewHandler.MaximizeWindow(_isRestore);
            // The flag flips only after the view call returns. If the view throws, the next click
            // repeats the same request.
            _isRestore = !_isRestore;
        }

        /// <summary>
        /// minimizes the window
        /// </summary>
        /// <param name="obj"></param>
        private void MinimizeWindow(object obj)
        {
            if (_mainWindowViewHandler == null)
            {
                _mainWindowViewHandler = MelretroAppContainer.ResolveInstance(typeof(IMainWindowView)) as IMainWindowView;
            }
            _mainWindowViewHandler.MinimizeWindow();
        }

        private void ExitWindow(object obj)
        {            
            if (_mainWindowViewHandler == null)
            {
                _mainWindowViewHandler = MelretroAppContainer.ResolveInstance(typeof(IMainWindowView)) as IMainWindowView;
            }
            _mainWindowViewHandler.ExitWindow();
        }

        /// <summary>
        /// notify UI to bring tab to front
        /// </summary>
        /// <param name="mainTab"></param>
        private void NotifyUI(Models.MainTabs mainTab)
        {
            if(_mainWindowViewHandler == null)
            {
                _mainWindowViewHandler = MelretroAppContainer.ResolveInstance(typeof(IMainWindowView)) as IMainWindowView;
            }
            // Unlike the window methods, tab switching tolerates a missing view and then does
            // nothing.
            if(_mainWindowViewHandler != null)
            {
                _mainWindowViewHandler.ShowTab(mainTab);
            }
        }


        /// <summary>
        /// event handler for notification from notification routine and updates the notification icon's image
        /// </summary>
        /// <param name="showNotification"></param>
        /// <param name="isFirstRun"></param>
        /// <param name="notifyTo"></param>
        private void _notificationRoutine_OnUpdateReceived(bool showNotification, bool isFirstRun, Models.MainTabs notifyTo)
        {
            // HostInformation holds one clicked flag per tab. These flags decide whether a
            // notification image stays visible.
            var hostInfo = MelretroAppContainer.ResolveInstance(typeof(Models.HostInformation)) as Models.HostInformation;

            // First run takes precedence over the other arguments. All three images are shown and
            // all clicked flags are reset, whatever showNotification and notifyTo say.
            if (isFirstRun)
            {
                LevelUpNotification = true;
                ResourcesNotification = true;
                MoreFreeToolsNotification = true;
                hostInfo.IsLevelUpClicked = false;
                hostInfo.IsMoreFreeToolsClicked = false;
                hostInfo.IsResourceesClicked = false;
            }
            else if (showNotification)
            {
                // Only the tab named by notifyTo is updated, and the other two keep their current
                // flag. For example, notifyTo Resources with IsResourceesClicked false sets
                // ResourcesNotification true. A notifyTo outside these three tabs changes nothing.
                if (notifyTo == Models.MainTabs.LevelUp)
                {
                    // Inside this branch notifyTo is already LevelUp, so the value follows only
                    // the LevelUp clicked flag.
                    LevelUpNotification = (notifyTo == Models.MainTabs.LevelUp && !hostInfo.IsLevelUpClicked);
                }
                else if (notifyTo == Models.MainTabs.Resources)
                {
                    ResourcesNotification = (notifyTo == Models.MainTabs.Resources && hostInfo != null && !hostInfo.IsResourceesClicked);
                }
                else if (notifyTo == Models.MainTabs.MoreFreeTools)
                {
                    MoreFreeToolsNotification = (notifyTo == Models.MainTabs.MoreFreeTools && hostInfo != null && !hostInfo.IsMoreFreeToolsClicked);
                }
            }
            else if(hostInfo != null)
            {
                // With no notification requested, each image mirrors its tab's clicked flag: shown
                // for tabs not yet clicked, hidden for clicked ones.
                LevelUpNotification = !hostInfo.IsLevelUpClicked;
                ResourcesNotification = !hostInfo.IsResourceesClicked;
                MoreFreeToolsNotification = !hostInfo.IsMoreFreeToolsClicked;
            }
        }

        #endregion
    }
}
