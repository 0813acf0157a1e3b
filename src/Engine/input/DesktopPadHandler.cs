/*
 * Turns the state of each connected gamepad, at indices below m_maxPadsCount, into an array of
 * keyboard keys. Each ProcessGamepadInput call rebuilds one shared list. Stick and D-pad
 * directions become the navigation config's direction keys as they are. Face buttons, triggers,
 * bumpers, stick clicks, Start and Back are first passed through the translator. Any reported key
 * marks the pad as active, and a disconnect clears that flag before the base class handles it. The
 * capabilities field is reused for each pad in turn and left describing the primary pad when the
 * call returns.
 */
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
using System.Linq;

namespace GameEngine.Engine.input {
    class DesktopPadHandler : BasePadHandler {

        /// <summary>
        /// Sixteen keys passed in the order the KeyboardNavigationConfig constructor takes them.
        /// ProcessGamepadInput reads its direction and button properties, and
        /// GetKeyboardNavigationConfig hands out this same instance.
        /// </summary>
        public static readonly KeyboardNavigationConfig KEYBOARD_NAVIGATION = new KeyboardNavigationConfig(
            Keys.A,
            Keys.D,
            Keys.W,
            Keys.S,
            Keys.Enter,
            Keys.Escape,
            Keys.N,
            Keys.R,
            Keys.D1,
            Keys.D3,
            Keys.Q,
            Keys.E,
            Keys.Z,
            Keys.C,
            Keys.C,
            Keys.Back
            );

        /// <summary>
        /// Built from two sixteen-key lists that are identical here, unlike in the Switch handler.
        /// Every button key is routed through its Translate before it is reported.
        /// </summary>
        public static KeyboardNavigationTranslator KEYBOARD_TRANSLATION = new KeyboardNavigationTranslator(
            Keys.A,
            Keys.D,
            Keys.W,
            Keys.S,
            Keys.Enter,
            Keys.Escape,
            Keys.N,
            Keys.R,
            Keys.D1,
            Keys.D3,
            Keys.Q,
            Keys.E,
            Keys.Z,
            Keys.C,
            Keys.C,
            Keys.Back,

            Keys.A,
            Keys.D,
            Keys.W,
            Keys.S,
            Keys.Enter,
            Keys.Escape,
            Keys.N,
            Keys.R,
            Keys.D1,
            Keys.D3,
            Keys.Q,
            Keys.E,
            Keys.Z,
            Keys.C,
            Keys.C,
            Keys.Back
            );

        /// <summary>
        /// Reused output buffer: it is cleared at the start of each ProcessGamepadInput and copied
        /// out with ToArray, so callers get their own array rather than this list.
        /// </summary>
        List<Keys> m_keysPressed = new List<Keys>();

        /// <summary>
        /// Registers with InputManager, then clears IsPadActive, so the pad starts inactive. Within
        /// this class, only a reported pad key sets it true again.
        /// </summary>
        public DesktopPadHandler() {
            InputManager.RegisterControllerHandler(this);
            IsPadActive = false;
        }

        public override KeyboardNavigationConfig GetKeyboardNavigationConfig() {
            return KEYBOARD_NAVIGATION;
        }

