using SolroRix.Models;
using System;
using System.Security;
using System.Threading;

namespace SolroRix.Helper
{
    /// <summary>
    /// Finds the machines that the Windows browse list of the current domain marks as SQL Servers
    /// (SV_TYPE_SQLSERVER), as the current Windows identity.
    /// </summary>
    public class BrowserCheck
    {
        private readonly string _instanceName;

        /// <param name="userName">Not used: the browse list is read as the current Windows identity.</param>
        /// <param name="password">Not used.</param>
        /// <param name="instanceName">The instance that ScanForVersion reads.</param>
        public BrowserCheck(string userName, SecureString password, string instanceName)
        {
            _instanceName = instanceName;
        }

        /// <summary>
        /// Fills the result for the given instance. The browse list names machines only, so the
        /// version, port and cluster flag are read from the machine's registry.
        /// </summary>
        public void ScanForVersion(DiscoveryResult result)
        {
            new RegistryCheck(ProbeResults.GetHost(result), null, null, _instanceName).Scan(result);
        }

        /// <summary>
        /// Pushes every SQL Server machine of the browse list to the dashboard. The list does not
        /// name instances, so each machine is reported by its name.
        /// </summary>
        public void Scan(CancellationTokenSource tokenSource)
        {
            foreach (var host in NetworkBrowser.GetServers(NetworkBrowser.SV_TYPE_SQLSERVER))
            {
                if (tokenSource.IsCancellationRequested)
                {
                    break;
                }

                try
                {
                    ProbeResults.Push(ProbeResults.Create(DetectionMethod.BRO.ToString(), host.ToUpper(), Utility.GetIP4AddressString(host), string.Empty));
                }
                catch (Exception ex)
                {
                    Utility.WriteDebug(host, string.Format("BRO Probe: Exception: - Message: {0}", ex.Message));
                }
            }
        }
    }
}
