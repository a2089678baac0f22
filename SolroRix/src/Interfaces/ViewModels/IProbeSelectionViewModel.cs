/*
 * Probe selection page: one boolean per probe kind, with SelectedProbes as a DetectionMethod list,
 * the type ExecuteScan takes.
 */
using SolroRix.Helper;
using System.Collections.Generic;

namespace SolroRix.Interfaces.ViewModels
{
    public interface IProbeSelectionViewModel
    {
        bool IsSQLProbeSelected { get; set; }
        bool IsTCPProbeSelected { get; set; }
        bool IsWMIProbeSelected { get; set; }
        bool IsWindowsRegistryProbeSelected { get; set; }
        bool IsServiceControlManagerProbeSelected { get; set; }
        
        List<DetectionMethod> SelectedProbes { get; }

        void InitViewModel();
    }
}
