/*
 * Turns game events into achievement unlocks and stat updates, reading progress from
 * Globals.s_saveGame and writing through Globals.s_achievementsManager. Each public method handles
 * one kind of event: a purchase, an upgrade, a repair, a refuel, a cash change, a race result, a
 * mission, a time attack, a repaint or a level-editor action. Each looks up its achievements and
 * stats by casting AchievementList or StatList values to int. Every unlock sits behind an
 * IsAchieved check, and helpers that bump a stat do so only in the same step as a first unlock, so
 * repeating a call after its goals are met changes nothing. The class keeps no fields of its own,
 * so everything that carries over between calls lives in the manager and the save game.
 */
using GameEngine.Engine.achievements;

namespace GameEngine.Racer.Achievements
{
    public static class AchievementsChecker
    {
        /// <summary>
        /// Unlocks the first tutorial step once any of profile slots 0, 1 and 2 holds data. Unlocks
        /// the second step once the first is unlocked and any car has been bought.
        /// </summary>
        public static void TutorialAchievements()
        {
          // Returns without touching any achievement or stat when the manager reports no
          // achievements.
          if (Globals.s_achievementsManager.GetNumberOfAchievements() == 0)
            {
              return;
            }

            IAchievement achievementFirstRace = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_FIRST_BABY_STEP);
            IAchievement achievementFirstTurn = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_SECOND_BABY_STEP);

            //Now we update the achievements.
            if (!achievementFirstRace.IsAchieved())
              for (int profileNr = 0; profileNr < 3; ++profileNr)
              {
                  if (!Globals.s_saveGame.IsProfileEmpty(profileNr))
              {
                        achievementFirstRace.Achieved();
                        //and now we can break it, no reason to test other profiles
                        break;

                    }
              }

