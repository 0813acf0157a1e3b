/*
 * Turns named image lists into image name strings for the racer's menus and HUD. GetListId first
 * maps a list name to an ImageListConstants value. GetImage then picks one entry from the matching
 * private array by assetId, and GetNumberOfImages reports how many entries that list has, so
 * callers know the valid index range. Car images depend on the car type and color read from
 * Globals.s_dataController, the units slider depends on the saved game's speed unit, and the
 * random lists draw from one shared Random instance. Unknown list ids and unmatched cases give an
 * empty string from GetImage and -1 from GetNumberOfImages.
 */
using System;

namespace GameEngine.Racer.Constants
{
    static class ImageConstants
    {
        /// <summary>
        /// Scans every value between ILC_UNKNOWN and ILC_NUM and returns the first one whose
        /// IMAGE_LISTS entry compares equal to name under CompareTo's culture-sensitive comparison;
        /// with no match it returns ILC_UNKNOWN. This relies on each enum value, cast to int,
        /// indexing its own name in IMAGE_LISTS. The array must therefore keep the enum's order and
        /// hold an entry for every value below ILC_NUM.
        /// </summary>
        public static ImageListConstants GetListId(string name)
        {
            for (ImageListConstants id = ImageListConstants.ILC_UNKNOWN + 1; id < ImageListConstants.ILC_NUM; ++id)
            {
                if (0 == name.CompareTo(IMAGE_LISTS[(int)id]))
                    return id;
            }

            return ImageListConstants.ILC_UNKNOWN;
        }

        /// <summary>
        /// Resolves the list name first, so an unknown name reaches the ILC_UNKNOWN path and yields
        /// an empty string.
        /// </summary>
        public static string GetImage(string id, int assetId = -1)
        {
            return GetImage(GetListId(id), assetId);
        }

