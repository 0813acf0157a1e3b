/*
 * Registers the game's achievements and stats with the global achievements manager on a background
 * task, and records whether every registration succeeded. LoadAchievements creates a single Task
 * on first use and starts it only while it is still unstarted, so repeated calls do no further
 * work. The task runs InternalLoadAchievements, which attaches the manager as owner, registers
 * each achievement and stat under its enum key, and finally sets IsLoaded. Nothing here waits for
 * the task, so callers learn the outcome by checking IsLoaded.
 */
using System;
using System.Threading.Tasks;
using GameEngine.Engine.achievements;
using GameEngine.Engine.achievements.desktop;
using MonoGame.Framework.Utilities;

namespace GameEngine.Racer.Achievements
{
    /// <summary>
    /// All state is static and shared by every caller in the process.
    /// </summary>
    public static class AchievementsLoader
    {
        /// <summary>
        /// Created once and reused; a second LoadAchievements call only starts it if it has not
        /// been started yet.
        /// </summary>
        private static Task s_loadingTask = null;

        /// <summary>
        /// Written once, at the end of InternalLoadAchievements; it stays false while the task
        /// runs, if the task throws before the end, or if either success check fails.
        /// </summary>
        public static bool IsLoaded { get; private set; }

        /// <summary>
        /// Returns at once without waiting; the loading runs on the task scheduler that is current
        /// when Start is called, and its result shows up later through IsLoaded.
        /// </summary>
        public static void LoadAchievements()
        {
            if (s_loadingTask == null)
            {
                // The task is only created here, not started, so the status check below decides
                // whether it runs.
                s_loadingTask = new Task(InternalLoadAchievements);
            }

            // Task.Start throws InvalidOperationException on a task that was already started, so
            // only a task that has not been started yet is started here.
            if (s_loadingTask.Status == TaskStatus.Created)
            {
                s_loadingTask.Start();
            }
        }

