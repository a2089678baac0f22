/*
 * Runs CustomActions.RegisterCOMInterop as Windows Installer would, with a Session whose Log
 * writes to the console. The constructor redirects the console into a StringWriter and Dispose
 * restores it, so each test can read the logged lines. SetFramework writes the .NET Framework 4
 * setup keys into the 32-bit LocalMachine view with a chosen InstallPath, which decides where
 * regasm is looked for. The regasm log is deleted first, so its presence shows that regasm ran in
 * this test.
 */
using LanvaDex;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;
using System;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The custom action as Windows Installer runs it, with Mono's registry and the regasm stand-in
    /// that the tests' build puts beside them.
    /// </summary>
    public class LanvaDexTests : IDisposable
    {
        private readonly string _regasmLog = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "regasm.log");
        private readonly StringWriter _sessionLog = new StringWriter();
        private readonly TextWriter _console = Console.Out;

        public LanvaDexTests()
        {
            File.Delete(_regasmLog);
            // The expected add-in path is the folder of this APPPATH value joined with the
            // add-in's dll name.
            Registry.SetValue(@"HKEY_CURRENT_USER\SOFTWARE\MELRETRO\MELRETRO SQL INVENTORY CHECK", "APPPATH", "/opt/tool/tool");
            Console.SetOut(_sessionLog);
        }

        public void Dispose()
        {
            Console.SetOut(_console);
        }

        private static void SetFramework(string installPath)
        {
            // CreateSubKey opens the key or creates it. The 32-bit view is the one this test
            // writes the Install and InstallPath values to.
            using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).CreateSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full"))
            {
                key.SetValue("Install", "1");
                key.SetValue("InstallPath", installPath);
            }
        }

        [Fact]
        public void RegistersTheAddInOfTheProgramFolderWithRegasm()
        {
            // InstallPath points at the test base directory, where the regasm program writes
            // regasm.log. One run must record the add-in path with /codebase, and the session log
            // must hold exactly the begin and exit lines.
            SetFramework(AppDomain.CurrentDomain.BaseDirectory);

            Assert.Equal(ActionResult.Success, CustomActions.RegisterCOMInterop(new Session()));
            Assert.Equal("/opt/tool/MelretroSSMSSQLInventoryCheckAddin.dll /codebase", File.ReadAllText(_regasmLog).Trim());
            Assert.Equal(new[] { "Begin Register for COM Interop", "Exit Register for COM Interop successfully." }, _sessionLog.ToString().Trim().Split(new[] { Environment.NewLine }, StringSplitOptions.None));
        }

        [Fact]
        public void WithoutRegasmNothingIsRegisteredAndTheActionStillSucceeds()
        {
            // With InstallPath at the temp folder, no regasm.log is written. The action still
            // returns Success and logs its exit line.
            SetFramework(Path.GetTempPath());

            Assert.Equal(ActionResult.Success, CustomActions.RegisterCOMInterop(new Session()));
            Assert.False(File.Exists(_regasmLog));
            Assert.EndsWith("Exit Register for COM Interop successfully.", _sessionLog.ToString().Trim());
        }
    }
}
