/*
 * Saves and loads the settings through Utility.SaveData and LoadData under the user's application
 * data folder. Save copies the connection, the auto-connect flag and the server list out of
 * HostInformation into their own properties, and Load copies them back, so both methods must list
 * the same values.
 */
using SolroRix.Common;
using SolroRix.Helper;
using System;
using System.Collections.Generic;
using System.IO;

namespace SolroRix.Models
{
    /// <summary>
    /// The settings kept between runs in MelretroConstants.SettingFile: HostInformation and the
    /// connection that the Connect to Server dialog remembers.
    /// </summary>
    public class AppSetting
    {
        public HostInformation HostInformation { get; set; }
        public ConnectionInfo ConnectionParameters { get; set; }
        public bool IsAutoConnected { get; set; }
        public List<string> ConnectedServers { get; set; }

        public static string SettingFolder
        {
            // The constant's backslashes become the platform's separator before the path is joined
            // to the roaming application data folder.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), MelretroConstants.SettingFolder.Replace('\\', Path.DirectorySeparatorChar)); }
        }

        public static void Save(HostInformation hostInformation)
        {
            // Creates the folder on the first save; an existing folder is left as it is.
            Directory.CreateDirectory(SettingFolder);
            Utility.SaveData(SettingFolder, MelretroConstants.SettingFile, new AppSetting
            {
                HostInformation = hostInformation,
                ConnectionParameters = hostInformation.ConnectionParameters,
                IsAutoConnected = hostInformation.IsAutoConnected,
                ConnectedServers = hostInformation.ConnectedServers
            });
        }

        /// <summary>
        /// Returns null when no settings were saved yet, on the first run.
        /// </summary>
        public static HostInformation Load()
        {
            // Checking for the file first makes a first run return null without calling LoadData.
            if (!File.Exists(Path.Combine(SettingFolder, MelretroConstants.SettingFile)))
                return null;

            var setting = Utility.LoadData<AppSetting>(SettingFolder, MelretroConstants.SettingFile);
            // A null from LoadData also returns null, so both cases look alike to the caller.
            if (setting == null)
                return null;

            setting.HostInformation.ConnectionParameters = setting.ConnectionParameters;
            setting.HostInformation.IsAutoConnected = setting.IsAutoConnected;
            setting.HostInformation.ConnectedServers = setting.ConnectedServers;
            return setting.HostInformation;
        }
    }
}
