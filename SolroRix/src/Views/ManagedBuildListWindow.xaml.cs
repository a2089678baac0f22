/*
 * Shows a modal window bound to the container's IManagedBuildListViewModel and reuses that one
 * instance. When the user closes it, the close is cancelled and the window is hidden. A real close
 * happens only after the container's OnDispose. The public methods marshal onto the window's
 * dispatcher, so ShowWindow blocks a caller on any thread until HideWindow hides the window.
 */
using SolroRix.Helper;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Interfaces.Views;
using System.ComponentModel;
using System.Windows;

namespace SolroRix.Views
{
    /// <summary>
    /// Interaction logic for ManagedBuildListWindow.xaml
    /// </summary>
    public partial class ManagedBuildListWindow : Window, IManagedBuildListView
    {
        #region Private Members
        private bool _appDisposed;
        #endregion

        #region Public Constructor

        public ManagedBuildListWindow()
        {
            InitializeComponent();
            DataContext = MelretroAppContainer.ResolveInstance<IManagedBuildListViewModel>();
            MelretroAppContainer.ResolveInstance<MelretroAppContainer>().OnDispose += Instance_OnDispose;
            Closing += ManagedBuildListWindow_Closing;
        }

        private void ManagedBuildListWindow_Closing(object sender, CancelEventArgs e)
        {
            if (!_appDisposed)
            {
                e.Cancel = true;
                HideWindow();
            }
        }

        private void Instance_OnDispose()
        {
            // Must precede CloseWindow, or the Closing handler would turn this close into a hide.
            _appDisposed = true;
            CloseWindow();
        }
        #endregion

        #region IManagedBuildListView Members

        public void ShowWindow()
        {
            Dispatcher.Invoke(() =>
            {
                // Skips ShowDialog while the window is visible, because WPF throws when ShowDialog
                // is called on a window already showing.
                if (!IsVisible)
                {
                    ShowDialog();
                }
            });
        }

        public void HideWindow()
        {
            Dispatcher.Invoke(() => Hide());
        }

        public void CloseWindow()
        {
            Dispatcher.Invoke(() => Close());
        }
        #endregion
    }
}
