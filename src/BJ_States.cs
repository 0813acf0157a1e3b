/*
 * Names four states, valued 0 to 3 in declared order.
 */
namespace GameEngine
{
    internal enum BJ_States
    {
        EBJ_LOGO_0,
        EBJ_MENU_LOADING,
        EBJ_MAIN_MENU,
        EBJ_GAME
    }
}
