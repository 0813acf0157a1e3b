/*
 * Enumerates ten car states valued 0 to 9, so ECS_RIDE, the first, is the default 0.
 */
namespace GameEngine
{
    internal enum CarState
    {
        ECS_RIDE,
        ECS_CAREER_END,
        ECS_NORMAL_START,
        ECS_BEFORE_START,
        ECS_TIRE_BURN,
        ECS_BOOSTED_START,
        ECS_COLLISION,
        ECS_COLLISON_OTHER_CAR_LEFT,
        ECS_COLLISON_OTHER_CAR_RIGHT,
        ECS_CAREER_END_RAPID_STOP
    }
}
