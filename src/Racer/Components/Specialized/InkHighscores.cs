/*
 * Shows a vertically scrolling list of highscore rows with one selected row, which can be moved by
 * keyboard or by touch. The constructor builds an inner layer from the first layer of a screen
 * looked up by the descriptor label, refreshes each highscore row and measures the row spacing
 * from the first two rows. m_offsetY is the shared scroll offset, kept between 0 and minus the
 * content overflow. Rendering, release hit-testing and keyboard centering all read it. Key
 * releases either recenter an off-screen selection or start a timed scroll that OnUpdate plays out
 * before moving the selection by one row. Touch drags scroll the list directly, and a short
 * release is treated as a tap forwarded to the rows.
 */
using System;
using System.Collections.Generic;
using GameEngine.Engine;
using GameEngine.Engine.input;
using GameEngine.Racer.Events;

namespace GameEngine.Racer.Components.Specialized {
    class InkHighscores : InkTouchable {
        protected const float MULTIPLIER = 0.7f;
        protected const float SPEED = 400f;

        /// <summary>
        /// Extra pixels added to the 20-pixel drag allowance under which a release still counts as
        /// a tap rather than a swipe.
        /// </summary>
        public static float s_touchLockThreshold;

        /// <summary>
        /// Inner layer holding the rows. Its element list is indexed by position, so
        /// CurrentPosition, GetPositionOfSelected and the scroll bounds all use indices into it and
        /// its Count.
        /// </summary>
        InkLayer m_inkScrollableComponent;
        InkHighscore m_selectedHighscore;
        int m_selectedHighscoreId;

        bool m_isTouched;

        /// <summary>
        /// Signed sum of the vertical drag actually applied since the touch began, after
        /// ChangeSwipeMoveOffset has clipped it.
        /// </summary>
        float m_cumulativeSwipeOffset;
        bool m_isSwiping;
        TouchEvent m_lastPosition;

        /// <summary>
        /// Y gap between the first two highscore rows; the scroll bound Count * gap - Height and
        /// the render skew both depend on it.
        /// </summary>
        float m_distanceBetweenTwoElements;
        /// <summary>
        /// Scroll offset, zero at the top and negative when scrolled down. Example: 10 elements,
        /// gap 50 and Height 200 give a range of -300 to 0.
        /// </summary>
        float m_offsetY;
        /// <summary>
        /// -1 or 1 while a keyboard scroll is running, 0 when idle; a nonzero value blocks touch
        /// and key input.
        /// </summary>
        int m_motionDir;

        /// <summary>
        /// Pixels, seconds and elapsed seconds of the running keyboard scroll, set by OnKeyReleased
        /// and consumed by OnUpdate.
        /// </summary>
        float m_motionDistance;
        float m_motionTime;
        float m_passedTime;

        public InkHighscores( InkObject parent, InkDecriptor decriptor ) : base( parent, decriptor ) {
            ScreenEnum screen = Globals.s_compLoader.GetScreenId( decriptor.m_label );
            m_inkScrollableComponent = new InkLayer( this, Globals.s_compLoader.GetScreen( screen ).m_layers[0].Value, InkLayer.InkStanding());
            m_inkScrollableComponent.Parent = this;

            float firstElementY = -1;
            float secondElementY = -1;

            foreach (KeyValuePair<string, InkObject> highscore in m_inkScrollableComponent.m_elements)
            {
                if (highscore.Value.ObjectType == EInkType.EIK_HIGHSCORE)
                {
                    ((InkHighscore)highscore.Value).UpdateHighscore();

                    // -1 marks a Y not found yet, so the first two highscore rows in list order
                    // supply the spacing; with fewer than two rows a -1 enters the subtraction.
                    if (firstElementY == -1)
                    {
                        firstElementY = highscore.Value.Y;
                    }
                    else if (secondElementY == -1)
                    {
                        secondElementY = highscore.Value.Y;
                    }
                }
            }

            SetDistanceBetweenTwoElements( secondElementY - firstElementY );

            // Element 0 must be an InkHighscore because the setter casts it, and the cast throws
            // otherwise.
            CurrentPosition = 0;
            m_selectedHighscore.Select();
        }

        public override bool HandleEvent( ValueUpdateEvent valueUpdate )
        {
            // Only info updates refresh the rows, but every event is reported as handled.
            if ( valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INFO )
            {
                //Update highscore list
                foreach( KeyValuePair<string, InkObject> highscore in m_inkScrollableComponent.m_elements )
                {
                    if ( highscore.Value.ObjectType == EInkType.EIK_HIGHSCORE )
                    {
                        ( ( InkHighscore )highscore.Value ).UpdateHighscore();
                    }
                }
            }

            return true;
        }

