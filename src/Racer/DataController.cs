/*
 * Pushes save-game and race state to the UI by sending ValueUpdateEvents through
 * Globals.s_eventManager, one event per target id, so the widgets listening on those ids can
 * update themselves. Each Update and Dispatch method reads from GetSaveGame(), or from the live
 * player car when called in-game, and sends its values right away; nothing is cached between calls
 * apart from the fields below. The profile dispatchers are the widest entry points and call down
 * into the car, cash, points and race updates. Most car updates read GetCurrentlySelectedCar(), so
 * any selection change must come before they run. The constructor registers the input handlers,
 * the finalizer unregisters them, and OnUpdate counts down a track-change timer.
 */
using System;
using GameEngine.Engine.input;
using GameEngine.Racer.Components;
using GameEngine.Racer.Components.Specialized;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;

namespace GameEngine.Racer
{
    partial class DataController : IButtonHandler, IKeyHandler
	{
	    public static bool S_HANDLE_EVENT_LOCK = false;
	    private HudPopupType m_hudPopupType;

        private bool m_handlersRegistered = false;

        /// <summary>
        /// Holds a car index in CarType order. UpdateCarPaintButton and UpdateCarMaxStats compare
        /// it with ECT_PENETRATOR_8080 directly instead of calling GetCurrentlySelectedCar.
        /// </summary>
        private int m_tmpSelectedCar;
        private bool m_tmpSelectionMusicLock;
        private int m_tmpSelectedTrack;
        private int m_selectedRace;
        private bool m_lockSpecialButton;
        /// <summary>
        /// Sent as the repair and fuel spending at race end. UpdateCashCurrentPlayerInformation
        /// also adds it back into the balance it shows in-game.
        /// </summary>
        private int m_cashSpentIngame;
        private int m_cashSpentIngameRepair;
        private int m_cashSpentIngameRefuel;
        private GamePlayState.EnumSegmentScheme m_levelEditorRoadTheme;
        private PopupStack<MenuPopupData, PopupType> m_menuPopups = new PopupStack<MenuPopupData, PopupType>(new MenuPopupData { PopupTarget = -1, PopupType = PopupType.PT_UNKNOWN });
        private EndRaceData m_endRaceData = new EndRaceData(19);
        private string m_tmpTrackStructCode = "";
        /// <summary>
        /// Starts at -1f, which OnUpdate treats as inactive because it only counts down while the
        /// value is above zero.
        /// </summary>
        private float m_trackChangeTime = -1f;

	    public DataController()
		{
		    // Handlers are registered as soon as the instance exists, so input can reach it before
		    // any of the dispatch methods has run.
		    RegisterHandlers();
        }

	    ~DataController()
	    {
            // A finalizer runs only when the garbage collector collects the instance. That happens
            // at a time the program does not choose, on the finalizer thread, so unregistration is
            // not tied to any screen or state change.
            UnregisterHandlers();
	    }

	    /// <summary>
	    /// Counts m_trackChangeTime down by the frame time while it is positive. It can end a
	    /// little below zero and then stops changing. For example, 0.05 minus a dt of 0.1 gives
	    /// -0.05, and later frames leave it there.
	    /// </summary>
	    public void OnUpdate(float dt)
	    {
	        if (m_trackChangeTime > 0.0f)
	        {
	            m_trackChangeTime -= dt;
	        }
        }

        private ScreenEnum m_currentScreen = ScreenEnum.SE_UNKNOWN;

        #region EVENT cycles
        /// <summary>
        /// Refreshes profile slots 0, 1 and 2 in turn. This matches the three-wide per-profile
        /// target blocks that DispatchProfileDataUpdate adds its id to.
        /// </summary>
        public void DispatchProfilesDataUpdate()
        {
            for (int i = 0; i < 3; ++i)
            {
                DispatchProfileDataUpdate(i);
            }
        }

