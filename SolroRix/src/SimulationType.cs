/*
 * Two simulation modes, waves or time-based, declared in the root namespace.
 */
namespace SolroRix
{
    public enum SimulationType
    {
        Waves,
        TimeSimulation
    };
}
