using GameEngine;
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
    }
}
