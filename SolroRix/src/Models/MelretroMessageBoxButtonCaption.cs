/*
 * Button sets a message box can show, from a single OK to paired choices.
 */
namespace SolroRix.Models
{
    public enum MelretroMessageBoxButtonCaption
    {
        OK,
        OKCancel,
        DeleteIgnore,
        YesNo
    }
}
