/*
 * Enumerates four wheel sets, valued 0 to 3 in declared order.
 */
namespace GameEngine
{
    internal enum CarWheelsSet
    {
        ECWS_REGULAR,
        ECWS_TRAFFIC,
        ECWS_TRAFFIC_LORRY,
        ECWS_TRAFFIC_SMALL
    }
}
