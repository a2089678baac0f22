using SolroRix.Interfaces.Models;
using System.Collections.Generic;

namespace SolroRix.Models
{
    /// <summary>
    /// Splits the semicolon separated computer names that the user typed.
    /// </summary>
    public class ComputerSelectionModel : SQLServersSelectionModel, IComputerSelectionModel
    {
        public List<string> GetComputers(string formattedString)
        {
            return Split(formattedString, HostNamePattern, "'{0}' is not a valid computer name. Separate computer names with semicolons.");
        }
    }
}
