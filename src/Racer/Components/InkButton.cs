/*
 * Draws a clickable, optionally keyboard-navigable button that shows one image layer per
 * press/selection state. When released, it dispatches one of two ButtonEvents. Layers come from
 * the component loader by label plus a suffix. Subtarget buttons get their own layer copies tagged
 * with this button's EventTargetId. Touch and key input go through ButtonPressed, ButtonReleased
 * and ButtonReset, which move the state between the plain and pressed forms and shift Y down 12
 * units for the pressed look. ValueUpdateEvents pick which press action is used and control
 * visibility, enabling and selection.
 */
using GameEngine.Racer.Events;
using GameEngine.Engine.input;


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;


namespace GameEngine.Racer.Components
{
    class InkButton : InkNavigable
    {
        /// <summary>
        /// Event dispatched on release while m_pressActionType is EIPAT_STANDARD; the constructors
        /// always create it.
        /// </summary>
        private ButtonEvent m_pressAction;
        /// <summary>
        /// Alternate event used while m_pressActionType is EIPAT_EMPTY; it stays null when the
        /// descriptor leaves it EIPA_NOT_DEFINED, and then releases in empty mode dispatch nothing.
        /// </summary>
        private ButtonEvent m_pressActionEmpty;
        
        /// <summary>
        /// One layer per EInkButtonState, indexed by the state's integer value; the two selected
        /// slots are filled only for navigable buttons, and all slots stay null when there is no
        /// label.
        /// </summary>
        protected InkLayer[] m_buttons = new InkLayer[(int)EInkButtonState.EIBS_NUM];
        protected EInkPressActionType m_pressActionType;

        /// <summary>
        /// When not EIAP_NONE, each dispatched event also carries this direction and the matching
        /// edge point from GetAttachmentPoint.
        /// </summary>
        private EInkAttachmentDirection m_buttonAttachmentDirection = EInkAttachmentDirection.EIAP_NONE;

        /// <summary>
        /// Key tests from the descriptor; a key for which either returns true presses and releases
        /// this button without needing selection.
        /// </summary>
        protected InkDecriptor.ConsoleButtonDelegate SpecialButtonDelegate;
        protected InkDecriptor.ConsoleButtonDelegate SecondarySpecialButtonDelegate;

        /// <summary>
        /// Set while the button is in a pressed state and cleared whenever that press ends.
        /// </summary>
        protected bool m_ignoreEvents;
        /// <summary>
        /// Records whether the layers are per-button copies tagged with this button's
        /// EventTargetId, so the copy constructor can repeat that.
        /// </summary>
        private bool m_subtarget;

