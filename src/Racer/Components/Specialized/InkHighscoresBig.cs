/*
 * Shows a vertically scrolling list of large highscore rows, scrolled at a fixed speed while up or
 * down keys are held, or through the base scrollable's touch handling. A value update names a
 * highscore id. The rows are refreshed with it and its rank is stored, and the next OnEnter
 * auto-scrolls toward that rank with input disabled. While the auto-scroll runs, touches and key
 * presses are recorded, and the whole gesture or press is swallowed even if it ends after the
 * scroll stops.
 */
using System;
using GameEngine.Engine;
using GameEngine.Engine.input;
using GameEngine.Racer.Events;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;

namespace GameEngine.Racer.Components.Specialized {
    class InkHighscoresBig : InkScrollable {

        private const float SCROLL_SPEED = 500f; //Distance per second in pixels

        bool m_autoScrollEnabled;
        bool m_autoScrollInProgress;
        float m_autoScrollPosition;

        /// <summary>
        /// -1 up, 0 still, 1 down; OnUpdate scrolls by it times SCROLL_SPEED per second.
        /// </summary>
        int m_verticalDirection;

        bool m_touchedDuringAutoScroll;
        bool m_pressedDuringAutoScroll;
        /// <summary>
        /// Number of counted navigation presses, so that a release changes direction only for a
        /// press that was counted.
        /// </summary>
        int m_navigationKeyPressedNum;

        /// <summary>
        /// Rank to auto-scroll to on the next OnEnter; -1 means none.
        /// </summary>
        int m_expectedPosition = -1;

        public InkHighscoresBig( InkObject parent, InkDecriptor decriptor ) : base( parent, decriptor ) {
            EnableHorizontalScroll( false );

            //Prepare highscore list
            foreach (KeyValuePair<string, InkObject> items in m_currentScrollableComponent.ScrollableElements) {
                if (items.Value.ObjectType == EInkType.EIK_HIGHSCORE_BIG) {
                    ((InkHighscoreBig)items.Value).UpdateHighscore(-1);
                }
            }

            m_clipRender = true;
        }

        public override void OnEnter() {
            m_navigationKeyPressedNum = 0;

            m_touchedDuringAutoScroll = false;
            m_pressedDuringAutoScroll = false;

            m_verticalDirection = 0;

            ScrollOffsetY = 0;

            // Rank 0 is already in view at offset 0, so only later ranks scroll. The target is 128
            // pixels per rank, clamped to the scroll corners: rank 5 gives -640 before clamping.
            // Disabling keeps keys out until the scroll finishes.
            if (m_expectedPosition > 0) {
                m_autoScrollInProgress = true;
                m_autoScrollPosition = -( m_expectedPosition * 128f );
                m_autoScrollPosition = Tools.Clamp( m_autoScrollPosition, UpperLeftCornerY, BottomRightCornerY );

                m_verticalDirection = 1;
                Enable = false;

                m_autoScrollInProgress = true;
            }
        }

        public override bool HandleEvent( ValueUpdateEvent valueUpdate ) {
            // Rank of the highscore whose id arrives in m_intValue; a negative result is stored as
            // 0, which OnEnter treats as no scroll.
            m_expectedPosition = Globals.s_saveGame.GetPositionOfTimeAttackHighscoreById( valueUpdate.m_intValue );
            if( m_expectedPosition < 0 ) {
                m_expectedPosition = 0;
            }

            //Update highscore list
            foreach( var items in m_currentScrollableComponent.ScrollableElements ) {
                if( items.Value.ObjectType == EInkType.EIK_HIGHSCORE_BIG ) {
                    ( ( InkHighscoreBig )items.Value ).UpdateHighscore( valueUpdate.m_intValue );
                }
            }
            
            return base.HandleEvent( valueUpdate );
        }

        public override void OnUpdate( float dt ) {
            if( m_verticalDirection != 0 ) {
                if( m_autoScrollInProgress ) {
                    // Ends the auto-scroll once the offset is within a pixel of the target or past
                    // it. It then re-enables input and clears m_expectedPosition so the next
                    // OnEnter does not scroll again.
                    if( Math.Abs( ScrollOffsetY - m_autoScrollPosition ) < 1 || ScrollOffsetY < m_autoScrollPosition ) {
                        ScrollOffsetY = -m_autoScrollPosition;
                        m_autoScrollInProgress = false;
                        Enable = true;
                        m_verticalDirection = 0;
                        m_expectedPosition = -1;
                    }
                }
                // Also runs on the finishing frame, but with direction 0 it adds nothing.
                ChangeYOffset( dt * m_verticalDirection * SCROLL_SPEED, true );
            }
            base.OnUpdate( dt );
        }

        public override bool OnTouch( TouchEvent touchEvent ) {
            //If auto is enabled and auto is in progress
            if (m_autoScrollInProgress )
            {
                // Marks the touch so its moves and release are dropped too, even after the
                // auto-scroll ends.
                m_touchedDuringAutoScroll = true;
                return false;
            }

            return base.OnTouch( touchEvent );
        }

        public override bool OnMove( TouchEvent touchEvent ) {
            //If auto is enabled and auto is in progress
            if (m_autoScrollInProgress || m_touchedDuringAutoScroll)
            {
                return false;
            }
            
            return base.OnMove( touchEvent );
        }

        public override bool OnRelease( TouchEvent touchEvent ) {
            //If auto is enabled and auto is in progress
            if (m_autoScrollInProgress || m_touchedDuringAutoScroll)
            {
                // Clearing the mark on release lets the next touch be handled normally.
                m_touchedDuringAutoScroll = false;
                return false;
            }

            return base.OnRelease( touchEvent );
        }

        public override void OnKeyPressed( Keys key )
        {
            if (!Visible || !Enable || m_autoScrollInProgress)
            {
                // Also set when hidden or disabled, so the matching release is swallowed.
                m_pressedDuringAutoScroll = true;
                return;
            }

            if ( InputManager.KEYBOARD_NAVIGATION.IsUpKey( key ) )
            {
                // Up and down add -1 or +1 and are clamped, so holding both keys cancels to 0.
                m_verticalDirection--;
                m_verticalDirection = Tools.Clamp( m_verticalDirection, -1, 1 );

                m_navigationKeyPressedNum++;
            }
            else if ( InputManager.KEYBOARD_NAVIGATION.IsDownKey( key ) )
            {
                m_verticalDirection++;
                m_verticalDirection = Tools.Clamp( m_verticalDirection, -1, 1 );

                m_navigationKeyPressedNum++;
            }
        }
        
        public override void OnKeyReleased( Keys key )
        {
            if (!Visible || !Enable || m_autoScrollInProgress || m_pressedDuringAutoScroll)
            {
                m_pressedDuringAutoScroll = false;
                return;
            }

            // A release undoes its key's press. Example: holding up gives -1, pressing down gives
            // 0, and releasing up then gives 1.
            if( m_navigationKeyPressedNum > 0 && InputManager.KEYBOARD_NAVIGATION.IsUpKey(key))
            {
                m_verticalDirection++;
                m_verticalDirection = Tools.Clamp( m_verticalDirection, -1, 1 );

                m_navigationKeyPressedNum--;
            }
            else if (m_navigationKeyPressedNum > 0 && InputManager.KEYBOARD_NAVIGATION.IsDownKey(key) )
            {
                m_verticalDirection--;
                m_verticalDirection = Tools.Clamp( m_verticalDirection, -1, 1 );

                m_navigationKeyPressedNum--;
            }
        }
    }
}
