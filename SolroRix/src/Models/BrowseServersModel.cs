using SolroRix.Helper;
using SolroRix.Interfaces.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SolroRix.Models
{
    /// <summary>
    /// Lists the network's server machines from the Windows browse list.
    /// </summary>
    public class BrowseServersModel : IBrowseServersModel
    {
        /// <summary>
        /// How many names are handed over at a time.
        /// </summary>
        private const int BatchSize = 20;

        private readonly Action<List<string>> _inProgress;
        private readonly Action _complete;

        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="inProgress">Receives each batch of machine names.</param>
        /// <param name="complete">Called once the listing has ended.</param>
        public BrowseServersModel(Action<List<string>> inProgress, Action complete)
        {
            _inProgress = inProgress;
            _complete = complete;
        }

        /// <summary>
        /// Lists the server machines off the UI thread, hands the names over in batches, then
        /// reports completion (also when the listing fails).
        /// </summary>
        public void GetServerMachinesInfo()
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    var names = NetworkBrowser.GetServers(NetworkBrowser.SV_TYPE_SERVER);
                    for (int i = 0; i < names.Count; i += BatchSize)
                    {
                        _inProgress(names.GetRange(i, Math.Min(BatchSize, names.Count - i)));
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteDebug(string.Format("Browse Servers: Exception: - Message: {0}", ex.Message));
                }
                _complete();
            });
        }
    }
}
