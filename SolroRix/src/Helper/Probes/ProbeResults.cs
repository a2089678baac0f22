using SolroRix.Common;
using SolroRix.Interfaces.Models;
using SolroRix.Models;
using System;
using System.Net;

namespace SolroRix.Helper
{
    /// <summary>
    /// Builds the discovery results of the Windows probes (WMI, SCM, REG, BRO, AD) and hands them
    /// to the dashboard model.
    /// </summary>
    internal static class ProbeResults
    {
        private const string DefaultInstance = "MSSQLSERVER";

        /// <summary>
        /// Creates the result for one instance, its version not yet known.
        /// </summary>
        /// <param name="probeType">The DetectionMethod name of the probe.</param>
        /// <param name="computer">The machine name.</param>
        /// <param name="ip">The machine's IPv4 address.</param>
        /// <param name="instanceName">The instance name; MSSQLSERVER or empty for the default instance.</param>
        public static DiscoveryResult Create(string probeType, string computer, string ip, string instanceName)
        {
            return new DiscoveryResult
            {
                ServerName = IsDefaultInstance(instanceName) ? computer : string.Format("{0}\\{1}", computer, instanceName),
                Computer = computer,
                ServerIP = ip,
                ProbeType = probeType,
                CurrentVersion = MelretroConstants.ConnectToGetVersion,
                LatestVersion = MelretroConstants.NA
            };
        }

        /// <summary>
        /// Sets the version, and the latest version and updates from the build list, when the
        /// version is known.
        /// </summary>
        public static void SetVersion(DiscoveryResult result, string version)
        {
            if (!string.IsNullOrEmpty(version))
            {
                result.CurrentVersion = version;
                Utility.FetchUpdates(version, result);
            }
        }

        /// <summary>
        /// Hands the result to the dashboard model.
        /// </summary>
        public static void Push(DiscoveryResult result)
        {
            MelretroAppContainer.ResolveInstance<IDashboardModel>().PushResults(result);
        }

        public static bool IsDefaultInstance(string instanceName)
        {
            return string.IsNullOrEmpty(instanceName) || instanceName.Equals(DefaultInstance, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gets the instance name of a SQL Server service (MSSQLSERVER or MSSQL$INSTANCE).
        /// </summary>
        /// <returns>The instance name, or null for any other service.</returns>
        public static string GetInstanceName(string serviceName)
        {
            if (serviceName.Equals(DefaultInstance, StringComparison.OrdinalIgnoreCase))
            {
                return DefaultInstance;
            }
            return serviceName.StartsWith("MSSQL$", StringComparison.OrdinalIgnoreCase) ? serviceName.Substring(6) : null;
        }

        /// <summary>
        /// Gets the name of the SQL Server service of an instance.
        /// </summary>
        public static string GetServiceName(string instanceName)
        {
            return IsDefaultInstance(instanceName) ? DefaultInstance : "MSSQL$" + instanceName;
        }

        /// <summary>
        /// Gets the machine name of an address from DNS, or the address itself when it has none.
        /// </summary>
        public static string GetComputerName(string ip)
        {
            try
            {
                var host = Utility.GetHostFromIP(ip);
                IPAddress address;
                if (!string.IsNullOrEmpty(host) && !IPAddress.TryParse(host, out address))
                {
                    return host.Split('.')[0].ToUpper();
                }
            }
            catch (Exception ex)
            {
                Utility.WriteDebug(ip, string.Format("No host name: {0}", ex.Message));
            }
            return ip;
        }

        /// <summary>
        /// Gets the machine of a result: its address, else the machine part of its server name.
        /// </summary>
        public static string GetHost(DiscoveryResult result)
        {
            return string.IsNullOrEmpty(result.ServerIP) ? result.ServerName.Split('\\')[0] : result.ServerIP;
        }
    }
}
