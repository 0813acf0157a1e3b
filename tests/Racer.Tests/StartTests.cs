using GameEngine;
using GameEngine.Engine;
using GameEngine.Engine.audio;
using GameEngine.Engine.gfx;
using GameEngine.Racer.Components;
using Xunit;

namespace Racer.Tests
{
    [Collection("game")]
    public class StartTests
    {
        private readonly GameFixture m_game;

        public StartTests(GameFixture game)
        {
            m_game = game;
        }

        [Fact]
        public void StartReachesTheProfileScreen()
        {
            m_game.ToMainMenu();
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_PROFILES));
        }

        /// <summary>The menu music that the start plays before any volume is chosen is heard.</summary>
        [Fact]
        public void FirstMusicIsNotSilent()
        {
            var sound = new SoundManager();
            sound.PlayMusic("snd/composer_starchaser", true);
            Assert.NotEqual(0f, sound.GetMusicVolume());
        }

        /// <summary>A text of several lines, such as "New\ntrack", is centred by its widest line.</summary>
        [Fact]
        public void MultiLineTextIsMeasuredByItsWidestLine()
        {
            m_game.ToMainMenu();
            Font font = ResourceManager.GetInstance().GetFont("fonts/font_small_thin");
            Assert.Equal(font.GetTextLength("WW"), font.GetTextLength("W\nWW"));
            Assert.Equal(font.GetMonotypeTextLength("WW", 20), font.GetMonotypeTextLength("W\nWW", 20));
        }
    }
}
