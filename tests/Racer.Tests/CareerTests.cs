/*
 * Career mode is driven through the one running game that GameFixture shares with the other test
 * classes in the "game" collection, so these tests never run in parallel and each one starts from
 * whatever state BackToProfiles restores. OpenCareerMap rewrites profile 1 in the save game to
 * have the requested career points and cash, then presses through to the career map. ChooseRace
 * sends the same event a race star sends. The assertions check which screens sit on the menu
 * stack, and they read private fields of screen elements by reflection, such as their text.
 */
using System.Collections.Generic;
using GameEngine;
using GameEngine.Racer;
using GameEngine.Racer.Components;
using GameEngine.Racer.Components.Specialized;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using Xunit;

namespace Racer.Tests
{
    /// <summary>
    /// Career mode: race choice on the map, its checks, the mission offer, the
    /// music choice, the entry fee and the standings, driven by the events the screens send.
    /// </summary>
    [Collection("game")]
    public class CareerTests
    {
        /// <summary>
        /// This is the same fixture instance in every test of every class in the collection, so the
        /// save game and the screens carry over from earlier tests.
        /// </summary>
        private readonly GameFixture m_game;

        public CareerTests(GameFixture game)
        {
            m_game = game;
            // xUnit creates a new class instance for each test, so this reset runs before every
            // test.
            m_game.BackToProfiles();
        }