        public override void OnEnter() {
            // The old row is unselected before the reset so that only the first row ends up
            // selected after entering.
            if (m_selectedHighscore != null && m_selectedHighscore.IsSelected())
            {
                m_selectedHighscore.Unselect();
            }

            // Cancels any keyboard scroll left unfinished, then returns to the first row and the
            // top of the list.
            m_motionDir = 0;

            CurrentPosition = 0;
            m_selectedHighscore.Select();

            m_offsetY = 0;
        }

        public override void OnUpdate( float dt ) {
            //If input from player is disabled
            if (!Enable || !Visible)
            {
                return;
            }

            //Update gameplay items
            if ( m_motionDir != 0 ) {
                bool passMotionTime = false;

                //delta time in seconds
                float deltaTime = dt;
                
                // Clip the last step to the remaining time so the fractions add up to exactly 1
                // and the total shift equals m_motionDistance. Example: time 0.125 s at dt 0.05 s
                // gives steps of 0.05, 0.05, then 0.025.
                if ( m_passedTime + deltaTime > m_motionTime ) {
                    deltaTime = m_motionTime - m_passedTime;
                    passMotionTime = true;
                }

                float fraction = deltaTime / m_motionTime;

                // Direction 1 (down) makes the offset more negative, moving the rows up.
                m_offsetY -= ( m_motionDir * fraction * m_motionDistance );
                // Keeps the offset in its range; the negations let Clamp work on the positive
                // scroll depth.
                m_offsetY = -Tools.Clamp( -m_offsetY, 0, ( 1f * ( m_inkScrollableComponent.m_elements.Count * m_distanceBetweenTwoElements - Height ) ) );

                m_passedTime += deltaTime;

                // Only when the motion ends does the selection move one row and get selected
                // again, since it was unselected when the motion started.
                if( passMotionTime ) {
                    CurrentPosition += m_motionDir;

                    m_motionDir = 0;
                    m_selectedHighscore.Select();
                }
            }

            m_inkScrollableComponent.OnUpdate( dt );
            base.OnUpdate( dt );
        }

        public override void OnRenderTest( float x = 0, float y = 0 ) {
            //If element is not visible
            if (!Visible)
            {
                return;
            }

            // The skew shift grows by 20 for each row scrolled; with gap 50 and offset -100 it is
            // 40.
            m_inkScrollableComponent.OnHorizontalSkewRenderTest( -20f, x + X + AlignOffsetX, y + Y + AlignOffsetY, ( -20f * m_offsetY / m_distanceBetweenTwoElements ), m_offsetY );
        }

        /// <summary>
        /// Starts a possible tap or drag only if the touch lands on this component; touches are
        /// ignored while a keyboard scroll runs.
        /// </summary>
        public override bool OnTouch( TouchEvent touchEvent ) {
            //If input from player is disabled or visibility is off
            if (!Visible || !Enable || m_motionDir != 0)
            {
                return false;
            }

            m_cumulativeSwipeOffset = 0;
            m_isSwiping = false;

            m_isTouched = false;
            if (IsTouched(touchEvent))
            {
                m_lastPosition = new TouchEvent(touchEvent);
                m_isTouched = true;

                return true;
            }

            return false;
        }

        public override bool OnMove( TouchEvent touchEvent ) {
            if ((!Visible || !Enable) || (!m_isTouched) || m_motionDir != 0)
            {
                return false;
            }

            // A finger moving up gives a positive diff, and passing -diff lowers the offset so the
            // rows follow the finger.
            float diff = m_lastPosition.Position.Y - touchEvent.Position.Y;

            // Moves of one pixel or less are not applied, and because the last position still
            // updates below, they never accumulate either.
            if (Math.Abs(diff) > 1f)
            {
                m_isSwiping = true;
                ChangeSwipeMoveOffset( 0, -diff );
            }

            m_lastPosition = new TouchEvent(touchEvent);
            return false;
        }

