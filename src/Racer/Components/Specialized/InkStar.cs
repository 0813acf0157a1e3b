/*
 * A touchable star that stands for one race and opens the race popup when tapped. It keeps an
 * image per colour and state and draws the one picked by the current colour and state. Colour
 * comes from star updates whose value matches this star's race id. A static id shared by every
 * star records which star is pressed, so only one press can be in progress at a time. On release,
 * the popup event is anchored above where the star was last drawn.
 */
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using Microsoft.Xna.Framework;

namespace GameEngine.Racer.Components.Specialized
{
    class InkStar : global::GameEngine.Racer.Components.InkTouchable
    {
        /// <summary>
        /// The state values index the second dimension of m_star, so EISS_NUM sets its size.
        /// </summary>
        private enum EInkStarState
        {
            EISS_UNKNOWN         = -1,

            EISS_IDLE            = 0,
            EISS_SELECTED        = 1,     

            EISS_NUM,
        }

        private EInkStarState m_starState;
        private EInkStarColor m_starColor;
        /// <summary>
        /// Indexed as [colour, state]; every cell is filled by either constructor.
        /// </summary>
        private global::GameEngine.Racer.Components.InkImage[,] m_star = new global::GameEngine.Racer.Components.InkImage[(int)EInkStarColor.EISC_NUM, (int)EInkStarState.EISS_NUM];
        private int m_value = -1;

        /// <summary>
        /// Shared by all stars: -1 means no star is pressed, otherwise it holds the m_value of the
        /// pressed star.
        /// </summary>
        private static int s_clickedId = -1;

        private GameEngine.Racer.Events.ButtonEvent m_raceSelectEvent;

        /// <summary>
        /// Set on each draw; ButtonReleased uses them to place the popup.
        /// </summary>
        private float m_currentStarPositionX;
        private float m_currentStarPositionY;

        /// <summary>
        /// Copy constructor: takes the source's race id and builds its own images at the source's
        /// size.
        /// </summary>
        public InkStar(InkObject parent, InkStar star) : base(parent, star)
        {
            m_value = star.m_value;
            for (EInkStarColor k = EInkStarColor.EISC_RED; k < EInkStarColor.EISC_NUM; ++k)
            {
                for (EInkStarState l = EInkStarState.EISS_IDLE; l <InkStar.EInkStarState.EISS_NUM; ++l)
                {

                    // Image list entries from ILC_STAR_IDLE upward follow the state order, idle
                    // then selected, with the colour as variant.
                    m_star[(int)k, (int)l] = new global::GameEngine.Racer.Components.InkImage(this, ImageConstants.GetImage(ImageListConstants.ILC_STAR_IDLE + (int)l, (int)k), false);
                    m_star[(int)k, (int)l].Height = star.Height;
                    m_star[(int)k, (int)l].Width = star.Width;
                    m_star[(int)k, (int)l].Rescale();
                }
            }
            CreateTooltip();
            // The star with value FINAL_RACE_ID (36) starts in the selected state.
            if (m_value == SaveGame.FINAL_RACE_ID)
            {
                m_starState = EInkStarState.EISS_SELECTED;
            }
            // CreateTooltip has already built this event; building it again here replaces that one
            // and sets its attachment direction again.
            m_raceSelectEvent = new ButtonEvent(EInkPressAction.EIPA_SHOW_POPUP, ScreenEnum.SE_POPUP_RACE, m_value, false);
            m_raceSelectEvent.ButtonAttachmentDirection = EInkAttachmentDirection.EIAP_UP;
        }

        public InkStar(InkObject parent, global::GameEngine.Racer.Components.InkDecriptor decriptor, bool disabled = false) : base(parent, decriptor)
        {
            // If the label does not parse, TryParse leaves 0, which the decrement makes -1; a
            // label of "5" gives race id 4.
            int.TryParse(decriptor.m_label, out m_value);
            m_value--;

            for (EInkStarColor k = EInkStarColor.EISC_RED; k < EInkStarColor.EISC_NUM; ++k)
            {
                for (EInkStarState l = EInkStarState.EISS_IDLE; l < EInkStarState.EISS_NUM; ++l)
                {
                    m_star[(int)k, (int)l] = new global::GameEngine.Racer.Components.InkImage(this, ImageConstants.GetImage(ImageListConstants.ILC_STAR_IDLE + (int)l, (int)k), false);
                    m_star[(int)k, (int)l].Height = decriptor.Height;
                    m_star[(int)k, (int)l].Width = decriptor.Width;
                    m_star[(int)k, (int)l].Rescale();
                }
            }
            // A disabled star ignores presses, moves and releases, because each of those handlers
            // returns false when Enable is off.
            Enable = !disabled;
            CreateTooltip();
            if (m_value == SaveGame.FINAL_RACE_ID)
            {
                m_starState = EInkStarState.EISS_SELECTED;
            }
        }

