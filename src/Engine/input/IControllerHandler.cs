/*
 * Callback contract with one method each for keyboard and pad activation.
 */
namespace GameEngine.Engine.input
{
    public interface IControllerHandler
    {
        void OnKeyboardActivate();

        void OnPadActivate();
    }
}
