/*
 * Code-behind for the modal dialog that specifies an IP range; its view model comes from the
 * container. A close request only hides the window, so the same instance can be shown again. The
 * window really closes only after the container raises OnDispose.
 */
using SolroRix.Helper;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Interfaces.Views;
using SolroRix.Models;
using System.ComponentModel;
using System.Windows;


namespace SolroRix.Views
{
    /// <summary>
    /// Interaction logic for AddIPRange.xaml
    /// </summary>
    public partial class AddIPRange : Window, IAddRangeView
    {
        #region Private Members
        private bool _appDisposed;
        #endregion
        #region Public Constructor

        public AddIPRange()
        {
            InitializeComponent();
            DataContext = MelretroAppContainer.ResolveInstance<ISpecifyIPRangeViewModel>();
            MelretroAppContainer.ResolveInstance<MelretroAppContainer>().OnDispose += Instance_OnDispose;
            Closing += AddIPRange_Closing;
        }

        private void AddIPRange_Closing(object sender, CancelEventArgs e)
        {
            if (!_appDisposed)
            {
                // Cancelling the close and hiding instead keeps this window instance alive for the
                // next ShowWindow.
                e.Cancel = true;
                HideWindow();
            }
        }

        private void Instance_OnDispose()
        {
            // The flag is set before CloseWindow so that the Closing handler lets this close go
            // through.
            _appDisposed = true;
            CloseWindow();
        }
        #endregion

        #region Public Methods

        #region IAddRangeView members

        public void CloseWindow()
        {
            this.Close();
        }

        public void HideWindow()
        {
            Hide();
        }
        public void ShowWindow()
        {
            // ShowDialog blocks the caller until the window is hidden or closed.
            ShowDialog();
        }
        #endregion

        #endregion
    }
}
