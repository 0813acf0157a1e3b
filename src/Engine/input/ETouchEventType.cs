/*
 * Lists touch event sources: cursor, mouse or finger, cursor being zero.
 */
namespace GameEngine.Engine.input
{
    internal enum ETouchEventType
    {
        ETET_CURSOR,
        ETET_MOUSE,
        ETET_FINGER
    }
}
