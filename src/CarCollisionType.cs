/*
 * Enumerates collision outcomes, with ECCT_UNKNOWN set to -1 so that the entries after it start at
 * 0 and count upward in declared order.
 */
namespace GameEngine
{
    public enum CarCollisionType
    {
        /// <summary>
        /// Being -1, this value lies outside the 0-based range of the other entries, so it can't be
        /// confused with ECCT_BOUNCE_HARD_LEFT, which is 0.
        /// </summary>
        ECCT_UNKNOWN = -1,
        ECCT_BOUNCE_HARD_LEFT,
        ECCT_BOUNCE_SOFT_LEFT,
        ECCT_BOUNCE_HARD_CENTER,
        ECCT_BOUNCE_SOFT_CENTER,
        ECCT_BOUNCE_HARD_RIGHT,
        ECCT_BOUNCE_SOFT_RIGHT,
        ECCT_SLOW_DOWN,
        ECCT_HALT_SOFT,
        ECCT_HALT_HARD,
        ECCT_GRASS_LEFT,
        ECCT_GRASS_RIGHT,
        ECCT_GRASS_LEFT_TRY_ESCAPE,
        ECCT_GRASS_RIGHT_TRY_ESCAPE,
        ECCT_BUSH,
        ECCT_GRASS_LEFT_ROAD_CORRECTION,
        ECCT_GRASS_RIGHT_ROAD_CORRECTION,
        ECCT_SAND_LEFT,
        ECCT_SAND_RIGHT,
        ECCT_WATER_LEFT,
        ECCT_WATER_RIGHT,
        ECCT_FINISH_LINE_DELAYED,
        ECCT_FINISH_LINE_DELAYED_HARD_STOP,
        ECCT_FINISH_LINE,
        ECCT_CAR_COLLISON,
        ECCT_PACKAGE_COLLECT,
        ECCT_DICS_COLLECT,
        ECCT_VHS_COLLECT
    }
}
