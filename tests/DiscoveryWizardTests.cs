/*
 * Walks the discovery wizard through its pages. Next leaves the scan-type page, the SQLServer scan
 * option is chosen, Next opens the server-name page, and names are entered before Next moves on to
 * the probe page. Back must then retrace the same pages one at a time.
 */
using SolroRix.Helper;
using SolroRix.Interfaces.ViewModels;
using Xunit;

namespace Tests
{
    public class DiscoveryWizardTests
    {
        private readonly TestApp _app = new TestApp();

        [Fact]
        public void RefusedNameKeepsThePageAndBackReturnsToThePageBefore()
        {
            var wizard = _app.Resolve<IDiscoverServersViewModel>();
            wizard.InitViewModel();
            wizard.NextWizardCommand.Execute(null);
            wizard.DiscoverScanOption.ScanCommand.Execute("SQLServer");
            wizard.NextWizardCommand.Execute(null);
            // Names are separated by ';'. A single invalid name blocks Next: the page stays and
            // one message names the rejected entry.
            wizard.SQLServersSelectionViewModel.SQLServersFormatted = "DB1; bad name!";
            wizard.NextWizardCommand.Execute(null);

            Assert.Equal((int)DiscoverServerScanWizardEnum.SQLServerScan, wizard.TabSelected);
            Assert.Contains("'bad name!' is not a valid SQL Server name", Assert.Single(_app.MessageBox.Shown).Item1);

            // Setting the formatted text splits it into SQLServers and keeps instance names
            // written with a backslash.
            wizard.SQLServersSelectionViewModel.SQLServersFormatted = @"DB1;DB2\SALES";
            Assert.Equal(new[] { "DB1", @"DB2\SALES" }, wizard.SQLServersSelectionViewModel.SQLServers);
            wizard.NextWizardCommand.Execute(null);
            Assert.Equal((int)DiscoverServerScanWizardEnum.ProbeScan, wizard.TabSelected);
            Assert.True(wizard.FinishWizardCommand.CanExecute(null));

            // Back goes one page at a time, from the probe page to the name page and then to the
            // scan-type page.
            wizard.BackWizardCommand.Execute(null);
            Assert.Equal((int)DiscoverServerScanWizardEnum.SQLServerScan, wizard.TabSelected);
            wizard.BackWizardCommand.Execute(null);
            Assert.Equal((int)DiscoverServerScanWizardEnum.ScanType, wizard.TabSelected);
        }
    }
}
