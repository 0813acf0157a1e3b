/*
 * Carries the car-shop, track-editor and race-result logic for the racer's data controller,
 * working on the shared save game reached through Globals.s_saveGame and pushing UI changes out as
 * events through Globals.s_eventManager. Editor slider handlers write into the temporary track and
 * then rebroadcast the regenerated track code. Purchases, upgrades, refuels and repairs first
 * check affordability against the player's cash, then charge through the SpentPlayerCashWrapper
 * family, which also records spending made while in game so RestoreCashSpentIngame can refund it
 * or ClearCashSpentIngame can report it to achievements. End-of-race helpers snapshot positions
 * into m_endRaceData, from which rewards and points are derived.
 */
using System;
using GameEngine.Engine.input;
using GameEngine.Racer.Achievements;
using GameEngine.Racer.Components;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using GameEngine.Racer.Missions;
using GameEngine.Racer.MockingGames;
using Microsoft.Xna.Framework;

namespace GameEngine.Racer
{

    partial class DataController : IButtonHandler, IKeyHandler
    {

        /* HANDLERS */

        bool HandleRoadLanesMin(ValueUpdateEvent valueUpdate)
        {
            // Only integer updates are applied; any other update type is ignored, yet the handler
            // still returns true, so the event is treated as handled either way.
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT)
            {
                TrackStruct trackConfig = Globals.s_saveGame.GetTmpTrackStruct();
                trackConfig.SetLanesMin(valueUpdate.m_intValue);

                // Sends the new minimum to the maximum-lanes slider as a lower limiter, so the
                // maximum cannot be moved below the minimum.
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LANES_MAX, new ValueUpdateEvent(valueUpdate.m_intValue, ValueUpdateEvent.ValueUpdateType.VUT_INT_SLIDER_MIN_LIMITER));

