/*
 * Main window contract: switching tabs by MainTabs value, showing, exiting, minimizing, and
 * maximizing or restoring with a string result.
 */
using SolroRix.Models;

namespace SolroRix.Interfaces.Views
{
    public interface IMainWindowView
    {
        void ShowTab(MainTabs maintab);
        void ShowWindow();
        void ExitWindow();
        void MinimizeWindow();
        string MaximizeWindow(bool isRestore);
    }
}
