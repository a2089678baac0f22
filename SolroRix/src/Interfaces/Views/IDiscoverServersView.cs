/*
 * Discovery wizard window contract with show, hide and close operations.
 */
namespace SolroRix.Interfaces.Views
{
    public interface IDiscoverServersView
    {
        void ShowWindow();
        void HideWindow();
        void CloseWindow();
    }
}
