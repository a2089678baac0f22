using SolroRix.Models;
using System;
using System.Security;
using System.Threading;

namespace SolroRix.Helper
{
    // SKELETON: to be written for real.
    public class SCMCheck
    {
        public SCMCheck(string ip, string userName, SecureString password, string instanceName)
        {
        }

        public void Scan(DiscoveryResult result) { throw new NotImplementedException(); }
        public void Scan(CancellationTokenSource tokenSource) { throw new NotImplementedException(); }
    }
}
