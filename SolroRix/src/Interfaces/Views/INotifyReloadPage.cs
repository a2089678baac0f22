/*
 * Reload contract that the level-up, resources and more-free-tools views inherit.
 */
namespace SolroRix.Interfaces.Views
{
    public interface INotifyReloadPage
    {
        void ReloadPage();
    }
}
