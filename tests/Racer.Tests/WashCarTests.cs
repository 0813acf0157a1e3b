using System.Linq;
using GameEngine;
using GameEngine.Engine.input;
using GameEngine.Racer;
using GameEngine.Racer.Components;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using GameEngine.Racer.MockingGames;
using Xunit;

namespace Racer.Tests
{
    [Collection("game")]
    public class WashCarTests
    {
        private readonly GameFixture m_game;

        public WashCarTests(GameFixture game)
        {
            m_game = game;
        }

        /// <summary>
        /// Profile slot 3 emptied if needed, made anew and selected, through the events of the
        /// profile screen and its edit popup.
        /// </summary>
        internal static void NewProfile(GameFixture game)
        {
            game.RunUntil(() => Globals.s_gameManager.GetCurrentstate() == BJ_States.EBJ_MAIN_MENU, 2000);
            game.RunFrames(30);
            if (!Globals.s_saveGame.IsProfileEmpty(2))
            {
                Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_DELETE, ScreenEnum.SE_PROFILES, TargetConstantsId.TCI_PROFILE_3));
                game.RunFrames(30);
                Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_GENERIC_YES, ScreenEnum.SE_UNKNOWN));
                game.RunFrames(30);
            }
            Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_SHOW_POPUP, ScreenEnum.SE_POPUP_EDIT_PROFILE, TargetConstantsId.TCI_PROFILE_3));
            game.RunFrames(30);
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLAYER_NAME, new ValueUpdateEvent("Tester"));
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLAYER_AVATAR, new ValueUpdateEvent(1));
            Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_SAVE_AND_HIDE, ScreenEnum.SE_UNKNOWN));
            game.RunFrames(30);
            Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_MAIN_MENU, TargetConstantsId.TCI_PROFILE_3));
            game.RunFrames(60);
            Assert.False(Globals.s_saveGame.IsProfileEmpty());
            Assert.Equal(2, Globals.s_saveGame.GetSelectedProfileId());
        }

        [Fact]
        public void WipingAllDirtFinishesTheGameAndPaysOnce()
        {
            NewProfile(m_game);
            int cash = Globals.s_saveGame.GetPlayerCash();
            Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_SHOW_POPUP, ScreenEnum.SE_POPUP_MOCKING_GAME, TargetConstantsId.TCI_MINIGAME_BTN));
            m_game.RunUntil(() => m_game.IsOnStack(ScreenEnum.SE_POPUP_MOCKING_GAME), 100);
            m_game.RunFrames(60);
            InkObject frame = InkMockingGameFrame.s_instance;
            WashCar wash = GameFixture.Field<IMockingGames>(frame, "m_mockingGame") as WashCar;
            InkDirt[] dirt = GameFixture.Field<InkDirt[]>(wash, "m_dirt");
            InkButton back = Globals.s_compLoader.GetScreen(ScreenEnum.SE_POPUP_MOCKING_GAME).m_layers[0].Value.m_elements.Select(e => e.Value).OfType<InkButton>().Single();
            Assert.False(back.Visible);

            // The rag is dragged to and fro over each spot, in the game's screen space.
            foreach (InkDirt spot in dirt)
            {
                float x = frame.GetRealX() + spot.X + spot.AlignOffsetX + spot.Width / 2;
                float y = frame.GetRealY() + spot.Y + spot.AlignOffsetY + spot.Height / 2;
                Globals.s_gameManager.OnTouch(new TouchEvent(x, y, ETouchEventState.ETES_PRESSED));
                for (int i = 0; i < 100 && spot.Visible; i++)
                {
                    Globals.s_gameManager.OnMove(new TouchEvent(x + i % 2 * 10, y, ETouchEventState.ETES_MOVED));
                    m_game.RunFrames(1);
                }
                Globals.s_gameManager.OnRelease(new TouchEvent(x, y, ETouchEventState.ETES_RELEASED));
                Assert.False(spot.Visible);
            }

            m_game.RunUntil(() => Globals.s_saveGame.GetPlayerCash() != cash, 10);
            m_game.RunFrames(60);
            Assert.True(wash.IsDone());
            Assert.Equal(cash + MockingGamesManager.MOCKING_GAME_REWARD, Globals.s_saveGame.GetPlayerCash());
            Assert.True(back.Visible);

            Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_HIDE_POPUP, ScreenEnum.SE_UNKNOWN));
            m_game.RunUntil(() => !m_game.IsOnStack(ScreenEnum.SE_POPUP_MOCKING_GAME), 100);
        }
    }
}