        public InkButton(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor)
        {
            if (decriptor.m_subtarget)
            {
                m_subtarget = decriptor.m_subtarget;

                // Each layer is wrapped in a new InkLayer with the updatable and image copy flags,
                // so the tagging below acts on this button's own layers.
                m_buttons[0] = new InkLayer(this, Globals.s_compLoader.GetButton(decriptor.m_label), InkLayer.InkUpdatables() | InkLayer.InkImages());
                m_buttons[1] = new InkLayer(this, Globals.s_compLoader.GetButton(decriptor.m_label + "_press"), InkLayer.InkUpdatables() | InkLayer.InkImages());
                
                if (m_navigable)
                {
                    m_buttons[2] = new InkLayer(this, Globals.s_compLoader.GetButton(decriptor.m_label + "_selected"), InkLayer.InkUpdatables() | InkLayer.InkImages());
                    m_buttons[3] = new InkLayer(this, Globals.s_compLoader.GetButton(decriptor.m_label + "_selected_press"), InkLayer.InkUpdatables() | InkLayer.InkImages());                    
                }

                // Wraps every filled slot once more with the same copy flags before tagging.
                CloneInternals(InkLayer.InkUpdatables() | InkLayer.InkImages());

                // Tags only the slots filled above: all four for navigable buttons, idle and press
                // otherwise.
                for (EInkButtonState state = 0; state < EInkButtonState.EIBS_NUM; ++state)
                {
                    if (m_navigable || (state != EInkButtonState.EIBS_SELECTED && state != EInkButtonState.EIBS_SELECTED_PRESS))
                    {
                        m_buttons[(int)state].SetSubtarget(EventTargetId);
                    }
                }
            }
            else
            {
                if (decriptor.m_label != null && decriptor.m_label.Length > 0)
                {
                    // Without subtargets the loader's layers are stored as returned, with no copy.
                    m_buttons[0] = Globals.s_compLoader.GetButton(decriptor.m_label);
                    m_buttons[1] = Globals.s_compLoader.GetButton(decriptor.m_label + "_press");

                    if (m_navigable)
                    {
                        m_buttons[2] = Globals.s_compLoader.GetButton(decriptor.m_label + "_selected");
                        m_buttons[3] = Globals.s_compLoader.GetButton(decriptor.m_label + "_selected_press");
                    }
                }
            }

            // The standard action is built unconditionally, and CheckTraits at the end reads it.
            m_pressAction = new ButtonEvent(decriptor.m_pressAction, Globals.s_compLoader.GetScreenId(decriptor.m_pressActionSVG), EventTargetId);

            if (decriptor.m_pressActionEmpty != EInkPressAction.EIPA_NOT_DEFINED)
            {
                m_pressActionEmpty = new ButtonEvent(decriptor.m_pressActionEmpty, Globals.s_compLoader.GetScreenId(decriptor.m_pressActionEmptySVG), EventTargetId);

                // Having an empty action makes the button start in empty mode, until a VUT_BOOL
                // update switches it.
                m_pressActionType = EInkPressActionType.EIPAT_EMPTY;
            }

            if (m_targetVisibility == EInkEventTargetVisibility.EIETV_HIDE)
            {
                Visible = false;
            }

            if (decriptor.m_consoleButton != null)
            {
                SpecialButtonDelegate = decriptor.m_consoleButton;
            }

            if (decriptor.m_secondaryConsoleButton != null)
            {
                SecondarySpecialButtonDelegate = decriptor.m_secondaryConsoleButton;
            }

            m_buttonAttachmentDirection = decriptor.m_attachmentDirection;

            // Runs last because it needs m_pressAction to exist.
            CheckTraits();
        }

        /// <summary>
        /// Copies another button; each filled layer is copied with the copy flags only when the
        /// source is a subtarget button.
        /// </summary>
        public InkButton(InkObject parent, InkButton inkButton) : base(parent, inkButton)
        {
            for (EInkButtonState state = 0; state < EInkButtonState.EIBS_NUM; ++state)
            {
                if (m_navigable || (state != EInkButtonState.EIBS_SELECTED && state != EInkButtonState.EIBS_SELECTED_PRESS))
                {
                    m_buttons[(int)state] = new InkLayer(this, inkButton.m_buttons[(int)state], inkButton.m_subtarget ? InkLayer.InkUpdatables() | InkLayer.InkImages() : 0);
                }
            }

            if (inkButton.m_subtarget)
            {
                m_subtarget = inkButton.m_subtarget;

                for (EInkButtonState state = 0; state < EInkButtonState.EIBS_NUM; ++state)
                {
                    if (m_navigable || (state != EInkButtonState.EIBS_SELECTED && state != EInkButtonState.EIBS_SELECTED_PRESS))
                    {
                        m_buttons[(int)state].SetSubtarget(EventTargetId);
                    }
                }
            }

            // A copy always starts idle, whatever state the source was in.
            m_currentState = EInkButtonState.EIBS_IDLE;

            // The copied events carry the source button's screen and event target, while the
            // descriptor constructor uses this button's EventTargetId.
            m_pressAction = new ButtonEvent(inkButton.m_pressAction.PressAction, inkButton.m_pressAction.Screen, inkButton.m_pressAction.EventTarget);

            if (inkButton.m_pressActionEmpty != null)
            {
                m_pressActionEmpty = new ButtonEvent(inkButton.m_pressActionEmpty.PressAction, inkButton.m_pressActionEmpty.Screen, inkButton.m_pressActionEmpty.EventTarget);

                // Set from whether the source has an empty action, not from the source's current
                // mode.
                m_pressActionType = EInkPressActionType.EIPAT_EMPTY;
            }

            if (m_targetVisibility == EInkEventTargetVisibility.EIETV_HIDE)
            {
                Visible = false;
            }

            if (inkButton.SpecialButtonDelegate != null)
            {
                // The delegates are the same references as the source's, so both buttons match the
                // same keys.
                SpecialButtonDelegate = inkButton.SpecialButtonDelegate;
            }

            if (inkButton.SecondarySpecialButtonDelegate != null)
            {
                SecondarySpecialButtonDelegate = inkButton.SecondarySpecialButtonDelegate;
            }

            m_buttonAttachmentDirection = inkButton.m_buttonAttachmentDirection;

            CheckTraits();
        }