        /// <summary>
        /// Picks one image name from the list selected by id. Some cases check assetId against the
        /// array length and fall out of the switch to the empty-string result when it is out of
        /// range. Others index directly, so there assetId must already lie between 0 and
        /// GetNumberOfImages(id) - 1. The default assetId of -1 is only meaningful where assetId is
        /// ignored: the units slider, the car front and back views and the random avatar.
        /// </summary>
        public static string GetImage(ImageListConstants id, int assetId = -1)
        {
            switch (id)
            {
                case ImageListConstants.ILC_AVATAR:
                    {
                        // Range-checked lookup: assetId 1 gives the second of the 23 avatar names,
                        // while -1 or 23 leaves the switch and returns an empty string.
                        if (0 <= assetId && assetId < AVATARS_IMAGE_CONSTANTS.Length)
                            return AVATARS_IMAGE_CONSTANTS[assetId];
                    }
                break;

                case ImageListConstants.ILC_OPP_AVATAR:
                {
                    // Opponent avatars come from EnemyDefaultConfigs.s_avatar rather than a local
                    // array, with the same range check and empty-string fallback.
                    if (0 <= assetId && assetId < EnemyDefaultConfigs.s_avatar.Length)
                            return EnemyDefaultConfigs.s_avatar[assetId];
                    }
                break;

                case ImageListConstants.ILC_CAR_COLOR:
                    {
                        // CAR_COLORS is not in numeric name order, so index 1 yields "color_04."
                        // rather than "color_02.".
                        if (0 <= assetId && assetId < CAR_COLORS.Length)
                            return CAR_COLORS[assetId];
                    }
                break;

                case ImageListConstants.ILC_UNITS_SLIDER:
                    // Ignores assetId and chooses by the saved unit setting. HUD_UNITS_SLIDER must
                    // therefore hold the mph image at (int)EHUU_MPH and the kph image at
                    // (int)EHUU_KPH.
                    return (Globals.s_saveGame.IsMPH() ? HUD_UNITS_SLIDER[(int)HudUnit.EHUU_MPH] : HUD_UNITS_SLIDER[(int)HudUnit.EHUU_KPH]);

                    case ImageListConstants.ILC_STAR_IDLE:
                        // This and the following simple list lookups index without a range check,
                        // so an assetId outside the list's range, including the default -1, throws
                        // IndexOutOfRangeException.
                        return STAR_IDLE[assetId];

                    case ImageListConstants.ILC_STAR_SELECTED:
                        return STAR_SELECTED[assetId];

                    case ImageListConstants.ILC_LINEAR_PROGRESS:
                        return LINEAR_PROGRESS_DEFFAULT[assetId];

                    case ImageListConstants.ILC_RED_LINEAR_PROGRESS:
                        return RED_LINEAR_PROGRESS_DEFFAULT[assetId];

                    case ImageListConstants.ILC_LEFT_GREEN_LINEAR_PROGRESS:
                        return LEFT_GREEN_LINEAR_PROGRESS_DEFFAULT[assetId];

                    case ImageListConstants.ILC_RIGHT_GREEN_LINEAR_PROGRESS:
                        return RIGHT_GREEN_LINEAR_PROGRESS_DEFFAULT[assetId];

                    case ImageListConstants.ILC_CAR_FRONT:
                        {
                            // Car type and color are read at each call, so the result follows the
                            // current selection. The color is used directly as the index into the
                            // five-entry model array, with no range check.
                            var carType = Globals.s_dataController.GetCarType();
                            var color = Globals.s_dataController.GetCarColor();

                            switch (carType)
                            {
                                case CarType.ECT_TESTOSTERANDO: return TESTOSTERANDO_FRONT[color];
                                case CarType.ECT_INTRUDER:      return INTRUDER_TURBO_FRONT[color];
                                case CarType.ECT_DELOAN:        return DE_LOAN_FRONT[color];
                                case CarType.ECT_AGRESSOR:      return AGRESSOR_FRONT[color];
                                case CarType.ECT_PENETRATOR:    return PENETRATOR_GT_FRONT[color];
                                case CarType.ECT_TENSOR:        return TENSOR_V12_FRONT[color];

                                // This model has a single image, so the color read above plays no
                                // part and the same name comes back for every color.
                                case CarType.ECT_PENETRATOR_8080: return PENETRATOR_8080_FRONT;
                            }
                        }
                    break;

                    case ImageListConstants.ILC_CAR_BACK:
                        {
                            // Same lookup as the front view but on the back-view arrays. A car
                            // type outside the listed ones leaves the switch and returns an empty
                            // string.
                            var carType = Globals.s_dataController.GetCarType();
                            var color = Globals.s_dataController.GetCarColor();

                            switch (carType)
                            {
                                case CarType.ECT_TESTOSTERANDO: return TESTOSTERANDO_BACK[color];
                                case CarType.ECT_INTRUDER:      return INTRUDER_TURBO_BACK[color];
                                case CarType.ECT_DELOAN:        return DE_LOAN_BACK[color];
                                case CarType.ECT_AGRESSOR:      return AGRESSOR_BACK[color];
                                case CarType.ECT_PENETRATOR:
                                {
                                    return PENETRATOR_GT_BACK[color];
                                    }

                                case CarType.ECT_TENSOR:
                                    return TENSOR_V12_BACK[color];

                                case CarType.ECT_PENETRATOR_8080: return PENETRATOR_8080_BACK;
                            }
                        }
                    break;

                    case ImageListConstants.ILC_CURSOR:
                        // Only CURSOR has more than one entry; for CURSOR_CLICK, RAG and RAG_CLICK
                        // the only valid assetId is 0.
                        return CURSOR[assetId];

                    case ImageListConstants.ILC_CURSOR_CLICK:
                        return CURSOR_CLICK[assetId];

                    case ImageListConstants.ILC_RAG:
                        return RAG[assetId];

                    case ImageListConstants.ILC_RAG_CLICK:
                        return RAG_CLICK[assetId];

                    case ImageListConstants.ILC_RACE_THEME:
                        return RACE_THEME[assetId];

                    case ImageListConstants.ILC_MISSION_POPUP_ITEM:
                        // Both mission item lists have four entries, so assetId runs from 0 to 3.
                        return MISSION_POPUP_ITEMS[assetId];

                    case ImageListConstants.ILC_MISSION_SMALL_ITEM:
                        return MISSION_SMALL_ITEMS[assetId];

                    case ImageListConstants.ILC_MISSION_OPP_AVATAR:
                        // Same range-checked source as ILC_OPP_AVATAR, reached under a separate
                        // list name.
                        if (0 <= assetId && assetId < EnemyDefaultConfigs.s_avatar.Length)
                        {
                            return EnemyDefaultConfigs.s_avatar[assetId];
                        }
                        break;

                    case ImageListConstants.ILC_CAR_WITH_RANDOM_COLOR:
                    {
                        // Draws a color index from 0 up to but not including CAR_COLORS.Length,
                        // that is 0 to 4, and applies it to the front-view arrays. This works
                        // because every model array has as many entries as CAR_COLORS. Here
                        // assetId is a car type cast from int. ECT_PENETRATOR_8080 and unlisted
                        // types have no case here, so they fall out and return an empty string.
                        int color = m_random.Next(0, CAR_COLORS.Length);
                        var carType = (CarType)assetId;
                        switch (carType)
                        {
                            case CarType.ECT_TESTOSTERANDO: return TESTOSTERANDO_FRONT[color];
                            case CarType.ECT_INTRUDER: return INTRUDER_TURBO_FRONT[color];
                            case CarType.ECT_DELOAN: return DE_LOAN_FRONT[color];
                            case CarType.ECT_AGRESSOR: return AGRESSOR_FRONT[color];
                            case CarType.ECT_PENETRATOR: return PENETRATOR_GT_FRONT[color];
                            case CarType.ECT_TENSOR: return TENSOR_V12_FRONT[color];
                        }
                    }
                    break;

                    case ImageListConstants.ILC_RANDOM_AVATAR:
                        // Any avatar may come back on each call; assetId is ignored.
                        return AVATARS_IMAGE_CONSTANTS[m_random.Next(0, AVATARS_IMAGE_CONSTANTS.Length)];
            }

            // Reached for ILC_UNKNOWN, for list ids with no case, for failed range checks and for
            // unmatched car types.
            return "";
        }

