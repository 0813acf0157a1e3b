namespace GameEngine.Racer.Constants {
    /// <summary>
    /// Values count up from TCI_EMPTY = 0 in declaration order, so inserting or reordering a member
    /// shifts every later value; any data that stores these ids as numbers must change with it.
    /// </summary>
    public enum TargetConstantsId {
        // default value
        TCI_UNKNOWN = -1,

        // empty ui target
        TCI_EMPTY,

        // text target for displaying the game version
        TCI_GAME_VERSION,

        // text targets for displaying general info about the 3 player profiles
        TCI_PROFILE_1, TCI_PROFILE_2, TCI_PROFILE_3,

        // text targets for displaying the player names of the 3 player profiles
        TCI_PROFILE_1_PLAYER_NAME, TCI_PROFILE_2_PLAYER_NAME, TCI_PROFILE_3_PLAYER_NAME,

        // image targets for displaying the player avatars of the 3 player profiles
        TCI_PROFILE_1_AVATAR, TCI_PROFILE_2_AVATAR, TCI_PROFILE_3_AVATAR,

        // text targets for displaying the player texts of the 3 player profiles
        TCI_PROFILE_1_TEXT, TCI_PROFILE_2_TEXT, TCI_PROFILE_3_TEXT,

        // targets for the leaderboard
        TCI_PLACE_01, TCI_PLACE_02, TCI_PLACE_03, TCI_PLACE_OTHER,
        /// <summary>
        /// Only the "other" slot has a position target, since places one to three show their rank
        /// by slot.
        /// </summary>
        TCI_PLACE_01_NAME, TCI_PLACE_02_NAME, TCI_PLACE_03_NAME, TCI_PLACE_OTHER_NAME,
        /// <summary>
        /// Reward, points and avatar exist for the top three places only; TCI_PLACE_OTHER has a
        /// name but no reward, points or avatar.
        /// </summary>
        TCI_PLACE_01_REWARD, TCI_PLACE_02_REWARD, TCI_PLACE_03_REWARD,
        TCI_PLACE_01_POINTS, TCI_PLACE_02_POINTS, TCI_PLACE_03_POINTS,
        TCI_PLACE_01_AVATAR, TCI_PLACE_02_AVATAR, TCI_PLACE_03_AVATAR,
        TCI_PLACE_OTHER_POSITION,
        TCI_NAME, TCI_REWARD, TCI_POINTS,

        // targets for displaying the information about a race
        TCI_RACE, TCI_RACE_END, TCI_RACE_NAME, TCI_RACE_THEME,
        /// <summary>
        /// Race info targets are kept together so a race popup can fill them as one block.
        /// </summary>
        TCI_RACE_LENGTH, TCI_RACE_ROAD, TCI_RACE_TRAFFIC, TCI_RACE_POLICE, TCI_RACE_LOCALS,
        TCI_RACE_FEE, TCI_RACE_PRIZE,

        // targets for displaying the minimum level requirement to be able to start a race
        TCI_LEVEL_REQ_POINTS,

        // targets for the timeattack
        TCI_TIMEATTACK_MAP,

        // targets for the player information popup
        TCI_PLAYER_NAME, TCI_PLAYER_AVATAR, TCI_PLAYER_TEXT,
        /// <summary>
        /// These belong to the player information popup and are separate from the per-profile
        /// targets above.
        /// </summary>
        TCI_PLAYER_MONEY, TCI_PLAYER_POSITION, TCI_PLAYER_POINTS,

        // targets for the points info popup
        TCI_POINTS_EARNED, TCI_POINTS_TOTAL,

        // target for the end of race info popup
        TCI_END_RACE_FEE, TCI_END_RACE_PRIZE, TCI_END_RACE_REPAIR_FUEL, TCI_CASH_TOTAL,

        // targets for the car upgrade opponents
        TCI_OP_AVATAR01, TCI_OP_AVATAR02, TCI_OP_AVATAR03, TCI_OP_AVATAR04,
        /// <summary>
        /// The four opponent slots run 01 to 04 in each row; a fifth opponent would need a new
        /// member in every row.
        /// </summary>
        TCI_OP_POSITION_01, TCI_OP_POSITION_02, TCI_OP_POSITION_03, TCI_OP_POSITION_04,
        TCI_OP_NAME_01, TCI_OP_NAME_02, TCI_OP_NAME_03, TCI_OP_NAME_04,
        TCI_OP_POINTS_01, TCI_OP_POINTS_02, TCI_OP_POINTS_03, TCI_OP_POINTS_04,
        TCI_OP_ICO_POINTS_01, TCI_OP_ICO_POINTS_02, TCI_OP_ICO_POINTS_03, TCI_OP_ICO_POINTS_04,

        // targets for the mission popup
        TCI_MISSION_STATE,
        /// <summary>
        /// Numbered and element targets come in threes, one per collectible slot in the popup.
        /// </summary>
        TCI_MISSION_POPUP_DESC, TCI_MISSION_POPUP_PRIZE,
        TCI_MISSION_POPUP_NUMBER_01, TCI_MISSION_POPUP_NUMBER_02, TCI_MISSION_POPUP_NUMBER_03,
        TCI_MISSION_POPUP_OPPONENT_NAME, TCI_MISSION_POPUP_FINISH_PLACE, TCI_MISSION_POPUP_DAMAGE_AMNT,
        TCI_MISSION_POPUP_ELEMENT_01, TCI_MISSION_POPUP_ELEMENT_02, TCI_MISSION_POPUP_ELEMENT_03,
        TCI_MISSION_POPUP_AVATAR,

        // targets for race standings
        TCI_STANDINGS_UPDATE,

        // targets for high scores
        TCI_HIGHSCORES_UPDATE,

        // targets for time attack best race times
        TCI_TIMES_UPDATE,

        // targets for car upgrade screen
        TCI_CAR_NAME, TCI_CAR_PRICE, TCI_CAR_COLOR,
        /// <summary>
        /// Two texts for the same setting, a short form and a full form.
        /// </summary>
        TCI_TEXT_AUTO_MANUAL, TCI_TEXT_AUTO_MANUAL_FULL,
        TCI_INFO_CONTENT,

        // targets for car damage indicator 
        TCI_DAMAGE_SCALE,

        // targets for HUD and HUD popups
        TCI_HUD_SPEED, TCI_HUD_RPM, TCI_HUD_GEAR, TCI_HUD_RADAR, TCI_FUEL_FILL, TCI_NITRO, 
        /// <summary>
        /// HUD targets are listed in one run; keep new HUD entries inside it rather than at the
        /// end.
        /// </summary>
        TCI_NITRO_FILL, TCI_HUD_RACE_PROGRESS, TCI_HUD_CURRENT_POSITION, TCI_HUD_MAX_POSITION,
        TCI_HUD_MUSIC_TRACK, TCI_HUD_POPUP_HIGH_DAMAGE, TCI_HUD_POPUP_POLICE_CATCH,
        TCI_POLICE_RADAR_TEXT, TCI_POLICE_CATCH_PROGRESS, TCI_HUD_MISSION, TCI_HUD_SCORE,
        TCI_HUD_FORKS, TCI_HUD_TIME_LEFT, TCI_HUD_TIME,

        // targets for stat bars
        TCI_ENGINE_STATS, TCI_STEERING_STATS, TCI_BUMPERS_STATS, TCI_FUEL_STATS,
        

        // targets for upgrade costs
        TCI_UPGRADE_COST, TCI_BUMPERS_UPGRADE_COST, TCI_ENGINE_UPGRADE_COST,
        /// <summary>
        /// Each upgrade kind has its own cost target next to the shared TCI_UPGRADE_COST.
        /// </summary>
        TCI_STEERING_UPGRADE_COST, TCI_RADAR_UPGRADE_COST, TCI_NITRO_UPGRADE_COST,
        TCI_REPAIR_COST, TCI_REFUEL_COST,

        // targets for indication of maximum upgrades
        TCI_BUMPERS, TCI_ENGINE, TCI_STEERING,

        // targets for displaying the shown and bought cars
        TCI_CAR, TCI_CAR_SMALL, TCI_CAR_FINE,

        // targets for music
        TCI_MUSIC_TRACK, TCI_MUSIC_AMOUNT, TCI_SFX_AMOUNT, TCI_UNITS_SLIDER, TCI_MUSIC_SELECTION,

        // targets for track code selection
        TCI_TRACK_CODE, TCI_BTN_GROUP_TRACK_CODE_TMP,
        /// <summary>
        /// The TMP targets sit beside their real counterparts and are distinct ids.
        /// </summary>
        TCI_TRACK_CODE_BTN_YES, TCI_TRACK_CODE_BTN_NO, TCI_TRACK_CODE_TMP,
        TCI_EDITOR_TEXT_GOOD, TCI_EDITOR_TEXT_ERROR,

        // targets for theme selection
        TCI_SELECT_THEME, TCI_SELECT_THEME_TMP,

        // targets for level editor
        TCI_LEVEL_NAME, TCI_TRACK_LENGTH, TCI_STRAIGHTS_AMOUNT, TCI_CURVES_AMOUNT, 
        /// <summary>
        /// Editor value targets, one per generation setting the track editor exposes.
        /// </summary>
        TCI_CURVES_SHARPNESS, TCI_CURVES_EXTENT, TCI_HILLS_AMOUNT, TCI_HILLS_STEEPNESS, TCI_HILLS_WAVES, 
        TCI_LANES_MAX, TCI_LANES_MIN, TCI_LANES_RANDOMNESS, TCI_TRAFFIC_AMOUNT, TCI_POLICE_ACTIVE,

        // targets for the level editor confirmation popup
        TCI_LEVELEDITOR_CHANGE, TCI_LEVELEDITOR_CREATE, TCI_LEVELEDITOR_CURRENT_TRACK,
        /// <summary>
        /// Confirmation popup texts for changing or creating a track in the editor.
        /// </summary>
        TCI_LEVELEDITOR_INFO, TCI_LEVELEDITOR_TRACK_CODE, TCI_LEVELEDITOR_BEST_TIME,

        // targets for the profile edit popup
        TCI_TEXT_EDIT, TCI_PROFILE_ACCEPT, 
        TCI_PROFILE_INFO,

        // targets for the default popup
        TCI_POPUP_DEFAULT_TEXT_HEAD, TCI_POPUP_DEFAULT_TEXT_MAIN,

        // targets for the navi menus
        TCI_BTN_GROUP_CAR_TUTORIAL, 
        /// <summary>
        /// One button target per car shop action.
        /// </summary>
        TCI_BTN_CAR_UPGRADE_ENGINE, TCI_BTN_CAR_UPGRADE_STEERING, 
        TCI_BTN_CAR_UPGRADE_BUMPERS, TCI_BTN_CAR_RADAR, 
        TCI_BTN_CAR_NITRO, TCI_BTN_CAR_REPAIR, 
        TCI_BTN_CAR_REFUEL, TCI_BTN_CAR_BUY,
        TCI_NAVI_INFO_02_BTN_SELECT,

        // targets for the tutorial
        TCI_TUTORIAL_FIRST_STEP, TCI_TUTORIAL_LAST_STEP, 

        // targets for car display
        TCI_GROUP_CAR_OWN, TCI_GROUP_CAR_NEW, TCI_GROUP_CAR_PENETRATOR,

        // target for the continue choice in the second step of race flow one
        TCI_RACE_BTN_PAY_AND_CONTINUE, 

        // targets for mocking games
        TCI_MINIGAME_BTN, TCI_MINIGAME_TEXT, TCI_MINIGAME_AVATAR, TCI_MINIGAME_TEXT_ELEMENT_1,
        /// <summary>
        /// Mini-game text and image elements come in three numbered pairs.
        /// </summary>
        TCI_MINIGAME_TEXT_ELEMENT_2, TCI_MINIGAME_TEXT_ELEMENT_3, TCI_MINIGAME_IMAGE_ELEMENT_1,
        TCI_MINIGAME_IMAGE_ELEMENT_2, TCI_MINIGAME_IMAGE_ELEMENT_3,

        // targets for mission display
        TCI_HUD_MIS_ITEM_1_IMAGE, TCI_HUD_MIS_ITEM_1_AMOUNT, TCI_HUD_MIS_ITEM_1_NEEDED,
        /// <summary>
        /// Three mission item rows, each holding image, collected amount and needed amount.
        /// </summary>
        TCI_HUD_MIS_ITEM_2_IMAGE, TCI_HUD_MIS_ITEM_2_AMOUNT, TCI_HUD_MIS_ITEM_2_NEEDED,
        TCI_HUD_MIS_ITEM_3_IMAGE, TCI_HUD_MIS_ITEM_3_AMOUNT, TCI_HUD_MIS_ITEM_3_NEEDED,
        TCI_HUD_MIS_OPP_AVATAR, TCI_HUD_MIS_OPP_PLACE, TCI_HUD_MIS_OPP_DMG,
        TCI_HUD_MIS_OPP_DMG_NEEDED, TCI_HUD_MIS_NEEDED_PLACE,

        // target for a giving ticket
        TCI_TICKET_FINE,

        // target for tracking the state of animations
        TCI_GROUP_MOCKING_GAME_FINISHED, TCI_GROUP_FINAL_ANIM_FINISHED,

        // targets for the loader
        TCI_LOADING_PROGRESS, TCI_LOADING_WHEEL, TCI_LOADING_TUTORIAL_TIME_ATTACK,
        /// <summary>
        /// Loader targets cover progress, the spinner, a hint and the tap prompt.
        /// </summary>
        TCI_LOADING_HINT, TCI_LOADING_TAP_BUTTON,

        // target for the exit button
        TCI_BTN_EXIT_GAME,

        // target for indicating the number of targets
        TI_NUM
    }
}
