/*
 * Tests the page-date notifications: Bootstrapper.StartTabs runs against pages served locally, and
 * each OnUpdateReceived call is recorded as (show, first run, tab). Dispose copies
 * Tests.config.original over the configuration file, so each test starts from the stored page
 * dates described above. Badges on the main window view model and reload counts on the tab views
 * are checked after the start.
 */
using SolroRix;
using SolroRix.Interfaces.Models;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Models;
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The test program's App.config stores 2026-11-01 for the LevelUp and Resources pages and no
    /// date for More Free Tools.
    /// </summary>
    public class NotificationTests : IDisposable
    {
        private readonly TestApp _app = new TestApp();
        private readonly List<Tuple<bool, bool, MainTabs>> _updates = new List<Tuple<bool, bool, MainTabs>>();

        public void Dispose()
        {
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tests.config.original"), AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, true);
        }

        private static string Page(string date)
        {
            // Builds a minimal page that carries its date in a meta element named date.
            return string.Format("<html><head><meta name=\"date\" content=\"{0}\" scheme=\"YYYY-MM-DD\"></head><body></body></html>", date);
        }

        private IMainWindowViewModel StartTabs()
        {
            _app.Resolve<INotificationRoutine>().OnUpdateReceived += (show, isFirstRun, tab) => _updates.Add(Tuple.Create(show, isFirstRun, tab));
            Bootstrapper.StartTabs();
            return _app.Resolve<IMainWindowViewModel>();
        }

        [Fact]
        public void NewPageDateShowsItsBadgeAndReloadsItsTabAndAPageWithoutStoredDateIsAFirstRun()
        {
            using (var server = new PageServer())
            {
                // LevelUp is newer than its stored date, so it shows and its tab reloads once.
                // Resources equals its stored date and does not show. MoreFreeTools has no stored
                // date, so it counts as a first run that shows without a reload.
                server.Pages["LevelUpPage"] = Page("2026-12-01");
                server.Pages["ResourcesPage"] = Page("2026-11-01");
                server.Pages["MoreFreeToolsPage"] = Page("2026-11-01");
                var badges = StartTabs();

                Assert.Equal(new[]
                {
                    Tuple.Create(true, false, MainTabs.LevelUp),
                    Tuple.Create(false, false, MainTabs.Resources),
                    Tuple.Create(true, true, MainTabs.MoreFreeTools)
                }, _updates);
                // All three badges are on, Resources included even though its update did not show,
                // so the badges do not follow the update flags alone.
                Assert.True(badges.LevelUpNotification && badges.ResourcesNotification && badges.MoreFreeToolsNotification);
                Assert.Equal(1, _app.LevelUpView.Reloads);
                Assert.Equal(0, _app.ResourcesView.Reloads + _app.MoreFreeToolsView.Reloads);
            }
        }

        [Fact]
        public void UnreachablePagesLeaveTheBadgesAsTheClickedFlagsSay()
        {
            // With no PageServer, every update has show and first run false. Badges then follow
            // the clicked flags: clicked LevelUp has none, and the unclicked tabs keep theirs.
            _app.Resolve<HostInformation>().IsLevelUpClicked = true;
            var badges = StartTabs();

            Assert.All(_updates, x => Assert.False(x.Item1 || x.Item2));
            Assert.False(badges.LevelUpNotification);
            Assert.True(badges.ResourcesNotification && badges.MoreFreeToolsNotification);
        }
    }
}
