/*
 * Chooses which optional mission a player is offered before a race and holds the live Mission
 * object for it. The constructor builds a fixed table of MissionData entries once.
 * IsMissionAvailable checks that table against the player's road points, the selected race and the
 * save game's fired flags, then builds the mission it picks. Accept, reject, restore and restart
 * then act on the remembered mission id and write fired state to the save game. A race-end handler
 * clears both the mission and the id after career races.
 */
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using System;
using System.Collections.Generic;

namespace GameEngine.Racer.Missions
{
    class MissionController
    {
        public MissionController()
        {
            PopulateMissionData();
            // Subscribes HandleEndOfRace so mission state is reset after career races; the
            // finalizer removes the same registration with identical arguments.
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_RACE_END, HandleEndOfRace, true);
        }

        ~MissionController()
        {
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_RACE_END, HandleEndOfRace, true);
        }

        public void OnUpdate()
        {

        }


        /// <summary>
        /// Each entry's id must equal its list position, because CreateMission looks the data up by
        /// index. Table order also sets priority among points-activated missions. Trailing
        /// arguments depend on the type: item counts, a position, or an opponent label with an
        /// optional damage amount. Points-activated entries carry a points threshold and
        /// race-activated ones a race id.
        /// </summary>
        private void PopulateMissionData()
        {
            m_missionData.Add(new MissionData(0, MissionType.MT_COLLECT_PACKAGES, ActivationType.AT_POINTS, 9, 1500, 3));
            m_missionData.Add(new MissionData(1, MissionType.MT_COLLECT_VHS, ActivationType.AT_POINTS, 15, 1000, 2));

            m_missionData.Add(new MissionData(2, MissionType.MT_SPECIFIC_POSITION, ActivationType.AT_POINTS, 21, 2500, 3));

            m_missionData.Add(new MissionData(3, MissionType.MT_DAMAGE_OPPONENT, ActivationType.AT_RACE, 14, 2000, TextLabels.TEXT_MARTY, 12.0f));

            m_missionData.Add(new MissionData(4, MissionType.MT_COLLECT_DISCS, ActivationType.AT_POINTS, 32, 2000, 4));
            m_missionData.Add(new MissionData(5, MissionType.MT_BETTER_POSITION, ActivationType.AT_RACE, 17, 1000, TextLabels.TEXT_DUTCH));

            m_missionData.Add(new MissionData(6, MissionType.MT_SPECIFIC_POSITION, ActivationType.AT_POINTS, 45, 3000, 10));

            m_missionData.Add(new MissionData(7, MissionType.MT_DAMAGE_OPPONENT, ActivationType.AT_RACE, 21, 3000, TextLabels.TEXT_MARTY, 18.0f));

            // Two trailing counts map to packages then VHS, and discs stay at zero.
            m_missionData.Add(new MissionData(8, MissionType.MT_COLLECT_PACKAGES_VHS, ActivationType.AT_POINTS, 54, 2000, 2, 2));
            m_missionData.Add(new MissionData(9, MissionType.MT_BETTER_POSITION, ActivationType.AT_RACE, 24, 1500, TextLabels.TEXT_BUSTER));

            m_missionData.Add(new MissionData(10, MissionType.MT_SPECIFIC_POSITION, ActivationType.AT_POINTS, 66, 4000, 4));

            m_missionData.Add(new MissionData(11, MissionType.MT_COLLECT_PACKAGES_VHS_DISCS, ActivationType.AT_POINTS, 72, 3000, 2, 2, 2));

            m_missionData.Add(new MissionData(12, MissionType.MT_DAMAGE_OPPONENT, ActivationType.AT_RACE, 30, 4000, TextLabels.TEXT_ZACK, 25.0f));

            m_missionData.Add(new MissionData(13, MissionType.MT_COLLECT_PACKAGES_VHS_DISCS, ActivationType.AT_POINTS, 81, 4500, 3, 3, 3));

            m_missionData.Add(new MissionData(14, MissionType.MT_BETTER_POSITION, ActivationType.AT_RACE, 33, 1500, TextLabels.TEXT_AKIKO));

            m_missionData.Add(new MissionData(15, MissionType.MT_SPECIFIC_POSITION, ActivationType.AT_POINTS, 93, 25000, 10));
        }

        /// <summary>
        /// Null until a mission is created, and null again after RejectMission, RemoveMission or
        /// ClearAfterRace.
        /// </summary>
        public Mission GetMission()
        {
            return m_mission;
        }

        /// <summary>
        /// Besides answering, this builds the chosen Mission and records its id, which callers then
        /// read through GetMission. Fired missions are skipped. Among points missions, the first in
        /// table order whose threshold the points reach wins. A race mission whose race id equals
        /// the selected race overrides any earlier points match and ends the scan. Example: with 50
        /// points and missions 0 to 3 unfired, mission 0 (threshold 9) is chosen unless the
        /// selected race is 14, which matches mission 3.
        /// </summary>
        public bool IsMissionAvailable()
        {
            SaveGame saveGame = Globals.s_saveGame;

            int pointsForActivation = saveGame.GetPlayerCareerRoadPoints();
            int raceForActivation = Globals.s_dataController.GetSelectedRace();
            // Nothing is offered for the final race, and no Mission is built in that case.
            if (raceForActivation == SaveGame.FINAL_RACE_ID)
            {
                return false; //final race
            }

            int missionId = -1;
            foreach (MissionData missionData in m_missionData)
            {
                if (saveGame.WasMissionFired(missionData.GetId()))
                {
                    continue;
                }

                if (missionData.GetActivationType() == ActivationType.AT_POINTS && missionData.GetActivation() <= pointsForActivation)
                {
                    if (missionId == -1) //get first that matches so the order is retained
                    {
                        missionId = missionData.GetId();
                    }
                }
                else if (missionData.GetActivationType() == ActivationType.AT_RACE && missionData.GetActivation() == raceForActivation)
                {
                    //this one overrides, no need to keep looking
                    missionId = missionData.GetId();
                    break;
                }
            }

            if (missionId != -1)
            {
                CreateMission(missionId);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stays true after RejectMission or RemoveMission, which drop the Mission but keep the id;
        /// only ClearAfterRace resets it.
        /// </summary>
        public bool CanMissionBeRestored()
        {
            return m_lastMissionId != -1;
        }

        /// <summary>
        /// Marking the id fired stops IsMissionAvailable from offering it again; m_mission must be
        /// non-null here for the initial update.
        /// </summary>
        public void AcceptMission()
        {
            Globals.s_saveGame.FireMission(m_lastMissionId);
            m_mission.DispatchInitialUpdate();
        }

        /// <summary>
        /// A rejected mission is marked fired as well, so it is not offered again until
        /// RestoreMission clears the flag.
        /// </summary>
        public void RejectMission()
        {
            Globals.s_saveGame.FireMission(m_lastMissionId);
            RemoveMission();
        }

        /// <summary>
        /// Clears the fired flag for the remembered id and builds a fresh Mission; unlike
        /// AcceptMission, this dispatches no initial update.
        /// </summary>
        public void RestoreMission()
        {
            Globals.s_saveGame.UnFireMission(m_lastMissionId);
            CreateMission(m_lastMissionId);
        }

        /// <summary>
        /// Acts only while a mission is active, replacing it with a new instance built from the
        /// same table entry before dispatching the initial update again.
        /// </summary>
        public void RestartMission()
        {
            if (m_lastMissionId != -1 && m_mission != null)
            {
                CreateMission(m_lastMissionId);
                m_mission.DispatchInitialUpdate();
            }
        }

        public void ClearAfterRace()
        {
            m_mission = null;
            m_lastMissionId = -1;
        }

        public void RemoveMission()
        {
            m_mission = null;
        }

        /// <summary>
        /// An out-of-range id nulls the mission but leaves m_lastMissionId at its previous value.
        /// </summary>
        private void CreateMission(int id)
        {
            if (0 <= id && id < m_missionData.Count)
            {
                m_lastMissionId = id;
                m_mission = m_missionData[id].CreateMission();
            }
            else
            {
                m_mission = null;
            }
        }

        /// <summary>
        /// Any race-career update counts as handled and returns true, but state is cleared only
        /// when its flag marks a career race; other update types return false.
        /// </summary>
        private bool HandleEndOfRace(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_RACE_CAREER)
            {
                bool isCareer = valueUpdate.m_boolValue;
                if (isCareer)
                {
                    ClearAfterRace();
                }
                return true;
            }

            return false;
        }

        Mission m_mission;
        List<MissionData> m_missionData = new List<MissionData>();
        /// <summary>
        /// -1 means no mission is recorded.
        /// </summary>
        int m_lastMissionId = -1;
    }

    public class MissionData
    {
        /// <summary>
        /// The params values are read by position for each mission type, so their count and order
        /// must match. Collect types take one to three counts in packages, VHS, discs order. Damage
        /// missions take a label then a damage value, better-position takes a label, and
        /// specific-position takes a position. Too few values throw on indexing, and unlisted types
        /// keep default targets.
        /// </summary>
        public MissionData(int id, MissionType mtype, ActivationType aType, int activation, int reward, params object[] list) // collect items or 1 list OR damagin NPC or better position
        {
            this.m_id = id;
            this.m_missionType = mtype;
            this.m_activationType = aType;
            this.m_activation = activation;
            this.m_reward = reward;
            switch (this.m_missionType)
            {
                case MissionType.MT_COLLECT_PACKAGES:
                    this.m_packages = Convert.ToInt32(list[0]);
                    break;
                case MissionType.MT_COLLECT_VHS:
                    this.m_vhs = Convert.ToInt32(list[0]);
                    break;
                case MissionType.MT_COLLECT_DISCS:
                    this.m_discs = Convert.ToInt32(list[0]);
                    break;
                case MissionType.MT_COLLECT_PACKAGES_VHS:
                    this.m_packages = Convert.ToInt32(list[0]);
                    this.m_vhs = Convert.ToInt32(list[1]);
                    break;
                case MissionType.MT_COLLECT_PACKAGES_DISCS:
                    this.m_packages = Convert.ToInt32(list[0]);
                    this.m_discs = Convert.ToInt32(list[1]);
                    break;
                case MissionType.MT_COLLECT_VHS_DISCS:
                    this.m_vhs = Convert.ToInt32(list[0]);
                    this.m_discs = Convert.ToInt32(list[1]);
                    break;
                case MissionType.MT_COLLECT_PACKAGES_VHS_DISCS:
                    this.m_packages = Convert.ToInt32(list[0]);
                    this.m_vhs = Convert.ToInt32(list[1]);
                    this.m_discs = Convert.ToInt32(list[2]);
                    break;
                case MissionType.MT_DAMAGE_OPPONENT:
                    this.m_npc = (TextLabels)Convert.ToInt32(list[0]);
                    this.m_damage = Convert.ToSingle(list[1]);
                    break;
                case MissionType.MT_BETTER_POSITION:
                    this.m_npc = (TextLabels)Convert.ToInt32(list[0]);
                    break;
                case MissionType.MT_SPECIFIC_POSITION:
                    this.m_position = Convert.ToInt32(list[0]);
                    break;
            }
        }

        /// <summary>
        /// All collect types share one constructor call, and any count not set by the data is 0.
        /// Position missions fill the unused slot with -1. An unlisted type returns null.
        /// </summary>
        public Mission CreateMission()
        {
            Mission ret = null;
            switch(this.m_missionType)
            {
                case MissionType.MT_COLLECT_PACKAGES:
                case MissionType.MT_COLLECT_VHS:
                case MissionType.MT_COLLECT_DISCS:
                case MissionType.MT_COLLECT_PACKAGES_VHS:
                case MissionType.MT_COLLECT_PACKAGES_DISCS:
                case MissionType.MT_COLLECT_VHS_DISCS:
                case MissionType.MT_COLLECT_PACKAGES_VHS_DISCS:
                    ret = new Mission(this.m_missionType, this.m_id, this.m_reward, this.m_packages, this.m_vhs, this.m_discs);
                    break;
                case MissionType.MT_DAMAGE_OPPONENT:
                    ret = new Mission(this.m_missionType, this.m_id, this.m_reward, (int)this.m_npc, this.m_damage);
                    break;
                case MissionType.MT_BETTER_POSITION:
                    ret = new Mission(this.m_missionType, this.m_id, this.m_reward, (int)this.m_npc, -1);
                    break;
                case MissionType.MT_SPECIFIC_POSITION:
                    ret = new Mission(this.m_missionType, this.m_id, this.m_reward, -1, this.m_position);
                    break;
            }
            return ret;
        }

        public MissionType GetMissionType() { return m_missionType; }
        public int GetId() { return m_id; }
        public ActivationType GetActivationType() { return m_activationType; }
        public int GetActivation() { return m_activation; }

        private int m_id;
        private MissionType m_missionType = MissionType.MT_UNKNOWN;
        private ActivationType m_activationType = ActivationType.AT_UNKNOWN;

        private int m_activation = -1; //points or raceID

        private int m_reward;

        private int m_packages;
        private int m_vhs;
        private int m_discs;

        private TextLabels m_npc;
        private int m_position;
        private float m_damage;

    }
}
