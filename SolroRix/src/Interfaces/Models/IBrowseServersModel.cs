/*
 * Model contract that gathers server machine information without returning it directly.
 */
namespace SolroRix.Interfaces.Models
{
    public interface IBrowseServersModel
    {
        void GetServerMachinesInfo();
    }
}
