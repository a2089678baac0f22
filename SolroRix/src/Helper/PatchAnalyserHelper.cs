using SolroRix.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;

namespace SolroRix.Helper
{
    /// <summary>
    /// Reads the build list stored beside the exe, matches versions against it and refreshes it
    /// from the build list URL.
    /// </summary>
    public static class PatchAnalyserHelper
    {
        /// <summary>
        /// Gets the builds of the same product that are newer than the version, newest first.
        /// </summary>
        /// <param name="version">The SQL Server version, e.g. 11.0.3000.0.</param>
        /// <returns>The newer builds; empty when there are none.</returns>
        public static IEnumerable<PatchFileVersion> GetAvailableUpdates(string version)
        {
            var buildList = GetBuildList();
            if (buildList == null)
            {
                return new List<PatchFileVersion>();
            }

            // The Build setter works out the product from the major and minor version.
            var product = new PatchFileVersion { Build = version }.Product;
            var updates = buildList.PatchFileVersions
                .Where(x => x.Product == product && CompareVersions(x.Build, version) > 0)
                .ToList();
            updates.Sort((x, y) => CompareVersions(y.Build, x.Build));
            return updates;
        }

        /// <summary>
        /// Gets the build list stored beside the exe, and keeps its date in
        /// MelretroConstants.SqlServerVersionDate.
        /// </summary>
        /// <returns>The build list, or null when it cannot be read.</returns>
        public static PatchFile GetBuildList()
        {
            var buildList = Utility.LoadData<PatchFile>(AppDomain.CurrentDomain.BaseDirectory, MelretroConstants.SQLServerVersionFile);
            DateTime date;
            if (buildList != null && TryGetDate(buildList, out date))
            {
                MelretroConstants.SqlServerVersionDate = date;
            }
            return buildList;
        }

        /// <summary>
        /// Downloads the build list and replaces the stored one when the download is newer.
        /// </summary>
        /// <returns>The status text, starting with "Error-" on failure.</returns>
        public static string CheckNewVersion()
        {
            var tempFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, MelretroConstants.TempSQLServerVersionFile);
            try
            {
                var url = Utility.ReadFromConfig("BuildListURL");
                if (string.IsNullOrEmpty(url))
                {
                    url = MelretroConstants.BuildListURL;
                }

                using (var client = new WebClient())
                {
                    client.DownloadFile(url, tempFile);
                }

                var downloaded = Utility.LoadData<PatchFile>(tempFile);
                DateTime downloadedDate, currentDate;
                if (downloaded == null || !TryGetDate(downloaded, out downloadedDate))
                {
                    return "Error-The downloaded build list is not valid.";
                }

                var current = GetBuildList();
                if (current != null && TryGetDate(current, out currentDate) && downloadedDate <= currentDate)
                {
                    return string.Format("The build list is already the latest (version {0}).", current.Version);
                }

                File.Copy(tempFile, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, MelretroConstants.SQLServerVersionFile), true);
                MelretroConstants.SqlServerVersionDate = downloadedDate;
                return string.Format("The build list has been updated to version {0}.", downloaded.Version);
            }
            catch (Exception ex)
            {
                return "Error-Could not check for a new build list: " + ex.Message;
            }
            finally
            {
                if (File.Exists(tempFile))
                {
                    File.Delete(tempFile);
                }
            }
        }

        /// <summary>
        /// Reads the build list's Version attribute as a date.
        /// </summary>
        private static bool TryGetDate(PatchFile buildList, out DateTime date)
        {
            return DateTime.TryParse(buildList.Version, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
        }

        /// <summary>
        /// Compares two versions by major, minor, build and revision.
        /// </summary>
        private static int CompareVersions(string first, string second)
        {
            int[] x = new int[4], y = new int[4];
            PatchFileVersion.SplitVersion(first, out x[0], out x[1], out x[2], out x[3]);
            PatchFileVersion.SplitVersion(second, out y[0], out y[1], out y[2], out y[3]);
            for (int i = 0; i < 4; i++)
            {
                if (x[i] != y[i])
                {
                    return x[i].CompareTo(y[i]);
                }
            }
            return 0;
        }
    }
}
