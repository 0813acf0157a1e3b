/*
 * Touch callback contract: each handler takes a TouchEvent and returns a bool.
 */
namespace GameEngine.Engine.input
{
    internal interface ITouchHandler
    {
        bool OnTouch(TouchEvent location);

        bool OnMove(TouchEvent location);

        bool OnRelease(TouchEvent location);
    }
}
