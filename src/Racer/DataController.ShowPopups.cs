/*
 * Turns game situations into UI requests by dispatching ButtonEvent objects through the shared
 * Globals.s_eventManager. EIPA_SHOW_POPUP opens an overlay, EIPA_SHOW_TOOLTIP opens an anchored
 * tooltip, and EIPA_GOTO_SCREEN switches to a whole screen. Several popups take their target from
 * the entry returned by m_menuPopups.Peek(), so an entry must be present when they run.
 * RegisterHandlers and UnregisterHandlers subscribe and unsubscribe this controller's callbacks as
 * a pair, guarded by m_handlersRegistered. Released trigger keys step the music track during a
 * race, throttled by m_trackChangeTime.
 */
using GameEngine.Engine.input;
using GameEngine.Racer.Achievements;
using GameEngine.Racer.Components;
using GameEngine.Racer.Constants;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using GameEngine.Racer.Missions;
using GameEngine.Racer.Events;
using GameEngine.Engine;

namespace GameEngine.Racer
{
    partial class DataController : IButtonHandler, IKeyHandler
    {
        /// <summary>
        /// Picks a popup layout from the current mission type. Collect missions are grouped by how
        /// many item kinds they name, so MT_COLLECT_VHS_DISCS names two kinds and maps to
        /// SE_POPUP_MISSION_2_ITEMS. The damage and position missions each get their own screen.
        /// </summary>
        private void ShowMissionPopup()
        {
            MissionType missionType = Globals.s_missionController.GetMission().GetMissionType();
            // A mission type not listed in the switch keeps SE_UNKNOWN, and the event is still
            // dispatched with that value.
            ScreenEnum screenEnum = ScreenEnum.SE_UNKNOWN;

            switch (missionType)
            {
                case MissionType.MT_COLLECT_PACKAGES:
                case MissionType.MT_COLLECT_VHS:
                case MissionType.MT_COLLECT_DISCS:
                    screenEnum = ScreenEnum.SE_POPUP_MISSION_1_ITEM;
                    break;
                case MissionType.MT_COLLECT_PACKAGES_VHS:
                case MissionType.MT_COLLECT_PACKAGES_DISCS:
                case MissionType.MT_COLLECT_VHS_DISCS:
                    screenEnum = ScreenEnum.SE_POPUP_MISSION_2_ITEMS;
                    break;
                case MissionType.MT_COLLECT_PACKAGES_VHS_DISCS:
                    screenEnum = ScreenEnum.SE_POPUP_MISSION_3_ITEMS;
                    break;
                case MissionType.MT_DAMAGE_OPPONENT:
                    screenEnum = ScreenEnum.SE_POPUP_MISSION_DAMAGE;
                    break;
                case MissionType.MT_BETTER_POSITION:
                    screenEnum = ScreenEnum.SE_POPUP_MISSION_BETTER_PLACE;
                    break;
                case MissionType.MT_SPECIFIC_POSITION:
                    screenEnum = ScreenEnum.SE_POPUP_MISSION_PLACE;
                    break;
            }

            // The target is TCI_UNKNOWN because this popup does not read anything from
            // m_menuPopups.
            Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_SHOW_POPUP, screenEnum, TargetConstantsId.TCI_UNKNOWN));
        }

        /// <summary>
        /// Unlike the popups, the tooltip event also carries the anchor point and attachment
        /// direction, set through the object initializer, so the tooltip is placed relative to the
        /// given point.
        /// </summary>
        private void ShoweRacePointsRequiredTooltip(EInkAttachmentDirection attachmentDir, Vector2 attachmentPoint)
        {
            Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_SHOW_TOOLTIP, ScreenEnum.SE_POPUP_LEVEL_POINTS, TargetConstantsId.TCI_UNKNOWN)
            {
                ButtonAttachmentPoint = attachmentPoint,
                ButtonAttachmentDirection = attachmentDir
            });
        }

        private void ShowMusicSelectionPopup()
        {
            // The target comes from the entry returned by m_menuPopups.Peek(), so the popup is
            // tied to whatever menu popup is current.
            Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_SHOW_POPUP, ScreenEnum.SE_SELECT_MUSIC, m_menuPopups.Peek().PopupTarget));
        }

        private void ShowLowFuelPopup()
        {
            // The low fuel, no fuel, high damage and wrecked popups follow the same pattern as the
            // music popup. Each is an overlay that reuses the current menu popup's target.
            Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_SHOW_POPUP, ScreenEnum.SE_POPUP_LOW_FUEL, m_menuPopups.Peek().PopupTarget));
        }

        private void ShowNoFuelPopup()
        {
            Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_SHOW_POPUP, ScreenEnum.SE_POPUP_NO_FUEL, m_menuPopups.Peek().PopupTarget));
        }

        private void ShowHighDamagePopup()
        {
            Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_SHOW_POPUP, ScreenEnum.SE_POPUP_HI_DAMAGE, m_menuPopups.Peek().PopupTarget));
        }

        private void ShowWreckedPopup()
        {
            Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_SHOW_POPUP, ScreenEnum.SE_POPUP_WRECKED, m_menuPopups.Peek().PopupTarget));
        }

        private void ShowTicketPopup()
        {
            // The ticket, out of fuel and car wrecked screens use EIPA_GOTO_SCREEN rather than
            // EIPA_SHOW_POPUP, so they replace the screen instead of overlaying it. Their target
            // is TCI_UNKNOWN.
            Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_CAUGHT_BY_THE_POLICE, TargetConstantsId.TCI_UNKNOWN));
        }

        private void ShowEditorTicketPopup()
        {
            // Level-editor variant of the police screen. It is a separate ScreenEnum value from
            // the one used by ShowTicketPopup.
            Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_CAUGHT_BY_THE_POLICE_EDITOR, TargetConstantsId.TCI_UNKNOWN));
        }

        private void ShowOutOfFuelPopup()
        {
            Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_OUT_OF_FUEL, TargetConstantsId.TCI_UNKNOWN));
        }

        private void ShowCarWreckedPopup()
        {
            Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_CAR_WRECKED, TargetConstantsId.TCI_UNKNOWN));
        }

        /// <summary>
        /// Any race other than SaveGame.FINAL_RACE_ID goes to the career finished screen. In the
        /// final race, the result decides between the win screen and the lose screen, and it also
        /// feeds the final-race achievement.
        /// </summary>
        private void ShowFinishedPopup()
        {
            if (GetSelectedRace() != SaveGame.FINAL_RACE_ID)
            {
                Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_RACE_FINISHED_CAREERMODE, TargetConstantsId.TCI_UNKNOWN));
            }
            else
            {
                // Only position 0 counts as a win. Any other position, such as 1, takes the lose
                // branch.
                if (GetPlayerPosition() == 0)
                {
                    // The ultimate car is upgraded in the save game before the win screen is
                    // requested and before AchievementsChecker.CarOwner runs.
                    GetSaveGame().UpgradeUltimateCar();
                    Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_RACE_FINISHED_FINAL_WIN, TargetConstantsId.TCI_UNKNOWN));

                    AchievementsChecker.CarOwner();
                    AchievementsChecker.FinalRace(true);
                }
                else
                {
                    Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_RACE_FINISHED_FINAL_LOSE, TargetConstantsId.TCI_UNKNOWN));

                    // A loss still reports the final race to the achievements checker, passing
                    // false.
                    AchievementsChecker.FinalRace(false);
                }
            }
        }

        private void ShowFinishedStandingsPopup()
        {
            Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_RACE_FINISHED_STANDINGS, TargetConstantsId.TCI_UNKNOWN));
        }

        private void ShowTimeAttackFinishedPopup()
        {
            // The time-attack result screen is dispatched unconditionally. Unlike
            // ShowFinishedPopup, no race or position checks are made.
            Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_RACE_FINISHED_TIMEATTACK, TargetConstantsId.TCI_UNKNOWN));
        }

        private void ShowEditorFinishedPopup()
        {
            Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_RACE_FINISHED_LEVELEDITOR, TargetConstantsId.TCI_UNKNOWN));
        }

        private bool IsProfileEdited()
        {
            // Returns true only when the current menu popup's type is PT_EDIT_PROFILE. Like the
            // popups above, it needs an entry in m_menuPopups.
            return m_menuPopups.Peek().PopupType == PopupType.PT_EDIT_PROFILE;
        }

        /// <summary>
        /// Does nothing if the handlers are already registered, so calling it twice does not
        /// subscribe each callback twice.
        /// </summary>
        private void RegisterHandlers()
        {
            if (m_handlersRegistered)
                return;

            Globals.s_eventManager.RegisterButtonHandler(HandleEvent);
            // Each update handler is keyed by a TargetConstantsId. An event dispatched to that id,
            // such as TCI_MUSIC_TRACK from OnKeyReleased, reaches the matching handler.
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_PLAYER_NAME, HandlePlayerName);
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_PLAYER_AVATAR, HandlePlayerAvatar);
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_CAR_COLOR, HandleCarColor);
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_MUSIC_TRACK, HandleMusicChange);
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_MUSIC_SELECTION, HandleMusicSelectionChange);
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_MUSIC_AMOUNT, HandlePlayerMusicVolume);
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_SFX_AMOUNT, HandlePlayerSfxVolume);
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_UNITS_SLIDER, HandlePlayerUnits);
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_TEXT_EDIT, HandleTextEdit);
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_HUD_POPUP_POLICE_CATCH, HandlePoliceCatch);
            // The track-code handler is registered here, and UnregisterHandlers removes
            // it.
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_TRACK_CODE_TMP, HandleEnterCodePopup);

            // Level-editor handlers are registered after the core ones, and UnregisterHandlers
            // removes them first, in reverse order.
            RegisterLevelEditorHandlers();

            // The flag is set only after every subscription has been made.
            m_handlersRegistered = true;
        }

        private void UnregisterHandlers()
        {
            // Does nothing if nothing is registered, so an unbalanced call is ignored. Every
            // registration made in RegisterHandlers has a matching removal here.
            if (!m_handlersRegistered)
                return;

            UnregisterLevelEditorHandlers();

            Globals.s_eventManager.UnregisterButtonHandler(HandleEvent);
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_PLAYER_NAME, HandlePlayerName);
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_PLAYER_AVATAR, HandlePlayerAvatar);
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_CAR_COLOR, HandleCarColor);
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_MUSIC_TRACK, HandleMusicChange);
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_MUSIC_SELECTION, HandleMusicSelectionChange);
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_MUSIC_AMOUNT, HandlePlayerMusicVolume);
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_SFX_AMOUNT, HandlePlayerSfxVolume);
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_UNITS_SLIDER, HandlePlayerUnits);
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_TEXT_EDIT, HandleTextEdit);
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_HUD_POPUP_POLICE_CATCH, HandlePoliceCatch);
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_TRACK_CODE_TMP, HandleEnterCodePopup);

            // Clearing the flag lets a later RegisterHandlers call subscribe again.
            m_handlersRegistered = false;
        }

        /// <summary>
        /// Key presses and holds are ignored. Only releases act, so each trigger press can change
        /// the track at most once.
        /// </summary>
        public void OnKeyPressed(Keys key) { }

        public void OnKeyHold(Keys key) { }

        /// <summary>
        /// Changes the track only while in game and while m_trackChangeTime is below zero. The left
        /// trigger sends -1 and the right trigger sends +1 as an integer change to TCI_MUSIC_TRACK.
        /// The left trigger is checked first.
        /// </summary>
        public void OnKeyReleased(Keys key)
        {
            if (Globals.s_gameManager.IsInGame() && m_trackChangeTime < 0.0f)
            {
                if (InputManager.KEYBOARD_NAVIGATION.IsLeftTrigger(key))
                {
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MUSIC_TRACK, new ValueUpdateEvent(-1, ValueUpdateEvent.ValueUpdateType.VUT_INT_CHANGE));
                    // Setting the timer to 0.5 blocks further changes until m_trackChangeTime is
                    // back below zero.
                    m_trackChangeTime = 0.5f;
                }
                else if (InputManager.KEYBOARD_NAVIGATION.IsRightTrigger(key))
                {
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MUSIC_TRACK, new ValueUpdateEvent(1, ValueUpdateEvent.ValueUpdateType.VUT_INT_CHANGE));
                    m_trackChangeTime = 0.5f;
                }
            }
        }
    }
}
