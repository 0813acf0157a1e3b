/*
 * Tracks one race mission's goal and progress, and mirrors it onto the HUD through the global
 * event manager. Each constructor picks a mission shape, fills m_items with remaining counts or a
 * target opponent or place, and binds a ConditionCheck that IsSuccessful runs later. Collect
 * missions also keep their starting counts and a set of flags for the collectible types still
 * available. During play, CollectPackage, CollectVHS, CollectDisc and DamageOpponent change
 * m_items and call the private Update methods, which push the new numbers and recolor HUD text
 * only when a per-goal m_success flag flips. DispatchInitialUpdate fills the HUD with images,
 * targets and colors, and first resets m_success so later updates compare against a known state.
 */
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using System;
using System.Collections.Generic;
using static GameEngine.Racer.Events.ValueUpdateEvent;

namespace GameEngine.Racer.Missions
{
    /// <summary>
    /// m_items is read by mission shape: [packages, VHS, discs] for collect missions, [opponent
    /// name id, damage so far] for damage missions, and [opponent name id] or [target place] for
    /// position missions. A getter for another shape returns an unrelated value, or throws when its
    /// index is past the end of the list.
    /// </summary>
    public class Mission
    {
        // Success check delegate. returns if the criteria to end is successful.
        private ConditionCheck ExecuteConditionCheck;

        private int m_missionId;

        private MissionType m_missionType;

        private int m_reward;

        /// <summary>
        /// Values m_items held at construction. Collect HUD amounts are computed as starting minus
        /// remaining. For damage missions, index 1 is the target that the running total is clamped
        /// to and compared against.
        /// </summary>
        private readonly List<int> m_itemsStartingValue;

        // 0 - package, 1 - vhs, 2 - discs
        private List<int> m_items;

        /// <summary>
        /// Used only by GetNextCollectible to choose between collectible types that are still
        /// available.
        /// </summary>
        private Random m_rnd = new Random();

        /// <summary>
        /// Bit flags for the collectible types whose remaining count is above zero. The collect
        /// constructor sets them, and each Collect method clears its own flag when the count
        /// reaches zero.
        /// </summary>
        private MissionCollectible m_availableItems;

        /// <summary>
        /// Per-goal success flags. Index 0 is packages or the single goal of a damage or position
        /// mission, index 1 is VHS and index 2 is discs. Update methods compare each flag with the
        /// current state so that color events are sent only when it changes.
        /// </summary>
        private bool[] m_success;

        /// <summary>
        /// Collect mission. A count of zero means that type is not part of the goal. For example
        /// (5, 0, 3) marks packages and discs as available, and CollectCheck then needs all three
        /// entries at zero.
        /// </summary>
        public Mission(MissionType mtype, int missionId, int reward, int item1, int item2, int item3)
        {
            m_success = new bool[3];
            for (int i = 0; i < m_success.Length; ++i)
            {
                m_success[i] = false;
            }

            m_missionType = mtype;
            m_missionId = missionId;
            m_reward = reward;
            m_items = new List<int>();
            m_items.Add(item1);
            m_items.Add(item2);
            m_items.Add(item3);

            m_itemsStartingValue = new List<int>();
            m_itemsStartingValue.Add(item1);
            m_itemsStartingValue.Add(item2);
            m_itemsStartingValue.Add(item3);

            // Only types with a positive count are offered by GetNextCollectible, so a type with a
            // zero count never gets its flag set.
            if (GetPackages() > 0)
            {
                SetItemAvailable(true, MissionCollectible.MC_PACKAGES);
            }

            if (GetVHS() > 0)
            {
                SetItemAvailable(true, MissionCollectible.MC_VHS);
            }

            if (GetDiscs() > 0)
            {
                SetItemAvailable(true, MissionCollectible.MC_DISCS);
            }

            ExecuteConditionCheck = CollectCheck;
        }

