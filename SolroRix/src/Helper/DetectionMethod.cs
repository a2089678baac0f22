/*
 * Probe kinds that discovery scans accept, singly or as a list.
 */
namespace SolroRix.Helper
{
    public enum DetectionMethod
    {
        UDP,
        TCP,
        WMI,
        SCM,
        REG,
        SA,
        AD,
        BRO
    }
}
