/*
 * Checks that achievements and stats are registered under names built from their enum ids, and
 * that buying the first car, ending the first race and holding cash set the matching achievements
 * and stats. Every test shares the "game" fixture. The constructor returns it to the profile
 * screen and waits for the achievements to load, so each test starts from a state without a
 * selected profile. Achievement state is read back through Globals.s_achievementsManager.
 */
using System;
using GameEngine;
using GameEngine.Engine.achievements;
using GameEngine.Engine.achievements.desktop;
using GameEngine.Racer.Achievements;
using GameEngine.Racer.Components;
using GameEngine.Racer.Events;
using Xunit;

namespace Racer.Tests
{
    [Collection("game")]
    public class AchievementTests
    {
        private readonly GameFixture m_game;

        public AchievementTests(GameFixture game)
        {
            m_game = game;
            m_game.BackToProfiles();
            // Tests read achievement state only after AchievementsLoader.IsLoaded turns true; 2000
            // bounds the wait.
            m_game.RunUntil(() => AchievementsLoader.IsLoaded, 2000);
        }

        private static bool IsAchieved(AchievementList achievement)
        {
            return Globals.s_achievementsManager.GetAchievement((int)achievement).IsAchieved();
        }

        [Fact]
        public void RegisteredIdsLineUpWithTheLists()
        {
            Assert.Equal((int)AchievementList.AL_NUM, Globals.s_achievementsManager.GetNumberOfAchievements());
            // Walks every id from 0 up to AL_NUM, so the registered ids must run unbroken from 0.
            for (AchievementList id = 0; id < AchievementList.AL_NUM; id++)
            {
                IAchievement achievement = Globals.s_achievementsManager.GetAchievement((int)id);
                // The expected name is the enum name with its three-character prefix cut and
                // "80S_" put in front: AL_CASH_10K must be registered as "80S_CASH_10K".
                // Assert.IsType also requires each entry to be a SteamAchievement, whose private
                // m_name is read by reflection.
                Assert.Equal("80S_" + id.ToString().Substring(3), GameFixture.Field<string>(Assert.IsType<SteamAchievement>(achievement), "m_name"));
            }
            for (StatList id = 0; id < StatList.SL_NUM; id++)
            {
                IStat stat = Globals.s_achievementsManager.GetStat((int)id);
                Assert.Equal("80S_" + id.ToString().Substring(3), GameFixture.Field<string>(Assert.IsType<SteamStat>(stat), "m_name"));
            }
        }

        [Fact]
        public void FirstCarBoughtSetsItsAchievements()
        {
            m_game.NewProfile(2, "Tester");
            m_game.Press(EInkPressAction.EIPA_CAR_BUY);
            m_game.Press(EInkPressAction.EIPA_GENERIC_YES);

            Assert.True(Globals.s_saveGame.WasAnyCarPurchased());
            Assert.True(IsAchieved(AchievementList.AL_FIRST_BABY_STEP));
            Assert.True(IsAchieved(AchievementList.AL_SECOND_BABY_STEP));
            Assert.True(IsAchieved(AchievementList.AL_OWN_TESTOSTERANDO));
            int owned = 0;
            // Get writes the stat's value into owned through ref.
            Globals.s_achievementsManager.GetStat((int)StatList.SL_CAR_OWNER).Get(ref owned);
            Assert.True(owned >= 1);
        }

        /// <summary>
        /// What DataController reports when the first race ends: the player's position, here the
        /// last of race 0's four cars.
        /// </summary>
        [Fact]
        public void FirstRaceFinishedSetsThePlaceAchievement()
        {
            // A new career, whose points are not the 108 of a finished one, and the career
            // achievement not had yet (a final race run before sets it).
            GameFixture.CareerProfile();
            // Clears the private m_isAchieved flag by reflection, so the assertion on
            // AL_RACE_WON_ALL checks only what this race update does.
            typeof(SteamAchievement).GetField("m_isAchieved", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_RACE_WON_ALL), false);
            // Positions count from 0 for the winner, so 3 is fourth place and must set
            // AL_RACE_4TH_PLACE.
            AchievementsChecker.RaceUpdate(3);

            Assert.True(IsAchieved(AchievementList.AL_RACE_4TH_PLACE));
            Assert.False(IsAchieved(AchievementList.AL_RACE_WON_ALL));
        }

        [Fact]
        public void CashAboveTenThousandSetsItsAchievement()
        {
            m_game.NewProfile(2, "Tester");
            // Adds the difference to the current cash, which leaves exactly 10000 before the
            // mocked game end.
            Globals.s_saveGame.AddProfileCash(10000 - Globals.s_saveGame.GetPlayerCash());
            Globals.s_dataController.MockingGameFinished();

            Assert.True(IsAchieved(AchievementList.AL_CASH_10K));
            int most = 0;
            Globals.s_achievementsManager.GetStat((int)StatList.SL_CASH).Get(ref most);
            // The stat must reach at least 10050, 50 above the 10000 set here, once the mocked
            // game end has run.
            Assert.True(most >= 10050);
        }
    }
}
