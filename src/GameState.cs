/*
 * Enumerates three game states, valued 0 to 2 in declared order.
 */
namespace GameEngine
{
    internal enum GameState
    {
        EGAMESTATE_LOGO_0,
        EGAMESTATE_MENU,
        EGAMESTATE_GAMEPLAY
    }
}
