/*
 * Tests the sort keys of DiscoveryResult and the IsPositive flag of the message box view model,
 * which must reset for each new message.
 */
using SolroRix.Interfaces.ViewModels;
using SolroRix.Models;
using System.Linq;
using Xunit;

namespace Tests
{
    public class DashboardRulesTests
    {
        [Fact]
        public void CurrentVersionSortsByProductThenBuild()
        {
            // The order must be numeric, part by part, with three-part and four-part builds mixed.
            // "9.0.5000" comes before "10.0.6000", where a text sort would put "10" before "9".
            // "10.50" comes before "11.0".
            var versions = new[] { "11.0.2100", "10.50.1600.1", "9.0.5000", "10.0.6000", "11.0.3000.0" };
            var sorted = versions.Select(x => new DiscoveryResult { CurrentVersion = x }).OrderBy(x => x.CurrentVersionSortingIndex).Select(x => x.CurrentVersion);

            Assert.Equal(new[] { "9.0.5000", "10.0.6000", "10.50.1600.1", "11.0.2100", "11.0.3000.0" }, sorted);
        }

        [Fact]
        public void IPSortsOctetByOctet()
        {
            var addresses = new[] { "10.1.0.0", "10.0.2.1", "10.0.1.9" };
            // Expects ascending order by octet, where the first octet that differs decides.
            var sorted = addresses.Select(x => new DiscoveryResult { ServerIP = x }).OrderBy(x => x.ServerIPSorting).Select(x => x.ServerIP);

            Assert.Equal(new[] { "10.0.1.9", "10.0.2.1", "10.1.0.0" }, sorted);
        }

        [Fact]
        public void MessageBoxTellsWhetherThePositiveButtonClosedIt()
        {
            var app = new TestApp();
            var messageBox = app.Resolve<IMelretroMessageBoxViewModel>();
            messageBox.Message = "Delete the range?";
            messageBox.PositiveCommand.Execute(null);
            Assert.True(messageBox.IsPositive);

            // Setting Message again starts a new question, so IsPositive goes back to false, and
            // Close leaves it false.
            messageBox.Message = "Delete the range?";
            Assert.False(messageBox.IsPositive);
            messageBox.CloseCommand.Execute(null);
            Assert.False(messageBox.IsPositive);
        }
    }
}
