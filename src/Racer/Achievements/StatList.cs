/*
 * Enumerates the racer's tracked stats, numbered from 0 with no gaps.
 */
namespace GameEngine.Racer.Achievements
{
    public enum StatList
    {
        SL_REFUEL_SPENDING,
        SL_REPAIR_SPENDING,
        SL_REPAINTED_TESTOSTERANDO,
        SL_REPAINTED_INTRUDER,
        SL_REPAINTED_DE_LOAN,
        SL_REPAINTED_AGGRESSOR,
        SL_REPAINTED_PENETRATOR_GT,
        SL_REPAINTED_TENSOR_V12,
        SL_CASH,
        SL_CAR_OWNER,
        SL_CAR_OWNER_BEST,
        SL_MISSION_COUNTER,
        /// <summary>
        /// SL_NUM is 12, one past SL_MISSION_COUNTER, so it counts the real stats.
        /// </summary>
        SL_NUM
    }
}