        public static int GetNumberOfImages(string id, int assetId = -1)
        {
            // An unknown name maps to ILC_UNKNOWN and so returns -1.
            return GetNumberOfImages(GetListId(id), assetId);
        }

        /// <summary>
        /// Returns the entry count for the list, which is the exclusive upper bound for assetId in
        /// GetImage. The car views count the array of the current car type from the data
        /// controller. ECT_PENETRATOR_8080 reports 1 because it has a single image. Unknown ids and
        /// unmatched car types give -1.
        /// </summary>
        public static int GetNumberOfImages(ImageListConstants id, int assetId = -1)
        {
            switch (id)
            {
                case ImageListConstants.ILC_AVATAR:
                    return AVATARS_IMAGE_CONSTANTS.Length;

                case ImageListConstants.ILC_OPP_AVATAR:
                    return EnemyDefaultConfigs.s_avatar.Length;

                case ImageListConstants.ILC_CAR_COLOR:
                    return CAR_COLORS.Length;

                case ImageListConstants.ILC_UNITS_SLIDER:
                    // Reports both entries even though GetImage picks between them by the saved
                    // unit setting and never by assetId.
                    return HUD_UNITS_SLIDER.Length;

                case ImageListConstants.ILC_STAR_IDLE:
                    return STAR_IDLE.Length;

                case ImageListConstants.ILC_STAR_SELECTED:
                    return STAR_SELECTED.Length;

                case ImageListConstants.ILC_LINEAR_PROGRESS:
                    return LINEAR_PROGRESS_DEFFAULT.Length;

                case ImageListConstants.ILC_RED_LINEAR_PROGRESS:
                    return RED_LINEAR_PROGRESS_DEFFAULT.Length;

                case ImageListConstants.ILC_LEFT_GREEN_LINEAR_PROGRESS:
                    return LEFT_GREEN_LINEAR_PROGRESS_DEFFAULT.Length;

                case ImageListConstants.ILC_RIGHT_GREEN_LINEAR_PROGRESS:
                    return RIGHT_GREEN_LINEAR_PROGRESS_DEFFAULT.Length;

                case ImageListConstants.ILC_CAR_FRONT:
                    {
                        // Must read the same car type GetImage uses, so the count matches the
                        // array GetImage will index.
                        var carType = Globals.s_dataController.GetCarType();

                        switch (carType)
                        {
                            case CarType.ECT_TESTOSTERANDO:
                                return TESTOSTERANDO_FRONT.Length;

                            case CarType.ECT_INTRUDER:
                                return INTRUDER_TURBO_FRONT.Length;

                            case CarType.ECT_DELOAN:
                                return DE_LOAN_FRONT.Length;

                            case CarType.ECT_AGRESSOR:
                                return AGRESSOR_FRONT.Length;

                            case CarType.ECT_PENETRATOR:
                                return PENETRATOR_GT_FRONT.Length;

                            case CarType.ECT_TENSOR:
                                return TENSOR_V12_FRONT.Length;

                            case CarType.ECT_PENETRATOR_8080: return 1;
                        }
                    }
                    break;

                case ImageListConstants.ILC_CAR_BACK:
                    {
                        var carType = Globals.s_dataController.GetCarType();

                        switch (carType)
                        {
                            case CarType.ECT_TESTOSTERANDO:
                                return TESTOSTERANDO_BACK.Length;

                            case CarType.ECT_INTRUDER:
                                return INTRUDER_TURBO_BACK.Length;

                            case CarType.ECT_DELOAN:
                                return DE_LOAN_BACK.Length;

                            case CarType.ECT_AGRESSOR:
                                return AGRESSOR_BACK.Length;

                            case CarType.ECT_PENETRATOR:
                                return PENETRATOR_GT_BACK.Length;

                            case CarType.ECT_TENSOR:
                                return TENSOR_V12_BACK.Length;

                            case CarType.ECT_PENETRATOR_8080: return 1;
                        }
                    }
                    break;

                case ImageListConstants.ILC_CURSOR:
                    return CURSOR.Length;

                case ImageListConstants.ILC_CURSOR_CLICK:
                    return CURSOR_CLICK.Length;

                case ImageListConstants.ILC_RAG:
                    return RAG.Length;

                case ImageListConstants.ILC_RAG_CLICK:
                    return RAG_CLICK.Length;

                case ImageListConstants.ILC_RACE_THEME:
                    return RACE_THEME.Length;

                case ImageListConstants.ILC_MISSION_POPUP_ITEM:
                    return MISSION_POPUP_ITEMS.Length;

                case ImageListConstants.ILC_MISSION_SMALL_ITEM:
                    return MISSION_SMALL_ITEMS.Length;

                case ImageListConstants.ILC_MISSION_OPP_AVATAR:
                    return EnemyDefaultConfigs.s_avatar.Length;

                case ImageListConstants.ILC_CAR_WITH_RANDOM_COLOR:
                {
                    int color = m_random.Next(0, CAR_COLORS.Length);
                    // Counts the front-view array of the car type given by assetId, the same array
                    // GetImage draws a random color from for this list.
                    var carType = (CarType)assetId;
                    switch (carType)
                    {
                        case CarType.ECT_TESTOSTERANDO: return TESTOSTERANDO_FRONT.Length;
                        case CarType.ECT_INTRUDER: return INTRUDER_TURBO_FRONT.Length;
                        case CarType.ECT_DELOAN: return DE_LOAN_FRONT.Length;
                        case CarType.ECT_AGRESSOR: return AGRESSOR_FRONT.Length;
                        case CarType.ECT_PENETRATOR: return PENETRATOR_GT_FRONT.Length;
                        case CarType.ECT_TENSOR: return TENSOR_V12_FRONT.Length;
                    }
                    }
                    break;

                case ImageListConstants.ILC_RANDOM_AVATAR:
                    // Counts the whole avatar pool that GetImage picks from at random.
                    return AVATARS_IMAGE_CONSTANTS.Length;
            }

            return -1;
        }

