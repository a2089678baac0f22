using SolroRix.Models;
using System;
using System.Security;
using System.Threading;

namespace SolroRix.Helper
{
    // SKELETON: to be written for real.
    public class UdpCheck
    {
        public UdpCheck(string ip, int timeout, string instanceName, SecureString password)
        {
        }

        public void Scan(DiscoveryResult result) { throw new NotImplementedException(); }
        public void SendSingle(CancellationTokenSource tokenSource) { throw new NotImplementedException(); }
    }
}
