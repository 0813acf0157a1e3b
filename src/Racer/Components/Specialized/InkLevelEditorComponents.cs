/*
 * Scrolls a vertical list of level editor components. While enabled and visible it moves by
 * m_verticalDirection at 500 pixels per second, updates the inner component after the base, and
 * forwards key press, hold and release to it. When hidden or disabled, updates and keys are all
 * dropped.
 */
using GameEngine.Engine;
using GameEngine.Engine.input;

namespace GameEngine.Racer.Components.Specialized {
    class InkLevelEditorComponents : InkScrollable {
        private const float SCROLL_SPEED = 500f; //Distance per second in pixels

        int m_verticalDirection;

        public InkLevelEditorComponents( InkObject parent, InkDecriptor decriptor ) : base( parent, decriptor ) {
            EnableHorizontalScroll( false );
        }

        public override void OnUpdate( float dt ) {
            //If input from player is disabled
            if( !Enable || !Visible ) {
                return;
            }

            //Update gameplay items
            if( m_verticalDirection != 0 ) {
                // Direction times speed times seconds: direction 1 at dt 0.02 moves 10 pixels.
                ChangeYOffset( dt * m_verticalDirection * SCROLL_SPEED, true );
            }

            base.OnUpdate( dt );
            m_currentScrollableComponent.OnUpdate( dt );
        }

        public override void OnKeyPressed( Microsoft.Xna.Framework.Input.Keys key ) {
            if (!Enable || !Visible) {
                return;
            }

            // Keys go to the inner component rather than to this scroller's own handlers.
            m_currentScrollableComponent.OnKeyPressed( key );
        }

        public override void OnKeyHold( Microsoft.Xna.Framework.Input.Keys key ) {
            if (!Enable || !Visible) {
                return;
            }

            m_currentScrollableComponent.OnKeyHold( key );
        }

        public override void OnKeyReleased( Microsoft.Xna.Framework.Input.Keys key ) {
            if (!Enable || !Visible)
            {
                return;
            }

            m_currentScrollableComponent.OnKeyReleased( key );
        }
    }
}
