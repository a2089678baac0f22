/*
 * Resources tab view: a visibility flag plus the page reload operation.
 */
namespace SolroRix.Interfaces.Views
{
    public interface IResourcesView:INotifyReloadPage
    {
        bool MakeVisible { get; set; }
    }
}
