/*
 * Keys for the three pages whose status CheckServerDataStatus checks.
 */
namespace SolroRix.Models
{
    public enum DynamicServerPageKeysEnum
    {
        LevelUpPage,
        ResourcesPage,
        MoreFreeToolsPage
    }
}
