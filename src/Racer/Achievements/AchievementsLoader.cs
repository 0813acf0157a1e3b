using System;
using System.Threading.Tasks;
using GameEngine.Engine.achievements;
using GameEngine.Engine.achievements.desktop;
using MonoGame.Framework.Utilities;

namespace GameEngine.Racer.Achievements
{
    /// <summary>
    /// Registers the platform achievements and stats on a background task; IsLoaded reports whether
    /// every one was created.
    /// </summary>
    public static class AchievementsLoader
    {
        /// <summary>
        /// Created once and reused; a second LoadAchievements call only starts it if it has not
        /// been started yet.
        /// </summary>
        private static Task s_loadingTask = null;

        /// <summary>
        /// Stays false until the task finishes, and after that only true if every achievement and
        /// stat was created successfully.
        /// </summary>
        public static bool IsLoaded { get; private set; }

        /// <summary>
        /// Returns at once; the registration runs on the thread pool, so callers poll IsLoaded
        /// rather than wait.
        /// </summary>
        public static void LoadAchievements()
        {
            if (s_loadingTask == null)
            {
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
        /// Runs on a worker thread, so Globals.s_achievementsManager must be set before
        /// LoadAchievements is called.
        /// </summary>
        private static void InternalLoadAchievements()
        {
            IAchievementsManager achievementsManager = Globals.s_achievementsManager;
            // The owner is set before any achievement or stat is constructed, so each one created
            // below has an owner.
            SteamAchievement.SetOwner(achievementsManager);
            SteamStat.SetOwner(achievementsManager);
            // The integer is the key the game uses for the achievement and the string is the
            // platform API name; a changed key moves every caller that uses it, and a changed name
            // no longer matches the platform entry.
            achievementsManager.CreateAchievement(0, new SteamAchievement("80S_FIRST_BABY_STEP"));
            achievementsManager.CreateAchievement(1, new SteamAchievement("80S_SECOND_BABY_STEP"));
            achievementsManager.CreateAchievement(2, new SteamAchievement("80S_OWN_TESTOSTERANDO"));
            achievementsManager.CreateAchievement(3, new SteamAchievement("80S_OWN_INTRUDER"));
            achievementsManager.CreateAchievement(4, new SteamAchievement("80S_OWN_DE_LOAN"));
            achievementsManager.CreateAchievement(5, new SteamAchievement("80S_OWN_AGGRESSOR"));
            achievementsManager.CreateAchievement(6, new SteamAchievement("80S_OWN_PENETRATOR_GT"));
            achievementsManager.CreateAchievement(7, new SteamAchievement("80S_OWN_TENSOR_V12"));
            achievementsManager.CreateAchievement(8, new SteamAchievement("80S_OWN_PENETRATOR_8080"));
            achievementsManager.CreateAchievement(9, new SteamAchievement("80S_OWN_OWNER"));
            achievementsManager.CreateAchievement(10, new SteamAchievement("80S_OWN_ULTIMATE_OWNER"));
            achievementsManager.CreateAchievement(11, new SteamAchievement("80S_OWN_TESTOSTERANDO_BEST"));
            achievementsManager.CreateAchievement(12, new SteamAchievement("80S_OWN_INTRUDER_BEST"));
            achievementsManager.CreateAchievement(13, new SteamAchievement("80S_OWN_DE_LOAN_BEST"));
            achievementsManager.CreateAchievement(14, new SteamAchievement("80S_OWN_AGGRESSOR_BEST"));
            achievementsManager.CreateAchievement(15, new SteamAchievement("80S_OWN_PENETRATOR_GT_BEST"));
            achievementsManager.CreateAchievement(16, new SteamAchievement("80S_OWN_TENSOR_V12_BEST"));
            achievementsManager.CreateAchievement(17, new SteamAchievement("80S_OWN_OWNER_BEST"));
            achievementsManager.CreateAchievement(18, new SteamAchievement("80S_UPGRADE_ENGINE"));
            achievementsManager.CreateAchievement(19, new SteamAchievement("80S_UPGRADE_ENGINE_BEST"));
            achievementsManager.CreateAchievement(20, new SteamAchievement("80S_UPGRADE_STEERING"));
            achievementsManager.CreateAchievement(21, new SteamAchievement("80S_UPGRADE_STEERING_BEST"));
            achievementsManager.CreateAchievement(22, new SteamAchievement("80S_UPGRADE_BUMPERS"));
            achievementsManager.CreateAchievement(23, new SteamAchievement("80S_UPGRADE_BUMPERS_BEST"));
            achievementsManager.CreateAchievement(24, new SteamAchievement("80S_SPEND_REFUEL"));
            achievementsManager.CreateAchievement(25, new SteamAchievement("80S_SPEND_REFUEL_10K"));
            achievementsManager.CreateAchievement(26, new SteamAchievement("80S_SPEND_REPAIR"));
            achievementsManager.CreateAchievement(27, new SteamAchievement("80S_SPEND_REPAIR_10K"));
            achievementsManager.CreateAchievement(28, new SteamAchievement("80S_PAINT_REPAINT"));
            achievementsManager.CreateAchievement(29, new SteamAchievement("80S_PAINT_REPAINT_ALL"));
            achievementsManager.CreateAchievement(30, new SteamAchievement("80S_CASH_10K"));
            achievementsManager.CreateAchievement(31, new SteamAchievement("80S_CASH_100K"));
            achievementsManager.CreateAchievement(32, new SteamAchievement("80S_CASH_1000K"));
            achievementsManager.CreateAchievement(33, new SteamAchievement("80S_RACE_10TH_PLACE"));
            achievementsManager.CreateAchievement(34, new SteamAchievement("80S_RACE_4TH_PLACE"));
            achievementsManager.CreateAchievement(35, new SteamAchievement("80S_RACE_1ST_PLACE"));
            achievementsManager.CreateAchievement(36, new SteamAchievement("80S_RACE_WON_ALL"));
            achievementsManager.CreateAchievement(37, new SteamAchievement("80S_RACE_FINAL_WON"));
            achievementsManager.CreateAchievement(38, new SteamAchievement("80S_RACE_FINAL_LOST"));
            achievementsManager.CreateAchievement(39, new SteamAchievement("80S_MISSION_01"));
            achievementsManager.CreateAchievement(40, new SteamAchievement("80S_MISSION_02"));
            achievementsManager.CreateAchievement(41, new SteamAchievement("80S_MISSION_03"));
            achievementsManager.CreateAchievement(42, new SteamAchievement("80S_MISSION_04"));
            achievementsManager.CreateAchievement(43, new SteamAchievement("80S_MISSION_05"));
            achievementsManager.CreateAchievement(44, new SteamAchievement("80S_MISSION_06"));
            achievementsManager.CreateAchievement(45, new SteamAchievement("80S_MISSION_07"));
            achievementsManager.CreateAchievement(46, new SteamAchievement("80S_MISSION_08"));
            achievementsManager.CreateAchievement(47, new SteamAchievement("80S_MISSION_09"));
            achievementsManager.CreateAchievement(48, new SteamAchievement("80S_MISSION_10"));
            achievementsManager.CreateAchievement(49, new SteamAchievement("80S_MISSION_11"));
            achievementsManager.CreateAchievement(50, new SteamAchievement("80S_MISSION_12"));
            achievementsManager.CreateAchievement(51, new SteamAchievement("80S_MISSION_13"));
            achievementsManager.CreateAchievement(52, new SteamAchievement("80S_MISSION_14"));
            achievementsManager.CreateAchievement(53, new SteamAchievement("80S_MISSION_15"));
            achievementsManager.CreateAchievement(54, new SteamAchievement("80S_MISSION_16"));
            achievementsManager.CreateAchievement(55, new SteamAchievement("80S_MISSION_ALL"));
            achievementsManager.CreateAchievement(56, new SteamAchievement("80S_TIMEATTACK_FIRST"));
            achievementsManager.CreateAchievement(57, new SteamAchievement("80S_TIMEATTACK_FIFTH"));
            achievementsManager.CreateAchievement(58, new SteamAchievement("80S_TIMEATTACK_TEENTH"));
            achievementsManager.CreateAchievement(59, new SteamAchievement("80S_TIMEATTACK_FIFTEENTH"));
            achievementsManager.CreateAchievement(60, new SteamAchievement("80S_LEVELEDITOR_MY_OWN"));
            achievementsManager.CreateAchievement(61, new SteamAchievement("80S_LEVELEDITOR_MY_OWN_TESTED"));
            achievementsManager.CreateAchievement(62, new SteamAchievement("80S_LEVELEDITOR_CODE"));
            achievementsManager.CreateAchievement(63, new SteamAchievement("80S_LEVELEDITOR_CODE_TESTED"));
            achievementsManager.CreateAchievement(64, new SteamAchievement("80S_TINKER"));

            // Stats use their own key range starting at 0, separate from the achievement keys. The
            // last two arguments are the minimum and maximum the stat may hold.
            achievementsManager.CreateStat(0, new SteamStat("80S_REFUEL_SPENDING", 0, Int32.MaxValue));
            achievementsManager.CreateStat(1, new SteamStat("80S_REPAIR_SPENDING", 0, Int32.MaxValue));
            // A range of 0 to 1 makes each repaint stat a flag for whether that car was ever
            // repainted.
            achievementsManager.CreateStat(2, new SteamStat("80S_REPAINTED_TESTOSTERANDO", 0, 0x1));
            achievementsManager.CreateStat(3, new SteamStat("80S_REPAINTED_INTRUDER", 0, 0x1));
            achievementsManager.CreateStat(4, new SteamStat("80S_REPAINTED_DE_LOAN", 0, 0x1));
            achievementsManager.CreateStat(5, new SteamStat("80S_REPAINTED_AGGRESSOR", 0, 0x1));
            achievementsManager.CreateStat(6, new SteamStat("80S_REPAINTED_PENETRATOR_GT", 0, 0x1));
            achievementsManager.CreateStat(7, new SteamStat("80S_REPAINTED_TENSOR_V12", 0, 0x1));
            achievementsManager.CreateStat(8, new SteamStat("80S_CASH", 0, Int32.MaxValue));
            // Capped at 6, as there are six repaint flags.
            achievementsManager.CreateStat(9, new SteamStat("80S_CAR_OWNER", 0, 6));
            achievementsManager.CreateStat(10, new SteamStat("80S_CAR_OWNER_BEST", 0, 6));
            // Capped at 16, matching the sixteen numbered missions registered above.
            achievementsManager.CreateStat(11, new SteamStat("80S_MISSION_COUNTER", 0, 16));

            // Both checks must pass, so a single failed achievement or stat leaves IsLoaded false.
            IsLoaded = achievementsManager.WasAllAchievementsCreatedSuccessfully() && achievementsManager.WasAllStatsCreatedSuccessfully();
        }
    }
}
