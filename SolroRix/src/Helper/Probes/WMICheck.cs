using SolroRix.Models;
using System;
using System.Management;
using System.Security;
using System.Threading;

namespace SolroRix.Helper
{
    /// <summary>
    /// Finds SQL Server instances through WMI: the SQL Server services of the machine, and their
    /// version, cluster flag and port from the SQL Server WMI provider (ComputerManagement).
    /// </summary>
    public class WMICheck
    {
        /// <summary>
        /// The provider namespaces, newest first; a newer provider also reports older instances.
        /// </summary>
        private static readonly string[] ComputerManagementNamespaces =
        {
            "root\\Microsoft\\SqlServer\\ComputerManagement12",
            "root\\Microsoft\\SqlServer\\ComputerManagement11",
            "root\\Microsoft\\SqlServer\\ComputerManagement10",
            "root\\Microsoft\\SqlServer\\ComputerManagement"
        };

        private readonly string _ip;
        private readonly string _userName;
        private readonly SecureString _password;
        private readonly string _instanceName;

        public WMICheck(string ip, string userName, SecureString password, string instanceName)
        {
            _ip = ip;
            _userName = userName;
            _password = password;
            _instanceName = instanceName;
        }

        /// <summary>
        /// Fills the result with the version, cluster flag and port of the given instance.
        /// </summary>
        public void Scan(DiscoveryResult result)
        {
            var scope = ConnectToComputerManagement();
            if (scope != null)
            {
                ReadInstance(scope, ProbeResults.IsDefaultInstance(_instanceName) ? "MSSQLSERVER" : _instanceName, result);
            }
        }

        /// <summary>
        /// Pushes every SQL Server service of the machine to the dashboard.
        /// </summary>
        public void Scan(CancellationTokenSource tokenSource)
        {
            var query = new ObjectQuery("SELECT Name, SystemName FROM Win32_Service WHERE Name = 'MSSQLSERVER' OR Name LIKE 'MSSQL$%'");
            using (var searcher = new ManagementObjectSearcher(Connect("root\\cimv2"), query))
            using (var services = searcher.Get())
            {
                var computerManagement = services.Count > 0 ? ConnectToComputerManagement() : null;
                foreach (ManagementObject service in services)
                {
                    if (tokenSource.IsCancellationRequested)
                    {
                        break;
                    }

                    var instanceName = ProbeResults.GetInstanceName((string)service["Name"]);
                    var result = ProbeResults.Create(DetectionMethod.WMI.ToString(), ((string)service["SystemName"]).ToUpper(), _ip, instanceName);
                    if (computerManagement != null)
                    {
                        ReadInstance(computerManagement, instanceName, result);
                    }
                    ProbeResults.Push(result);
                }
            }
        }

        /// <summary>
        /// Reads the version, cluster flag and port of an instance from the SQL Server WMI provider.
        /// </summary>
        private static void ReadInstance(ManagementScope scope, string instanceName, DiscoveryResult result)
        {
            string version = null, patchLevel = null;
            var properties = new ObjectQuery(string.Format(
                "SELECT PropertyName, PropertyStrValue, PropertyNumValue FROM SqlServiceAdvancedProperty WHERE SqlServiceType = 1 AND ServiceName = '{0}'",
                ProbeResults.GetServiceName(instanceName)));
            using (var searcher = new ManagementObjectSearcher(scope, properties))
            {
                foreach (ManagementObject property in searcher.Get())
                {
                    switch ((string)property["PropertyName"])
                    {
                        case "VERSION":
                            version = (string)property["PropertyStrValue"];
                            break;
                        case "PATCHLEVEL":
                            patchLevel = (string)property["PropertyStrValue"];
                            break;
                        case "CLUSTERED":
                            result.IsClustered = Convert.ToUInt32(property["PropertyNumValue"]) == 1 ? "Yes" : "No";
                            break;
                    }
                }
            }

            var ports = new ObjectQuery(string.Format(
                "SELECT PropertyName, PropertyStrVal FROM ServerNetworkProtocolProperty WHERE InstanceName = '{0}' AND ProtocolName = 'Tcp' AND IPAddressName = 'IPAll'",
                instanceName));
            using (var searcher = new ManagementObjectSearcher(scope, ports))
            {
                foreach (ManagementObject property in searcher.Get())
                {
                    var value = (string)property["PropertyStrVal"];
                    var name = (string)property["PropertyName"];
                    if (!string.IsNullOrEmpty(value) && (name == "TcpPort" || (name == "TcpDynamicPorts" && string.IsNullOrEmpty(result.Port))))
                    {
                        result.Port = value;
                    }
                }
            }

            ProbeResults.SetVersion(result, string.IsNullOrEmpty(patchLevel) ? version : patchLevel);
        }

        /// <summary>
        /// Connects to the first SQL Server WMI provider namespace that the machine has.
        /// </summary>
        /// <returns>The scope, or null when the machine has none.</returns>
        private ManagementScope ConnectToComputerManagement()
        {
            foreach (var path in ComputerManagementNamespaces)
            {
                try
                {
                    return Connect(path);
                }
                catch (ManagementException ex)
                {
                    Utility.WriteDebug(_ip, string.Format("WMI Probe: {0}: {1}", path, ex.Message));
                }
            }
            return null;
        }

        /// <summary>
        /// Connects to a WMI namespace of the machine, with the credentials when a user name is set.
        /// </summary>
        private ManagementScope Connect(string path)
        {
            var options = new ConnectionOptions();
            if (!string.IsNullOrEmpty(_userName))
            {
                options.Username = _userName;
                options.SecurePassword = _password;
            }

            var scope = new ManagementScope(string.Format("\\\\{0}\\{1}", _ip, path), options);
            scope.Connect();
            return scope;
        }
    }
}
