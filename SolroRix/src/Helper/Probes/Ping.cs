using System.Net.NetworkInformation;

namespace SolroRix.Helper
{
    /// <summary>
    /// Checks that a host answers an ICMP echo before it is probed.
    /// </summary>
    public class Ping
    {
        private readonly int _timeout;

        /// <param name="timeout">How long to wait for the echo reply, in milliseconds.</param>
        public Ping(int timeout)
        {
            _timeout = timeout;
        }

        /// <summary>
        /// True when the host answers the echo within the timeout.
        /// </summary>
        public bool CheckByIpAddr(string ip)
        {
            try
            {
                using (var ping = new System.Net.NetworkInformation.Ping())
                {
                    return ping.Send(ip, _timeout).Status == IPStatus.Success;
                }
            }
            catch (PingException ex)
            {
                Utility.WriteDebug(ip, string.Format("Ping failed: {0}", ex.Message));
                return false;
            }
        }
    }
}
