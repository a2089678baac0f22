using SolroRix.Helper;
using SolroRix.Interfaces.Models;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Models;
using SqlServerStandIn;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Scans through the discovery wizard as the dashboard runs it, against the SQL Server
    /// stand-in on 127.0.0.1.
    /// </summary>
    public class ScanTests : IDisposable
    {
        private readonly TestApp _app = new TestApp();
        /// <summary>
        /// The version given here is what the range scan expects back as CurrentVersion, and the
        /// password differs from the wrong one used by the credentialed test.
        /// </summary>
        private readonly Server _sqlServer = new Server("SQLSTANDIN", "MSSQLSERVER", "11.0.3000.0", "sa", "Secret1", 1433, 1434);
        private readonly IDashboardViewModel _dashboard;

        public ScanTests()
        {
            // Started before any view model is resolved, so the server is listening before a scan
            // can begin.
            _sqlServer.Start();
            _dashboard = _app.Resolve<IDashboardViewModel>();
        }

        public void Dispose()
        {
            _sqlServer.Dispose();
        }

        /// <summary>
        /// Goes from the scan type through the IP range page to Finish with the UDP and TCP probes.
        /// </summary>
        private void StartScan(string start, string end)
        {
            var wizard = _app.Resolve<IDiscoverServersViewModel>();
            var range = _app.Resolve<ISpecifyIPRangeViewModel>();
            // Both callbacks are set before the launch command, because WindowDouble.ShowWindow
            // runs OnShow inside the call that shows the dialog.
            _app.AddRangeView.OnShow = () =>
            {
                range.StartAddress = start;
                range.EndAddress = end;
                range.OKCommand.Execute(null);
            };
            _app.WizardView.OnShow = () =>
            {
                // Two Next steps reach the IP range page, and adding a range opens the range
                // dialog, whose callback above fills in the addresses and confirms.
                wizard.NextWizardCommand.Execute(null);
                wizard.NextWizardCommand.Execute(null);
                wizard.IPRangeViewModel.AddIPRangeCommand.Execute(null);
                wizard.NextWizardCommand.Execute(null);
                // Clearing these three probes leaves only the UDP and TCP probes for the scan.
                wizard.ProbeSelectionViewModel.IsWMIProbeSelected = false;
                wizard.ProbeSelectionViewModel.IsWindowsRegistryProbeSelected = false;
                wizard.ProbeSelectionViewModel.IsServiceControlManagerProbeSelected = false;
                wizard.FinishWizardCommand.Execute(null);
            };
            _dashboard.LaunchDiscoverServersWizardCommand.Execute(null);
            // Checked right after the launch command returns and before any waiting, so the scan
            // must already be reported as in progress.
            Assert.True(_dashboard.ShowScanProgress);
        }

        [Fact]
        public void RangeScanShowsTheInstanceOnceWithItsVersionAndUpdates()
        {
            StartScan("127.0.0.1", "127.0.0.3");
            TestApp.WaitUntil(() => _app.DashboardView.Completed == 1, 60);

            // Single checks that answers from the UDP and TCP probes merge into one row rather
            // than two.
            var row = Assert.Single(_dashboard.DiscoveryResults);
            Assert.Equal("11.0.3000.0", row.CurrentVersion);
            Assert.Equal("11.0.5058.0", row.LatestVersion);
            // ProbeType is space-separated, and sorting the parts makes the check independent of
            // which probe answered first.
            Assert.Equal(new[] { "TCP", "UDP" }, row.ProbeType.Split(' ').OrderBy(x => x));
            Assert.False(_dashboard.ShowScanProgress || _dashboard.NoSQLServerResult);
            // Selecting the row fills its updates, and because the latest version 11.0.5058.0 is
            // above the current 11.0.3000.0, updates are available.
            _dashboard.DiscoveryResultSelected = row;
            Assert.False(_dashboard.NoUpdatesAvailable);
        }

        [Fact]
        public void ScanWhereNothingAnswersShowsTheEmptyState()
        {
            // The end address is empty, and nothing answers at 127.0.0.5.
            StartScan("127.0.0.5", "");
            TestApp.WaitUntil(() => _app.DashboardView.Completed == 1, 60);

            Assert.Empty(_dashboard.DiscoveryResults);
            Assert.True(_dashboard.NoSQLServerResult);
        }

        [Fact]
        public void CancelStopsTheScan()
        {
            // 254 addresses with two probes would give up to 508 tasks if the scan ran to the end.
            StartScan("127.0.0.1", "127.0.0.254");
            _dashboard.CancelScanCommand.Execute(null);
            TestApp.WaitUntil(() => _app.DashboardView.Completed == 1, 30);

            Assert.False(_dashboard.ShowScanProgress);
            // Fewer than 2 × 254 tasks shows that the cancel stopped task creation before every
            // address had been probed.
            Assert.True(_app.Resolve<IDiscoverServersModel>().Tasks.Count < 2 * 254);
        }

        [Fact]
        public void CredentialedTcpScanWithAWrongPasswordLeavesTheVersionUnknown()
        {
            var result = new DiscoveryResult();
            var discovery = _app.Resolve<IDiscoverServersModel>();
            // Only the TCP probe runs, against one address given as a long, with the right login
            // name but a wrong password.
            discovery.ExecuteScan(new List<DetectionMethod> { DetectionMethod.TCP }, Utility.IPToLong("127.0.0.1"), new CancellationTokenSource(), "sa", "wrong".ConvertToSecureString(), string.Empty, result);
            // ExecuteScan returns while its probe tasks are still running, so the assertions wait
            // for all of them.
            Task.WaitAll(discovery.Tasks.ToArray());

            Assert.Null(result.CurrentVersion);
            Assert.Empty(_dashboard.DiscoveryResults);
        }
    }
}
