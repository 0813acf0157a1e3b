/*
 * Owns one handler each for pad, keyboard, touch and mouse, and polls them in a fixed order on
 * every update while the game window has focus. A static list of IControllerHandler objects
 * receives keyboard and pad activation broadcasts; the manager registers itself in its
 * constructor. A pad activation raised during the pad update makes the keyboard skip that update.
 * Vibration calls are routed to the pad handler, either directly or through VibrationAdapter,
 * while VibrationDummy accepts the same calls and does nothing.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace GameEngine.Engine.input
{
    class InputManager : IControllerHandler
    {

        private TouchEvent m_cursorEvent;

        private KeyboardHandler m_keyboardHandler;

        private BasePadHandler m_padHandler;

        private TouchHandler m_touchHandler;

        private MouseHandler m_mouseHandler;

        private bool m_ignoreNextKeyboardInput;

        /// <summary>
        /// The handler list is static, so every InputManager shares it and no entry is ever
        /// removed; registering the same object twice makes it receive each broadcast twice.
        /// </summary>
        private class ControllerHandler
        {
            public void RegisterControllerHandler(IControllerHandler handler)
            {
                s_controllerHandlers.Add(handler);
            }

            public void KeyboardActivated()
            {
                for (int i = 0; i < s_controllerHandlers.Count; i++)
                {
                    s_controllerHandlers[i].OnKeyboardActivate();
                }
            }

            public void PadActivated()
            {
                for (int i = 0; i < s_controllerHandlers.Count; i++)
                {
                    s_controllerHandlers[i].OnPadActivate();
                }
            }

            private static List<IControllerHandler> s_controllerHandlers = new List<IControllerHandler>();
        }

        public class VibrationDummy
        {
            public virtual void StartVibration(PlayerIndex playerIndex, EVibrationKind vibrationKind)
            {
            }

            public virtual void CancelVibrations(PlayerIndex lastPlayerIndex = PlayerIndex.One)
            {
            }
        }

        /// <summary>
        /// Forwards to Globals.s_inputManager rather than to a particular instance, so that global
        /// must be set before any call.
        /// </summary>
        public class VibrationAdapter : VibrationDummy
        {
            public override void StartVibration(PlayerIndex playerIndex, EVibrationKind vibrationKind)
            {
                Globals.s_inputManager.SetVibration(playerIndex, vibrationKind);
            }

            public override void CancelVibrations(PlayerIndex lastPlayerIndex = PlayerIndex.One)
            {
                Globals.s_inputManager.CancelVibrations(lastPlayerIndex);
            }
        }

        /// <summary>
        /// Set from the pad handler in each constructor; it stays null until the first InputManager
        /// is built.
        /// </summary>
        public static KeyboardNavigationConfig KEYBOARD_NAVIGATION { get; private set; } = null;

        private static ControllerHandler s_controllerHandler = new ControllerHandler();

        /// <summary>
        /// The event is only queued in the mouse handler; it is dispatched during that handler's
        /// next update.
        /// </summary>
        public void CreateCursorTouchEvent(float x, float y, ETouchEventState eventState)
        {
            m_mouseHandler.CreateFakeTouchEvent(x, y, eventState);
        }

        public InputManager()
        {
            m_touchHandler = new TouchHandler();
            m_mouseHandler = new MouseHandler();
            m_keyboardHandler = new KeyboardHandler();
            m_padHandler = new DesktopPadHandler();

            // Needs m_padHandler to be built already, which is why it follows the handler
            // creation.
            KEYBOARD_NAVIGATION = m_padHandler.GetKeyboardNavigationConfig();

            RegisterControllerHandler(this);
        }

        /// <summary>
        /// While the window is unfocused nothing is polled, so a queued cursor event waits until
        /// focus returns.
        /// </summary>
        public void OnUpdate(float dt)
        {
            if (!Globals.s_game.IsFocused)
            {
                return;
            }

            // Cleared before the pad update, so only an activation raised during this update
            // suppresses the keyboard.
            m_ignoreNextKeyboardInput = false;

            m_padHandler.OnUpdate(dt);

            if (!m_ignoreNextKeyboardInput)
            {
                m_keyboardHandler.OnUpdate(dt);
            }

            m_touchHandler.OnUpdate(dt);

            m_mouseHandler.OnUpdate(dt);
        }

        public void SetVibration(PlayerIndex playerIndex, EVibrationKind vibrationKind)
        {
            m_padHandler.SetVibration(playerIndex, vibrationKind);
        }

        public void CancelVibrations(PlayerIndex lastPlayerIndex = PlayerIndex.One)
        {
            m_padHandler.CancelVibrations(lastPlayerIndex);
        }

        public void MouseCursor(bool show)
        {
            Globals.s_game.IsMouseVisible = show;
        }

        public static void RegisterControllerHandler(IControllerHandler handler)
        {
            s_controllerHandler.RegisterControllerHandler(handler);
        }

        public static void KeyboardActivated()
        {
            s_controllerHandler.KeyboardActivated();
        }

        public static void PadActivated()
        {
            s_controllerHandler.PadActivated();
        }

        public void OnKeyboardActivate()
        {
            
        }

        /// <summary>
        /// Reached through the PadActivated broadcast; the flag makes OnUpdate skip the keyboard
        /// for the rest of the current update.
        /// </summary>
        public void OnPadActivate()
        {
            m_ignoreNextKeyboardInput = true;
        }

        public void OnPadDisconnected()
        {
            m_keyboardHandler.IsKeyboardActive = true;
        }

        /// <summary>
        /// True only when the pad is both connected and the active input.
        /// </summary>
        public bool IsPadAndActive
        {
            get
            {
                return m_padHandler.IsPadActive && m_padHandler.IsPadConnected;
            }
        }
    }
}