        /// <summary>
        /// Replaces each filled slot with a new InkLayer built from the one there, passing
        /// copyCodes through; the selected slots are skipped for non-navigable buttons.
        /// </summary>
        protected void CloneInternals(int copyCodes = 0)
        {
            for (EInkButtonState state = 0; state < EInkButtonState.EIBS_NUM; ++state)
            {
                if (m_navigable || (state != EInkButtonState.EIBS_SELECTED && state != EInkButtonState.EIBS_SELECTED_PRESS))
                {
                    m_buttons[(int)state] = new InkLayer(this, m_buttons[(int)state], copyCodes);
                }
            }
        }

        /// <summary>
        /// Maps the press action to a navigation trait; actions not listed here set none.
        /// </summary>
        protected override void CheckTraits()
        {
            EInkPressAction inkPressAction = m_pressAction.PressAction;
            switch (inkPressAction)
            {
                case EInkPressAction.EIPA_GOTO_SCREEN:
                case EInkPressAction.EIPA_GOTO_BACK_SCREEN:
                case EInkPressAction.EIPA_SAVE_AND_BACK_SCREEN:
                case EInkPressAction.EIPA_BACK_SCREEN:
                case EInkPressAction.EIPA_GOTO_SCREEN_TAB:
                case EInkPressAction.EIPA_GOTO_TAB_LEFT:
                case EInkPressAction.EIPA_GOTO_TAB_RIGHT:
                    SetTrait(InkNavigableTraits.ChangeScreen);
                    break;
                case EInkPressAction.EIPA_CAR_NEXT:
                case EInkPressAction.EIPA_CAR_PREVIOUS:
                    SetTrait(InkNavigableTraits.ChangeCar);
                    break;
                case EInkPressAction.EIPA_CAR_BUY:
                case EInkPressAction.EIPA_CAR_NITRO:
                case EInkPressAction.EIPA_CAR_RADAR:
                case EInkPressAction.EIPA_CAR_REPAIR:
                case EInkPressAction.EIPA_CAR_UPGRADE:
                case EInkPressAction.EIPA_CAR_REFUEL:
                    SetTrait(InkNavigableTraits.UpdateCar);
                    break;
                case EInkPressAction.EIPA_SHOW_POPUP:
                    // A plain popup counts as instant only for the options screen.
                    if (m_pressAction.Screen == ScreenEnum.SE_OPTIONS)
                    {
                        SetTrait(InkNavigableTraits.InstantPopup);
                    }                    
                    break;
                case EInkPressAction.EIPA_SHOW_POPUP_INSTANTLY:
                    // Only the car info and car paint popups get the instant trait; other screens
                    // set nothing.
                    switch (m_pressAction.Screen)
                    {
                        case ScreenEnum.SE_POPUP_CAR_INFO:
                        case ScreenEnum.SE_POPUP_CAR_PAINT:
                            SetTrait(InkNavigableTraits.InstantPopup);
                            break;
                    }
                    break;
                case EInkPressAction.EIPA_RACE_RESTART:
                case EInkPressAction.EIPA_RACE_CONTINUE_FUEL:
                case EInkPressAction.EIPA_RACE_CONTINUE_REPAIR:
                case EInkPressAction.EIPA_RACE_QUIT:
                    // Race restart, continue and quit share the SpecialButton trait.
                    SetTrait(InkNavigableTraits.SpecialButton);
                    break;
            }
        }

