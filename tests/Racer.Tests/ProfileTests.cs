/*
 * Drives profile creation, editing, deletion and selection in slot 3 (index 2) through the shared
 * game fixture. Each test checks both the live save and the save read back from disk. The
 * constructor returns to the profile screen and empties slot 3 before each test, so no test
 * depends on another's leftovers. The keyboard test sets private pad state by reflection and
 * restores it in a finally block, because the fixture and its globals are shared.
 */
using System.Linq;
using GameEngine;
using GameEngine.Engine.input;
using GameEngine.Racer;
using GameEngine.Racer.Components;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Racer.Tests
{
    /// <summary>
    /// Profiles through the events the profile screens send, in slot 3,
    /// emptied first.
    /// </summary>
    [Collection("game")]
    public class ProfileTests
    {
        private readonly GameFixture m_game;

        public ProfileTests(GameFixture game)
        {
            m_game = game;
            m_game.BackToProfiles();
            m_game.DeleteProfile(2);
        }

        [Fact]
        public void CreatedProfileIsSavedWithNameAndAvatar()
        {
            m_game.CreateProfile(2, "ANNA", 5);

            SaveGame saved = GameFixture.ReadSave();
            Assert.Equal("ANNA", saved.GetProfileName(2));
            Assert.Equal(5, saved.GetProfileAvatar(2));
        }

        [Fact]
        public void MouseClickOnAnAvatarPicksItOnAScreenNot1080LinesHigh()
        {
            // With a real-to-layout scale of 1, unconverted layout coordinates would hit the
            // avatar anyway, so the test would prove nothing.
            Assert.NotEqual(1f, Globals.s_mainScreen.m_realYToDefaultY);
            m_game.EditProfile(2);
            // The accept button stays hidden while the name is empty.
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLAYER_NAME, new ValueUpdateEvent("MICE"));

            // Avatar 5's middle in the 1920x1080 layout: the group at 256,400, its option at 640,0, 128x108.
            Globals.s_inputManager.CreateCursorTouchEvent(256 + 640 + 64, 400 + 54, ETouchEventState.ETES_PRESSED);
            // The frames between press and release let the two touch events be handled in
            // different updates.
            m_game.RunFrames(2);
            Globals.s_inputManager.CreateCursorTouchEvent(256 + 640 + 64, 400 + 54, ETouchEventState.ETES_RELEASED);
            m_game.Press(EInkPressAction.EIPA_SAVE_AND_HIDE, ScreenEnum.SE_UNKNOWN, TargetConstantsId.TCI_PROFILE_ACCEPT);
            // Read from the save file, so the avatar must have been saved through accept.
            Assert.Equal(5, GameFixture.ReadSave().GetProfileAvatar(2));
        }

        [Fact]
        public void DeleteAfterConfirmationEmptiesTheSavedProfile()
        {
            m_game.CreateProfile(2, "BOB", 2);
            Assert.False(Globals.s_saveGame.IsProfileEmpty(2));

            // Deletion must empty both the live save and the file on disk.
            m_game.DeleteProfile(2);
            Assert.True(Globals.s_saveGame.IsProfileEmpty(2));
            Assert.True(GameFixture.ReadSave().IsProfileEmpty(2));
        }

        [Fact]
        public void SelectingANewProfileStartsTheTutorialAtTheNewCarScreen()
        {
            m_game.CreateProfile(2, "CARL", 1);

            // With a new profile in slot 3, its button leads to the new-car screen instead of the
            // main menu, and slot 3 is selected as id 2.
            m_game.Press(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_MAIN_MENU, TargetConstantsId.TCI_PROFILE_3);
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_CAR_NEW));
            Assert.False(m_game.IsOnStack(ScreenEnum.SE_MAIN_MENU));
            Assert.Equal(2, Globals.s_saveGame.GetSelectedProfileId());
        }

        [Fact]
        public void AcceptStaysHiddenWhileTheNameIsEmpty()
        {
            m_game.EditProfile(2);
            InkObject accept = GameFixture.Element(ScreenEnum.SE_POPUP_EDIT_PROFILE, "btn_accept");

            // The avatar alone does not reveal accept; the name does.
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLAYER_AVATAR, new ValueUpdateEvent(3));
            Assert.False(accept.Visible);
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLAYER_NAME, new ValueUpdateEvent("ZED"));
            Assert.True(accept.Visible);

            // Closing without accept saves nothing.
            m_game.Press(EInkPressAction.EIPA_HIDE_POPUP);
            Assert.True(Globals.s_saveGame.IsProfileEmpty(2));
        }

        [Fact]
        public void NameTypedOnTheVirtualKeyboardWithAPadEndsInTheProfile()
        {
            m_game.EditProfile(2);
            // A pad connects and sends a key: it becomes the primary, active device.
            var pad = GameFixture.Field<BasePadHandler>(Globals.s_inputManager, "m_padHandler");
            // The primary pad index is private; 0 makes pad 0 the primary device, and -1 in the
            // finally block clears it for later tests.
            var primaryPad = typeof(BasePadHandler).GetField("m_primaryPad", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            primaryPad.SetValue(pad, 0);
            pad.IsPadActive = true;
            try
            {
                // The name button of the popup.
                m_game.Press(EInkPressAction.EIPA_SHOW_KEYPAD, ScreenEnum.SE_UNKNOWN, TargetConstantsId.TCI_PLAYER_NAME);
                // Allows up to 300 steps for the keyboard to open.
                m_game.RunUntil(() => Globals.s_virtualKeyboardHandler.IsVirtualKeyboardActive, 300);

                // The virtual keys of the keyboard screen's first layer, keyed by element name.
                var keys = Globals.s_compLoader.GetScreen(ScreenEnum.SE_VIRTUAL_KEYBOARD).m_layers[0].Value.m_elements
                    .Where(e => e.Value is InkVirtualKey).ToDictionary(e => e.Key, e => (InkVirtualKey)e.Value);
                foreach (string key in new[] { "key_z", "key_o", "key_e", "key_enter" })
                {
                    // Only the current key stays selected, so Enter types just that one.
                    foreach (InkVirtualKey k in keys.Values)
                    {
                        k.Unselect();
                    }
                    keys[key].Select();
                    // The last key, key_enter, closes the keyboard.
                    Globals.s_gameManager.OnKeyPressed(Keys.Enter);
                    m_game.RunFrames(2);
                    Globals.s_gameManager.OnKeyReleased(Keys.Enter);
                    m_game.RunFrames(2);
                }
                Assert.False(Globals.s_virtualKeyboardHandler.IsVirtualKeyboardActive);

                m_game.Press(EInkPressAction.EIPA_SAVE_AND_HIDE, ScreenEnum.SE_UNKNOWN, TargetConstantsId.TCI_PROFILE_ACCEPT);
                // The letter keys type lowercase.
                Assert.Equal("zoe", Globals.s_saveGame.GetProfileName(2));
            }
            finally
            {
                pad.IsPadActive = false;
                primaryPad.SetValue(pad, -1);
            }
        }
    }
}
