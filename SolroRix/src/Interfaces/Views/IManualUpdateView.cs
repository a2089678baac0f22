/*
 * Manual update window contract with show, hide and close operations.
 */
namespace SolroRix.Interfaces.Views
{
    public interface IManualUpdateView
    {
        void ShowWindow();
        void HideWindow();
        void CloseWindow();
    }
}
