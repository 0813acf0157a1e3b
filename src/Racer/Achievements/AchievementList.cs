/*
 * Enumerates the racer's achievements in groups: early steps, car ownership, upgrades, spending,
 * repainting, cash, race placing, missions, time attack, level editor and one final entry. Values
 * run from 0 upward with no gaps, so each member can serve as an array index.
 */
namespace GameEngine.Racer.Achievements
{
    public enum AchievementList
    {
        /// <summary>
        /// AL_FIRST_BABY_STEP is 0, so default(AchievementList) yields this member.
        /// </summary>
        AL_FIRST_BABY_STEP,
        AL_SECOND_BABY_STEP,
        AL_OWN_TESTOSTERANDO,
        AL_OWN_INTRUDER,
        AL_OWN_DE_LOAN,
        AL_OWN_AGGRESSOR,
        AL_OWN_PENETRATOR_GT,
        AL_OWN_TENSOR_V12,
        AL_OWN_PENETRATOR_8080,
        AL_OWN_OWNER,
        AL_OWN_ULTIMATE_OWNER,
        AL_OWN_TESTOSTERANDO_BEST,
        AL_OWN_INTRUDER_BEST,
        AL_OWN_DE_LOAN_BEST,
        AL_OWN_AGGRESSOR_BEST,
        AL_OWN_PENETRATOR_GT_BEST,
        AL_OWN_TENSOR_V12_BEST,
        AL_OWN_OWNER_BEST,
        AL_UPGRADE_ENGINE,
        AL_UPGRADE_ENGINE_BEST,
        AL_UPGRADE_STEERING,
        AL_UPGRADE_STEERING_BEST,
        AL_UPGRADE_BUMPERS,
        AL_UPGRADE_BUMPERS_BEST,
        AL_SPEND_REFUEL,
        AL_SPEND_REFUEL_10K,
        AL_SPEND_REPAIR,
        AL_SPEND_REPAIR_10K,
        AL_PAINT_REPAINT,
        AL_PAINT_REPAINT_ALL,
        AL_CASH_10K,
        AL_CASH_100K,
        AL_CASH_1000K,
        AL_RACE_10TH_PLACE,
        AL_RACE_4TH_PLACE,
        AL_RACE_1ST_PLACE,
        AL_RACE_WON_ALL,
        AL_RACE_FINAL_WON,
        AL_RACE_FINAL_LOST,
        /// <summary>
        /// The sixteen mission entries take values 39 to 54, so mission n has value 38 + n;
        /// AL_MISSION_ALL follows at 55.
        /// </summary>
        AL_MISSION_01,
        AL_MISSION_02,
        AL_MISSION_03,
        AL_MISSION_04,
        AL_MISSION_05,
        AL_MISSION_06,
        AL_MISSION_07,
        AL_MISSION_08,
        AL_MISSION_09,
        AL_MISSION_10,
        AL_MISSION_11,
        AL_MISSION_12,
        AL_MISSION_13,
        AL_MISSION_14,
        AL_MISSION_15,
        AL_MISSION_16,
        AL_MISSION_ALL,
        AL_TIMEATTACK_FIRST,
        AL_TIMEATTACK_FIFTH,
        AL_TIMEATTACK_TEENTH,
        AL_TIMEATTACK_FIFTEENTH,
        AL_LEVELEDITOR_MY_OWN,
        AL_LEVELEDITOR_MY_OWN_TESTED,
        AL_LEVELEDITOR_CODE,
        AL_LEVELEDITOR_CODE_TESTED,
        AL_TINKER,
        /// <summary>
        /// AL_NUM is not an achievement: as the last member, its value equals the count of the 65
        /// entries before it.
        /// </summary>
        AL_NUM
    }
}