        /// <summary>
        /// Damage mission. itemValue is the damage target in percent, truncated to int, so 50.7f
        /// becomes 50. Overload resolution picks this constructor over the position one only when
        /// the fifth argument is a float; an int argument selects the position constructor.
        /// </summary>
        public Mission(MissionType mtype, int missionId, int reward, int opponentNameIds, float itemValue)
        {
            m_success = new bool[1];
            for (int i = 0; i < m_success.Length; ++i)
            {
                m_success[i] = false;
            }

            m_missionType = mtype;
            m_missionId = missionId;
            m_reward = reward;

            m_items = new List<int>();
            m_items.Add(opponentNameIds);
            // Running damage total in percent. It starts at 0 and grows through DamageOpponent.
            m_items.Add(0);

            m_itemsStartingValue = new List<int>();
            m_itemsStartingValue.Add(opponentNameIds);
            m_itemsStartingValue.Add((int)itemValue); // damage in %

            ExecuteConditionCheck = DamageCheck;
        }

        // position mission
        public Mission(MissionType mtype, int missionId, int reward, int opponentNameIds, int position)
        {
            m_success = new bool[1];
            for (int i = 0; i < m_success.Length; ++i)
            {
                m_success[i] = false;
            }

            m_missionType = mtype;
            m_missionId = missionId;
            m_reward = reward;

            m_items = new List<int>();

            if (opponentNameIds != -1) // better pos. than opponent
            {
                // opponent
                m_items.Add(opponentNameIds);

                ExecuteConditionCheck = BetterPositionCheck;
            }
            else // exact position
            {
                m_items.Add(position);

                ExecuteConditionCheck = PositionCheck;
            }
        }

        public int GetMissionId()
        {
            return m_missionId;
        }

        public MissionType GetMissionType()
        {
            return m_missionType;
        }

        public int GetReward()
        {
            return m_reward;
        }

        /// <summary>
        /// Runs the check bound by the constructor and returns false if none is bound.
        /// </summary>
        public bool IsSuccessful()
        {
            if (ExecuteConditionCheck != null)
                return ExecuteConditionCheck();

            return false;
        }

        private delegate bool ConditionCheck();

        /// <summary>
        /// ANDs (entry == 0) over every entry. For example [0, 2, 0] gives false. Entries that
        /// started at zero are satisfied from the beginning.
        /// </summary>
        private bool CollectCheck()
        {
            bool success = true;

            foreach (var item in m_items)
            {
                success &= (item == 0);
            }

            return success;
        }

        /// <summary>
        /// True once the total equals the target. Because DamageOpponent clamps the total,
        /// overshooting still counts: with a target of 50, hits of 0.3 and 0.3 give 30 and then 60,
        /// which is clamped to 50, so the check passes.
        /// </summary>
        private bool DamageCheck()
        {
            return m_items[1] == m_itemsStartingValue[1];
        }

        /// <summary>
        /// Reads both places from the end-of-race data. A value of -1 for either one fails the
        /// check. A lower number is a better place, so player 1 against opponent 3 passes.
        /// </summary>
        private bool BetterPositionCheck()
        {
            int currentPosition = Globals.s_dataController.GetEndRaceData().m_playerPosition;
            int opponentPosition = Globals.s_dataController.GetEndRaceData().GetPosition(m_items[0]);

            return (currentPosition != -1 && opponentPosition != -1 && currentPosition < opponentPosition);
        }

        private bool PositionCheck()
        {
            // The stored player position is compared after adding 1, so a stored 2 matches a
            // target of 3.
            return (Globals.s_dataController.GetEndRaceData().m_playerPosition + 1) == m_items[0];
        }

        /// <summary>
        /// Packages, VHS and discs read indices 0 to 2, and those indices exist only on collect
        /// missions.
        /// </summary>
        public int GetPackages()
        {
            return m_items[0];
        }

        public int GetStartingPackages()
        {
            return m_itemsStartingValue[0];
        }

        public int GetVHS()
        {
            return m_items[1];
        }

        public int GetStartingVHS()
        {
            return m_itemsStartingValue[1];
        }

        public int GetDiscs()
        {
            return m_items[2];
        }

        public int GetStartingDiscs()
        {
            return m_itemsStartingValue[2];
        }

        /// <summary>
        /// Opponent name id and target place share index 0. Which one is stored depends on the
        /// constructor used.
        /// </summary>
        public int GetOppponentName()
        {
            return m_items[0];
        }

