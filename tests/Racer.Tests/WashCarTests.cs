/*
 * Plays the car-wash minigame from a new profile in slot 3. It opens the minigame popup and wipes
 * every dirt spot with simulated drag gestures. It then checks that finishing pays the reward
 * exactly once and shows the popup's only button, which closes the popup.
 */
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
            m_game.BackToProfiles();
        }

        [Fact]
        public void WipingAllDirtFinishesTheGameAndPaysOnce()
        {
            m_game.NewProfile(2, "Tester");
            int cash = Globals.s_saveGame.GetPlayerCash();
            m_game.Press(EInkPressAction.EIPA_SHOW_POPUP, ScreenEnum.SE_POPUP_MOCKING_GAME, TargetConstantsId.TCI_MINIGAME_BTN);
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_POPUP_MOCKING_GAME));
            // Sixty frames let the popup and its game set up before the game's fields are read.
            m_game.RunFrames(60);
            InkObject frame = InkMockingGameFrame.s_instance;
            WashCar wash = GameFixture.Field<IMockingGames>(frame, "m_mockingGame") as WashCar;
            InkDirt[] dirt = GameFixture.Field<InkDirt[]>(wash, "m_dirt");
            // The popup's first layer holds a single button, hidden until the game is done.
            InkButton back = Globals.s_compLoader.GetScreen(ScreenEnum.SE_POPUP_MOCKING_GAME).m_layers[0].Value.m_elements.Select(e => e.Value).OfType<InkButton>().Single();
            Assert.False(back.Visible);

            // The rag is dragged to and fro over each spot, in the game's screen space.
            foreach (InkDirt spot in dirt)
            {
                // The spot's centre in screen space is the frame position plus the spot's offset
                // and alignment plus half its size.
                float x = frame.GetRealX() + spot.X + spot.AlignOffsetX + spot.Width / 2;
                float y = frame.GetRealY() + spot.Y + spot.AlignOffsetY + spot.Height / 2;
                Globals.s_gameManager.OnTouch(new TouchEvent(x, y, ETouchEventState.ETES_PRESSED));
                for (int i = 0; i < 100 && spot.Visible; i++)
                {
                    // The touch alternates between x and x+10 each frame, for up to 100 moves, and
                    // stops once the spot is hidden.
                    Globals.s_gameManager.OnMove(new TouchEvent(x + i % 2 * 10, y, ETouchEventState.ETES_MOVED));
                    m_game.RunFrames(1);
                }
                Globals.s_gameManager.OnRelease(new TouchEvent(x, y, ETouchEventState.ETES_RELEASED));
                Assert.False(spot.Visible);
            }

            m_game.RunUntil(() => Globals.s_saveGame.GetPlayerCash() != cash, 10);
            // Extra frames run after the payment, so a second payment would show in the cash check
            // below.
            m_game.RunFrames(60);
            Assert.True(wash.IsDone());
            Assert.Equal(cash + MockingGamesManager.MOCKING_GAME_REWARD, Globals.s_saveGame.GetPlayerCash());
            Assert.True(back.Visible);

            m_game.Press(EInkPressAction.EIPA_HIDE_POPUP);
            Assert.False(m_game.IsOnStack(ScreenEnum.SE_POPUP_MOCKING_GAME));
        }
    }
}
