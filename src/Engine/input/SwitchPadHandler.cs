/*
 * Turns pad state into keyboard keys like the desktop handler, and also tracks pad connections on
 * each check. CheckConnectedPads compares each pad with its stored m_padsLastConnection entry and
 * notifies the game manager of connects and disconnects. It falls back to PadApplet.RunPadApplet
 * and then SetPrimaryPad whenever the primary pad is unset or not connected. ProcessGamepadInput
 * needs a stick push past 0.8 and never changes IsPadActive, which the constructor sets true.
 */
using GameEngine.Engine.pad;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
using System.Linq;

namespace GameEngine.Engine.input {
	class SwitchPadHandler : BasePadHandler {

        /// <summary>
        /// Same sixteen keys as the desktop config, except that Back and Escape trade places in the
        /// sixth and last positions.
        /// </summary>
        public static readonly KeyboardNavigationConfig KEYBOARD_NAVIGATION = new KeyboardNavigationConfig(
            Keys.A,
            Keys.D,
            Keys.W,
            Keys.S,
            Keys.Enter,
            Keys.Back,
            Keys.N,    //XBOX A
            Keys.R,    //XBOX B
            Keys.D1,    //XBOX X
            Keys.D3,    //XBOX Y
            Keys.Q,
            Keys.E,
            Keys.Z,
            Keys.C,
            Keys.C,
            Keys.Escape
            );

        /// <summary>
        /// The first list matches KEYBOARD_NAVIGATION. The second swaps the fifth and sixth entries
        /// (Enter and Back) and the seventh and eighth (N and R); those are the only differences
        /// between the two lists.
        /// </summary>
        static KeyboardNavigationTranslator KEYBOARD_TRANSLATION = new KeyboardNavigationTranslator(
            Keys.A,
            Keys.D,
            Keys.W,
            Keys.S,
            Keys.Enter,
            Keys.Back,
            Keys.N,    //XBOX A
            Keys.R,    //XBOX B
            Keys.D1,    //XBOX X
            Keys.D3,    //XBOX Y
            Keys.Q,
            Keys.E,
            Keys.Z,
            Keys.C,
            Keys.C,
            Keys.Escape,

            Keys.A,
            Keys.D,
            Keys.W,
            Keys.S,
            Keys.Back,
            Keys.Enter,
            Keys.R, //XBOX B
            Keys.N, //XBOX A
            Keys.D1,    //XBOX X
            Keys.D3,    //XBOX Y
            Keys.Q,
            Keys.E,
            Keys.Z,
            Keys.C,
            Keys.C,
            Keys.Escape
            );

        /// <summary>
        /// Shared buffer rebuilt by each ProcessGamepadInput call; callers receive a ToArray copy.
        /// </summary>
        List<Keys> m_keysPressed = new List<Keys>();

        public SwitchPadHandler() {
            // IsPadActive is set true before registering with InputManager, and no code in this
            // class sets it false.
            IsPadActive = true;
            InputManager.RegisterControllerHandler(this);
        }

        public override KeyboardNavigationConfig GetKeyboardNavigationConfig() {
            return KEYBOARD_NAVIGATION;
        }

        /// <summary>
        /// Pad-count hook; this handler reports two.
        /// </summary>
        protected override int GetMaxPadsCount() {
            return 2;
        }

