/*
 * Callback contract for gamepad events, each identified by an integer pad id.
 */
namespace GameEngine.Engine.input
{
    internal interface IPadHandler
    {
        void OnGamePad(int padId);

        void OnGamePadConnected(int padId);

        void OnGamePadDiconnected(int padId);
    }
}
