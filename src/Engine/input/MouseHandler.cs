/*
 * Turns the left mouse button into touch-style events by comparing this update's mouse state with
 * the previous one. It also dispatches at most one queued synthetic cursor event per update, after
 * the real events.
 */
using Microsoft.Xna.Framework.Input;

namespace GameEngine.Engine.input
{
    class MouseHandler : BaseTouchEventHander
    {
        private MouseState m_lastMouseState;

        private TouchEvent m_cursorEvent;

        /// <summary>
        /// Capturing the state here means a button already held at construction counts as held, not
        /// as a fresh press.
        /// </summary>
        public MouseHandler()
        {
            m_lastMouseState = Microsoft.Xna.Framework.Input.Mouse.GetState();
        }

        /// <summary>
        /// A press fires only on the released-to-pressed edge; while the button stays down, a move
        /// event is sent on every update even if the cursor has not moved.
        /// </summary>
        protected void HandleTouchEvents()
        {
            MouseState mouseState = Microsoft.Xna.Framework.Input.Mouse.GetState();

            // On press
            if (m_lastMouseState.LeftButton == ButtonState.Released && mouseState.LeftButton == ButtonState.Pressed)
            {
                TouchEvent touchEvent = new TouchEvent(mouseState, ETouchEventState.ETES_PRESSED);
                OnTouchPrivate(touchEvent);
            }
            // On release
            else if (m_lastMouseState.LeftButton == ButtonState.Pressed)
            {
                if (mouseState.LeftButton == ButtonState.Released)
                {
                    TouchEvent touchEvent = new TouchEvent(mouseState, ETouchEventState.ETES_RELEASED);
                    // A release calls the game manager directly instead of OnReleasePrivate, so an
                    // override of that hook does not see mouse releases.
                    Globals.s_gameManager.OnRelease(touchEvent);
                }
                // On move
                else if (mouseState.LeftButton == ButtonState.Pressed)
                {
                    TouchEvent touchEvent = new TouchEvent(mouseState, ETouchEventState.ETES_MOVED);
                    OnMovePrivate(touchEvent);
                }
            }

            // Stored after dispatch so the next update compares against this one.
            m_lastMouseState = mouseState;
        }

        /// <summary>
        /// Only one event can be pending; a second call before the next update replaces the first.
        /// </summary>
        public void CreateFakeTouchEvent(float x, float y, ETouchEventState eventState)
        {
            m_cursorEvent = new TouchEvent(x, y, eventState);
        }

        protected void HandleFakeTouchEvents()
        {
            if (m_cursorEvent != null)
            {
                switch (m_cursorEvent.State)
                {
                    case ETouchEventState.ETES_PRESSED:
                        {
                            Globals.s_gameManager.OnTouch(m_cursorEvent);
                            break;
                        }
                    case ETouchEventState.ETES_RELEASED:
                        {
                            Globals.s_gameManager.OnRelease(m_cursorEvent);
                            break;
                        }
                    case ETouchEventState.ETES_MOVED:
                        {
                            Globals.s_gameManager.OnMove(m_cursorEvent);
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
                // Cleared after dispatch, so each queued event is delivered once; an event with
                // any other state is dropped.
                m_cursorEvent = null;
            }
        }

        public override void OnUpdate(float dt)
        {
            HandleTouchEvents();

            HandleFakeTouchEvents();
        }
    }
}
