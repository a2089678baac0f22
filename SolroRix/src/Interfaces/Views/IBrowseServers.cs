namespace SolroRix.Interfaces.Views
{
    /// <summary>
    /// Result of Browser dailog box
    /// </summary>
    public interface IBrowseServers
    {
        #region Methods

        /// <summary>
        /// Shows the browse servers dialog.
        /// </summary>
        /// <param name="dontShowMessage"></param>
        /// <returns></returns>
        string ShowBrowseServers(bool dontShowMessage);
        /// <summary>
        /// Hides the dialog without closing it.
        /// </summary>
        void HideDialog();

        /// <summary>
        /// Tells the dialog that browsing is finished.
        /// </summary>
        void ProcessCompleted();
        #endregion

        #region Properties

        /// <summary>
        /// Holds text describing the last failure.
        /// </summary>
        string ErrorMessage { get; }
        #endregion
    }
}