        /// <summary>
        /// From the profile screen, profile 1 becomes a fresh profile owning a car with the given
        /// career points and cash, is selected and opens the career map.
        /// </summary>
        private void OpenCareerMap(int points, int cash)
        {
            GameFixture.CareerProfile();
            SaveGame save = Globals.s_saveGame;
            // Each race below points / 3 gets 3 points. For example, 9 gives races 0, 1 and 2
            // three points each. A value that is not a multiple of 3 is rounded down, so 10 also
            // gives 9.
            for (int race = 0; race < points / 3; race++)
            {
                save.ForceSetRacePoints(race, 3);
            }
            // This spends the difference between the current cash and the target. With 1500 cash
            // and a target of 1000, it spends 500 and leaves exactly 1000.
            save.SpentProfileCash(save.GetPlayerCash() - cash);
            // The profile-1 target selects that profile on the way to the main menu.
            m_game.Press(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_MAIN_MENU, TargetConstantsId.TCI_PROFILE_1);
            m_game.Press(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_CAREERMODE_MAP);
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_CAREERMODE_MAP));
        }

        /// <summary>The event a race star sends when it is released.</summary>
        private void ChooseRace(int race)
        {
            m_game.Press(new ButtonEvent(EInkPressAction.EIPA_SHOW_POPUP, ScreenEnum.SE_POPUP_RACE, race, false));
        }

        private static string Text(ScreenEnum screen, string element)
        {
            // Screens are read from layer 0 only, and the shown text is the element's private
            // m_text.
            return GameFixture.Field<string>(GameFixture.Element(screen, element), "m_text");
        }

        [Fact]
        public void ChosenRaceStartsWithItsLevelAndTheFeeIsCharged()
        {
            OpenCareerMap(0, 1000);
            ChooseRace(2);
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_POPUP_RACE));
            // Contains is used instead of Equal, so the fee text may carry more than the bare
            // number.
            Assert.Contains("44", Text(ScreenEnum.SE_POPUP_RACE, "fee"));
            Assert.Equal("Denise", Text(ScreenEnum.SE_POPUP_RACE, "op_name_1"));

            // With 0 points no mission is offered, so the first play press leads straight to the
            // music choice.
            m_game.Press(EInkPressAction.EIPA_RACE_PLAY);
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_SELECT_MUSIC));
            Assert.False(m_game.IsOnStack(ScreenEnum.SE_POPUP_MISSION_1_ITEM));
            m_game.Press(EInkPressAction.EIPA_RACE_PLAY);
            // The second play press leaves the menus; the game may take up to 200 frames to reach
            // the race state.
            m_game.RunUntil(() => Globals.s_gameManager.GetCurrentstate() == BJ_States.EBJ_GAME, 200);

            // The fee is taken once, when the race starts: 1000 - 44 = 956.
            Assert.Equal(1000 - 44, Globals.s_saveGame.GetPlayerCash());
            GamePlayParams race = GameFixture.Field<GamePlayParams>(m_game.CurrentState(), "m_gameParams");
            // Same checks the reference, so the race must run on the loader's own level object for
            // race 2, not a copy.
            Assert.Same(Globals.s_levelDataLoader.m_levelData[2], race.GetLevelData());
        }

        [Fact]
        public void RaceCostingMoreThanTheCashShowsTheNoCashPopupNotTheRace()
        {
            // 40 cash is below race 2's 44 fee, so the check refuses before the race popup opens.
            OpenCareerMap(0, 40);
            ChooseRace(2);

            Assert.True(m_game.IsOnStack(ScreenEnum.SE_POPUP_RACE_NO_CASH));
            Assert.False(m_game.IsOnStack(ScreenEnum.SE_POPUP_RACE));
            m_game.Press(EInkPressAction.EIPA_HIDE_POPUP);
            Assert.False(m_game.IsOnStack(ScreenEnum.SE_POPUP_RACE_NO_CASH));
            // A refused race charges nothing.
            Assert.Equal(40, Globals.s_saveGame.GetPlayerCash());
        }

        [Fact]
        public void LockedRaceShowsThePointsTooltip()
        {
            OpenCareerMap(0, 1000);
            // With 0 points, race 3 is still locked.
            ChooseRace(3);

            Assert.True(m_game.IsOnStack(ScreenEnum.SE_POPUP_LEVEL_POINTS));
            Assert.False(m_game.IsOnStack(ScreenEnum.SE_POPUP_RACE));
            // The tooltip shows the points that race 3 requires.
            Assert.Equal(Globals.s_levelDataLoader.m_levelData[3].GetPoints().ToString(), Text(ScreenEnum.SE_POPUP_LEVEL_POINTS, "points"));
            // A key release is not a button event, so Settle is not used; a few plain frames are
            // run instead.
            Globals.s_gameManager.OnKeyReleased(Microsoft.Xna.Framework.Input.Keys.S);
            m_game.RunFrames(5);
            Assert.False(m_game.IsOnStack(ScreenEnum.SE_POPUP_LEVEL_POINTS));
        }

        [Fact]
        public void HighDamageThenLowFuelWarningsComeBeforeTheRacePopup()
        {
            OpenCareerMap(0, 1000);
            // Both warnings are triggered at once, to check their order: damage first, then fuel.
            Globals.s_saveGame.IncreaseSelectedCarDamage(0.9f);
            Globals.s_saveGame.DecreaseSelectedCarFuel(0.95f);
            ChooseRace(0);
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_POPUP_HI_DAMAGE));
            Assert.False(m_game.IsOnStack(ScreenEnum.SE_POPUP_LOW_FUEL));

            // Each play press on a warning moves on to the next step in the chain instead of
            // starting the race.
            m_game.Press(EInkPressAction.EIPA_RACE_PLAY);
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_POPUP_LOW_FUEL));
            Assert.False(m_game.IsOnStack(ScreenEnum.SE_POPUP_RACE));
            m_game.Press(EInkPressAction.EIPA_RACE_PLAY);
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_POPUP_RACE));

            // Three popups are stacked: high damage, low fuel and race. Each hide closes the
            // topmost, so the damage popup at the bottom goes last.
            for (int popup = 0; popup < 3; popup++)
            {
                m_game.Press(EInkPressAction.EIPA_HIDE_POPUP);
            }
            Assert.False(m_game.IsOnStack(ScreenEnum.SE_POPUP_HI_DAMAGE));
        }

        [Fact]
        public void AcceptedMissionIsOfferedAndGoesIntoTheRace()
        {
            // 9 points means races 0–2 at 3 each; the first test, with 0 points, gets no mission
            // offer.
            OpenCareerMap(9, 1000);
            ChooseRace(0);
            m_game.Press(EInkPressAction.EIPA_RACE_PLAY);
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_POPUP_MISSION_1_ITEM));
            Assert.False(m_game.IsOnStack(ScreenEnum.SE_SELECT_MUSIC));

            m_game.Press(EInkPressAction.EIPA_RACE_PLAY_WITH_MISSION);
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_SELECT_MUSIC));
            m_game.Press(EInkPressAction.EIPA_RACE_PLAY);
            m_game.RunUntil(() => Globals.s_gameManager.GetCurrentstate() == BJ_States.EBJ_GAME, 200);

            Assert.NotNull(Globals.s_missionController.GetMission());
            // Starting the race with the mission also marks it as fired in the save game.
            Assert.True(Globals.s_saveGame.WasMissionFired(Globals.s_missionController.GetMission().GetMissionId()));
        }

        [Fact]
        public void StandingsListTheDriversByPoints()
        {
            // 30 points means races 0–9 at 3 each. Recording race 10 below with 3 player points
            // gives the 33 the player row is checked for.
            OpenCareerMap(30, 1000);
            // The end of a race records the progress and sends the standings update.
            Globals.s_saveGame.MakeCareerProgress(3, 10, 3, 2, 1, 0, Globals.s_levelDataLoader.m_levelData[10].GetNpc());
            // The update is sent by hand so that the standings screen rebuilds from the new
            // progress.
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_STANDINGS_UPDATE, new ValueUpdateEvent(ValueUpdateEvent.ValueUpdateType.VUT_UNKNOWN));
            m_game.Press(EInkPressAction.EIPA_GOTO_TAB_RIGHT, ScreenEnum.SE_CAREERMODE_STANDINGS);
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_CAREERMODE_STANDINGS));

            InkObject list = Globals.s_compLoader.GetScreen(ScreenEnum.SE_CAREERMODE_STANDINGS).m_layers[0].Value.m_elements.Find(e => e.Key == "list").Value;
            // The rows live in a private component reached by reflection, along with its
            // ScrollableElements property.
            object rows = typeof(InkScrollable).GetField("m_mainScrollableComponent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(list);
            // Starting at int.MaxValue lets the first row pass the order check.
            int previous = int.MaxValue, shown = 0;
            bool playerShown = false;
            foreach (var row in (List<KeyValuePair<string, InkObject>>)rows.GetType().GetProperty("ScrollableElements").GetValue(rows))
            {
                InkStanding standing = (InkStanding)row.Value;
                // Hidden rows are neither checked nor counted.
                if (!standing.Visible)
                {
                    continue;
                }
                InkLayer texts = GameFixture.Field<InkLayer>(standing, "m_standing");
                // In each row's text layer, element 3 holds the points and element 2 holds the
                // driver name.
                int points = int.Parse(GameFixture.Field<string>(texts.m_elements[3].Value, "m_text"));
                Assert.True(points <= previous, "standings out of order at row " + shown);
                // The player row is found by the "RACER" name that CareerProfile sets, together
                // with the 30 + 3 = 33 points.
                playerShown |= GameFixture.Field<string>(texts.m_elements[2].Value, "m_text") == "RACER" && points == 33;
                previous = points;
                shown++;
            }
            // Exactly 20 visible rows are expected.
            Assert.Equal(20, shown);
            Assert.True(playerShown);
        }
    }
}
