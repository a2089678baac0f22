using Microsoft.Win32;
using SolroRix.Models;
using System.Security;

namespace SolroRix.Helper
{
    /// <summary>
    /// Finds SQL Server instances in the machine's remote registry, as the current Windows
    /// identity: the instance names, and each instance's version, port and cluster flag.
    /// </summary>
    public class RegistryCheck
    {
        private const string SqlServerKey = "SOFTWARE\\Microsoft\\Microsoft SQL Server";

        private readonly string _ip;
        private readonly string _instanceName;

        /// <param name="ip">The machine's address or name.</param>
        /// <param name="userName">Not used: the registry is read as the current Windows identity.</param>
        /// <param name="password">Not used.</param>
        /// <param name="instanceName">The instance that Scan(result) reads.</param>
        public RegistryCheck(string ip, string userName, SecureString password, string instanceName)
        {
            _ip = ip;
            _instanceName = instanceName;
        }

        /// <summary>
        /// Fills the result with the version, port and cluster flag of the given instance.
        /// </summary>
        public void Scan(DiscoveryResult result)
        {
            using (var localMachine = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, _ip, RegistryView.Registry64))
            using (var instanceNames = localMachine.OpenSubKey(SqlServerKey + "\\Instance Names\\SQL"))
            {
                var instanceId = instanceNames == null ? null
                    : instanceNames.GetValue(ProbeResults.IsDefaultInstance(_instanceName) ? "MSSQLSERVER" : _instanceName) as string;
                if (instanceId != null)
                {
                    ReadInstance(localMachine, instanceId, result);
                }
            }
        }

        /// <summary>
        /// Pushes every instance named in the machine's registry to the dashboard.
        /// </summary>
        public void Scan()
        {
            using (var localMachine = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, _ip, RegistryView.Registry64))
            using (var instanceNames = localMachine.OpenSubKey(SqlServerKey + "\\Instance Names\\SQL"))
            {
                if (instanceNames == null)
                {
                    return;
                }

                var computer = ProbeResults.GetComputerName(_ip);
                foreach (var instanceName in instanceNames.GetValueNames())
                {
                    var result = ProbeResults.Create(DetectionMethod.REG.ToString(), computer, _ip, instanceName);
                    ReadInstance(localMachine, (string)instanceNames.GetValue(instanceName), result);
                    ProbeResults.Push(result);
                }
            }
        }

        /// <summary>
        /// Reads an instance's Setup (PatchLevel, else Version), its TCP port for all addresses and
        /// whether it has a Cluster key.
        /// </summary>
        /// <param name="instanceId">The instance's key, e.g. MSSQL11.MSSQLSERVER.</param>
        private static void ReadInstance(RegistryKey localMachine, string instanceId, DiscoveryResult result)
        {
            var instanceKey = string.Format("{0}\\{1}\\", SqlServerKey, instanceId);
            using (var setup = localMachine.OpenSubKey(instanceKey + "Setup"))
            using (var tcp = localMachine.OpenSubKey(instanceKey + "MSSQLServer\\SuperSocketNetLib\\Tcp\\IPAll"))
            using (var cluster = localMachine.OpenSubKey(instanceKey + "Cluster"))
            {
                result.IsClustered = cluster != null ? "Yes" : "No";
                if (tcp != null)
                {
                    var port = tcp.GetValue("TcpPort") as string;
                    result.Port = string.IsNullOrEmpty(port) ? tcp.GetValue("TcpDynamicPorts") as string : port;
                }
                if (setup != null)
                {
                    ProbeResults.SetVersion(result, (setup.GetValue("PatchLevel") ?? setup.GetValue("Version")) as string);
                }
            }
        }
    }
}
