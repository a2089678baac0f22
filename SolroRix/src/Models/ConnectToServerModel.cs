using SolroRix.Common;
using SolroRix.Exceptions;
using SolroRix.Helper;
using SolroRix.Interfaces.Models;
using System;

namespace SolroRix.Models
{
    /// <summary>
    /// Logs in to one server through the TCP probe and gives that server its dashboard row with
    /// its version, latest version and updates.
    /// </summary>
    public class ConnectToServerModel : IConnectToServerModel
    {
        public event ConnectEventHandler OnConnecting;

        public event ConnectionCompleteEventHandler OnConnectionComplete;

        /// <summary>
        /// Windows authentication logs in as the current Windows account.
        /// </summary>
        public bool Connect(string hostName, AuthenticationType authType)
        {
            return Connect(authType == AuthenticationType.Windows ? string.Format("{0}\\{1}", Environment.UserDomainName, Environment.UserName) : string.Empty, string.Empty, hostName, authType);
        }

        /// <summary>
        /// The host name is SERVER or SERVER\INSTANCE; a Windows account (DOMAIN\user) logs in with
        /// Windows authentication. A failed login raises ConnectToServerException with its reason.
        /// </summary>
        public bool Connect(string userName, string password, string hostName, AuthenticationType authType)
        {
            OnConnecting?.Invoke();
            var hostInformation = MelretroAppContainer.ResolveInstance<HostInformation>();
            hostInformation.Status = ConnectionStatus.Connecting;
            try
            {
                var names = hostName.Split('\\');
                var result = new DiscoveryResult
                {
                    ServerName = hostName.ToUpper(),
                    Computer = names[0].ToUpper(),
                    ServerIP = Utility.GetIP4AddressString(names[0]),
                    IsClustered = MelretroConstants.NA,
                    ProbeType = DetectionMethod.TCP.ToString(),
                    LatestVersion = MelretroConstants.NA
                };
                new TcpCheck(result.ServerIP, 1433, 0, userName, password.ConvertToSecureString(), names.Length > 1 ? names[1] : string.Empty).Scan(result);
                MelretroAppContainer.ResolveInstance<IDashboardModel>().PushResults(result);

                hostInformation.Status = ConnectionStatus.Connected;
                if (!hostInformation.ConnectedServers.Contains(hostName))
                {
                    hostInformation.ConnectedServers.Add(hostName);
                }
                return true;
            }
            catch (Exception ex)
            {
                hostInformation.Status = ConnectionStatus.Failed;
                throw new ConnectToServerException(string.Format("Failed to connect to {0}. {1}", hostName, ex.Message), ex);
            }
            finally
            {
                OnConnectionComplete?.Invoke(hostInformation);
            }
        }
    }
}
