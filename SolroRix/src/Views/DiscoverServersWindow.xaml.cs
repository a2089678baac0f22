/*
 * Shows a modal window bound to the container's IDiscoverServersViewModel and keeps that same
 * instance for reuse. A close by the user is cancelled and only hides the window. It closes for
 * real only once the container raises OnDispose. ShowWindow, HideWindow and CloseWindow all run on
 * the window's dispatcher, so a caller on any thread waits in ShowWindow until the window is
 * hidden.
 */
using SolroRix.Helper;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Interfaces.Views;
using System.ComponentModel;
using System.Windows;

namespace SolroRix.Views
{
    /// <summary>
    /// Interaction logic for DiscoverServersWindow.xaml
    /// </summary>
    public partial class DiscoverServersWindow : Window, IDiscoverServersView
    {
        #region Private Members
        private bool _appDisposed;
        #endregion

        #region Public Constructor

        public DiscoverServersWindow()
        {
            InitializeComponent();
            DataContext = MelretroAppContainer.ResolveInstance<IDiscoverServersViewModel>();
            MelretroAppContainer.ResolveInstance<MelretroAppContainer>().OnDispose += Instance_OnDispose;
            Closing += DiscoverServersWindow_Closing;
        }

        private void DiscoverServersWindow_Closing(object sender, CancelEventArgs e)
        {
            if (!_appDisposed)
            {
                e.Cancel = true;
                HideWindow();
            }
        }

        private void Instance_OnDispose()
        {
            // Set first, otherwise the Closing handler would cancel this close and only hide the
            // window.
            _appDisposed = true;
            CloseWindow();
        }
        #endregion

        #region IDiscoverServersView Members

        public void ShowWindow()
        {
            Dispatcher.Invoke(() =>
            {
                // A call while the window is already shown returns at once. ShowDialog on a
                // visible window would throw instead.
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
