using System;
using System.IO;
using System.Reflection;
using GameEngine;
using GameEngine.Racer;
using GameEngine.Racer.Components;
using Xunit;

namespace Racer.Tests
{
    /// <summary>
    /// The real game, started once for all tests with no data.sav, from the test's own folder
    /// (where MonoGame's content manager looks too) linked to the built ContentWin/. The README's
    /// test command gives it the Xvfb display, the null sound driver and the Steam stand-in.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        /// <summary>Game1 whose frames are run one by one; the Steam stand-in is shut down only on Dispose.</summary>
        private class SteppedGame : Game1
        {
            protected override void EndRun()
            {
            }
        }

        private readonly SteppedGame m_game;
        public readonly string m_workDir;

        public GameFixture()
        {
            m_workDir = AppContext.BaseDirectory;
            string content = Path.Combine(m_workDir, "ContentWin");
            if (!Directory.Exists(content))
            {
                Directory.CreateSymbolicLink(content, Path.GetFullPath(Path.Combine(m_workDir, "../../../../../build/ContentWin")));
            }
            File.Delete(Path.Combine(m_workDir, "data.sav"));
            Directory.SetCurrentDirectory(m_workDir);
            m_game = new SteppedGame();
        }

        /// <summary>Runs frames until the condition holds; fails after maxFrames.</summary>
        public void RunUntil(Func<bool> condition, int maxFrames = 1000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return;
                }
                m_game.RunOneFrame();
            }
            Assert.True(condition(), "condition not reached in " + maxFrames + " frames");
        }

        public void RunFrames(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                m_game.RunOneFrame();
            }
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        internal State CurrentState()
        {
            return Field<State>(Globals.s_gameManager, "m_state");
        }

        internal bool IsOnStack(ScreenEnum screen)
        {
            return CurrentState() is MainMenuState menu && Field<ScreenStack>(menu, "m_screenStack").IsOnStack(screen);
        }

        public void Dispose()
        {
            Globals.s_achievementsManager.Shutdown();
            m_game.Dispose();
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
