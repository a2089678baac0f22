using SolroRix.Interfaces.Models;
using System;
using System.Collections.Generic;

namespace SolroRix.Models
{
    // SKELETON: to be written for real.
    public class BrowseServersModel : IBrowseServersModel
    {
        public BrowseServersModel(Action<List<string>> inProgress, Action complete)
        {
        }

        public void GetServerMachinesInfo() { throw new NotImplementedException(); }
    }
}