        public int GetPosition()
        {
            return m_items[0];
        }

        /// <summary>
        /// Damage dealt so far in whole percent, never above GetStartingDamage.
        /// </summary>
        public int GetDamage()
        {
            return m_items[1];
        }

        public int GetStartingDamage()
        {
            return m_itemsStartingValue[1];
        }

        /// <summary>
        /// Does nothing when no packages remain, so the count never goes negative. When the count
        /// reaches zero the flag is cleared, and GetNextCollectible stops offering packages. The
        /// HUD is refreshed after the count changes.
        /// </summary>
        public void CollectPackage()
        {
            if (m_items[0] > 0)
            {
                m_items[0]--;

                if (m_items[0] == 0)
                {
                    SetItemAvailable(false, MissionCollectible.MC_PACKAGES);
                }

                UpdatePackages();
            }
        }

        /// <summary>
        /// Same flow as CollectPackage, for index 1 and the VHS flag.
        /// </summary>
        public void CollectVHS()
        {
            if (m_items[1] > 0)
            {
                m_items[1]--;

                if (m_items[1] == 0)
                {
                    SetItemAvailable(false, MissionCollectible.MC_VHS);
                }

                UpdateVHS();
            }
        }

        /// <summary>
        /// Same flow as CollectPackage, for index 2 and the discs flag.
        /// </summary>
        public void CollectDisc()
        {
            if (m_items[2] > 0)
            {
                m_items[2]--;

                if (m_items[2] == 0)
                {
                    SetItemAvailable(false, MissionCollectible.MC_DISCS);
                }

                UpdateDiscs();
            }
        }

        /// <summary>
        /// Applies only when opponentId matches the stored target opponent. damage is scaled by 100
        /// and truncated, so 0.255 adds 25. The total is capped at the target, so the equality test
        /// in DamageCheck and UpdateDamage can succeed.
        /// </summary>
        public void DamageOpponent(int opponentId, float damage)
        {
            if (m_items[0] == opponentId)
            {
                m_items[1] += (int)(damage * 100);

                if (m_items[1] > m_itemsStartingValue[1])
                    m_items[1] = m_itemsStartingValue[1];

                UpdateDamage();
            }
        }

        /// <summary>
        /// Returns one of the types whose flag is still set. When two or three types are set it
        /// chooses uniformly at random with m_rnd, and when only one type is set it returns that
        /// type.
        /// </summary>
        public MissionCollectible GetNextCollectible()
        {
            switch (m_availableItems)
            {
                case MissionCollectible.MC_PACKAGES:
                    return MissionCollectible.MC_PACKAGES;

                case MissionCollectible.MC_VHS:
                    return MissionCollectible.MC_VHS;

                case MissionCollectible.MC_PACKAGES | MissionCollectible.MC_VHS:
                    return (m_rnd.Next(2) == 0 ? MissionCollectible.MC_PACKAGES : MissionCollectible.MC_VHS);

                case MissionCollectible.MC_DISCS:
                    return MissionCollectible.MC_DISCS;

                case MissionCollectible.MC_NONE:
                    return (m_rnd.Next(2) == 0 ? MissionCollectible.MC_PACKAGES : MissionCollectible.MC_DISCS);

                case MissionCollectible.MC_VHS | MissionCollectible.MC_DISCS:
                    return (m_rnd.Next(2) == 0 ? MissionCollectible.MC_VHS : MissionCollectible.MC_DISCS);

                case MissionCollectible.MC_PACKAGES | MissionCollectible.MC_VHS | MissionCollectible.MC_DISCS:
                    {
                        // Next(3) yields 0, 1 or 2, so each of the three types has an equal
                        // chance.
                        switch (m_rnd.Next(3))
                        {
                            case 0:
                                return MissionCollectible.MC_PACKAGES;

                            case 1:
                                return MissionCollectible.MC_VHS;

                            case 2:
                                return MissionCollectible.MC_DISCS;
                        }
                    }
                    break;
            }
            return MissionCollectible.MC_NONE;
        }