        public void CreateTooltip()
        {
            // These positions leave out the parent offset until the first OnRenderTest overwrites
            // them with the full position.
            m_currentStarPositionX = X + AlignOffsetX;
            m_currentStarPositionY = Y + AlignOffsetY;

            m_raceSelectEvent = new ButtonEvent(EInkPressAction.EIPA_SHOW_POPUP, ScreenEnum.SE_POPUP_RACE, m_value, false);
            m_raceSelectEvent.ButtonAttachmentDirection = EInkAttachmentDirection.EIAP_UP;
        }

        public override void OnEnter()
        {
            // Clears the shared press id, so entering or leaving cancels a press on any star, not
            // only this one.
            ButtonReset();
        }

        public override void OnLeave()
        {
            ButtonReset();
        }

        public override void OnRenderTest(float x = 0, float y = 0)
        {
            if (!Visible)
                return;

            // Draws only when the colour value is not negative and the image for that colour and
            // state exists.
            if ((int)this.m_starColor > -1 &&
                   this.m_star[(int)this.m_starColor, (int)this.m_starState] != null)
            {
                m_currentStarPositionX = x + X + AlignOffsetX;
                m_currentStarPositionY = y + Y + AlignOffsetY;

                this.m_star[(int)this.m_starColor, (int)this.m_starState].OnRenderTest(m_currentStarPositionX,
                                                                                       m_currentStarPositionY);
            }
        }

        public override bool HandleEvent(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_STAR)
            {
                // Only the star whose race id matches takes the new colour; every other star
                // ignores the update.
                if (this.m_value == valueUpdate.m_intValue)
                {
                    m_starColor = valueUpdate.m_starColor;
                }
            }
            else if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_STAR_RELEASE)
            {
                if (m_value == valueUpdate.m_intValue)
                {
                    // The release update for this star's id clears the shared press id.
                    s_clickedId = -1;
                }
            }
            return true;
        }

        public override bool OnTouch(GameEngine.Engine.input.TouchEvent touchEvent)
        {
            if (!Visible || !Enable)
                return false;

            // A press starts only while no star at all is pressed.
            if (IsTouched(touchEvent) && s_clickedId == -1)
            {
                ButtonPressed();
                return true;
            }
            return false;
        }

        public override bool OnMove(GameEngine.Engine.input.TouchEvent touchEvent)
        {
            if (!Visible || !Enable)
                return false;

            // Moves are taken only by the star that holds the press.
            if (IsTouched(touchEvent) && s_clickedId == m_value)
            {
                return true;
            }
            return false;
        }

        public override bool OnRelease(GameEngine.Engine.input.TouchEvent touchEvent)
        {
            if (!Visible || !Enable)
                return false;

            // Release does not call IsTouched, so lifting the finger off the star still fires the
            // popup when this star holds the press.
            if (s_clickedId == m_value)
            {
                if (ButtonReleased())
                {
                    return true;
                }
            }
            return false;
        }

        public override void SetScale(float newScale)
        {
            // Scales this star's size and position, then the images for both states of every
            // colour.
            Width *= newScale;
            Height *= newScale;

            X *= newScale;
            Y *= newScale;

            for (EInkStarColor k = EInkStarColor.EISC_RED; k < EInkStarColor.EISC_NUM; ++k)
            {
                m_star[(int)k, (int)EInkStarState.EISS_IDLE].SetScale(newScale);
                m_star[(int)k, (int)EInkStarState.EISS_SELECTED].SetScale(newScale);
            }
        }

        public override void SetAlpha(float alpha)
        {
            for (EInkStarColor k = EInkStarColor.EISC_RED; k < EInkStarColor.EISC_NUM; ++k)
            {
                m_star[(int)k, (int)EInkStarState.EISS_IDLE].SetAlpha(alpha);
                m_star[(int)k, (int)EInkStarState.EISS_SELECTED].SetAlpha(alpha);
            }
        }

        protected override void ButtonPressed()
        {
            s_clickedId = m_value;
        }

        protected override void ButtonReset()
        {
            s_clickedId = -1;
        }

        protected override bool ButtonReleased()
        {
            if (m_raceSelectEvent != null)
            {
                // The anchor sits half a width left of and 0.8 of a height above the star's drawn
                // position; for a star at (100, 200) that is 40 wide and 50 high, it is (80, 160).
                m_raceSelectEvent.ButtonAttachmentPoint = new Vector2(m_currentStarPositionX - this.Width / 2,
                                              m_currentStarPositionY - this.Height * 0.8f);
            
                Globals.s_soundManager.PlaySfx(MainMenuState.s_click, false);
                Globals.s_eventManager.DispatchEvent(m_raceSelectEvent);
            }
            // The press is cleared even when there is no event to send.
            s_clickedId = -1;
            return true;
        }
    }
}
