/*
 * Dashboard view contract: a visibility flag, a scan-completed callback, and the results and
 * updates returned sorted by the view.
 */
using SolroRix.Common;
using SolroRix.Models;
using System.Collections.Generic;

namespace SolroRix.Interfaces.Views
{
    public interface IDashboardView
    {
        bool MakeVisible { get; set; }
        void ScanCompleted();
        IEnumerable<DiscoveryResult> GetSortedDiscoveryResults();
        IEnumerable<PatchFileVersion> GetSortedAvailableUpdates();
    }
}
