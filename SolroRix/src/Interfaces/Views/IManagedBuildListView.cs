/*
 * Build list window contract with show, hide and close operations.
 */
namespace SolroRix.Interfaces.Views
{
    public interface IManagedBuildListView
    {
        void ShowWindow();

        void HideWindow();

        void CloseWindow();
    }
}
