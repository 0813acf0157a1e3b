/*
 * The level editor is driven by the same events its screens send, and every test starts on the
 * profile screen through BackToProfiles. Send goes through the fixture's Press, which runs frames
 * until the screens settle. Set and TypeCode only dispatch a value event, and the code test reads
 * its results right away without running a frame. CreateTrack opens the editor on a new track,
 * sets sliders, the name and the theme, saves, and returns the slot that was selected when the
 * editor opened. Saved tracks stay in the shared save game across tests, so the tests compare
 * empty-slot counts before and after instead of expecting fixed counts.
 */
using System.Linq;
using GameEngine;
using GameEngine.Engine.input;
using GameEngine.Racer;
using GameEngine.Racer.Components;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using Xunit;

namespace Racer.Tests
{
    /// <summary>
    /// The level editor through the events its screens send: the disks' buttons, the
    /// editor's sliders, name and theme popup, and the enter-code popup.
    /// </summary>
    [Collection("game")]
    public class LevelEditorTests
    {
        /// <summary>
        /// This is the fixture shared by the whole "game" collection.
        /// </summary>
        private readonly GameFixture m_game;

        public LevelEditorTests(GameFixture game)
        {
            m_game = game;
            // This reset runs before every test, because xUnit makes a new instance for each one.
            m_game.BackToProfiles();
        }

        private static SaveGame Save => Globals.s_saveGame;

        private void Send(EInkPressAction action, ScreenEnum screen = ScreenEnum.SE_UNKNOWN, TargetConstantsId target = TargetConstantsId.TCI_UNKNOWN)
        {
            m_game.Press(action, screen, target);
        }

        private static void Set(TargetConstantsId slider, int value)
        {
            // The value is sent as VUT_INT, the type the slider targets are given here.
            Globals.s_eventManager.DispatchEvent(slider, new ValueUpdateEvent(value, ValueUpdateEvent.ValueUpdateType.VUT_INT));
        }

