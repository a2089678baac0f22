using SolroRix.Models;
using System;
using System.Security;
using System.Threading;

namespace SolroRix.Helper
{
    // SKELETON: to be written for real.
    public class Ping
    {
        public Ping(int timeout)
        {
        }

        public bool CheckByIpAddr(string ip) { throw new NotImplementedException(); }
    }
}
