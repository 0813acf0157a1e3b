/*
 * The options popup is tested on the shared game. StartInMenu picks profile 0, marks it as
 * selected or not, and clears its changed flag. SetOptions opens the popup, runs an optional
 * action while it is open, sends values to the sliders, then closes it. Results are read from the
 * sound manager, from a fresh SaveGame loaded from data.sav, or from the file's last write time,
 * which shows whether closing wrote the save.
 */
using System;
using System.IO;
using GameEngine;
using GameEngine.Racer;
using GameEngine.Racer.Components;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using Xunit;

namespace Racer.Tests
{
    [Collection("game")]
    public class OptionsTests
    {
        private readonly GameFixture m_game;

        public OptionsTests(GameFixture game)
        {
            m_game = game;
            // This reset runs before every test, because xUnit makes a new instance for each one.
            m_game.BackToProfiles();
        }

        /// <summary>Profile 1 chosen or (selected false) no profile chosen yet.</summary>
        private void StartInMenu(bool selected)
        {
            Globals.s_saveGame.SetSelectedProfileId(0);
            Globals.s_saveGame.SetProfileSelected(selected);
            // The changed flag left by earlier steps is cleared, so the no-write checks start from
            // an unchanged profile.
            Globals.s_saveGame.ResetProfileDataChangedFlag();
        }

        /// <summary>The options button ("show_svg" options), the sliders' values, then "close".</summary>
        private void SetOptions(params (TargetConstantsId Slider, int Value)[] values)
        {
            // An empty action means only the slider values happen between opening and closing.
            SetOptions(() => { }, values);
        }

        private void SetOptions(Action first, params (TargetConstantsId Slider, int Value)[] values)
        {
            m_game.Press(EInkPressAction.EIPA_SHOW_POPUP, ScreenEnum.SE_OPTIONS);
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_OPTIONS));
            // The action runs while the popup is open, before any slider value is sent.
            first();
            foreach (var v in values)
            {
                Globals.s_eventManager.DispatchEvent(v.Slider, new ValueUpdateEvent(v.Value, ValueUpdateEvent.ValueUpdateType.VUT_INT));
            }
            // Closing the popup is where the values are expected to be saved.
            m_game.Press(EInkPressAction.EIPA_HIDE_POPUP);
            Assert.False(m_game.IsOnStack(ScreenEnum.SE_OPTIONS));
        }

        [Fact]
        public void MusicVolumeAndUnitsAreSavedOnClose()
        {
            StartInMenu(true);
            SetOptions((TargetConstantsId.TCI_MUSIC_AMOUNT, 3), (TargetConstantsId.TCI_UNITS_SLIDER, 1));

            // Slider value 3 sets the music volume to entry 3 of the volume table.
            Assert.Equal(GameEngine.Engine.audio.Sfx.s_volumeTable[3], Globals.s_soundManager.GetMusicVolume());
            SaveGame saved = GameFixture.ReadSave();
            Assert.Equal(3, saved.GetVolumeMusic(0));
            // Units slider 1 turns MPH off for profile 0 in the written file.
            Assert.False(saved.IsMPH(0));
        }

        [Fact]
        public void ClosingWithNoChangeDoesNotSave()
        {
            StartInMenu(true);
            // The write time is taken first; an equal time after closing means data.sav was not
            // rewritten.
            DateTime written = File.GetLastWriteTimeUtc("data.sav");
            SetOptions();

            Assert.Equal(written, File.GetLastWriteTimeUtc("data.sav"));
        }

        [Fact]
        public void BackFromTheDebugMenuKeepsTheOptionsPopup()
        {
            StartInMenu(true);
            SetOptions(() =>
            {
                m_game.Press(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_DEBUG_MENU);
                Assert.True(m_game.IsOnStack(ScreenEnum.SE_DEBUG_MENU));
                m_game.Press(EInkPressAction.EIPA_BACK_SCREEN);
                Assert.False(m_game.IsOnStack(ScreenEnum.SE_DEBUG_MENU));
                // Going back from the debug menu returns to the options popup, which is still on
                // the stack.
                Assert.True(m_game.IsOnStack(ScreenEnum.SE_OPTIONS));
            }, (TargetConstantsId.TCI_MUSIC_AMOUNT, 4));

            // The value set after the debug menu detour is still saved on close.
            Assert.Equal(4, GameFixture.ReadSave().GetVolumeMusic(0));
        }

        [Fact]
        public void BeforeAProfileIsChosenTheTemporaryPlayerTakesTheValues()
        {
            StartInMenu(false);
            int profileVolume = Globals.s_saveGame.GetVolumeMusic(0);
            DateTime written = File.GetLastWriteTimeUtc("data.sav");
            // The test picks a value that differs from the profile's own: 5, or 6 if the profile
            // already has 5.
            SetOptions((TargetConstantsId.TCI_MUSIC_AMOUNT, profileVolume == 5 ? 6 : 5));

            Assert.Equal(profileVolume == 5 ? 6 : 5, Globals.s_saveGame.GetTmpVolumeMusic());
            // With no profile selected, the value goes to the temporary player and profile 0 keeps
            // its own volume.
            Assert.Equal(profileVolume, Globals.s_saveGame.GetVolumeMusic(0));
            // The file is not written in this case.
            Assert.Equal(written, File.GetLastWriteTimeUtc("data.sav"));
        }
    }
}