        /// <summary>
        /// Hidden or disabled buttons neither update nor run base logic, and only the layer for the
        /// current state is advanced.
        /// </summary>
        public override void OnUpdate(float dt)
        {
            if (!Visible || !Enable) return;

            base.OnUpdate(dt);

            if (m_buttons[(int)m_currentState] != null)
            {
                m_buttons[(int)m_currentState].OnUpdate(dt); 
            }            
        }

        public override void OnLeave()
        {
            base.OnLeave();

            // Leaving while held undoes the pressed offset without dispatching the action.
            ButtonReset();
        }

        /// <summary>
        /// The layer is drawn at the parent offset plus this button's position and alignment
        /// offset; a null slot draws nothing.
        /// </summary>
        public override void OnRenderTest(float x = 0, float y = 0)
        {
            if (!Visible) return;

            if (m_buttons[(int)m_currentState] != null)
            {
                m_buttons[(int)m_currentState].OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
            }
        }

        /// <summary>
        /// Same as the overload above, with the clip rectangle passed unchanged to the layer.
        /// </summary>
        public override void OnRenderTest(float x, float y, float clipRectX, float clipRectY, float clipRectW, float clipRectH)
        {
            if (!Visible) return;

            if (m_buttons[(int)m_currentState] != null)
            {
                m_buttons[(int)m_currentState].OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY, clipRectX, clipRectY, clipRectW, clipRectH);
            }
        }

