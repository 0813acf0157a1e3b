namespace GameEngine.Racer.Missions {
    /// <summary>
    /// Collectibles use the single-bit values 1, 2 and 4, so they can be OR-ed; MC_NONE is 5, which
    /// is the same as MC_PACKAGES | MC_DISCS, so a flag test cannot tell them apart.
    /// </summary>
    public enum MissionCollectible {
        /// <summary>
        /// Package collectible
        /// </summary>
        MC_PACKAGES = 1,

        /// <summary>
        /// VHS collectible
        /// </summary>
        MC_VHS = 2,

        /// <summary>
        /// Disc collectible
        /// </summary>
        MC_DISCS = 4,

        /// <summary>
        /// No specific collectible, e.g. for damage missions
        /// </summary>
        MC_NONE = 5
    }
}
