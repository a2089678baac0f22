/*
 * Turns a formatted string into a list of computer names and keeps an error message that
 * ClearError resets.
 */
using System.Collections.Generic;

namespace SolroRix.Interfaces.Models
{
    public interface IComputerSelectionModel
    {
        List<string> GetComputers(string formattedString);

        #region Properties
        string ErrorMessage { get; }
        #endregion

        #region Methods
        void ClearError();
        #endregion
    }
}
