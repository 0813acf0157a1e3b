/*
 * Turns a button into a horizontal slider whose knob snaps to whole steps of an integer range and
 * reports the value through the event manager. SetRange fixes the scale and the pixels per step.
 * Touch drags, left/right keys and incoming value events all end the same way: they set
 * m_sliderCurrentStep, clamp it, move the knob's X to that step times m_sliderRange, and refresh
 * the label. Only user changes go through UpdateValue, which dispatches the new value to
 * m_targetId; values arriving in HandleEvent just move the knob. OnKeyPressed, OnUpdate and
 * OnKeyReleased share the key-repeat state.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ChaiFoxes.FMODAudio;
using GameEngine.Racer.Constants;

namespace GameEngine.Racer.Components
{
    class InkSliderButton : InkButton
    {
        /// <summary>
        /// Index of the knob's step counted from m_baseSliderMin; the shown and dispatched value is
        /// this times m_sliderStep plus m_baseSliderMin.
        /// </summary>
        private int m_sliderCurrentStep;
        /// <summary>
        /// m_baseSliderMin and m_baseSliderMax define the full scale set by SetRange; step 0 always
        /// means m_baseSliderMin.
        /// </summary>
        private int m_baseSliderMin;
        private int m_baseSliderMax;
        /// <summary>
        /// m_sliderMin and m_sliderMax are limiters inside the base scale that narrow the reachable
        /// steps without changing the knob geometry; e.g. base 0..100 step 10 with a limiter min of
        /// 20 stops the knob at step 2.
        /// </summary>
        private int m_sliderMin;
        private int m_sliderMax;
        private int m_sliderStep;
        /// <summary>
        /// Pixels per step, set in SetRange from the track width left over after the knob; it
        /// converts steps to X and drag positions back to steps.
        /// </summary>
        private float m_sliderRange;
        /// <summary>
        /// Last touch point, so OnMove can add only the finger's movement since the previous event.
        /// </summary>
        private Vector2 m_touchPosition;
        /// <summary>
        /// Unsnapped knob position that follows the finger while X only jumps between steps, so
        /// many small drag movements still add up to a step.
        /// </summary>
        private float m_sliderButtonRealPosition;

        enum EInkSliderValueType
        {
            EISV_DEFAULT,
            EISV_HIDDEN,
            EISV_SWITCH,
        }

        /// <summary>
        /// Chooses the label format used in SetSliderButtonText; SetType changes it from hidden.
        /// </summary>
        private EInkSliderValueType m_sliderValueType = EInkSliderValueType.EISV_HIDDEN;
        /// <summary>
        /// One label per button state, since each state's layer carries its own text object.
        /// </summary>
        private InkText[] m_sliderButtonTexts = new InkText[(int)EInkButtonState.EIBS_NUM];

        /// <summary>
        /// When true, left/right keys adjust the slider whenever it is selected and idle; when
        /// false, it first has to be pressed with the A key.
        /// </summary>
        private bool m_changeOnSelect;

        /// <summary>
        /// Seconds between repeated steps while a left/right key is held.
        /// </summary>
        private const float TIME_BETWEEN_CONTINOUOS_CHANGES = 0.3f;
        /// <summary>
        /// -1, 0 or 1: direction of key repeat, set on key press and cleared in MoveSlider when the
        /// matching key is released.
        /// </summary>
        private int m_continuousChangeDirection;
        private float m_continuousChangeLockTime;

        public InkSliderButton(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor)
        {
            for (EInkButtonState state = EInkButtonState.EIBS_IDLE; state < EInkButtonState.EIBS_NUM; state = (EInkButtonState)((int)state + 1))
            {
                // The last element of each state's layer is taken as that state's value label.
                m_sliderButtonTexts[(int)state] = (InkText)m_buttons[(int)state].m_elements[m_buttons[(int)state].m_elements.Count- 1].Value;
            }
        }

        public InkSliderButton(InkObject parent, InkSliderButton sliderButton) : base(parent, sliderButton)
        {
            for (EInkButtonState state = EInkButtonState.EIBS_IDLE; state < EInkButtonState.EIBS_NUM; state = (EInkButtonState)((int)state + 1))
            {
                m_sliderButtonTexts[(int)state] = (InkText)m_buttons[(int)state].m_elements[m_buttons[(int)state].m_elements.Count - 1].Value;
                // Copies the source's label and puts the copy into the layer in place of the
                // original, so this slider updates its own text and not the source's.
                m_sliderButtonTexts[(int)state] = new InkText(this, m_sliderButtonTexts[(int)state]);
                var key = m_buttons[(int)state].m_elements[m_buttons[(int)state].m_elements.Count - 1].Key;
                // KeyValuePair is immutable, so the list entry is replaced whole, keeping the same
                // key.
                m_buttons[(int)state].m_elements[m_buttons[(int)state].m_elements.Count - 1] =
                    new System.Collections.Generic.KeyValuePair<string, InkObject>(key, m_sliderButtonTexts[(int)state]);
                m_sliderButtonTexts[(int)state].Parent = m_buttons[(int)state];
            }
        }

        public override void OnUpdate(float dt)
        {
            base.OnUpdate(dt);
            if (m_continuousChangeDirection != 0)
            {
                if (!IsSelected())
                {
                    m_continuousChangeDirection = 0;
                }
                // The first repeat fires once the lock time set in OnKeyPressed runs out; holding
                // a key for 0.7 s gives repeats at 0.3 s and 0.6 s, plus the one step made on
                // release.
                m_continuousChangeLockTime -= dt;
                if (m_continuousChangeLockTime < 0)
                {
                    MoveSlider(m_continuousChangeDirection < 0 ? GameEngine.Engine.input.InputManager.KEYBOARD_NAVIGATION.Left : GameEngine.Engine.input.InputManager.KEYBOARD_NAVIGATION.Right);
                    m_continuousChangeLockTime = TIME_BETWEEN_CONTINOUOS_CHANGES;
                }
            }
        }

        public override void OnRenderTest(float x = 0, float y = 0)
        {
            if (!Visible)
            {
                return;
            }

            base.OnRenderTest(x, y);
        }

        public override bool OnTouch(GameEngine.Engine.input.TouchEvent touchEvent)
        {
            if(!Visible || !Enable)
            {
                return false;
            }

            if (IsTouched(touchEvent))
            {
                ButtonPressed();
                // Centres the knob under the finger; CalculateSlideButtonPosition snaps it and
                // sends the value only if the step changes.
                m_sliderButtonRealPosition = touchEvent.Position.X - ActiveButton.Width / 2;
                CalculateSlideButtonPosition();
                m_touchPosition = touchEvent.Position;
                return true;
            }
            return false;
        }

        public override bool OnMove(GameEngine.Engine.input.TouchEvent touchEvent)
        {
            if (!Visible || !Enable)
            {
                return false;
            }
            // Adds the horizontal movement since the last event to the unsnapped position.
            m_sliderButtonRealPosition += touchEvent.Position.X - m_touchPosition.X;
            CalculateSlideButtonPosition();
            m_touchPosition = touchEvent.Position;
            return true;
        }

        public override bool OnRelease(GameEngine.Engine.input.TouchEvent touchEvent)
        {
            if (!Visible || !Enable)
            {
                return false;
            }

            ButtonReleased();
            // Resets the unsnapped position to the snapped X so the next drag starts where the
            // knob is shown.
            m_sliderButtonRealPosition = X;
            return true;
        }

        public override void OnKeyPressed(Keys key)
        {
            if (!Visible || !Enable)
            {
                return;
            }

            // These two flags pick the mode given by m_changeOnSelect; at most one of them can be
            // true.
            bool changeOnSelect = m_changeOnSelect && IsSelectedIdle();
            bool changeOnPress = !m_changeOnSelect && IsSelectedAndPressed();
            if (GameEngine.Engine.input.InputManager.KEYBOARD_NAVIGATION.IsAKey(key) && IsSelectedIdle())
            {
                ButtonPressed();
            }
            if ((changeOnPress | changeOnSelect))
            {
                if(GameEngine.Engine.input.InputManager.KEYBOARD_NAVIGATION.IsLeftKey(key))
                {
                    m_continuousChangeDirection = -1;
                }
                else if(GameEngine.Engine.input.InputManager.KEYBOARD_NAVIGATION.IsRightKey(key))
                {
                    m_continuousChangeDirection = 1;
                }

                // Pressing only arms the repeat timer; the single step of a tap is made on release
                // in OnKeyReleased, so a tap shorter than the lock time moves exactly one step.
                if(m_continuousChangeDirection != 0)
                {
                    m_continuousChangeLockTime = TIME_BETWEEN_CONTINOUOS_CHANGES;
                }
            }
        }

        public override void OnKeyReleased(Keys key)
        {
            if (!Visible || !Enable)
            {
                return;
            }

            bool changeOnSelect = m_changeOnSelect && IsSelectedIdle();
            if ((!m_changeOnSelect && IsSelectedAndPressed()) | changeOnSelect)
            {
                // Makes the step for the released key and stops the repeat if the key matches the
                // held direction.
                MoveSlider(key, true);
            }
            if (GameEngine.Engine.input.InputManager.KEYBOARD_NAVIGATION.IsAKey(key) && IsSelectedAndPressed())
            {
                ButtonReleased();
            }
        }

        public override bool HandleEvent(GameEngine.Racer.Events.ValueUpdateEvent valueUpdate)
        {
            if(m_ignoreEvents)
            {
                return true;
            }

            if (valueUpdate.m_valueUpdateType == GameEngine.Racer.Events.ValueUpdateEvent.ValueUpdateType.VUT_INT)
            {
                int newValue = valueUpdate.m_intValue;
                // Out-of-scale values are clamped to the base range; the limiters are not applied
                // here.
                if (newValue < m_baseSliderMin)
                {
                    newValue = m_baseSliderMin;
                }
                if (newValue > m_baseSliderMax)
                {
                    newValue = m_baseSliderMax;
                }
                // Integer division snaps down: with base 0 and step 10, a value of 47 gives step 4
                // and the label shows 40. No event is dispatched back.
                m_sliderCurrentStep = (newValue- m_baseSliderMin) / m_sliderStep;
                UpdateSliderPosition();
            }
            else if (valueUpdate.m_valueUpdateType == GameEngine.Racer.Events.ValueUpdateEvent.ValueUpdateType.VUT_INT_SLIDER_MIN_LIMITER)
            {
                m_sliderMin = valueUpdate.m_intValue;
                // A new limiter can push the current step inside the new bounds before the knob is
                // redrawn.
                ClampSliderStep();
                UpdateSliderPosition();
            }
            else if (valueUpdate.m_valueUpdateType == GameEngine.Racer.Events.ValueUpdateEvent.ValueUpdateType.VUT_INT_SLIDER_MAX_LIMITER)
            {
                m_sliderMax = valueUpdate.m_intValue;
                ClampSliderStep();
                UpdateSliderPosition();
            }
            return true;
        }

        public void SetSliderButtonText(string text)
        {
            for (EInkButtonState state = EInkButtonState.EIBS_IDLE; state < EInkButtonState.EIBS_NUM; state = (EInkButtonState)((int)state + 1))
            {
                if (m_sliderButtonTexts[(int)state] != null)
                {
                    m_sliderButtonTexts[(int)state].SetText(text);
                }
            }
        }

        public void SetSliderButtonText()
        {
            switch (m_sliderValueType)
            {
                case EInkSliderValueType.EISV_DEFAULT:
                    // e.g. step 4 with step size 10 and base min 0 gives 40.
                    int value = (m_sliderCurrentStep * m_sliderStep + m_baseSliderMin);
                    SetSliderButtonText(value.ToString());
                    break;

                case EInkSliderValueType.EISV_SWITCH:
                    string str = "";
                    // Reads Off at step 0 regardless of m_baseSliderMin; any other step reads On.
                    if(m_sliderCurrentStep * m_sliderStep == 0)
                    {
                        str = Globals.s_textDict.GetStringByString("TEXT_OFF");
                    }
                    else
                    {
                        str = Globals.s_textDict.GetStringByString("TEXT_ON");
                    }
                    SetSliderButtonText(str);
                    break;
                case EInkSliderValueType.EISV_HIDDEN:
                    SetSliderButtonText("");
                    break;

                default:
                    break;
            }
        }

        public void SetRange(int min, int max, int step)
        {
            m_baseSliderMin = min;
            m_baseSliderMax = max;
            m_sliderMin = min;
            m_sliderMax = max;
            m_sliderStep = step;
            // Resets the knob to the first step; the limiters are reset to the full range above.
            m_sliderCurrentStep = 0;
            SetSliderButtonText();
            // e.g. a 300 px track with a 40 px knob and a range of 0..100 step 10 gives 260 / 10 =
            // 26 px per step. Width and ActiveButton.Width are taken as they are at call time.
            m_sliderRange = (Width - ActiveButton.Width) / ((float)(max - min)/(float)step);
        }

        private void CalculateSlideButtonPosition()
        {
            // Keeps the knob on the track, between 0 and the track width minus the knob width.
            m_sliderButtonRealPosition = GameEngine.Engine.Tools.Clamp(m_sliderButtonRealPosition, 0, Width - ActiveButton.Width);
            // Rounds to the nearest step: at 26 px per step, 40 px gives 1.54, so step 2, and the
            // knob jumps to X = 52.
            if(  (int)Math.Round(m_sliderButtonRealPosition / m_sliderRange) != m_sliderCurrentStep)
            {
                m_sliderCurrentStep = (int)Math.Round(m_sliderButtonRealPosition / m_sliderRange);
                ClampSliderStep();
                UpdateSliderPosition();
                UpdateValue(true);
            }
        }

        private void MoveSlider(Keys key, bool isRelease = false)
        {
            // Keys other than left/right leave the slider untouched.
            bool changed = false;
            if (GameEngine.Engine.input.InputManager.KEYBOARD_NAVIGATION.IsLeftKey(key))
            {
                changed = true;
                --m_sliderCurrentStep;
                if (isRelease && m_continuousChangeDirection == -1)
                {
                    m_continuousChangeDirection = 0;
                }
            }
            else if (GameEngine.Engine.input.InputManager.KEYBOARD_NAVIGATION.IsRightKey(key))
            {
                changed = true;
                ++m_sliderCurrentStep;
                if (isRelease && m_continuousChangeDirection == 1)
                {
                    m_continuousChangeDirection = 0;
                }
            }
            if(changed)
            {
                ClampSliderStep();
                UpdateSliderPosition();
                UpdateValue(changed);
            }
        }

        private void UpdateSliderPosition()
        {
            // Snaps the knob to the exact pixel of the current step.
            X = (m_sliderCurrentStep) * m_sliderRange;
            SetSliderButtonText();
        }

        private void UpdateValue(bool changed)
        {
            if (changed)
            {
                // These three targets also trigger the tinker achievement check.
                switch (m_targetId)
                {
                     case TargetConstantsId.TCI_UNITS_SLIDER:
                     case TargetConstantsId.TCI_MUSIC_AMOUNT:
                     case TargetConstantsId.TCI_SFX_AMOUNT:
                        GameEngine.Racer.Achievements.AchievementsChecker.TinkerUpdate();
                        break;
                }
                // Sends the value, not the step index, to the handlers registered for the target.
                Globals.s_eventManager.DispatchEvent(m_targetId, new GameEngine.Racer.Events.ValueUpdateEvent(m_sliderCurrentStep * m_sliderStep + m_baseSliderMin, GameEngine.Racer.Events.ValueUpdateEvent.ValueUpdateType.VUT_INT));
                Globals.s_soundManager.PlaySfx(MainMenuState.s_click);
            }
        }

        private void ClampSliderStep()
        {
            // Limiter bounds are turned into step indices by integer division relative to the base
            // min.
            m_sliderCurrentStep = GameEngine.Engine.Tools.Clamp(m_sliderCurrentStep, (m_sliderMin - m_baseSliderMin) / m_sliderStep, (m_sliderMax - m_baseSliderMin) / m_sliderStep);
        }

        public void SetType(EInkType type)
        {
            // Types other than the three slider kinds leave the current mode unchanged.
            switch(type)
            {
                case EInkType.EIK_SLIDER:
                    m_sliderValueType = EInkSliderValueType.EISV_DEFAULT;
                    break;
                case EInkType.EIK_SLIDER_HIDDEN:
                    m_sliderValueType = EInkSliderValueType.EISV_HIDDEN;
                    break;
                case EInkType.EIK_SLIDER_ONOFF:
                    m_sliderValueType = EInkSliderValueType.EISV_SWITCH;
                    break;                    
                default:
                    break;
            }
        }

        public void SetTarget(TargetConstantsId targetId)
        {
            // Unknown or empty targets are ignored and no handler is registered for them.
            if (targetId != TargetConstantsId.TCI_UNKNOWN && targetId != TargetConstantsId.TCI_EMPTY)
            {
                m_targetId = targetId;
                Globals.s_eventManager.RegisterUpdateHandler(m_targetId, HandleEvent, true);
            }
        }

        public void SetChangeOnSelect(bool changeOnSelect)
        {
            m_changeOnSelect = changeOnSelect;
        }
    }
}
