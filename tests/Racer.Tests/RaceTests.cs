using GameEngine;
using GameEngine.Racer;
using GameEngine.Racer.Components;
using GameEngine.Racer.Events;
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

        /// <summary>
        /// From the menu, profile 1 made anew with a car plays career race 0 through its popups
        /// (race, mission offer if any, music); the key release after loading starts the
        /// countdown, which is run through in three one-second steps.
        /// </summary>
        private GamePlayState StartRace()
        {
            GameFixture.CareerProfile();
            Globals.s_saveGame.SetProfileSelected(true);
            Globals.s_gameManager.SelectGameMode(GamePlayState.EnumGameMode.EGM_CAREER);
            m_game.Press(new ButtonEvent(EInkPressAction.EIPA_SHOW_POPUP, ScreenEnum.SE_POPUP_RACE, 0));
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
            Car car = race.GetPlayerCar();
            int idx = Road.s_startingSectionLength + race.GetRoadLength() - 3;
            car.SetPosition(BasicSegment.GetPositionForLane(race.GetSegments()[idx].GetRoadKind(), 1), 0, idx * Road.s_roadSegmentLength);
            car.SetCurrentSegmentIdx(idx);
            m_game.RunUntil(() =>
            {
                race.OnKeyHold(Keys.W);
                return IsShown(race, ScreenEnum.SE_RACE_FINISHED_CAREERMODE);
            }, 1000);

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
    }
}
