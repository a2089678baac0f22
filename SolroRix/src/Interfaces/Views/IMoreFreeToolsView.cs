/*
 * More-free-tools tab view: a visibility flag plus the page reload operation.
 */
namespace SolroRix.Interfaces.Views
{
    public interface IMoreFreeToolsView : INotifyReloadPage
    {
        bool MakeVisible { get; set; }
    }
}
