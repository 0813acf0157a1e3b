/*
 * Drives the popup and tooltip layer of the racing game's menus. Each popup request is pushed onto
 * the m_menuPopups stack. A switch on its type then sends current values to UI targets as
 * ValueUpdateEvents through Globals.s_eventManager and usually dispatches a show action. HidePopup
 * reads the top of the same stack, runs cleanup for that type (saving or discarding profile data,
 * clearing the selected race, removing or restoring a mission, clearing the ticket display) and
 * pops it, so popups must be closed in reverse order of opening. Finishing or failing a race also
 * writes career progress, race state and achievements to the save game before the standings and
 * podium views are refreshed.
 */
using Microsoft.Xna.Framework;
using GameEngine.Engine.input;
using GameEngine.Racer.Achievements;
using GameEngine.Racer.Components;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using GameEngine.Racer.Missions;

namespace GameEngine.Racer
{
    internal partial class DataController : IButtonHandler, IKeyHandler
    {
        /**
         * UPDATE functions representing logic
         */
        
        private void UpdateMissionPopup()
        {
            // Description and reward are sent for every mission type; the switch below only fills
            // the widgets specific to each type.
            Mission mission = Globals.s_missionController.GetMission();
            // The description label is found by offsetting TEXT_MISSION01 by the mission id, so
            // mission texts must sit in consecutive order in TextLabels; for example, mission id 3
            // yields the label three entries after TEXT_MISSION01.
            TextLabels desc = TextLabels.TEXT_MISSION01 + mission.GetMissionId();

            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MISSION_POPUP_DESC,
                new ValueUpdateEvent(desc, ValueUpdateEvent.ValueUpdateType.VUT_LABEL));

            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MISSION_POPUP_PRIZE,
                new ValueUpdateEvent(mission.GetReward(), ValueUpdateEvent.ValueUpdateType.VUT_INT_CASH));

            // Mission types with no case here dispatch nothing beyond the description and prize
            // sent above.
            MissionType mt = mission.GetMissionType();
            switch (mt)
            {
                case MissionType.MT_COLLECT_PACKAGES:
                    // Each single-collectible type picks its own frame of ILC_MISSION_POPUP_ITEM
                    // for the one icon slot (1 for packages, 2 for VHS, 3 for discs). The flags
                    // rescale it by width and height, align it to the bottom and set both
                    // horizontal alignment flags.
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MISSION_POPUP_ELEMENT_01,
                        new ValueUpdateEvent(ImageListConstants.ILC_MISSION_POPUP_ITEM, 1, ValueUpdateEvent.ImageUpdateFlags.IUF_SPECIFIC
                                                                           | ValueUpdateEvent.ImageUpdateFlags.IUF_RESCALE_BY_WIDTH
                                                                           | ValueUpdateEvent.ImageUpdateFlags.IUF_RESCALE_BY_HEIGHT
                                                                           | ValueUpdateEvent.ImageUpdateFlags.IUF_VER_ALIGN_BOTTOM
                                                                           | ValueUpdateEvent.ImageUpdateFlags.IUF_HOR_ALIGN_LEFT
                                                                           | ValueUpdateEvent.ImageUpdateFlags.IUF_HOR_ALIGN_RIGHT)
                        );