        /// <summary>
        /// Names accepted by GetListId. Each position must equal the int value of the
        /// ImageListConstants member it names, because GetListId indexes this array with that
        /// value.
        /// </summary>
        private static string[] IMAGE_LISTS =
        {
            "avatar",
            "avatar_opponent",
            "units_slider",
            "star_idle",
            "star_selected",
            "linear_progress",
            "red_linear_progress",
            "left_green_linear_progress",
            "right_green_linear_progress",
            "car",
            "car_small",
            "car_color",
            "mission_popup_item",
            "mission_small_item",
            "mission_opponent_avatar",
            "cursor",
            "cursor_click",
            "rag",
            "rag_click",
            "race_theme",
            "random_avatar",
            "random_car",
        };

        private static string[] MISSION_POPUP_ITEMS =
        {
            "",
            "ico_box.",
            "ico_vhs.",
            "ico_disc.",
        };

        private static string[] MISSION_SMALL_ITEMS =
        {
            "",
            "ico_box_small.",
            "ico_vhs_small.",
            "ico_disc_small.",
        };

        /// <summary>
        /// Nine entries, indexed by assetId without a check, so valid ids are 0 to 8.
        /// </summary>
        private static string[] RACE_THEME =
        {
            "race_image_meadow.",
            "race_image_seaside.",
            "race_image_desert.",
            "race_image_mountains.",
            "race_image_forest.",
            "race_image_resort.",
            "race_image_ancient.",
            "race_image_night_city.",
            "race_final.",
        };

