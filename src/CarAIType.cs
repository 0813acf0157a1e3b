/*
 * Enumerates five AI types, valued 0 to 4 in declared order.
 */
namespace GameEngine
{
    internal enum CarAIType
    {
        ECAT_TRAFFIC,
        ECAT_OPPONENT,
        ECAT_BOBG,
        ECAT_POLICE,
        ECAT_DUMMY
    }
}
