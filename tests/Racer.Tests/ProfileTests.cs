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
    /// Profiles (JOBS.md J1, J11, J13) through the events the profile screens send; slot 3 is used
    /// and left empty again.
    /// </summary>
    [Collection("game")]
    public class ProfileTests
    {
        private readonly GameFixture m_game;

        public ProfileTests(GameFixture game)
        {
            m_game = game;
            m_game.RunUntil(() => Globals.s_gameManager.GetCurrentstate() == BJ_States.EBJ_MAIN_MENU && m_game.IsOnStack(ScreenEnum.SE_PROFILES), 2000);
        }

        private void Send(EInkPressAction action, ScreenEnum screen = ScreenEnum.SE_UNKNOWN, TargetConstantsId target = TargetConstantsId.TCI_UNKNOWN)
        {
            Globals.s_eventManager.DispatchEvent(new ButtonEvent(action, screen, target));
            // The event arrives a frame later; then the screen stack finishes its transitions.
            m_game.RunFrames(3);
            var stack = GameFixture.Field<ScreenStack>(m_game.CurrentState(), "m_screenStack");
            m_game.RunUntil(() => GameFixture.Field<object>(stack, "m_screenStackState").ToString() == "SSS_WAITING"
                && GameFixture.Field<System.Collections.ICollection>(stack, "m_stackQueue").Count == 0, 600);
        }

        /// <summary>The slot 3 button (empty) or its edit button: "show_svg" popup_edit_profile.</summary>
        private void OpenEditPopup()
        {
            Send(EInkPressAction.EIPA_SHOW_POPUP, ScreenEnum.SE_POPUP_EDIT_PROFILE, TargetConstantsId.TCI_PROFILE_3);
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_POPUP_EDIT_PROFILE));
        }

        private static InkObject Element(ScreenEnum screen, string name)
        {
            return Globals.s_compLoader.GetScreen(screen).m_layers[0].Value.m_elements.First(e => e.Key == name).Value;
        }

        /// <summary>The name text when editing ends, a press on the avatar, then accept.</summary>
        private void CreateProfile(string name, int avatar)
        {
            OpenEditPopup();
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLAYER_NAME, new ValueUpdateEvent(name));
            var avatars = (InkOptionGroup)Element(ScreenEnum.SE_POPUP_EDIT_PROFILE, "avatars");
            ((InkOption)avatars.OptionButtons.m_elements[avatar].Value).EmulateButtonPressed();
            Send(EInkPressAction.EIPA_SAVE_AND_HIDE, ScreenEnum.SE_UNKNOWN, TargetConstantsId.TCI_PROFILE_ACCEPT);
            Assert.False(m_game.IsOnStack(ScreenEnum.SE_POPUP_EDIT_PROFILE));
        }

        /// <summary>The slot's delete button, then yes on the confirmation popup.</summary>
        private void DeleteProfile()
        {
            Send(EInkPressAction.EIPA_DELETE, ScreenEnum.SE_UNKNOWN, TargetConstantsId.TCI_PROFILE_3);
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_POPUP_DEFAULT));
            Send(EInkPressAction.EIPA_GENERIC_YES);
            Assert.False(m_game.IsOnStack(ScreenEnum.SE_POPUP_DEFAULT));
        }

        private static SaveGame ReadSaveFile()
        {
            var saved = new SaveGame();
            saved.LoadData(0, saved.OnLoadEnd);
            return saved;
        }

        [Fact]
        public void CreatedProfileIsSavedWithNameAndAvatar()
        {
            CreateProfile("ANNA", 5);

            SaveGame saved = ReadSaveFile();
            Assert.Equal("ANNA", saved.GetProfileName(2));
            Assert.Equal(5, saved.GetProfileAvatar(2));
            DeleteProfile();
        }

        [Fact]
        public void DeleteAfterConfirmationEmptiesTheSavedProfile()
        {
            CreateProfile("BOB", 2);

            DeleteProfile();
            Assert.True(Globals.s_saveGame.IsProfileEmpty(2));
            Assert.True(ReadSaveFile().IsProfileEmpty(2));
        }

        [Fact]
        public void SelectingANewProfileStartsTheTutorialAtTheNewCarScreen()
        {
            CreateProfile("CARL", 1);

            Send(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_MAIN_MENU, TargetConstantsId.TCI_PROFILE_3);
            Assert.True(m_game.IsOnStack(ScreenEnum.SE_CAR_NEW));
            Assert.False(m_game.IsOnStack(ScreenEnum.SE_MAIN_MENU));
            Assert.Equal(2, Globals.s_saveGame.GetSelectedProfileId());

            Send(EInkPressAction.EIPA_GOTO_BACK_SCREEN, ScreenEnum.SE_PROFILES);
            DeleteProfile();
        }

        [Fact]
        public void AcceptStaysHiddenWhileTheNameIsEmpty()
        {
            OpenEditPopup();
            InkObject accept = Element(ScreenEnum.SE_POPUP_EDIT_PROFILE, "btn_accept");

            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLAYER_AVATAR, new ValueUpdateEvent(3));
            Assert.False(accept.Visible);
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLAYER_NAME, new ValueUpdateEvent("ZED"));
            Assert.True(accept.Visible);

            Send(EInkPressAction.EIPA_HIDE_POPUP);
            Assert.True(Globals.s_saveGame.IsProfileEmpty(2));
        }

        [Fact]
        public void NameTypedOnTheVirtualKeyboardWithAPadEndsInTheProfile()
        {
            OpenEditPopup();
            // A pad connects and sends a key: it becomes the primary, active device.
            var pad = GameFixture.Field<BasePadHandler>(Globals.s_inputManager, "m_padHandler");
            var primaryPad = typeof(BasePadHandler).GetField("m_primaryPad", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            primaryPad.SetValue(pad, 0);
            pad.IsPadActive = true;
            try
            {
                // The name button of the popup.
                Send(EInkPressAction.EIPA_SHOW_KEYPAD, ScreenEnum.SE_UNKNOWN, TargetConstantsId.TCI_PLAYER_NAME);
                m_game.RunUntil(() => Globals.s_virtualKeyboardHandler.IsVirtualKeyboardActive, 300);

                var keys = Globals.s_compLoader.GetScreen(ScreenEnum.SE_VIRTUAL_KEYBOARD).m_layers[0].Value.m_elements
                    .Where(e => e.Value is InkVirtualKey).ToDictionary(e => e.Key, e => (InkVirtualKey)e.Value);
                foreach (string key in new[] { "key_z", "key_o", "key_e", "key_enter" })
                {
                    foreach (InkVirtualKey k in keys.Values)
                    {
                        k.Unselect();
                    }
                    keys[key].Select();
                    Globals.s_gameManager.OnKeyPressed(Keys.Enter);
                    m_game.RunFrames(2);
                    Globals.s_gameManager.OnKeyReleased(Keys.Enter);
                    m_game.RunFrames(2);
                }
                Assert.False(Globals.s_virtualKeyboardHandler.IsVirtualKeyboardActive);

                Send(EInkPressAction.EIPA_SAVE_AND_HIDE, ScreenEnum.SE_UNKNOWN, TargetConstantsId.TCI_PROFILE_ACCEPT);
                Assert.Equal("zoe", Globals.s_saveGame.GetProfileName(2));
            }
            finally
            {
                pad.IsPadActive = false;
                primaryPad.SetValue(pad, -1);
            }
            DeleteProfile();
        }
    }
}
