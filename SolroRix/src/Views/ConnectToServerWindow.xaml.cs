using SolroRix.Helper;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Interfaces.Views;
using System.ComponentModel;
using System.Windows;

namespace SolroRix.Views
{
    /// <summary>
    /// Interaction logic for ConnectToServerWindow.xaml
    /// </summary>
    public partial class ConnectToServerWindow : Window, IConnectToServer
    {
        #region Private Members
        private bool _appDisposed;
        private IConnectToServerViewModel _viewModel;
        #endregion

        #region Public Constructor

        /// <summary>
        /// Closing is cancelled and the window is hidden instead, so the same instance can be shown
        /// again. It closes for real only after the container's OnDispose. A PasswordBox cannot be
        /// bound, so its password is kept in step with the view model's Password here.
        /// </summary>
        public ConnectToServerWindow()
        {
            InitializeComponent();
            _viewModel = MelretroAppContainer.ResolveInstance<IConnectToServerViewModel>();
            DataContext = _viewModel;
            var notifier = _viewModel as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged += ViewModel_PropertyChanged;
            }
            passwordBox.Password = _viewModel.Password ?? string.Empty;
            MelretroAppContainer.ResolveInstance<MelretroAppContainer>().OnDispose += Instance_OnDispose;
            Closing += ConnectToServerWindow_Closing;
        }

        private void ConnectToServerWindow_Closing(object sender, CancelEventArgs e)
        {
            if (!_appDisposed)
            {
                e.Cancel = true;
                HideWindow();
            }
        }

        /// <summary>
        /// The flag must be set before CloseWindow, or the Closing handler would cancel the close
        /// again.
        /// </summary>
        private void Instance_OnDispose()
        {
            _appDisposed = true;
            CloseWindow();
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (_viewModel.Password != passwordBox.Password)
            {
                _viewModel.Password = passwordBox.Password;
            }
        }

        /// <summary>
        /// The view model may change Password off the UI thread.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Password")
            {
                Dispatcher.Invoke(() =>
                {
                    var password = _viewModel.Password ?? string.Empty;
                    if (passwordBox.Password != password)
                    {
                        passwordBox.Password = password;
                    }
                });
            }
        }
        #endregion

        #region IConnectToServer Members

        public bool IsConnectToServerLaunched { get; private set; }

        public void ShowWindow()
        {
            Dispatcher.Invoke(() =>
            {
                if (!IsVisible)
                {
                    IsConnectToServerLaunched = true;
                    ShowDialog();
                    IsConnectToServerLaunched = false;
                }
            });
        }

        public void HideWindow()
        {
            Dispatcher.Invoke(() =>
            {
                IsConnectToServerLaunched = false;
                Hide();
            });
        }

        public void CloseWindow()
        {
            Dispatcher.Invoke(() => Close());
        }
        #endregion
    }
}
