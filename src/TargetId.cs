/*
 * Enumerates target ids: TI_UNKNOWN is -1, TI_EMPTY is 0, and the rest count up from 1 in declared
 * order.
 */
namespace GameEngine
{
    public enum TargetId
    {
        TI_UNKNOWN = -1,
        TI_EMPTY = 0,
        TI_PROFILE_1,
        TI_PROFILE_2,
        TI_PROFILE_3,
        TI_PROFILE_1_PLAYER_NAME,
        TI_PROFILE_2_PLAYER_NAME,
        TI_PROFILE_3_PLAYER_NAME,
        TI_PLAYER_NAME,
        TI_BUMPERS,
        TI_ENGINE,
        TI_STEERING,
        TI_MUSIC_AMOUNT,
        TI_SFX_AMOUNT,
        TI_UNITS_SLIDER,
        TI_CURVES_AMOUNT,
        TI_CURVES_EXTENT,
        TI_HILLS_AMOUNT,
        TI_HILLS_STEEPNESS_AMOUNT,
        TI_LANES_MAX,
        TI_LANES_MIN,
        TI_LANES_RANDOMNESS_AMOUNT,
        TI_LENGHT_AMOUNT,
        TI_LEVEL_NAME,
        TI_ON_OFF_POLICE,
        TI_SHARPNESS_AMOUNT,
        TI_STRAIGHTS_AMOUNT,
        TI_TRACK_CODE,
        TI_TRAFFIC_AMOUNT,
        TI_WAVES_AMOUNT,
        /// <summary>
        /// TI_NUM follows the last id, so its value is 29, the number of entries from TI_EMPTY
        /// through TI_WAVES_AMOUNT.
        /// </summary>
        TI_NUM
    }
}
