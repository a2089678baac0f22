/*
 * Backs the manual update steps window with two cached commands. One hides the IManualUpdateView
 * resolved from the container. The other opens a fixed web address through the shell.
 */
using SolroRix.Helper;
using SolroRix.Interfaces.ViewModels;
using SolroRix.Interfaces.Views;
using System.Diagnostics;
using System.Windows.Input;

namespace SolroRix.ViewModels
{
    public class ManualUpdateStepsViewModel : ViewModelBase,IManualUpdateStepsViewModel
    {
        ICommand _exitCommand;
        ICommand _navigateLinkCommand;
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
                return _navigateLinkCommand ?? (_navigateLinkCommand = new RelayCommand(x =>
                {
                    LaunchNavigationLink();
                }));
            }
        }

        private void ExitWindow()
        {
            // The view is hidden rather than closed, and it is resolved afresh from the container
            // on each exit.
            MelretroAppContainer.ResolveInstance<IManualUpdateView>().HideWindow();
        }

        private void LaunchNavigationLink()
        {           
            // Any failure to start the handler surfaces as an exception from the command's
            // execution.
            Process.Start("http://www.updates.example/sqlvs/SQLServerVersions.xml");
        }
    }
}
