/*
 * Lets only the first running copy go on: a later copy hands over to the first one and shuts down.
 * The first copy builds the container in a set order: models, message box, view models, views,
 * then the main window. It shows the window, raises the launch event with the first-run flag and
 * starts the tab view models on a background task. On exit it ends the container and saves the
 * settings.
 */
using SolroRix.Common;
using SolroRix.Helper;
using SolroRix.Interfaces.Views;
using SolroRix.Views;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using TracerX;

namespace SolroRix
{
    /// <summary>
    /// The program's start: one instance, the container filled, the main window shown.
    /// </summary>
    public partial class App : Application
    {
        private MelretroAppContainer _container;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            if (!SingleInstance.Start())
            {
                SingleInstance.ShowFirstInstance();
                // The return is needed because Shutdown does not stop this method. Without it, the
                // second copy would go on to build the container.
                Shutdown();
                return;
            }

            bool isFirstRun;
            var logFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), MelretroConstants.LogsFolder, "SolroRix.log");
            _container = Bootstrapper.RegisterModels(new Logger(logFile), out isFirstRun);
            _container.Register(typeof(IMelretroMessageBox), new MelretroMessageBox());
            Bootstrapper.RegisterViewModels(_container);
            _container.Register(typeof(IAddRangeView), new AddIPRange());
            _container.Register(typeof(IDiscoverServersView), new DiscoverServersWindow());
            _container.Register(typeof(IConnectToServer), new ConnectToServerWindow());
            _container.Register(typeof(IManagedBuildListView), new ManagedBuildListWindow());
            _container.Register(typeof(IManualUpdateView), new ManualUpdateWindow());
            _container.Register(typeof(IDashboardView), new Dashboard());
            _container.Register(typeof(ILevelUpView), new LevelUp());
            _container.Register(typeof(IResourcesView), new ResourcesView());
            _container.Register(typeof(IMoreFreeToolsView), new MoreFreeToolsView());

            var mainWindow = new MainWindow();
            // The window is registered and shown before the launch event is raised, so the event
            // fires with the window already in place.
            _container.Register(typeof(IMainWindowView), mainWindow);
            MainWindow = mainWindow;
            mainWindow.ShowWindow();
            _container.NotifyToLaunch(isFirstRun);
            // StartTabs runs off the UI thread, so startup finishes without waiting while each tab
            // view model checks its page.
            Task.Run(() => Bootstrapper.StartTabs());
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            // The container is null when this copy shut down during startup. In that case nothing
            // is saved and the single-instance hold is not released.
            if (_container != null)
            {
                Bootstrapper.Exit(_container);
                SingleInstance.Stop();
            }
        }
    }
}