                    // The required package count goes to NUMBER_01 as a multiplier-type value next
                    // to the icon.
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MISSION_POPUP_NUMBER_01,
                        new ValueUpdateEvent(mission.GetPackages(), ValueUpdateEvent.ValueUpdateType.VUT_INT_MULTIPLIER));
                    break;

                case MissionType.MT_COLLECT_VHS:
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MISSION_POPUP_ELEMENT_01,
                        new ValueUpdateEvent(ImageListConstants.ILC_MISSION_POPUP_ITEM, 2, ValueUpdateEvent.ImageUpdateFlags.IUF_SPECIFIC
                                                                           | ValueUpdateEvent.ImageUpdateFlags.IUF_RESCALE_BY_WIDTH
                                                                           | ValueUpdateEvent.ImageUpdateFlags.IUF_RESCALE_BY_HEIGHT
                                                                           | ValueUpdateEvent.ImageUpdateFlags.IUF_VER_ALIGN_BOTTOM
                                                                           | ValueUpdateEvent.ImageUpdateFlags.IUF_HOR_ALIGN_LEFT
                                                                           | ValueUpdateEvent.ImageUpdateFlags.IUF_HOR_ALIGN_RIGHT)
                        );

                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MISSION_POPUP_NUMBER_01,
                        new ValueUpdateEvent(mission.GetVHS(), ValueUpdateEvent.ValueUpdateType.VUT_INT_MULTIPLIER));
                    break;

                case MissionType.MT_COLLECT_DISCS:
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MISSION_POPUP_ELEMENT_01,
                        new ValueUpdateEvent(ImageListConstants.ILC_MISSION_POPUP_ITEM, 3, ValueUpdateEvent.ImageUpdateFlags.IUF_SPECIFIC
                                                                           | ValueUpdateEvent.ImageUpdateFlags.IUF_RESCALE_BY_WIDTH
                                                                           | ValueUpdateEvent.ImageUpdateFlags.IUF_RESCALE_BY_HEIGHT
                                                                           | ValueUpdateEvent.ImageUpdateFlags.IUF_VER_ALIGN_BOTTOM
                                                                           | ValueUpdateEvent.ImageUpdateFlags.IUF_HOR_ALIGN_LEFT
                                                                           | ValueUpdateEvent.ImageUpdateFlags.IUF_HOR_ALIGN_RIGHT)
                        );

                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MISSION_POPUP_NUMBER_01,
                        new ValueUpdateEvent(mission.GetDiscs(), ValueUpdateEvent.ValueUpdateType.VUT_INT_MULTIPLIER));
                    break;

                // Combined types dispatch no icon event. They fill the counter slots in a fixed
                // order: packages to NUMBER_01, VHS to NUMBER_02 and, for the three-item type,
                // discs to NUMBER_03.
                case MissionType.MT_COLLECT_PACKAGES_VHS:
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MISSION_POPUP_NUMBER_01,
                        new ValueUpdateEvent(mission.GetPackages(), ValueUpdateEvent.ValueUpdateType.VUT_INT_MULTIPLIER));

                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MISSION_POPUP_NUMBER_02,
                        new ValueUpdateEvent(mission.GetVHS(), ValueUpdateEvent.ValueUpdateType.VUT_INT_MULTIPLIER));
                    break;

                case MissionType.MT_COLLECT_PACKAGES_VHS_DISCS:
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MISSION_POPUP_NUMBER_01,
                        new ValueUpdateEvent(mission.GetPackages(), ValueUpdateEvent.ValueUpdateType.VUT_INT_MULTIPLIER));

                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MISSION_POPUP_NUMBER_02,
                        new ValueUpdateEvent(mission.GetVHS(), ValueUpdateEvent.ValueUpdateType.VUT_INT_MULTIPLIER));

                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MISSION_POPUP_NUMBER_03,
                        new ValueUpdateEvent(mission.GetDiscs(), ValueUpdateEvent.ValueUpdateType.VUT_INT_MULTIPLIER));
                    break;

                case MissionType.MT_DAMAGE_OPPONENT:
                    // The opponent is looked up in the save game by the mission's opponent name
                    // value. Its avatar id, cast to int, selects the frame of ILC_OPP_AVATAR.
                    EnemyStruct enemy = Globals.s_saveGame.GetOpponentByName(mission.GetOppponentName());
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MISSION_POPUP_AVATAR,
                        new ValueUpdateEvent(ImageListConstants.ILC_OPP_AVATAR, (int) enemy.m_avatarID, ValueUpdateEvent.ImageUpdateFlags.IUF_SPECIFIC)
                        );

                    // The same name value is cast directly to TextLabels, so the opponent's
                    // displayed name is a label id, not free text.
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MISSION_POPUP_OPPONENT_NAME,
                        new ValueUpdateEvent((TextLabels)mission.GetOppponentName(), ValueUpdateEvent.ValueUpdateType.VUT_LABEL));

                    // The opponent's starting damage is shown as a percentage value.
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MISSION_POPUP_DAMAGE_AMNT,
                        new ValueUpdateEvent(mission.GetStartingDamage(), ValueUpdateEvent.ValueUpdateType.VUT_INT_PERCENT));
                    break;

                case MissionType.MT_BETTER_POSITION:
                    // Shows the same avatar and name as the damage mission, but no damage amount.
                    EnemyStruct enemy_bp = Globals.s_saveGame.GetOpponentByName(mission.GetOppponentName());
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MISSION_POPUP_AVATAR,
                        new ValueUpdateEvent(ImageListConstants.ILC_OPP_AVATAR, (int)enemy_bp.m_avatarID, ValueUpdateEvent.ImageUpdateFlags.IUF_SPECIFIC)
                        );

                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MISSION_POPUP_OPPONENT_NAME,
                        new ValueUpdateEvent((TextLabels)mission.GetOppponentName(), ValueUpdateEvent.ValueUpdateType.VUT_LABEL));
                    break;

                case MissionType.MT_SPECIFIC_POSITION:
                    // Only the required finishing place is shown, as a position-type value.
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MISSION_POPUP_FINISH_PLACE,
                        new ValueUpdateEvent(mission.GetPosition(), ValueUpdateEvent.ValueUpdateType.VUT_INT_POSITION));
                    break;
            }
        }

        /// <summary>
        /// isCareer is true for PT_TICKET and false for PT_TICKET_EDITOR.
        /// </summary>
        private void UpdateTicketPopup(bool isCareer)
        {
            // In career mode, the pay-and-continue button is enabled only when
            // HasEnoughCashForTikcet returns true, and the fine shown is the fixed s_ticketCost.
            // The editor variant skips both.
            if (isCareer)
            {
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_RACE_BTN_PAY_AND_CONTINUE,
                    new ValueUpdateEvent(HasEnoughCashForTikcet(), ValueUpdateEvent.ValueUpdateType.VUT_ENABLE));

                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_TICKET_FINE,
                    new ValueUpdateEvent(CarDefaultConfigs.s_ticketCost, ValueUpdateEvent.ValueUpdateType.VUT_INT_CASH));
            }

            // TCI_CAR_FINE gets a VUT_EMPTY update in both modes. ClearTicketPopup later sends
            // VUT_CLEAR to the same target when either ticket popup closes.
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_CAR_FINE,
                new ValueUpdateEvent(ValueUpdateEvent.ValueUpdateType.VUT_EMPTY));
        }

        /// <summary>
        /// Called only from HidePopup for the two ticket types, just before the popup is popped.
        /// </summary>
        private void ClearTicketPopup()
        {
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_CAR_FINE,
                new ValueUpdateEvent(ValueUpdateEvent.ValueUpdateType.VUT_CLEAR));
        }

        /// <summary>
        /// Refreshes damage, fuel and cash displays, passing true to each helper. It then puts
        /// frame 0 of ILC_CAR_BACK into the TCI_CAR_FINE slot, rescaled by height and left aligned.
        /// </summary>
        private void UpdateOutOfFuelPopup()
        {
            UpdateDamageCarInformation(true);
            UpdateFuelCarInformation(true);

            UpdateCashCurrentPlayerInformation(true);

            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_CAR_FINE,
                new ValueUpdateEvent(ImageListConstants.ILC_CAR_BACK, 0, ValueUpdateEvent.ImageUpdateFlags.IUF_SPECIFIC |
                                                                              ValueUpdateEvent.ImageUpdateFlags.IUF_RESCALE_BY_HEIGHT |
                                                                              ValueUpdateEvent.ImageUpdateFlags.IUF_HOR_ALIGN_LEFT));
        }

        /// <summary>
        /// Dispatches exactly the same updates as UpdateOutOfFuelPopup; the two popups differ only
        /// in the Show call made from ShowPopup.
        /// </summary>
        private void UpdateCarWreckedPopup()
        {
            UpdateDamageCarInformation(true);
            UpdateFuelCarInformation(true);

            UpdateCashCurrentPlayerInformation(true);

            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_CAR_FINE,
                new ValueUpdateEvent(ImageListConstants.ILC_CAR_BACK, 0, ValueUpdateEvent.ImageUpdateFlags.IUF_SPECIFIC |
                                                                              ValueUpdateEvent.ImageUpdateFlags.IUF_RESCALE_BY_HEIGHT |
                                                                              ValueUpdateEvent.ImageUpdateFlags.IUF_HOR_ALIGN_LEFT));
        }

        /// <summary>
        /// Settles a completed career race: stores the car state, pays rewards, records career
        /// progress and race state, checks achievements, then refreshes standings, race list and
        /// podium views.
        /// </summary>
        private void UpdateFinishedPopup()
        {
            GamePlayState gameState = GamePlayState.GetInstance();
            Car car = gameState.GetPlayerCar();

            // The post-race car state is stored before the damage and fuel displays below are
            // refreshed with false.
            UpdateSelectedCarStateAfterRace(car);

            UpdateDamageCarInformation(false);
            UpdateFuelCarInformation(false);

            UpdatePointsCurrentPlayerInformation(true);
            // Race reward and mission reward are added and paid in one call; for example, 500 for
            // the race plus 200 for the mission credits 700.
            GivePlayerCashWrapper(GetPlayerRaceReward() + GetMissionReward(), false);

            int rewardedPoints = GetPlayerPointsForRace();
            int selectedRace = GetSelectedRace();

            
            // MakeCareerProgress takes the player's points, the race index, the points for each of
            // the four NPC finishing positions and the level's NPC data. This means
            // m_endRaceData.m_npcsPosition must hold at least four entries.
            Globals.s_saveGame.MakeCareerProgress(rewardedPoints, selectedRace, GetPointsForRace(m_endRaceData.m_npcsPosition[0]),
                GetPointsForRace(m_endRaceData.m_npcsPosition[1]), 
                GetPointsForRace(m_endRaceData.m_npcsPosition[2]),
                GetPointsForRace(m_endRaceData.m_npcsPosition[3]),
                Globals.s_levelDataLoader.m_levelData[GetSelectedRace()].GetNpc());
            

            // This runs after MakeCareerProgress, so it reads the points as stored after that
            // call. Exactly 3 points marks the race LPS_COMPLETE_SKILL; any other value, including
            // more than 3, marks it LPS_COMPLETE.
            if (GetSaveGame().GetRacePoints(GetSelectedRace()) == 3)
            {
                GetSaveGame().SetRaceState(GetSelectedRace(), (int) LevelProgressState.LPS_COMPLETE_SKILL);
            }
            else
            {
                GetSaveGame().SetRaceState(GetSelectedRace(), (int) LevelProgressState.LPS_COMPLETE);
            }

            AchievementsChecker.RaceUpdate(GetPlayerPosition());

            // VUT_UNKNOWN carries no value here; the event serves only as a signal to the
            // standings target.
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_STANDINGS_UPDATE,
                new ValueUpdateEvent(ValueUpdateEvent.ValueUpdateType.VUT_UNKNOWN));

            UpdateRacesInformation();

            // Podium slots 0 and 1 are always filled. Slot 2 is skipped only when the selected
            // race is SaveGame.FINAL_RACE_ID.
            UpdatePodiumInformation(0);
            UpdatePodiumInformation(1);
            if(GetSelectedRace() != SaveGame.FINAL_RACE_ID)
            {
                UpdatePodiumInformation(2);
            }

            UpdateNearPodiumInformation();
        }

        /// <summary>
        /// Records a race the player did not finish. The player gets 0 points while the NPCs still
        /// score from their positions, then the standings are refreshed. Unlike
        /// UpdateFinishedPopup, it pays nothing and leaves the race state unchanged.
        /// </summary>
        public void UpdateFailedRace()
        {
            Globals.s_saveGame.MakeCareerProgress(0, GetSelectedRace(),
                GetPointsForRace(m_endRaceData.m_npcsPosition[0]),
                GetPointsForRace(m_endRaceData.m_npcsPosition[1]),
                GetPointsForRace(m_endRaceData.m_npcsPosition[2]),
                GetPointsForRace(m_endRaceData.m_npcsPosition[3]),
                Globals.s_levelDataLoader.m_levelData[GetSelectedRace()].GetNpc());

            UpdateStandings();
        }

        /// <summary>
        /// Calls AddBobg(true) on the save game first, then refreshes the cash, position, damage,
        /// fuel and points displays, each with false where the helper takes a flag.
        /// </summary>
        public void UpdatePlayerDataOnGamePlayEnd()
        {
            Globals.s_saveGame.AddBobg(true);
            UpdateCashCurrentPlayerInformation(false);
            UpdatePositionCurrentPlayerInformation();

            UpdateDamageCarInformation(false);
            UpdateFuelCarInformation(false);
            UpdatePointsCurrentPlayerInformation(false);
        }
        

        /// <summary>
        /// The standings popup needs only a standings refresh.
        /// </summary>
        private void UpdateFinishedStandingsPopup()
        {
            UpdateStandings();
        }

        private void UpdateTimeAttackFinished()
        {
        }

        private void UpdateEditorFinished()
        {
        }

        private void UpdateLowFuelPopup()
        {
        }

        private void UpdateNoFuelPopup()
        {
        }

        private void UpdateHighDamagePopup()
        {
        }

        private void UpdateWreckedPopup()
        {
        }

        /// <summary>
        /// Fills the level editor screen from the save game's temporary track: name, theme, track
        /// code, best time, then one slider value per track setting.
        /// </summary>
        private void UpdateLevelEditorScreen()
        {
            TrackStruct track = Globals.s_saveGame.GetTmpTrackStruct();
            // A null or zero-length name is reset through SetName("") before the name is
            // dispatched as a string.
            if (track.GetName() == null || track.GetName().Length == 0)
            {
                track.SetName("");
            }
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVEL_NAME,
                new ValueUpdateEvent(track.GetName(), ValueUpdateEvent.ValueUpdateType.VUT_STRING));

            int theme = track.GetTheme();
            // The theme is applied twice, once with false and once with true. HidePopup's
            // theme-selection revert path uses only the false form, with m_levelEditorRoadTheme.
            SetLevelEditorRoadTheme(theme, false);
            SetLevelEditorRoadTheme(theme, true);
            
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_TRACK_CODE,
                new ValueUpdateEvent(track.GetSavedTrackCode(), ValueUpdateEvent.ValueUpdateType.VUT_STRING));
            
            // Only the m_bestTime field of the track's best-time record is passed on.
            UpdateBestTime(track.GetBestTime().m_bestTime);


            // Shape settings (length, straights, curves, hills) each go to their own target as
            // plain ints, in the order the screen lists them.
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_TRACK_LENGTH,
                new ValueUpdateEvent(track.GetLength(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_STRAIGHTS_AMOUNT,
                new ValueUpdateEvent(track.GetStraightsAmount(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_CURVES_SHARPNESS,
                new ValueUpdateEvent(track.GetCurvesSharpness(), ValueUpdateEvent.ValueUpdateType.VUT_INT));
            
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_CURVES_EXTENT,
                new ValueUpdateEvent(track.GetCurvesExtent(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_CURVES_AMOUNT,
                new ValueUpdateEvent(track.GetCurvesAmount(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

            
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_HILLS_STEEPNESS,
                new ValueUpdateEvent(track.GetHillsSteepness(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_HILLS_AMOUNT,
                new ValueUpdateEvent(track.GetHillsAmount(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_HILLS_WAVES,
                new ValueUpdateEvent(track.GetHillsWaves(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

            
            // Each lanes slider gets two events: its own value, then a limit taken from the other
            // slider. This caps the min slider at the max lanes and floors the max slider at the
            // min lanes. For example, min 2 and max 4 let the min slider rise to 4 and the max
            // slider drop to 2.
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LANES_MIN,
                new ValueUpdateEvent(track.GetLanesMin(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LANES_MIN,
                new ValueUpdateEvent(track.GetLanesMax(), ValueUpdateEvent.ValueUpdateType.VUT_INT_SLIDER_MAX_LIMITER));

            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LANES_MAX,
                new ValueUpdateEvent(track.GetLanesMax(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LANES_MAX,
                new ValueUpdateEvent(track.GetLanesMin(), ValueUpdateEvent.ValueUpdateType.VUT_INT_SLIDER_MIN_LIMITER));

            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LANES_RANDOMNESS,
                new ValueUpdateEvent(track.GetLanesRandomness(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

            // The police state is sent as an int, like the other settings, not as an enable flag.
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_POLICE_ACTIVE,
                new ValueUpdateEvent(track.GetPoliceState(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_TRAFFIC_AMOUNT,
                new ValueUpdateEvent(track.GetTrafficAmount(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

        }

        /**
         * SHOW / HIDE functions for displaying and hiding popup/tooltips
         */
        private void ShowPopup(PopupType genericPopupType, int genericPopupTarget = -1)
        {
            // The entry is pushed before any update runs, so Peek below and the helpers called in
            // each case see it as the current popup. genericPopupTarget keeps its default of -1
            // when the type needs no target.
            m_menuPopups.Push(CreatePopupData(genericPopupType, genericPopupTarget));

            // A type with no case here, such as PT_EDITOR_THEME_SELECTION or PT_MOCKING_GAME, is
            // only pushed onto the stack; no update or show event is dispatched for it.
            switch (m_menuPopups.Peek().PopupType)
            {
                // The exit popup follows the same update-then-show path as the two-button group
                // below it.
                case PopupType.PT_EXIT_GAME:
                    UpdateGenericPopup();
                    ShowGenericPopup();
                    break;

                case PopupType.PT_DELETE_PROFILE:
                case PopupType.PT_DELETE_TRACK:
                case PopupType.PT_QUIT:
                case PopupType.PT_RESTART:
                case PopupType.PT_ENGINE_UPGRADE:
                case PopupType.PT_STEERING_UPGRADE:
                case PopupType.PT_BUMPERS_UPGRADE:
                case PopupType.PT_RADAR_UPGRADE:
                case PopupType.PT_NITRO_UPGRADE:
                case PopupType.PT_NEW_CAR:
                case PopupType.PT_REFUEL:
                case PopupType.PT_REFUEL_INGAME:
                case PopupType.PT_REPAIR:
                case PopupType.PT_REPAIR_INGAME:
                case PopupType.PT_EDITOR_ARE_YOU_SURE:
                    UpdateGenericPopup();
                    ShowGenericPopup();
                    break;

                // Options, enter-code, info, profile and race popups only refresh their data in
                // this method; none of these cases dispatches a show event here.
                case PopupType.PT_OPTIONS:
                    UpdateOptionsPopup();
                    break;

                case PopupType.PT_ENTER_CODE_CREATE:
                case PopupType.PT_ENTER_CODE_EDIT:
                    UpdateEnterCodePopup();
                    break;

                case PopupType.PT_NOT_ENOUGH_CASH:
                case PopupType.PT_EDITOR_NEW_LEVEL_NO_FREE_DISK:
                case PopupType.PT_EDITOR_COPY_NO_FREE_DISK:
                    UpdateGenericPopup();
                    ShowGenericOneButtonPopup();
                    break;

                case PopupType.PT_CAR_INFO_ENGINE:
                case PopupType.PT_CAR_INFO_STEERING:
                case PopupType.PT_CAR_INFO_BUMPERS:
                    UpdateInfoPopup();
                    break;

                case PopupType.PT_EDIT_PROFILE:
                    // For profile editing, the target is the profile id to select before the
                    // profile data is dispatched.
                    GetSaveGame().SetSelectedProfileId(genericPopupTarget);
                    DispatchCurrentProfileDataUpdate();
                    break;

                case PopupType.PT_RACE_POPUP:
                    // Both race popup variants treat the target as the race index to select before
                    // the popup data is built.
                    SelectRace(genericPopupTarget);
                    UpdateRacePopup();
                    break;
                
                case PopupType.PT_RACE_POPUP_NO_CASH:
                    SelectRace(genericPopupTarget);
                    UpdateRacePopup();
                    break;

                // The mission popup is filled from the current mission; HidePopup removes that
                // mission when this popup closes.
                case PopupType.PT_MISSION_POPUP:
                    UpdateMissionPopup();
                    ShowMissionPopup();
                    break;
                    
                case PopupType.PT_MUSIC_SELECTION_POPUP:
                    ShowMusicSelectionPopup();
                    break;

                // Career tickets and editor tickets share one update method, told apart by the
                // isCareer flag, and are shown on different screens.
                case PopupType.PT_TICKET:
                    UpdateTicketPopup(true);
                    ShowTicketPopup();
                    break;
                case PopupType.PT_TICKET_EDITOR:
                    UpdateTicketPopup(false);
                    ShowEditorTicketPopup();
                    break;

                case PopupType.PT_OUT_OF_FUEL:
                    UpdateOutOfFuelPopup();
                    ShowOutOfFuelPopup();
                    break;

                case PopupType.PT_CAR_WRECKED:
                    UpdateCarWreckedPopup();
                    ShowCarWreckedPopup();
                    break;

                // Showing this popup also settles the race in the save game, so each finished race
                // should open it once.
                case PopupType.PT_FINISHED:
                    UpdateFinishedPopup();
                    ShowFinishedPopup();
                    break;

                case PopupType.PT_FINISHED_STANDINGS:
                    UpdateFinishedStandingsPopup();
                    ShowFinishedStandingsPopup();
                    break;

                case PopupType.PT_TIMEATTACK_FINISHED:
                    UpdateTimeAttackFinished();
                    ShowTimeAttackFinishedPopup();
                    break;

                case PopupType.PT_EDITOR_FINISHED:
                    UpdateEditorFinished();
                    ShowEditorFinishedPopup();
                    break;
                    
                // Fuel and damage warnings also select the race given as target. HidePopup for a
                // race popup keeps that selection while one of these four warnings is still
                // underneath on the stack.
                case PopupType.PT_LOW_FUEL:
                    SelectRace(genericPopupTarget);
                    UpdateLowFuelPopup();
                    ShowLowFuelPopup();
                    break;

                case PopupType.PT_NO_FUEL:
                    SelectRace(genericPopupTarget);
                    UpdateNoFuelPopup();
                    ShowNoFuelPopup();
                    break;

                case PopupType.PT_HIGH_DAMAGE:
                    SelectRace(genericPopupTarget);
                    UpdateHighDamagePopup();
                    ShowHighDamagePopup();
                    break;

                case PopupType.PT_WRECKED:
                    SelectRace(genericPopupTarget);
                    UpdateWreckedPopup();
                    ShowWreckedPopup();
                    break;
            }
        }


        /// <summary>
        /// Tooltips are not pushed onto the popup stack. Only TT_RACE_POINTS_REQUIRED is handled:
        /// data goes to its update, and the attachment direction and point go to its show call. Any
        /// other type does nothing.
        /// </summary>
        private void ShowTooltip(TooltipType genericTooltipType, int data = -1, 
            EInkAttachmentDirection attachmentDir = EInkAttachmentDirection.EIAP_NONE, 
            Vector2 attachmentPoint = default(Vector2))
        {
            switch (genericTooltipType)
            {
                case TooltipType.TT_RACE_POINTS_REQUIRED:
                    UpdateRacePointsRequiredTooltip(data);      
                    ShoweRacePointsRequiredTooltip(attachmentDir, attachmentPoint);
                    break;
            }
        }

        /// <summary>
        /// Works on the top of m_menuPopups, so the stack must not be empty; Peek on an empty Stack
        /// throws InvalidOperationException. special selects the confirm path for profile editing
        /// and the revert path for theme selection, and is ignored for all other types. A type with
        /// no case here stays on the stack, so each new PopupType needs an entry.
        /// </summary>
        private void HidePopup(bool special = false)
        {
            switch (m_menuPopups.Peek().PopupType)
            {
                case PopupType.PT_EDIT_PROFILE:
                    // Confirming copies the temporary player data into the profile, saves it and
                    // checks tutorial achievements. Cancelling discards the temporary player.
                    if (special)
                    {
                        GetSaveGame().CopyTmpPlayerData();
                        SaveData(null);

                        AchievementsChecker.TutorialAchievements();
                    }
                    else
                    {
                        GetSaveGame().ClearTmpPlayer();
                    }

                    // Both paths refresh the profile displays while the edited profile is still
                    // selected. Only the cancel path then resets the selection to profile 0.
                    DispatchCurrentProfileDataUpdate();
                    DispatchProfileDataUpdate(GetSaveGame().GetSelectedProfileId());
                    if (!special)
                    {
                        GetSaveGame().SetSelectedProfileId(0);
                    }
                    m_menuPopups.Pop();
                    break;

                case PopupType.PT_RACE_POPUP:
                case PopupType.PT_RACE_POPUP_NO_CASH:
                    // After popping, Peek reads the popup underneath, so a race popup must not be
                    // the only entry on the stack. The race selection is cleared with -1 unless
                    // the popup underneath is one of the fuel or damage warnings, which selected a
                    // race in ShowPopup.
                    m_menuPopups.Pop();
                    if (m_menuPopups.Peek().PopupType != PopupType.PT_WRECKED &&
                        m_menuPopups.Peek().PopupType != PopupType.PT_NO_FUEL &&
                        m_menuPopups.Peek().PopupType != PopupType.PT_HIGH_DAMAGE &&
                        m_menuPopups.Peek().PopupType != PopupType.PT_LOW_FUEL
                        )
                    {
                        SelectRace(-1);
                    }

                    break;

                case PopupType.PT_OPTIONS:
                    // Options are written to storage only when the save game reports changed
                    // profile data.
                    if (GetSaveGame().WasProfileDataChanged() )
                    {
                        SaveData(null);
                    }
                    m_menuPopups.Pop();
                    break;
                case PopupType.PT_ENTER_CODE_CREATE:
                case PopupType.PT_ENTER_CODE_EDIT:
                    m_menuPopups.Pop();
                    break;

                case PopupType.PT_MISSION_POPUP:
                    // The current mission is removed when its popup closes, before the popup is
                    // popped.
                    Globals.s_missionController.RemoveMission();
                    m_menuPopups.Pop();
                    break;
                
                case PopupType.PT_MUSIC_SELECTION_POPUP:
                    // Only in career mode does closing music selection release
                    // m_tmpSelectionMusicLock and restore a mission, and only when the controller
                    // reports the mission can be restored.
                    if (Globals.s_gameManager.GetGameMode() == GamePlayState.EnumGameMode.EGM_CAREER)
                    {
                        m_tmpSelectionMusicLock = false;
                        if (Globals.s_missionController.CanMissionBeRestored())
                        {
                            Globals.s_missionController.RestoreMission();
                        }
                    }
                    m_menuPopups.Pop();
                    break;

                case PopupType.PT_EDITOR_THEME_SELECTION:
                    // With special set, the stored m_levelEditorRoadTheme is reapplied through the
                    // false form before the popup is popped.
                    if (special)
                    {
                        int lastTheme = (int)m_levelEditorRoadTheme;
                        SetLevelEditorRoadTheme(lastTheme, false);
                    }
                    m_menuPopups.Pop();
                    break;
                    
                // Every type in this group needs no cleanup beyond removing its stack entry.
                case PopupType.PT_EXIT_GAME: 
                case PopupType.PT_DELETE_PROFILE:
                case PopupType.PT_DELETE_TRACK:
                case PopupType.PT_LOW_FUEL:
                case PopupType.PT_NO_FUEL:
                case PopupType.PT_HIGH_DAMAGE:
                case PopupType.PT_WRECKED:
                case PopupType.PT_QUIT:
                case PopupType.PT_RESTART:
                case PopupType.PT_ENGINE_UPGRADE:
                case PopupType.PT_STEERING_UPGRADE:
                case PopupType.PT_BUMPERS_UPGRADE:
                case PopupType.PT_RADAR_UPGRADE:
                case PopupType.PT_NITRO_UPGRADE:
                case PopupType.PT_NEW_CAR:

                case PopupType.PT_CAR_INFO_ENGINE:
                case PopupType.PT_CAR_INFO_STEERING:
                case PopupType.PT_CAR_INFO_BUMPERS:

                case PopupType.PT_REFUEL:
                case PopupType.PT_REFUEL_INGAME:
                case PopupType.PT_REPAIR:
                case PopupType.PT_REPAIR_INGAME:

                case PopupType.PT_NOT_ENOUGH_CASH:

                case PopupType.PT_OUT_OF_FUEL:
                case PopupType.PT_CAR_WRECKED:

                case PopupType.PT_FINISHED:
                case PopupType.PT_FINISHED_STANDINGS:
                case PopupType.PT_TIMEATTACK_FINISHED:
                case PopupType.PT_EDITOR_FINISHED:

                case PopupType.PT_MOCKING_GAME:

                case PopupType.PT_EDITOR_NEW_LEVEL_NO_FREE_DISK:
                case PopupType.PT_EDITOR_COPY_NO_FREE_DISK:
                case PopupType.PT_EDITOR_ARE_YOU_SURE:
                    m_menuPopups.Pop();
                    break;

                // The ticket display is cleared before the entry is popped, pairing with the
                // VUT_EMPTY update sent when it opened.
                case PopupType.PT_TICKET:
                case PopupType.PT_TICKET_EDITOR:
                    ClearTicketPopup();
                    m_menuPopups.Pop();
                    break;
            }
        }

        /// <summary>
        /// Both generic show methods dispatch a show-popup ButtonEvent with TCI_UNKNOWN as target.
        /// They differ only in the screen: SE_POPUP_DEFAULT here, or the one-button variant below,
        /// chosen by popup type in ShowPopup.
        /// </summary>
        private void ShowGenericPopup()
        {
            Globals.s_eventManager.DispatchEvent(new ButtonEvent(
                EInkPressAction.EIPA_SHOW_POPUP, ScreenEnum.SE_POPUP_DEFAULT, TargetConstantsId.TCI_UNKNOWN, false));
        }

        private void ShowGenericOneButtonPopup()
        {
            Globals.s_eventManager.DispatchEvent(new ButtonEvent(
                EInkPressAction.EIPA_SHOW_POPUP, ScreenEnum.SE_POPUP_DEFAULT_ONE_BTN, TargetConstantsId.TCI_UNKNOWN, false));
        }
        
    }
}
