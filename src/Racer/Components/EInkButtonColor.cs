/*
 * Four button colours valued 0 to 3, blue being the default.
 */
namespace GameEngine.Racer.Components
{
    internal enum EInkButtonColor
    {
        EIBC_BLUE,
        EIBC_GREEN,
        EIBC_RED,
        EIBC_YELLOW
    }
}
