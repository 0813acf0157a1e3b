/*
 * Holds the racer's tuning numbers as public static fields. They cover car acceleration, speed,
 * handling and braking limits, gear thresholds and per-gear fuel use, prices, camera shake, police
 * radar ranges and signal timing, label animation phases and per-theme top and bottom values. The
 * fields are static, not const, so their initializers run once in textual order when the class is
 * first used.
 */
namespace GameEngine.Racer
{
    static class Defines
    {
        public static int  TRACK_CODE_LENGTH =                    17;

        public static int  NITRO_PARTICLE_DIVIDER =               1;
        public static float NITRO_TIME_MAX =                     2.75f;
        public static float NITRO_MAX_SPEED_INCREASE =           0.5f;

        /// <summary>
        /// Same figure as the 10 car slots EndRaceData allocates, though that struct uses its own
        /// literal rather than this field.
        /// </summary>
        public static int  MAX_COMPETITORS =                      10;
        public static int  MAX_SEGMENTS =                         75;
        public static int  TUNNEL_COUNTER =                       4;
        public static int  PIXELS_PER_METER =                     100;

        public static int  CASH_ON_START =                        3000;
        public static int  CASH_FUEL_PRICE =                      400;
        public static int  CASH_NITRO_PRICE =                     1000;
        public static int  CASH_RADAR_PRICE =                     1000;

        /// <summary>
        /// Static initializers run top to bottom, so this factor must stay above the four fields
        /// that multiply by it; placed below them, it would still read 0 and they would become 0.
        /// With 1.5: ACCELERATION_MIN is 750, SPEED_MIN 7500, ACCELERATION_MAX 2250 and SPEED_MAX
        /// 11250.
        /// </summary>
        public static float CAR_MULT_FACTOR =                     1.5f;
        public static float HANDLING_FORCE_MIN =                  0.5f;
        public static float BREAKING_FORCE_MIN =                  3000f;
        public static float ACCELERATION_MIN =                    500f * CAR_MULT_FACTOR;
        public static float SPEED_MIN =                           5000f * CAR_MULT_FACTOR;
        public static float HANDLING_FORCE_MAX =                  1f;
        public static float BREAKING_FORCE_MAX =                  5000f;
        public static float ACCELERATION_MAX =                    1500f * CAR_MULT_FACTOR;
        public static float SPEED_MAX =                           7500f * CAR_MULT_FACTOR;

        public static float CURVE_FORCE_MULTIPLIER =              5f;

        public static float NEAR_MISS_TIME =                      1f;
        public static float NEAR_MISS_SCORE_TIME =                0.5f;

        /// <summary>
        /// Ascending thresholds from 0.1 up to 1, one for each of the five gears.
        /// </summary>
        public static float LIMIT_GEAR_1 =                        0.1f;
        public static float LIMIT_GEAR_2 =                        0.3f;
        public static float LIMIT_GEAR_3 =                        0.5f;
        public static float LIMIT_GEAR_4 =                        0.8f;
        public static float LIMIT_GEAR_5 =                        1f;

        public static float SMOKE_DELAY =                         0.25f;

        public static float CAR_TOP_SPEED_MAX =                   370f;
        public static float CAR_TOP_SPEED_MIN =                   300f;
        public static float CAR_TOP_BREAKING =                    7500f;

        /// <summary>
        /// Lower and upper bound of a window running from 0.45 to 0.80.
        /// </summary>
        public static float CAR_BOOSTED_START_LOWER_RPM =         0.45f;
        public static float CAR_BOOSTED_START_HIGHER_RPM =        0.80f;

        public static float CAR_SPEED_DECISSION_MULT =            0.95f;
        public static float CAR_SPEED_FACTOR_MULT_ENEMIES =       0.97f;
        public static float CAR_SPEED_FACTOR_MULT_OTHERS =        0.96f;

        /// <summary>
        /// Both are fractions: high damage at 0.90 and low fuel at 0.10.
        /// </summary>
        public static float CAR_HI_DAMGE =                        0.90f;
        public static float CAR_LOW_FUEL =                        0.10f;

        public static int   CAMERA_SHAKE_LIGHT =                  2;
        public static int   CAMERA_SHAKE_HARD =                   5;
        public static float CAMERA_SHAKE_TIME_025 =               0.25f;
        public static float CAMERA_SHAKE_TIME_050 =               0.50f;
        public static float CAMERA_SHAKE_SPEED_050 =              0.50f;
        public static float CAMERA_SHAKE_SPEED_100 =              1.00f;
        public static float CAMERA_SHAKE_SPEED_300 =              3.00f;

        public static float ROAD_CHANGE_THEME_BASIC =             807.5f;
        public static float ROAD_CHANGE_THEME_STEP =              0.12750001f;
        public static int   ROAD_LAST_SEGMENT =                   29;

        public static float ROAD_TOTAL_STEPS_WHILE_WIDTH_CHANGE = 15f;
        public static float ROAD_COLOR_CHANGE_TIME =              2f;
        public static float ROAD_SEGMENTS_TO_RENDER =             50f;

