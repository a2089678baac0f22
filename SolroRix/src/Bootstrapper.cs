using SolroRix.Helper;
using SolroRix.Interfaces.Models;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Models;
using SolroRix.ViewModels;
using TracerX;

namespace SolroRix
{
    /// <summary>
    /// Fills the container for the start, in the order the constructors resolve each other: the
    /// models with the saved settings, the message box window (given by the start), the view
    /// models, the views (given by the start), then the tab view models.
    /// </summary>
    public static class Bootstrapper
    {
        /// <summary>
        /// isFirstRun is true when no settings were saved yet.
        /// </summary>
        public static MelretroAppContainer RegisterModels(Logger logger, out bool isFirstRun)
        {
            var container = new MelretroAppContainer();
            container.Register(typeof(Logger), logger);
            var hostInformation = AppSetting.Load();
            isFirstRun = hostInformation == null;
            container.Register(typeof(HostInformation), hostInformation ?? new HostInformation());
            container.Register(typeof(IDashboardModel), new DashboardModel());
            container.Register(typeof(IDiscoverServersModel), new DiscoverServersModel());
            container.Register(typeof(INotificationRoutine), new NotificationRoutine());
            container.Register(typeof(ISQLServersSelectionModel), new SQLServersSelectionModel());
            container.Register(typeof(IComputerSelectionModel), new ComputerSelectionModel());
            container.Register(typeof(IConnectToServerModel), new ConnectToServerModel());
            container.Register(typeof(IMelretroMessageBoxViewModel), new MelretroMessageBoxViewModel());
            return container;
        }

        public static void RegisterViewModels(MelretroAppContainer container)
        {
            container.Register(typeof(ISpecifyIPRangeViewModel), new SpecifyIPRangeViewModel());
            container.Register(typeof(IIPRangeViewModel), new IPRangeViewModel());
            container.Register(typeof(ISQLServersSelectionViewModel), new SQLServersSelectionViewModel());
            container.Register(typeof(IComputerSelectionViewModel), new ComputerSelectionViewModel());
            container.Register(typeof(IStealthProbesSelectionViewModel), new StealthProbesSelectionViewModel());
            container.Register(typeof(IProbeSelectionViewModel), new ProbeSelectionViewModel());
            container.Register(typeof(IDiscoverScanOptionViewModel), new DiscoverScanOptionViewModel());
            container.Register(typeof(IDiscoverServersViewModel), new DiscoverServersViewModel());
            container.Register(typeof(IDashboardViewModel), new DashboardViewModel());
            container.Register(typeof(IConnectToServerViewModel), new ConnectToServerViewModel());
            container.Register(typeof(IManagedBuildListViewModel), new ManagedBuildListViewModel());
            container.Register(typeof(IManualUpdateStepsViewModel), new ManualUpdateStepsViewModel());
            container.Register(typeof(IMainWindowViewModel), new MainWindowViewModel());
        }

        /// <summary>
        /// Each tab view model checks its page for new content as it is created, one after another.
        /// </summary>
        public static void StartTabs()
        {
            new LevelUpViewModel();
            new ResourcesViewModel();
            new MoreFreeToolsViewModel();
        }

        /// <summary>
        /// Tells the parts that the program ends, then saves the settings.
        /// </summary>
        public static void Exit(MelretroAppContainer container)
        {
            container.Dispose();
            AppSetting.Save(MelretroAppContainer.ResolveInstance<HostInformation>());
        }
    }
}
