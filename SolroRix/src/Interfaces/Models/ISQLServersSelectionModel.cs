/*
 * Turns a string of server names into a list and keeps an error message that ClearError resets, in
 * the same shape as the computer selection model.
 */
using System.Collections.Generic;

namespace SolroRix.Interfaces.Models
{
    public interface ISQLServersSelectionModel
    {
        #region Methods

        List<string> GetServers(string serverNames);
        #endregion

        #region Properties
        string ErrorMessage { get; }

        #endregion

        #region Methods
        void ClearError();
        #endregion
    }
}
