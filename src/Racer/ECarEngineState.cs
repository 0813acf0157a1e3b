/*
 * Three car engine states; idle is zero, so it is the default.
 */
namespace GameEngine.Racer
{
    internal enum ECarEngineState
    {
        ECES_IDLE,
        ECES_ACCELERATE,
        ECES_DECELERATE
    }
}