        /// <summary>
        /// Call once the HUD is ready. Each collect type gets an image, its needed count (the
        /// remaining count at the time of the call), and then Update(true) to send the amount
        /// collected and force a color. The reset below means a goal that is already at zero flips
        /// its flag and recolors, while other goals get their color through the initial flag.
        /// </summary>
        public void DispatchInitialUpdate()
        {
            // Reset success values for missions
            for (int i = 0; i < m_success.Length; ++i)
            {
                m_success[i] = false;
            }

            // Handle this in a minimal way
            switch (m_missionType)
            {
                // When packages are part of a mission they take HUD slot 1. VHS and discs then
                // fill the next slots in that order, which matches the slot choices in UpdateVHS
                // and UpdateDiscs.
                case MissionType.MT_COLLECT_PACKAGES:
                    Globals.s_eventManager.DispatchEvent(
                        TargetConstantsId.TCI_HUD_MIS_ITEM_1_IMAGE,
                        new ValueUpdateEvent(ImageListConstants.ILC_MISSION_SMALL_ITEM, 1, ImageUpdateFlags.IUF_SPECIFIC));

                    Globals.s_eventManager.DispatchEvent(
                        TargetConstantsId.TCI_HUD_MIS_ITEM_1_NEEDED,
                        new ValueUpdateEvent(GetPackages(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

                    UpdatePackages(true);
                    break;

                case MissionType.MT_COLLECT_VHS:
                    Globals.s_eventManager.DispatchEvent(
                        TargetConstantsId.TCI_HUD_MIS_ITEM_1_IMAGE,
                        new ValueUpdateEvent(ImageListConstants.ILC_MISSION_SMALL_ITEM, 2, ImageUpdateFlags.IUF_SPECIFIC));

                    Globals.s_eventManager.DispatchEvent(
                        TargetConstantsId.TCI_HUD_MIS_ITEM_1_NEEDED,
                        new ValueUpdateEvent(GetVHS(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

                    UpdateVHS(true);
                    break;

                case MissionType.MT_COLLECT_DISCS:
                    Globals.s_eventManager.DispatchEvent(
                        TargetConstantsId.TCI_HUD_MIS_ITEM_1_IMAGE,
                        new ValueUpdateEvent(ImageListConstants.ILC_MISSION_SMALL_ITEM, 3, ImageUpdateFlags.IUF_SPECIFIC));

                    Globals.s_eventManager.DispatchEvent(
                        TargetConstantsId.TCI_HUD_MIS_ITEM_1_NEEDED,
                        new ValueUpdateEvent(GetDiscs(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

                    UpdateDiscs(true);
                    break;

                // Two-type missions use slots 1 and 2. The second type's slot must agree with the
                // slot that its Update method chooses, or amount and needed values would land in
                // different places.
                case MissionType.MT_COLLECT_PACKAGES_VHS:
                    Globals.s_eventManager.DispatchEvent(
                        TargetConstantsId.TCI_HUD_MIS_ITEM_1_IMAGE,
                        new ValueUpdateEvent(ImageListConstants.ILC_MISSION_SMALL_ITEM, 1, ImageUpdateFlags.IUF_SPECIFIC));

                    Globals.s_eventManager.DispatchEvent(
                        TargetConstantsId.TCI_HUD_MIS_ITEM_1_NEEDED,
                        new ValueUpdateEvent(GetPackages(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

                    UpdatePackages(true);

                    Globals.s_eventManager.DispatchEvent(
                        TargetConstantsId.TCI_HUD_MIS_ITEM_2_IMAGE,
                        new ValueUpdateEvent(ImageListConstants.ILC_MISSION_SMALL_ITEM, 2, ImageUpdateFlags.IUF_SPECIFIC));

                    Globals.s_eventManager.DispatchEvent(
                        TargetConstantsId.TCI_HUD_MIS_ITEM_2_NEEDED,
                        new ValueUpdateEvent(GetVHS(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

                    UpdateVHS(true);
                    break;

                case MissionType.MT_COLLECT_PACKAGES_DISCS:
                    Globals.s_eventManager.DispatchEvent(
                        TargetConstantsId.TCI_HUD_MIS_ITEM_1_IMAGE,
                        new ValueUpdateEvent(ImageListConstants.ILC_MISSION_SMALL_ITEM, 1, ImageUpdateFlags.IUF_SPECIFIC));

                    Globals.s_eventManager.DispatchEvent(
                        TargetConstantsId.TCI_HUD_MIS_ITEM_1_NEEDED,
                        new ValueUpdateEvent(GetPackages(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

                    UpdatePackages(true);

                    Globals.s_eventManager.DispatchEvent(
                        TargetConstantsId.TCI_HUD_MIS_ITEM_2_IMAGE,
                        new ValueUpdateEvent(ImageListConstants.ILC_MISSION_SMALL_ITEM, 3, ImageUpdateFlags.IUF_SPECIFIC));

                    Globals.s_eventManager.DispatchEvent(
                        TargetConstantsId.TCI_HUD_MIS_ITEM_2_NEEDED,
                        new ValueUpdateEvent(GetDiscs(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

                    UpdateDiscs(true);
                    break;

                case MissionType.MT_COLLECT_VHS_DISCS:
                    Globals.s_eventManager.DispatchEvent(
                        TargetConstantsId.TCI_HUD_MIS_ITEM_1_IMAGE,
                        new ValueUpdateEvent(ImageListConstants.ILC_MISSION_SMALL_ITEM, 2, ImageUpdateFlags.IUF_SPECIFIC));

                    Globals.s_eventManager.DispatchEvent(
                        TargetConstantsId.TCI_HUD_MIS_ITEM_1_NEEDED,
                        new ValueUpdateEvent(GetVHS(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

                    UpdateVHS(true);

                    Globals.s_eventManager.DispatchEvent(
                        TargetConstantsId.TCI_HUD_MIS_ITEM_2_IMAGE,
                        new ValueUpdateEvent(ImageListConstants.ILC_MISSION_SMALL_ITEM, 3, ImageUpdateFlags.IUF_SPECIFIC));

                    Globals.s_eventManager.DispatchEvent(
                        TargetConstantsId.TCI_HUD_MIS_ITEM_2_NEEDED,
                        new ValueUpdateEvent(GetDiscs(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

                    UpdateDiscs(true);
                    break;

                case MissionType.MT_COLLECT_PACKAGES_VHS_DISCS:
                    Globals.s_eventManager.DispatchEvent(
                        TargetConstantsId.TCI_HUD_MIS_ITEM_1_IMAGE,
                        new ValueUpdateEvent(ImageListConstants.ILC_MISSION_SMALL_ITEM, 1, ImageUpdateFlags.IUF_SPECIFIC));

                    Globals.s_eventManager.DispatchEvent(
                        TargetConstantsId.TCI_HUD_MIS_ITEM_1_NEEDED,
                        new ValueUpdateEvent(GetPackages(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

                    UpdatePackages(true);

                    Globals.s_eventManager.DispatchEvent(
                        TargetConstantsId.TCI_HUD_MIS_ITEM_2_IMAGE,
                        new ValueUpdateEvent(ImageListConstants.ILC_MISSION_SMALL_ITEM, 2, ImageUpdateFlags.IUF_SPECIFIC));

                    Globals.s_eventManager.DispatchEvent(
                        TargetConstantsId.TCI_HUD_MIS_ITEM_2_NEEDED,
                        new ValueUpdateEvent(GetVHS(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

                    UpdateVHS(true);

                    Globals.s_eventManager.DispatchEvent(
                        TargetConstantsId.TCI_HUD_MIS_ITEM_3_IMAGE,
                        new ValueUpdateEvent(ImageListConstants.ILC_MISSION_SMALL_ITEM, 3, ImageUpdateFlags.IUF_SPECIFIC));

                    Globals.s_eventManager.DispatchEvent(
                        TargetConstantsId.TCI_HUD_MIS_ITEM_3_NEEDED,
                        new ValueUpdateEvent(GetDiscs(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

                    UpdateDiscs(true);
                    break;

                case MissionType.MT_DAMAGE_OPPONENT:
                    {
                        // The avatar is looked up in the save game by the opponent name id stored
                        // at index 0.
                        EnemyStruct enemyData = Globals.s_saveGame.GetOpponentByName(GetOppponentName());
                        Globals.s_eventManager.DispatchEvent(
                            TargetConstantsId.TCI_HUD_MIS_OPP_AVATAR,
                            new ValueUpdateEvent(ImageListConstants.ILC_MISSION_OPP_AVATAR, (int)enemyData.m_avatarID, ImageUpdateFlags.IUF_SPECIFIC));

                        // Sends the current damage and its color before the target is shown in
                        // percent format.
                        UpdateDamage(true);

                        Globals.s_eventManager.DispatchEvent(
                            TargetConstantsId.TCI_HUD_MIS_OPP_DMG_NEEDED, new ValueUpdateEvent(GetStartingDamage(), ValueUpdateType.VUT_INT_PERCENT));
                    }
                    break;

                case MissionType.MT_BETTER_POSITION:
                    {
                        EnemyStruct enemyData = Globals.s_saveGame.GetOpponentByName(GetOppponentName());
                        Globals.s_eventManager.DispatchEvent(
                            TargetConstantsId.TCI_HUD_MIS_OPP_AVATAR,
                            new ValueUpdateEvent(ImageListConstants.ILC_MISSION_OPP_AVATAR, (int)enemyData.m_avatarID, ImageUpdateFlags.IUF_SPECIFIC));

                        // Passes 10 as the starting opponent place with success false. The initial
                        // flag makes sure a color is still dispatched.
                        UpdateOpponentPosition(10, false, true);
                    }
                    break;

                case MissionType.MT_SPECIFIC_POSITION:
                    // Passes 10 as the starting player place. The initial flag forces the color
                    // even if the flag does not flip.
                    UpdatePlayerPosition(10, true);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Shows "player/target" as two-digit numbers, so 3 and 1 give "03/01". Success here means
        /// the passed position equals the target directly, without the +1 offset used in
        /// PositionCheck. The color event is sent only on a change or when initial is set.
        /// </summary>
        public void UpdatePlayerPosition(int playerPosition, bool initial = false)
        {
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_HUD_MIS_NEEDED_PLACE, new ValueUpdateEvent($"{playerPosition:D2}/{GetPosition():D2}", ValueUpdateType.VUT_STRING));

            if (m_success[0] != (playerPosition == GetPosition()))
            {
                m_success[0] = !m_success[0];
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_HUD_MIS_NEEDED_PLACE, new ValueUpdateEvent(m_success[0], ValueUpdateType.VUT_TEXT_SPECIAL_COLOR));
            }
            else if (initial)
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_HUD_MIS_NEEDED_PLACE, new ValueUpdateEvent(m_success[0], ValueUpdateType.VUT_TEXT_SPECIAL_COLOR));
        }

        /// <summary>
        /// Unlike the other Update methods, success is supplied by the caller instead of being
        /// computed here. The opponent's place is shown as a fixed two-digit number.
        /// </summary>
        public void UpdateOpponentPosition(int opponentPosition, bool success = false, bool initial = false)
        {
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_HUD_MIS_OPP_PLACE, new ValueUpdateEvent(opponentPosition, ValueUpdateType.VUT_INT_FIXED_LEN_2));

            if (m_success[0] != success)
            {
                m_success[0] = !m_success[0];
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_HUD_MIS_OPP_PLACE, new ValueUpdateEvent(m_success[0], ValueUpdateType.VUT_TEXT_SPECIAL_COLOR));
            }
            else if (initial)
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_HUD_MIS_OPP_PLACE, new ValueUpdateEvent(m_success[0], ValueUpdateType.VUT_TEXT_SPECIAL_COLOR));
        }

        /// <summary>
        /// The flag tracks whether the total equals the target. On a flip, or when initial is set,
        /// both the running damage text and the target text are recolored together.
        /// </summary>
        private void UpdateDamage(bool initial = false)
        {
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_HUD_MIS_OPP_DMG,
                new ValueUpdateEvent(GetDamage(), ValueUpdateType.VUT_INT_PERCENT_WITHOUT_SYMBOL));

            // empty mission don't have success set yet
            if (m_success[0] != (GetDamage() == GetStartingDamage()))
            {
                m_success[0] = !m_success[0];
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_HUD_MIS_OPP_DMG, new ValueUpdateEvent(m_success[0], ValueUpdateType.VUT_TEXT_SPECIAL_COLOR));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_HUD_MIS_OPP_DMG_NEEDED, new ValueUpdateEvent(m_success[0], ValueUpdateType.VUT_TEXT_SPECIAL_COLOR));
            }
            else if (initial)
            {
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_HUD_MIS_OPP_DMG, new ValueUpdateEvent(m_success[0], ValueUpdateType.VUT_TEXT_SPECIAL_COLOR));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_HUD_MIS_OPP_DMG_NEEDED, new ValueUpdateEvent(m_success[0], ValueUpdateType.VUT_TEXT_SPECIAL_COLOR));
            }
        }

        /// <summary>
        /// Returns early for missions without packages, so Collect calls on other missions do not
        /// touch slot 1 or m_success[0]. The amount shown is the number collected so far: a start
        /// of 5 with 2 remaining shows 3.
        /// </summary>
        private void UpdatePackages(bool initial = false)
        {
            switch (m_missionType)
            {
                case MissionType.MT_COLLECT_PACKAGES:
                case MissionType.MT_COLLECT_PACKAGES_VHS:
                case MissionType.MT_COLLECT_PACKAGES_DISCS:
                case MissionType.MT_COLLECT_PACKAGES_VHS_DISCS:
                    break;

                default: // Unhandled missions
                    return;
            }

            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_HUD_MIS_ITEM_1_AMOUNT,
                new ValueUpdateEvent(GetStartingPackages() - GetPackages(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

            // empty mission don't have success set yet
            if (m_success[0] != (GetPackages() == 0))
            {
                m_success[0] = !m_success[0];
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_HUD_MIS_ITEM_1_AMOUNT, new ValueUpdateEvent(m_success[0], ValueUpdateEvent.ValueUpdateType.VUT_TEXT_SPECIAL_COLOR));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_HUD_MIS_ITEM_1_NEEDED, new ValueUpdateEvent(m_success[0], ValueUpdateEvent.ValueUpdateType.VUT_TEXT_SPECIAL_COLOR));
            }
            else if (initial)
            {
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_HUD_MIS_ITEM_1_AMOUNT, new ValueUpdateEvent(m_success[0], ValueUpdateEvent.ValueUpdateType.VUT_TEXT_SPECIAL_COLOR));
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_HUD_MIS_ITEM_1_NEEDED, new ValueUpdateEvent(m_success[0], ValueUpdateEvent.ValueUpdateType.VUT_TEXT_SPECIAL_COLOR));
            }
        }

        /// <summary>
        /// The slot depends on how many types come before VHS in the mission. VHS uses slot 1 when
        /// it is alone or first, and slot 2 after packages.
        /// </summary>
        private void UpdateVHS(bool initial = false)
        {
            TargetConstantsId itemAmount = TargetConstantsId.TCI_UNKNOWN;
            TargetConstantsId itemNeeded = TargetConstantsId.TCI_UNKNOWN;
            switch (m_missionType)
            {
                case MissionType.MT_COLLECT_VHS:
                case MissionType.MT_COLLECT_VHS_DISCS:
                    {
                        itemAmount = TargetConstantsId.TCI_HUD_MIS_ITEM_1_AMOUNT;
                        itemNeeded = TargetConstantsId.TCI_HUD_MIS_ITEM_1_NEEDED;
                    }
                    break;

                case MissionType.MT_COLLECT_PACKAGES_VHS:
                case MissionType.MT_COLLECT_PACKAGES_VHS_DISCS:
                    {
                        itemAmount = TargetConstantsId.TCI_HUD_MIS_ITEM_2_AMOUNT;
                        itemNeeded = TargetConstantsId.TCI_HUD_MIS_ITEM_2_NEEDED;
                    }
                    break;
            }

            Globals.s_eventManager.DispatchEvent(itemAmount,
                new ValueUpdateEvent(GetStartingVHS() - GetVHS(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

            // empty mission don't have success set yet
            if (m_success[1] != (GetVHS() == 0))
            {
                m_success[1] = !m_success[1];
                Globals.s_eventManager.DispatchEvent(itemAmount, new ValueUpdateEvent(m_success[1], ValueUpdateEvent.ValueUpdateType.VUT_TEXT_SPECIAL_COLOR));
                Globals.s_eventManager.DispatchEvent(itemNeeded, new ValueUpdateEvent(m_success[1], ValueUpdateEvent.ValueUpdateType.VUT_TEXT_SPECIAL_COLOR));
            }
            else if (initial)
            {
                Globals.s_eventManager.DispatchEvent(itemAmount, new ValueUpdateEvent(m_success[1], ValueUpdateEvent.ValueUpdateType.VUT_TEXT_SPECIAL_COLOR));
                Globals.s_eventManager.DispatchEvent(itemNeeded, new ValueUpdateEvent(m_success[1], ValueUpdateEvent.ValueUpdateType.VUT_TEXT_SPECIAL_COLOR));
            }
        }

        /// <summary>
        /// Discs use slot 1 when alone, slot 2 after one other type, and slot 3 in the three-type
        /// mission.
        /// </summary>
        private void UpdateDiscs(bool initial = false)
        {
            TargetConstantsId itemAmount = TargetConstantsId.TCI_UNKNOWN;
            TargetConstantsId itemNeeded = TargetConstantsId.TCI_UNKNOWN;
            switch (m_missionType)
            {
                case MissionType.MT_COLLECT_DISCS:
                    {
                        itemAmount = TargetConstantsId.TCI_HUD_MIS_ITEM_1_AMOUNT;
                        itemNeeded = TargetConstantsId.TCI_HUD_MIS_ITEM_1_NEEDED;
                    }
                    break;

                case MissionType.MT_COLLECT_PACKAGES_DISCS:
                case MissionType.MT_COLLECT_VHS_DISCS:
                    {
                        itemAmount = TargetConstantsId.TCI_HUD_MIS_ITEM_2_AMOUNT;
                        itemNeeded = TargetConstantsId.TCI_HUD_MIS_ITEM_2_NEEDED;
                    }
                    break;

                case MissionType.MT_COLLECT_PACKAGES_VHS_DISCS:
                    {
                        itemAmount = TargetConstantsId.TCI_HUD_MIS_ITEM_3_AMOUNT;
                        itemNeeded = TargetConstantsId.TCI_HUD_MIS_ITEM_3_NEEDED;
                    }
                    break;
            }

            Globals.s_eventManager.DispatchEvent(itemAmount, new ValueUpdateEvent(GetStartingDiscs() - GetDiscs(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

            // empty mission don't have success set yet
            if (m_success[2] != (GetDiscs() == 0))
            {
                m_success[2] = !m_success[2];
                Globals.s_eventManager.DispatchEvent(itemAmount, new ValueUpdateEvent(m_success[2], ValueUpdateEvent.ValueUpdateType.VUT_TEXT_SPECIAL_COLOR));
                Globals.s_eventManager.DispatchEvent(itemNeeded, new ValueUpdateEvent(m_success[2], ValueUpdateEvent.ValueUpdateType.VUT_TEXT_SPECIAL_COLOR));
            }
            else if (initial)
            {
                Globals.s_eventManager.DispatchEvent(itemAmount, new ValueUpdateEvent(m_success[2], ValueUpdateEvent.ValueUpdateType.VUT_TEXT_SPECIAL_COLOR));
                Globals.s_eventManager.DispatchEvent(itemNeeded, new ValueUpdateEvent(m_success[2], ValueUpdateEvent.ValueUpdateType.VUT_TEXT_SPECIAL_COLOR));
            }
        }

        /// <summary>
        /// OR sets the type's bit and AND with the complement clears it. For example, clearing
        /// discs from packages|discs leaves packages. Clearing a bit that is not set leaves the
        /// flags unchanged.
        /// </summary>
        private void SetItemAvailable(bool available, MissionCollectible item)
        {
            if (available)
            {
                m_availableItems |= item;
            }
            else
            {
                m_availableItems &= ~item;
            }
        }
    }
}
