/*
 * Stealth probe page with two probe flags and a SelectedProbes list; RaiseSelectAll is a
 * parameterless delegate declared alongside it.
 */
using SolroRix.Helper;
using System.Collections.Generic;

namespace SolroRix.Interfaces.ViewModels
{
    public delegate void RaiseSelectAll();

    public interface IStealthProbesSelectionViewModel
    {
        bool IsBrowseServerProbeSelected { get; set; }
        bool IsActiveDirectoryProbeSelected { get; set; }
        
        List<DetectionMethod> SelectedProbes { get; }
        void InitViewModel();
    }
}
