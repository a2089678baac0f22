/*
 * Window contract with separate show, hide and close operations.
 */
namespace SolroRix.Interfaces.Views
{
    public interface IAddRangeView
    {
        void ShowWindow();
        void HideWindow();
        void CloseWindow();
    }
}
