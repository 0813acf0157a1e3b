/*
 * Polls the touch panel on each update and forwards only the first touch point, as a press, move
 * or release, through the base hooks. Further simultaneous touches are ignored, and an empty
 * collection sends nothing.
 */
using Microsoft.Xna.Framework.Input.Touch;

namespace GameEngine.Engine.input
{
    class TouchHandler : BaseTouchEventHander
    {
        public TouchHandler()
        {

        }

        protected void HandleTouchEvents()
        {
            TouchCollection touchCollection = Microsoft.Xna.Framework.Input.Touch.TouchPanel.GetState();
            if (touchCollection.Count >= 1)
            {
                // The state comes from the TouchEvent built from this touch; states other than the
                // three handled ones are dropped.
                TouchEvent touchEvent = new TouchEvent(touchCollection[0]);
                switch (touchEvent.State)
                {
                    case ETouchEventState.ETES_PRESSED:
                        {
                            OnTouchPrivate(touchEvent);
                            break;
                        }
                    case ETouchEventState.ETES_RELEASED:
                        {
                            OnReleasePrivate(touchEvent);
                            break;
                        }
                    case ETouchEventState.ETES_MOVED:
                        {
                            OnMovePrivate(touchEvent);
                            break;
                        }
                    default:
                        break;
                }

            }
        }

        public override void OnUpdate(float dt)
        {
            HandleTouchEvents();
        }
    }
}
