/*
 * Backs the managed build list window. It loads the build list from PatchAnalyserHelper into a
 * bindable PatchFile. It also lets the user check for a newer list, open the selected version's
 * article, open the manual update window or hide this one. The update check is built on
 * AsyncRelayCommand. Its work step shows progress and stores the helper's status text in
 * _statusMessage. The completion callback then reports that text and reloads the list, while the
 * error callback clears progress and shows the exception message.
 */
using SolroRix.Common;
using SolroRix.Helper;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Interfaces.Views;
using System;
using System.Linq;
using System.Windows.Input;

namespace SolroRix.ViewModels
{
    public class ManagedBuildListViewModel : ViewModelBase, IManagedBuildListViewModel
    {
        ICommand _checkForUpdateCommand;
        ICommand _manuallyUpdateCommand;
        ICommand _exitCommand;
        PatchFile _managedBuildList;
        bool _showProgress;
        IMelretroMessageBox _messageBox;
        string _statusMessage;

        /// <summary>
        /// constructor
        /// </summary>
        public ManagedBuildListViewModel()
        {
            // The message box is resolved once and reused for every message this window shows.
            _messageBox = MelretroAppContainer.ResolveInstance<IMelretroMessageBox>();
        }

        /// <summary>
        /// binds and loads data every time the VM is invoked
        /// </summary>
        public void InitViewModel()
        {
            // Assigning through the property raises change notification, so the grid rebinds to
            // the freshly loaded list.
            ManagedBuildList = PatchAnalyserHelper.GetBuildList();
        }
        
        #region public properties

        /// <summary>
        /// command to check for new build list updates
        /// </summary>
        public ICommand CheckForUpdateCommand
        {
            get
            {
                // The work step only sets progress and the status text, and results are shown in
                // the completion callback. On failure, the exception's Message goes to OnError,
                // which also hides the progress indicator.
                return _checkForUpdateCommand ?? (_checkForUpdateCommand = new AsyncRelayCommand(x =>
                {
                    CheckForNewUpdates();
                }, null, x =>
                {
                    OnProcessComplete();
                }, x =>
                {
                    OnError(x.Message);
                }, null));
            }
        }

        ICommand _viewKBArticleCommand;
        public ICommand ViewKBArticleCommand
        {
            get
            {
                // The predicate is re-evaluated whenever WPF requeries commands. The button
                // therefore enables as soon as a version with a usable Url is selected.
                return _viewKBArticleCommand ?? (_viewKBArticleCommand = new RelayCommand(x =>
                {
                    LaunchViewKBArticle();
                }, x=> 
                {
                    return CanViewKbEnabled();
                }));
            }
        }

        /// <summary>
        /// binding property for grid and acts as datasource for grid
        /// </summary>
        public PatchFile ManagedBuildList
        {
            get
            {
                return _managedBuildList;
            }
            set
            {
                _managedBuildList = value;
                NotifyPropertyChanged("ManagedBuildList");
            }
        }

        
        PatchFileVersion _buildVersionSelected;
        public PatchFileVersion BuildVersionSelected
        {
            get
            {
                return _buildVersionSelected;
            }
            set
            {
                _buildVersionSelected = value;
                NotifyPropertyChanged("BuildVersionSelected");
            }
        }

        public bool ShowProgress
        {
            get
            {
                return _showProgress;
            }
            set
            {
                _showProgress = value;
                NotifyPropertyChanged("ShowProgress");
            }
        }

        public ICommand ManuallyUpdateCommand
        {
            get
            {
                return _manuallyUpdateCommand ?? (_manuallyUpdateCommand = new RelayCommand(x =>
                {
                    LaunchManualUpdatePage();
                }));
            }
        }

        public ICommand ExitCommand
        {
            get
            {
                return _exitCommand ?? (_exitCommand = new RelayCommand(x =>
                {
                    ExitWindow();
                }));
            }
        }
        #endregion

        #region private methods

        private bool CanViewKbEnabled()
        {
            // This is enabled only for a selected version whose Url is not null, empty or all
            // whitespace. For example, a Url of "  " keeps the command disabled.
            return (BuildVersionSelected != null && !string.IsNullOrEmpty(BuildVersionSelected.Url) && !string.IsNullOrWhiteSpace(BuildVersionSelected.Url));
        }

        private void ExitWindow()
        {
            MelretroAppContainer.ResolveInstance<IManagedBuildListView>().HideWindow();
        }

        private void OnError(string message)
        {
            // Progress is cleared before the message box opens, so the indicator is gone while the
            // error is shown.
            ShowProgress = false;
            _messageBox.ShowWindow(message, Models.MelretroMessageBoxIcon.Error, Models.MelretroMessageBoxButtonCaption.OK);
        }

        /// <summary>
        /// process finished method.
        /// </summary>
        private void OnProcessComplete()
        {
            ShowProgress = false;
            // A status text containing "Error-" is treated as a failure. Every occurrence of the
            // marker is removed before display, and the list is not reloaded. For example,
            // "Error-Timeout" shows as "Timeout" with the error icon.
            if (_statusMessage.Contains("Error-"))
            {
                _messageBox.ShowWindow(_statusMessage.Replace("Error-", string.Empty), Models.MelretroMessageBoxIcon.Error, Models.MelretroMessageBoxButtonCaption.OK);                
            }
            else
            {
                _messageBox.ShowWindow(_statusMessage, Models.MelretroMessageBoxIcon.Info, Models.MelretroMessageBoxButtonCaption.OK); 
                 // Only a non-error result reloads the list, so the grid shows whatever the check
                 // changed.
                 ManagedBuildList = PatchAnalyserHelper.GetBuildList();
            }
        }

        /// <summary>
        /// method to check for new udpates
        /// </summary>
        private void CheckForNewUpdates()
        {           
            ShowProgress = true;
            // The result is kept for OnProcessComplete rather than shown here.
            _statusMessage = PatchAnalyserHelper.CheckNewVersion();            
        }

        /// <summary>
        /// shows the manual update steps window
        /// </summary>
        private void LaunchManualUpdatePage()
        {
            MelretroAppContainer.ResolveInstance<IManualUpdateView>().ShowWindow();            
        }

        private void LaunchViewKBArticle()
        {
            if(BuildVersionSelected != null && !string.IsNullOrEmpty(BuildVersionSelected.Url))
            {
                // With a URL string, Process.Start hands the address to the shell, which opens the
                // program registered for it.
                System.Diagnostics.Process.Start(BuildVersionSelected.Url);
            }
        }
        #endregion


    }
}
