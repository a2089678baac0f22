/*
 * Level-up tab view: a visibility flag plus the page reload operation.
 */
namespace SolroRix.Interfaces.Views
{
    public interface ILevelUpView : INotifyReloadPage
    {
        bool MakeVisible { get; set; }
    }
}
