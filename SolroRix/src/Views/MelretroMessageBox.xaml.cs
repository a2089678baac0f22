/*
 * Shows a modal message box whose text, icon and button caption come from the container's view
 * model, and reports which button ended it. ShowWindow fills the view model and opens the window
 * on its dispatcher. The view model's commands store the result and call HideWindow, which ends
 * ShowDialog, and IsPositive is then read and returned. A close from the window frame is cancelled
 * into a hide, which leaves IsPositive false as the Message setter left it. The window closes for
 * real only after the container's OnDispose.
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
    /// Interaction logic for MelretroMessageBox.xaml
    /// </summary>
    public partial class MelretroMessageBox : Window, IMelretroMessageBox
    {
        #region Private Members
        private bool _appDisposed;
        private IMelretroMessageBoxViewModel _viewModel;
        #endregion

        #region Public Constructor

        public MelretroMessageBox()
        {
            InitializeComponent();
            _viewModel = MelretroAppContainer.ResolveInstance<IMelretroMessageBoxViewModel>();
            DataContext = _viewModel;
            MelretroAppContainer.ResolveInstance<MelretroAppContainer>().OnDispose += Instance_OnDispose;
            Closing += MelretroMessageBox_Closing;
        }

        private void MelretroMessageBox_Closing(object sender, CancelEventArgs e)
        {
            if (!_appDisposed)
            {
                e.Cancel = true;
                HideWindow();
            }
        }

        private void Instance_OnDispose()
        {
            // Set before CloseWindow, so the Closing handler lets this close go through instead of
            // hiding the box.
            _appDisposed = true;
            CloseWindow();
        }
        #endregion

        #region IMelretroMessageBox Members

        /// <summary>
        /// Shows the message with an OK button.
        /// </summary>
        public void ShowWindow(string message, MelretroMessageBoxIcon icon)
        {
            ShowWindow(message, icon, MelretroMessageBoxButtonCaption.OK);
        }

        /// <summary>
        /// Shows the message modally and returns whether the positive button (OK, Delete, Yes) was
        /// pressed. Callable from any thread: the caller waits until the box is closed.
        /// </summary>
        public bool ShowWindow(string message, MelretroMessageBoxIcon icon, MelretroMessageBoxButtonCaption buttonCaption)
        {
            return Dispatcher.Invoke(() =>
            {
                _viewModel.Message = message;
                _viewModel.IconPath = GetIconPath(icon);
                _viewModel.ButtonCaption = buttonCaption;
                // When the box is already showing, the new message replaces the old one in place.
                // This call then returns at once with IsPositive false, as the Message setter just
                // cleared it, instead of waiting for a button.
                if (!IsVisible)
                {
                    ShowDialog();
                }
                else
                {
                    Activate();
                }
                return _viewModel.IsPositive;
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

        #region Private Methods

        /// <summary>
        /// Pack path of the image shown for the icon.
        /// </summary>
        private static string GetIconPath(MelretroMessageBoxIcon icon)
        {
            switch (icon)
            {
                case MelretroMessageBoxIcon.Warning:
                    return "pack://application:,,,/SolroRix;component/Assets/Warning-Icon.png";
                case MelretroMessageBoxIcon.Error:
                    return "pack://application:,,,/SolroRix;component/Assets/Error-Icon.png";
                // Any other icon gets the information image, including a value outside the enum.
                default:
                    return "pack://application:,,,/SolroRix;component/Assets/Info-Icon.png";
            }
        }
        #endregion
    }
}