        /// <summary>
        /// Does nothing unless m_maxPadsCount is positive. m_padsLastConnection must have an entry
        /// for every polled index, and for m_primaryPad whenever that is above -1.
        /// </summary>
        protected override void CheckConnectedPads() {

            if(m_maxPadsCount > 0) { 
                bool isAnyPadConnected = false;
                for(int i = 0; i < m_maxPadsCount; ++i) {
                    // Reuses the shared capabilities field for pad i, so after the loop it holds
                    // the last polled pad.
                    m_gamePadCapabilities = GamePad.GetCapabilities(i);

                    if(m_gamePadCapabilities.IsConnected) {
                        isAnyPadConnected = true;



                        // OnGamePadConnected fires only on the check where pad i goes from
                        // disconnected to connected.
                        if(!m_padsLastConnection[i]) {
                            Globals.s_gameManager.OnGamePadConnected(i);
                        }

                        // Unlike the connect notice, OnGamePad(i) is called on every check while
                        // pad i is connected and reports both left-stick axes.
                        if(m_gamePadCapabilities.HasLeftXThumbStick && m_gamePadCapabilities.HasLeftYThumbStick) {
                            Globals.s_gameManager.OnGamePad(i);
                        }



                    } else if(m_padsLastConnection[i]) {
                        // Sent only on the check where a previously connected pad is found
                        // missing.
                        Globals.s_gameManager.OnGamePadDiconnected(i);
                    }

                    // Recording the state after the notices is what makes each notice fire once
                    // per change rather than on every check.
                    m_padsLastConnection[i] = m_gamePadCapabilities.IsConnected;
                }

                //We need to make sure the prymary pad is connected.
                if(m_primaryPad > -1) {
                    // A connected pad other than the primary does not count. For example, with pad
                    // 0 connected and primary pad 1 missing, the flag is forced false.
                    if(!m_padsLastConnection[m_primaryPad]) {
                        isAnyPadConnected = false;
                    }
                } else {
                    // With m_primaryPad at -1 or below, the applet runs even when pads are
                    // connected.
                    isAnyPadConnected = false;
                }

                // The applet runs before SetPrimaryPad, so the primary pad is chosen after it
                // returns. This repeats on every check until a connected primary pad is set.
                if(!isAnyPadConnected) {
                    PadApplet.RunPadApplet();
                    SetPrimaryPad();
                }

            }
        }

