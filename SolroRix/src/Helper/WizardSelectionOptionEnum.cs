/*
 * Which scan source the wizard user picked; None means no choice yet.
 */
namespace SolroRix.Helper
{
    public enum WizardSelectionOptionEnum
    {
        None,
        IPRange,
        SQLServer,
        Computer,
        StealthMode
    }
}
