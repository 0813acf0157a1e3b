using System;
using System.Collections.Generic;
using GameEngine;
using GameEngine.Racer;
using GameEngine.Racer.Components;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using GameEngine.RoadFactory.Impl;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Racer.Tests
{
    [Collection("game")]
    public class TimeAttackTests
    {
        private readonly GameFixture m_game;

        public TimeAttackTests(GameFixture game)
        {
            m_game = game;
            m_game.BackToProfiles();
        }

        /// <summary>The menu shows the screen, with no screen change under way.</summary>
        private bool Shows(ScreenEnum screen)
        {
            return m_game.IsOnStack(screen) && Field<ScreenStack>(m_game.CurrentState(), "m_screenStack").IsReady();
        }

        /// <summary>Main menu with profile 3 made anew and given its first car as its screens do.</summary>
        private void ProfileWithCar()
        {
            m_game.NewProfile(2, "Racer");
            m_game.Press(EInkPressAction.EIPA_CAR_BUY);
            m_game.Press(EInkPressAction.EIPA_GENERIC_YES);
            m_game.Press(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_MAIN_MENU);
            Assert.True(Globals.s_saveGame.WasAnyCarPurchased());
            Assert.True(Shows(ScreenEnum.SE_MAIN_MENU));
        }

        /// <summary>From the main menu: the time-attack map, play, the music popup's play, then the key that starts the race.</summary>
        private GamePlayState StartRun()
        {
            m_game.Press(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_TIMEATTACK_MAP);
            Assert.True(Shows(ScreenEnum.SE_TIMEATTACK_MAP));
            Assert.Equal(GamePlayState.EnumGameMode.EGM_TIME_ATTACK, Globals.s_gameManager.GetGameMode());
            m_game.Press(EInkPressAction.EIPA_TIMEATTACK_PLAY);
            Assert.True(Shows(ScreenEnum.SE_SELECT_MUSIC));
            m_game.Press(EInkPressAction.EIPA_RACE_PLAY);
            m_game.RunUntil(() => Globals.s_gameManager.IsInGame() && !GameFixture.Field<bool>(m_game.CurrentState(), "m_isLoading"), 3000);
            Globals.s_gameManager.OnKeyReleased(Keys.Enter);
            GamePlayState race = GamePlayState.GetInstance();
            m_game.RunUntil(() => GameFixture.Field<float>(race, "m_startTimer") <= 0.0f, 1000);
            Assert.Equal(GamePlayState.TIMEATTACK_START_TIME, TimeLeft(race));
            return race;
        }

        /// <summary>Accelerates until the condition holds.</summary>
        private void Drive(Func<bool> until)
        {
            m_game.RunUntil(() =>
            {
                Globals.s_gameManager.OnKeyHold(Keys.W);
                return until();
            }, 2000);
        }

        /// <summary>
        /// Lets the clock run out and returns the run's points once the result screen shows (the
        /// score stops with the clock), then leaves the result screen for the map.
        /// </summary>
        private int EndRun(GamePlayState race)
        {
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_HUD_TIME_LEFT, new ValueUpdateEvent((1 - TimeLeft(race)).ToString(), ValueUpdateEvent.ValueUpdateType.VUT_STRING_POST_MOTION));
            m_game.RunUntil(() => Field<ScreenStack>(race, "m_screenStack").IsOnStack(ScreenEnum.SE_RACE_FINISHED_TIMEATTACK), 2000);
            int points = race.GetTimeAttackData().m_points;
            m_game.Press(EInkPressAction.EIPA_RACE_QUIT);
            Assert.True(Shows(ScreenEnum.SE_TIMEATTACK_MAP));
            return points;
        }

        private static int TimeLeft(GamePlayState race)
        {
            return GameFixture.Field<int>(race, "m_timeLeft");
        }

        private static T Field<T>(object owner, string name)
        {
            return GameFixture.Field<T>(owner, name);
        }

        /// <summary>
        /// Puts the player's car a segment before the first segment flagged with the given kind
        /// and drives onto it; returns the time left as it was in the frame before.
        /// </summary>
        private int DriveOnto(GamePlayState race, GamePlayState.EnumRoadKind kind)
        {
            List<BasicSegment> segments = race.GetSegments();
            int idx = IndexOf(race, kind);
            Assert.True(idx > 0, kind + " not on the road");
            Car car = race.GetPlayerCar();
            car.m_position.X = -0.3f;
            car.m_position.Z = (idx - 1) * Road.s_roadSegmentLength;
            int timeLeft = TimeLeft(race);
            Drive(() =>
            {
                bool reached = Field<GamePlayState.EnumRoadKind>(segments[idx], "m_startOfNewRoadKind") != kind;
                timeLeft = reached ? timeLeft : TimeLeft(race);
                return reached;
            });
            return timeLeft;
        }

        private static int IndexOf(GamePlayState race, GamePlayState.EnumRoadKind kind)
        {
            return race.GetSegments().FindIndex(s => Field<GamePlayState.EnumRoadKind>(s, "m_startOfNewRoadKind") == kind);
        }

        [Fact]
        public void AForkTakenToTheLeftAddsTimeAndMovesToTheNextTheme()
        {
            ProfileWithCar();
            GamePlayState race = StartRun();
            int frames = 0;
            Drive(() => ++frames > 60);
            BasicRoadFactory road = Field<BasicRoadFactory>(race, "m_basicRoadFactory");
            Assert.Equal((int)GamePlayState.EnumSegmentScheme.ESS_SEASIDE, road.GetNextTheme());

            int split = IndexOf(race, GamePlayState.EnumRoadKind.ERK_SPLIT_FINAL);
            DriveOnto(race, GamePlayState.EnumRoadKind.ERK_SPLIT_FINAL);
            DriveOnto(race, GamePlayState.EnumRoadKind.ERK_LEFT_CHANGE_BG);
            // The turn counts, with its extra time, within the distance the game allows past a fork.
            Assert.InRange(IndexOf(race, GamePlayState.EnumRoadKind.ERK_CHANGE_END) - split, 1, Field<int>(race, "m_distanceRealMax") - Field<int>(race, "m_distanceToChange"));
            int before = DriveOnto(race, GamePlayState.EnumRoadKind.ERK_CHANGE_END);

            Assert.InRange(TimeLeft(race), before + GamePlayState.TIMEATTACK_AFTER_TURN_TIME - 1, before + GamePlayState.TIMEATTACK_AFTER_TURN_TIME);
            RoadStruct run = Field<RoadStruct>(race, "m_timeattackData");
            Assert.Equal(1, run.m_lastSegment);
            Assert.Equal(0, run.m_wasLeft[0]);
            // The left branch of the first fork takes the theme the map shows at column 1, row 0.
            Assert.Equal(Globals.s_saveGame.GetSegmentScheme(1, 0), road.GetNextTheme());
            Assert.Equal((GamePlayState.EnumSegmentScheme)road.GetNextTheme(), Field<GamePlayState.EnumSegmentScheme>(race, "m_nextTheme"));
            Assert.NotEqual((int)GamePlayState.EnumSegmentScheme.ESS_SEASIDE, road.GetNextTheme());
            EndRun(race);
        }

        [Fact]
        public void AFinishedRunEntersTheHighScoresInOrderAndTheTableKeepsItsSize()
        {
            ProfileWithCar();
            SaveGame save = Globals.s_saveGame;
            int size = save.GetTimeAttackNumberOfHighscores();
            // A full table of earlier runs, 50 to 1000 points.
            for (int i = 0; i < size; i++)
            {
                save.GetTimeAtackHighscore(i).ClearData();
            }
            for (int i = 0; i < size; i++)
            {
                RoadStruct earlier = new RoadStruct();
                earlier.SetLastSegment(1);
                earlier.SetPoints(50 * (i + 1));
                save.SetHighscoreOnFreeRecord(earlier);
            }
            save.SortHighscores();
            int lowest = save.GetIdOfLastHighscore();

            GamePlayState race = StartRun();
            Drive(() => race.GetTimeAttackData().m_points > 50);
            int points = EndRun(race);

            // The run (no fork taken) took the lowest record's place; the others stay in order.
            Assert.InRange(points, 51, 999);
            Assert.Equal(size, save.GetTimeAttackNumberOfHighscores());
            Assert.Equal(points, save.GetTimeAtackHighscoreById(lowest).m_points);
            int above = 0;
            for (int i = 0; i < size; i++)
            {
                RoadStruct record = save.GetTimeAtackHighscore(i);
                Assert.NotEqual(50, record.m_points);
                Assert.True(i == 0 || record.m_points <= save.GetTimeAtackHighscore(i - 1).m_points);
                above += record.m_points > points || (record.m_points == points && record.m_lastSegment > 0) ? 1 : 0;
            }
            Assert.Equal(above, save.GetPositionOfTimeAttackHighscoreById(lowest));
        }
    }
}
