/*
 * Public list of six vibration kinds, covering confirm, cancel and collisions.
 */
namespace GameEngine.Engine.input
{
    public enum EVibrationKind
    {
        EVK_CONFIRM,
        EVK_COLLISION_HALT,
        EVK_COLLISION_SOFT,
        EVK_COLLISION_LEFT,
        EVK_COLLISION_RIGHT,
        EVK_CANCEL
    }
}
