/*
 * Tests the IP range list. Each add opens the range dialog through AddIPRangeCommand. The view's
 * OnShow hook fills the dialog and presses OK while the view is being shown, as a user would. The
 * tests then check the stored entries, the expanded address list and the messages shown for
 * refused input.
 */
using SolroRix.Interfaces.ViewModels;
using System.Linq;
using Xunit;

namespace Tests
{
    public class IPRangeTests
    {
        private readonly TestApp _app = new TestApp();

        private void AddRange(string start, string end)
        {
            var dialog = _app.Resolve<ISpecifyIPRangeViewModel>();
            // OnShow runs during AddIPRangeCommand, so the dialog already holds these values when
            // the command reads the result.
            _app.AddRangeView.OnShow = () =>
            {
                dialog.StartAddress = start;
                dialog.EndAddress = end;
                dialog.OKCommand.Execute(null);
            };
            _app.Resolve<IIPRangeViewModel>().AddIPRangeCommand.Execute(null);
        }

        [Fact]
        public void ReversedRangeIsSwappedAndExpandedWithoutRepeats()
        {
            var ipRange = _app.Resolve<IIPRangeViewModel>();
            // The start carries a trailing space and is higher than the end. It must be trimmed
            // and swapped, and the entry is stored as "start - end". The second add is a single
            // address with an empty end.
            AddRange("127.0.0.3 ", "127.0.0.1");
            AddRange("127.0.0.2", "");

            Assert.Equal(new[] { "127.0.0.1 - 127.0.0.3", "127.0.0.2" }, ipRange.IPRangeToScan.Select(x => x.Address));
            // A three-address range plus one address inside it expands to three IPs, not four:
            // repeats are dropped and the order is ascending.
            Assert.Equal(new[] { "127.0.0.1", "127.0.0.2", "127.0.0.3" }, ipRange.IPs);
        }

        [Fact]
        public void ExitAfterAnEarlierOKIsNoOK()
        {
            var dialog = _app.Resolve<ISpecifyIPRangeViewModel>();
            AddRange("127.0.0.2", "");
            // The second show exits instead of pressing OK, and IsValidIPAddress must be false
            // even though the earlier OK had set it.
            _app.AddRangeView.OnShow = () => dialog.ExitCommand.Execute(null);
            _app.Resolve<IIPRangeViewModel>().AddIPRangeCommand.Execute(null);

            Assert.False(dialog.IsValidIPAddress);
        }

        [Fact]
        public void BadCrossSubnetAndRepeatedEntriesAreRefusedWithAMessage()
        {
            var ipRange = _app.Resolve<IIPRangeViewModel>();
            // Four adds in order: a range across subnets is refused, an octet of 256 is refused as
            // a bad starting address, a single address is accepted, and its repeat is refused.
            // Each refusal shows one message, and only the accepted entry remains.
            AddRange("127.0.0.1", "127.0.1.5");
            AddRange("127.0.0.256", "");
            AddRange("127.0.0.7", "");
            AddRange("127.0.0.7", "");

            Assert.Equal(new[] { "127.0.0.7" }, ipRange.IPRangeToScan.Select(x => x.Address));
            Assert.Collection(_app.MessageBox.Shown,
                x => Assert.Contains("same subnet", x.Item1),
                x => Assert.Contains("starting IP address", x.Item1),
                x => Assert.Contains("already specified", x.Item1));
        }
    }
}
