/*
 * Shared path fragments, file names, download addresses and display strings used across the
 * application, kept in one static class so every caller reads the same values.
 */
using System;

namespace SolroRix.Common
{
    public static class MelretroConstants
    {
        public const string LogsFolder = "Melretro\\SQL Inventory Check\\Logs";
        /// <summary>
        /// Setting File path
        /// </summary>
        public const string SettingFolder = "Melretro\\SQL Inventory Check\\";
        public const string SettingFile = "AppSetting.xml";
        public const string SQLServerVersionFile = "SQLServerVersions.xml";
        /// <summary>
        /// Unlike the other members this is a mutable static field, so any code can set it and
        /// every reader sees one process-wide value.
        /// </summary>
        public static DateTime SqlServerVersionDate;

        public const string TempSQLServerVersionFile = "Temp_SQLServerVersions.xml";
        public const string BuildListURL = "http://www.vendor.example/sqlvs/SQLServerVersions.xml";
        public const string ManualDownloadURL = "http://www.vendor.example/SQLvs/";
        public const string NA = "N/A";
        public const string ConnectToGetVersion = "Connect to get Version";
    }
}
