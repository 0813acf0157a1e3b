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
        }

        private static void Send(EInkPressAction action, ScreenEnum screen = ScreenEnum.SE_UNKNOWN, TargetConstantsId target = TargetConstantsId.TCI_UNKNOWN)
        {
            Globals.s_eventManager.DispatchEvent(new ButtonEvent(action, screen, target));
        }

        /// <summary>The menu shows the screen, with no screen change under way.</summary>
        private bool Shows(ScreenEnum screen)
        {
            return m_game.IsOnStack(screen) && Field<ScreenStack>(m_game.CurrentState(), "m_screenStack").IsReady();
        }

        /// <summary>Sends what a menu button sends and waits until the menu is settled again.</summary>
        private void Press(EInkPressAction action, ScreenEnum screen = ScreenEnum.SE_UNKNOWN, TargetConstantsId target = TargetConstantsId.TCI_UNKNOWN)
        {
            Send(action, screen, target);
            m_game.RunFrames(2);
            m_game.RunUntil(() => Field<ScreenStack>(m_game.CurrentState(), "m_screenStack").IsReady(), 300);
        }

        /// <summary>Main menu with profile 3 selected, created and given a first car as its screens do if needed.</summary>
        private void ProfileWithCar()
        {
            m_game.RunUntil(() => Globals.s_gameManager.GetCurrentstate() == BJ_States.EBJ_MAIN_MENU && m_game.CurrentState().GetInternalState() == State.EStateState.ESS_WORKING, 3000);
            if (Globals.s_saveGame.IsProfileEmpty(2))
            {
                Press(EInkPressAction.EIPA_SHOW_POPUP, ScreenEnum.SE_POPUP_EDIT_PROFILE, TargetConstantsId.TCI_PROFILE_3);
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLAYER_NAME, new ValueUpdateEvent("Racer"));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLAYER_AVATAR, new ValueUpdateEvent(1));
                Press(EInkPressAction.EIPA_SAVE_AND_HIDE);
            }
            Press(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_MAIN_MENU, TargetConstantsId.TCI_PROFILE_3);
            if (!Globals.s_saveGame.WasAnyCarPurchased())
            {
                Press(EInkPressAction.EIPA_CAR_BUY);
                Press(EInkPressAction.EIPA_GENERIC_YES);
                Press(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_MAIN_MENU);
            }
            Assert.True(Globals.s_saveGame.WasAnyCarPurchased());
            Assert.True(Shows(ScreenEnum.SE_MAIN_MENU));
        }

        /// <summary>From the main menu: the time-attack map, play, the music popup's play, then the key that starts the race.</summary>
        private GamePlayState StartRun()
        {
            Send(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_TIMEATTACK_MAP);
            m_game.RunUntil(() => Shows(ScreenEnum.SE_TIMEATTACK_MAP), 300);
            Assert.Equal(GamePlayState.EnumGameMode.EGM_TIME_ATTACK, Globals.s_gameManager.GetGameMode());
            Send(EInkPressAction.EIPA_TIMEATTACK_PLAY);
            m_game.RunUntil(() => Shows(ScreenEnum.SE_SELECT_MUSIC), 300);
            Send(EInkPressAction.EIPA_RACE_PLAY);
            m_game.RunUntil(() => Globals.s_gameManager.IsInGame() && !GameFixture.Field<bool>(m_game.CurrentState(), "m_isLoading"), 3000);
            Globals.s_gameManager.OnKeyReleased(Keys.Enter);
            GamePlayState race = GamePlayState.GetInstance();
            m_game.RunUntil(() => GameFixture.Field<float>(race, "m_startTimer") <= 0.0f, 1000);
            Assert.Equal(GamePlayState.TIMEATTACK_START_TIME, TimeLeft(race));
            return race;
        }

        /// <summary>Accelerates for the given frames, then lets the clock run out and leaves the result screen.</summary>
        private void Drive(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Globals.s_gameManager.OnKeyHold(Keys.W);
                m_game.RunFrames(1);
            }
        }

        private void EndRun(GamePlayState race)
        {
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_HUD_TIME_LEFT, new ValueUpdateEvent((1 - TimeLeft(race)).ToString(), ValueUpdateEvent.ValueUpdateType.VUT_STRING_POST_MOTION));
            m_game.RunUntil(() => Field<ScreenStack>(race, "m_screenStack").IsOnStack(ScreenEnum.SE_RACE_FINISHED_TIMEATTACK), 2000);
            Send(EInkPressAction.EIPA_RACE_QUIT);
            m_game.RunUntil(() => Shows(ScreenEnum.SE_TIMEATTACK_MAP), 2000);
        }

        private static int TimeLeft(GamePlayState race)
        {
            return GameFixture.Field<int>(race, "m_timeLeft");
        }

        private static T Field<T>(object owner, string name)
        {
            return GameFixture.Field<T>(owner, name);
        }

        /// <summary>Puts the player's car a segment before the first segment flagged with the given kind, moving.</summary>
        private void DriveOnto(GamePlayState race, GamePlayState.EnumRoadKind kind)
        {
            List<BasicSegment> segments = race.GetSegments();
            int idx = segments.FindIndex(s => Field<GamePlayState.EnumRoadKind>(s, "m_startOfNewRoadKind") == kind);
            Assert.True(idx > 0, kind + " not on the road");
            Car car = race.GetPlayerCar();
            car.m_position.X = -0.3f;
            car.m_position.Z = (idx - 1) * Road.s_roadSegmentLength;
            m_game.RunUntil(() =>
            {
                Globals.s_gameManager.OnKeyHold(Keys.W);
                return Field<GamePlayState.EnumRoadKind>(segments[idx], "m_startOfNewRoadKind") != kind;
            }, 200);
        }

        [Fact]
        public void AForkTakenToTheLeftAddsTimeAndMovesToTheNextTheme()
        {
            ProfileWithCar();
            GamePlayState race = StartRun();
            Drive(60);
            BasicRoadFactory road = Field<BasicRoadFactory>(race, "m_basicRoadFactory");
            Assert.Equal((int)GamePlayState.EnumSegmentScheme.ESS_SEASIDE, road.GetNextTheme());

            DriveOnto(race, GamePlayState.EnumRoadKind.ERK_SPLIT_FINAL);
            DriveOnto(race, GamePlayState.EnumRoadKind.ERK_LEFT_CHANGE_BG);
            int before = TimeLeft(race);
            DriveOnto(race, GamePlayState.EnumRoadKind.ERK_CHANGE_END);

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
            Drive(150);
            int points = race.GetTimeAttackData().m_points;
            EndRun(race);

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
