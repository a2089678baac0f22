using SolroRix.Helper;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Interfaces.Views;
using System.Diagnostics;
using System.Windows.Input;

namespace SolroRix.ViewModels
{
    /// <summary>
    /// View model for the manual update steps window. It offers a close command and a command that
    /// opens a fixed link in the default browser.
    /// </summary>
    public class ManualUpdateStepsViewModel : ViewModelBase,IManualUpdateStepsViewModel
    {
        ICommand _exitCommand;
        ICommand _launchnavigatelink;
        /// <summary>
        /// command to close the window
        /// </summary>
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

        public ICommand NavigateLinkCommand
        {
            get
            {
                return _launchnavigatelink ?? (_launchnavigatelink = new RelayCommand(x =>
                {
                    LanchNavigationLink();
                }));
            }
        }

        private void ExitWindow()
        {
            MelretroAppContainer.ResolveInstance<IManualUpdateView>().HideWindow();
        }

        private void LanchNavigationLink()
        {           
            // Process.Start with a URL lets the shell pick the registered browser.
            Process.Start("http://www.updates.example/sqlvs/SQLServerVersions.xml");
        }
    }
}
