using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using GameEngine;
using GameEngine.Racer;
using GameEngine.Racer.Components;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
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

        /// <summary>
        /// Runs frames until the condition holds; fails once maxFrames frames have run and as many
        /// 60ths of a second have passed (game time follows the clock, so fast frames get more).
        /// </summary>
        public void RunUntil(Func<bool> condition, int maxFrames = 1000)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (int i = 0; i < maxFrames || clock.Elapsed.TotalSeconds < maxFrames / 60.0; i++)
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

        /// <summary>A race still running is quit as its quit button does; then the main menu runs.</summary>
        public void ToMainMenu()
        {
            RunUntil(() => !(CurrentState() is GamePlayState race) || !race.IsLoading(), 3000);
            if (CurrentState() is GamePlayState race && race.GetInternalState() < State.EStateState.ESS_FADE_OUT)
            {
                race.OnRaceQuit(!race.IsRaceFinished());
            }
            RunUntil(() => Globals.s_gameManager.GetCurrentstate() == BJ_States.EBJ_MAIN_MENU && CurrentState().GetInternalState() == State.EStateState.ESS_WORKING, 3000);
        }

        /// <summary>
        /// The start point of every test, from wherever an earlier one left the game: the main
        /// menu with its stack started again on the profile screen by its go-back-to-profiles
        /// action, no profile selected, and no popup left in DataController's memory of open
        /// popups (which a test stopped halfway would leave there).
        /// </summary>
        public void BackToProfiles()
        {
            ToMainMenu();
            object popups = Field<object>(Globals.s_dataController, "m_menuPopups");
            popups.GetType().GetMethod("Clear").Invoke(popups, null);
            Press(EInkPressAction.EIPA_GOTO_BACK_SCREEN, ScreenEnum.SE_PROFILES);
            Globals.s_saveGame.SetProfileSelected(false);
            Assert.Equal(1, Field<ScreenStack>(CurrentState(), "m_screenStack").Size);
        }

        /// <summary>What a button sends, then the frames until the screens stand still again.</summary>
        internal void Press(EInkPressAction action, ScreenEnum screen = ScreenEnum.SE_UNKNOWN, TargetConstantsId target = TargetConstantsId.TCI_UNKNOWN)
        {
            Press(new ButtonEvent(action, screen, target));
        }

        /// <summary>The event arrives a frame later; then the game settles.</summary>
        internal void Press(ButtonEvent buttonEvent)
        {
            Globals.s_eventManager.DispatchEvent(buttonEvent);
            RunFrames(1);
            Settle();
        }

        /// <summary>Runs until every event sent is handled, the state works and its screen stack has finished its transitions.</summary>
        public void Settle()
        {
            RunUntil(() => Field<IList>(Globals.s_eventManager, "m_btnEvents").Count == 0
                && CurrentState().GetInternalState() == State.EStateState.ESS_WORKING
                && Field<ScreenStack>(CurrentState(), "m_screenStack") is ScreenStack stack
                && stack.IsReady() && Field<ICollection>(stack, "m_stackQueue").Count == 0, 1000);
        }

        /// <summary>A profile slot's edit button (or the empty slot itself): the edit popup.</summary>
        public void EditProfile(int slot)
        {
            Press(EInkPressAction.EIPA_SHOW_POPUP, ScreenEnum.SE_POPUP_EDIT_PROFILE, TargetConstantsId.TCI_PROFILE_1 + slot);
            Assert.True(IsOnStack(ScreenEnum.SE_POPUP_EDIT_PROFILE));
        }

        /// <summary>On the profile screen: the name text when editing ends, a press on the avatar, then accept.</summary>
        public void CreateProfile(int slot, string name, int avatar)
        {
            EditProfile(slot);
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLAYER_NAME, new ValueUpdateEvent(name));
            var avatars = (InkOptionGroup)Element(ScreenEnum.SE_POPUP_EDIT_PROFILE, "avatars");
            ((InkOption)avatars.OptionButtons.m_elements[avatar].Value).EmulateButtonPressed();
            Press(EInkPressAction.EIPA_SAVE_AND_HIDE, ScreenEnum.SE_UNKNOWN, TargetConstantsId.TCI_PROFILE_ACCEPT);
            Assert.False(IsOnStack(ScreenEnum.SE_POPUP_EDIT_PROFILE));
        }

        /// <summary>On the profile screen, a filled slot's delete button, then yes on the confirmation popup.</summary>
        public void DeleteProfile(int slot)
        {
            if (!Globals.s_saveGame.IsProfileEmpty(slot))
            {
                Press(EInkPressAction.EIPA_DELETE, ScreenEnum.SE_UNKNOWN, TargetConstantsId.TCI_PROFILE_1 + slot);
                Assert.True(IsOnStack(ScreenEnum.SE_POPUP_DEFAULT));
                Press(EInkPressAction.EIPA_GENERIC_YES);
                Assert.False(IsOnStack(ScreenEnum.SE_POPUP_DEFAULT));
            }
        }

        /// <summary>From the profile screen: the slot made anew and chosen (a new profile starts the tutorial).</summary>
        public void NewProfile(int slot, string name)
        {
            DeleteProfile(slot);
            CreateProfile(slot, name, 1);
            Press(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_MAIN_MENU, TargetConstantsId.TCI_PROFILE_1 + slot);
            Assert.False(Globals.s_saveGame.IsProfileEmpty(slot));
            Assert.Equal(slot, Globals.s_saveGame.GetSelectedProfileId());
        }

        /// <summary>Profile 1 made anew in the save game, past the tutorial with the first car, and selected there.</summary>
        internal static void CareerProfile()
        {
            SaveGame save = Globals.s_saveGame;
            save.ClearProfile(0);
            save.SetSelectedProfileId(0);
            save.SetProfileTmpName("RACER");
            save.SetProfileTmpAvatarId(1);
            save.CopyTmpPlayerData();
            save.SetCarPurchase(0);
            save.TutorialNextStep();
            save.TutorialNextStep();
        }

        internal static InkObject Element(ScreenEnum screen, string name)
        {
            return Globals.s_compLoader.GetScreen(screen).m_layers[0].Value.m_elements.First(e => e.Key == name).Value;
        }

        /// <summary>data.sav read back by a fresh SaveGame.</summary>
        internal static SaveGame ReadSave()
        {
            var saved = new SaveGame();
            saved.LoadData(0, saved.OnLoadEnd);
            return saved;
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