        /// <summary>
        /// Twenty-three names alternating between the player_avatar and player_avatar_w patterns,
        /// with one more plain entry than w entries at the end.
        /// </summary>
        private static string[] AVATARS_IMAGE_CONSTANTS =
        {
            "player_avatar01.",
            "player_avatar_w01.",
            "player_avatar02.",
            "player_avatar_w02.",
            "player_avatar03.",
            "player_avatar_w03.",
            "player_avatar04.",
            "player_avatar_w04.",
            "player_avatar05.",
            "player_avatar_w05.",
            "player_avatar06.",
            "player_avatar_w06.",
            "player_avatar07.",
            "player_avatar_w07.",
            "player_avatar08.",
            "player_avatar_w08.",
            "player_avatar09.",
            "player_avatar_w09.",
            "player_avatar10.",
            "player_avatar_w10.",
            "player_avatar11.",
            "player_avatar_w11.",
            "player_avatar12."
        };

        /// <summary>
        /// Indexed by the HudUnit value, never by assetId.
        /// </summary>
        private static string[] HUD_UNITS_SLIDER =
        {
            "hud_mph.",
            "hud_kph.",
        };

        /// <summary>
        /// Parallel to STAR_SELECTED: the same index gives the small and big star names with the
        /// same color suffix.
        /// </summary>
        private static string[] STAR_IDLE =
        {
            "star_small_red.",
            "star_small.",
            "star_small_blue.",
            "star_small_green.",
        };

        private static string[] STAR_SELECTED =
        {
            "star_big_red.",
            "star_big.",
            "star_big_blue.",
            "star_big_green.",
        };

        private static string[] LINEAR_PROGRESS_DEFFAULT =
        {
            "fuel_left.",
            "fuel_middle.",
            "fuel_right.",
        };

        private static string[] CURSOR =
        {
            "cursor.",
            "cursor_1.",
            "cursor_2.",
            "cursor_3."
        };

