using SolroRix.Helper;
using SolroRix.Models;
using System.Collections.Generic;
using System.Security;
using System.Threading;
using System.Threading.Tasks;

namespace SolroRix.Interfaces.Models
{
    /// <summary>
    /// Runs server scans on background tasks, which are exposed through Tasks.
    /// </summary>
    public interface IDiscoverServersModel
    {
        /// <summary>
        /// Execute search operation.
        /// 
        /// Ensure to Fire events to update progress bar and set on complete property when the opertion is completed.
        /// </summary>
        void ExecuteScan(List<DetectionMethod> detectionMethod, long ipAddress, CancellationTokenSource tokenSource);

        /// <summary>
        /// Execute search operation. 
        /// 
        /// Ensure to Fire events to update progress bar and set on complete property when the opertion is completed.
        /// </summary>
        void ExecuteScan(DetectionMethod detectionMethod, CancellationTokenSource tokenSource);

        /// <summary>
        /// Executes the scan for the selected server, instance and user name and password.
        /// </summary>
        /// <param name="detectionMethod">The detection method.</param>
        /// <param name="ipAddress">The server's IPv4 address as a number (Utility.IPToLong).</param>
        /// <param name="tokenSource">The token source.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <param name="instanceName">Name of the instance.</param>
        /// <param name="result">The result.</param>
        void ExecuteScan(List<DetectionMethod> detectionMethod, long ipAddress, CancellationTokenSource tokenSource, string userName, SecureString password, string instanceName, DiscoveryResult result);

        /// <summary>
        /// Executes the scan.
        /// </summary>
        /// <param name="detectionMethod">The detection method.</param>
        /// <param name="tokenSource">The token source.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <param name="instanceName">Name of the instance.</param>
        /// <param name="result">The result.</param>
        void ExecuteScan(DetectionMethod detectionMethod, CancellationTokenSource tokenSource, string userName, SecureString password, string instanceName, DiscoveryResult result);
        
        #region Properties

        /// <summary>
        /// Gets the tasks.
        /// </summary>
        List<Task> Tasks { get; }
        #endregion

        #region Methods
        /// <summary>
        /// Drops any stored user name and password.
        /// </summary>
        void ClearCredentials();
        #endregion
    }
}