        private void OpenEditorOnNewTrack()
        {
            Send(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_LEVELEDITOR_LEVELS);
            // The create target opens the editor on a new track instead of the currently selected
            // one.
            Send(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_LEVELEDITOR_LEVEL_EDIT, TargetConstantsId.TCI_LEVELEDITOR_CREATE);
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_LEVELEDITOR_LEVEL_EDIT));
        }

        /// <summary>"New track", some sliders, the name as typed, the desert theme, then save.</summary>
        private int CreateTrack(string name)
        {
            OpenEditorOnNewTrack();
            // The slot is read right after opening, while the new track is still the selected one;
            // CreateTrack returns it so later steps can find the saved track.
            int slot = Save.GetSelectedSavedTrackId();
            Set(TargetConstantsId.TCI_TRACK_LENGTH, 2500);
            Set(TargetConstantsId.TCI_CURVES_AMOUNT, 70);
            Set(TargetConstantsId.TCI_LANES_MIN, 4);
            Set(TargetConstantsId.TCI_POLICE_ACTIVE, 1);
            // The name is set between a begin-editing and an end-editing event, in the same order
            // a typed name would arrive.
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_TEXT_EDIT, new ValueUpdateEvent(true));
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVEL_NAME, new ValueUpdateEvent(name));
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_TEXT_EDIT, new ValueUpdateEvent(false));
            Send(EInkPressAction.EIPA_SHOW_POPUP, ScreenEnum.SE_POPUP_EDIT_THEME);
            // Two next-theme presses from the new track's starting theme are expected to reach
            // desert, as TrackCodeTypedIntoANewSlotRecreatesTheTrack checks.
            Send(EInkPressAction.EIPA_EDITOR_NEXT_THEME);
            Send(EInkPressAction.EIPA_EDITOR_NEXT_THEME);
            // The first press saves and closes the theme popup; the second saves the track and
            // leaves the editor.
            Send(EInkPressAction.EIPA_SAVE_AND_HIDE);
            Send(EInkPressAction.EIPA_SAVE_AND_BACK_SCREEN);
            Assert.False(m_game.IsOnStack(ScreenEnum.SE_LEVELEDITOR_LEVEL_EDIT));
            return slot;
        }

        private void TypeCode(string code)
        {
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_TRACK_CODE_TMP, new ValueUpdateEvent(code));
        }

        [Fact]
        public void TrackCodeTypedIntoANewSlotRecreatesTheTrack()
        {
            int slot = CreateTrack("COAST");
            TrackStruct track = Save.GetTrackStruct(slot);
            Assert.Equal("COAST", track.GetName());
            Assert.Equal((int)GamePlayState.EnumSegmentScheme.ESS_DESERT, track.GetTheme());
            Assert.Equal(2500, track.GetLength());
            Assert.Equal(70, track.GetCurvesAmount());

            // Opening the code popup with the create target selects a slot for the incoming track,
            // and that slot is expected to be empty.
            Send(EInkPressAction.EIPA_SHOW_POPUP, ScreenEnum.SE_POPUP_ENTER_CODE, TargetConstantsId.TCI_LEVELEDITOR_CREATE);
            int codeSlot = Save.GetSelectedSavedTrackId();
            Assert.True(Save.IsSavedTrackEmpty(codeSlot));
            TypeCode(track.GetSavedTrackCode());
            // Yes builds the track from the code in the slot that the popup selected.
            Send(EInkPressAction.EIPA_GENERIC_YES);

            TrackStruct copy = Save.GetTrackStruct(codeSlot);
            Assert.Equal(track.GetSavedTrackCode(), copy.GetSavedTrackCode());
            // Every setting is compared in one pair of arrays, so a failure shows which position
            // differs. The name is not among the compared settings.
            Assert.Equal(
                new[] { track.GetTheme(), track.GetLength(), track.GetStraightsAmount(), track.GetCurvesAmount(), track.GetCurvesSharpness(), track.GetCurvesExtent(), track.GetHillsAmount(), track.GetHillsSteepness(), track.GetHillsWaves(), track.GetLanesMin(), track.GetLanesMax(), track.GetLanesRandomness(), track.GetTrafficAmount(), track.GetPoliceState() },
                new[] { copy.GetTheme(), copy.GetLength(), copy.GetStraightsAmount(), copy.GetCurvesAmount(), copy.GetCurvesSharpness(), copy.GetCurvesExtent(), copy.GetHillsAmount(), copy.GetHillsSteepness(), copy.GetHillsWaves(), copy.GetLanesMin(), copy.GetLanesMax(), copy.GetLanesRandomness(), copy.GetTrafficAmount(), copy.GetPoliceState() });
        }

        [Fact]
        public void CodeWithAWrongCharacterIsRefused()
        {
            Send(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_LEVELEDITOR_LEVELS);
            // The empty-slot count before the popup shows afterwards that a refused code used no
            // slot.
            int empty = Save.GetNumberOfEmptySavedTrack();
            Send(EInkPressAction.EIPA_SHOW_POPUP, ScreenEnum.SE_POPUP_ENTER_CODE, TargetConstantsId.TCI_LEVELEDITOR_CREATE);
            var yes = GameFixture.Element(ScreenEnum.SE_POPUP_ENTER_CODE, "btn_yes");
            var error = GameFixture.Element(ScreenEnum.SE_POPUP_ENTER_CODE, "error");
            // A code made only of accepted characters enables yes and hides the error, which is
            // read straight away without running a frame.
            TypeCode("HH5LAHHRHH555H");
            Assert.True(yes.Enable);
            Assert.False(error.Visible);

            // 'B' is no code letter.
            TypeCode("HH5LAHHRHH555B");
            Assert.False(yes.Enable);
            Assert.True(error.Visible);
            // The refused code leaves the data controller's temporary code empty.
            Assert.Equal("", GameFixture.Field<string>(Globals.s_dataController, "m_tmpTrackStructCode"));
            // No closes the popup without creating anything.
            Send(EInkPressAction.EIPA_GENERIC_NO);
            Assert.False(m_game.IsOnStack(ScreenEnum.SE_POPUP_ENTER_CODE));
            Assert.Equal(empty, Save.GetNumberOfEmptySavedTrack());
        }

        [Fact]
        public void SavingThenDeletingATrackFreesItsSlot()
        {
            int empty = Save.GetNumberOfEmptySavedTrack();
            int slot = CreateTrack("GONE");
            // Saving the new track takes one empty slot.
            Assert.Equal(empty - 1, Save.GetNumberOfEmptySavedTrack());

            // The disk selects its track; its delete button asks first.
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_CURRENT_TRACK, new ValueUpdateEvent(slot, ValueUpdateEvent.ValueUpdateType.VUT_INT));
            Send(EInkPressAction.EIPA_DELETE);
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_POPUP_DEFAULT));
            // While the confirmation is still open, the slot stays taken.
            Assert.Equal(empty - 1, Save.GetNumberOfEmptySavedTrack());
            Send(EInkPressAction.EIPA_GENERIC_YES);
            Assert.False(m_game.IsOnStack(ScreenEnum.SE_POPUP_DEFAULT));
            // Yes frees the slot again.
            Assert.Equal(empty, Save.GetNumberOfEmptySavedTrack());
        }

        [Fact]
        public void LeavingAnEditedTrackWithoutSavingShowsItsStoredCode()
        {
            int slot = CreateTrack("KEEP");
            // The stored code is read before any change, to compare with what the info screen
            // shows afterwards.
            string stored = Save.GetTrackStruct(slot).GetSavedTrackCode();
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_CURRENT_TRACK, new ValueUpdateEvent(slot, ValueUpdateEvent.ValueUpdateType.VUT_INT));
            // Without the create target, the editor opens on the track just selected.
            Send(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_LEVELEDITOR_LEVEL_EDIT);
            Set(TargetConstantsId.TCI_HILLS_WAVES, 3);
            // The slider change makes the back press ask before leaving, and yes leaves without
            // saving.
            Send(EInkPressAction.EIPA_LE_DISK_BACK_SURE_SCREEN);
            Send(EInkPressAction.EIPA_GENERIC_YES);

            Assert.False(m_game.IsOnStack(ScreenEnum.SE_LEVELEDITOR_LEVEL_EDIT));
            // The info screen still shows the code saved earlier, not one that includes the
            // discarded hills change.
            Assert.Equal(stored, GameFixture.Field<string>(GameFixture.Element(ScreenEnum.SE_LEVELEDITOR_INFO, "code"), "m_text"));
        }

        [Fact]
        public void LeavingTheEditorWithUnsavedChangesAsksFirst()
        {
            int empty = Save.GetNumberOfEmptySavedTrack();
            OpenEditorOnNewTrack();
            // Changing a slider is what makes the back press ask.
            Set(TargetConstantsId.TCI_HILLS_WAVES, 3);
            Send(EInkPressAction.EIPA_LE_DISK_BACK_SURE_SCREEN);
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_POPUP_DEFAULT));
            // While it asks, the editor stays under the popup.
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_LEVELEDITOR_LEVEL_EDIT));

            // Yes leaves without saving.
            Send(EInkPressAction.EIPA_GENERIC_YES);
            Assert.False(m_game.IsOnStack(ScreenEnum.SE_LEVELEDITOR_LEVEL_EDIT));
            // No slot was used, so the new track was not saved.
            Assert.Equal(empty, Save.GetNumberOfEmptySavedTrack());
        }

        /// <summary>
        /// A mouse drag over the editor scrolls it; when the drag slows before the button is let go
        /// on the name field, that release starts no typing.
        /// </summary>
        [Fact]
        public void ASwipeThatSlowsBeforeItEndsTapsNothing()
        {
            OpenEditorOnNewTrack();
            var list = (InkScrollable)GameFixture.Element(ScreenEnum.SE_LEVELEDITOR_LEVEL_EDIT, "components");
            // The scroll is reset to 0 so that the field's known position holds.
            list.ScrollOffsetY = 0;
            var name = list.CurrentScrollableComponent.m_elements.First(e => e.Key == "name").Value;

            // The name field is 800x60 at 540,150; the drag starts on it, goes 100 up, then 1.
            Globals.s_inputManager.CreateCursorTouchEvent(900, 180, ETouchEventState.ETES_PRESSED);
            m_game.RunFrames(1);
            Globals.s_inputManager.CreateCursorTouchEvent(900, 80, ETouchEventState.ETES_MOVED);
            m_game.RunFrames(1);
            // The last move is 1 pixel, which makes the drag slow down right before release. The
            // total drag is 100 + 1 = 101.
            Globals.s_inputManager.CreateCursorTouchEvent(900, 79, ETouchEventState.ETES_MOVED);
            m_game.RunFrames(1);
            // After scrolling 101, the field spans y 49 to 109 (150 − 101 and 210 − 101) and x 540
            // to 1340. The release at 900,79 is therefore over the field.
            Globals.s_inputManager.CreateCursorTouchEvent(900, 79, ETouchEventState.ETES_RELEASED);
            m_game.RunFrames(1);
            // The list moves by the full 101 the pointer travelled.
            Assert.Equal(-101f, list.ScrollOffsetY);
            // Releasing over the field after the drag does not start editing the name.
            Assert.False(GameFixture.Field<bool>(name, "m_editing"));
        }

        /// <summary>A best time set in December keeps its month when the track's records are copied.</summary>
        [Fact]
        public void BestTimeFromDecemberKeepsItsMonth()
        {
            var record = new BestTimeRecord(61.5f);
            // The month is set to 12 after construction, so that value is what the copy has to
            // carry.
            record.m_month = 12;
            // The copy constructor must keep the month as 12.
            Assert.Equal(12, new BestTimeRecord(record).m_month);
        }
    }
}