            // IsAchieved is read again here instead of reusing the first check, so a first step
            // unlocked by the loop above lets the second step unlock in this same call.
            if (achievementFirstRace.IsAchieved() && !achievementFirstTurn.IsAchieved())
              {
                    //and if the user bought a car.
                    if (Globals.s_saveGame.WasAnyCarPurchased())
                      achievementFirstTurn.Achieved();
              }
        }

        /// <summary>
        /// Unlocks one car's ownership achievement when that car is purchased and adds 1 to the
        /// shared stat in the same step. Because both sit behind the IsAchieved guard, each car is
        /// counted once: buying cars 0 and 3 raises the stat by 2 in total over any number of
        /// CarOwner calls.
        /// </summary>
        static void CarOwnerHelper(IStat stat, IAchievement achievement, CarType carType)
        {
            if (!achievement.IsAchieved())
            {
                if (Globals.s_saveGame.IsCarPurchased((int)carType))
                {
                    //increase the stat.
                    stat.Increase(1);
                    achievement.Achieved();
                }
            }
        }

        /// <summary>
        /// Unlocks the achievement once every car's own achievement is unlocked.
        /// </summary>
        static void AllCarsHelper(IAchievement achievement, params IAchievement[] carAchievements)
        {
            // TrueForAll returns true for an empty array, so a call with no car achievements would
            // unlock at once; both callers here pass six. The check only reads IsAchieved, so it
            // must run after the per-car helpers have had their chance to unlock.
            if (!achievement.IsAchieved() && System.Array.TrueForAll(carAchievements, car => car.IsAchieved()))
            {
                achievement.Achieved();
            }
        }

        /// <summary>
        /// Checks ownership of six cars, then the owner achievement for all six, then the
        /// ultimate-car achievement, then the achievement that needs both of those. The
        /// ultimate-car achievement comes from IsUltimateCarEnabled rather than from a purchase,
        /// and it adds nothing to carsBoughtStat.
        /// </summary>
        public static void CarOwner()
        {
          if (Globals.s_achievementsManager.GetNumberOfAchievements() == 0)
            {
              return;
            }

            IStat carsBoughtStat = Globals.s_achievementsManager.GetStat((int)StatList.SL_CAR_OWNER);
            IAchievement car0Achievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_OWN_TESTOSTERANDO);
            IAchievement car1Achievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_OWN_INTRUDER);
            IAchievement car2Achievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_OWN_DE_LOAN);

            IAchievement car3Achievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_OWN_AGGRESSOR);
            IAchievement car4Achievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_OWN_PENETRATOR_GT);
            IAchievement car5Achievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_OWN_TENSOR_V12);

            IAchievement ultimateAchievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_OWN_PENETRATOR_8080);
            IAchievement ownerAchievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_OWN_OWNER);
            IAchievement allCarsAchievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_OWN_ULTIMATE_OWNER);
                                                                

            // All six helpers add to the same carsBoughtStat, so it rises by the number of cars
            // newly found purchased in this call.
            CarOwnerHelper(carsBoughtStat, car0Achievement, CarType.ECT_TESTOSTERANDO);
            CarOwnerHelper(carsBoughtStat, car1Achievement, CarType.ECT_INTRUDER);
            CarOwnerHelper(carsBoughtStat, car2Achievement, CarType.ECT_DELOAN);
            CarOwnerHelper(carsBoughtStat, car3Achievement, CarType.ECT_AGRESSOR);
            CarOwnerHelper(carsBoughtStat, car4Achievement, CarType.ECT_PENETRATOR);
            CarOwnerHelper(carsBoughtStat, car5Achievement, CarType.ECT_TENSOR);

            // This must follow the helper calls; placed earlier, a car bought since the last call
            // would not count until the next call.
            AllCarsHelper(ownerAchievement, car0Achievement, car1Achievement, car2Achievement, car3Achievement, car4Achievement, car5Achievement);


            

            if (!ultimateAchievement.IsAchieved())
            {
                if (Globals.s_saveGame.IsUltimateCarEnabled())
                {
                    ultimateAchievement.Achieved();
                }
            }

            // The all-cars achievement requires the owner and ultimate achievements. The
            // ultimate check above must therefore run first in the same call.
            if (!allCarsAchievement.IsAchieved() && ownerAchievement.IsAchieved() && ultimateAchievement.IsAchieved())
            {
                allCarsAchievement.Achieved();
            }
        }

        /// <summary>
        /// Works like CarOwnerHelper, but the car must also have engine, steering, bumper, radar
        /// and nitro all at maximum. The &amp;&amp; chain stops at the first part not yet maxed. A
        /// car that is bought but not fully upgraded leaves the achievement open for a later call,
        /// and the stat is not touched.
        /// </summary>
        static void BestCarOwnerHelper(IStat stat, IAchievement achievement, CarType carType)
        {
            if (!achievement.IsAchieved())
            {
                if (Globals.s_saveGame.IsCarPurchased((int)carType))
                {
                    if (Globals.s_saveGame.IsCarEngineStatsMax((int)carType) &&
                        Globals.s_saveGame.IsCarSteeringStatsMax((int)carType) &&
                        Globals.s_saveGame.IsCarBumperStatsMax((int)carType) &&
                        Globals.s_saveGame.IsCarRadarMax((int)carType) &&
                        Globals.s_saveGame.IsCarNitroMax((int)carType))
                    {
                        //we increase the BestCarOwner stat.
                        stat.Increase(1);
                        achievement.Achieved();
                    }
                }
            }
        }


        /// <summary>
        /// Follows the same layout as CarOwner for fully upgraded cars. The six per-car checks feed
        /// bestCarOwnerStat, and the all-cars achievement then needs all six per-car achievements;
        /// there is no separate ultimate-car step.
        /// </summary>
        public static void BestCarOwner()
        {
            if (Globals.s_achievementsManager.GetNumberOfAchievements() == 0)
            {
              return;
            }

            IStat bestCarOwnerStat = Globals.s_achievementsManager.GetStat((int)StatList.SL_CAR_OWNER_BEST);

            IAchievement car0Achievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_OWN_TESTOSTERANDO_BEST);
            IAchievement car1Achievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_OWN_INTRUDER_BEST);
            IAchievement car2Achievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_OWN_DE_LOAN_BEST);

            IAchievement car3Achievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_OWN_AGGRESSOR_BEST);
            IAchievement car4Achievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_OWN_PENETRATOR_GT_BEST);
            IAchievement car5Achievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_OWN_TENSOR_V12_BEST);

            IAchievement allCarsMaxedOutAchievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_OWN_OWNER_BEST);

            BestCarOwnerHelper(bestCarOwnerStat, car0Achievement, CarType.ECT_TESTOSTERANDO);
            BestCarOwnerHelper(bestCarOwnerStat, car1Achievement, CarType.ECT_INTRUDER);
            BestCarOwnerHelper(bestCarOwnerStat, car2Achievement, CarType.ECT_DELOAN);
            BestCarOwnerHelper(bestCarOwnerStat, car3Achievement, CarType.ECT_AGRESSOR);
            BestCarOwnerHelper(bestCarOwnerStat, car4Achievement, CarType.ECT_PENETRATOR);
            BestCarOwnerHelper(bestCarOwnerStat, car5Achievement, CarType.ECT_TENSOR);

            // This comes after the six helpers, so a car maxed out during this same call already
            // counts toward it.
            AllCarsHelper(allCarsMaxedOutAchievement, car0Achievement, car1Achievement, car2Achievement, car3Achievement, car4Achievement, car5Achievement);
        }

        /// <summary>
        /// The first call unlocks the basic engine-upgrade achievement unconditionally. The maxed
        /// achievement looks only at the currently selected car, not at any other car owned.
        /// </summary>
        public static void EngineUpgrade()
        {
          if (Globals.s_achievementsManager.GetNumberOfAchievements() == 0)
            {
              return;
            }

            IAchievement engineUpgradeAchievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_UPGRADE_ENGINE);
            IAchievement engineStatsMaxedAchievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_UPGRADE_ENGINE_BEST);

            //Now we got the engine upgrade achievement.
            if (!engineUpgradeAchievement.IsAchieved())
            {
                engineUpgradeAchievement.Achieved();
            }

            if (!engineStatsMaxedAchievement.IsAchieved() && Globals.s_saveGame.IsSelectedCarEngineStatsMax())
            {
                engineStatsMaxedAchievement.Achieved();
            }
        }


        /// <summary>
        /// Follows the same pattern as EngineUpgrade for steering: an unconditional first unlock,
        /// then a maximum check on the selected car only.
        /// </summary>
        public static void SteeringUpgrade()
        {
          if (Globals.s_achievementsManager.GetNumberOfAchievements() == 0)
            {
              return;
            }

            IAchievement steeringUpgradeAchievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_UPGRADE_STEERING);
            IAchievement steeringStatsMaxedAchievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_UPGRADE_STEERING_BEST);

            if (!steeringUpgradeAchievement.IsAchieved())
            {
                steeringUpgradeAchievement.Achieved();
            }

            if (!steeringStatsMaxedAchievement.IsAchieved() && Globals.s_saveGame.IsSelectedCarSteeringStatsMax())
            {
                steeringStatsMaxedAchievement.Achieved();
            }
        }

        /// <summary>
        /// Follows the same pattern as EngineUpgrade for bumpers: an unconditional first unlock,
        /// then a maximum check on the selected car only.
        /// </summary>
        public static void BumpersUpgrade()
        {
          if (Globals.s_achievementsManager.GetNumberOfAchievements() == 0)
            {
              return;
            }

            IAchievement bumpersUpgradeAchievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_UPGRADE_BUMPERS);
            IAchievement bumpersStatsMaxedAchievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_UPGRADE_BUMPERS_BEST);

            if (!bumpersUpgradeAchievement.IsAchieved())
            {
                bumpersUpgradeAchievement.Achieved();
            }

            if (!bumpersStatsMaxedAchievement.IsAchieved() && Globals.s_saveGame.IsSelectedCarBumperStatsMax())
            {
                bumpersStatsMaxedAchievement.Achieved();
            }
        }

        /// <summary>
        /// Adds cashSpent to the running repair total before any check, so the 10k test already
        /// includes this repair. This method has no guard on the number of achievements.
        /// </summary>
        public static void RepairPerformed(int cashSpent)
        {
            IAchievement achievementFirstOffLimit = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_SPEND_REPAIR);
            IAchievement achievementTow = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_SPEND_REPAIR_10K);
            IStat totalRepairsPerformedStat = Globals.s_achievementsManager.GetStat((int)StatList.SL_REPAIR_SPENDING);

            totalRepairsPerformedStat.Increase(cashSpent);

            // A zero-cost repair still goes into the total but does not unlock the first-repair
            // achievement.
            if (!achievementFirstOffLimit.IsAchieved() && cashSpent > 0)
            {
                achievementFirstOffLimit.Achieved();//first off limit race.
            }

            if (!achievementTow.IsAchieved())
            {
                int valueHolder = 0;

                // The stat is read back after the increase rather than summed locally, so the
                // threshold uses the stored running total.
                totalRepairsPerformedStat.Get(ref valueHolder);
                // The test is strictly greater: a total of 9,500 plus a repair of 600 reads 10,100
                // and unlocks, while a total of exactly 10,000 does not.
                if (valueHolder > 10000)
                {
                    achievementTow.Achieved();
                }
            }
        }

        /// <summary>
        /// Mirrors RepairPerformed using the refuel stat. The total is increased first, a positive
        /// cashSpent unlocks the first-refuel achievement, and a stored total above 10,000 unlocks
        /// the spending achievement.
        /// </summary>
        public static void RefuelPerformed(int cashSpent)
        {

            IAchievement firstRefuelAchievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_SPEND_REFUEL);
            IAchievement refuelSpending10kAchievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_SPEND_REFUEL_10K);

            IStat totalRefuelsPerformedStat = Globals.s_achievementsManager.GetStat((int)StatList.SL_REFUEL_SPENDING);

            totalRefuelsPerformedStat.Increase(cashSpent);

            if (!firstRefuelAchievement.IsAchieved() && cashSpent > 0)
            {
                firstRefuelAchievement.Achieved();
            }

            if (!refuelSpending10kAchievement.IsAchieved())
            {
                int valueHolder = 0;

                totalRefuelsPerformedStat.Get(ref valueHolder);
                if (valueHolder > 10000)
                {
                    refuelSpending10kAchievement.Achieved();
                }
            }
        }

        /// <summary>
        /// The thresholds compare the value read back from mostMoneyHeldStat after SetIfHigher, not
        /// playerCurrentCash directly.
        /// </summary>
        public static void CashUpdate()
        {
            int playerCurrentCash = Globals.s_saveGame.GetPlayerCash();

            IAchievement bankMoreThan10kAchievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_CASH_10K);
            IAchievement bankMoreThan100kAchievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_CASH_100K);
            IAchievement bankMoreThan1MAchievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_CASH_1000K);

            IStat mostMoneyHeldStat = Globals.s_achievementsManager.GetStat((int)StatList.SL_CASH);
            mostMoneyHeldStat.SetIfHigher(playerCurrentCash);

            // The value is read once before the three checks, so all thresholds use it. Each
            // comparison is strictly greater: 150,000 unlocks the 10k and 100k achievements in one
            // call but not the 1M one, and exactly 100,000 unlocks only the 10k one.
            int valueHolder = 0;
            mostMoneyHeldStat.Get(ref valueHolder);
            if (!bankMoreThan10kAchievement.IsAchieved())
            {
                if (valueHolder > 10000)
                    bankMoreThan10kAchievement.Achieved();
            }

            if (!bankMoreThan100kAchievement.IsAchieved())
            {
                if (valueHolder > 100000)
                    bankMoreThan100kAchievement.Achieved();
            }

            if (!bankMoreThan1MAchievement.IsAchieved())
            {
                if (valueHolder > 1000000)
                    bankMoreThan1MAchievement.Achieved();
            }
        }

        /// <summary>
        /// Positions are compared as the raw values 0, 3 and 9. Only exactly those values unlock
        /// anything, so other placings do not count toward the fourth-place achievement.
        /// </summary>
        public static void RaceUpdate(int position)
        {

            // All four lookups happen on every call, even though at most one of the three position
            // checks can match a given position.
            IAchievement last = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_RACE_10TH_PLACE);
            IAchievement fourthPlace = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_RACE_4TH_PLACE);
            IAchievement first = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_RACE_1ST_PLACE);
            IAchievement completeCareer = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_RACE_WON_ALL);

            if (!last.IsAchieved())
            {
                if (position == 9)
                {
                    last.Achieved();
                }
            }

            if (!fourthPlace.IsAchieved())
            {
                if (position == 3)
                {
                    fourthPlace.Achieved();
                }
            }

            if (!first.IsAchieved())
            {
                if (position == 0)
                {
                    first.Achieved();
                }
            }

            if (!completeCareer.IsAchieved())
            {
                // Career completion is tested on every race result. It needs the career road
                // points to equal SaveGame.BEFORE_FINAL_RACE_POINTS exactly; any other value
                // unlocks nothing.
                if (Globals.s_saveGame.GetPlayerCareerRoadPoints() == SaveGame.BEFORE_FINAL_RACE_POINTS)
                {
                    completeCareer.Achieved();
                }
            }
        }

        /// <summary>
        /// Unlocks one of the two final-race achievements per call, chosen by won. The other
        /// achievement can still unlock on a later call with the opposite outcome.
        /// </summary>
        public static void FinalRace(bool won)
        {
            IAchievement finalAchievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_RACE_FINAL_WON);
            IAchievement finalConsolationAchievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_RACE_FINAL_LOST);

            if (won)
            {
                if (!finalAchievement.IsAchieved())
                {
                    finalAchievement.Achieved();
                }
            }
            else
            {
                if (!finalConsolationAchievement.IsAchieved())
                {
                    finalConsolationAchievement.Achieved();
                }
            }
        }

        /// <summary>
        /// Increments the shared mission counter only together with the first unlock of that
        /// mission's achievement. Replaying a mission therefore does not count twice, and the
        /// counter tracks distinct missions finished.
        /// </summary>
        static void MissionUpdateHelper(AchievementList achievementListId)
        {
            IAchievement missionEndAchievement = Globals.s_achievementsManager.GetAchievement((int)achievementListId);
            IStat missionsCompletedStat = Globals.s_achievementsManager.GetStat((int)StatList.SL_MISSION_COUNTER);

            if (!missionEndAchievement.IsAchieved())//Check if unlocked.
            {
                missionsCompletedStat.Increase(1);
                missionEndAchievement.Achieved();
            }
        }

        public static void MissionUpdate(int missionCompleted)
        {
            // Maps mission indexes 0 to 15 onto the sixteen mission achievements. Any other index
            // matches no case and updates nothing, and only the all-missions check below runs.
            switch (missionCompleted)
            {
                case 0:
                    MissionUpdateHelper(AchievementList.AL_MISSION_01);
                    break;
                case 1:
                    MissionUpdateHelper(AchievementList.AL_MISSION_02);
                    break;
                case 2:
                    MissionUpdateHelper(AchievementList.AL_MISSION_03);
                    break;
                case 3:
                    MissionUpdateHelper(AchievementList.AL_MISSION_04);
                    break;
                case 4:
                    MissionUpdateHelper(AchievementList.AL_MISSION_05);
                    break;
                case 5:
                    MissionUpdateHelper(AchievementList.AL_MISSION_06);
                    break;
                case 6:
                    MissionUpdateHelper(AchievementList.AL_MISSION_07);
                    break;
                case 7:
                    MissionUpdateHelper(AchievementList.AL_MISSION_08);
                    break;
                case 8:
                    MissionUpdateHelper(AchievementList.AL_MISSION_09);
                    break;
                case 9:
                    MissionUpdateHelper(AchievementList.AL_MISSION_10);
                    break;
                case 10:
                    MissionUpdateHelper(AchievementList.AL_MISSION_11);
                    break;
                case 11:
                    MissionUpdateHelper(AchievementList.AL_MISSION_12);
                    break;
                case 12:
                    MissionUpdateHelper(AchievementList.AL_MISSION_13);
                    break;
                case 13:
                    MissionUpdateHelper(AchievementList.AL_MISSION_14);
                    break;
                case 14:
                    MissionUpdateHelper(AchievementList.AL_MISSION_15);
                    break;
                case 15:
                    MissionUpdateHelper(AchievementList.AL_MISSION_16);
                    break;
            }

            IAchievement missionTrialAchievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_MISSION_ALL);
            if (!missionTrialAchievement.IsAchieved())
            {
                IStat missionsCompletedStat = Globals.s_achievementsManager.GetStat((int)StatList.SL_MISSION_COUNTER);
                int valueHolder = 0;
                missionsCompletedStat.Get(ref valueHolder);

                // Sixteen matches the number of cases above, so this unlocks once every mission
                // has been counted. Using >= also accepts a counter above 16.
                if (valueHolder >= 16)
                {
                    missionTrialAchievement.Achieved();
                }
            }
        }

        /// <summary>
        /// Uses &gt;=, so reaching a later turn also unlocks any lower threshold that is still
        /// open.
        /// </summary>
        static void TimeattackUpdateHelper(IAchievement achievement, int numTurns, int numTurnsExpected)
        {
            if (!achievement.IsAchieved() && numTurns >= numTurnsExpected)
            {
                achievement.Achieved();
            }
        }

        public static void TimeattackUpdate(int turnNum)
        {
            IAchievement achievementFirstTurn = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_TIMEATTACK_FIRST);
            IAchievement achievementFiveTurns = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_TIMEATTACK_FIFTH);
            IAchievement achievementTenTurns = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_TIMEATTACK_TEENTH);
            IAchievement achievementAllTurns = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_TIMEATTACK_FIFTEENTH);

            // For example, turnNum 12 unlocks the 1, 5 and 10 achievements and leaves the 15 one
            // open; turnNum 0 unlocks nothing.
            TimeattackUpdateHelper(achievementFirstTurn, turnNum, 1);
            TimeattackUpdateHelper(achievementFiveTurns, turnNum, 5);
            TimeattackUpdateHelper(achievementTenTurns, turnNum, 10);
            TimeattackUpdateHelper(achievementAllTurns, turnNum, 15);
        }

        /// <summary>
        /// Maps a car's repaint count to 1 if it is above zero and to 0 otherwise. The sum in
        /// PaintUpdate therefore counts cars repainted at least once, not total repaints.
        /// </summary>
        static int PaintColorCheck(IStat carStat)
        {
            int holder = 0;

            carStat.Get(ref holder);
            if (holder > 0)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Does nothing when wasColorChanged is false. The first-repaint achievement unlocks before
        /// carId is examined, so an id outside the six CarType cases still unlocks it while adding
        /// to no counter.
        /// </summary>
        public static void PaintUpdate(int carId, bool wasColorChanged)
        {
            if (wasColorChanged)
            {
                IStat car0ColorsChanged = Globals.s_achievementsManager.GetStat((int)StatList.SL_REPAINTED_TESTOSTERANDO);
                IStat car1ColorsChanged = Globals.s_achievementsManager.GetStat((int)StatList.SL_REPAINTED_INTRUDER);
                IStat car2ColorsChanged = Globals.s_achievementsManager.GetStat((int)StatList.SL_REPAINTED_DE_LOAN);
                IStat car3ColorsChanged = Globals.s_achievementsManager.GetStat((int)StatList.SL_REPAINTED_AGGRESSOR);
                IStat car4ColorsChanged = Globals.s_achievementsManager.GetStat((int)StatList.SL_REPAINTED_PENETRATOR_GT);
                IStat car5ColorsChanged = Globals.s_achievementsManager.GetStat((int)StatList.SL_REPAINTED_TENSOR_V12);

                IAchievement achievementPaintModded = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_PAINT_REPAINT);
                IAchievement achievementTwunerPainted = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_PAINT_REPAINT_ALL);

                if (!achievementPaintModded.IsAchieved())
                {
                    achievementPaintModded.Achieved();
                }

                switch ((CarType)carId)
                {
                    case CarType.ECT_TESTOSTERANDO:
                        car0ColorsChanged.Increase(1);
                        break;
                    case CarType.ECT_INTRUDER:
                        car1ColorsChanged.Increase(1);
                        break;
                    case CarType.ECT_DELOAN:
                        car2ColorsChanged.Increase(1);
                        break;
                    case CarType.ECT_AGRESSOR:
                        car3ColorsChanged.Increase(1);
                        break;
                    case CarType.ECT_PENETRATOR:
                        car4ColorsChanged.Increase(1);
                        break;
                    case CarType.ECT_TENSOR:
                        car5ColorsChanged.Increase(1);
                        break;
                }

                //So, we are going to make a sum, just to see if all colors were changed.
                if (!achievementTwunerPainted.IsAchieved())
                {
                    // The counter for the car just repainted has already been increased, so
                    // repainting the sixth distinct car brings the sum to 6 in this same call.
                    // Repainting car 2 five times and no other car gives a sum of 1.
                    int sumOfAllCars = PaintColorCheck(car0ColorsChanged) +
                        PaintColorCheck(car1ColorsChanged) +
                        PaintColorCheck(car2ColorsChanged) +
                        PaintColorCheck(car3ColorsChanged) +
                        PaintColorCheck(car4ColorsChanged) +
                        PaintColorCheck(car5ColorsChanged);
                    if (sumOfAllCars == 6)
                    {
                        achievementTwunerPainted.Achieved();
                    }
                }
            }
        }

        /// <summary>
        /// Unlocks one of two creation achievements, chosen by createdByCode; each unlocks once.
        /// </summary>
        public static void LevelEditorUpdate(bool createdByCode)
        {
            IAchievement levelCreated2DArrayAchievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_LEVELEDITOR_MY_OWN);
            IAchievement levelCreatedByCodeAchievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_LEVELEDITOR_CODE);

            if (createdByCode)
            {
                if (!levelCreatedByCodeAchievement.IsAchieved())
                {
                    levelCreatedByCodeAchievement.Achieved();
                }
            }
            else
            {
                if (!levelCreated2DArrayAchievement.IsAchieved())
                {
                    levelCreated2DArrayAchievement.Achieved();
                }
            }
        }

        /// <summary>
        /// Follows the same split as LevelEditorUpdate, but for the achievements unlocked when a
        /// created level is tested.
        /// </summary>
        public static void LevelEditorTestedUpdate(bool createdByCode)
        {
            IAchievement levelTested2DArrayAchievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_LEVELEDITOR_MY_OWN_TESTED);
            IAchievement levelTestedByCodeAchievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_LEVELEDITOR_CODE_TESTED);

            if (createdByCode)
            {
                if (!levelTestedByCodeAchievement.IsAchieved())
                {
                    levelTestedByCodeAchievement.Achieved();
                }
            }
            else
            {
                if (!levelTested2DArrayAchievement.IsAchieved())
                {
                    levelTested2DArrayAchievement.Achieved();
                }
            }
        }

        /// <summary>
        /// The first call unlocks the achievement; later calls find it achieved and do nothing.
        /// </summary>
        public static void TinkerUpdate()
        {
            IAchievement tinkeredAchievement = Globals.s_achievementsManager.GetAchievement((int)AchievementList.AL_TINKER);

            if (!tinkeredAchievement.IsAchieved())
            {
                tinkeredAchievement.Achieved();
            }
        }
    }
}
