/*
 * Callback contract that receives XNA Keys values on press, hold and release.
 */
using Microsoft.Xna.Framework.Input;

namespace GameEngine.Engine.input
{
    internal interface IKeyHandler
    {
        void OnKeyPressed(Keys key);

        void OnKeyHold(Keys key);

        void OnKeyReleased(Keys key);
    }
}
