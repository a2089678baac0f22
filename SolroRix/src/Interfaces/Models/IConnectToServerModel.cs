using SolroRix.Models;
using System;

namespace SolroRix.Interfaces.Models
{
    /// <summary>
    /// Hands over the host details once a connection attempt ends.
    /// </summary>
    public delegate void ConnectionCompleteEventHandler(HostInformation hostInformation);
    public delegate void ConnectEventHandler();

    /// <summary>
    /// Connects to one host; the overloads differ only in whether credentials are passed.
    /// </summary>
    public interface IConnectToServerModel
    {
        #region Events
        /// <summary>
        /// Raised as a connection attempt starts, before OnConnectionComplete.
        /// </summary>
        event ConnectEventHandler OnConnecting;
        
        /// <summary>
        /// Occurs on connection complete.
        /// </summary>
        event ConnectionCompleteEventHandler OnConnectionComplete;
        #endregion

        #region Method Definition

        /// <summary>
        /// Connects with the specified user name.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <param name="hostName">Name of the host.</param>
        /// <param name="authType">Type of the authentication.</param>
        /// <returns></returns>
        Boolean Connect(String userName, String password, String hostName, AuthenticationType authType);

        /// <summary>
        /// Connects with the specified host name.
        /// </summary>
        /// <param name="hostName">Name of the host.</param>
        /// <param name="authType">Type of the authentication.</param>
        /// <returns></returns>
        Boolean Connect(String hostName, AuthenticationType authType);

        #endregion

    }
}
