/*
 * Turn directions, with ETD_NONE as the zero default, then left, right.
 */
namespace GameEngine
{
    internal enum TurnDirection
    {
        ETD_NONE,
        ETD_LEFT,
        ETD_RIGHT
    }
}