        public override bool OnRelease( TouchEvent touchEvent ) {
            //If input from player is disabled or it is not anywhere on this header
            if (!Visible || !Enable || (!m_isTouched) || m_motionDir != 0)
            {
                return false;
            }

            bool returnValue = false;

            //Sending touch event to all items if it wasn't swipe
            if ( ( Math.Abs( m_cumulativeSwipeOffset ) < ( 20f + s_touchLockThreshold ) ) && ( IsTouched( touchEvent ) ) ) {
                if ( X != 0 || Y != 0 || AlignOffsetX != 0 || AlignOffsetY != 0 || m_offsetY != 0 ) {
                    // Shift the event into the layer's local space, scroll included, then shift it
                    // back afterwards so the caller's event keeps its coordinates.
                    touchEvent.RemoveOffset( X + AlignOffsetX, Y + AlignOffsetY + m_offsetY, true );
                }

                returnValue = m_inkScrollableComponent.OnRelease( touchEvent );

                if ( X != 0 || Y != 0 || AlignOffsetX != 0 || AlignOffsetY != 0 || m_offsetY != 0 ) {
                    touchEvent.AddOffset( X + AlignOffsetX, Y + AlignOffsetY + m_offsetY, true );
                }

                // For a handled tap, the old row is unselected and the row now reporting selected,
                // if any, becomes current and is centered; if none does, the old row is
                // reselected.
                if ( returnValue ) {
                    m_selectedHighscore.Unselect();

                    int currentIndex = GetPositionOfSelected();
                    if ( currentIndex != -1 ) {
                        CurrentPosition = currentIndex;
                        m_selectedHighscore.Select();

                        // The resulting offset is (Height - row height) / 2 - row Y, which puts
                        // the row in the middle of the view. Example: Y 400, row height 40, Height
                        // 200 gives -320, clamped to -300 with the bounds above.
                        float offsetY = ( -m_offsetY - m_selectedHighscore.Y ) + ( ( Height - m_selectedHighscore.Height ) / 2f );
                        m_offsetY += offsetY;
                        m_offsetY = -Tools.Clamp( -m_offsetY, 0, ( 1f * ( m_inkScrollableComponent.m_elements.Count * m_distanceBetweenTwoElements - Height ) ) );
                    } else {
                        m_selectedHighscore.Select();
                    }
                }
            }

            m_isTouched = false;
            m_isSwiping = false;
            m_cumulativeSwipeOffset = 0;

            return returnValue;
        }

        /// <summary>
        /// Ignored during a touch or while a timed scroll runs.
        /// </summary>
        public override void OnKeyReleased( Microsoft.Xna.Framework.Input.Keys key ) {
            //If input from player is disabled or it is not anywhere on this header or it is swipe
            if (!Visible || !Enable || m_isTouched || m_motionDir != 0)
            {
                return;
            }

            // The first three branches only recenter a selection lying wholly above, partly above,
            // or past the bottom of the view, and the key does nothing else.
            if (m_selectedHighscore.Y + m_selectedHighscore.Height <= -m_offsetY) {
                float offsetY = ( -m_offsetY - m_selectedHighscore.Y ) + ( ( Height - m_selectedHighscore.Height ) / 2f );
                m_offsetY += offsetY;
                m_offsetY = -Tools.Clamp( -m_offsetY, 0, ( 1f * ( m_inkScrollableComponent.m_elements.Count * m_distanceBetweenTwoElements - Height ) ) );
            } else if (m_selectedHighscore.Y + 1 < -m_offsetY && m_selectedHighscore.Y + m_selectedHighscore.Height > -m_offsetY) {
                float offsetY = ( -m_offsetY - m_selectedHighscore.Y ) + ( ( Height - m_selectedHighscore.Height ) / 2f );
                m_offsetY += offsetY;
                m_offsetY = -Tools.Clamp( -m_offsetY, 0, ( 1f * ( m_inkScrollableComponent.m_elements.Count * m_distanceBetweenTwoElements - Height ) ) );
            } else if (m_selectedHighscore.Y + m_selectedHighscore.Height > -m_offsetY + Height) {
                float offsetY = ( -m_offsetY - m_selectedHighscore.Y ) + ( ( Height - m_selectedHighscore.Height ) / 2f );
                m_offsetY += offsetY;
                m_offsetY = -Tools.Clamp( -m_offsetY, 0, ( 1f * ( m_inkScrollableComponent.m_elements.Count * m_distanceBetweenTwoElements - Height ) ) );
            } else if (InputManager.KEYBOARD_NAVIGATION.IsUpKey(key)) {
                if (CurrentPosition == m_inkScrollableComponent.m_elements.Count - 1 || CurrentPosition == 1) {
                    // With zero distance the 0.06 s motion only delays the selection change.
                    m_motionDistance = 0; //With one highscore no y offset is needed
                    m_motionTime = 0.06f;
                    m_motionDir = -1;
                    m_passedTime = 0;

                    m_selectedHighscore.Unselect();
                } else if (CurrentPosition == m_inkScrollableComponent.m_elements.Count - 2 || CurrentPosition == 2) {
                    // Distance is 2 * gap minus half the spare height, at a third of the one-row
                    // speed. Example: gap 50, Height 200, row height 40 gives 100 - 80 = 20 px
                    // over 0.15 s.
                    m_motionDistance = -((Height - m_selectedHighscore.Height) / 2f - m_distanceBetweenTwoElements * 2f); //With two highscores two start, with last, only possible y offset (which is in game last element -1)
                    m_motionTime = m_motionDistance / SPEED * 3;
                    m_motionDir = -1;
                    m_passedTime = 0;

                    m_selectedHighscore.Unselect();
                } else if (CurrentPosition > 2) {
                    m_motionDistance = m_distanceBetweenTwoElements; //We tried to go one up, that is y position of one upper element
                    // One row at SPEED: a gap of 50 takes 0.125 s.
                    m_motionTime = m_motionDistance / SPEED;
                    m_motionDir = -1;
                    m_passedTime = 0;

                    m_selectedHighscore.Unselect();
                }
            } else if (InputManager.KEYBOARD_NAVIGATION.IsDownKey(key)) {
                // Down mirrors up: positions 0 and Count-2 get zero distance, 1 and Count-3 the
                // partial distance, and lower ones a full row. In lists of three or more elements
                // the last position matches none, so the selection stops there.
                if (CurrentPosition == 0 || CurrentPosition == m_inkScrollableComponent.m_elements.Count - 2) {
                    m_motionDistance = 0; //With two highscores at the end, no y offset is needed
                    m_motionTime = 0.06f;
                    m_motionDir = 1;
                    m_passedTime = 0;

                    m_selectedHighscore.Unselect();
                } else if (CurrentPosition == 1 || CurrentPosition == m_inkScrollableComponent.m_elements.Count - 3) {
                    m_motionDistance = -((Height - m_selectedHighscore.Height) / 2f - m_distanceBetweenTwoElements * 2f); //With three highscores at the end, with no highscore at the beginning, only possible y offset
                    m_motionTime = m_motionDistance / SPEED * 3;
                    m_motionDir = 1;
                    m_passedTime = 0;

                    m_selectedHighscore.Unselect();
                } else if (CurrentPosition < m_inkScrollableComponent.m_elements.Count - 3) {
                    m_motionDistance = m_distanceBetweenTwoElements; //We tried to go one down, that is y position of one down element
                    m_motionTime = m_motionDistance / SPEED;
                    m_motionDir = 1;
                    m_passedTime = 0;

                    m_selectedHighscore.Unselect();
                }
            }
        }

