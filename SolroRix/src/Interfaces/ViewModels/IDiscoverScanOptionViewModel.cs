/*
 * First wizard page: records the chosen scan type as a wizard step and exposes a Scan command.
 */
using SolroRix.Helper;
using System.Windows.Input;

namespace SolroRix.Interfaces.ViewModels
{
    public interface IDiscoverScanOptionViewModel
    {
        ICommand ScanCommand { get; }
        DiscoverServerScanWizardEnum OptionSelected { get; }
        bool DefaultSelection { get; set; }

        void InitViewModel();
    }
}