        /// <summary>
        /// Always sends the slot's empty flag first. A filled slot then gets its saved name, avatar
        /// and the PLAY label. An empty slot gets the localized EMPTY text, avatar index -1 and the
        /// CREATE label, so each of the four targets receives a value either way.
        /// </summary>
        void DispatchProfileDataUpdate(int profileId)
        {
            bool isEmpty = GetSaveGame().IsProfileEmpty(profileId);
            // Per-profile targets are laid out in blocks of three starting at TCI_PROFILE_1,
            // TCI_PROFILE_1_PLAYER_NAME, TCI_PROFILE_1_AVATAR and TCI_PROFILE_1_TEXT, one id per
            // slot. Adding profileId lands on that slot's target, so profileId must stay in 0..2
            // or the sum reaches into the next block.
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PROFILE_1 + profileId, new ValueUpdateEvent(isEmpty, ValueUpdateEvent.ValueUpdateType.VUT_BOOL));
            if (!isEmpty)
            {
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PROFILE_1_PLAYER_NAME + profileId, new ValueUpdateEvent(GetSaveGame().GetProfileName(profileId), ValueUpdateEvent.ValueUpdateType.VUT_STRING));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PROFILE_1_AVATAR + profileId, new ValueUpdateEvent(ImageListConstants.ILC_AVATAR, GetSaveGame().GetProfileAvatar(profileId), ValueUpdateEvent.ImageUpdateFlags.IUF_SPECIFIC));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PROFILE_1_TEXT + profileId, new ValueUpdateEvent(TextLabels.TEXT_PLAY, ValueUpdateEvent.ValueUpdateType.VUT_LABEL));
            }
            else
            {
                // The empty name is looked up in s_textDict here and sent as a plain string. The
                // button text below is sent as a label id with VUT_LABEL.
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PROFILE_1_PLAYER_NAME + profileId, new ValueUpdateEvent(Globals.s_textDict.GetStringById((int)TextLabels.TEXT_EMPTY), ValueUpdateEvent.ValueUpdateType.VUT_STRING));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PROFILE_1_AVATAR + profileId, new ValueUpdateEvent(ImageListConstants.ILC_AVATAR, -1, ValueUpdateEvent.ImageUpdateFlags.IUF_SPECIFIC));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PROFILE_1_TEXT + profileId, new ValueUpdateEvent(TextLabels.TEXT_CREATE, ValueUpdateEvent.ValueUpdateType.VUT_LABEL));
            }
        }

        /// <summary>
        /// Works on the currently selected profile through the id-less SaveGame overloads. Exactly
        /// one of the accept and info targets is made visible, depending on whether that profile is
        /// empty. A filled profile then fans out into config, cash, position, points, car, race,
        /// standings and highscore updates.
        /// </summary>
        void DispatchCurrentProfileDataUpdate()
        {
            bool isEmpty = GetSaveGame().IsProfileEmpty();
            
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PROFILE_ACCEPT, new ValueUpdateEvent(!isEmpty, ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE));
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PROFILE_INFO, new ValueUpdateEvent(isEmpty, ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE));


            // Sends the empty flag for the selected profile's slot. It uses the same
            // TCI_PROFILE_1 + id block as DispatchProfileDataUpdate.
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PROFILE_1 + GetSaveGame().GetSelectedProfileId(), new ValueUpdateEvent(isEmpty, ValueUpdateEvent.ValueUpdateType.VUT_BOOL));
            
            if (!isEmpty)
            {
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLAYER_NAME, new ValueUpdateEvent(GetSaveGame().GetProfileName(), ValueUpdateEvent.ValueUpdateType.VUT_STRING));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLAYER_AVATAR, new ValueUpdateEvent(GetSaveGame().GetProfileAvatar(), ValueUpdateEvent.ValueUpdateType.VUT_INT));
                // Config goes out before the player's cash, position and points.
                // WasProfileSelected decides there whether the saved or the temporary settings are
                // shown.
                UpdateCurrentPlayerConfig();
                UpdateCurrentPlayerInformation();

                // Car targets are refreshed only once the profile owns at least one car.
                // ResetSelectedCar runs before UpdateCarInformation, so every car event below is
                // built after the reset.
                if (GetSaveGame().WasAnyCarPurchased())
                {
                    ResetSelectedCar();
                    UpdateCarInformation();
                }

                UpdateRacesInformation();
                UpdateStandings();

                // A VUT_INFO event that carries no value, sent to the time-attack map target.
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_TIMEATTACK_MAP, new ValueUpdateEvent(ValueUpdateEvent.ValueUpdateType.VUT_INFO));
                UpdateHighscores(-1);
            }
            else
            {
                // Only the name and avatar are cleared. No car, race, standings or highscore
                // events are sent for an empty profile, so those targets keep whatever they last
                // showed.
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLAYER_NAME, new ValueUpdateEvent("", ValueUpdateEvent.ValueUpdateType.VUT_STRING));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLAYER_AVATAR, new ValueUpdateEvent(-1, ValueUpdateEvent.ValueUpdateType.VUT_INT));
            }
        }
        #endregion

        #region EVENT CAR INFO

        /// <summary>
        /// The order matters. UpdateCarMaxStats sets the scale on the bumper, engine and steering
        /// stat targets before the matching updates send the real values with VUT_MAX_FLOAT_CHECK.
        /// All calls use the defaults, so afterPurchase and ingame are false here.
        /// </summary>
        void UpdateCarInformation()
        {
            UpdateStatusCarInformation();
            UpdateNameCarInformation();
            UpdateColorCarInformation();
            UpdateImageCarInformation();
            UpdateGearoxCarInformation();
            UpdateCarMaxStats();
            UpdateCarPaintButton();
            UpdateBumberCarInformation();
            UpdateEngineCarInformation();
            UpdateSteeringCarInformation();
            UpdateOtherUpgradesCarInformation();
            UpdateDamageCarInformation();
            UpdateFuelCarInformation();
        }

        /// <summary>
        /// With no callback, OnSaveEnd is handed to the save directly. With a callback, a wrapper
        /// runs OnSaveEnd first and then the caller's action, both after the save reports
        /// completion. This goes through Globals.s_saveGame rather than GetSaveGame().
        /// </summary>
        public void SaveData(Action result = null)
	    {
            if (result == null)
                Globals.s_saveGame.SaveData(OnSaveEnd);
            else
            Globals.s_saveGame.SaveData(() =>
            {
                OnSaveEnd();
                result();
            });
	    }

	    private void OnSaveEnd()
	    {
	        
	    }

	    void UpdateStatusCarInformation()
        {
            // During the tutorial only the NEW group is forced visible. The OWN group gets no
            // event, so it keeps its previous visibility whether or not the car is owned.
            bool carPurchased = GetSaveGame().IsCarPurchased(GetCurrentlySelectedCar());
            if (!GetSaveGame().IsTutorialInProgress())
            {
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_GROUP_CAR_NEW, new ValueUpdateEvent(!carPurchased, ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_GROUP_CAR_OWN, new ValueUpdateEvent(carPurchased, ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE));
            }
            else
            {
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_GROUP_CAR_NEW, new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE));
            }
        }

        void UpdateNameCarInformation()
        {
            // The name is sent as a label id for the receiver to resolve. The price goes out as a
            // cash-formatted int.
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_CAR_NAME, new ValueUpdateEvent(GetSaveGame().GetCarName(GetCurrentlySelectedCar()), ValueUpdateEvent.ValueUpdateType.VUT_LABEL));
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_CAR_PRICE, new ValueUpdateEvent(GetSaveGame().GetCarPrice(GetCurrentlySelectedCar()), ValueUpdateEvent.ValueUpdateType.VUT_INT_CASH));
        }

        void UpdateColorCarInformation()
        {
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_CAR_COLOR, new ValueUpdateEvent(GetSaveGame().GetCarColor(GetCurrentlySelectedCar()), ValueUpdateEvent.ValueUpdateType.VUT_INT));
        }

        void UpdateImageCarInformation()
        {
            // The front image is sent with animation, partial and fade-out flags added to
            // IUF_SPECIFIC. The small back image below gets IUF_SPECIFIC alone. The flags are
            // combined with bitwise OR.
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_CAR, new ValueUpdateEvent(ImageListConstants.ILC_CAR_FRONT, 0, 
                ValueUpdateEvent.ImageUpdateFlags.IUF_ANIM |
                ValueUpdateEvent.ImageUpdateFlags.IUF_SPECIFIC |
                ValueUpdateEvent.ImageUpdateFlags.IUF_PARTIAL |
                ValueUpdateEvent.ImageUpdateFlags.IUF_FADEOUT));

            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_CAR_SMALL, new ValueUpdateEvent(ImageListConstants.ILC_CAR_BACK, 0, ValueUpdateEvent.ImageUpdateFlags.IUF_SPECIFIC));
            
        }

        void UpdateGearoxCarInformation()
        {
            // The gearbox mode is queried twice, once for the short AUTO/MANUAL label and once for
            // the full transition label, so both targets always agree.
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_TEXT_AUTO_MANUAL, new ValueUpdateEvent(GetSaveGame().IsCarGearboxAuto(GetCurrentlySelectedCar()) ? TextLabels.TEXT_AUTO : TextLabels.TEXT_MANUAL, ValueUpdateEvent.ValueUpdateType.VUT_LABEL));
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_TEXT_AUTO_MANUAL_FULL, new ValueUpdateEvent(GetSaveGame().IsCarGearboxAuto(GetCurrentlySelectedCar()) ? TextLabels.TEXT_TRANSITION_AUTOMATIC : TextLabels.TEXT_TRANSITION_MANUAL, ValueUpdateEvent.ValueUpdateType.VUT_LABEL));
        }

        void UpdateCarPaintButton()
        {
            // The ultimate car (index 6) is handled apart from the others here and in
            // UpdateCarMaxStats. It never shows the paint group and gets the full max scale instead
            // of the 30 scale.
            bool ultimateCar = m_tmpSelectedCar == (int)CarType.ECT_PENETRATOR_8080;
            // The owned check also uses m_tmpSelectedCar, so both inputs to visible describe the
            // same car.
            bool carPurchased = GetSaveGame().IsCarPurchased(m_tmpSelectedCar);

            // The paint group shows only for an owned car other than index 6. An owned ultimate
            // car gives false, and an unowned car of any type also gives false.
            bool visible = !ultimateCar && carPurchased;
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_GROUP_CAR_PENETRATOR, new ValueUpdateEvent(visible, ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE));
        }

        void UpdateCarMaxStats()
        {
            bool ultimateCar = m_tmpSelectedCar == (int)CarType.ECT_PENETRATOR_8080;
            
            // Each stat target first receives the value 1 with the scale type. The real stat value
            // arrives afterwards from the matching bumper, engine or steering update.
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_BUMPERS_STATS, new ValueUpdateEvent(1, ultimateCar ? ValueUpdateEvent.ValueUpdateType.VUT_MAX_FLOAT_FULL : ValueUpdateEvent.ValueUpdateType.VUT_MAX_FLOAT_30));
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_ENGINE_STATS, new ValueUpdateEvent(1, ultimateCar ? ValueUpdateEvent.ValueUpdateType.VUT_MAX_FLOAT_FULL : ValueUpdateEvent.ValueUpdateType.VUT_MAX_FLOAT_30));
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_STEERING_STATS, new ValueUpdateEvent(1, ultimateCar ? ValueUpdateEvent.ValueUpdateType.VUT_MAX_FLOAT_FULL : ValueUpdateEvent.ValueUpdateType.VUT_MAX_FLOAT_30));
        }

        /// <summary>
        /// Callers passing afterPurchase true get VUT_MAX_FLOAT_EQUAL for the stat value instead of
        /// VUT_MAX_FLOAT_CHECK. UpdateCarInformation uses the default. The engine and steering
        /// updates below follow the same pattern.
        /// </summary>
        void UpdateBumberCarInformation(bool afterPurchase = false)
        {
            int TCI_value = GetSaveGame().GetCarBumperStats(GetCurrentlySelectedCar());
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_BUMPERS_STATS, new ValueUpdateEvent(TCI_value, afterPurchase ? ValueUpdateEvent.ValueUpdateType.VUT_MAX_FLOAT_EQUAL : ValueUpdateEvent.ValueUpdateType.VUT_MAX_FLOAT_CHECK));

            int TCI_Cost = GetSaveGame().GetCarBumperUpgradeCost(GetCurrentlySelectedCar());
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_BUMPERS_UPGRADE_COST, new ValueUpdateEvent(TCI_Cost, ValueUpdateEvent.ValueUpdateType.VUT_INT_CASH));
            // A cost of SaveGame.SPECIAL_COST (-2) disables the button. The cost is still sent
            // first, so the label receives -2 as well. The same rule applies to every upgrade,
            // repair and refuel button below.
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_BTN_CAR_UPGRADE_BUMPERS, new ValueUpdateEvent(TCI_Cost != SaveGame.SPECIAL_COST, ValueUpdateEvent.ValueUpdateType.VUT_ENABLE));
        }

        void UpdateEngineCarInformation(bool afterPurchase = false)
        {
            int TCI_value = GetSaveGame().GetCarEngineStats(GetCurrentlySelectedCar());
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_ENGINE_STATS, new ValueUpdateEvent(TCI_value, afterPurchase ? ValueUpdateEvent.ValueUpdateType.VUT_MAX_FLOAT_EQUAL : ValueUpdateEvent.ValueUpdateType.VUT_MAX_FLOAT_CHECK));

            int TCI_Cost = GetSaveGame().GetCarEngineUpgradeCost(GetCurrentlySelectedCar());
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_ENGINE_UPGRADE_COST, new ValueUpdateEvent(TCI_Cost, ValueUpdateEvent.ValueUpdateType.VUT_INT_CASH));
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_BTN_CAR_UPGRADE_ENGINE, new ValueUpdateEvent(TCI_Cost != SaveGame.SPECIAL_COST, ValueUpdateEvent.ValueUpdateType.VUT_ENABLE));
        }

        void UpdateSteeringCarInformation(bool afterPurchase = false)
        {
            int TCI_value = GetSaveGame().GetCarSteeringStats(GetCurrentlySelectedCar());
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_STEERING_STATS, new ValueUpdateEvent(TCI_value, afterPurchase ? ValueUpdateEvent.ValueUpdateType.VUT_MAX_FLOAT_EQUAL : ValueUpdateEvent.ValueUpdateType.VUT_MAX_FLOAT_CHECK));

            int TCI_Cost = GetSaveGame().GetCarSteeringUpgradeCost(GetCurrentlySelectedCar());
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_STEERING_UPGRADE_COST, new ValueUpdateEvent(TCI_Cost, ValueUpdateEvent.ValueUpdateType.VUT_INT_CASH));
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_BTN_CAR_UPGRADE_STEERING, new ValueUpdateEvent(TCI_Cost != SaveGame.SPECIAL_COST, ValueUpdateEvent.ValueUpdateType.VUT_ENABLE));
        }

        /// <summary>
        /// Radar and nitro have no stat bar, only a cost label and a button. The same cost variable
        /// is reused for both, so each pair of events must use the value fetched just before it.
        /// </summary>
        void UpdateOtherUpgradesCarInformation()
        {
            int TCI_Cost = GetSaveGame().GetCarRadarUpgradeCost(GetCurrentlySelectedCar());
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_RADAR_UPGRADE_COST, new ValueUpdateEvent(TCI_Cost, ValueUpdateEvent.ValueUpdateType.VUT_INT_CASH));
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_BTN_CAR_RADAR, new ValueUpdateEvent(TCI_Cost != SaveGame.SPECIAL_COST, ValueUpdateEvent.ValueUpdateType.VUT_ENABLE));

            TCI_Cost = GetSaveGame().GetCarNitroUpgradeCost(GetCurrentlySelectedCar());
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_NITRO_UPGRADE_COST, new ValueUpdateEvent(TCI_Cost, ValueUpdateEvent.ValueUpdateType.VUT_INT_CASH));
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_BTN_CAR_NITRO, new ValueUpdateEvent(TCI_Cost != SaveGame.SPECIAL_COST, ValueUpdateEvent.ValueUpdateType.VUT_ENABLE));
        }

        /// <summary>
        /// Out of a race, the saved damage and repair cost of the selected car are used. In-game,
        /// the live damage is read from the player car and negated, and that negated value is both
        /// displayed and priced through the float overload. A GetDamage of 0.25 becomes -0.25 here.
        /// </summary>
        void UpdateDamageCarInformation(bool ingame = false)
        {
            float TCI_Value = 0f;
            int TCI_Cost = 0;
            if (!ingame)
            {
                TCI_Value = GetSaveGame().GetCarDamage(GetCurrentlySelectedCar());
                TCI_Cost = GetSaveGame().GetCarRepairCost(GetCurrentlySelectedCar());
            }
            else
            {
                TCI_Value = -GamePlayState.GetInstance().GetPlayerCar().GetCarParams().GetDamage();
                TCI_Cost = GetSaveGame().GetCarRepairCost(TCI_Value);
            }
            
            
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_DAMAGE_SCALE, new ValueUpdateEvent(TCI_Value, ValueUpdateEvent.ValueUpdateType.VUT_FLOAT_PERCENT));
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_REPAIR_COST, new ValueUpdateEvent(TCI_Cost, ValueUpdateEvent.ValueUpdateType.VUT_INT_CASH));
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_BTN_CAR_REPAIR, new ValueUpdateEvent(TCI_Cost != SaveGame.SPECIAL_COST, ValueUpdateEvent.ValueUpdateType.VUT_ENABLE));
        }

        /// <summary>
        /// In-game, fuel left comes from the live player car without changing its sign, and the
        /// refuel cost is priced from that float. Unlike damage, it is sent as VUT_FLOAT rather
        /// than a percent.
        /// </summary>
        void UpdateFuelCarInformation(bool ingame = false)
        {
            float TCI_Value = 0f;
            int TCI_Cost = 0;
            if (!ingame)
            {
                TCI_Value = GetSaveGame().GetCarFuel(GetCurrentlySelectedCar());
                TCI_Cost = GetSaveGame().GetCarRefuelCost(GetCurrentlySelectedCar());
            }
            else
            {
                TCI_Value = GamePlayState.GetInstance().GetPlayerCar().GetCarParams().GetFuelLeft();
                TCI_Cost = GetSaveGame().GetCarRefuelCost(TCI_Value);
            }
            
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_FUEL_STATS, new ValueUpdateEvent(TCI_Value, ValueUpdateEvent.ValueUpdateType.VUT_FLOAT));
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_REFUEL_COST, new ValueUpdateEvent(TCI_Cost, ValueUpdateEvent.ValueUpdateType.VUT_INT_CASH));
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_BTN_CAR_REFUEL, new ValueUpdateEvent(TCI_Cost != SaveGame.SPECIAL_COST, ValueUpdateEvent.ValueUpdateType.VUT_ENABLE));
        }

        /// <summary>
        /// Until a profile has been selected, the temporary settings are shown instead of the saved
        /// ones. The units slider uses 0 for MPH and 1 otherwise.
        /// </summary>
        void UpdateCurrentPlayerConfig()
        {
            if (GetSaveGame().WasProfileSelected())
            {
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_UNITS_SLIDER, new ValueUpdateEvent(GetSaveGame().IsMPH() ? 0 : 1, ValueUpdateEvent.ValueUpdateType.VUT_INT));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MUSIC_AMOUNT, new ValueUpdateEvent(GetSaveGame().GetVolumeMusic(), ValueUpdateEvent.ValueUpdateType.VUT_INT));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_SFX_AMOUNT, new ValueUpdateEvent(GetSaveGame().GetVolumeSFX(), ValueUpdateEvent.ValueUpdateType.VUT_INT));
            }
            else
            {
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_UNITS_SLIDER, new ValueUpdateEvent(GetSaveGame().IsTmpMPH() ? 0 : 1, ValueUpdateEvent.ValueUpdateType.VUT_INT));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MUSIC_AMOUNT, new ValueUpdateEvent(GetSaveGame().GetTmpVolumeMusic(), ValueUpdateEvent.ValueUpdateType.VUT_INT));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_SFX_AMOUNT, new ValueUpdateEvent(GetSaveGame().GetTmpVolumeSFX(), ValueUpdateEvent.ValueUpdateType.VUT_INT));
            }
        }
        
        void UpdateCurrentPlayerInformation()
        {
            UpdateCashCurrentPlayerInformation(false);
            UpdatePositionCurrentPlayerInformation();
            UpdatePointsCurrentPlayerInformation();
        }

        /// <summary>
        /// In-game, TCI_CASH_TOTAL receives the saved balance, while TCI_PLAYER_MONEY receives that
        /// balance with the fee and in-race spending added back and both rewards taken off. For
        /// example, 1000 + 200 fee - 500 prize - 100 mission + 50 spent gives 650.
        /// </summary>
        void UpdateCashCurrentPlayerInformation(bool ingame)
        {
            int playerMoney = GetSaveGame().GetPlayerCash();
            if (ingame)
            {
                int raceFee = GetRaceFee();
                int playerReward = GetPlayerRaceReward();
                int missionReward = GetMissionReward();

                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_END_RACE_FEE, new ValueUpdateEvent(raceFee, ValueUpdateEvent.ValueUpdateType.VUT_INT));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_END_RACE_PRIZE, new ValueUpdateEvent(playerReward, ValueUpdateEvent.ValueUpdateType.VUT_INT));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MISSION_POPUP_PRIZE, new ValueUpdateEvent(missionReward, ValueUpdateEvent.ValueUpdateType.VUT_INT));

                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_END_RACE_REPAIR_FUEL, new ValueUpdateEvent(m_cashSpentIngame, ValueUpdateEvent.ValueUpdateType.VUT_INT));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_CASH_TOTAL, new ValueUpdateEvent(playerMoney, ValueUpdateEvent.ValueUpdateType.VUT_INT));

               
                playerMoney = playerMoney + raceFee - playerReward - missionReward + m_cashSpentIngame;
            }
            else
            {
                // Out of a race, the mocking button is shown whenever the saved cash is below the
                // fee of the first entry in m_levelData.
                ShowMockingGameButton(GetSaveGame().GetPlayerCash() < Globals.s_levelDataLoader.m_levelData[0].GetFee());
            }
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLAYER_MONEY, new ValueUpdateEvent(playerMoney, ValueUpdateEvent.ValueUpdateType.VUT_INT));
        }

        void UpdatePositionCurrentPlayerInformation()
        {
            // The position is sent as a string, not an int.
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLAYER_POSITION, new ValueUpdateEvent(GetSaveGame().GetPlayerPosition(), ValueUpdateEvent.ValueUpdateType.VUT_STRING));
        }

        /// <summary>
        /// With extended set, the points earned are the race's points minus those already stored
        /// for the selected race, floored at zero. Scoring 30 against a stored 40 gives 0 earned.
        /// Scoring 20 against a stored 5 gives 15, and the total becomes current points plus 15.
        /// </summary>
        void UpdatePointsCurrentPlayerInformation(bool extended = false)
        {
            int playerPoints = GetSaveGame().GetPlayerCareerRoadPoints();
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLAYER_POINTS, new ValueUpdateEvent(playerPoints, ValueUpdateEvent.ValueUpdateType.VUT_INT));

            if (extended)
            {
                int playerGainedPoints = GetPlayerPointsForRace() - GetSaveGame().GetRacePoints(GetSelectedRace());
                if (playerGainedPoints < 0) playerGainedPoints = 0;

                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_POINTS_EARNED, new ValueUpdateEvent(playerGainedPoints, ValueUpdateEvent.ValueUpdateType.VUT_INT));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_POINTS_TOTAL, new ValueUpdateEvent(playerPoints + playerGainedPoints, ValueUpdateEvent.ValueUpdateType.VUT_INT));
            }
        }
        #endregion

        #region EVENT RACE INFO

        /// <summary>
        /// A position with no car sends nothing. Owner id -20 is shown as the player, a positive id
        /// as an opponent, and any other id as PT_LOCAL with no name or avatar events. Every car
        /// that exists gets its reward and points sent.
        /// </summary>
        void UpdatePodiumInformation(int pos)
        {
            Car car = GetCar(pos);
            if (car == null)
            {
                return;
            }
            int ownerId = car.GetOwnerId();
            if (ownerId == -20)
            {
                // Podium targets use the blocks starting at TCI_PLACE_01, TCI_PLACE_01_NAME,
                // TCI_PLACE_01_REWARD, TCI_PLACE_01_POINTS and TCI_PLACE_01_AVATAR plus pos. The
                // reward and points blocks are only three wide, which limits the pos values that
                // avoid overlap.
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLACE_01 + pos, new ValueUpdateEvent(InkPodium.PodiumType.PT_PLAYER));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLACE_01_NAME + pos, new ValueUpdateEvent(GetSaveGame().GetProfileName(), ValueUpdateEvent.ValueUpdateType.VUT_STRING));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLACE_01_AVATAR + pos, new ValueUpdateEvent(ImageListConstants.ILC_AVATAR, GetSaveGame().GetProfileAvatar(), ValueUpdateEvent.ImageUpdateFlags.IUF_SPECIFIC | ValueUpdateEvent.ImageUpdateFlags.IUF_PARTIAL));
            }
            else if (ownerId > 0)
            {
                // The owner id doubles as the opponent lookup key and, cast to TextLabels below,
                // as the label id of the opponent's name.
                EnemyStruct enemy = GetSaveGame().GetOpponentByName(ownerId);
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLACE_01 + pos, new ValueUpdateEvent(InkPodium.PodiumType.PT_OPP));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLACE_01_NAME + pos, new ValueUpdateEvent((TextLabels)ownerId, ValueUpdateEvent.ValueUpdateType.VUT_LABEL));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLACE_01_AVATAR + pos, new ValueUpdateEvent(ImageListConstants.ILC_MISSION_OPP_AVATAR, (int)enemy.m_avatarID, ValueUpdateEvent.ImageUpdateFlags.IUF_SPECIFIC | ValueUpdateEvent.ImageUpdateFlags.IUF_PARTIAL));
            }
            else
            {
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLACE_01 + pos, new ValueUpdateEvent(InkPodium.PodiumType.PT_LOCAL));
            }
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLACE_01_REWARD + pos, new ValueUpdateEvent(GetRaceReward(pos), ValueUpdateEvent.ValueUpdateType.VUT_INT_CASH));
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLACE_01_POINTS + pos, new ValueUpdateEvent(GetPointsForRace(pos), ValueUpdateEvent.ValueUpdateType.VUT_INT));
        }
        #endregion
    }
}
