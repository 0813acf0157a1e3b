/*
 * Reacts to value-update events from menus, the HUD and the level editor. Each handler writes the
 * new value into the save game, the sound manager or a field of this partial class, then
 * dispatches follow-up events through Globals.s_eventManager so dependent widgets refresh. Every
 * handler first checks m_valueUpdateType, ignores any other type and returns true. Profile
 * settings go to either temporary or committed profile fields, chosen by IsProfileEdited or
 * WasProfileSelected. HandleTextEdit sets m_lockSpecialButton, which gates HandleRoadName, and the
 * level-editor handlers are attached and detached as one set.
 */
using GameEngine.Engine.input;
using GameEngine.Racer.Achievements;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using Microsoft.Xna.Framework.Input;
using System;

namespace GameEngine.Racer
{
    /// <summary>
    /// Class which handles how events behave in the game.
    /// </summary>
    partial class DataController : IButtonHandler, IKeyHandler
    {
        /// <summary>
        /// Handle changing player name. Add new name to save-game.
        /// </summary>
        /// <param name="valueUpdate"></param> Should contain new name.
        /// <returns></returns>
        public Boolean HandlePlayerName(ValueUpdateEvent valueUpdate)
        {
            // Only string events carry a name; events of any other type fall through and still
            // return true without changing anything.
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_STRING)
            {
                // While a profile is being edited, the name goes into the temporary profile so the
                // change can still be accepted or dropped; otherwise it is written straight to the
                // committed profile.
                if (IsProfileEdited())
                {
                    GetSaveGame().SetProfileTmpName(valueUpdate.m_stringValue);

                    // The accept and info widgets are always toggled as an opposite pair: when
                    // IsTmpProfileEmpty returns true, accept is shown and info hidden, and the
                    // reverse otherwise.
                    if (GetSaveGame().IsTmpProfileEmpty())
                    {
                        Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PROFILE_ACCEPT, new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE));
                        Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PROFILE_INFO, new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE));
                    }
                    else
                    {
                        Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PROFILE_ACCEPT, new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE));
                        Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PROFILE_INFO, new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE));
                    }
                }
                else
                {

                    // The committed path dispatches no visibility events, so the accept and info
                    // widgets keep whatever state they last had.
                    GetSaveGame().SetProfileName(valueUpdate.m_stringValue);

                }
            }

            // Returns true on every path, including ignored event types, so the event manager
            // cannot tell handled events from skipped ones.
            return true;
        }

        /// <summary>
        /// Handle changing avatar.
        /// </summary>
        /// <param name="valueUpdate"></param> Should contain avatar id.
        /// <returns></returns>
        public Boolean HandlePlayerAvatar(ValueUpdateEvent valueUpdate)
        {
            // Avatar ids arrive as integer events; the same temporary-or-committed split as
            // HandlePlayerName applies.
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT)
            {
                if (IsProfileEdited())
                {
                    GetSaveGame().SetProfileTmpAvatarId(valueUpdate.m_intValue);

                    // Same accept/info toggling as in HandlePlayerName, re-evaluated after the
                    // temporary avatar id is stored so it reflects the new value.
                    if (GetSaveGame().IsTmpProfileEmpty())
                    {
                        Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PROFILE_ACCEPT, new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE));
                        Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PROFILE_INFO, new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE));
                    }
                    else
                    {
                        Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PROFILE_ACCEPT, new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE));
                        Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PROFILE_INFO, new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE));
                    }
                }
                else
                {
                    // On the committed path the avatar id is saved first, so anything the
                    // following image event triggers sees the new id.
                    GetSaveGame().SetProfileAvatarId(valueUpdate.m_intValue);

                    // Asks the player-avatar widget to show image number m_intValue from the
                    // avatar image list; the temporary path sends no such image update.
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLAYER_AVATAR, new ValueUpdateEvent(Constants.ImageListConstants.ILC_AVATAR, valueUpdate.m_intValue, ValueUpdateEvent.ImageUpdateFlags.IUF_SPECIFIC));

                }
            }

            return true;

        }


        /// <summary>
        /// Stores the paint colour of the currently selected car and reports to the achievements
        /// checker whether the colour actually changed.
        /// </summary>
        public Boolean HandleCarColor(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT)
            {
                // Check for Paint requirement.
                int oldColor = GetSaveGame().GetCarColor(GetCurrentlySelectedCar());
                // The old colour must be read before this call overwrites it; for example old 3
                // and new 3 pass false to PaintUpdate, old 3 and new 5 pass true.
                GetSaveGame().SetCarColor(GetCurrentlySelectedCar(), valueUpdate.m_intValue);
                // GetCurrentlySelectedCar is called three times here, so the selected car must not
                // change between the read and the write.
                AchievementsChecker.PaintUpdate(GetCurrentlySelectedCar(), oldColor != valueUpdate.m_intValue);

                // Refreshes the car image information after the colour is saved, so the shown car
                // picks up the new colour.
                UpdateImageCarInformation();
            }

            return true;
        }

        /// <summary>
        /// Slider values are integers scaled by one tenth into a float volume, for example 7
        /// becomes 0.7f.
        /// </summary>
        public Boolean HandlePlayerMusicVolume(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT)
            {
                // Before a profile has been selected, volume changes go to the temporary profile
                // fields; afterwards they go to the selected profile.
                if (!GetSaveGame().WasProfileSelected())
                {
                    GetSaveGame().SetProfileTmpVolumeMusic(valueUpdate.m_intValue / 10.0f);

                    // The sound manager is given the value read back from the save game, not the
                    // computed quotient, so playback matches what the save game holds.
                    Globals.s_soundManager.SetMusicVolume(GetSaveGame().GetTmpVolumeMusicFloat());
                }
                else
                {
                    // Same one-tenth scaling as the temporary path, written to the committed
                    // profile.
                    GetSaveGame().SetProfileVolumeMusic(valueUpdate.m_intValue / 10.0f);

                    Globals.s_soundManager.SetMusicVolume(GetSaveGame().GetVolumeMusicFloat());
                }
            }

            return true;
        }
        /// <summary>
        /// Mirrors HandlePlayerMusicVolume for sound effects: integer slider value divided by 10,
        /// temporary or committed fields chosen by WasProfileSelected.
        /// </summary>
        public Boolean HandlePlayerSfxVolume(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT)
            {
                // Value 0 maps to 0.0f and 10 maps to 1.0f; no clamping is done here.
                if (!GetSaveGame().WasProfileSelected())
                {
                    GetSaveGame().SetProfileTmpVolumeSFX(valueUpdate.m_intValue / 10.0f);

                    Globals.s_soundManager.SetSfxVolume(GetSaveGame().GetTmpVolumeSFXFloat());
                }
                else
                {
					GetSaveGame().SetProfileVolumeSFX(valueUpdate.m_intValue / 10.0f);

					Globals.s_soundManager.SetSfxVolume(GetSaveGame().GetVolumeSFXFloat());
				}
            }

            return true;
        }
        /// <summary>
        /// Maps the units selector to a boolean: integer 0 means MPH is on, and any other value,
        /// such as 1 or -1, turns it off.
        /// </summary>
        public Boolean HandlePlayerUnits(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT)
            {

                // The temporary path only stores the flag and sends no slider refresh.
                if (!GetSaveGame().WasProfileSelected())
                {
                    GetSaveGame().SetProfileTmpMPH(valueUpdate.m_intValue == 0);
                }
                else
                {
					GetSaveGame().SetProfileMPH(valueUpdate.m_intValue == 0);
                    // Set Value of Image per callback(again). But if state changes, reset won't work.
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_UNITS_SLIDER, new ValueUpdateEvent(Constants.ImageListConstants.ILC_UNITS_SLIDER));
                }
            }



            return true;
        }

        /// <summary>
        /// Stores the boolean from the text-edit event in m_lockSpecialButton, which HandleRoadName
        /// reads before accepting a new track name.
        /// </summary>
        public Boolean HandleTextEdit(ValueUpdateEvent valueUpdate)
        {

            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_BOOL)
            {
                m_lockSpecialButton = valueUpdate.m_boolValue;
            }

            return true;
        }

        /// <summary>
        /// Integer events set the current track index directly without restarting playback; change
        /// events step to the previous or next track and restart the music.
        /// </summary>
        public Boolean HandleMusicChange(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT)
            {
                GetSaveGame().SetProfileCurrentTrack(valueUpdate.m_intValue);
            }
            else if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT_CHANGE)
            {
                // A change request while a race exists and is finished returns early, skipping
                // both the music restart and the HUD track update below.
                if (GamePlayState.GetInstance() != null && GamePlayState.GetInstance().IsRaceFinished())
                    return true;

                // Music is stopped before the track index moves so the old track does not keep
                // playing alongside the new one.
                Globals.s_soundManager.StopMusic();

                // Only the sign of m_intValue matters: -3 steps back one track and 2 steps forward
                // one; 0 moves nothing and the current track is restarted from the start.
                if (valueUpdate.m_intValue < 0)
                    GetSaveGame().SetProfilePreviousTrack();
                else if (valueUpdate.m_intValue > 0)
                    GetSaveGame().SetProfileNextTrack();

                // Looks up the music file of the now-current track through the music data loader
                // and starts it; the second argument is true.
                Globals.s_soundManager.PlayMusic(Globals.s_musicDataLoader.GetTrackData(Globals.s_saveGame.GetProfileCurrentTrack()).MusicFileName, true);

            }
            // Runs for every event type that reaches here, not only integer ones, and shows the
            // zero-based index plus one, so track index 0 appears as 1.
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_HUD_MUSIC_TRACK, new ValueUpdateEvent(Globals.s_saveGame.GetProfileCurrentTrack() + 1, ValueUpdateEvent.ValueUpdateType.VUT_INT));

            return true;
        }


        /// <summary>
        /// Tracks the music selector widget's state in two fields: m_tmpSelectionMusicLock and
        /// m_tmpSelectedTrack; other states are ignored.
        /// </summary>
        public Boolean HandleMusicSelectionChange(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_MUSIC_SELECTION)
            {
                // Leaving the selector unlocks it and resets the pending selection to the
                // profile's current track, dropping any unconfirmed choice.
                if (valueUpdate.m_musicSelectorState == Components.Specialized.InkMusicSelector.InkMusicSelectorState.IMSS_LEFT)
                {
                    m_tmpSelectionMusicLock = false;
                    m_tmpSelectedTrack = Globals.s_saveGame.GetProfileCurrentTrack();
                }
                else if (valueUpdate.m_musicSelectorState == Components.Specialized.InkMusicSelector.InkMusicSelectorState.IMSS_START)
                {
                    // Starting a selection sets the lock and leaves m_tmpSelectedTrack unchanged
                    // until the selection finishes.
                    m_tmpSelectionMusicLock = true;
                }
                else if (valueUpdate.m_musicSelectorState == Components.Specialized.InkMusicSelector.InkMusicSelectorState.IMSS_FINISHED)
                {
                    m_tmpSelectionMusicLock = false;
                    // On finish the chosen track index comes from the event's integer value and
                    // the lock is released.
                    m_tmpSelectedTrack = valueUpdate.m_intValue;
                }
            }

            return true;
        }

        /// <summary>
        /// A true value shows the police catch progress popup on the HUD and a false value hides
        /// it.
        /// </summary>
        public Boolean HandlePoliceCatch(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_BOOL)
            {
                // Make it visible.
                if (valueUpdate.m_boolValue)
                {
                    ShowHudPop(HudPopupType.HPT_POLICE_CATCH_PROGRESS);
                }
                else
                {
                    HideHudPop(HudPopupType.HPT_POLICE_CATCH_PROGRESS);
                }
            }
            return true;
        }

        /// <summary>
        /// Checks a typed track code, storing the usable form in m_tmpTrackStructCode or clearing
        /// it, and switches the code popup's widgets between the good and error states.
        /// </summary>
        public Boolean HandleEnterCodePopup(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_STRING)
            {
                // checkCode starts as Unknown and becomes Ok only through one of the two success
                // paths below; any other outcome counts as a failure.
                bool needsConversion = false;
                TrackStructCodeError convertSwitch = TrackStructCodeError.Unknown;
                TrackStructCodeError checkCode = TrackStructCodeError.Unknown;

                m_tmpTrackStructCode = valueUpdate.m_stringValue;

                // Codes not in Switch format are passed to ConvertCodeToSwtich, which may rewrite
                // m_tmpTrackStructCode in place through ref.
                needsConversion = !TrackStruct.IsCodeForSwitch(m_tmpTrackStructCode);

                // Conversion runs only for codes that IsCodeForSwitch rejects; its result decides
                // success on that path.
                if (needsConversion)
                {
                    convertSwitch = TrackStruct.ConvertCodeToSwtich(ref m_tmpTrackStructCode);
                }

                // A code already in Switch form is validated with IsCodeCorrect; a converted code
                // is treated as valid as soon as conversion reports Ok, without a separate
                // IsCodeCorrect call.
                if (!needsConversion)
                {
                    checkCode = TrackStruct.IsCodeCorrect(m_tmpTrackStructCode);
                }
                else if (needsConversion && convertSwitch == TrackStructCodeError.Ok)
                {
                    checkCode = TrackStructCodeError.Ok;
                }

                // On any failure the stored code is reset to an empty string, so a rejected or
                // half-converted value is not kept.
                if (checkCode != TrackStructCodeError.Ok)
                {
                    m_tmpTrackStructCode = "";
                }

                // Success enables the temporary track-code button group, shows the good text,
                // hides the error text and force-selects the Yes button.
                if (checkCode == TrackStructCodeError.Ok)
                {
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_BTN_GROUP_TRACK_CODE_TMP, new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_ENABLE));
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_EDITOR_TEXT_GOOD, new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_FORCE_VISIBLE));
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_EDITOR_TEXT_ERROR, new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_FORCE_VISIBLE));
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_TRACK_CODE_BTN_YES, new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_BTN_FORCE_SET_SELECT));
                }
                else
                {
                    // Failure does the opposite: disables the button group, hides the good text,
                    // shows the error text and force-selects the No button.
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_BTN_GROUP_TRACK_CODE_TMP, new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_ENABLE));
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_EDITOR_TEXT_GOOD, new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_FORCE_VISIBLE));
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_EDITOR_TEXT_ERROR, new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_FORCE_VISIBLE));
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_TRACK_CODE_BTN_NO, new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_BTN_FORCE_SET_SELECT));
                }

            }


            return true;
        }

        /// <summary>
        /// Attaches the level-editor handlers to their target ids; each pairing here must match the
        /// one in UnregisterLevelEditorHandlers so the handlers can be removed later.
        /// </summary>
        public void RegisterLevelEditorHandlers()
        {
            //editor
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_LEVELEDITOR_CURRENT_TRACK, HandleRoadIdChange, true);
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_LEVEL_NAME, HandleRoadName, true);
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_TRACK_LENGTH, HandleRoadLengthAmount, true);
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_STRAIGHTS_AMOUNT, HandleRoadStraightsAmount, true);
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_CURVES_SHARPNESS, HandleRoadSharpnessAmount, true);
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_CURVES_EXTENT, HandleRoadCurvesExtent, true);
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_HILLS_STEEPNESS, HandleRoadHillsSteepnessAmount, true);
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_HILLS_WAVES, HandleRoadWavesAmount, true);
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_TRAFFIC_AMOUNT, HandleRoadTrafficAmount, true);
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_LANES_MIN, HandleRoadLanesMin, true);
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_LANES_MAX, HandleRoadLanesMax, true);
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_HILLS_AMOUNT, HandleRoadHillsAmount, true);
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_LANES_RANDOMNESS, HandleRoadLanesRandomnessAmount, true);
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_CURVES_AMOUNT, HandleRoadCurvesAmount, true);
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_POLICE_ACTIVE, HandleRoadPolice, true);
        }

        /// <summary>
        /// Detaches the same target and handler pairs in reverse order of registration, each with
        /// the same third argument true as used when registering.
        /// </summary>
        public void UnregisterLevelEditorHandlers()
        {
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_POLICE_ACTIVE, HandleRoadPolice, true);
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_CURVES_AMOUNT, HandleRoadCurvesAmount, true);
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_LANES_RANDOMNESS, HandleRoadLanesRandomnessAmount, true);
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_HILLS_AMOUNT, HandleRoadHillsAmount, true);
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_LANES_MAX, HandleRoadLanesMax, true);
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_LANES_MIN, HandleRoadLanesMin, true);
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_TRAFFIC_AMOUNT, HandleRoadTrafficAmount, true);
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_HILLS_WAVES, HandleRoadWavesAmount, true);
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_HILLS_STEEPNESS, HandleRoadHillsSteepnessAmount, true);
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_CURVES_EXTENT, HandleRoadCurvesExtent, true);
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_CURVES_SHARPNESS, HandleRoadSharpnessAmount, true);
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_STRAIGHTS_AMOUNT, HandleRoadStraightsAmount, true);
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_TRACK_LENGTH, HandleRoadLengthAmount, true);
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_LEVEL_NAME, HandleRoadName, true);
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_LEVELEDITOR_CURRENT_TRACK, HandleRoadIdChange, true);
        }


        // Level Editor specific //

        private bool HandleRoadIdChange(ValueUpdateEvent valueUpdate)
        {
            // Stores the chosen saved-track id in the save game first, then calls
            // UpdateLeveleditorInfo with the same id, so that update sees the new selection.
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT)
            {
                int parsedTrackId = valueUpdate.m_intValue;
                Globals.s_saveGame.SetSelectedSavedTrackId(parsedTrackId);
                UpdateLeveleditorInfo(parsedTrackId);

            }
            return true;
        }

        /// <summary>
        /// Sets the name of the temporary track struct from a string event, but only while text
        /// editing is active.
        /// </summary>
        private bool HandleRoadName(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_STRING)
            {
                // m_lockSpecialButton is true only after HandleTextEdit received a true value;
                // name events arriving at other times are dropped.
                if (m_lockSpecialButton)
                {
                    Globals.s_saveGame.GetTmpTrackStruct().SetName(valueUpdate.m_stringValue);
                }
            }

            return true;
        }

        /// <summary>
        /// Level-editor parameter handlers share one pattern: write the integer into the temporary
        /// track struct, then broadcast the resulting code string.
        /// </summary>
        private bool HandleRoadLengthAmount(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT)
            {
                // The struct is fetched and changed in place on the object returned by
                // GetTmpTrackStruct, and the code is read from that same object after the change.
                TrackStruct _lvlStruct = Globals.s_saveGame.GetTmpTrackStruct();
                _lvlStruct.SetLength(valueUpdate.m_intValue);
                // Sends the code from GetSavedTrackCode to the track-code display after the length
                // change, so the shown code follows each edit.
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_TRACK_CODE, new ValueUpdateEvent(_lvlStruct.GetSavedTrackCode(), ValueUpdateEvent.ValueUpdateType.VUT_STRING));
            }

            return true;
        }

        /// <summary>
        /// Sets the straights amount on the temporary track struct and broadcasts the updated code
        /// string.
        /// </summary>
        private bool HandleRoadStraightsAmount(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT)
            {
                TrackStruct _lvlStruct = Globals.s_saveGame.GetTmpTrackStruct();
                _lvlStruct.SetStraightsAmount(valueUpdate.m_intValue);

                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_TRACK_CODE, new ValueUpdateEvent(_lvlStruct.GetSavedTrackCode(), ValueUpdateEvent.ValueUpdateType.VUT_STRING));
            }

            return true;
        }

        /// <summary>
        /// Sets curve sharpness on the temporary track struct and broadcasts the updated code
        /// string.
        /// </summary>
        private bool HandleRoadSharpnessAmount(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT)
            {
                TrackStruct _lvlStruct = Globals.s_saveGame.GetTmpTrackStruct();
                _lvlStruct.SetCurvesSharpness(valueUpdate.m_intValue);

                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_TRACK_CODE, new ValueUpdateEvent(_lvlStruct.GetSavedTrackCode(), ValueUpdateEvent.ValueUpdateType.VUT_STRING));
            }

            return true;
        }

        /// <summary>
        /// Sets curve extent on the temporary track struct and broadcasts the updated code string.
        /// </summary>
        private bool HandleRoadCurvesExtent(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT)
            {
                TrackStruct _lvlStruct = Globals.s_saveGame.GetTmpTrackStruct();
                _lvlStruct.SetCurvesExtent(valueUpdate.m_intValue);

                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_TRACK_CODE, new ValueUpdateEvent(_lvlStruct.GetSavedTrackCode(), ValueUpdateEvent.ValueUpdateType.VUT_STRING));
            }

            return true;
        }

        /// <summary>
        /// Sets hill steepness on the temporary track struct and broadcasts the updated code
        /// string.
        /// </summary>
        private bool HandleRoadHillsSteepnessAmount(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT)
            {
                TrackStruct _lvlStruct = Globals.s_saveGame.GetTmpTrackStruct();
                _lvlStruct.SetHillsSteepness(valueUpdate.m_intValue);

                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_TRACK_CODE, new ValueUpdateEvent(_lvlStruct.GetSavedTrackCode(), ValueUpdateEvent.ValueUpdateType.VUT_STRING));
            }

            return true;
        }

        /// <summary>
        /// Sets the hill waves value on the temporary track struct and broadcasts the updated code
        /// string.
        /// </summary>
        private bool HandleRoadWavesAmount(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT)
            {
                TrackStruct _lvlStruct = Globals.s_saveGame.GetTmpTrackStruct();
                _lvlStruct.SetHillsWaves(valueUpdate.m_intValue);

                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_TRACK_CODE, new ValueUpdateEvent(_lvlStruct.GetSavedTrackCode(), ValueUpdateEvent.ValueUpdateType.VUT_STRING));
            }

            return true;
        }

        /// <summary>
        /// Sets the traffic amount on the temporary track struct and broadcasts the updated code
        /// string; no range check is made here on the integer passed in.
        /// </summary>
        private bool HandleRoadTrafficAmount(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT)
            {
                TrackStruct _lvlStruct = Globals.s_saveGame.GetTmpTrackStruct();
                _lvlStruct.SetTrafficAmount(valueUpdate.m_intValue);

                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_TRACK_CODE, new ValueUpdateEvent(_lvlStruct.GetSavedTrackCode(), ValueUpdateEvent.ValueUpdateType.VUT_STRING));
            }

            return true;
        }


    }
}
