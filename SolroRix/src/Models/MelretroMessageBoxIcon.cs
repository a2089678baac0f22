/*
 * Icon kinds a message box can show beside its message.
 */
namespace SolroRix.Models
{
    public enum MelretroMessageBoxIcon
    {
        Info,
        Warning,
        Error
    }
}
