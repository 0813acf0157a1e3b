using System.Collections.Generic;
using GameEngine;
using GameEngine.Racer;
using GameEngine.Racer.Components;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using GameEngine.Racer.RoadFactory;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Racer.Tests
{
    [Collection("game")]
    public class RaceTests
    {
        private readonly GameFixture m_game;

        public RaceTests(GameFixture game)
        {
            m_game = game;
            m_game.BackToProfiles();
        }

        /// <summary>From the menu, profile 1 made anew with a car plays career race 0.</summary>
        private GamePlayState StartRace()
        {
            GameFixture.CareerProfile();
            Globals.s_saveGame.SetProfileSelected(true);
            Globals.s_gameManager.SelectGameMode(GamePlayState.EnumGameMode.EGM_CAREER);
            return PlayRace(0);
        }

        /// <summary>
        /// A career race through its popups (race, mission offer if any, music); the key release
        /// after loading starts the countdown, which is run through in three one-second steps.
        /// </summary>
        private GamePlayState PlayRace(int raceId)
        {
            m_game.Press(new ButtonEvent(EInkPressAction.EIPA_SHOW_POPUP, ScreenEnum.SE_POPUP_RACE, raceId));
            for (int i = 0; i < 3 && m_game.CurrentState() is MainMenuState; i++)
            {
                m_game.Press(new ButtonEvent(EInkPressAction.EIPA_RACE_PLAY, 0));
            }
            m_game.RunUntil(() => m_game.CurrentState() is GamePlayState game && !GameFixture.Field<bool>(game, "m_isLoading"), 200);
            var race = (GamePlayState)m_game.CurrentState();
            race.OnKeyReleased(Keys.Space);
            for (int i = 0; i < 3; i++)
            {
                race.OnUpdate(1.0f);
            }
            Assert.Equal(CarState.ECS_RIDE, race.GetPlayerCar().GetCarParams().GetCarState());
            return race;
        }

        private static bool IsShown(GamePlayState race, ScreenEnum screen)
        {
            return GameFixture.Field<ScreenStack>(race, "m_screenStack").IsOnStack(screen);
        }

        private void QuitToMenu()
        {
            m_game.RunUntil(() => Globals.s_gameManager.GetCurrentstate() == BJ_States.EBJ_MAIN_MENU, 200);
        }

        /// <summary>The car put on the segment this many before the finish line (a negative count: past it).</summary>
        private static void PutBeforeTheFinish(GamePlayState race, Car car, int segments)
        {
            int idx = Road.s_startingSectionLength + race.GetRoadLength() - segments;
            car.SetPosition(BasicSegment.GetPositionForLane(race.GetSegments()[idx].GetRoadKind(), 1), 0, idx * Road.s_roadSegmentLength);
            car.SetCurrentSegmentIdx(idx);
        }

        /// <summary>The player's car put just before the finish line; W is held until the screen shows.</summary>
        private void DriveOverTheFinish(GamePlayState race, ScreenEnum shown)
        {
            PutBeforeTheFinish(race, race.GetPlayerCar(), 3);
            m_game.RunUntil(() =>
            {
                race.OnKeyHold(Keys.W);
                return IsShown(race, shown);
            }, 1000);
        }

        /// <summary>
        /// Profile 1 with all 36 career races won, recorded as the end of a race records them
        /// (108 points), chosen and on its way to the career map: the chat before the final race
        /// comes first; its continue presses show the bubbles and then end it. The final race
        /// (36) is then open and is played.
        /// </summary>
        private GamePlayState PlayFinalRace()
        {
            GameFixture.CareerProfile();
            SaveGame save = Globals.s_saveGame;
            for (int raceId = 0; raceId < 36; raceId++)
            {
                save.MakeCareerProgress(3, raceId, 0, 0, 0, 0, Globals.s_levelDataLoader.m_levelData[raceId].GetNpc());
                save.SetRaceState(raceId, (int)LevelProgressState.LPS_COMPLETE_SKILL);
            }
            m_game.Press(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_MAIN_MENU, TargetConstantsId.TCI_PROFILE_1);
            m_game.Press(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_CAREERMODE_MAP);
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_CHAT_BEFORE_FINAL_RACE));
            for (int press = 0; press < 7; press++)
            {
                m_game.Press(EInkPressAction.EIPA_CHAT_CONTINUE);
            }
            Assert.False(m_game.IsOnStack(ScreenEnum.SE_CHAT_BEFORE_FINAL_RACE));
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_CAREERMODE_MAP));
            Assert.Equal((int)LevelProgressState.LPS_UNLOCKED, save.GetRaceState(36));

            var race = PlayRace(36);
            foreach (int npc in Globals.s_levelDataLoader.m_levelData[36].GetNpc())
            {
                Assert.True(npc < 0 || race.GetOpponentPosition(npc) >= 0, "rival " + npc + " not in the race");
            }
            return race;
        }

        /// <summary>Escape opens the pause menu; quit asks for a confirmation first.</summary>
        private void PauseAndQuit(GamePlayState race)
        {
            race.OnKeyPressed(Keys.Escape);
            m_game.Settle();
            Assert.True(IsShown(race, ScreenEnum.SE_PAUSE_MENU));
            m_game.Press(EInkPressAction.EIPA_RACE_QUIT);
            m_game.Press(EInkPressAction.EIPA_GENERIC_YES);
            QuitToMenu();
        }

        [Fact]
        public void RoadIsBuiltToTheLevelLength()
        {
            var race = StartRace();
            var level = Globals.s_levelDataLoader.m_levelData[0];
            // The road is built section by section until it reaches the level length (the last
            // section may run past it), then the finish line goes on the next segment.
            int longestSection = System.Math.Max(level.GetCurveLenght() * 25 + 25, level.GetStraightLength() * 20 + 20);
            Assert.InRange(race.GetRoadLength(), level.GetNumberOfSegments(), level.GetNumberOfSegments() + longestSection);
            PauseAndQuit(race);
        }

        [Fact]
        public void FinishingFirstPaysTheRewardAndThreePoints()
        {
            var race = StartRace();
            int cash = Globals.s_saveGame.GetPlayerCash();
            DriveOverTheFinish(race, ScreenEnum.SE_RACE_FINISHED_CAREERMODE);

            Assert.Equal(0, race.GetPlayerPosition());
            Assert.Equal(cash + Globals.s_levelDataLoader.m_levelData[0].GetReward(), Globals.s_saveGame.GetPlayerCash());
            Assert.Equal(3, Globals.s_saveGame.GetRacePoints(0));
            m_game.Press(EInkPressAction.EIPA_RACE_FINISH_STANDINGS);
            Assert.True(IsShown(race, ScreenEnum.SE_RACE_FINISHED_STANDINGS));
            m_game.Press(EInkPressAction.EIPA_RACE_QUIT);
            QuitToMenu();
        }

        [Fact]
        public void RunningOutOfFuelInterruptsTheRace()
        {
            var race = StartRace();
            race.GetPlayerCar().GetCarParams().SetFuelLeft(0.001f);
            m_game.RunUntil(() =>
            {
                race.OnKeyHold(Keys.W);
                return IsShown(race, ScreenEnum.SE_OUT_OF_FUEL);
            }, 1000);

            // With the tank empty, continuing is refused and the quit confirmation is offered.
            m_game.Press(EInkPressAction.EIPA_RACE_CONTINUE_FUEL);
            Assert.True(IsShown(race, ScreenEnum.SE_OUT_OF_FUEL));
            m_game.Press(EInkPressAction.EIPA_GENERIC_YES);
            QuitToMenu();
        }

        [Fact]
        public void PausingAndQuittingLeavesTheCareerLessWhatTheRaceSpent()
        {
            var race = StartRace();
            int cash = Globals.s_saveGame.GetPlayerCash();
            int points = Globals.s_saveGame.GetPlayerCareerRoadPoints();
            race.GetPlayerCar().GetCarParams().SetFuelLeft(0.5f);
            int refuel = Globals.s_saveGame.GetCarRefuelCost(0.5f);

            race.OnKeyPressed(Keys.Escape);
            m_game.Settle();
            Assert.True(IsShown(race, ScreenEnum.SE_PAUSE_MENU));
            m_game.Press(EInkPressAction.EIPA_CAR_REFUEL);
            m_game.Press(EInkPressAction.EIPA_GENERIC_YES);
            Assert.Equal(cash - refuel, Globals.s_saveGame.GetPlayerCash());
            m_game.Press(EInkPressAction.EIPA_RACE_QUIT);
            m_game.Press(EInkPressAction.EIPA_GENERIC_YES);
            QuitToMenu();

            Assert.Equal(cash - refuel, Globals.s_saveGame.GetPlayerCash());
            Assert.Equal(points, Globals.s_saveGame.GetPlayerCareerRoadPoints());
        }

        /// <summary>The final rival, faster than the player's top speed, races in the final race only.</summary>
        [Fact]
        public void NoRaceBeforeTheFinalListsTheFinalRival()
        {
            for (int raceId = 0; raceId < SaveGame.FINAL_RACE_ID; raceId++)
            {
                Assert.DoesNotContain((int)TextLabels.TEXT_BOBO, Globals.s_levelDataLoader.m_levelData[raceId].GetNpc());
            }
        }

        [Fact]
        public void FinalRaceWonShowsTheWinScreenPaysTheRewardThenTheEnding()
        {
            var race = PlayFinalRace();
            int cash = Globals.s_saveGame.GetPlayerCash();
            DriveOverTheFinish(race, ScreenEnum.SE_RACE_FINISHED_FINAL_WIN);

            Assert.Equal(0, race.GetPlayerPosition());
            Assert.Equal(cash + Globals.s_levelDataLoader.m_levelData[36].GetReward(), Globals.s_saveGame.GetPlayerCash());
            m_game.Press(EInkPressAction.EIPA_RACE_QUIT);
            QuitToMenu();
            m_game.Settle();
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_FINAL_BG));
            m_game.Press(EInkPressAction.EIPA_RACE_FINISH_FINAL);
            Assert.False(m_game.IsOnStack(ScreenEnum.SE_FINAL_BG));
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_CAREERMODE_MAP));
        }

        [Fact]
        public void FinalRaceLostShowsTheLoseScreenThenTheMap()
        {
            var race = PlayFinalRace();
            // The rival is already past the finish line.
            PutBeforeTheFinish(race, race.GetCar(race.GetOpponentPosition((int)TextLabels.TEXT_BOBO)), -2);
            DriveOverTheFinish(race, ScreenEnum.SE_RACE_FINISHED_FINAL_LOSE);

            Assert.NotEqual(0, race.GetPlayerPosition());
            m_game.Press(EInkPressAction.EIPA_RACE_QUIT);
            QuitToMenu();
            m_game.Settle();
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_CAREERMODE_MAP));
            Assert.False(m_game.IsOnStack(ScreenEnum.SE_FINAL_BG));
        }

        /// <summary>A race's theme ticks its own tunnels, each once, and the start's spectators.</summary>
        [Fact]
        public void EachThemeAnimatesItsOwnTunnelsAndSpectators()
        {
            var tunnels = new (GamePlayState.EnumSegmentScheme, string)[]
            {
                (GamePlayState.EnumSegmentScheme.ESS_DESERT, "desert_tunel01"),
                (GamePlayState.EnumSegmentScheme.ESS_RESORT, "resort_tunel02"),
                (GamePlayState.EnumSegmentScheme.ESS_ANCIENT, "anicent_tunel01"),
            };
            foreach (var (theme, tunnel) in tunnels)
            {
                var fancies = new FanciesContainer("levels/00/anims");
                fancies.LoadFancies(theme);
                fancies.SetFancies(theme);
                var ticked = GameFixture.Field<List<AnimObject>>(fancies, "m_animsToUpdateDefault");
                Assert.Single(ticked, anim => anim == fancies.GetAnimbject(tunnel));
                Assert.Contains(fancies.GetAnimbject("people_03"), ticked);
                fancies.Deinitialize();
            }
        }
    }
}
