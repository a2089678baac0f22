/*
 * Registers an add-in assembly for COM during installation by running the .NET Framework 4 regasm
 * tool with /codebase. The custom action asks GetRegasmPathFromRegistry for the framework folder
 * and reads the add-in's location from a per-user registry value. It launches regasm only when
 * both are found and otherwise skips registration.
 */
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;

namespace LanvaDex
{
    public class CustomActions
    {
        /// <summary>
        /// Always reports Success to the installer, so a missing tool, an empty value or a thrown
        /// exception never fails the install; failures show only in the session log.
        /// </summary>
        [CustomAction]
        public static ActionResult RegisterCOMInterop(Session session)
        {
            session.Log("Begin Register for COM Interop");
            try
            {
                string regasmPath = GetRegasmPathFromRegistry();
                // If the lookup returned empty, this yields the bare name regasm.exe, which
                // File.Exists resolves against the current directory.
                regasmPath = Path.Combine(regasmPath, @"regasm.exe");

                if (File.Exists(regasmPath))
                {
                    object appPath = Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\MELRETRO\MELRETRO SQL INVENTORY CHECK", "APPPATH", string.Empty);
                    // Registry.GetValue gives null when the key is absent, and Convert.ToString
                    // turns that into an empty string, so both cases skip registration.
                    string addInPath = Convert.ToString(appPath);

                    if (!String.IsNullOrEmpty(addInPath))
                    {
                        // The add-in lies in the folder of APPPATH.
                        addInPath = Path.GetDirectoryName(addInPath);
                        ProcessStartInfo startInfo = new ProcessStartInfo()
                        {
                            Arguments = string.Format("\"{0}\" /codebase", Path.Combine(addInPath, "MelretroSSMSSQLInventoryCheckAddin.dll")),
                            FileName = regasmPath,
                            CreateNoWindow = true,
                            UseShellExecute = false,
                            RedirectStandardOutput = true
                        };

                        using (Process process = new Process
                        {
                            StartInfo = startInfo
                        })
                        {
                            process.Start();
                            // Waits at most five seconds; the redirected output is then read and
                            // discarded.
                            process.WaitForExit(5000);
                            process.StandardOutput.ReadToEnd();
                            process.Close();
                        }
                    }
                }
                session.Log("Exit Register for COM Interop successfully.");
            }
            catch (Exception ex)
            {
                session.Log($"Failed to Register for COM Interop due to {ex.Message}");
            }
            return ActionResult.Success;
        }

        private static string GetRegasmPathFromRegistry()
        {
            string installPath = string.Empty;
            string registryValue = string.Empty;

            // Reads the 32-bit view of HKLM; the install path is returned only when Install equals
            // "1", so an absent key or any other value gives an empty string.
            using (RegistryKey sdkKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full"))
            {
                if (sdkKey != null)
                {
                    registryValue = sdkKey.GetValue("Install").ToString();
                    installPath = sdkKey.GetValue("InstallPath").ToString();
                }
            }

            if (registryValue != "1")
            {
                return string.Empty;
            }

            return installPath;
        }
    }
}