        /// <summary>
        /// Every theme uses the same pair, -122 for top and -185 for bottom, a span of 63, kept as
        /// separate fields per theme.
        /// </summary>
        public static float NIGHT_CITY_TOP =                      -122f;
        public static float NIGHT_CITY_BOTTOM =                   -185f;
        public static float MEADOW_TOP =                          -122f;
        public static float MEADOW_BOTTOM =                       -185f;
        public static float SEASIDE_TOP =                         -122f;
        public static float SEASIDE_BOTTOM =                      -185f;
        public static float DESERT_TOP =                          -122f;
        public static float DESERT_BOTTOM =                       -185f;
        public static float MOUNTAINS_TOP =                       -122f;
        public static float MOUNTAINS_BOTTOM =                    -185f;
        public static float RESORT_TOP =                          -122f;
        public static float RESORT_BOTTOM =                       -185f;
        public static float FOREST_TOP =                          -122f;
        public static float FOREST_BOTTOM =                       -185f;
        public static float ANCIENT_TOP=                          -122f;
        public static float ANCIENT_BOTTOM=                       -185f;

        /// <summary>
        /// printf-style patterns whose precision matches the digit count beside them, 2 and 3.
        /// </summary>
        public static int   HUD_TIME_NUMBERS_2 =                  2;
        public static string HUD_TIME_FORMAT_2 =                  "%.2d";
        public static int   HUD_TIME_NUMBERS_3 =                  3;
        public static string HUD_TIME_FORMAT_3 =                  "%.3d";

        /// <summary>
        /// Half and whole signal times are both 0.5.
        /// </summary>
        public static float POLICE_HALF_SIGNAL_TIME =             0.5f;
        public static float POLICE_WHOLE_SIGNAL_TIME =            0.5f;
        public static float POLICE_RADAR_UPDATE_TIME =            0.25f;

        /// <summary>
        /// Ranges shrink from 20000 down to 1000: the first step is 4000 and each later step is
        /// 3000.
        /// </summary>
        public static float POLICE_RADAR_RANGE_MAX =              20000f;
        public static float POLICE_RADAR_RANGE_05 =               16000f;
        public static float POLICE_RADAR_RANGE_04 =               13000f;
        public static float POLICE_RADAR_RANGE_03 =               10000f;
        public static float POLICE_RADAR_RANGE_02 =                7000f;
        public static float POLICE_RADAR_RANGE_01 =                4000f;
        public static float POLICE_RADAR_RANGE_00 =                1000f;

        public static float POLICE_SIGNAL_MAX =                   0.5f;
        public static float POLICE_SIGNAL_MIN =                   0.25f;

        /// <summary>
        /// Show, idle and hide phases add up to 2.5; the music label uses the same three values.
        /// </summary>
        public static float LOSE_LABEL_SHOW_DURATION =            0.5f;
        public static float LOSE_LABEL_IDLE_DURATION =            1.5f;
        public static float LOSE_LABEL_HIDE_DURATION =            0.5f;

        public static float MUSIC_LABEL_SHOW_DURATION =           0.5f;
        public static float MUSIC_LABEL_IDLE_DURATION =           1.5f;
        public static float MUSIC_LABEL_HIDE_DURATION =           0.5f;

        public static int   SEGMENTS_TO_SPEED_MODULATION =        300;

        public static float DISTANCE_TO_NPC_VISIBILITY =          1.7f;
        public static float DISTANCE_TO_SLOW_DOWN_BEHIND_NPC =    1.4f;

        public static int   FANCIES_COUNTER =                     2;
        public static int   FANCIES_MAX_COUNTER =                 10;

        /// <summary>
        /// Consumption falls with each higher gear, from 0.01 in gear 1 to 0.0008 in gear 5.
        /// </summary>
        public static float AUTO_GEAR_1_FUELCONSUMPTION =         0.01f;
        public static float AUTO_GEAR_2_FUELCONSUMPTION =         0.005f;
        public static float AUTO_GEAR_3_FUELCONSUMPTION =         0.002f;
        public static float AUTO_GEAR_4_FUELCONSUMPTION =         0.001f;
        public static float AUTO_GEAR_5_FUELCONSUMPTION =         0.0008f;

        /// <summary>
        /// Manual uses less than automatic in every gear. For gears 1 to 4, manual gear n takes the
        /// automatic value of gear n + 1, and manual gear 5 drops to 0.0005.
        /// </summary>
        public static float MANUAL_GEAR_1_FUELCONSUMPTION =       0.005f;
        public static float MANUAL_GEAR_2_FUELCONSUMPTION =       0.002f;
        public static float MANUAL_GEAR_3_FUELCONSUMPTION =       0.001f;
        public static float MANUAL_GEAR_4_FUELCONSUMPTION =       0.0008f;
        public static float MANUAL_GEAR_5_FUELCONSUMPTION =       0.0005f;
    }
}