        /// <summary>
        /// VUT_BOOL chooses the action: false means standard, true means empty, and only this case
        /// defers its result to the base class; every other type returns true.
        /// </summary>
        public override bool HandleEvent(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_BOOL)
            {
                if (valueUpdate.m_boolValue == false)
                {
                    m_pressActionType = EInkPressActionType.EIPAT_STANDARD;
                }
                else
                {
                    m_pressActionType = EInkPressActionType.EIPAT_EMPTY;
                }

                return base.HandleEvent(valueUpdate);
            }
            else if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE)
            {
                Visible = valueUpdate.m_boolValue;
            }
            else if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE_AND_SELECT)
            {
                // Showing selects the button; hiding unselects it only if it was selected.
                Visible = valueUpdate.m_boolValue;
                if (valueUpdate.m_boolValue)
                {
                    Select();
                }
                else if (IsSelected())
                {
                    Unselect();
                }
            }
            else if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_ENABLE)
            {
                SetEnable(valueUpdate.m_boolValue);
            }
            else if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_BTN_FORCE_SET_SELECT)
            {
                // Forces selection on or off without touching visibility.
                if (valueUpdate.m_boolValue)
                {
                    Select();
                }
                else
                {
                    Unselect();
                }
            }

            return true;
        }

        /// <summary>
        /// Only VUT_VISIBLE_AND_SELECT is handled here, and base handling always follows.
        /// </summary>
        public override bool HandleGroupEvent(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE_AND_SELECT)
            {
                Visible = valueUpdate.m_boolValue;
                if (valueUpdate.m_boolValue)
                {
                    Select();
                }
                else if (IsSelected())
                {
                    Unselect();
                }
            }

            return base.HandleGroupEvent(valueUpdate); ;
        }

        public override bool OnTouch(TouchEvent touchEvent)
        {
            if (!Visible || !Enable) return false;

            // A touch inside the button presses it; the action waits for the release.
            if (IsTouched(touchEvent))
            {
                ButtonPressed();

                return true;
            }
            return false;
        }

        public override bool OnMove(TouchEvent touchEvent)
        {
            if (!Visible || !Enable) return false;

            // While pressed, moves are consumed so other controls do not react to them.
            if (IsPressed())
            {
                return true;
            }

            return false;
        }

        public override bool OnRelease(TouchEvent touchEvent)
        {
            if (!Visible || !Enable) return false;

            // Returns true only if this release ended a press, so a release without a prior press
            // passes through.
            return ButtonReleased();
        }

        public override void OnKeyPressed(Keys key)
        {
            if (!Visible || !Enable) return;

            // The navigation A key presses only a selected, idle button.
            if (InputManager.KEYBOARD_NAVIGATION.IsAKey(key))
            {
                if (IsSelectedIdle())
                {
                    ButtonPressed();
                }
            }

            // A special key presses the button even if unselected. If it is also the A key on a
            // selected idle button, ButtonPressed runs twice; the second call runs
            // OnButtonPressedAction again but the state is already pressed, so Y is shifted once.
            if (IsSpecialButton(key))
            {
                ButtonPressed();
            }
        }

        public override void OnKeyReleased(Keys key)
        {
            if (!Visible || !Enable) return;

            if (InputManager.KEYBOARD_NAVIGATION.IsAKey(key))
            {
                // Releases only a button that is both selected and pressed.
                if (IsSelectedAndPressed())
                {
                    ButtonReleased();
                }
            }

            // A second ButtonReleased call in the same key release finds the state back at rest
            // and returns false, so the action is not dispatched twice.
            if (IsSpecialButton(key))
            {
                ButtonReleased();
            }
        }

        public override void SetAlpha(float alpha)
        {
            // Only slot 0 is checked; slot 1, and slots 2 and 3 when navigable, are expected to be
            // filled whenever slot 0 is.
            if (m_buttons[0] == null) return;

            m_buttons[0].SetAlpha(alpha);
            m_buttons[1].SetAlpha(alpha);
                        
            if (m_navigable)
            {
                m_buttons[2].SetAlpha(alpha);
                m_buttons[3].SetAlpha(alpha);
            }
        }

        public override void SetEnable(bool enable)
        {
            base.SetEnable(enable);
            if (m_buttons[0] != null)
            {
                // Only the idle layer receives the enable flag.
                m_buttons[0].SetEnable(enable);
            }
        }

        public override void SetGlow(bool glow)
        {
            if (m_buttons[0] == null) return;

            m_buttons[0].SetGlow(glow);
            m_buttons[1].SetGlow(glow);

            if (m_navigable)
            {
                m_buttons[2].SetGlow(glow);
                m_buttons[3].SetGlow(glow);
            }
        }

        /// <summary>
        /// The hook runs on every call, but the state and offset change only from idle or selected.
        /// For example, Y 100 becomes 112 and the state becomes EIBS_PRESS.
        /// </summary>
        protected override void ButtonPressed()
        {
            OnButtonPressedAction();

            if (m_currentState == EInkButtonState.EIBS_IDLE)
            {
                m_currentState = EInkButtonState.EIBS_PRESS;
                Y += 12;

                m_ignoreEvents = true;
            }
            else if (m_currentState == EInkButtonState.EIBS_SELECTED)
            {
                m_currentState = EInkButtonState.EIBS_SELECTED_PRESS;
                Y += 12;

                m_ignoreEvents = true;
            }
        }

        /// <summary>
        /// Ends a press without sound or action, taking the pressed state back to its plain form
        /// and Y back down by 12.
        /// </summary>
        protected override void ButtonReset()
        {
            if (m_currentState == EInkButtonState.EIBS_PRESS || m_currentState == EInkButtonState.EIBS_SELECTED_PRESS)
            {
                m_currentState = m_currentState == EInkButtonState.EIBS_PRESS ? EInkButtonState.EIBS_IDLE : EInkButtonState.EIBS_SELECTED;

                Y -= 12;

                m_ignoreEvents = false;
            }
        }

        /// <summary>
        /// Plays the click and dispatches the action before the state and Y are restored. For
        /// example, EIBS_SELECTED_PRESS with Y 112 becomes EIBS_SELECTED with Y 100.
        /// </summary>
        protected override bool ButtonReleased()
        {
            if (m_currentState == EInkButtonState.EIBS_PRESS || m_currentState == EInkButtonState.EIBS_SELECTED_PRESS)
            {
                Globals.s_soundManager.PlaySfx(MainMenuState.s_click);

                OnButtonReleasedAction();

                m_currentState = m_currentState == EInkButtonState.EIBS_PRESS ? EInkButtonState.EIBS_IDLE : EInkButtonState.EIBS_SELECTED;

                Y -= 12;

                m_ignoreEvents = false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Hook for subclasses, called at the start of every ButtonPressed.
        /// </summary>
        protected virtual void OnButtonPressedAction() { }

        protected virtual void OnButtonReleasedAction()
        {
            // Standard mode always dispatches m_pressAction; empty mode dispatches
            // m_pressActionEmpty only if it exists.
            if (m_pressActionType == EInkPressActionType.EIPAT_STANDARD)
            {
                if (m_buttonAttachmentDirection != EInkAttachmentDirection.EIAP_NONE)
                {
                    // The direction and point are written into the stored event object each time,
                    // so later dispatches reuse the latest values.
                    m_pressAction.ButtonAttachmentDirection = m_buttonAttachmentDirection;
                    m_pressAction.ButtonAttachmentPoint = GetAttachmentPoint();
                }

                Globals.s_eventManager.DispatchEvent(m_pressAction);

            }
            else
            {
                if (m_pressActionEmpty != null)
                {
                    if (m_buttonAttachmentDirection != EInkAttachmentDirection.EIAP_NONE)
                    {
                        m_pressActionEmpty.ButtonAttachmentDirection = m_buttonAttachmentDirection;
                        m_pressActionEmpty.ButtonAttachmentPoint = GetAttachmentPoint();
                    }

                    Globals.s_eventManager.DispatchEvent(m_pressActionEmpty); 
                }
            }
        }

        /// <summary>
        /// From a pressed state the base reset runs and the 12-unit offset is removed; from
        /// selected only the base reset runs; an idle button is left alone.
        /// </summary>
        public override void ResetToIdle()
        {
            if (m_currentState == EInkButtonState.EIBS_PRESS || m_currentState == EInkButtonState.EIBS_SELECTED_PRESS)
            {
                base.ResetToIdle();

                Y -= 12;

                m_ignoreEvents = false;
            }
            else if (m_currentState == EInkButtonState.EIBS_SELECTED)
            {
                base.ResetToIdle();
            }
        }

        /// <summary>
        /// Returns the midpoint of the chosen edge in real coordinates. For example, real position
        /// (10, 20) with Width 200 and Height 60 gives UP (110, 20), DOWN (110, 80), LEFT (10, 50)
        /// and RIGHT (210, 50). EIAP_NONE gives (0, 0).
        /// </summary>
        private Vector2 GetAttachmentPoint()
        {
            switch (m_buttonAttachmentDirection)
            {
                case EInkAttachmentDirection.EIAP_UP:
                    return new Vector2(GetRealX() + Width/2, GetRealY());
                case EInkAttachmentDirection.EIAP_DOWN:
                    return new Vector2(GetRealX() + Width / 2, GetRealY() + Height);
                case EInkAttachmentDirection.EIAP_LEFT:
                    return new Vector2(GetRealX(), GetRealY() + Height / 2);
                case EInkAttachmentDirection.EIAP_RIGHT:
                    return new Vector2(GetRealX() + Width, GetRealY() + Height/2);
                default:
                    return new Vector2();
            }
        }        

        protected bool IsSpecialButton(Keys key)
        {
            // While special input is locked, no key counts as special, so only the A key path can
            // press the button.
            if (Globals.s_dataController.IsSpecialInputLocked())
                return false;

            return (SpecialButtonDelegate != null && SpecialButtonDelegate(key)) ||
                   (SecondarySpecialButtonDelegate != null && SecondarySpecialButtonDelegate(key));            
        }        

        /// <summary>
        /// Layer for the current state; null when that slot was never filled.
        /// </summary>
        protected InkLayer ActiveButton
        {
            get { return m_buttons[(int)m_currentState]; }
            private set { }
        }
    }
}