        /// <summary>
        /// Keys from all polled pads land in one list. Two pads holding A give two translated A
        /// entries. A stick held on a diagonal gives both a horizontal and a vertical key.
        /// </summary>
        protected override Keys[] ProcessGamepadInput() {
            
            m_keysPressed.Clear();

            for(int i = 0; i < m_maxPadsCount; ++i) {
                GamePadState padState = GamePad.GetState(i);

                // Capabilities are fetched per pad, so each Has check below applies to pad i and
                // not to the primary pad.
                m_gamePadCapabilities = GamePad.GetCapabilities(i);
                if(m_gamePadCapabilities.IsConnected) {
                    // A stick push strictly past 0.5 either way wins over the D-pad. For example,
                    // with Left.X = -0.7 and D-pad Right held, only Left is added, because this
                    // flag skips the D-pad left/right check.
                    bool skipYAxis = false;
                    if(m_gamePadCapabilities.HasLeftXThumbStick) {
                        if(padState.ThumbSticks.Left.X < -0.5f) {
                            skipYAxis = true;
                            m_keysPressed.Add(KEYBOARD_NAVIGATION.Left);
                        } else if(padState.ThumbSticks.Left.X > 0.5f) {
                            skipYAxis = true;
                            m_keysPressed.Add(KEYBOARD_NAVIGATION.Right);
                        }
                    }

                    if(!skipYAxis) {
                        if(m_gamePadCapabilities.HasDPadLeftButton || m_gamePadCapabilities.HasDPadRightButton) {
                            // Left is tested first, so if D-pad Left and Right both read pressed,
                            // only Left is reported.
                            if(padState.DPad.Left == ButtonState.Pressed) {
                                m_keysPressed.Add(KEYBOARD_NAVIGATION.Left);
                            } else if(padState.DPad.Right == ButtonState.Pressed) {
                                m_keysPressed.Add(KEYBOARD_NAVIGATION.Right);
                            }

                        }
                    }

                    // Same precedence for the vertical axis: Left.Y above 0.5 gives Up, below -0.5
                    // gives Down, and either one skips the D-pad up/down check.
                    bool skipXAxis = false;
                    if(m_gamePadCapabilities.HasLeftYThumbStick) {
                        if(padState.ThumbSticks.Left.Y > 0.5f) {
                            skipXAxis = true;
                            m_keysPressed.Add(KEYBOARD_NAVIGATION.Up);
                        } else if(padState.ThumbSticks.Left.Y < -0.5f) {
                            skipXAxis = true;
                            m_keysPressed.Add(KEYBOARD_NAVIGATION.Down);
                        }
                    }

                    if(!skipXAxis) {
                        if(m_gamePadCapabilities.HasDPadUpButton || m_gamePadCapabilities.HasDPadDownButton) {
                            if(padState.DPad.Up == ButtonState.Pressed) {
                                m_keysPressed.Add(KEYBOARD_NAVIGATION.Up);
                            } else if(padState.DPad.Down == ButtonState.Pressed) {
                                m_keysPressed.Add(KEYBOARD_NAVIGATION.Down);
                            }

                        }
                    }

                    // Buttons are reported as the translator's result for the config key, not as
                    // the config key itself. Each button is checked on its own, so several held
                    // buttons all appear.
                    if(m_gamePadCapabilities.HasAButton) {
                        if(padState.Buttons.A == ButtonState.Pressed) {
                            m_keysPressed.Add(KEYBOARD_TRANSLATION.Translate(KEYBOARD_NAVIGATION.A));
                        }
                    }

                    if(m_gamePadCapabilities.HasBButton) {
                        if(padState.Buttons.B == ButtonState.Pressed) {
                            m_keysPressed.Add(KEYBOARD_TRANSLATION.Translate(KEYBOARD_NAVIGATION.B));
                        }
                    }

                    if(m_gamePadCapabilities.HasAButton) {
                        if(padState.Buttons.X == ButtonState.Pressed) {
                            m_keysPressed.Add(KEYBOARD_TRANSLATION.Translate(KEYBOARD_NAVIGATION.X));
                        }
                    }

                    if(m_gamePadCapabilities.HasBButton) {
                        if(padState.Buttons.Y == ButtonState.Pressed) {
                            m_keysPressed.Add(KEYBOARD_TRANSLATION.Translate(KEYBOARD_NAVIGATION.Y));
                        }
                    }

                    // Triggers are analog and count as pressed only above 0.5.
                    if(m_gamePadCapabilities.HasLeftTrigger) {
                        if(padState.Triggers.Left > 0.5f) {
                            m_keysPressed.Add(KEYBOARD_TRANSLATION.Translate(KEYBOARD_NAVIGATION.LeftTrigger));
                        }
                    }

                    if(m_gamePadCapabilities.HasRightTrigger) {
                        if(padState.Triggers.Right > 0.5f) {
                            m_keysPressed.Add(KEYBOARD_TRANSLATION.Translate(KEYBOARD_NAVIGATION.RightTrigger));
                        }
                    }

                    if(m_gamePadCapabilities.HasLeftShoulderButton) {
                        if(padState.Buttons.LeftShoulder == ButtonState.Pressed) {
                            m_keysPressed.Add(KEYBOARD_TRANSLATION.Translate(KEYBOARD_NAVIGATION.LeftBumper));
                        }
                    }

                    if(m_gamePadCapabilities.HasRightShoulderButton) {
                        if(padState.Buttons.RightShoulder == ButtonState.Pressed) {
                            m_keysPressed.Add(KEYBOARD_TRANSLATION.Translate(KEYBOARD_NAVIGATION.RightBumper));
                        }
                    }

                    if(m_gamePadCapabilities.HasLeftStickButton) {
                        if(padState.Buttons.LeftStick == ButtonState.Pressed) {
                            m_keysPressed.Add(KEYBOARD_TRANSLATION.Translate(KEYBOARD_NAVIGATION.LeftStick));
                        }
                    }

                    if(m_gamePadCapabilities.HasRightStickButton) {
                        if(padState.Buttons.RightStick == ButtonState.Pressed) {
                            m_keysPressed.Add(KEYBOARD_TRANSLATION.Translate(KEYBOARD_NAVIGATION.RightStick));
                        }
                    }

                    if(m_gamePadCapabilities.HasStartButton) {
                        if(padState.Buttons.Start == ButtonState.Pressed) {
                            m_keysPressed.Add(KEYBOARD_TRANSLATION.Translate(KEYBOARD_NAVIGATION.StartButton));
                        }
                    }

                    if(m_gamePadCapabilities.HasBackButton) {
                        if(padState.Buttons.Back == ButtonState.Pressed) {
                            m_keysPressed.Add(KEYBOARD_TRANSLATION.Translate(KEYBOARD_NAVIGATION.BackButton));
                        }
                    }
                }
            }
            

            // An empty result leaves IsPadActive untouched, and nothing in this method clears it.
            if(m_keysPressed.Count > 0) {
                IsPadActive = true;
            }

            // Reloads the primary pad's capabilities so the field does not stay on whichever index
            // was polled last.
            m_gamePadCapabilities = GamePad.GetCapabilities(m_primaryPad);
            return m_keysPressed.ToArray();
        }

        protected override void OnGamePadConnectedPrivate(int padId) {
            base.OnGamePadConnectedPrivate(padId);
        }

        protected override void OnGamePadDisconnectedPrivate(int padId) {
            // Marks the pad inactive before the base class handles the disconnect.
            IsPadActive = false;
            base.OnGamePadDisconnectedPrivate(padId);
        }
    }
}