                // Every editor change regenerates the saved track code from the temporary track
                // and pushes it to the editor's code display as a string.
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_TRACK_CODE, new ValueUpdateEvent(trackConfig.GetSavedTrackCode(), ValueUpdateEvent.ValueUpdateType.VUT_STRING));
            }
            return true;
        }

        bool HandleRoadLanesMax(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT)
            {
                TrackStruct trackConfig = Globals.s_saveGame.GetTmpTrackStruct();
                trackConfig.SetLanesMax(valueUpdate.m_intValue);

                // Mirror of the minimum handler: the new maximum becomes the upper limiter of the
                // minimum-lanes slider, keeping min no greater than max.
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LANES_MIN, new ValueUpdateEvent(valueUpdate.m_intValue, ValueUpdateEvent.ValueUpdateType.VUT_INT_SLIDER_MAX_LIMITER));

                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_TRACK_CODE, new ValueUpdateEvent(trackConfig.GetSavedTrackCode(), ValueUpdateEvent.ValueUpdateType.VUT_STRING));
            }
            return true;
        }

        bool HandleRoadHillsAmount(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT)
            {
                TrackStruct trackConfig = Globals.s_saveGame.GetTmpTrackStruct();
                trackConfig.SetHillsAmount(valueUpdate.m_intValue);

                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_TRACK_CODE, new ValueUpdateEvent(trackConfig.GetSavedTrackCode(), ValueUpdateEvent.ValueUpdateType.VUT_STRING));
            }
            return true;
        }

        bool HandleRoadLanesRandomnessAmount(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT)
            {
                TrackStruct trackConfig = Globals.s_saveGame.GetTmpTrackStruct();
                trackConfig.SetLanesRandomness(valueUpdate.m_intValue);

                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_TRACK_CODE, new ValueUpdateEvent(trackConfig.GetSavedTrackCode(), ValueUpdateEvent.ValueUpdateType.VUT_STRING));
            }
            return true;
        }

        bool HandleRoadCurvesAmount(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT)
            {
                TrackStruct trackConfig = Globals.s_saveGame.GetTmpTrackStruct();
                trackConfig.SetCurvesAmount(valueUpdate.m_intValue);

                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_TRACK_CODE, new ValueUpdateEvent(trackConfig.GetSavedTrackCode(), ValueUpdateEvent.ValueUpdateType.VUT_STRING));
            }
            return true;
        }

        bool HandleRoadPolice(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT)
            {
                TrackStruct trackConfig = Globals.s_saveGame.GetTmpTrackStruct();
                trackConfig.SetPoliceState(valueUpdate.m_intValue);

                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_TRACK_CODE, new ValueUpdateEvent(trackConfig.GetSavedTrackCode(), ValueUpdateEvent.ValueUpdateType.VUT_STRING));
            }
            return true;
        }


        /* MOCKING GAME - TICKET */

        bool HasEnoughCash(int price)
        {
            // Inclusive comparison: cash exactly equal to the price is enough, e.g. 500 cash
            // against a price of 500 returns true.
            return GetSaveGame().GetPlayerCash() >= price;
        }
        
        bool HasEnoughCashForCar()
        {
            // Every shop check prices the car held in m_tmpSelectedCar (the browsed car), not the
            // car stored as selected in the save game.
            int price = GetSaveGame().GetCarPrice(GetCurrentlySelectedCar());
            return HasEnoughCash(price);
        }


        bool HasEnoughCashForEngineUpgrade()
        {
            int price = GetSaveGame().GetCarEngineUpgradeCost(GetCurrentlySelectedCar());
            return HasEnoughCash(price);
        }

        bool HasEnoughCashForSteeringUpgrade()
        {
            int price = GetSaveGame().GetCarSteeringUpgradeCost(GetCurrentlySelectedCar());
            return HasEnoughCash(price);
        }

        bool HasEnoughCashForBumperUpgrade()
        {
            int price = GetSaveGame().GetCarBumperUpgradeCost(GetCurrentlySelectedCar());
            return HasEnoughCash(price);
        }

        bool HasEnoughCashForRadar()
        {
            int price = GetSaveGame().GetCarRadarUpgradeCost(GetCurrentlySelectedCar());
            return HasEnoughCash(price);
        }

        bool HasEnoughCashForNitro()
        {
            int price = GetSaveGame().GetCarNitroUpgradeCost(GetCurrentlySelectedCar());
            return HasEnoughCash(price);
        }

        bool HasEnoughCashForFullRefuel()
        {
            int price = GetSaveGame().GetCarRefuelCost(GetCurrentlySelectedCar());
            return HasEnoughCash(price);
        }

        bool HasEnoughCashForFullRefuelIngame()
        {
            // In game, the cost is derived from the live car's remaining fuel rather than from the
            // saved car, using the float overload of GetCarRefuelCost.
            float amount = GamePlayState.GetInstance().GetPlayerCar().GetCarParams().GetFuelLeft(true);
            int price = GetSaveGame().GetCarRefuelCost(amount);
            return HasEnoughCash(price);
        }

        bool HasEnoughCashForFullRepair()
        {
            int price = GetSaveGame().GetCarRepairCost(GetCurrentlySelectedCar());
            return HasEnoughCash(price);
        }

        bool HasEnoughCashForFullRepairIngame()
        {
            // The live car's damage is negated before pricing, so damage stored as a negative
            // value becomes a positive amount; -1 is passed as the second argument of
            // GetCarRepairCost.
            float damageAmount = -GamePlayState.GetInstance().GetPlayerCar().GetCarParams().GetDamage(true);
            int price = GetSaveGame().GetCarRepairCost(damageAmount, -1);
            return HasEnoughCash(price);
        }

        bool HasEnoughCashForTikcet()
        {
            return HasEnoughCash(CarDefaultConfigs.s_ticketCost);
        }

        public void MockingGameFinished()
        {
            // The reward is granted without the restore flag, so the cash-update achievement check
            // runs.
            GivePlayerCashWrapper(MockingGamesManager.MOCKING_GAME_REWARD);
        }

        void ShowMockingGameButton(bool show)
        {
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MINIGAME_BTN, new ValueUpdateEvent(show, ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE));
        }


        /* I/O Selection */
       
        void PreviousCar()
        { 
            // Cycling backwards from ECT_TESTOSTERANDO wraps to the end of the list: to
            // ECT_PENETRATOR_8080 when the ultimate car is enabled, otherwise to ECT_TENSOR.
            if (m_tmpSelectedCar == (int)CarType.ECT_TESTOSTERANDO)
            {
                if(GetSaveGame().IsUltimateCarEnabled())
                {
                    m_tmpSelectedCar = (int)CarType.ECT_PENETRATOR_8080;
                }
                else
                {
                    m_tmpSelectedCar = (int)CarType.ECT_TENSOR;
                }
                
            }
            else
            {
                m_tmpSelectedCar--;
            }
        }

        void NextCar()
        {
            // From ECT_TENSOR the next car is ECT_PENETRATOR_8080 only when the ultimate car is
            // enabled; otherwise the list wraps straight to ECT_TESTOSTERANDO.
            if (m_tmpSelectedCar == (int)CarType.ECT_TENSOR)
            {
                if (GetSaveGame().IsUltimateCarEnabled())
                {
                    m_tmpSelectedCar = (int)CarType.ECT_PENETRATOR_8080;
                }
                else
                {
                    m_tmpSelectedCar = (int)CarType.ECT_TESTOSTERANDO;
                }
            }
            else if (m_tmpSelectedCar == (int)CarType.ECT_PENETRATOR_8080)
            {
                // The ultimate car is always followed by ECT_TESTOSTERANDO, closing the cycle.
                m_tmpSelectedCar = (int)CarType.ECT_TESTOSTERANDO;
            }
            else
            {
                // Any other car advances to the next enum value, so the cycle relies on the car
                // ids lying between ECT_TESTOSTERANDO and ECT_TENSOR in order.
                m_tmpSelectedCar++;
            }
        }

        bool CarPurchase()
        {
            if (HasEnoughCashForCar())
            {
                // Cash is charged before the purchase is recorded; both use the browsed car's id,
                // and the price is read again rather than reused from the check.
                SpentPlayerCashWrapper(GetSaveGame().GetCarPrice(GetCurrentlySelectedCar()));
                GetSaveGame().SetCarPurchase(GetCurrentlySelectedCar());

                //checking tutorial progress
                if (GetSaveGame().IsTutorialInProgress())
                {
                    // During the tutorial a purchase moves the tutorial on via TutorialSecondStep,
                    // which itself acts only while no car counts as purchased.
                    TutorialSecondStep();
                }

                /* Check achievements */
                AchievementsChecker.CarOwner();
                
                return true;
            }
            // Returns false without changing anything when the player cannot afford the car.
            return false;
        }

        void ChangeGearbox()
        {
            // Toggles between automatic and manual gearbox by writing back the negation of the
            // current setting.
            GetSaveGame().SetCarGearbox(GetCurrentlySelectedCar(), !GetSaveGame().IsCarGearboxAuto(GetCurrentlySelectedCar()));
            UpdateGearoxCarInformation();
        }

        void UpgradeBumper()
        {
            // An upgrade needs both enough cash and a stat that is not yet at its maximum; if
            // either fails nothing is charged or changed.
            if (HasEnoughCashForBumperUpgrade() && !GetSaveGame().IsCarBumperStatsMax(GetCurrentlySelectedCar()))
            {
                SpentPlayerCashWrapper(GetSaveGame().GetCarBumperUpgradeCost(GetCurrentlySelectedCar()));
                GetSaveGame().IncreaseCarBumperStats(GetCurrentlySelectedCar());
                UpdateBumberCarInformation(true);
                // Damage information is refreshed as well after an upgrade, alongside the upgraded
                // stat's own display.
                UpdateDamageCarInformation();
                AchievementsChecker.BumpersUpgrade();
                AchievementsChecker.BestCarOwner();
            }
        }

        void UpgradeEngine()
        {
            if (HasEnoughCashForEngineUpgrade() && !GetSaveGame().IsCarEngineStatsMax(GetCurrentlySelectedCar()))
            {
                SpentPlayerCashWrapper(GetSaveGame().GetCarEngineUpgradeCost(GetCurrentlySelectedCar()));
                GetSaveGame().IncreaseCarEngineStats(GetCurrentlySelectedCar());
                UpdateEngineCarInformation(true);
                UpdateDamageCarInformation();
                AchievementsChecker.EngineUpgrade();
                AchievementsChecker.BestCarOwner();
            }
        }

        void UpgradeSteering()
        {
            if (HasEnoughCashForSteeringUpgrade() && !GetSaveGame().IsCarSteeringStatsMax(GetCurrentlySelectedCar()))
            {
                SpentPlayerCashWrapper(GetSaveGame().GetCarSteeringUpgradeCost(GetCurrentlySelectedCar()));
                GetSaveGame().IncreaseCarSteeringStats(GetCurrentlySelectedCar());
                UpdateSteeringCarInformation(true);
                UpdateDamageCarInformation();
                AchievementsChecker.SteeringUpgrade();
                AchievementsChecker.BestCarOwner();
            }
        }

        void UpgradeRadar()
        {
            // Radar and nitro are set rather than increased, and refresh the shared other-upgrades
            // display.
            if (HasEnoughCashForRadar() && !GetSaveGame().IsCarRadarMax(GetCurrentlySelectedCar()))
            {
                SpentPlayerCashWrapper(GetSaveGame().GetCarRadarUpgradeCost(GetCurrentlySelectedCar()));
                GetSaveGame().SetCarRadar(GetCurrentlySelectedCar());
                UpdateOtherUpgradesCarInformation();
                AchievementsChecker.BestCarOwner();
            }
        }

        void UpgradeNitro()
        {
            if (HasEnoughCashForNitro() && !GetSaveGame().IsCarNitroMax(GetCurrentlySelectedCar()))
            {
                SpentPlayerCashWrapper(GetSaveGame().GetCarNitroUpgradeCost(GetCurrentlySelectedCar()));
                GetSaveGame().SetCarNitro(GetCurrentlySelectedCar());
                UpdateOtherUpgradesCarInformation();
                AchievementsChecker.BestCarOwner();
            }
        }

        void Refuel()
        {
            // Nothing happens when the tank is already full, so no cash is spent and no sound
            // plays.
            if (!GetSaveGame().IsCarTankFull(GetCurrentlySelectedCar()))
            {
                int price = GetSaveGame().GetCarRefuelCost(GetCurrentlySelectedCar());
                int playerCash = GetSaveGame().GetPlayerCash();
                float amount = GetSaveGame().GetCarRequiredFuel(GetCurrentlySelectedCar());
                // When cash covers the price the tank is filled with the full required amount and
                // the full price is charged.
                if (playerCash >= price)
                {
                    GetSaveGame().IncreaseCarFuel(GetCurrentlySelectedCar(), amount);
                    SpentPlayerCashWrapper(price);
                    AchievementsChecker.RefuelPerformed(price);
                }
                else
                {
                    // Otherwise all remaining cash buys a proportional share of fuel: e.g.
                    // required 0.6, price 200 and cash 50 adds 0.6 × 50 / 200 = 0.15 and charges
                    // 50, leaving the player at zero.
                    GetSaveGame().IncreaseCarFuel(GetCurrentlySelectedCar(), amount * (playerCash / (float)price));
                    SpentPlayerCashWrapper(playerCash);
                    AchievementsChecker.RefuelPerformed(playerCash);
                }
                UpdateFuelCarInformation();
            }
        }

        void RefuelIngame()
        {
            Car car = GamePlayState.GetInstance().GetPlayerCar();
            // The in-game top-up is offered only below 0.995 of a tank, so a nearly full tank is
            // left alone.
            if (car.GetCarParams().GetFuelLeft(false) < 0.995f)
            {
                float fuelLeft = GamePlayState.GetInstance().GetPlayerCar().GetCarParams().GetFuelLeft(true);
                int price = GetSaveGame().GetCarRefuelCost(fuelLeft);
                int playerCash = GetSaveGame().GetPlayerCash();
                // The live tank is handled as a 0 to 1 fraction, so the missing amount is 1 minus
                // what is left.
                float amount = 1.0f - fuelLeft;
                if (playerCash >= price)
                {
                    car.GetCarParams().SetFuelLeft(1.0f);
                    // Charged through the refuel wrapper so the spending is also counted in
                    // m_cashSpentIngameRefuel while in game.
                    SpentPlayerCashWrapperRefuel(price);
                }
                else
                {
                    // Partial refill with all remaining cash: fuel left 0.4, price 60 and cash 30
                    // sets 0.4 + 0.6 × 30 / 60 = 0.7.
                    car.GetCarParams().SetFuelLeft(fuelLeft + amount * (playerCash / (float)price));
                    SpentPlayerCashWrapperRefuel(playerCash);
                }
                UpdateFuelCarInformation(true);
            }
        }

        void Repair()
        {
            if (GetSaveGame().IsCarDamaged(GetCurrentlySelectedCar()))
            {
                int price = GetSaveGame().GetCarRepairCost(GetCurrentlySelectedCar());
                int playerCash = GetSaveGame().GetPlayerCash();
                float amount = GetSaveGame().GetCarDamage(GetCurrentlySelectedCar());
                // Full or partial repair works like Refuel; the cash sound is suppressed here and
                // the repair sound is played afterwards.
                if (playerCash >= price)
                {
                    GetSaveGame().DecreaseCarDamage(GetCurrentlySelectedCar(), amount);
                    SpentPlayerCashWrapper(price, false);
                    AchievementsChecker.RepairPerformed(price);
                }
                else
                {
                    // Partial repair removes damage in proportion to the cash held: damage 0.8,
                    // price 100 and cash 25 removes 0.2.
                    GetSaveGame().DecreaseCarDamage(GetCurrentlySelectedCar(), amount * (playerCash / (float)price));
                    SpentPlayerCashWrapper(playerCash, false);
                    AchievementsChecker.RepairPerformed(playerCash);
                }
                Globals.s_soundManager.PlaySfx(Globals.s_repairSfx, false);
                UpdateDamageCarInformation();
            }
        }

        void RepairIngame()
        {
            Car car = GamePlayState.GetInstance().GetPlayerCar();
            // Live damage is stored as a non-positive value, so negating it and comparing with
            // zero tests whether any damage exists.
            if (-car.GetCarParams().GetDamage(false) > 0.0f)
            {
                float damage = -GamePlayState.GetInstance().GetPlayerCar().GetCarParams().GetDamage(true);
                int price = GetSaveGame().GetCarRepairCost(damage, -1);
                int playerCash = GetSaveGame().GetPlayerCash();
                if (playerCash >= price)
                {
                    // Zero means fully repaired in the live car's damage scale.
                    car.GetCarParams().SetDamage(0.0f);
                    SpentPlayerCashWrapperRepair(price, false);
                }
                else
                {
                    // Result stays negative: with damage 0.8, price 100 and cash 50 this sets 0.8
                    // × 0.5 − 0.8 = −0.4, i.e. 0.4 of damage remains.
                    car.GetCarParams().SetDamage(((damage * ((playerCash) / (float)price)) - damage));
                    SpentPlayerCashWrapperRepair(playerCash, false);
                }
                if (Globals.s_gameManager.IsInGame())
                {
                    // When repairing during an actual race the player also gets a period of
                    // inviolability.
                    GamePlayState.GetCurrentPlayer().StartInviolability();
                }
                Globals.s_soundManager.PlaySfx(Globals.s_repairSfx, false);
                UpdateDamageCarInformation(true);
            }
        }

        void SelectRace(int race)
        {
            m_selectedRace = race;
            // The race index is kept locally and passed to the game manager so both agree on the
            // chosen track.
            Globals.s_gameManager.SelectTrack(race);
        }
        
        void SelectCar()
        {
            // Commits the browsed car as the save game's selected car; until then m_tmpSelectedCar
            // only affects the shop.
            GetSaveGame().SelectCar(m_tmpSelectedCar);
            UpdateStatusCarInformation();
        }

        bool TutorialFirstStep()
        {
            // The first tutorial step runs only while no car has been bought; it returns false
            // otherwise so the caller can skip the tutorial.
            if (!GetSaveGame().WasAnyCarPurchased())
            {
                // Forces the browsed car to ECT_TESTOSTERANDO and refreshes its information before
                // the buy button is highlighted.
                m_tmpSelectedCar = (int)CarType.ECT_TESTOSTERANDO;
                UpdateCarInformation();

                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_BTN_CAR_BUY, new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_ENABLE));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_BTN_CAR_BUY, new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_GLOW));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_TUTORIAL_FIRST_STEP, new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_ENABLE));
                // Finally moves the UI to the new-car screen.
                Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_CAR_NEW, TargetConstantsId.TCI_UNKNOWN));
                
                return true;
            }
            return false;
        }

        void TutorialSecondStep()
        {
            if (!GetSaveGame().WasAnyCarPurchased())
            {
                // Advances the saved tutorial step, stops the buy button glowing and switches the
                // tutorial button group off and the first-step target back on.
                GetSaveGame().TutorialNextStep();

                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_BTN_CAR_BUY, new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_GLOW));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_BTN_GROUP_CAR_TUTORIAL, new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_ENABLE));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_TUTORIAL_FIRST_STEP, new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_ENABLE));
            }
        }

        void TutorialSecondStepUpdate()
        {
            if (!GetSaveGame().WasAnyCarPurchased())
            {
                // Keeps the buy button's glow and enabled state in line with whether the browsed
                // car is affordable, while no car has been bought.
                if (!HasEnoughCashForCar())
                {
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_BTN_CAR_BUY, new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_GLOW));
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_BTN_CAR_BUY, new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_ENABLE));

                }
                else
                {
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_BTN_CAR_BUY, new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_GLOW));
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_BTN_CAR_BUY, new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_ENABLE));
                }
                
            }
        }

        void TutorialThirdStep()
        {
            if (GetSaveGame().WasAnyCarPurchased())
            {

                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_TUTORIAL_LAST_STEP, new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_GLOW));
            }
        }

        /// <summary>
        /// The final step runs only once a car exists; it advances the tutorial, re-enables the
        /// button group, refreshes standings and checks tutorial achievements, optionally returning
        /// to the main menu when dipatchEvent is true.
        /// </summary>
        bool TutorialLastStep(bool dipatchEvent = false)
        {
            if (GetSaveGame().WasAnyCarPurchased())
            {
                GetSaveGame().TutorialNextStep();

                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_TUTORIAL_LAST_STEP, new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_GLOW));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_BTN_GROUP_CAR_TUTORIAL, new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_ENABLE));

                UpdateStandings();

                if (dipatchEvent)
                {
                    Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_GOTO_SCREEN, ScreenEnum.SE_MAIN_MENU, TargetConstantsId.TCI_UNKNOWN));
                }

                /* Check achievements */
                AchievementsChecker.TutorialAchievements();

                return true;

                
            }
            return false;
        }

        public int GetSelectedRace()
        {
            return m_selectedRace;
        }

        public bool IsSpecialInputLocked()
        {
            // While the virtual keyboard is active the special-button lock is reported as off,
            // whatever m_lockSpecialButton holds.
            if (Globals.s_virtualKeyboardHandler.IsVirtualKeyboardActive)
            {
                return false;
            }
            return m_lockSpecialButton;
        }

        public void ResetSelectedCar()
        {
            // Discards any browsing and points the temporary selection back at the car stored as
            // selected in the save game.
            m_tmpSelectedCar = GetSaveGame().GetCurrentSelectedCar();
        }

        public int GetCurrentlySelectedCar()
        {
            return m_tmpSelectedCar;
        }

        public CarType GetCarType()
        {
            return GetSaveGame().GetCarType(GetCurrentlySelectedCar());
        }

        public int GetCarColor()
        {
            return GetSaveGame().GetCarColor(GetCurrentlySelectedCar());
        }

        public bool IsPoliceCatchProgressActive()
        {
            // True when the police-catch bit is set in the popup flag mask.
            return IsHudPopVisibile(HudPopupType.HPT_POLICE_CATCH_PROGRESS);
        }

        public void RestoreCashSpentIngame()
        {
            // Refunds all cash spent during the current race with the restore flag, so no cash
            // achievement fires, then zeroes all three spending counters.
            GivePlayerCashWrapper(m_cashSpentIngame, true);
            m_cashSpentIngame = 0;
            m_cashSpentIngameRepair = 0;
            m_cashSpentIngameRefuel = 0;
        }

        /// <summary>
        /// Drops the spending record without refunding it; when finished is true the accumulated
        /// refuel and repair totals are first reported to achievements before being reset.
        /// </summary>
        public void ClearCashSpentIngame(bool finished = false)
        {
            m_cashSpentIngame = 0;
            if (finished)
            {
                AchievementsChecker.RefuelPerformed(m_cashSpentIngameRefuel);
                AchievementsChecker.RepairPerformed(m_cashSpentIngameRepair);
            }
            m_cashSpentIngameRepair = 0;
            m_cashSpentIngameRefuel = 0;
        }

        public void UpdateSelectedCarStateAfterRace(Car playerCar)
        {
            // The live damage is negated to match the positive scale of the saved damage.
            float damageCurrent = -playerCar.GetCarParams().GetDamage(true);
            float fuelCurrent = playerCar.GetCarParams().GetFuelLeft(true);
            // Only the change made during the race is applied: saved damage 0.2 and live damage
            // 0.5 give a difference of 0.3 added to the saved car.
            float damageDifference = damageCurrent - GetSaveGame().GetSelectedCarDamage();
            // Fuel difference is saved minus live, so fuel consumed during the race is the
            // positive amount removed from the saved car.
            float fuelDifference = GetSaveGame().GetSelectedCarFuel() - fuelCurrent;
            GetSaveGame().IncreaseSelectedCarDamage(damageDifference);
            GetSaveGame().DecreaseSelectedCarFuel(fuelDifference);
            //update
            UpdateDamageCarInformation();
            UpdateFuelCarInformation();
        }

        public EndRaceData GetEndRaceData()
        {
            return m_endRaceData;
        }

        SaveGame GetSaveGame()
        {
            return Globals.s_saveGame;
        }

        bool IsRefuelRequiredForSelectedRace(int selectedRace)
        {
            // A race id of -1 means the currently selected race.
            if (selectedRace == -1)
            {
                selectedRace = GetSelectedRace();
            }
            // This fallback threshold is used when the race id is outside the loaded level list.
            float minRequiredForRefuelFlexible = UtilsMathRacer._0_20;
            if (0 <= selectedRace && selectedRace < Globals.s_levelDataLoader.m_levelData.Count)
            {
                //speed of the car the easiest way (if the player will not refuel)
                float speedOfCar = Defines.SPEED_MIN + (Defines.SPEED_MAX - Defines.SPEED_MIN) / 10.0f * GetSaveGame().GetSelectedCarEngineStats();

                //time in seconds spent on race
                float segmentsNumber = Globals.s_levelDataLoader.m_levelData[selectedRace].GetNumberOfSegments();
                float roadLength = Road.s_roadSegmentLength * segmentsNumber;
                // Race time is road length over speed, padded by a factor of 1.3.
                float timeOnRaoadInSeconds = 1.3f * roadLength / speedOfCar;

                //worst case fuel consumption
                float fuelConsumption = Defines.AUTO_GEAR_5_FUELCONSUMPTION;

                // The threshold is race time multiplied by the highest consumption (automatic
                // fifth gear) plus a small margin; refuelling is required when saved fuel is below
                // it.
                minRequiredForRefuelFlexible = timeOnRaoadInSeconds * fuelConsumption + UtilsMathRacer._0_01;
            }

            return (Globals.s_saveGame.GetSelectedCarFuel() < minRequiredForRefuelFlexible);
        }

        void SpentPlayerCashWrapperRefuel(int cash, bool playSfx = true)
        {
            // Refuel spending is counted here and again in the general counter inside
            // SpentPlayerCashWrapper, so m_cashSpentIngame stays the total of all in-game
            // spending.
            if (Globals.s_gameManager.IsInGame())
            {
                m_cashSpentIngameRefuel += cash;
            }
            SpentPlayerCashWrapper(cash, playSfx);
        }

        void SpentPlayerCashWrapperRepair(int cash, bool playSfx = true)
        {
            if (Globals.s_gameManager.IsInGame())
            {
                m_cashSpentIngameRepair += cash;
            }
            SpentPlayerCashWrapper(cash, playSfx);
        }

        void SpentPlayerCashWrapper(int cash, bool playSfx = true)
        {
            // In-game state is read once so the spending record and the cash display update agree.
            bool isInGame = Globals.s_gameManager.IsInGame();
            if (isInGame)
            {
                m_cashSpentIngame += cash;
            }
            // The save game's cash is reduced by the amount given; affordability is checked by
            // callers beforehand.
            GetSaveGame().SpentProfileCash(cash);
            UpdateCashCurrentPlayerInformation(isInGame);
            if (playSfx)
            {
                Globals.s_soundManager.PlaySfx(Globals.s_cashSfx, false);
            }
        }

        void GivePlayerCashWrapper(int cash, bool restore = false)
        {
            GetSaveGame().AddProfileCash(cash);
            UpdateCashCurrentPlayerInformation(Globals.s_gameManager.IsInGame());
            // Restore refunds skip the cash achievement check so refunded money is not counted as
            // earnings.
            if (!restore)
            {
                AchievementsChecker.CashUpdate();
            }
        }

        int GetRaceReward(int position)
        {
            // Indexes the level list with the selected race, so a valid race must already be
            // selected.
            int reward = Globals.s_levelDataLoader.m_levelData[GetSelectedRace()].GetReward();
            if (position == (int)ERaceCarPosition.ERCP_1)
            {
                return reward;
            }
            else if (position == (int)ERaceCarPosition.ERCP_2)
            {
                // Second place earns the reward scaled by UtilsMathRacer._0_50 and third by
                // UtilsMathRacer._0_25, each truncated to an int; any other position earns
                // nothing.
                return (int)(reward * UtilsMathRacer._0_50);
            }
            else if (position == (int)ERaceCarPosition.ERCP_3)
            {
                return (int)(reward * UtilsMathRacer._0_25);
            }
            else
            {
                return 0;
            }
        }

        int GetPlayerRaceReward()
        {
            return GetRaceReward(GetPlayerPosition());
        }

        int GetRaceFee()
        {
            return Globals.s_levelDataLoader.m_levelData[GetSelectedRace()].GetFee();
        }

        int GetMissionReward()
        {
            int result = 0;
            Mission mission = Globals.s_missionController.GetMission();
            // A mission reward is paid only for a mission that exists and has succeeded; the
            // mission achievement update is made only once the race is finished.
            if (mission != null && mission.IsSuccessful())
            {
                if (GamePlayState.GetInstance().IsRaceFinished())
                {
                    AchievementsChecker.MissionUpdate(mission.GetMissionId());
                }
                result = mission.GetReward();
            }
            return result;
        }

        int GetPointsForRace(int position)
        {
            // Standard races give 3, 2 and 1 points for the top three places and 0 otherwise.
            if (position == (int)ERaceCarPosition.ERCP_1)
            {
                return 3;
            }
            else if (position == (int)ERaceCarPosition.ERCP_2)
            {
                return 2;
            }
            else if (position == (int)ERaceCarPosition.ERCP_3)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        int GetPointsForFinalRace(int position)
        {
            // The final race awards 3 points to the winner only.
            if (position == (int)ERaceCarPosition.ERCP_1)
            {
                return 3;
            }

            return 0;
        }

        int GetPlayerPointsForRace()
        {
            // Chooses the final-race scoring when the selected race is the save game's final race
            // id.
            if (GetSelectedRace() == SaveGame.FINAL_RACE_ID)
            {
                return GetPointsForFinalRace(GetPlayerPosition());
            }

            return GetPointsForRace(GetPlayerPosition());
        }

        int GetPlayerPosition()
        {
            return m_endRaceData.m_playerPosition;
        }

        Car GetCar(int id)
        {
            return m_endRaceData.m_car[id];
        }

        void ResetEndRaceData()
        {
            m_endRaceData.Reset();
        }

        void UpdateEndRaceData()
        {
            // The level's NPC id list must have at least as many entries as m_npcsPosition, since
            // each slot looks up the id at the same index.
            int[] ids = Globals.s_levelDataLoader.m_levelData[GetSelectedRace()].GetNpc();

            //NPC InGame
            m_endRaceData.m_playerPosition = GamePlayState.GetInstance().GetPlayerPosition();
            // Copies references to the race's cars and their positions into m_endRaceData so
            // results can be read after gameplay state changes.
            for (int i = 0; i < m_endRaceData.m_car.Length; ++i)
            {
                m_endRaceData.m_car[i] = GamePlayState.GetInstance().GetCar(i);
            }
            for (int i = 0; i < m_endRaceData.m_npcsPosition.Length; ++i)
            {
                m_endRaceData.m_npcsPosition[i] = GamePlayState.GetInstance().GetNPCPositionByNameID(ids[i]);
            }
        }

        void UpdateTimeAttackData()
        {
            RoadStruct timeAttackStruct = GamePlayState.GetInstance().GetTimeAttackData();
            SaveGame saveGame = GetSaveGame();
            int newPosition = -1;
            bool updateRequired = false;

            // A free highscore slot is filled first; otherwise the new run replaces the last
            // record only if it beats it.
            if (saveGame.IsEmptyHighscoreRecordAvailable())
            {
                newPosition = saveGame.SetHighscoreOnFreeRecord(timeAttackStruct);
                updateRequired = true;
            }
            else if (saveGame.IsBetterThanLastHighscoreRecord(timeAttackStruct))
            {
                // Before overwriting the last record, its segments are hidden on the time-attack
                // map so the replaced run is no longer drawn.
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_TIMEATTACK_MAP, new ValueUpdateEvent(saveGame.GetIdOfLastHighscore(), ValueUpdateEvent.ValueUpdateType.VUT_INT_HIDE_SEGMENTS));
                newPosition = saveGame.SetHighscoreOnLastRecord(timeAttackStruct);
                updateRequired = true;
            }

            if (updateRequired)
            {
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_TIMEATTACK_MAP, new ValueUpdateEvent(newPosition, ValueUpdateEvent.ValueUpdateType.VUT_INT_SHOW_SEGMENTS));
            }

            // Called even when the run did not qualify, in which case newPosition stays -1.
            UpdateHighscores(newPosition);
        }

        void UpdateLevelEditorData()
        {
            float time = GamePlayState.GetInstance().GetLevelEditorTime();
            TrackStruct saveTrack = GetSaveGame().GetTrackStruct();
            // Adds the tested time to the saved track's best times and uses the returned position
            // for the times-update event.
            int position = saveTrack.AddBestTime(time);
            AchievementsChecker.LevelEditorTestedUpdate(saveTrack.m_createdByCode);
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_TIMES_UPDATE, new ValueUpdateEvent(position, ValueUpdateEvent.ValueUpdateType.VUT_INFO));
            UpdateLeveleditorInfo(Globals.s_saveGame.GetSelectedSavedTrackId());
        }

        void ShowHudPop(HudPopupType hudPopupType)
        {
            // Popup types are bit flags: showing sets the type's bits in the mask, and other
            // visible popups are kept.
            m_hudPopupType |= hudPopupType;
        }

        void HideHudPop(HudPopupType hudPopupType)
        {
            // Hiding clears only that type's bits.
            m_hudPopupType &= ~hudPopupType;
        }

        bool IsHudPopVisibile(HudPopupType hudPopupType)
        {
            // True if any bit of the given type is set, so a combined type counts as visible when
            // any one of its popups is shown.
            return (m_hudPopupType & hudPopupType) > 0;
        }
    }
}
