using SolroRix.Models;
using System.Security;
using System.ServiceProcess;
using System.Threading;

namespace SolroRix.Helper
{
    /// <summary>
    /// Finds SQL Server instances through the machine's service control manager, as the current
    /// Windows identity.
    /// </summary>
    public class SCMCheck
    {
        private readonly string _ip;
        private readonly string _instanceName;

        /// <param name="userName">Not used: the service manager is asked as the current Windows identity.</param>
        /// <param name="password">Not used.</param>
        public SCMCheck(string ip, string userName, SecureString password, string instanceName)
        {
            _ip = ip;
            _instanceName = instanceName;
        }

        /// <summary>
        /// Fills the result for the given instance. The service manager does not know versions, so
        /// they are read from the instance's registry keys.
        /// </summary>
        public void Scan(DiscoveryResult result)
        {
            new RegistryCheck(_ip, null, null, _instanceName).Scan(result);
        }

        /// <summary>
        /// Pushes every SQL Server service (MSSQLSERVER, MSSQL$INSTANCE) of the machine to the
        /// dashboard.
        /// </summary>
        public void Scan(CancellationTokenSource tokenSource)
        {
            var services = ServiceController.GetServices(_ip);
            var computer = ProbeResults.GetComputerName(_ip);
            foreach (var service in services)
            {
                if (tokenSource.IsCancellationRequested)
                {
                    break;
                }

                var instanceName = ProbeResults.GetInstanceName(service.ServiceName);
                if (instanceName != null)
                {
                    ProbeResults.Push(ProbeResults.Create(DetectionMethod.SCM.ToString(), computer, _ip, instanceName));
                }
            }
        }
    }
}
