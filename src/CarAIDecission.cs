/*
 * Enumerates AI decisions valued 0 upward in declared order, so ECAD_LAST is 10, the count of the
 * entries before it.
 */
namespace GameEngine
{
    internal enum CarAIDecission
    {
        ECAD_WAITING_FOR_PLAYER,
        ECAD_ACCELERATE,
        ECAD_SLOW_DOWN,
        ECAD_CHANGE_LANE,
        ECAD_CRUISE,
        ECAD_TRY_BLOCK_PLAYER,
        ECAD_CHACE_PLAYER,
        ECAD_TRY_STOP_PLAYER,
        ECAD_TRY_GET_THE_WAY,
        ECAD_TRY_BUMP_PLAYER,
        ECAD_LAST
    }
}
