/*
 * Enumerates four nitro states, valued 0 to 3 in declared order.
 */
namespace GameEngine
{
    internal enum CarNitroState
    {
        ECNS_IDLE,
        ECNS_NITRO_IN,
        ECNS_NITRO,
        ECNS_NITRO_OUT
    }
}
