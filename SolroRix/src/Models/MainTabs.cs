/*
 * Main window tabs, used to switch tabs and to target update notifications.
 */
namespace SolroRix.Models
{
    public enum MainTabs
    {
        Dashboard,
        LevelUp,
        Resources,
        MoreFreeTools
    }
}
