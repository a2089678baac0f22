/*
 * Builds the application's container the way the app starts, but puts recording doubles in place
 * of the message box and every view. The order matters: models come first, then the message box
 * double, then the view models, then the views, and last the dashboard double gets its view model.
 * The doubles count calls or record messages for assertions, and WindowDouble runs OnShow to act
 * as the user. WaitUntil polls a condition with a timeout, and FreePort asks the OS for an unused
 * loopback port.
 */
using SolroRix;
using SolroRix.Helper;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Interfaces.Views;
using SolroRix.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TracerX;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the program as App does, with test doubles in place of the WPF views.
    /// </summary>
    public class TestApp
    {
        public readonly MessageBoxDouble MessageBox = new MessageBoxDouble();
        public readonly DashboardViewDouble DashboardView = new DashboardViewDouble();
        public readonly WindowDouble WizardView = new WindowDouble();
        public readonly WindowDouble ConnectView = new WindowDouble();
        public readonly WindowDouble AddRangeView = new WindowDouble();
        public readonly PageViewDouble LevelUpView = new PageViewDouble();
        public readonly PageViewDouble ResourcesView = new PageViewDouble();
        public readonly PageViewDouble MoreFreeToolsView = new PageViewDouble();
        public readonly MelretroAppContainer Container;
        public readonly bool IsFirstRun;

        /// <summary>
        /// The port of the web pages and the build list that the test program's App.config names.
        /// </summary>
        public const int PagePort = 48151;

        public TestApp()
        {
            // RegisterModels creates the container and reports through IsFirstRun, and the log
            // goes to a file in the temp folder.
            Container = Bootstrapper.RegisterModels(new Logger(Path.Combine(Path.GetTempPath(), "solrorix-tests.log")), out IsFirstRun);
            // Put in place before RegisterViewModels, so the view models it registers can find the
            // double.
            Container.Register(typeof(IMelretroMessageBox), MessageBox);
            Bootstrapper.RegisterViewModels(Container);
            Container.Register(typeof(IDiscoverServersView), WizardView);
            Container.Register(typeof(IConnectToServer), ConnectView);
            Container.Register(typeof(IAddRangeView), AddRangeView);
            // No test inspects these two dialogs, so they get throwaway doubles.
            Container.Register(typeof(IManagedBuildListView), new WindowDouble());
            Container.Register(typeof(IManualUpdateView), new WindowDouble());
            Container.Register(typeof(IDashboardView), DashboardView);
            Container.Register(typeof(ILevelUpView), LevelUpView);
            Container.Register(typeof(IResourcesView), ResourcesView);
            Container.Register(typeof(IMoreFreeToolsView), MoreFreeToolsView);
            // Set last, because the double's sorted-result methods read through this view model.
            DashboardView.ViewModel = Resolve<IDashboardViewModel>();
        }

        public T Resolve<T>()
        {
            // Goes through the static container entry point, not the Container field.
            return MelretroAppContainer.ResolveInstance<T>();
        }

        /// <summary>
        /// The condition is checked before the clock, so a condition that is already true returns
        /// at once. Otherwise it polls every 50 ms and fails the test once the time has passed; 60
        /// seconds allows about 1200 polls.
        /// </summary>
        public static void WaitUntil(Func<bool> condition, int seconds = 20)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out");
                Thread.Sleep(50);
            }
        }

        public static int FreePort()
        {
            // Port 0 lets the OS choose a free port, which is read back before the listener stops.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    public class MessageBoxDouble : IMelretroMessageBox
    {
        /// <summary>
        /// Guarded by a lock because scan work may call ShowWindow from threads other than the
        /// test's own.
        /// </summary>
        public readonly List<Tuple<string, MelretroMessageBoxIcon>> Shown = new List<Tuple<string, MelretroMessageBoxIcon>>();

        public void ShowWindow(string message, MelretroMessageBoxIcon icon)
        {
            ShowWindow(message, icon, MelretroMessageBoxButtonCaption.OK);
        }

        public bool ShowWindow(string message, MelretroMessageBoxIcon icon, MelretroMessageBoxButtonCaption buttonCaption)
        {
            lock (Shown)
            {
                Shown.Add(Tuple.Create(message, icon));
            }
            // Always answers true, as if the user confirmed.
            return true;
        }

        public void HideWindow()
        {
        }

        public void CloseWindow()
        {
        }
    }

    public class DashboardViewDouble : IDashboardView
    {
        public IDashboardViewModel ViewModel;
        /// <summary>
        /// Counts ScanCompleted calls; the tests wait for exactly one.
        /// </summary>
        public int Completed;

        public bool MakeVisible { get; set; }

        public void ScanCompleted()
        {
            Completed++;
        }

        public IEnumerable<DiscoveryResult> GetSortedDiscoveryResults()
        {
            // Returns the results in view model order, without sorting.
            return ViewModel.DiscoveryResults.ToList();
        }

        public IEnumerable<SolroRix.Common.PatchFileVersion> GetSortedAvailableUpdates()
        {
            // Reads the updates of the currently selected result.
            return ViewModel.DiscoveryResultSelected.Updates.ToList();
        }
    }

    /// <summary>
    /// A dialog: OnShow plays the user's part while it is shown.
    /// </summary>
    public class WindowDouble : IDiscoverServersView, IConnectToServer, IAddRangeView, IManagedBuildListView, IManualUpdateView
    {
        public Action OnShow;
        public int Shown;

        public bool IsConnectToServerLaunched { get; private set; }

        public void ShowWindow()
        {
            Shown++;
            // One double serves every dialog interface, so any ShowWindow call sets this flag, not
            // only the connect dialog.
            IsConnectToServerLaunched = true;
            // Runs synchronously, so whatever the callback executes finishes before the showing
            // command returns.
            OnShow?.Invoke();
        }

        public void HideWindow()
        {
            IsConnectToServerLaunched = false;
        }

        public void CloseWindow()
        {
        }
    }

    public class PageViewDouble : ILevelUpView, IResourcesView, IMoreFreeToolsView
    {
        /// <summary>
        /// Counts ReloadPage calls so tests can check that a page was refreshed.
        /// </summary>
        public int Reloads;

        public bool MakeVisible { get; set; }

        public void ReloadPage()
        {
            Reloads++;
        }
    }
}
