/*
 * Tests the Connect to Server dialog's view model against a local Server that each test starts
 * fresh. The settings file is deleted before and after each test, so no remembered connection
 * carries over. Connect fills the dialog with the loopback host, the sa login, a given password
 * and the remember flag, then executes the connect command. WaitForConnection waits for the
 * outcome. Two tests then shut the app down with Bootstrapper.Exit and either start a new TestApp
 * or load the settings file, to see what was kept.
 */
using SolroRix;
using SolroRix.Common;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Helper;
using SolroRix.Models;
using SqlServerStandIn;
using System;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Connect to Server dialog's view model against the SQL Server stand-in on 127.0.0.1,
    /// and the settings it keeps between starts.
    /// </summary>
    public class ConnectTests : IDisposable
    {
        private static readonly string SettingFile = Path.Combine(AppSetting.SettingFolder, MelretroConstants.SettingFile);
        /// <summary>
        /// The server reports build 11.0.3000.0. The dashboard test expects this build to get
        /// 11.0.5058.0 as its latest version from the build list.
        /// </summary>
        private readonly Server _sqlServer = new Server("SQLSTANDIN", "MSSQLSERVER", "11.0.3000.0", "sa", "Secret1", 1433, 1434);
        /// <summary>
        /// Not readonly because the remembered-connection test replaces it with a new TestApp to
        /// act as the next start.
        /// </summary>
        private TestApp _app;

        public ConnectTests()
        {
            // Deleted before the TestApp is built, so the app starts with no saved settings and
            // counts as a first run.
            File.Delete(SettingFile);
            _app = new TestApp();
            _sqlServer.Start();
        }

        public void Dispose()
        {
            _sqlServer.Dispose();
            File.Delete(SettingFile);
        }

        private IConnectToServerViewModel Connect(string password, bool remember)
        {
            var dialog = _app.Resolve<IConnectToServerViewModel>();
            dialog.EnteredHostName = "127.0.0.1";
            dialog.UserName = "sa";
            dialog.Password = password;
            dialog.IsRemember = remember;
            dialog.IsAutoConnect = true;
            dialog.ConnectCommand.Execute(null);
            WaitForConnection();
            return dialog;
        }

        private HostInformation WaitForConnection()
        {
            var host = _app.Resolve<HostInformation>();
            // Waits for either outcome, so a refused login returns as well instead of waiting for
            // a connection that never comes. The second wait then requires the host's parameters
            // to name the entered host.
            TestApp.WaitUntil(() => host.Status == ConnectionStatus.Connected || _app.MessageBox.Shown.Count > 0);
            TestApp.WaitUntil(() => host.ConnectionParameters.ServerName == "127.0.0.1");
            return host;
        }

        [Fact]
        public void ConnectGivesTheServerItsRowWithVersionAndLatestVersion()
        {
            Connect("Secret1", false);

            // The current version is checked by prefix and by the build part, not by equality, so
            // its exact text format stays open.
            var row = Assert.Single(_app.Resolve<IDashboardViewModel>().DiscoveryResults);
            Assert.StartsWith("11.0", row.CurrentVersion);
            Assert.Contains("3000", row.CurrentVersion);
            Assert.Equal("11.0.5058.0", row.LatestVersion);
            Assert.Equal(new[] { "127.0.0.1" }, _app.Resolve<HostInformation>().ConnectedServers);
            Assert.False(_app.Resolve<IDashboardViewModel>().ShowConnectionProgress);
        }

        [Fact]
        public void DottedHostNamesCanConnectAndAddressesMustBeInRange()
        {
            var dialog = _app.Resolve<IConnectToServerViewModel>();
            // A dotted name that is not an address is accepted. An address-shaped entry with an
            // octet above 255 makes CanExecute false.
            dialog.EnteredHostName = "db.corp.local";
            Assert.True(dialog.ConnectCommand.CanExecute(null));
            dialog.EnteredHostName = "127.0.0.300";
            Assert.False(dialog.ConnectCommand.CanExecute(null));
        }

        [Fact]
        public void CancelBringsBackTheSavedSqlUser()
        {
            var dialog = Connect("Secret1", false);
            // Cancel must restore the user name from the last connection and drop the edit made
            // after it.
            dialog.UserName = "other";
            dialog.CancelCommand.Execute(null);

            Assert.Equal("sa", dialog.UserName);
        }

        [Fact]
        public void WrongPasswordShowsTheLoginFailureAndTheDialogAgain()
        {
            Connect("wrong", false);

            var message = Assert.Single(_app.MessageBox.Shown);
            Assert.Contains("Login failed for user 'sa'", message.Item1);
            Assert.Equal(MelretroMessageBoxIcon.Error, message.Item2);
            // After a failed login the dialog is shown again, exactly once, and no dashboard row
            // is added.
            Assert.Equal(1, _app.ConnectView.Shown);
            Assert.Empty(_app.Resolve<IDashboardViewModel>().DiscoveryResults);
        }

        [Fact]
        public void RememberedConnectionIsSavedEncryptedAndConnectsAtTheNextStart()
        {
            Connect("Secret1", true);
            Bootstrapper.Exit(_app.Container);
            // Exit writes the settings file. Its text must not contain the password in plain form.
            Assert.DoesNotContain("Secret1", File.ReadAllText(SettingFile));

            // A new TestApp over the same settings file acts as the next start: it is not a first
            // run, and NotifyToLaunch connects with the remembered values.
            _app = new TestApp();
            Assert.False(_app.IsFirstRun);
            _app.Container.NotifyToLaunch(false);
            WaitForConnection();

            var dialog = _app.Resolve<IConnectToServerViewModel>();
            Assert.Equal("Secret1", dialog.Password);
            Assert.Equal("sa", dialog.UserName);
            Assert.Single(_app.Resolve<IDashboardViewModel>().DiscoveryResults);
            // The host list fills in later, so the test waits for two entries: the browse entry
            // first, then the remembered host.
            TestApp.WaitUntil(() => dialog.HostNames.Count == 2);
            Assert.Equal(new[] { "<Browse for more...>", "127.0.0.1" }, dialog.HostNames);
        }

        [Fact]
        public void WithoutRememberNoPasswordIsSaved()
        {
            Connect("Secret1", false);
            Bootstrapper.Exit(_app.Container);

            // Utility.LoadData reads the file back as AppSetting. Without remember,
            // EncryptedString stays null while the user name is still saved.
            var saved = Utility.LoadData<AppSetting>(SettingFile);
            Assert.Null(saved.ConnectionParameters.EncryptedString);
            Assert.Equal("sa", saved.ConnectionParameters.UserName);
        }
    }
}