        /// <summary>
        /// Clips y so the offset stays between 0 and -(Count * gap - Height), then adds only the
        /// clipped amount to both the offset and the swipe total. Example: offset -10 with y 25
        /// becomes y 10.
        /// </summary>
        public void ChangeSwipeMoveOffset( float x, float y ) {
			if (y > 0 && m_offsetY + y > 0) {
				//Make correction if offset is small enough to make it work properly
				y = -m_offsetY;
			} else if (y < 0 && m_offsetY + y < -1f * ( m_inkScrollableComponent.m_elements.Count * m_distanceBetweenTwoElements - Height ) ) {
				//Make correction if offset is small enough to make it work properly
				y = -1f * ( m_inkScrollableComponent.m_elements.Count * m_distanceBetweenTwoElements - Height ) - m_offsetY;
			}

			m_cumulativeSwipeOffset += y;
            m_offsetY += y;
        }
        
        void SetDistanceBetweenTwoElements( float distanceBetweenTwoElements ) {
            m_distanceBetweenTwoElements = distanceBetweenTwoElements;
        }

        int CurrentPosition {
            get {
                return m_selectedHighscoreId;
            }
            set {
                m_selectedHighscoreId = value;
                // Casts the element at that index, so every index set here must hold an
                // InkHighscore.
                m_selectedHighscore = ( InkHighscore )m_inkScrollableComponent.m_elements[m_selectedHighscoreId].Value;
            }
        }

        /// <summary>
        /// Returns the index of the first highscore row reporting itself selected, or -1 if none
        /// does.
        /// </summary>
        int GetPositionOfSelected() {
            for( int i = 0; i < m_inkScrollableComponent.m_elements.Count; i++ )
            {
                if( m_inkScrollableComponent.m_elements[i].Value.ObjectType == EInkType.EIK_HIGHSCORE )
                {
                    if (((InkHighscore)m_inkScrollableComponent.m_elements[i].Value).IsSelected())
                    {
                        return i;
                    }
                }
            }

            return -1;
        }
    }
}
