/*
 * Base for keyboard-style input sources: subclasses detect key changes in OnUpdate and report them
 * through the protected press, hold and release hooks, which by default pass each key unchanged to
 * the global game manager.
 */
using System.Collections.Generic;

namespace GameEngine.Engine.input {
	class BaseKeyEventHandler {

        static List<IControllerHandler> s_controllerHandlers = new List<IControllerHandler>();

        public BaseKeyEventHandler() {
            

        }

        public virtual void OnUpdate(float dt) {
        }

        protected virtual void OnKeyPressedPrivate(Microsoft.Xna.Framework.Input.Keys key) {
            Globals.s_gameManager.OnKeyPressed(key);
        }

        protected virtual void OnKeyHoldPrivate(Microsoft.Xna.Framework.Input.Keys key) {
            Globals.s_gameManager.OnKeyHold(key);
        }

        protected virtual void OnKeyReleasedPrivate(Microsoft.Xna.Framework.Input.Keys key) {
            Globals.s_gameManager.OnKeyReleased(key);
        }
	}
}
