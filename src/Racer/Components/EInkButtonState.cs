/*
 * Four button states valued 0 to 3; EIBS_NUM equals 4.
 */
namespace GameEngine.Racer.Components
{
    internal enum EInkButtonState
    {
        EIBS_IDLE,
        EIBS_PRESS,
        EIBS_SELECTED,
        EIBS_SELECTED_PRESS,
        EIBS_NUM
    }
}
