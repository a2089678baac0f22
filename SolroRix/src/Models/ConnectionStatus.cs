namespace SolroRix.Models
{
    /// <summary>
    /// Status of Connection
    /// </summary>
    public enum ConnectionStatus
    {
        /// <summary>
        /// The stages of a server connection attempt.
        /// </summary>
        Connecting,
        Connected,
        Failed,
        NotConnected
    }
}
