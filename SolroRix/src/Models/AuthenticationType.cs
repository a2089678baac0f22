namespace SolroRix.Models
{
    /// <summary>
    /// Security Type for Authentication
    /// </summary>
    public enum AuthenticationType
    {
        /// <summary>
        /// Windows needs no user name or password; SQLServer does.
        /// </summary>
        Windows,
        SQLServer
    }
}
