/*
 * Turns each button press into game actions. HandleEvent switches on the event's PressAction and
 * then does one or more of three things: it changes the save game, it shows or hides popups
 * through ShowPopup, HidePopup and m_menuPopups, and it dispatches further events through
 * Globals.s_eventManager. Many cases read the popup on top of m_menuPopups to decide what to do.
 * As a result one button can move through a chain of popups: race entry passes through the car
 * warnings, the race popup, an optional mission popup and music selection before the race starts.
 * Restart, quit and ticket payment need a second press once their popup is on top. The method
 * returns false on the paths its own comments call clearing the event, and true otherwise.
 */
using GameEngine.Engine.input;
using GameEngine.Racer.Achievements;
using GameEngine.Racer.Components;
using GameEngine.Racer.Components.Specialized;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using GameEngine.Racer.Missions;
using Microsoft.Xna.Framework;

namespace GameEngine.Racer
{
    partial class DataController : Events.IButtonHandler, IKeyHandler
    {
        /// <summary>
        /// Handles one button event and returns a flag. Paths marked in the code as clearing the
        /// event return false; every other completed path reaches the final return true. Several
        /// branches dispatch a new ButtonEvent and return at once. Any further handling then
        /// happens only if that event is routed back here, not inside this call.
        /// </summary>
        public bool HandleEvent(Events.ButtonEvent btnEvent)
        {
            // While S_HANDLE_EVENT_LOCK is set, every button event is ignored and reported as
            // true. No popup, screen or save-game state is touched.
            if (S_HANDLE_EVENT_LOCK)
            {
                return true;
            }

            // Each case either breaks out to the shared return true at the end or returns false
            // early. Delete, car browsing, buying, upgrades, repair and refuel always return
            // false.
            switch (btnEvent.PressAction)
            {
                case EInkPressAction.EIPA_EXIT_GAME:
                    // Exiting only opens the confirmation popup. The save and the exit happen on
                    // EIPA_GENERIC_YES while PT_EXIT_GAME is on top.
                    ShowPopup(PopupType.PT_EXIT_GAME);
                    break;

                case EInkPressAction.EIPA_GOTO_SCREEN:
                case EInkPressAction.EIPA_GOTO_SCREEN_TAB:
                case EInkPressAction.EIPA_GOTO_TAB_LEFT:
                case EInkPressAction.EIPA_GOTO_TAB_RIGHT:
                    // The target screen is recorded before any branch below can return early. So
                    // m_currentScreen is updated even when a tutorial step or a popup interrupts
                    // the navigation.
                    m_currentScreen = btnEvent.Screen;
                    // The three profile targets map to profile ids by subtracting TCI_PROFILE_1
                    // from the target, so the profile constants must stay consecutive.
                    if (btnEvent.EventTarget == TargetConstantsId.TCI_PROFILE_1 || btnEvent.EventTarget == TargetConstantsId.TCI_PROFILE_2 || btnEvent.EventTarget == TargetConstantsId.TCI_PROFILE_3)
                    {
                        //select profile
                        GetSaveGame().SetSelectedProfileId(btnEvent.EventTarget - TargetConstantsId.TCI_PROFILE_1);
                        // The profile is selected before the data update is dispatched, and the
                        // changed flag is cleared after it. This way, loading the profile's data
                        // is not left flagged as a change.
                        GetSaveGame().SetProfileSelected(true);
                        //update data
                        DispatchCurrentProfileDataUpdate();
                        GetSaveGame().ResetProfileDataChangedFlag();

                        // During the tutorial, the save is written first and then
                        // TutorialFirstStep gets a chance to take over. If it does, the event is
                        // cleared and the final-race animation check below is skipped.
                        if (GetSaveGame().IsTutorialInProgress())
                        {
                            SaveData(null);
                            if (TutorialFirstStep())
                            {
                                return false;// clear event
                            }
                        }

                        // Without a tutorial takeover, picking a profile can instead start the
                        // animation shown after the final race; that path also clears the event.
                        if (CanShowAnimAfterFinalRace())
                        {
                            ShowAnimAfterFinalRace(null);
                            return false;
                        }
                    }
                    else if (btnEvent.Screen == ScreenEnum.SE_PROFILES)
                    {
                        //unselect profile
                        GetSaveGame().SetProfileSelected(false);
                    }
                    else if (btnEvent.Screen == ScreenEnum.SE_CAREERMODE_MAP || btnEvent.Screen == ScreenEnum.SE_CAREERMODE_STANDINGS)
                    {
                        // Only the map screen switches the game mode to career. Going to the
                        // standings screen keeps whatever mode is active.
                        if (btnEvent.Screen == ScreenEnum.SE_CAREERMODE_MAP)
                        {
                            Globals.s_gameManager.SelectGameMode(GamePlayState.EnumGameMode.EGM_CAREER);
                        }

                        // The chat before the final race takes priority over the tutorial and
                        // car-reset steps below when it can be shown. Unlike the other early exits
                        // here, this path returns true.
                        if (CanShowChatBeforeFinalRace())
                        {
                            ShowChatBeforeFinalRace(null);
                            UpdateFinalRaceInformation();
                            return true;
                        }

                        // In the tutorial, TutorialFirstStep may clear the event; otherwise
                        // TutorialLastStep runs. Outside the tutorial, the car selection is reset
                        // and the car display refreshed.
                        if (GetSaveGame().IsTutorialInProgress())
                        {
                            if (TutorialFirstStep())
                            {
                                return false;//clear event
                            }

                            TutorialLastStep();
                        }
                        else
                        {
                            ResetSelectedCar();
                            UpdateCarInformation();
                        }
                    }
                    else if (btnEvent.Screen == ScreenEnum.SE_TIMEATTACK_MAP)
                    {
                        // Time attack sets its game mode, then resets and refreshes the selected
                        // car, the same as career does outside the tutorial.
                        Globals.s_gameManager.SelectGameMode(GamePlayState.EnumGameMode.EGM_TIME_ATTACK);

                        ResetSelectedCar();
                        UpdateCarInformation();
                    }
                    else if (btnEvent.Screen == ScreenEnum.SE_LEVELEDITOR_LEVELS)
                    {
                        // The level editor list does the same with the track generation game mode.
                        Globals.s_gameManager.SelectGameMode(GamePlayState.EnumGameMode.EGM_TRACK_GEN);

                        ResetSelectedCar();
                        UpdateCarInformation();
                    }
                    else if (btnEvent.Screen == ScreenEnum.SE_MAIN_MENU)
                    {
                        // During the tutorial, the main menu can only be reached in the
                        // TS_CAR_PURCHASED state, where TutorialLastStep advances the tutorial. In
                        // every other tutorial state the event is cleared and nothing else
                        // happens.
                        if (GetSaveGame().IsTutorialInProgress())
                        {
                            if (GetSaveGame().GetTurialState() == SaveGame.TutorialState.TS_CAR_PURCHASED)
                            {
                                TutorialLastStep();
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }

                    else if (btnEvent.Screen == ScreenEnum.SE_LEVELEDITOR_LEVEL_EDIT)
                    {
                        // Creating a level selects the first empty saved-track slot. With no empty
                        // slot, s_forceSetOnLast is set, the no-free-disk popup opens and the
                        // event is cleared, so LoadTmpTrackStruct is never reached.
                        if (btnEvent.EventTarget == TargetConstantsId.TCI_LEVELEDITOR_CREATE)
                        {
                            SaveGame saveGame = GetSaveGame();
                            if (saveGame.GetNumberOfEmptySavedTrack() > 0)
                            {
                                saveGame.SetSelectedSavedTrackId(saveGame.FindIdOfFirstEmptySavedTrack());
                            }
                            else
                            {
                                InkLevelEditorMenu.s_forceSetOnLast = true;
                                ShowPopup(PopupType.PT_EDITOR_NEW_LEVEL_NO_FREE_DISK);
                                return false;
                            }
                        }
                        else
                        {
                            // Editing an existing level records the currently selected slot in
                            // s_forceSetDiskId for InkLevelEditorMenu.
                            InkLevelEditorMenu.s_forceSetDiskId = Globals.s_saveGame.GetSelectedSavedTrackId();
                        }

                        // The create and edit paths both end here, and by this point the selected
                        // slot id is already set when the temporary track struct is loaded and the
                        // editor screen refreshed.
                        Globals.s_saveGame.LoadTmpTrackStruct();
                        UpdateLevelEditorScreen();
                    }
                    else if (btnEvent.Screen == ScreenEnum.SE_DEBUG_MENU)
                    {
                        // Entering the debug menu tells m_menuPopups to ignore its next pop.
                        // EIPA_BACK_SCREEN resets that flag after its HidePopup.
                        m_menuPopups.IgnoreNextPop();
                    }
                    break;
                case EInkPressAction.EIPA_SHOW_POPUP_INSTANTLY:
                    // Instant popups are only handled for the car info screen, where the target
                    // picks the engine, steering or bumpers info popup. Any other screen or target
                    // does nothing and still returns true.
                    if (btnEvent.Screen == ScreenEnum.SE_POPUP_CAR_INFO)
                    {
                        switch (btnEvent.EventTarget)
                        {
                            case TargetConstantsId.TCI_ENGINE:
                                ShowPopup(PopupType.PT_CAR_INFO_ENGINE);
                                break;
                            case TargetConstantsId.TCI_STEERING:
                                ShowPopup(PopupType.PT_CAR_INFO_STEERING);
                                break;
                            case TargetConstantsId.TCI_BUMPERS:
                                ShowPopup(PopupType.PT_CAR_INFO_BUMPERS);
                                break;
                        }
                    }
                    break;
                case EInkPressAction.EIPA_SHOW_POPUP:
                    // As with screen navigation, the screen is recorded before the popup branches
                    // run.
                    m_currentScreen = btnEvent.Screen;
                    if (btnEvent.EventTarget == TargetConstantsId.TCI_PROFILE_1 || btnEvent.EventTarget == TargetConstantsId.TCI_PROFILE_2 || btnEvent.EventTarget == TargetConstantsId.TCI_PROFILE_3)
                    {
                        // Same profile index mapping as profile selection: the target minus
                        // TCI_PROFILE_1 gives the profile slot passed to the edit popup.
                        ShowPopup(PopupType.PT_EDIT_PROFILE, btnEvent.EventTarget - TargetConstantsId.TCI_PROFILE_1);
                    }
                    else if (btnEvent.Screen == ScreenEnum.SE_POPUP_MOCKING_GAME)
                    {
                        // The mocking game, no-cash, theme, options and code screens below each
                        // open their popup directly. The code screen is the only one with an extra
                        // slot check.
                        ShowPopup(PopupType.PT_MOCKING_GAME);
                    }
                    else if (btnEvent.Screen == ScreenEnum.SE_POPUP_RACE)
                    {
                        //is level unlocked
                        if (GetSaveGame().IsRaceUnlocked(btnEvent.Data))
                        {
                            //has enough cash
                            if (GetSaveGame().GetPlayerCash() >= Globals.s_levelDataLoader.m_levelData[btnEvent.Data].GetFee())
                            {
                                //if we have warning popup check for data
                                PopupType pType = m_menuPopups.Peek().PopupType;
                                // A warning popup (wrecked, high damage, no fuel or low fuel) may
                                // already be on top; then the race popup opens without checking
                                // the car again. Otherwise the car is checked in a fixed order and
                                // the first warning that matches is shown, which clears the event.
                                // For example, damage 0.995 with an empty tank gives PT_WRECKED,
                                // not PT_NO_FUEL. Damage 0.85 with fuel 0.5 passes the first two
                                // checks and gives PT_HIGH_DAMAGE.
                                if (pType != PopupType.PT_WRECKED && pType != PopupType.PT_HIGH_DAMAGE && pType != PopupType.PT_NO_FUEL && pType != PopupType.PT_LOW_FUEL)
                                {
                                    if (Globals.s_saveGame.GetSelectedCarDamage() > 0.99f)
                                    {
                                        ShowPopup(PopupType.PT_WRECKED, btnEvent.Data);
                                        return false;
                                    }

                                    if (Globals.s_saveGame.GetSelectedCarFuel() < 0.001f)
                                    {
                                        ShowPopup(PopupType.PT_NO_FUEL, btnEvent.Data);
                                        return false;
                                    }

                                    if (Globals.s_saveGame.GetSelectedCarDamage() > 0.8f)
                                    {
                                        ShowPopup(PopupType.PT_HIGH_DAMAGE, btnEvent.Data);
                                        return false;
                                    }
                                    // This check is reached only when fuel is at least 0.001. So a
                                    // tank that is not empty can still open PT_LOW_FUEL when
                                    // IsRefuelRequiredForSelectedRace says the race in
                                    // btnEvent.Data needs more.
                                    if (IsRefuelRequiredForSelectedRace(btnEvent.Data))
                                    {
                                        ShowPopup(PopupType.PT_LOW_FUEL, btnEvent.Data);
                                        return false;
                                    }

                                    // After the race popup opens, the event's
                                    // ButtonAttachmentDirection is set to EIAP_NONE. Only the
                                    // locked-race tooltip below passes the attachment direction
                                    // and point on.
                                    ShowPopup(PopupType.PT_RACE_POPUP, btnEvent.Data);
                                    btnEvent.ButtonAttachmentDirection = EInkAttachmentDirection.EIAP_NONE;
                                }
                                else
                                {
                                    ShowPopup(PopupType.PT_RACE_POPUP, btnEvent.Data);
                                    btnEvent.ButtonAttachmentDirection = EInkAttachmentDirection.EIAP_NONE;
                                }
                            }
                            else
                            {
                                // When cash is below the race fee, a new SHOW_POPUP event for
                                // SE_POPUP_RACE_NO_CASH is dispatched with the same race index. If
                                // that event reaches this handler, the SE_POPUP_RACE_NO_CASH
                                // branch opens PT_RACE_POPUP_NO_CASH.
                                Events.ButtonEvent buttonEvent = new Events.ButtonEvent(EInkPressAction.EIPA_SHOW_POPUP, ScreenEnum.SE_POPUP_RACE_NO_CASH, btnEvent.Data, false);

                                Globals.s_eventManager.DispatchEvent(buttonEvent);

                                return false;
                            }
                        }
                        else
                        {
                            // A locked race opens no popup. Instead it shows the points-required
                            // tooltip for that race, anchored at the button's attachment direction
                            // and point.
                            ShowTooltip(TooltipType.TT_RACE_POINTS_REQUIRED, btnEvent.Data, btnEvent.ButtonAttachmentDirection, btnEvent.ButtonAttachmentPoint);
                            return false;
                        }
                    }
                    else if (btnEvent.Screen == ScreenEnum.SE_POPUP_RACE_NO_CASH)
                    {
                        ShowPopup(PopupType.PT_RACE_POPUP_NO_CASH, btnEvent.Data);
                    }
                    else if (btnEvent.Screen == ScreenEnum.SE_POPUP_EDIT_THEME)
                    {
                        ShowPopup(PopupType.PT_EDITOR_THEME_SELECTION);
                    }
                    else if (btnEvent.Screen == ScreenEnum.SE_OPTIONS)
                    {
                        ShowPopup(PopupType.PT_OPTIONS);
                    }
                    else if (btnEvent.Screen == ScreenEnum.SE_POPUP_ENTER_CODE)
                    {
                        // Entering a code for a new level needs a free saved-track slot, checked
                        // here before PT_ENTER_CODE_CREATE opens. The YES handler for that popup
                        // looks up the first empty slot again and creates the track there.
                        if (btnEvent.EventTarget == TargetConstantsId.TCI_LEVELEDITOR_CREATE)
                        {
                            SaveGame saveGame = GetSaveGame();
                            if ((saveGame.GetNumberOfEmptySavedTrack() > 0))
                            {
                                saveGame.SetSelectedSavedTrackId(saveGame.FindIdOfFirstEmptySavedTrack());
                            }
                            else
                            {
                                InkLevelEditorMenu.s_forceSetOnLast = true;
                                ShowPopup(PopupType.PT_EDITOR_NEW_LEVEL_NO_FREE_DISK);
                                return false;
                            }
                            ShowPopup(PopupType.PT_ENTER_CODE_CREATE);
                        }
                        else
                        {
                            ShowPopup(PopupType.PT_ENTER_CODE_EDIT);
                        }
                    }
                    break;
                case EInkPressAction.EIPA_HIDE_POPUP:
                case EInkPressAction.EIPA_HIDE_POPUP_ALPHA:
                case EInkPressAction.EIPA_HIDE_POPUP_INSTANTLY:
                    // All three hide variants simply hide the top popup. EIPA_SAVE_AND_HIDE
                    // differs only by passing true to HidePopup.
                    HidePopup();
                    break;
                case EInkPressAction.EIPA_SAVE_AND_HIDE:
                    HidePopup(true);
                    break;
                case EInkPressAction.EIPA_BACK_SCREEN:
                    // Going back hides the top popup and then clears the ignore-next-pop flag that
                    // entering the debug menu sets.
                    HidePopup();
                    m_menuPopups.ResetIgnoreNextPopFlag();
                    break;
                case EInkPressAction.EIPA_LE_DISK_BACK_SURE_SCREEN:
                    {
                        // Leaving the track editor compares the edited temporary track with the
                        // stored one. If they differ, the are-you-sure popup opens; otherwise a
                        // plain EIPA_BACK_SCREEN event is dispatched.
                        TrackStruct trackStruct = Globals.s_saveGame.GetTrackStruct();

                        if (!Globals.s_saveGame.GetTmpTrackStruct().IsSame(trackStruct))
                        {
                            ShowPopup(PopupType.PT_EDITOR_ARE_YOU_SURE);
                        }
                        else
                        {
                            Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_BACK_SCREEN, 0));
                        }
                    }
                    break;
                case EInkPressAction.EIPA_DELETE:
                    // Delete targets either a profile slot, indexed from TCI_PROFILE_1 as
                    // elsewhere, or, with TCI_UNKNOWN, the selected saved track, whose slot goes
                    // into s_forceSetDiskId. The deletion itself waits for EIPA_GENERIC_YES on
                    // that popup. Other targets open nothing, and every path clears the event.
                    if (btnEvent.EventTarget == TargetConstantsId.TCI_PROFILE_1 || btnEvent.EventTarget == TargetConstantsId.TCI_PROFILE_2 ||
                        btnEvent.EventTarget == TargetConstantsId.TCI_PROFILE_3)
                    {
                        ShowPopup(PopupType.PT_DELETE_PROFILE, btnEvent.EventTarget - TargetConstantsId.TCI_PROFILE_1);
                    }
                    else if (btnEvent.EventTarget == TargetConstantsId.TCI_UNKNOWN)
                    {
                        InkLevelEditorMenu.s_forceSetDiskId = GetSaveGame().GetSelectedSavedTrackId();
                        ShowPopup(PopupType.PT_DELETE_TRACK);
                    }
                    return false;
                case EInkPressAction.EIPA_LEVEL_COPY:
                    {
                        SaveGame saveGame = GetSaveGame();
                        // Copying needs an empty slot. The clone's new id is dispatched as the
                        // TCI_LEVELEDITOR_CHANGE value and the editor info is refreshed for it.
                        // With no free slot, the current slot is recorded and the
                        // copy-no-free-disk popup opens instead.
                        if (saveGame.GetNumberOfEmptySavedTrack() > 0)
                        {
                            int id = saveGame.CloneCurrentlySelectedSavedTrack();

                            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_CHANGE, new ValueUpdateEvent(id, ValueUpdateEvent.ValueUpdateType.VUT_INT));
                            UpdateLeveleditorInfo(id);
                        }
                        else
                        {
                            InkLevelEditorMenu.s_forceSetDiskId = saveGame.GetSelectedSavedTrackId();
                            ShowPopup(PopupType.PT_EDITOR_COPY_NO_FREE_DISK);
                        }
                    }
                    break;
                case EInkPressAction.EIPA_GENERIC_YES:
                    {
                        // YES acts on whichever popup is on top of m_menuPopups. The informational
                        // and warning popups listed first have no YES action, so they stay open.
                        PopupType pType = m_menuPopups.Peek().PopupType;
                        switch (pType)
                        {
                            case PopupType.PT_EDIT_PROFILE:
                            case PopupType.PT_LOW_FUEL:
                            case PopupType.PT_NO_FUEL:
                            case PopupType.PT_HIGH_DAMAGE:
                            case PopupType.PT_WRECKED:
                            case PopupType.PT_CAR_INFO_ENGINE:
                            case PopupType.PT_CAR_INFO_STEERING:
                            case PopupType.PT_CAR_INFO_BUMPERS:
                            case PopupType.PT_OPTIONS:
                                break;

                            // The popup is hidden before saving. The game exits only from the
                            // callback passed to SaveData.
                            case PopupType.PT_EXIT_GAME:
                                HidePopup();
                                SaveData(() => { Game1.StaticExit(); });
                                break;

                            case PopupType.PT_DELETE_PROFILE:
                                {
                                    // The profile index comes from the popup's PopupTarget, which
                                    // the EIPA_DELETE case set when it opened PT_DELETE_PROFILE.
                                    // It is read while the popup is still on top, before HidePopup
                                    // runs; the save is written last.
                                    int target = m_menuPopups.Peek().PopupTarget;

                                    GetSaveGame().ClearProfile(target);
                                    GetSaveGame().ClearTmpPlayer();

                                    DispatchProfileDataUpdate(target);

                                    HidePopup();
                                    SaveData(null);
                                }
                                break;

                            case PopupType.PT_DELETE_TRACK:
                                {
                                    // After the selected track is deleted, the selection moves to
                                    // the closest non-empty track while GetNumberOfEmptySavedTrack
                                    // is positive, and to -1 otherwise. The editor info and
                                    // s_forceSetDiskId follow that choice, and the confirmation is
                                    // closed with m_menuPopups.Pop() rather than HidePopup.
                                    Globals.s_saveGame.DeleteTrackStruct();

                                    if (Globals.s_saveGame.GetNumberOfEmptySavedTrack() > 0)
                                    {
                                        Globals.s_saveGame.SetSelectedSavedTrackId(Globals.s_saveGame.FindClosesetNonEmptyTrackToSelectedTrack());
                                    }
                                    else
                                    {
                                        Globals.s_saveGame.SetSelectedSavedTrackId(-1);
                                    }

                                    UpdateLeveleditorInfo(Globals.s_saveGame.GetSelectedSavedTrackId());

                                    InkLevelEditorMenu.s_forceSetDiskId = Globals.s_saveGame.GetSelectedSavedTrackId();

                                    m_menuPopups.Pop();
                                }
                                break;
                            case PopupType.PT_NEW_CAR:
                                // The bought car is selected, and the tutorial advanced, only when
                                // CarPurchase reports success. The popup closes either way.
                                if (CarPurchase())
                                {
                                    SelectCar();
                                    UpdateCarInformation();

                                    if (GetSaveGame().IsTutorialInProgress())
                                    {
                                        TutorialLastStep(true);
                                    }
                                }
                                HidePopup();
                                break;
                            // Each upgrade confirmation applies its upgrade and closes the popup.
                            // The cash check was already made by the button that opened the popup.
                            case PopupType.PT_BUMPERS_UPGRADE:
                                UpgradeBumper();
                                HidePopup();
                                break;
                            case PopupType.PT_ENGINE_UPGRADE:
                                UpgradeEngine();
                                HidePopup();
                                break;

                            case PopupType.PT_STEERING_UPGRADE:
                                UpgradeSteering();
                                HidePopup();
                                break;
                            case PopupType.PT_RADAR_UPGRADE:
                                UpgradeRadar();
                                HidePopup();
                                break;
                            case PopupType.PT_NITRO_UPGRADE:
                                UpgradeNitro();
                                HidePopup();
                                break;

                            case PopupType.PT_REPAIR:
                                bool foundStateRepair = false;

                                // When ItemPosition reports the high-damage or wrecked warning at
                                // position 1, an extra EIPA_HIDE_POPUP event is dispatched before
                                // Repair and HidePopup. If it reaches this handler, HidePopup runs
                                // once more.
                                if (m_menuPopups.ItemPosition(PopupType.PT_HIGH_DAMAGE) == 1)
                                {
                                    foundStateRepair = true;
                                }
                                else if (m_menuPopups.ItemPosition(PopupType.PT_WRECKED) == 1)
                                {
                                    foundStateRepair = true;
                                }

                                if (foundStateRepair)
                                {
                                    Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_HIDE_POPUP, ScreenEnum.SE_UNKNOWN));
                                    foundStateRepair = false;
                                }
                                Repair();
                                HidePopup();
                                break;
                            case PopupType.PT_REPAIR_INGAME:
                                // The in-race repair applies the repair and closes its popup, with
                                // no warning lookup.
                                RepairIngame();
                                HidePopup();
                                break;

                            case PopupType.PT_REFUEL:
                                bool foundStateRefule = false;
                                // Same pattern as repair, using the no-fuel and low-fuel warnings
                                // at position 1 before Refuel and HidePopup.
                                if (m_menuPopups.ItemPosition(PopupType.PT_NO_FUEL) == 1)
                                {
                                    foundStateRefule = true;
                                }
                                else if (m_menuPopups.ItemPosition(PopupType.PT_LOW_FUEL) == 1)
                                {
                                    foundStateRefule = true;
                                }

                                if (foundStateRefule)
                                {
                                    Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_HIDE_POPUP, ScreenEnum.SE_UNKNOWN));
                                    foundStateRefule = false;
                                }
                                Refuel();
                                HidePopup();
                                break;
                            case PopupType.PT_REFUEL_INGAME:
                                // The in-race refuel applies the refuel and closes its popup, with
                                // no warning lookup.
                                RefuelIngame();
                                HidePopup();
                                break;

