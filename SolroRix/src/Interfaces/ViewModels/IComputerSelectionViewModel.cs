/*
 * Holds the user's formatted computer names text alongside the resulting list of names.
 */
using System.Collections.Generic;

namespace SolroRix.Interfaces.ViewModels
{
    public interface IComputerSelectionViewModel
    {
        string ComputerNamesFormatted { get; set; }
        List<string> ComputerNames { get; }

        void InitViewModel();
    }
}
