/*
 * Lists touch event states, with ETES_INVALID as the zero default.
 */
namespace GameEngine.Engine.input
{
    internal enum ETouchEventState
    {
        ETES_INVALID,
        ETES_MOVED,
        ETES_PRESSED,
        ETES_RELEASED
    }
}
