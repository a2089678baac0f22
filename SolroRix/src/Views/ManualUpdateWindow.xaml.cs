/*
 * Shows a modal window bound to the container's IManualUpdateStepsViewModel and keeps the instance
 * alive for later calls. Closing it is cancelled and only hides it, until the container raises
 * OnDispose, which closes it for good. ShowWindow, HideWindow and CloseWindow go through the
 * dispatcher, so ShowWindow keeps a caller on any thread waiting until the window is hidden.
 */
using SolroRix.Helper;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Interfaces.Views;
using System.ComponentModel;
using System.Windows;

namespace SolroRix.Views
{
    /// <summary>
    /// Interaction logic for ManualUpdateWindow.xaml
    /// </summary>
    public partial class ManualUpdateWindow : Window, IManualUpdateView
    {
        #region Private Members
        private bool _appDisposed;
        #endregion

        #region Public Constructor

        public ManualUpdateWindow()
        {
            InitializeComponent();
            DataContext = MelretroAppContainer.ResolveInstance<IManualUpdateStepsViewModel>();
            MelretroAppContainer.ResolveInstance<MelretroAppContainer>().OnDispose += Instance_OnDispose;
            Closing += ManualUpdateWindow_Closing;
        }

        private void ManualUpdateWindow_Closing(object sender, CancelEventArgs e)
        {
            if (!_appDisposed)
            {
                e.Cancel = true;
                HideWindow();
            }
        }

        private void Instance_OnDispose()
        {
            // The flag goes first, so the Closing handler lets this close through rather than
            // cancelling it.
            _appDisposed = true;
            CloseWindow();
        }
        #endregion

        #region IManualUpdateView Members

        public void ShowWindow()
        {
            Dispatcher.Invoke(() =>
            {
                // A second ShowWindow while the window is shown does nothing, since ShowDialog on
                // a visible window throws.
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
