/*
 * Pad handler whose constructor does nothing and whose two overrides only return the
 * BasePadHandler results, so its navigation config and pad keys come from the base class.
 */
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;

namespace GameEngine.Engine.input {
	class XBoxPadHandler : BasePadHandler {
        List<Keys> m_keysPressed = new List<Keys>();

        public XBoxPadHandler() {

        }

        public override KeyboardNavigationConfig GetKeyboardNavigationConfig() {
            return base.GetKeyboardNavigationConfig();
        }

        protected override Keys[] ProcessGamepadInput() {
            return base.ProcessGamepadInput();
        }

    }
}
