using SolroRix.Helper;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Interfaces.Views;
using SolroRix.Models;
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace SolroRix.Views
{
    /// <summary>
    /// Interaction logic for BrowseServersWindow.xaml
    /// </summary>
    public partial class BrowseServersWindow : Window, IBrowseServers
    {
        #region Private Members
        private bool _appDisposed;
        private bool _dontShowMessage;
        private IBrowseServersViewModel _viewModel;
        #endregion

        #region Public Constructor

        /// <summary>
        /// Utility.GetBrowseServer registers a fresh view model before creating this window.
        /// Closing is cancelled and acts as Cancel does; the window closes for real only after the
        /// container's OnDispose.
        /// </summary>
        public BrowseServersWindow()
        {
            InitializeComponent();
            _viewModel = MelretroAppContainer.ResolveInstance<IBrowseServersViewModel>();
            DataContext = _viewModel;
            MelretroAppContainer.ResolveInstance<MelretroAppContainer>().OnDispose += Instance_OnDispose;
            Closing += BrowseServersWindow_Closing;
        }

        private void BrowseServersWindow_Closing(object sender, CancelEventArgs e)
        {
            if (!_appDisposed)
            {
                e.Cancel = true;
                _viewModel.CancelCommand.Execute(null);
            }
        }

        /// <summary>
        /// The flag must be set before Close, or the Closing handler would cancel the close again.
        /// </summary>
        private void Instance_OnDispose()
        {
            _appDisposed = true;
            Dispatcher.Invoke(() => Close());
        }

        /// <summary>
        /// Hands every selected machine to the view model, besides the single SelectedMachineName.
        /// </summary>
        private void MachineList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _viewModel.SelectedMachines = new ArrayList(machineList.SelectedItems);
        }
        #endregion

        #region IBrowseServers Members

        /// <summary>
        /// Text of the last failure, e.g. when no server was found.
        /// </summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Starts gathering the network's servers, shows the dialog until OK or Cancel hides it,
        /// and returns the chosen machine's name, or null. With dontShowMessage the caller shows
        /// ErrorMessage itself.
        /// </summary>
        public string ShowBrowseServers(bool dontShowMessage)
        {
            return Dispatcher.Invoke(() =>
            {
                _dontShowMessage = dontShowMessage;
                ErrorMessage = null;
                _viewModel.PopulateHostNames();
                if (!IsVisible)
                {
                    ShowDialog();
                }
                return _viewModel.SelectedMachineName?.MachineName;
            });
        }

        public void HideDialog()
        {
            Dispatcher.Invoke(() => Hide());
        }

        /// <summary>
        /// Queued behind the names the view model posts, so the list is complete when it is read.
        /// When no server was listed, the error is set (and shown unless the dialog was opened with
        /// dontShowMessage) and the dialog is hidden.
        /// </summary>
        public void ProcessCompleted()
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                if (_viewModel.MachineNames == null || _viewModel.MachineNames.Count == 0)
                {
                    ErrorMessage = "No servers were found on the network.";
                    if (!_dontShowMessage)
                    {
                        var messageBox = MelretroAppContainer.ResolveInstance<IMelretroMessageBox>();
                        if (messageBox != null)
                        {
                            messageBox.ShowWindow(ErrorMessage, MelretroMessageBoxIcon.Warning);
                        }
                    }
                    HideDialog();
                }
            }));
        }
        #endregion
    }
}
