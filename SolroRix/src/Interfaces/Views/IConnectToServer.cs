namespace SolroRix.Interfaces.Views
{
    /// <summary>
    /// Interface for Connecting To Server
    /// </summary>
    public interface IConnectToServer
    {
        /// <summary>
        /// Show, hide and close operations for the connect window.
        /// </summary>
        void ShowWindow();
        void HideWindow();
        void CloseWindow();
        /// <summary>
        /// Set to true while the window is open.
        /// </summary>
        bool IsConnectToServerLaunched { get; }
    }
}
