/*
 * Hosts one mocking game at a time inside a screen area. On each entry a random game is taken from
 * the global manager, and an event switches off back-button handling in groups. The game then
 * receives the frame's lifecycle calls, updates, rendering and touch input. When the game reports
 * done and its OnDone returns true, the same event re-enables back handling. Touch coordinates are
 * shifted into frame-local space for the game and shifted back afterwards. The constructor
 * publishes the instance and its drawing area through static fields.
 */
using GameEngine.Engine.input;
using GameEngine.Engine.math;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using GameEngine.Racer.MockingGames;
using Microsoft.Xna.Framework.Input;

namespace GameEngine.Racer.Components
{
    /// <summary>
    /// This class creates space for displaying mocking games.
    /// Around all mocking games is given some rectangle for drawing.
    /// </summary>
    internal class InkMockingGameFrame : InkTouchable
    {
        /// <summary>
        /// Holds the most recently constructed frame; each new frame overwrites it.
        /// </summary>
        public static InkObject s_instance = null;

        public static Rect s_mockingGameArea = null;

        private IMockingGames               m_mockingGame = null;

        public InkMockingGameFrame(InkObject parent, InkDecriptor decriptor)
            : base(parent, decriptor)
        {
            s_instance = this;
            // The area starts at the frame's real screen position and uses its width, but is 76
            // units taller than the frame's own rectangle.
            s_mockingGameArea = new Rect(GetRealX(), GetRealY(), Rect.m_w, Rect.m_h + 76);
        }

        public override void OnEnter()
        {
            // A new game is chosen on every entry; a null result makes every forwarding method
            // below do nothing.
            m_mockingGame = Globals.s_mockingGamesManager.GetRandomMockingGames();
            if (null != m_mockingGame)
            {
                // disable handling of BACK button in groups
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_GROUP_MOCKING_GAME_FINISHED, new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE_AND_SELECT));

                m_mockingGame.OnEnter();
                m_mockingGame.SetParent(this);
            }
        }

        public override void OnLateEnter()
        {
            if (null != m_mockingGame)
            {
                m_mockingGame.OnLateEnter();
            }
        }

        public override void OnUpdate(float dt)
        {
            // Updates pause when the frame is hidden or disabled, while rendering depends on
            // Visible only.
            if (Visible == false || Enable == false)
            {
                return;
            }

            if (null != m_mockingGame)
            {
                m_mockingGame.OnUpdate(dt);

                if (m_mockingGame.IsDone())
                {
                    // Once IsDone is true, OnDone is called on every later update, and the event
                    // is sent each time it returns true.
                    if (m_mockingGame.OnDone() == true)
                    {
                        // return handling of BACK button in groups
                        Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_GROUP_MOCKING_GAME_FINISHED, new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE_AND_SELECT));
                    } 
                }
            }
        }

        public override void OnEarlyLeave()
        {
            if (m_mockingGame != null)
            {
                m_mockingGame.OnEarlyLeave();
            }
        }

        public override void OnLeave()
        {
            if (m_mockingGame != null)
            {
                m_mockingGame.OnLeave();
            }
        }

        public override void OnRenderTest(float x = 0, float y = 0)
        {
            if (Visible == false)
            {
                return;
            }

            if (null != m_mockingGame)
            {
                m_mockingGame.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
            }
        }

        public override void OnKeyPressed(Keys key)
        {
            if (Visible == false || Enable == false)
            {
                return;
            }
        }

        public override void OnKeyHold(Keys key)
        {
            if (Visible == false || Enable == false)
            {
                return;
            }
        }

        public override void OnKeyReleased(Keys key)
        {
            if (Visible == false || Enable == false)
            {
                return;
            }
        }
		
        public override bool OnTouch(TouchEvent touchEvent)
        {
            if (Visible == false || Enable == false)
            {
                return false;
            }

            bool handled = false;

            // Press and move are passed on only when the touch falls inside the frame.
            if (IsTouched(touchEvent))
            {
                if (null != m_mockingGame)
                {
                    // The offset pair is symmetric. The game sees coordinates relative to the
                    // frame's aligned corner, so a frame with X 100 and AlignOffsetX 20 shifts x
                    // by 120. The event is restored before returning, so later handlers get the
                    // original values.
                    touchEvent.RemoveOffset(X + AlignOffsetX, Y + AlignOffsetY, true);
                    handled = m_mockingGame.OnTouch(touchEvent);
                    touchEvent.AddOffset(X + AlignOffsetX, Y + AlignOffsetY, true);
                }
            }

            return handled;
        }

        public override bool OnMove(TouchEvent touchEvent)
        {
            if (Visible == false || Enable == false)
            {
                return false;
            }

            bool handled = false;

            if (IsTouched(touchEvent))
            {
                if (null != m_mockingGame)
                {
                    touchEvent.RemoveOffset(X + AlignOffsetX, Y + AlignOffsetY, true);
                    handled = m_mockingGame.OnMove(touchEvent);
                    touchEvent.AddOffset(X + AlignOffsetX, Y + AlignOffsetY, true);
                }
            }

            return handled;
        }

        public override bool OnRelease(TouchEvent touchEvent)
        {
            if (Visible == false || Enable == false)
            {
                return false;
            }

            bool handled = false;

            // Release skips the hit test, so a drag that ends outside the frame still reaches the
            // game.
            if (null != m_mockingGame)
            {
                touchEvent.RemoveOffset(X + AlignOffsetX, Y + AlignOffsetY, true);
                handled = m_mockingGame.OnRelease(touchEvent);
                touchEvent.AddOffset(X + AlignOffsetX, Y + AlignOffsetY, true);
            }

            return handled;
        }
    }
}