        private static string[] CURSOR_CLICK =
        {
            "cursor_click."
        };

        private static string[] RAG =
        {
            "cursor_rag."
        };

        private static string[] RAG_CLICK =
        {
            "cursor_rag_press."
        };

        private static string[] RED_LINEAR_PROGRESS_DEFFAULT =
        {
            "fuel_purple_left.",
            "fuel_purple_middle.",
            "fuel_purple_right.",
        };

        /// <summary>
        /// Holds the same three names as RIGHT_GREEN_LINEAR_PROGRESS_DEFFAULT in reverse order, so
        /// index 0 here holds the name ending in _right and index 2 the one ending in _left.
        /// </summary>
        private static string[] LEFT_GREEN_LINEAR_PROGRESS_DEFFAULT =
        {
            "hud_fill_full_right.",
            "hud_fill_full_middle.",
            "hud_fill_full_left.",
        };

        private static string[] RIGHT_GREEN_LINEAR_PROGRESS_DEFFAULT =
        {
            "hud_fill_full_left.",
            "hud_fill_full_middle.",
            "hud_fill_full_right.",
        };

        /// <summary>
        /// One generator shared by both random image lists, created with the default seed when the
        /// class is first used.
        /// </summary>
        private static System.Random m_random = new System.Random();
        /// <summary>
        /// Five entries. Each per-model car array has the same length, because the random-color
        /// case applies an index drawn from this range to those arrays.
        /// </summary>
        private static string[] CAR_COLORS =
        {
            "color_01.",
            "color_04.",
            "color_02.",
            "color_03.",
            "color_05."
        };

        /// <summary>
        /// Per-model arrays are indexed by the color value and hold five names in red, green, blue,
        /// purple, yellow order. A model's front and back arrays keep the same order, so one color
        /// index picks the same paint in both views.
        /// </summary>
        private static string[] AGRESSOR_BACK =
        {
            "cars_menu/part1/agressor/agressor_red_back.",
            "cars_menu/part1/agressor/agressor_green_back.",
            "cars_menu/part1/agressor/agressor_blue_back.",
            "cars_menu/part1/agressor/agressor_purple_back.",
            "cars_menu/part1/agressor/agressor_yellow_back."
        };

        private static string[] AGRESSOR_FRONT =
        {
            "cars_menu/part1/agressor/agressor_red_front.",
            "cars_menu/part1/agressor/agressor_green_front.",
            "cars_menu/part1/agressor/agressor_blue_front.",
            "cars_menu/part1/agressor/agressor_purple_front.",
            "cars_menu/part1/agressor/agressor_yellow_front."
        };

        private static string[] DE_LOAN_BACK =
        {
            "cars_menu/part1/de_loan/deloan_red_back.",
            "cars_menu/part1/de_loan/deloan_green_back.",
            "cars_menu/part1/de_loan/deloan_blue_back.",
            "cars_menu/part1/de_loan/deloan_purple_back.",
            "cars_menu/part1/de_loan/deloan_yellow_back."
        };

        private static string[] DE_LOAN_FRONT =
        {
            "cars_menu/part1/de_loan/deloan_red_front.",
            "cars_menu/part1/de_loan/deloan_green_front.",
            "cars_menu/part1/de_loan/deloan_blue_front.",
            "cars_menu/part1/de_loan/deloan_purple_front.",
            "cars_menu/part1/de_loan/deloan_yellow_front."
        };


        private static string[] INTRUDER_TURBO_BACK =
        {
            "cars_menu/part2/intruder_turbo/intruder_turbo_red_back.",
            "cars_menu/part2/intruder_turbo/intruder_turbo_green_back.",
            "cars_menu/part2/intruder_turbo/intruder_turbo_blue_back.",
            "cars_menu/part2/intruder_turbo/intruder_turbo_purple_back.",
            "cars_menu/part2/intruder_turbo/intruder_turbo_yellow_back."
        };

