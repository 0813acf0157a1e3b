/*
 * Base for input sources that poll once per OnUpdate and forward touch-style events. The protected
 * hooks pass each event straight to the global game manager, and subclasses override OnUpdate to
 * do the polling.
 */
namespace GameEngine.Engine.input
{
    class BaseTouchEventHander
    {
        public BaseTouchEventHander()
        {

        }

        public virtual void OnUpdate(float dt)
        {
        }

        protected virtual void OnTouchPrivate(TouchEvent touchEvent)
        {
            Globals.s_gameManager.OnTouch(touchEvent);
        }

        protected virtual void OnMovePrivate(TouchEvent touchEvent)
        {
            Globals.s_gameManager.OnMove(touchEvent);
        }

        protected virtual void OnReleasePrivate(TouchEvent touchEvent)
        {
            Globals.s_gameManager.OnRelease(touchEvent);
        }
    }
}
