/*
 * Four directions valued 0 to 3; EIAP_NONE is -1, EIAP_NUM 4.
 */
namespace GameEngine.Racer.Components
{
    internal enum EInkAttachmentDirection
    {
        EIAP_NONE = -1,
        EIAP_UP,
        EIAP_DOWN,
        EIAP_LEFT,
        EIAP_RIGHT,
        EIAP_NUM
    }
}