                            case PopupType.PT_RESTART:
                                // Restart and quit confirmations forward to EIPA_RACE_RESTART and
                                // EIPA_RACE_QUIT. If those events reach this handler, PT_RESTART
                                // or PT_QUIT is on top, so the action runs instead of asking
                                // again.
                                Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_RACE_RESTART, ScreenEnum.SE_UNKNOWN));
                                return false;

                            case PopupType.PT_QUIT:
                                Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_RACE_QUIT, ScreenEnum.SE_UNKNOWN));
                                return false;
                            case PopupType.PT_ENTER_CODE_CREATE:
                                {
                                    // Creates a saved track from m_tmpTrackStructCode in the first
                                    // empty slot, then reports level editor achievement progress
                                    // with true before closing the popup.
                                    SaveGame saveGame = GetSaveGame();
                                    saveGame.SetSelectedSavedTrackId(saveGame.FindIdOfFirstEmptySavedTrack());
                                    saveGame.CreateSavedTrack("", m_tmpTrackStructCode);
                                    AchievementsChecker.LevelEditorUpdate(true);
                                    HidePopup();
                                }
                                break;
                            case PopupType.PT_ENTER_CODE_EDIT:
                                // Editing by code replaces the temporary track with the one built
                                // from m_tmpTrackStructCode, then refreshes the editor screen
                                // before closing.
                                GetSaveGame().UpdateTmpSavedTrack(m_tmpTrackStructCode);
                                UpdateLevelEditorScreen();
                                HidePopup();
                                break;
                            case PopupType.PT_EDITOR_ARE_YOU_SURE:
                                // Confirming leave-without-saving refreshes the editor info for
                                // the slot recorded in s_forceSetDiskId, dispatches
                                // EIPA_BACK_SCREEN and hides this popup.
                                UpdateLeveleditorInfo(InkLevelEditorMenu.s_forceSetDiskId);
                                Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_BACK_SCREEN, 0));
                                HidePopup();
                                break;
                        }
                    }
                    break;

                case EInkPressAction.EIPA_GENERIC_NO:
                    // NO and OK both just close the top popup.
                    HidePopup();
                    break;

                case EInkPressAction.EIPA_GENERIC_OK:
                    HidePopup();
                    break;

                //car
                case EInkPressAction.EIPA_CAR_PREVIOUS:
                    {
                        // After stepping back, the ownership of the newly shown car is read.
                        // Before any car has been bought, browsing only refreshes the display and,
                        // in the tutorial, updates its second step. Once a car is owned, landing
                        // on an owned car also selects it, while unowned cars are only displayed.
                        PreviousCar();
                        bool currentState = GetSaveGame().IsCarPurchased(GetCurrentlySelectedCar());

                        if (GetSaveGame().WasAnyCarPurchased() == false)
                        {
                            UpdateCarInformation();

                            if (GetSaveGame().IsTutorialInProgress())
                            {
                                TutorialSecondStepUpdate();
                            }
                        }
                        else
                        {
                            if (currentState == true)
                            {
                                SelectCar();
                            }
                            UpdateCarInformation();
                        }
                        return false;
                    }

                case EInkPressAction.EIPA_CAR_NEXT:
                    {
                        // Same handling as the previous-car case, moving the other way through the
                        // cars.
                        NextCar();
                        bool currentState = GetSaveGame().IsCarPurchased(GetCurrentlySelectedCar());

                        if (GetSaveGame().WasAnyCarPurchased() == false)
                        {
                            UpdateCarInformation();
                            if (GetSaveGame().IsTutorialInProgress())
                            {
                                TutorialSecondStepUpdate();
                            }
                        }
                        else
                        {
                            if (currentState == true)
                            {
                                SelectCar();
                            }
                            UpdateCarInformation();
                        }
                        return false;
                    }
                case EInkPressAction.EIPA_CAR_BUY:
                    // Buying only opens the confirmation popup. The purchase itself runs on
                    // EIPA_GENERIC_YES while PT_NEW_CAR is on top.
                    if (HasEnoughCashForCar() == true)
                    {
                        ShowPopup(PopupType.PT_NEW_CAR);
                    }
                    else
                    {
                        ShowPopup(PopupType.PT_NOT_ENOUGH_CASH);
                    }
                    return false;
                case EInkPressAction.EIPA_CAR_CHANGE_TRANSMISSION:
                    // Changing the gearbox applies at once, with no confirmation popup.
                    ChangeGearbox();
                    return false;
                case EInkPressAction.EIPA_CAR_UPGRADE:
                    // The upgrade target picks the cash check and the popup. Targets other than
                    // bumpers, engine and steering open nothing, and the event is cleared in every
                    // case.
                    switch (btnEvent.EventTarget)
                    {
                        case TargetConstantsId.TCI_BUMPERS:
                            if (HasEnoughCashForBumperUpgrade() == true)
                            {
                                ShowPopup(PopupType.PT_BUMPERS_UPGRADE);
                            }
                            else
                            {
                                ShowPopup(PopupType.PT_NOT_ENOUGH_CASH);
                            }
                            break;
                        case TargetConstantsId.TCI_ENGINE:
                            if (HasEnoughCashForEngineUpgrade() == true)
                            {
                                ShowPopup(PopupType.PT_ENGINE_UPGRADE);
                            }
                            else
                            {
                                ShowPopup(PopupType.PT_NOT_ENOUGH_CASH);
                            }
                            break;
                        case TargetConstantsId.TCI_STEERING:
                            if (HasEnoughCashForSteeringUpgrade() == true)
                            {
                                ShowPopup(PopupType.PT_STEERING_UPGRADE);
                            }
                            else
                            {
                                ShowPopup(PopupType.PT_NOT_ENOUGH_CASH);
                            }
                            break;
                    }
                    return false;
                case EInkPressAction.EIPA_CAR_RADAR:
                    // Radar and nitro follow the same pattern: enough cash opens the upgrade
                    // confirmation, otherwise PT_NOT_ENOUGH_CASH opens.
                    if (HasEnoughCashForRadar() == true)
                    {
                        ShowPopup(PopupType.PT_RADAR_UPGRADE);
                    }
                    else
                    {
                        ShowPopup(PopupType.PT_NOT_ENOUGH_CASH);
                    }
                    return false;
                case EInkPressAction.EIPA_CAR_NITRO:
                    if (HasEnoughCashForNitro() == true)
                    {
                        ShowPopup(PopupType.PT_NITRO_UPGRADE);
                    }
                    else
                    {
                        ShowPopup(PopupType.PT_NOT_ENOUGH_CASH);
                    }
                    return false;
                case EInkPressAction.EIPA_CAR_REPAIR:
                    {
                        GamePlayState gamePlayState = GamePlayState.GetInstance();

                        // Repair and refuel need at least 1 cash. During an unfinished race the
                        // in-game popup variants open; outside a game, after the race has
                        // finished, or with no GamePlayState instance, the menu variants open.
                        if (GetSaveGame().GetPlayerCash() < 1)
                        {
                            ShowPopup(PopupType.PT_NOT_ENOUGH_CASH);
                        }
                        else
                        {
                            if (Globals.s_gameManager.IsInGame() && gamePlayState != null && gamePlayState.IsRaceFinished() == false)
                            {
                                ShowPopup(PopupType.PT_REPAIR_INGAME);
                            }
                            else
                            {
                                ShowPopup(PopupType.PT_REPAIR);
                            }
                        }
                        return false;
                    }
                case EInkPressAction.EIPA_CAR_REFUEL:
                    {
                        GamePlayState gamePlayState = GamePlayState.GetInstance();

                        // Same cash and in-race test as repair, choosing between the two refuel
                        // popups.
                        if (GetSaveGame().GetPlayerCash() < 1)
                        {
                            ShowPopup(PopupType.PT_NOT_ENOUGH_CASH);
                        }
                        else
                        {
                            if (Globals.s_gameManager.IsInGame() && gamePlayState != null && gamePlayState.IsRaceFinished() == false)
                            {
                                ShowPopup(PopupType.PT_REFUEL_INGAME);
                            }
                            else
                            {
                                ShowPopup(PopupType.PT_REFUEL);
                            }
                        }
                        return false;
                    }

                //main menu
                case EInkPressAction.EIPA_TIMEATTACK_PLAY:
                    // Time attack sets the race theme image to a fixed index before opening music
                    // selection. The level editor play path below uses the track's own theme
                    // instead.
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_RACE_THEME, new ValueUpdateEvent(ImageListConstants.ILC_RACE_THEME, 1, ValueUpdateEvent.ImageUpdateFlags.IUF_SPECIFIC));
                    ShowPopup(PopupType.PT_MUSIC_SELECTION_POPUP);
                    return false;
                case EInkPressAction.EIPA_LEVELEDITOR_PLAY:
                    {
                        // Records the played slot in s_forceSetDiskId. It then sends the track's
                        // name and theme to their display targets before music selection opens.
                        InkLevelEditorMenu.s_forceSetDiskId = Globals.s_saveGame.GetSelectedSavedTrackId();

                        TrackStruct trackStruct = Globals.s_saveGame.GetTrackStruct();

                        string trackName = trackStruct.GetName();
                        // Tracks with no name fall back to the TEXT_EMPTY_NAME text for the title.
                        if (trackName == null || trackName.Length == 0)
                        {
                            trackName = Globals.s_textDict.GetStringById((int)TextLabels.TEXT_EMPTY_NAME);
                        }

                        Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVEL_NAME, new ValueUpdateEvent(trackName, ValueUpdateEvent.ValueUpdateType.VUT_STRING));

                        Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_RACE_THEME, new ValueUpdateEvent(ImageListConstants.ILC_RACE_THEME, trackStruct.GetTheme(), ValueUpdateEvent.ImageUpdateFlags.IUF_SPECIFIC));

                        ShowPopup(PopupType.PT_MUSIC_SELECTION_POPUP);
                    }
                    return false;
                //race
                case EInkPressAction.EIPA_RACE_PLAY:
                    {
                        // The same play button moves through the pre-race popups. From the race
                        // popup it offers a mission if one is available; from the mission popup it
                        // rejects the mission. From low fuel or high damage it continues past the
                        // warning, and from music selection it starts the race. Other popups on
                        // top, including PT_NO_FUEL and PT_WRECKED, match no case and fall through
                        // to return true.
                        PopupType currentState = m_menuPopups.Peek().PopupType;
                        switch (currentState)
                        {
                            case PopupType.PT_RACE_POPUP:
                                if (Globals.s_missionController.IsMissionAvailable())
                                {
                                    ShowPopup(PopupType.PT_MISSION_POPUP);
                                }
                                else
                                {
                                    ShowPopup(PopupType.PT_MUSIC_SELECTION_POPUP);
                                }
                                return false;

                            case PopupType.PT_MISSION_POPUP:
                                Globals.s_missionController.RejectMission();
                                ShowPopup(PopupType.PT_MUSIC_SELECTION_POPUP);
                                return false;
                            case PopupType.PT_LOW_FUEL:
                                // Playing on from low fuel dispatches a new SE_POPUP_RACE event
                                // for the selected race. If it reaches this handler, PT_LOW_FUEL
                                // on top skips the warning checks and opens the race popup
                                // directly.
                                Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_SHOW_POPUP, GameEngine.Racer.Components.ScreenEnum.SE_POPUP_RACE, GetSelectedRace()));
                                return false;
                            case PopupType.PT_HIGH_DAMAGE:
                                // Playing on from high damage still shows the low fuel warning
                                // next when a refuel is needed. Otherwise it goes back into the
                                // race popup path the same way as low fuel.
                                if (IsRefuelRequiredForSelectedRace(GetSelectedRace()) == true)   //if we need refuel to win the race first show low fuel popup
                                {
                                    ShowPopup(PopupType.PT_LOW_FUEL, GetSelectedRace());
                                }
                                else
                                {
                                    Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_SHOW_POPUP, GameEngine.Racer.Components.ScreenEnum.SE_POPUP_RACE, GetSelectedRace()));
                                }
                                return false;
                            case PopupType.PT_MUSIC_SELECTION_POPUP:
                                // While m_tmpSelectionMusicLock is set, the start is refused and
                                // the event cleared.
                                if (m_tmpSelectionMusicLock == false)
                                {
                                    // In career mode, the selected race's fee is charged when the
                                    // race starts, not when the race popup opens, and
                                    // ResetEndRaceData follows the charge. ClearAfterRace runs
                                    // only when ItemPosition reports PT_RACE_POPUP at position 1.
                                    // Other modes skip all of this.
                                    if (Globals.s_gameManager.GetGameMode() == GamePlayState.EnumGameMode.EGM_CAREER)
                                    {
                                        if (m_menuPopups.ItemPosition(PopupType.PT_RACE_POPUP) == 1)
                                        {
                                            Globals.s_missionController.ClearAfterRace();
                                        }

                                        Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_RACE, new ValueUpdateEvent
                                            (GetSelectedRace(), ValueUpdateEvent.ValueUpdateType.VUT_STAR_RELEASE));
                                        SpentPlayerCashWrapper(Globals.s_levelDataLoader.m_levelData[GetSelectedRace()].GetFee());

                                        ResetEndRaceData();
                                    }

                                    // In every mode, the chosen music track is dispatched and the
                                    // whole popup stack is cleared.
                                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MUSIC_TRACK, new ValueUpdateEvent(m_tmpSelectedTrack, ValueUpdateEvent.ValueUpdateType.VUT_INT));

                                    m_menuPopups.Clear();
                                }
                                else
                                {
                                    return false;
                                }
                                break;
                        }
                    }
                    break;
                case EInkPressAction.EIPA_RACE_PLAY_WITH_MISSION:
                    {
                        // The mission button accepts the mission from the mission popup and then,
                        // from music selection, starts the race.
                        PopupType currentStateMission = m_menuPopups.Peek().PopupType;
                        switch (currentStateMission)
                        {
                            case PopupType.PT_MISSION_POPUP:
                                Globals.s_missionController.AcceptMission();
                                ShowPopup(PopupType.PT_MUSIC_SELECTION_POPUP);
                                return false;

                            case PopupType.PT_MUSIC_SELECTION_POPUP:
                                if (m_tmpSelectionMusicLock == false)
                                {
                                    // Unlike EIPA_RACE_PLAY, this path charges the fee without
                                    // checking the game mode, and it dispatches the music track
                                    // before the race.
                                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MUSIC_TRACK, new ValueUpdateEvent(m_tmpSelectedTrack, ValueUpdateEvent.ValueUpdateType.VUT_INT));

                                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_RACE, new ValueUpdateEvent
                                        (GetSelectedRace(), ValueUpdateEvent.ValueUpdateType.VUT_STAR_RELEASE));
                                    SpentPlayerCashWrapper(Globals.s_levelDataLoader.m_levelData[GetSelectedRace()].GetFee());
                                    ResetEndRaceData();
                                    m_menuPopups.Clear();
                                }
                                else
                                {
                                    return false;
                                }
                                break;
                        }
                    }
                    break;
                case EInkPressAction.EIPA_RACE_RESTART:
                    // Restart takes two presses. The first opens PT_RESTART and clears the event;
                    // with PT_RESTART on top, the mission restarts and all popups are cleared.
                    if (m_menuPopups.Peek().PopupType != PopupType.PT_RESTART)
                    {
                        ShowPopup(PopupType.PT_RESTART);
                        return false;
                    }
                    Globals.s_missionController.RestartMission();
                    m_menuPopups.Clear();
                    break;
                case EInkPressAction.EIPA_RACE_QUIT:
                    {
                        PopupType pType = m_menuPopups.Peek().PopupType;
                        // require double click if in same race menu
                        switch (pType)
                        {
                            // With PT_QUIT or PT_TIMEATTACK_FINISHED on top, quitting needs no
                            // confirmation. For any other popup the confirmation opens, unless the
                            // top is one of the end-of-race popups tested next or is PT_FINISHED
                            // on the final race. The nested race test comes down to exactly that
                            // last exception. For example, PT_FINISHED on FINAL_RACE_ID quits at
                            // once, while PT_FINISHED on any other race asks first.
                            case PopupType.PT_QUIT:
                            case PopupType.PT_TIMEATTACK_FINISHED:
                                break;
                            default:
                                if (pType != PopupType.PT_EDITOR_FINISHED &&
                                    pType != PopupType.PT_FINISHED_STANDINGS &&
                                    pType != PopupType.PT_OUT_OF_FUEL &&
                                    pType != PopupType.PT_CAR_WRECKED
                                   )
                                {
                                    if ((GetSelectedRace() == SaveGame.FINAL_RACE_ID && pType != PopupType.PT_FINISHED) || GetSelectedRace() != SaveGame.FINAL_RACE_ID)
                                    {
                                        ShowPopup(PopupType.PT_QUIT);
                                        return false;
                                    }
                                }
                                break;
                        }

                        // Cash info is refreshed only when leaving from an end-of-race popup, or
                        // from PT_FINISHED on the final race; leaving after confirming through
                        // PT_QUIT skips it. The popup stack is cleared on every quit path that
                        // gets this far.
                        if (pType == PopupType.PT_FINISHED_STANDINGS ||
                            pType == PopupType.PT_TIMEATTACK_FINISHED ||
                            pType == PopupType.PT_EDITOR_FINISHED ||
                            pType == PopupType.PT_OUT_OF_FUEL ||
                            pType == PopupType.PT_CAR_WRECKED ||
                            (pType == PopupType.PT_FINISHED && GetSelectedRace() == SaveGame.FINAL_RACE_ID)
                           )
                        {
                            UpdateCashCurrentPlayerInformation(false);
                        }

                        m_menuPopups.Clear();
                        break;
                    }
                case EInkPressAction.EIPA_RACE_CONTINUE_FUEL:
                    // Continuing after the fuel warning closes the popup only while the player car
                    // has fuel left. At zero or below, the quit confirmation opens and the event
                    // is cleared.
                    if (GamePlayState.GetInstance().GetPlayerCar().GetCarParams().GetFuelLeft() > 0)
                    {
                        HidePopup();
                    }
                    else
                    {
                        ShowPopup(PopupType.PT_QUIT);
                        return false;
                    }
                    break;

                case EInkPressAction.EIPA_RACE_CONTINUE_REPAIR:
                    // Continuing after the repair warning opens the quit confirmation when the
                    // car's damage value is below -0.999. Otherwise it just closes the popup.
                    if (GamePlayState.GetInstance().GetPlayerCar().GetCarParams().GetDamage() < -0.999f)
                    {
                        ShowPopup(PopupType.PT_QUIT);
                        return false;
                    }
                    HidePopup();
                    break;

                case EInkPressAction.EIPA_RACE_TICKET_PAY:
                    // Tickets take two presses. The first opens PT_TICKET; the second, with
                    // PT_TICKET on top, charges CarDefaultConfigs.s_ticketCost and closes the
                    // popup.
                    if (m_menuPopups.Peek().PopupType == PopupType.PT_TICKET)
                    {
                        SpentPlayerCashWrapper(CarDefaultConfigs.s_ticketCost);
                        HidePopup();
                    }
                    else
                    {
                        ShowPopup(PopupType.PT_TICKET);
                        return false;
                    }
                    break;
                case EInkPressAction.EIPA_RACE_TICKET_EDITOR:
                    ShowPopup(PopupType.PT_TICKET_EDITOR);
                    return false;
                //race end
                case EInkPressAction.EIPA_RACE_OUT_OF_FUEL:
                    // End-of-race events open their result popups. Most of these are popups from
                    // which EIPA_RACE_QUIT leaves without confirmation.
                    ShowPopup(PopupType.PT_OUT_OF_FUEL);
                    break;
                case EInkPressAction.EIPA_RACE_CAR_WRECKED:
                    ShowPopup(PopupType.PT_CAR_WRECKED);
                    break;
                case EInkPressAction.EIPA_RACE_FINISH_LINE:
                    // Crossing the finish line only updates the end-of-race data; no popup opens
                    // here.
                    UpdateEndRaceData();
                    break;
                case EInkPressAction.EIPA_TIMEATTACK_FINISH:
                case EInkPressAction.EIPA_TIMEATTACK_FINISH_LAST_SEGMENT:
                    // Time attack and level editor results are computed before their result popups
                    // open.
                    UpdateTimeAttackData();
                    ShowPopup(PopupType.PT_TIMEATTACK_FINISHED);
                    break;
                case EInkPressAction.EIPA_LEVELEDITOR_FINISH:
                    UpdateLevelEditorData();
                    ShowPopup(PopupType.PT_EDITOR_FINISHED);
                    break;
                case EInkPressAction.EIPA_RACE_FINISH:
                    ShowPopup(PopupType.PT_FINISHED);
                    break;
                case EInkPressAction.EIPA_RACE_FINISH_STANDINGS:
                    ShowPopup(PopupType.PT_FINISHED_STANDINGS);
                    break;
                case EInkPressAction.EIPA_RACE_FINISH_FINAL:
                    // After the final race, the last animation is marked as seen, a back-screen
                    // event is dispatched, and the save is written.
                    GetSaveGame().SetLastAnimSeen();
                    Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_BACK_SCREEN, 0));
                    Globals.s_dataController.SaveData(null);
                    break;
                case EInkPressAction.EIPA_CHAT_FINISHED:
                    // Marks the last chat screen as seen and writes the save.
                    GetSaveGame().SetLastScreenSeen();
                    Globals.s_dataController.SaveData(null);
                    break;
                case EInkPressAction.EIPA_EDITOR_PREV_THEME:
                    // Steps the level editor road theme back or forward.
                    PreviousLevelEditorRoadTheme();
                    break;
                case EInkPressAction.EIPA_EDITOR_NEXT_THEME:
                    NextLevelEditorRoadTheme();
                    break;
                case EInkPressAction.EIPA_SAVE_AND_BACK_SCREEN:
                    // The slot's emptiness is checked before SaveTmpTrackStruct(true) writes to
                    // it. So LevelEditorUpdate(false) is reported only when saving into a slot
                    // that was empty.
                    InkLevelEditorMenu.s_forceSetDiskId = Globals.s_saveGame.GetSelectedSavedTrackId();
                    if (Globals.s_saveGame.IsSavedTrackEmpty(InkLevelEditorMenu.s_forceSetDiskId))
                    {
                        AchievementsChecker.LevelEditorUpdate(false);
                    }
                    Globals.s_saveGame.SaveTmpTrackStruct(true);
                    UpdateLeveleditorInfo(InkLevelEditorMenu.s_forceSetDiskId);
                    break;
                case EInkPressAction.EIPA_SAVE:
                    // A plain save passes false to SaveTmpTrackStruct and refreshes the editor
                    // info for the selected slot.
                    Globals.s_saveGame.SaveTmpTrackStruct(false);
                    UpdateLeveleditorInfo(Globals.s_saveGame.GetSelectedSavedTrackId());
                    break;
            }

            // Every case that breaks out of the switch, and any PressAction not listed, ends here
            // with true.
            return true;
        }
    }
}
