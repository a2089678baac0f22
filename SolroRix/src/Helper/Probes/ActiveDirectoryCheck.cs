using SolroRix.Models;
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Security;
using System.Threading;

namespace SolroRix.Helper
{
    /// <summary>
    /// Finds SQL Server instances from the service principal names (MSSQLSvc/host[:port|:instance])
    /// registered in the current domain's Active Directory, as the current Windows identity.
    /// </summary>
    public class ActiveDirectoryCheck
    {
        private const string DefaultPort = "1433";

        private readonly string _instanceName;

        /// <param name="userName">Not used: the directory is searched as the current Windows identity.</param>
        /// <param name="password">Not used.</param>
        /// <param name="instanceName">The instance that ScanForVersion reads.</param>
        public ActiveDirectoryCheck(string userName, SecureString password, string instanceName)
        {
            _instanceName = instanceName;
        }

        /// <summary>
        /// Fills the result for the given instance. The directory does not know versions, so the
        /// version, port and cluster flag are read from the machine's registry.
        /// </summary>
        public void ScanForVersion(DiscoveryResult result)
        {
            new RegistryCheck(ProbeResults.GetHost(result), null, null, _instanceName).Scan(result);
        }

        /// <summary>
        /// Pushes every instance named by a MSSQLSvc service principal name to the dashboard.
        /// </summary>
        public void Scan(CancellationTokenSource tokenSource)
        {
            // Machine and instance (empty for the default instance) to port (empty when unknown).
            var instances = new Dictionary<Tuple<string, string>, string>();
            using (var searcher = new DirectorySearcher("(servicePrincipalName=MSSQLSvc/*)", new[] { "servicePrincipalName" }))
            {
                searcher.PageSize = 500;
                using (var entries = searcher.FindAll())
                {
                    foreach (SearchResult entry in entries)
                    {
                        foreach (string spn in entry.Properties["servicePrincipalName"])
                        {
                            if (spn.StartsWith("MSSQLSvc/", StringComparison.OrdinalIgnoreCase))
                            {
                                AddInstance(instances, spn.Substring("MSSQLSvc/".Length));
                            }
                        }
                    }
                }
            }

            foreach (var instance in instances)
            {
                if (tokenSource.IsCancellationRequested)
                {
                    break;
                }

                try
                {
                    var host = instance.Key.Item1;
                    var result = ProbeResults.Create(DetectionMethod.AD.ToString(), host, Utility.GetIP4AddressString(host), instance.Key.Item2);
                    result.Port = instance.Value;
                    ProbeResults.Push(result);
                }
                catch (Exception ex)
                {
                    Utility.WriteDebug(instance.Key.Item1, string.Format("AD Probe: Exception: - Message: {0}", ex.Message));
                }
            }
        }

        /// <summary>
        /// Adds the instance of a service principal name: "host" and "host:1433" name the default
        /// instance, "host:NAME" a named instance. Other ports are skipped, as they belong to
        /// named instances whose names the name does not carry.
        /// </summary>
        /// <param name="target">The part after MSSQLSvc/.</param>
        private static void AddInstance(Dictionary<Tuple<string, string>, string> instances, string target)
        {
            var parts = target.Split(':');
            var host = parts[0].Split('.')[0].ToUpper();
            var suffix = parts.Length > 1 ? parts[1] : string.Empty;
            int port;
            var isPort = int.TryParse(suffix, out port);
            if (isPort && suffix != DefaultPort)
            {
                return;
            }

            var key = Tuple.Create(host, isPort ? string.Empty : suffix.ToUpper());
            string knownPort;
            if (!instances.TryGetValue(key, out knownPort) || string.IsNullOrEmpty(knownPort))
            {
                instances[key] = isPort ? suffix : string.Empty;
            }
        }
    }
}
