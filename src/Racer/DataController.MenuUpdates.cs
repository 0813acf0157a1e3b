/*
 * Refreshes menu and popup widgets by reading the save game, level data and the popup on top of
 * m_menuPopups, then dispatching ValueUpdateEvents keyed by TargetConstantsId through
 * Globals.s_eventManager, so the methods send values and never touch widgets directly. Most
 * methods only read state, but UpdateFinalRaceInformation writes the final race state and
 * UpdateOptionsPopup clears the profile-changed flag. The popup methods choose their text from the
 * PopupType on top of m_menuPopups, so that popup must be pushed before they run. The final-race
 * screens are reached either directly through a ScreenStack or, without one, through dispatched
 * goto-screen button events.
 */
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using GameEngine.Racer.Level;
using System;
using GameEngine.Racer.Components;
using Microsoft.Xna.Framework;
using GameEngine.Engine.input;

namespace GameEngine.Racer
{
	partial class DataController : IButtonHandler, IKeyHandler
	{
		/// <summary>
		/// Shows the other-place panel only when the player is off the podium. Any value below 3,
		/// including a negative one, hides it. Otherwise the panel shows the profile name and
		/// nearPodiumId + 1, so a value of 3 is displayed as 4.
		/// </summary>
		private void UpdateNearPodiumInformation()
		{
			int nearPodiumId = GetPlayerPosition();
			if (nearPodiumId < 3)
			{
				Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLACE_OTHER, new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE));
				return;
			}
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLACE_OTHER, new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE));
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLACE_OTHER_NAME, new ValueUpdateEvent(GetSaveGame().GetProfileName(), ValueUpdateEvent.ValueUpdateType.VUT_STRING));
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLACE_OTHER_POSITION, new ValueUpdateEvent(nearPodiumId + 1, ValueUpdateEvent.ValueUpdateType.VUT_INT));
		}

		private void UpdateRacesInformation()
		{
			// Verification runs before the loop so that every race star below is drawn from the
			// checked states. The loop bound is read again on each pass.
			GetSaveGame().VerifyRacesState();
			for (int i = 0; i < GetSaveGame().GetNumberOfRace(); i++)
			{
				UpdateRaceInformation(i);
			}
		}

		private void UpdateRaceInformation(int raceId)
		{
			// The star colour is found by enum arithmetic, so it depends on EInkStarColor members
			// following EISC_RED in the same order as the race-state values. State 0 gives
			// EISC_RED, and state 2 gives the member two places after it.
			EInkStarColor state = EInkStarColor.EISC_RED + GetSaveGame().GetRaceState(raceId);
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_RACE, new ValueUpdateEvent(raceId, state));
		}

		public void UpdateFinalRaceInformation()
		{
			// Only the first call while the state is 0 does anything; it sets the state to 1 and
			// redraws that one star. Later calls leave the save untouched and send no event.
			if (GetSaveGame().GetRaceState(SaveGame.FINAL_RACE_ID) == 0)
			{
				GetSaveGame().SetRaceState(SaveGame.FINAL_RACE_ID, 1);
				UpdateRaceInformation(SaveGame.FINAL_RACE_ID);
			}
		}

		public void ShowChatBeforeFinalRace(ScreenStack screenStack = null)
		{
			// With a stack the screen changes at once with a motion transition. Without one, a
			// goto-screen button event is dispatched, and whatever handles button events does the
			// navigation.
			if (screenStack != null)
			{
				screenStack.GotoScreen(ScreenEnum.SE_CHAT_BEFORE_FINAL_RACE, ScreenStack.ScreenStackChangeType.SSCT_MOTION, false);
				return;
			}
			Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_CHAT_BEFORE_FINAL_RACE, 0, false));
		}

		public void ShowAnimAfterFinalRace(ScreenStack screenStack = null)
		{
			if (screenStack != null)
			{
				screenStack.GotoScreen(ScreenEnum.SE_FINAL_BG, ScreenStack.ScreenStackChangeType.SSCT_MOTION, false);
				return;
			}
			// The two requests are dispatched in this order, so the main menu is requested before
			// the final background.
			Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_MAIN_MENU, 0, false));
			Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_FINAL_BG, 0, false));
		}

		public bool CanShowChatBeforeFinalRace()
		{
			// The points must equal BEFORE_FINAL_RACE_POINTS exactly, so a higher total also
			// returns false. The screen is offered only once, until WasLastScreenSeen reports it
			// as seen.
			return GetSaveGame().GetPlayerCareerRoadPoints() == SaveGame.BEFORE_FINAL_RACE_POINTS && !GetSaveGame().WasLastScreenSeen();
		}

		public bool CanShowAnimAfterFinalRace()
		{
			// Race state 3 for the final race is the condition checked here, and the animation is
			// offered until WasLastAnimSeen reports it as seen.
			return GetSaveGame().GetRaceState(SaveGame.FINAL_RACE_ID) == 3 && !GetSaveGame().WasLastAnimSeen();
		}

		private void UpdateStandings()
		{
			// The event carries no payload; it only tells the standings listeners to refresh
			// themselves.
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_STANDINGS_UPDATE, new ValueUpdateEvent(ValueUpdateEvent.ValueUpdateType.VUT_UNKNOWN));
		}

		private void UpdateHighscores(int id = -1)
		{
			// Sorting comes before the dispatch so that listeners reading the highscores see them
			// in order. The id, -1 by default, is passed through unchanged as the event's info
			// value.
			GetSaveGame().SortHighscores();
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_HIGHSCORES_UPDATE, new ValueUpdateEvent(id, ValueUpdateEvent.ValueUpdateType.VUT_INFO));
		}

		private void UpdateOptionsPopup()
		{
			int profileId = GetSaveGame().GetSelectedProfileId();
			// Only profile ids 0 to 2 are refreshed; any other value, such as a negative id,
			// leaves the popup as it is and keeps the changed flag.
			if (profileId >= 0 && profileId < 3)
			{
				UpdateCurrentPlayerConfig();
				// The values sent to the sliders come back through the volume and unit handlers
				// and mark the profile changed; as on profile selection, that does not count.
				GetSaveGame().ResetProfileDataChangedFlag();
			}
		}

		/// <summary>
		/// Puts the enter-code popup into its starting state: an empty editable code, neither yes
		/// nor no forced selected, the button group disabled, and both result texts hidden.
		/// </summary>
		private void UpdateEnterCodePopup()
		{
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_TRACK_CODE_TMP, new ValueUpdateEvent("", ValueUpdateEvent.ValueUpdateType.VUT_STRING_EDITABLE));
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_TRACK_CODE_BTN_YES, new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_BTN_FORCE_SET_SELECT));
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_TRACK_CODE_BTN_NO, new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_BTN_FORCE_SET_SELECT));
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_BTN_GROUP_TRACK_CODE_TMP, new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_ENABLE));
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_EDITOR_TEXT_GOOD, new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_FORCE_VISIBLE));
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_EDITOR_TEXT_ERROR, new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_FORCE_VISIBLE));
		}

		private void UpdateLeveleditorInfo(int value = -1)
		{
			// A value of -1, the default, hides the info panel. Any other value is used as a track
			// index into the save game.
			if (value != -1)
			{
				TrackStruct track = GetSaveGame().GetTrackStruct(value);
				UpdateLevelEditorInfoVisibility(true);
				UpdateLevelCode(track.GetSavedTrackCode());
				BestTimeRecord bestTime = track.GetBestTime();
				UpdateBestTime(bestTime.m_bestTime);
			}
			else
			{
				UpdateLevelEditorInfoVisibility(false);
			}
		}

		private void UpdateLevelEditorInfoVisibility(bool visible)
		{
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_INFO, new ValueUpdateEvent(visible, ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE));
		}

		private void UpdateLevelCode(string code)
		{
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_TRACK_CODE, new ValueUpdateEvent(code, ValueUpdateEvent.ValueUpdateType.VUT_STRING));
		}

		private void UpdateBestTime(float bestTime)
		{
			// A negative best time is sent as 0, so a track with no recorded time shows a zero
			// time.
			if (bestTime < 0f)
			{
				Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_BEST_TIME, new ValueUpdateEvent(0, ValueUpdateEvent.ValueUpdateType.VUT_FLOAT_TIME));
				return;
			}
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_BEST_TIME, new ValueUpdateEvent(bestTime, ValueUpdateEvent.ValueUpdateType.VUT_FLOAT_TIME));
		}

		private void UpdateGenericPopup()
		{
			TextLabels header = TextLabels.TEXT_AT;
			TextLabels desc = TextLabels.TEXT_AT;
			ValueUpdateEvent.ValueUpdateType type = ValueUpdateEvent.ValueUpdateType.VUT_LABEL;
			int additionalInt = 0;
			// The header, description and format all come from the popup on top of m_menuPopups. A
			// popup type not listed here keeps TEXT_AT for both texts and VUT_LABEL as the format.
			switch (m_menuPopups.Peek().PopupType)
			{
				case PopupType.PT_EXIT_GAME:
					header = TextLabels.TEXT_ARE_YOU_SURE_HEADER;
					desc = TextLabels.TEXT_QUIT_THE_GAME;
					type = ValueUpdateEvent.ValueUpdateType.VUT_LABEL;
					break;

				case PopupType.PT_DELETE_PROFILE:
					header = TextLabels.TEXT_ARE_YOU_SURE_HEADER;
					desc = TextLabels.TEXT_DELETE_THIS_PROFILE;
					type = ValueUpdateEvent.ValueUpdateType.VUT_LABEL_WTP;
					break;

				case PopupType.PT_DELETE_TRACK:
					header = TextLabels.TEXT_ARE_YOU_SURE_HEADER;
					desc = TextLabels.TEXT_DELETE_THIS_TRACK;
					type = ValueUpdateEvent.ValueUpdateType.VUT_LABEL_WTP;
					break;

				case PopupType.PT_LOW_FUEL:
					header = TextLabels.TEXT_YOUR_FUEL_IS_LOW_HEADER;
					desc = TextLabels.TEXT_GO_RACING;
					type = ValueUpdateEvent.ValueUpdateType.VUT_LABEL_AYS;
					break;

				case PopupType.PT_QUIT:
					header = TextLabels.TEXT_ARE_YOU_SURE_HEADER;
					desc = TextLabels.TEXT_QUIT_THIS_RACE;
					type = ValueUpdateEvent.ValueUpdateType.VUT_LABEL_AYS_UP;
					break;

				case PopupType.PT_RESTART:
					header = TextLabels.TEXT_ARE_YOU_SURE_HEADER;
					desc = TextLabels.TEXT_RESTART_THIS_RACE;
					type = ValueUpdateEvent.ValueUpdateType.VUT_LABEL_AYS_UP;
					break;

				case PopupType.PT_ENGINE_UPGRADE:
					header = TextLabels.TEXT_ARE_YOU_SURE_HEADER;
					desc = TextLabels.TEXT_ENGINE_UPGRADE;
					type = ValueUpdateEvent.ValueUpdateType.VUT_LABEL_WT_P;
					// The cost is looked up for the car that is selected now, so the price shown
					// follows the current selection.
					additionalInt = GetSaveGame().GetCarEngineUpgradeCost(GetCurrentlySelectedCar());
					break;

				case PopupType.PT_STEERING_UPGRADE:
					header = TextLabels.TEXT_ARE_YOU_SURE_HEADER;
					desc = TextLabels.TEXT_STEERING_UPGRADE;
					type = ValueUpdateEvent.ValueUpdateType.VUT_LABEL_WT_P;
					additionalInt = GetSaveGame().GetCarSteeringUpgradeCost(GetCurrentlySelectedCar());
					break;

				case PopupType.PT_BUMPERS_UPGRADE:
					header = TextLabels.TEXT_ARE_YOU_SURE_HEADER;
					desc = TextLabels.TEXT_BUMPERS_UPGRADE;
					type = ValueUpdateEvent.ValueUpdateType.VUT_LABEL_WT_P;
					additionalInt = GetSaveGame().GetCarBumperUpgradeCost(GetCurrentlySelectedCar());
					break;

				case PopupType.PT_RADAR_UPGRADE:
					header = TextLabels.TEXT_ARE_YOU_SURE_HEADER;
					desc = TextLabels.TEXT_BUY_RADAR;
					type = ValueUpdateEvent.ValueUpdateType.VUT_LABEL_WT_P;
					additionalInt = GetSaveGame().GetCarRadarUpgradeCost(GetCurrentlySelectedCar());
					break;

				case PopupType.PT_NITRO_UPGRADE:
					header = TextLabels.TEXT_ARE_YOU_SURE_HEADER;
					desc = TextLabels.TEXT_BUY_NITRO;
					type = ValueUpdateEvent.ValueUpdateType.VUT_LABEL_WT_P;
					additionalInt = GetSaveGame().GetCarNitroUpgradeCost(GetCurrentlySelectedCar());
					break;

				case PopupType.PT_NEW_CAR:
					header = TextLabels.TEXT_ARE_YOU_SURE_HEADER;
					desc = TextLabels.TEXT_BUY_THIS_CAR;
					type = ValueUpdateEvent.ValueUpdateType.VUT_LABEL_WT_P;
					additionalInt = GetSaveGame().GetCarPrice(GetCurrentlySelectedCar());
					break;

				case PopupType.PT_REFUEL:
					{
						header = TextLabels.TEXT_ARE_YOU_SURE_HEADER;
						desc = TextLabels.TEXT_BUY_FUEL;
						type = ValueUpdateEvent.ValueUpdateType.VUT_LABEL_WT_P;
						// When the full refuel can't be paid, the player's current cash is shown
						// instead of the full cost.
						if (HasEnoughCashForFullRefuel())
						{
							additionalInt = GetSaveGame().GetCarRefuelCost(GetCurrentlySelectedCar());
						}
						else
						{
							additionalInt = GetSaveGame().GetPlayerCash();
						}

					}
					break;

				case PopupType.PT_REFUEL_INGAME:
					{
						header = TextLabels.TEXT_ARE_YOU_SURE_HEADER;
						desc = TextLabels.TEXT_BUY_FUEL;
						type = ValueUpdateEvent.ValueUpdateType.VUT_LABEL_WT_P;
						if (HasEnoughCashForFullRefuelIngame())
						{
							// In the race the amount comes from the live player car, through
							// GetFuelLeft(true), and is priced with the float overload rather than
							// by car id.
							float playerFuelAbsoluteMissing = GamePlayState.GetInstance().GetPlayerCar().GetCarParams().GetFuelLeft(true);
							additionalInt = GetSaveGame().GetCarRefuelCost(playerFuelAbsoluteMissing);
						}
						else
						{
							additionalInt = GetSaveGame().GetPlayerCash();
						}

					}
					break;

				case PopupType.PT_REPAIR:
					{
						header = TextLabels.TEXT_ARE_YOU_SURE_HEADER;
						desc = TextLabels.TEXT_REPAIR_CAR;
						type = ValueUpdateEvent.ValueUpdateType.VUT_LABEL_WT_P;
						// As with refuelling, if the full repair costs more than the player has,
						// the player's cash is shown instead.
						if (HasEnoughCashForFullRepair())
						{
							additionalInt = GetSaveGame().GetCarRepairCost(GetCurrentlySelectedCar());
						}
						else
						{
							additionalInt = GetSaveGame().GetPlayerCash();
						}
					}
					break;

				case PopupType.PT_REPAIR_INGAME:
					{
						header = TextLabels.TEXT_ARE_YOU_SURE_HEADER;
						desc = TextLabels.TEXT_REPAIR_CAR;
						type = ValueUpdateEvent.ValueUpdateType.VUT_LABEL_WT_P;
						if (HasEnoughCashForFullRepairIngame())
						{
							// The damage read from the live car is negated before it is priced,
							// with -1 as the second argument.
							float playerDamageAbsoluteMissing = -GamePlayState.GetInstance().GetPlayerCar().GetCarParams().GetDamage(true);
							additionalInt = GetSaveGame().GetCarRepairCost(playerDamageAbsoluteMissing, -1);
						}
						else
						{
							additionalInt = GetSaveGame().GetPlayerCash();
						}
					}
					break;

				case PopupType.PT_NOT_ENOUGH_CASH:
					header = TextLabels.TEXT_SORRY_HEADER;
					desc = TextLabels.TEXT_YOU_DONT_HAVE_ENOUGH_MONEY;
					type = ValueUpdateEvent.ValueUpdateType.VUT_LABEL;
					break;

				case PopupType.PT_EDITOR_NEW_LEVEL_NO_FREE_DISK:
					header = TextLabels.TEXT_SORRY_HEADER;
					desc = TextLabels.TEXT_NO_FREE_DISK_NEW;
					type = ValueUpdateEvent.ValueUpdateType.VUT_LABEL;
					break;

				case PopupType.PT_EDITOR_COPY_NO_FREE_DISK:
					header = TextLabels.TEXT_SORRY_HEADER;
					desc = TextLabels.TEXT_NO_FREE_DISK_COPY;
					type = ValueUpdateEvent.ValueUpdateType.VUT_LABEL;
					break;

				case PopupType.PT_EDITOR_ARE_YOU_SURE:
					header = TextLabels.TEXT_ARE_YOU_SURE_HEADER;
					desc = TextLabels.TEXT_ARE_YOU_SURE_LEAVING_EDITOR;
					type = ValueUpdateEvent.ValueUpdateType.VUT_LABEL;
					break;

			}

			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_POPUP_DEFAULT_TEXT_HEAD, new ValueUpdateEvent(header, ValueUpdateEvent.ValueUpdateType.VUT_LABEL));
			// Only the VUT_LABEL_WT_P format carries additionalInt; every other format passes the
			// label and its own type, so any amount set for them would be dropped.
			if (type == ValueUpdateEvent.ValueUpdateType.VUT_LABEL_WT_P)
			{
				Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_POPUP_DEFAULT_TEXT_MAIN, new ValueUpdateEvent(desc, additionalInt, ValueUpdateEvent.ValueUpdateType.VUT_LABEL_WT_P));
			}
			else
			{
				Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_POPUP_DEFAULT_TEXT_MAIN, new ValueUpdateEvent(desc, type));
			}
		}

		/// <summary>
		/// Picks the description text for the car-info popup on top of m_menuPopups. A type other
		/// than the three listed sends TEXT_AT.
		/// </summary>
		private void UpdateInfoPopup()
		{
			TextLabels type = TextLabels.TEXT_AT;
			switch (m_menuPopups.Peek().PopupType)
			{
				case PopupType.PT_CAR_INFO_ENGINE:
					type = TextLabels.TEXT_ENGINE_DESC;
					break;

				case PopupType.PT_CAR_INFO_STEERING:
					type = TextLabels.TEXT_CHASSIS_DESC;
					break;

				case PopupType.PT_CAR_INFO_BUMPERS:
					type = TextLabels.TEXT_TYRES_DESC;
					break;

			}
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_INFO_CONTENT, new ValueUpdateEvent(type, ValueUpdateEvent.ValueUpdateType.VUT_LABEL));

		}

		private void UpdateRacePopup()
		{
			// The selected race is used as an index into m_levelData, so it must be a valid index
			// there.
			LevelData data = Globals.s_levelDataLoader.m_levelData[GetSelectedRace()];

			// The race number shown is the selected index plus one, so race 0 appears as race 1.
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_RACE_NAME, new ValueUpdateEvent(data.GetRaceTextLabel(), GetSelectedRace() + 1, ValueUpdateEvent.ValueUpdateType.VUT_LABEL_RACE_NAME));
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_RACE_THEME, new ValueUpdateEvent(ImageListConstants.ILC_RACE_THEME, (int)data.GetSegmentScheme(), ValueUpdateEvent.ImageUpdateFlags.IUF_SPECIFIC));
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_RACE_LENGTH, new ValueUpdateEvent(data.GetLenghtTextLabel(), ValueUpdateEvent.ValueUpdateType.VUT_LABEL));
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_RACE_ROAD, new ValueUpdateEvent(data.GetDifficultyTextLabel(), ValueUpdateEvent.ValueUpdateType.VUT_LABEL));
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_RACE_TRAFFIC, new ValueUpdateEvent(data.GetTrafficTextLabel(), ValueUpdateEvent.ValueUpdateType.VUT_LABEL));
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_RACE_POLICE, new ValueUpdateEvent(data.GetPoliceTextLabel(), ValueUpdateEvent.ValueUpdateType.VUT_LABEL));
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_RACE_LOCALS, new ValueUpdateEvent(data.GetTrafficDifficulty(), ValueUpdateEvent.ValueUpdateType.VUT_STRING));
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_RACE_FEE, new ValueUpdateEvent(data.GetFee(), ValueUpdateEvent.ValueUpdateType.VUT_INT_CASH));
			// The final race shows ??? as its prize instead of the reward from its level data.
			if (GetSelectedRace() == SaveGame.FINAL_RACE_ID)
			{
				Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_RACE_PRIZE, new ValueUpdateEvent("???", ValueUpdateEvent.ValueUpdateType.VUT_STRING));
			}
			else
			{
				Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_RACE_PRIZE, new ValueUpdateEvent(data.GetReward(), ValueUpdateEvent.ValueUpdateType.VUT_INT_CASH));
			}
			int[] opponents = data.GetNpc();
			// Each entry of pos is the position for the opponent at the same index, and the loop
			// below reads both arrays by slot.
			int[] pos = Globals.s_saveGame.GetOpponentsPosition(opponents);

			// There are always four opponent slots, so both arrays need at least four entries. A
			// negative opponent value marks an empty slot, and that slot is cleared.
			for (int i = 0; i < 4; i++)
			{
				if (opponents[i] >= 0)
				{
					EnemyStruct enemy = Globals.s_saveGame.GetOpponentByName(opponents[i]);
					// An opponent missing from the save is built from the default configs. If the
					// default configs don't know the opponent either, an exception stops the popup
					// update.
					if (enemy == null)
					{
						int id = EnemyDefaultConfigs.GetOpponentByName(opponents[i]);
						if (id == -1)
						{
							throw new Exception("What kind of sorcery is this?");
						}
						// Every field is taken from the default tables at the same id, and
						// Validate runs on the new struct before it is used.
						enemy = new EnemyStruct { m_avatarID = (ushort)id, m_playerNameID = (int)EnemyDefaultConfigs.s_name[id], m_carID = (ushort)((int)EnemyDefaultConfigs.s_carID[id]), m_points = EnemyDefaultConfigs.s_endPoints[id] };
						enemy.Validate();
					}
					// The opponent value also serves as the name label, cast to TextLabels.
					UpdateOpponentData(i, enemy.m_avatarID, pos[i], (TextLabels)opponents[i], enemy.m_points);
				}
				else
				{
					UpdateOpponentData(i);
				}
			}

		}

		private void UpdateRacePointsRequiredTooltip(int raceId)
		{
			// The required points come from the level data of the given race, so raceId must be a
			// valid index into m_levelData.
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVEL_REQ_POINTS, new ValueUpdateEvent(Globals.s_levelDataLoader.m_levelData[raceId].GetPoints(), ValueUpdateEvent.ValueUpdateType.VUT_INT));
		}

		private void UpdateOpponentData(int opponentId, int avatarId, int position, TextLabels name, int points)
		{
			// The target for each widget is its slot-one id plus the slot index, so the ids for
			// the four slots must be consecutive; slot 2 uses TCI_OP_AVATAR01 + 2.
			Globals.s_eventManager.DispatchEvent((TargetConstantsId)(TargetConstantsId.TCI_OP_AVATAR01 + opponentId), new ValueUpdateEvent(ImageListConstants.ILC_OPP_AVATAR, avatarId, ValueUpdateEvent.ImageUpdateFlags.IUF_SPECIFIC));
			// A position of 21 is shown as a dash instead of a number.
			if (position == 21)
			{
				Globals.s_eventManager.DispatchEvent((TargetConstantsId)(TargetConstantsId.TCI_OP_POSITION_01 + opponentId), new ValueUpdateEvent("-", ValueUpdateEvent.ValueUpdateType.VUT_STRING));
			}
			else
			{
				Globals.s_eventManager.DispatchEvent((TargetConstantsId)(TargetConstantsId.TCI_OP_POSITION_01 + opponentId), new ValueUpdateEvent(position, ValueUpdateEvent.ValueUpdateType.VUT_INT));
			}
			Globals.s_eventManager.DispatchEvent((TargetConstantsId)(TargetConstantsId.TCI_OP_NAME_01 + opponentId), new ValueUpdateEvent(name, ValueUpdateEvent.ValueUpdateType.VUT_LABEL));
			Globals.s_eventManager.DispatchEvent((TargetConstantsId)(TargetConstantsId.TCI_OP_POINTS_01 + opponentId), new ValueUpdateEvent(points, ValueUpdateEvent.ValueUpdateType.VUT_INT));
			Globals.s_eventManager.DispatchEvent((TargetConstantsId)(TargetConstantsId.TCI_OP_ICO_POINTS_01 + opponentId), new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_BOOL));
		}

		private void UpdateOpponentData(int opponentId)
		{
			// Clears the slot: avatar image -1, empty position, name and points text, and the
			// points icon turned off. Points are cleared with an empty string rather than an int.
			Globals.s_eventManager.DispatchEvent((TargetConstantsId)(TargetConstantsId.TCI_OP_AVATAR01 + opponentId), new ValueUpdateEvent(ImageListConstants.ILC_OPP_AVATAR, -1, ValueUpdateEvent.ImageUpdateFlags.IUF_SPECIFIC));
			Globals.s_eventManager.DispatchEvent((TargetConstantsId)(TargetConstantsId.TCI_OP_POSITION_01 + opponentId), new ValueUpdateEvent("", ValueUpdateEvent.ValueUpdateType.VUT_STRING));
			Globals.s_eventManager.DispatchEvent((TargetConstantsId)(TargetConstantsId.TCI_OP_NAME_01 + opponentId), new ValueUpdateEvent("", ValueUpdateEvent.ValueUpdateType.VUT_STRING));
			Globals.s_eventManager.DispatchEvent((TargetConstantsId)(TargetConstantsId.TCI_OP_POINTS_01 + opponentId), new ValueUpdateEvent("", ValueUpdateEvent.ValueUpdateType.VUT_STRING));
			Globals.s_eventManager.DispatchEvent((TargetConstantsId)(TargetConstantsId.TCI_OP_ICO_POINTS_01 + opponentId), new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_BOOL));
		}
	}
}
