/*
 * Tests the build list in two ways: the version lookup in PatchAnalyserHelper.GetAvailableUpdates,
 * and the check-for-update command of the managed build list view model. Each test instance reads
 * the stored list file in the constructor and writes that text back in Dispose, so a test that
 * replaces the list leaves the shipped content for the next test. The update-check tests run the
 * command, wait for the first message box the app records, and assert on its text and icon.
 */
using SolroRix.Common;
using SolroRix.Helper;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Models;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    public class BuildListTests : IDisposable
    {
        private readonly TestApp _app = new TestApp();
        /// <summary>
        /// Both the constructor and Dispose use this path, which is the list file in the test base
        /// directory.
        /// </summary>
        private readonly string _storedList = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, MelretroConstants.SQLServerVersionFile);
        private readonly string _shipped;

        public BuildListTests()
        {
            _shipped = File.ReadAllText(_storedList);
        }

        public void Dispose()
        {
            File.WriteAllText(_storedList, _shipped);
        }

        [Fact]
        public void UpdatesAreTheNewerBuildsOfTheSameProductNewestFirst()
        {
            // A build written as "11.00.3000" must still match the SQL Server 2012 entries. The
            // newest of those, 11.0.5058.0, comes first.
            var updates = PatchAnalyserHelper.GetAvailableUpdates("11.00.3000").ToList();

            Assert.Equal("11.0.5058.0", updates.First().Build);
            Assert.All(updates, x => Assert.Equal("SQL Server 2012", x.Product));
            // Newest first means the list must equal itself sorted by descending
            // ProductSortingIndex. The same check is repeated for the short form "11.0.0". A build
            // above every known one yields no updates.
            Assert.Equal(updates.OrderByDescending(x => x.ProductSortingIndex), updates);
            var fromRelease = PatchAnalyserHelper.GetAvailableUpdates("11.0.0").ToList();
            Assert.Equal(fromRelease.OrderByDescending(x => x.ProductSortingIndex), fromRelease);
            Assert.Empty(PatchAnalyserHelper.GetAvailableUpdates("12.0.9999.0"));
        }

        /// <summary>
        /// The command may finish after Execute returns, so this polls until a message box has been
        /// recorded. The progress flag must be off by then. It returns the first message as (text,
        /// icon).
        /// </summary>
        private Tuple<string, MelretroMessageBoxIcon> CheckForUpdates()
        {
            var buildList = _app.Resolve<IManagedBuildListViewModel>();
            buildList.InitViewModel();
            buildList.CheckForUpdateCommand.Execute(null);
            TestApp.WaitUntil(() => _app.MessageBox.Shown.Count > 0);
            Assert.False(buildList.ShowProgress);
            return _app.MessageBox.Shown[0];
        }

        [Fact]
        public void NewerListReplacesTheStoredOne()
        {
            using (var server = new PageServer())
            {
                // Serves the shipped list with only its Version attribute changed to a later
                // value. The check then sees a newer list, reports it with the Info icon, and the
                // view model's ManagedBuildList takes the new version.
                server.Pages[MelretroConstants.SQLServerVersionFile] = _shipped.Replace("Version=\"2014-07-01\"", "Version=\"2026-12-01\"");
                var status = CheckForUpdates();

                Assert.Equal(MelretroMessageBoxIcon.Info, status.Item2);
                Assert.Contains("2026-12-01", status.Item1);
                Assert.Equal("2026-12-01", _app.Resolve<IManagedBuildListViewModel>().ManagedBuildList.Version);
            }
        }

        [Fact]
        public void UnreachableListIsReportedAsAnError()
        {
            // No PageServer runs here, so the list URL answers nothing. The result must be an
            // Error message without an "Error-" prefix, and the stored file must keep its shipped
            // text.
            var status = CheckForUpdates();

            Assert.Equal(MelretroMessageBoxIcon.Error, status.Item2);
            Assert.DoesNotContain("Error-", status.Item1);
            Assert.Equal(_shipped, File.ReadAllText(_storedList));
        }
    }
}
