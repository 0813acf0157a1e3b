namespace GameEngine.Racer.Missions {
    /// <summary>
    /// AT_UNKNOWN is -1, so the real kinds start at 0 and AT_NUM equals their count.
    /// </summary>
    public enum ActivationType {

        /// <summary>
        /// Default constant, indicating a bug.
        /// </summary>
        AT_UNKNOWN = -1,

        /// <summary>
        /// Mission is activated based on amont of collected points.
        /// </summary>
        AT_POINTS,

        /// <summary>
        /// Mission is activated based on amount of races. Although a race is counted
        /// when it has started, only races which ended from a Player-View will activate a mission.
        /// </summary>
        AT_RACE,

        /// <summary>
        /// Counter constants.
        /// </summary>
        AT_NUM
    }


    /// <summary>
    /// MT_NUM counts the real types from 0; the collect types come first, then the opponent and
    /// position types, and inserting in the middle renumbers every later type.
    /// </summary>
    public enum MissionType {
        /// <summary>
        /// Default constant, cannot occur within the game.
        /// </summary>
        MT_UNKNOWN = -1,

        /// <summary>
        /// Mission is about collection package collectibles.
        /// </summary>
        MT_COLLECT_PACKAGES,

        /// <summary>
        /// Mission is about collection VHS collectibles.
        /// </summary>
        MT_COLLECT_VHS,

        /// <summary>
        /// Mission is about collection discs collectibles.
        /// </summary>
        MT_COLLECT_DISCS,

        /// <summary>
        /// Mission is about collection packages and VHS collectibles.
        /// </summary>
        MT_COLLECT_PACKAGES_VHS,

        /// <summary>
        /// Mission is about collection packages and discs collectibles.
        /// </summary>
        MT_COLLECT_PACKAGES_DISCS,

        /// <summary>
        /// Mission is about collection VHS and discs collectibles.
        /// </summary>
        MT_COLLECT_VHS_DISCS,

        /// <summary>
        /// Mission is about collection packages, VHS and discs collectibles.
        /// </summary>
        MT_COLLECT_PACKAGES_VHS_DISCS,

        /// <summary>
        /// Mission is about damaging an opponent.
        /// </summary>
        MT_DAMAGE_OPPONENT,

        /// <summary>
        /// Mission is about finishing a race in a better position than a specific opponent
        /// </summary>
        MT_BETTER_POSITION,

        /// <summary>
        /// Mission is about finishing a race in specific position
        /// </summary>
        MT_SPECIFIC_POSITION,

        /// <summary>
        /// Number constant of mission types.
        /// </summary>
        MT_NUM
    }
}
