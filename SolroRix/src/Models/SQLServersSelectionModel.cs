using SolroRix.Interfaces.Models;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SolroRix.Models
{
    /// <summary>
    /// Splits the semicolon separated SQL Server names that the user typed; a name may carry an
    /// instance after a backslash.
    /// </summary>
    public class SQLServersSelectionModel : ISQLServersSelectionModel
    {
        protected const string HostNamePattern = @"^[A-Za-z0-9_\-\.\(\)]+$";

        public string ErrorMessage { get; private set; }

        public List<string> GetServers(string serverNames)
        {
            return Split(serverNames, @"^[A-Za-z0-9_\-\.\(\)]+(\\[A-Za-z0-9_\$#]+)?$", "'{0}' is not a valid SQL Server name. Specify names as SERVER or SERVER\\INSTANCE, separated by semicolons.");
        }

        public void ClearError()
        {
            ErrorMessage = string.Empty;
        }

        /// <summary>
        /// Returns the names that fit the pattern; the first that does not is told in ErrorMessage.
        /// </summary>
        protected List<string> Split(string names, string pattern, string error)
        {
            var list = (names ?? string.Empty).Split(';').Select(x => x.Trim()).Where(x => x.Length > 0).Distinct().ToList();
            var refused = list.FirstOrDefault(x => !Regex.IsMatch(x, pattern));
            ErrorMessage = refused == null ? string.Empty : string.Format(error, refused);
            return list.Where(x => Regex.IsMatch(x, pattern)).ToList();
        }
    }
}
