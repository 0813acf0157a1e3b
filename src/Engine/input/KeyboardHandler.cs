/*
 * Compares each keyboard snapshot with the one stored by the previous OnUpdate and turns the
 * difference into press, hold and release events for keys up to Keys.OemTilde, sent through the
 * base class hooks. It also tracks whether the keyboard is the active input.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameEngine.Engine.input {
	class KeyboardHandler : BaseKeyEventHandler, IControllerHandler {

        /// <summary>
        /// Any key event sets this true. The setter notifies InputManager only on a false-to-true
        /// change, so after OnPadActivate clears it, the next key event fires KeyboardActivated
        /// once.
        /// </summary>
        bool m_isKeyboardActive;
        KeyboardState m_lastKeyboardState;

        public KeyboardHandler() {
            // Starting snapshot: keys already down at construction are reported as holds, not
            // presses, on the first update.
            m_lastKeyboardState = Keyboard.GetState();
            InputManager.RegisterControllerHandler(this);
            IsKeyboardActive = true;
        }

        void HandleKeyEvents() {

            KeyboardState keyboardState = Keyboard.GetState(PlayerIndex.One);
            // Changed snapshot: down now but not before is a press, down in both is a hold, down
            // before but up now is a release. Unchanged snapshot: every down key is a hold, so a
            // held key gets a hold event on every update.
            if(m_lastKeyboardState != keyboardState) {
                foreach(Keys key in keyboardState.GetPressedKeys()) {
                    if(key <= Keys.OemTilde) {
                        if(!m_lastKeyboardState.IsKeyDown(key)) {
                            IsKeyboardActive = true;
                            OnKeyPressedPrivate(key);
                        } else {
                            IsKeyboardActive = true;
                            OnKeyHoldPrivate(key);
                        }
                    }
                }

                foreach(Keys key in m_lastKeyboardState.GetPressedKeys()) {
                    if(key <= Keys.OemTilde && keyboardState.IsKeyUp(key)) {
                        IsKeyboardActive = true;
                        OnKeyReleasedPrivate(key);
                    }
                }
            } else {
                foreach(Keys key in m_lastKeyboardState.GetPressedKeys()) {
                    if(key <= Keys.OemTilde) {
                        IsKeyboardActive = true;
                        OnKeyHoldPrivate(key);
                    }
                }
            }



            // Stored last so the next update compares against this frame.
            m_lastKeyboardState = keyboardState;
        }

        public override void OnUpdate(float dt) {
            HandleKeyEvents();
        }

        public void OnKeyboardActivate() {
        }

        public void OnPadActivate() {
            IsKeyboardActive = false;
        }

        public bool IsKeyboardActive {
            get { return m_isKeyboardActive; }
            set {
                if(value && !m_isKeyboardActive) {
                    InputManager.KeyboardActivated();
                }

                m_isKeyboardActive = value; 
            }
        }
    }
}
