/*
 * Two car directions, left and right; EICD_NUM equals their count, 2.
 */
namespace GameEngine.Racer.Components
{
    internal enum EInkCarDirection
    {
        EICD_LEFT,
        EICD_RIGHT,
        EICD_NUM
    }
}