        /// <summary>
        /// Any exception thrown here is stored in the task rather than rethrown to the caller of
        /// LoadAchievements, and IsLoaded is then left false.
        /// </summary>
        private static void InternalLoadAchievements()
        {
            // The manager is read when the task runs, not when LoadAchievements is called, so
            // Globals.s_achievementsManager must be assigned by then; a null value makes the first
            // method call on it below throw inside the task.
            IAchievementsManager achievementsManager = Globals.s_achievementsManager;
            // Both owner hooks are set before any SteamAchievement or SteamStat is created, so
            // every instance built below exists after its class has an owner.
            SteamAchievement.SetOwner(achievementsManager);
            SteamStat.SetOwner(achievementsManager);
            // Each achievement is keyed by its AchievementList value cast to int and built from
            // its identifier string; to register a new one, add an enum value and a matching line
            // here.
            achievementsManager.CreateAchievement((int)AchievementList.AL_FIRST_BABY_STEP, new SteamAchievement("80S_FIRST_BABY_STEP"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_SECOND_BABY_STEP, new SteamAchievement("80S_SECOND_BABY_STEP"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_OWN_TESTOSTERANDO, new SteamAchievement("80S_OWN_TESTOSTERANDO"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_OWN_INTRUDER, new SteamAchievement("80S_OWN_INTRUDER"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_OWN_DE_LOAN, new SteamAchievement("80S_OWN_DE_LOAN"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_OWN_AGGRESSOR, new SteamAchievement("80S_OWN_AGGRESSOR"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_OWN_PENETRATOR_GT, new SteamAchievement("80S_OWN_PENETRATOR_GT"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_OWN_TENSOR_V12, new SteamAchievement("80S_OWN_TENSOR_V12"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_OWN_PENETRATOR_8080, new SteamAchievement("80S_OWN_PENETRATOR_8080"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_OWN_OWNER, new SteamAchievement("80S_OWN_OWNER"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_OWN_ULTIMATE_OWNER, new SteamAchievement("80S_OWN_ULTIMATE_OWNER"));
            // The _BEST variants repeat every ownership entry above except PENETRATOR_8080 and
            // ULTIMATE_OWNER.
            achievementsManager.CreateAchievement((int)AchievementList.AL_OWN_TESTOSTERANDO_BEST, new SteamAchievement("80S_OWN_TESTOSTERANDO_BEST"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_OWN_INTRUDER_BEST, new SteamAchievement("80S_OWN_INTRUDER_BEST"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_OWN_DE_LOAN_BEST, new SteamAchievement("80S_OWN_DE_LOAN_BEST"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_OWN_AGGRESSOR_BEST, new SteamAchievement("80S_OWN_AGGRESSOR_BEST"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_OWN_PENETRATOR_GT_BEST, new SteamAchievement("80S_OWN_PENETRATOR_GT_BEST"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_OWN_TENSOR_V12_BEST, new SteamAchievement("80S_OWN_TENSOR_V12_BEST"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_OWN_OWNER_BEST, new SteamAchievement("80S_OWN_OWNER_BEST"));
            // Engine, steering and bumpers upgrades each register a plain and a _BEST entry.
            achievementsManager.CreateAchievement((int)AchievementList.AL_UPGRADE_ENGINE, new SteamAchievement("80S_UPGRADE_ENGINE"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_UPGRADE_ENGINE_BEST, new SteamAchievement("80S_UPGRADE_ENGINE_BEST"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_UPGRADE_STEERING, new SteamAchievement("80S_UPGRADE_STEERING"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_UPGRADE_STEERING_BEST, new SteamAchievement("80S_UPGRADE_STEERING_BEST"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_UPGRADE_BUMPERS, new SteamAchievement("80S_UPGRADE_BUMPERS"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_UPGRADE_BUMPERS_BEST, new SteamAchievement("80S_UPGRADE_BUMPERS_BEST"));
            // Refuel and repair spending each have a base and a 10K entry, and stats with matching
            // names are registered further down.
            achievementsManager.CreateAchievement((int)AchievementList.AL_SPEND_REFUEL, new SteamAchievement("80S_SPEND_REFUEL"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_SPEND_REFUEL_10K, new SteamAchievement("80S_SPEND_REFUEL_10K"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_SPEND_REPAIR, new SteamAchievement("80S_SPEND_REPAIR"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_SPEND_REPAIR_10K, new SteamAchievement("80S_SPEND_REPAIR_10K"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_PAINT_REPAINT, new SteamAchievement("80S_PAINT_REPAINT"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_PAINT_REPAINT_ALL, new SteamAchievement("80S_PAINT_REPAINT_ALL"));
            // Cash entries come in three tiers, alongside the SL_CASH stat registered below.
            achievementsManager.CreateAchievement((int)AchievementList.AL_CASH_10K, new SteamAchievement("80S_CASH_10K"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_CASH_100K, new SteamAchievement("80S_CASH_100K"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_CASH_1000K, new SteamAchievement("80S_CASH_1000K"));
            // Six race entries are registered, including both FINAL_WON and FINAL_LOST.
            achievementsManager.CreateAchievement((int)AchievementList.AL_RACE_10TH_PLACE, new SteamAchievement("80S_RACE_10TH_PLACE"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_RACE_4TH_PLACE, new SteamAchievement("80S_RACE_4TH_PLACE"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_RACE_1ST_PLACE, new SteamAchievement("80S_RACE_1ST_PLACE"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_RACE_WON_ALL, new SteamAchievement("80S_RACE_WON_ALL"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_RACE_FINAL_WON, new SteamAchievement("80S_RACE_FINAL_WON"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_RACE_FINAL_LOST, new SteamAchievement("80S_RACE_FINAL_LOST"));
            // Sixteen numbered mission entries follow, then AL_MISSION_ALL; the SL_MISSION_COUNTER
            // stat below has the same maximum of 16.
            achievementsManager.CreateAchievement((int)AchievementList.AL_MISSION_01, new SteamAchievement("80S_MISSION_01"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_MISSION_02, new SteamAchievement("80S_MISSION_02"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_MISSION_03, new SteamAchievement("80S_MISSION_03"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_MISSION_04, new SteamAchievement("80S_MISSION_04"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_MISSION_05, new SteamAchievement("80S_MISSION_05"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_MISSION_06, new SteamAchievement("80S_MISSION_06"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_MISSION_07, new SteamAchievement("80S_MISSION_07"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_MISSION_08, new SteamAchievement("80S_MISSION_08"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_MISSION_09, new SteamAchievement("80S_MISSION_09"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_MISSION_10, new SteamAchievement("80S_MISSION_10"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_MISSION_11, new SteamAchievement("80S_MISSION_11"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_MISSION_12, new SteamAchievement("80S_MISSION_12"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_MISSION_13, new SteamAchievement("80S_MISSION_13"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_MISSION_14, new SteamAchievement("80S_MISSION_14"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_MISSION_15, new SteamAchievement("80S_MISSION_15"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_MISSION_16, new SteamAchievement("80S_MISSION_16"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_MISSION_ALL, new SteamAchievement("80S_MISSION_ALL"));
            // Four time-attack entries are registered, then four level-editor ones.
            achievementsManager.CreateAchievement((int)AchievementList.AL_TIMEATTACK_FIRST, new SteamAchievement("80S_TIMEATTACK_FIRST"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_TIMEATTACK_FIFTH, new SteamAchievement("80S_TIMEATTACK_FIFTH"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_TIMEATTACK_TEENTH, new SteamAchievement("80S_TIMEATTACK_TEENTH"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_TIMEATTACK_FIFTEENTH, new SteamAchievement("80S_TIMEATTACK_FIFTEENTH"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_LEVELEDITOR_MY_OWN, new SteamAchievement("80S_LEVELEDITOR_MY_OWN"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_LEVELEDITOR_MY_OWN_TESTED, new SteamAchievement("80S_LEVELEDITOR_MY_OWN_TESTED"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_LEVELEDITOR_CODE, new SteamAchievement("80S_LEVELEDITOR_CODE"));
            achievementsManager.CreateAchievement((int)AchievementList.AL_LEVELEDITOR_CODE_TESTED, new SteamAchievement("80S_LEVELEDITOR_CODE_TESTED"));
            // AL_TINKER is the last achievement; the stat registrations start after it.
            achievementsManager.CreateAchievement((int)AchievementList.AL_TINKER, new SteamAchievement("80S_TINKER"));

            // Each stat takes an identifier, a minimum and a maximum; Int32.MaxValue leaves
            // spending and cash bounded only by the int range.
            achievementsManager.CreateStat((int)StatList.SL_REFUEL_SPENDING, new SteamStat("80S_REFUEL_SPENDING", 0, Int32.MaxValue));
            achievementsManager.CreateStat((int)StatList.SL_REPAIR_SPENDING, new SteamStat("80S_REPAIR_SPENDING", 0, Int32.MaxValue));
            // The six repaint stats each range only from 0 to 1, one per car name.
            achievementsManager.CreateStat((int)StatList.SL_REPAINTED_TESTOSTERANDO, new SteamStat("80S_REPAINTED_TESTOSTERANDO", 0, 0x1));
            achievementsManager.CreateStat((int)StatList.SL_REPAINTED_INTRUDER, new SteamStat("80S_REPAINTED_INTRUDER", 0, 0x1));
            achievementsManager.CreateStat((int)StatList.SL_REPAINTED_DE_LOAN, new SteamStat("80S_REPAINTED_DE_LOAN", 0, 0x1));
            achievementsManager.CreateStat((int)StatList.SL_REPAINTED_AGGRESSOR, new SteamStat("80S_REPAINTED_AGGRESSOR", 0, 0x1));
            achievementsManager.CreateStat((int)StatList.SL_REPAINTED_PENETRATOR_GT, new SteamStat("80S_REPAINTED_PENETRATOR_GT", 0, 0x1));
            achievementsManager.CreateStat((int)StatList.SL_REPAINTED_TENSOR_V12, new SteamStat("80S_REPAINTED_TENSOR_V12", 0, 0x1));
            achievementsManager.CreateStat((int)StatList.SL_CASH, new SteamStat("80S_CASH", 0, Int32.MaxValue));
            // Capped at 6, as it counts the six cars owned (the 8080 is not counted).
            achievementsManager.CreateStat((int)StatList.SL_CAR_OWNER, new SteamStat("80S_CAR_OWNER", 0, 6));
            // The _BEST counter shares the same 0 to 6 range as SL_CAR_OWNER.
            achievementsManager.CreateStat((int)StatList.SL_CAR_OWNER_BEST, new SteamStat("80S_CAR_OWNER_BEST", 0, 6));
            // 16 matches the count of numbered mission achievements registered above.
            achievementsManager.CreateStat((int)StatList.SL_MISSION_COUNTER, new SteamStat("80S_MISSION_COUNTER", 0, 16));

            // The && short-circuits, so the stat check runs only when every achievement was
            // created; IsLoaded is true only when both checks pass.
            IsLoaded = achievementsManager.WasAllAchievementsCreatedSuccessfully() && achievementsManager.WasAllStatsCreatedSuccessfully();
        }
    }
}