        /// <summary>
        /// Same per-pad translation and precedence rules as the desktop handler, with a higher
        /// stick threshold and no change to IsPadActive.
        /// </summary>
        protected override Keys[] ProcessGamepadInput() {

            m_keysPressed.Clear();

            for(int i = 0; i < m_maxPadsCount; ++i) {
                GamePadState padState = GamePad.GetState(i);

                m_gamePadCapabilities = GamePad.GetCapabilities(i);
                if(m_gamePadCapabilities.IsConnected) {
                    bool skipYAxis = false;
                    if(m_gamePadCapabilities.HasLeftXThumbStick) {
                        // The stick wins over the D-pad only beyond 0.8. For example, Left.X =
                        // -0.6 with D-pad Right held reports Right, while Left.X = -0.9 reports
                        // only Left.
                        if (padState.ThumbSticks.Left.X < -0.8f) {
                            skipYAxis = true;
                            m_keysPressed.Add(KEYBOARD_NAVIGATION.Left);
                        } else if (padState.ThumbSticks.Left.X > 0.8f) {
                            skipYAxis = true;
                            m_keysPressed.Add(KEYBOARD_NAVIGATION.Right);
                        }
                    }

                    if(!skipYAxis) {
                        if(m_gamePadCapabilities.HasDPadLeftButton || m_gamePadCapabilities.HasDPadRightButton) {
                            if(padState.DPad.Left == ButtonState.Pressed) {
                                m_keysPressed.Add(KEYBOARD_NAVIGATION.Left);
                            } else if(padState.DPad.Right == ButtonState.Pressed) {
                                m_keysPressed.Add(KEYBOARD_NAVIGATION.Right);
                            }

                        }
                    }

                    bool skipXAxis = false;
                    if(m_gamePadCapabilities.HasLeftYThumbStick) {
                        // Vertical axis uses the same 0.8 rule; a push past it skips the D-pad
                        // up/down check.
                        if (padState.ThumbSticks.Left.Y > 0.8f) {
                            skipXAxis = true;
                            m_keysPressed.Add(KEYBOARD_NAVIGATION.Up);
                        } else if (padState.ThumbSticks.Left.Y < -0.8f) {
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

                    // Button keys pass through KEYBOARD_TRANSLATION before being added; direction
                    // keys do not.
                    if(m_gamePadCapabilities.HasAButton) {
                        if(padState.Buttons.A == ButtonState.Pressed) {
                            m_keysPressed.Add(KEYBOARD_TRANSLATION.Translate(KEYBOARD_NAVIGATION.A));
                        }
                    }

                    if(m_gamePadCapabilities.HasBButton) {
                        if (padState.Buttons.B == ButtonState.Pressed) {
                            m_keysPressed.Add(KEYBOARD_TRANSLATION.Translate(KEYBOARD_NAVIGATION.B));
                        }
                    }

                    if(m_gamePadCapabilities.HasAButton) {
                        if (padState.Buttons.X == ButtonState.Pressed) {
                            m_keysPressed.Add(KEYBOARD_TRANSLATION.Translate(KEYBOARD_NAVIGATION.X));
                        }
                    }

                    if(m_gamePadCapabilities.HasBButton) {
                        if (padState.Buttons.Y == ButtonState.Pressed) {
                            m_keysPressed.Add(KEYBOARD_TRANSLATION.Translate(KEYBOARD_NAVIGATION.Y));
                        }
                    }

                    // The trigger threshold stays at 0.5, lower than the sticks' 0.8.
                    if(m_gamePadCapabilities.HasLeftTrigger) {
                        if (padState.Triggers.Left > 0.5f) {
                            m_keysPressed.Add(KEYBOARD_TRANSLATION.Translate(KEYBOARD_NAVIGATION.LeftTrigger));
                        }
                    }

                    if(m_gamePadCapabilities.HasRightTrigger) {
                        if (padState.Triggers.Right > 0.5f) {
                            m_keysPressed.Add(KEYBOARD_TRANSLATION.Translate(KEYBOARD_NAVIGATION.RightTrigger));
                        }
                    }

                    if(m_gamePadCapabilities.HasLeftShoulderButton) {
                        if (padState.Buttons.LeftShoulder == ButtonState.Pressed) {
                            m_keysPressed.Add(KEYBOARD_TRANSLATION.Translate(KEYBOARD_NAVIGATION.LeftBumper));
                        }
                    }

                    if(m_gamePadCapabilities.HasRightShoulderButton) {
                        if (padState.Buttons.RightShoulder == ButtonState.Pressed) {
                            m_keysPressed.Add(KEYBOARD_TRANSLATION.Translate(KEYBOARD_NAVIGATION.RightBumper));
                        }
                    }

                    if(m_gamePadCapabilities.HasLeftStickButton) {
                        if (padState.Buttons.LeftStick == ButtonState.Pressed) {
                            m_keysPressed.Add(KEYBOARD_TRANSLATION.Translate(KEYBOARD_NAVIGATION.LeftStick));
                        }
                    }

                    if(m_gamePadCapabilities.HasRightStickButton) {
                        if (padState.Buttons.RightStick == ButtonState.Pressed) {
                            m_keysPressed.Add(KEYBOARD_TRANSLATION.Translate(KEYBOARD_NAVIGATION.RightStick));
                        }
                    }

                    if(m_gamePadCapabilities.HasStartButton) {
                        if (padState.Buttons.Start == ButtonState.Pressed) {
                            m_keysPressed.Add(KEYBOARD_TRANSLATION.Translate(KEYBOARD_NAVIGATION.StartButton));
                        }
                    }

                    if(m_gamePadCapabilities.HasBackButton) {
                        if (padState.Buttons.Back == ButtonState.Pressed) {
                            m_keysPressed.Add(KEYBOARD_TRANSLATION.Translate(KEYBOARD_NAVIGATION.BackButton));
                        }
                    }
                }
            }

            // Leaves m_gamePadCapabilities describing the primary pad rather than the last polled
            // index.
            m_gamePadCapabilities = GamePad.GetCapabilities(m_primaryPad);
            return m_keysPressed.ToArray();
        }
	}
}
