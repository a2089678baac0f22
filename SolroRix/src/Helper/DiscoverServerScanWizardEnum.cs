/*
 * Discovery wizard steps, from the intro through each scan page to finished or cancelled.
 */
namespace SolroRix.Helper
{
    public enum DiscoverServerScanWizardEnum
    {
        Intro,
        ScanType,
        IPScan,
        SQLServerScan,
        ComputerScan,
        StealthProbeScan,
        ProbeScan,
        Finished,
        Cancelled,
    }
}
