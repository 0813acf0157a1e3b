/*
 * Enumerates five control layouts, valued 0 to 4 in declared order.
 */
namespace GameEngine
{
    public enum CarControlLayout
    {
        ECCL_KEY_WSAD,

        ECCL_KEY_ARROWS,
        ECCL_PAD,
        ECCL_AI,
        ECCL_AI_TRAFFIC
    }
}