        private static string[] INTRUDER_TURBO_FRONT =
        {
            "cars_menu/part2/intruder_turbo/intruder_turbo_red_front.",
            "cars_menu/part2/intruder_turbo/intruder_turbo_green_front.",
            "cars_menu/part2/intruder_turbo/intruder_turbo_blue_front.",
            "cars_menu/part2/intruder_turbo/intruder_turbo_purple_front.",
            "cars_menu/part2/intruder_turbo/intruder_turbo_yellow_front."
        };

        private static string[] PENETRATOR_GT_BACK =
        {
            "cars_menu/part2/penetrator_gt/penetrator_gt_red_back.",
            "cars_menu/part2/penetrator_gt/penetrator_gt_green_back.",
            "cars_menu/part2/penetrator_gt/penetrator_gt_blue_back.",
            "cars_menu/part2/penetrator_gt/penetrator_gt_purple_back.",
            "cars_menu/part2/penetrator_gt/penetrator_gt_yellow_back."
        };

        private static string[] PENETRATOR_GT_FRONT =
        {
            "cars_menu/part1/penetrator_gt/penetrator_gt_red_front.",
            "cars_menu/part1/penetrator_gt/penetrator_gt_green_front.",
            "cars_menu/part2/penetrator_gt/penetrator_gt_blue_front.",
            "cars_menu/part1/penetrator_gt/penetrator_gt_purple_front.",
            "cars_menu/part1/penetrator_gt/penetrator_gt_yellow_front."
        };

        private static string[] TENSOR_V12_BACK =
        {
            "cars_menu/part1/tensor_v12/tensor_v12_red_back.",
            "cars_menu/part1/tensor_v12/tensor_v12_green_back.",
            "cars_menu/part1/tensor_v12/tensor_v12_blue_back.",
            "cars_menu/part1/tensor_v12/tensor_v12_purple_back.",
            "cars_menu/part2/tensor_v12/tensor_v12_yellow_back."
        };

        private static string[] TENSOR_V12_FRONT =
        {
            "cars_menu/part2/tensor_v12/tensor_v12_red_front.",
            "cars_menu/part2/tensor_v12/tensor_v12_green_front.",
            "cars_menu/part2/tensor_v12/tensor_v12_blue_front.",
            "cars_menu/part2/tensor_v12/tensor_v12_purple_front.",
            "cars_menu/part2/tensor_v12/tensor_v12_yellow_front."
        };

        private static string[] TESTOSTERANDO_BACK =
        {
            "cars_menu/part2/testosterando/testosterando_red_back.",
            "cars_menu/part2/testosterando/testosterando_green_back.",
            "cars_menu/part3/testosterando/testosterando_blue_back.",
            "cars_menu/part2/testosterando/testosterando_purple_back.",
            "cars_menu/part3/testosterando/testosterando_yellow_back."
        };

        private static string[] TESTOSTERANDO_FRONT =
        {
            "cars_menu/part1/testosterando/testosterando_red_front.",
            "cars_menu/part2/testosterando/testosterando_green_front.",
            "cars_menu/part2/testosterando/testosterando_blue_front.",
            "cars_menu/part2/testosterando/testosterando_purple_front.",
            "cars_menu/part3/testosterando/testosterando_yellow_front."
        };


        /// <summary>
        /// Public, unlike the other lists, and not reached through GetImage or GetNumberOfImages,
        /// so other classes read it directly.
        /// </summary>
        public static string[] WASH_PARTICLES =
        {
            "career_map/wash_particle_01.",
            "career_map/wash_particle_02.",
            "career_map/wash_particle_03.",
            "career_map/wash_particle_04."
        };

        /// <summary>
        /// Single-image model: returned for every color, with a count of 1 in GetNumberOfImages.
        /// </summary>
        private static string PENETRATOR_8080_FRONT = "cars_menu/part2/penetrator_8080/penetrator_8080_front.";
        private static string PENETRATOR_8080_BACK = "cars_menu/part2/penetrator_8080/penetrator_8080_back.";
    }
}
