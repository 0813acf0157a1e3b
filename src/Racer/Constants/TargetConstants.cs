using System;

namespace GameEngine.Racer.Constants
{
	/// <summary>
	/// Constants for live targeting
	/// </summary>
	internal static class TargetConstants
	{
		/// <summary>
		/// Looks up the identifier whose entry in TARGET_NAMES equals the given name. The array
		/// index of each entry must equal the enum value, so entries must stay in the same order as
		/// TargetConstantsId. A null name throws, because CompareTo is called on it.
		/// </summary>
		public static TargetConstantsId GetTargetId( string name )
		{
			// The loop overwrites this start value. An unmatched name only gets TCI_UNKNOWN from
			// the final return.
			TargetConstantsId id = GameEngine.Racer.Constants.TargetConstantsId.TCI_UNKNOWN;
			// The search starts at TCI_GAME_VERSION, so TCI_UNKNOWN is never returned as a match.
			// It stops before TCI_AMOUNT_TARGET, which must equal the number of entries in
			// TARGET_NAMES.
			for( id = GameEngine.Racer.Constants.TargetConstantsId.TCI_GAME_VERSION; id< GameEngine.Racer.Constants.TargetConstantsId.TI_NUM; ++id )
			{
				// CompareTo uses the current culture, not an ordinal comparison. Names are matched
				// as whole strings, so a prefix such as "race" does not match "race_name".
				if( name.CompareTo( TARGET_NAMES[(int)id] ) == 0 )
				{
					return id;
				}
			}

			return GameEngine.Racer.Constants.TargetConstantsId.TCI_UNKNOWN;
		}

		/// <summary>
		/// Builds a combined element name as subtarget, then "_", then currentTarget, and looks it
		/// up. For example, currentTarget TCI_NAME ("name") with subtarget TCI_RACE_END_PLACE_01
		/// ("place_01") gives "place_01_name", which is TCI_RACE_END_PLACE_01_NAME. The argument
		/// order is the reverse of the order in the string.
		/// </summary>
		public static TargetConstantsId GetTargetId(TargetConstantsId currentTarget, TargetConstantsId subtarget)
		{
			// If the joined name has no entry, the result is TCI_UNKNOWN. Both arguments must be
			// below TCI_AMOUNT_TARGET, or the array indexing throws.
			return GetTargetId(TARGET_NAMES[(int)subtarget] + "_" + TARGET_NAMES[(int)currentTarget] );
		}
		
		/// <summary>
		/// One name per TargetConstantsId value, indexed by the enum's numeric value. The trailing
		/// comment on each entry names the enum member it must line up with. Inserting, removing or
		/// reordering an entry shifts every later lookup unless the enum changes the same way.
		/// Combined names such as "profile_1_avatar" are what the two-argument GetTargetId builds
		/// from the shorter entries, so those pairs must keep matching spelling.
		/// </summary>
		private static string[] TARGET_NAMES =
		{
			"",					/// TCI_UNKNOWN,

			"game_version",	/// TCI_GAME_VERSION,

			"profile_1",				/// TCI_PROFILE_01,
			"profile_2",				/// TCI_PROFILE_02,
			"profile_3",				/// TCI_PROFILE_03,

			"profile_1_player_name",			/// TCI_PROFILE_01_PLAYER_NAME,
			"profile_2_player_name",			/// TCI_PROFILE_02_PLAYER_NAME,
			"profile_3_player_name",			/// TCI_PROFILE_03_PLAYER_NAME,

			"profile_1_avatar",					/// TCI_PROFILE_01_AVATAR,
			"profile_2_avatar",					/// TCI_PROFILE_02_AVATAR,
			"profile_3_avatar",					/// TCI_PROFILE_03_AVATAR,

			"profile_1_text",						/// TCI_PROFILE_01_TEXT,
			"profile_2_text",						/// TCI_PROFILE_02_TEXT,
			"profile_3_text",						/// TCI_PROFILE_03_TEXT,

			"place_01",					/// TCI_RACE_END_PLACE_01,
			"place_02",					/// TCI_RACE_END_PLACE_02,
			"place_03",					/// TCI_RACE_END_PLACE_03,
			"place_other",				/// TCI_RACE_END_PLACE_OTHER,

			"place_01_name",			/// TCI_RACE_END_PLACE_01_NAME,
			"place_02_name",			/// TCI_RACE_END_PLACE_02_NAME,
			"place_03_name",			/// TCI_RACE_END_PLACE_03_NAME,
			"place_other_name",			/// TCI_RACE_END_PLACE_OTHER_NAME,

			"place_01_reward",			/// TCI_RACE_END_PLACE_01_REWARD,
			"place_02_reward",			/// TCI_RACE_END_PLACE_02_REWARD,
			"place_03_reward",			/// TCI_RACE_END_PLACE_03_REWARD,

			"place_01_points",			/// TCI_RACE_END_PLACE_01_POINTS,
			"place_02_points",			/// TCI_RACE_END_PLACE_02_POINTS,
			"place_03_points",			/// TCI_RACE_END_PLACE_03_POINTS,

			"place_01_avatar",			/// TCI_RACE_END_PLACE_01_AVATAR,
			"place_02_avatar",			/// TCI_RACE_END_PLACE_02_AVATAR,
			"place_03_avatar",			/// TCI_RACE_END_PLACE_03_AVATAR,

			"place_other_player_position",			/// TCI_RACE_END_PLACE_OTHER_PLAYER_POSITION,

			"name",						/// TCI_NAME,
			"reward",					/// TCI_REWARD,
			"points",					/// TCI_POINTS,
			"race",						/// TCI_RACE,
			"race_end",					/// TCI_RACE_END,

			"race_name",				/// TCI_RACE_NAME,
			"race_theme",				/// TCI_RACE_THEME,
			"race_length",				/// TCI_RACE_LENGTH,
			"race_road",				/// TCI_RACE_ROAD,
			"race_traffic",				/// TCI_RACE_TRAFFIC,
			"race_police",				/// TCI_RACE_POLICE,
			"race_locals",				/// TCI_RACE_LOCALS,
			"race_fee",					/// TCI_RACE_FEE,
			"race_prize",				/// TCI_RACE_PRIZE,
			"level_req_points",			/// TCI_LEVEL_REQUIRED_POINTS,
	
			"timeattack_map",			/// TCI_TIME_ATTACK_MAP,

			"player_name",				/// TCI_PLAYER_NAME,
			"avatar",					/// TCI_AVATAR,
			"text",						/// TCI_TEXT,

			"player_money",				/// TCI_PLAYER_MONEY,

			"player_position",			/// TCI_PLAYER_POSITION,
			"player_points",			/// TCI_PLAYER_POINTS,
			"points_earned",			/// TCI_POINTS_EARNED,
			"points_total",				/// TCI_POINTS_TOTAL,
			"end_race_fee",				/// TCI_END_RACE_FEE,
			"end_race_prize",			/// TCI_END_RACE_PRIZE,
			"end_race_repair_fuel",		/// TCI_END_RACE_REPAIR_FUEL,
			"cash_total",				/// TCI_CASH_TOTAL,

			"op_avatar01",				/// TCI_RACE_END_OP_01_AVATAR,
			"op_avatar02",				/// TCI_RACE_END_OP_02_AVATAR,
			"op_avatar03",				/// TCI_RACE_END_OP_03_AVATAR,
			"op_avatar04",				/// TCI_RACE_END_OP_04_AVATAR,

			"op_position_01",			/// TCI_OP_POSITION_01,
			"op_position_02",			/// TCI_OP_POSITION_02,
			"op_position_03",			/// TCI_OP_POSITION_03,
			"op_position_04",			/// TCI_OP_POSITION_04,

			"op_name_01",				/// TCI_RACE_END_OP_01_NAME,
			"op_name_02",				/// TCI_RACE_END_OP_02_NAME,
			"op_name_03",				/// TCI_RACE_END_OP_03_NAME,
			"op_name_04",				/// TCI_RACE_END_OP_04_NAME,

			"op_points_01",				/// TCI_RACE_END_OP_01_POINTS,
			"op_points_02",				/// TCI_RACE_END_OP_02_POINTS,
			"op_points_03",				/// TCI_RACE_END_OP_03_POINTS,
			"op_points_04",				/// TCI_RACE_END_OP_04_POINTS,

			"op_ico_point_01",			/// TCI_RACE_END_OP_ICO_POINT_01,
			"op_ico_point_02",			/// TCI_RACE_END_OP_ICO_POINT_02,
			"op_ico_point_03",			/// TCI_RACE_END_OP_ICO_POINT_03,
			"op_ico_point_04",			/// TCI_RACE_END_OP_ICO_POINT_04,

			"mission_state",				/// TCI_MISSION_STATE,
			"mission_desc",					/// TCI_MISSION_DESCRIPTION,
			"mission_prize_amnt",			/// TCI_MISSION_PRIZE_AMOUNT,
			"mission_number_01",			/// TCI_MISSION_NUMBER_01,
			"mission_number_02",			/// TCI_MISSION_NUMBER_02,
			"mission_number_03",			/// TCI_MISSION_NUMBER_03,
			"mission_opponent_name",		/// TCI_MISSION_OPPONENT_NAME,
			"mission_finish_place",			/// TCI_MISSION_FINISH_PLACE,
			"mission_damage_amnt",			/// TCI_MISSION_DAMAGE_AMOUNT,
			"mission_element_01",			/// TCI_MISSION_TITLE_ELEMENT_01,
			"mission_element_02",			/// TCI_MISSION_TITLE_ELEMENT_02,
			"mission_element_03",			/// TCI_MISSION_TITLE_ELEMENT_03,
			"mission_avatar",				/// TCI_MISSION_AVATAR,

			"standings_update",				/// TCI_STANDINGS_UPDATE,
			"highscores_update",			/// TCI_HIGHSCORES_UPDATE,
			"times_update",					/// TCI_TIMES_UPDATE,

			"car_name",					/// TCI_CAR_NAME,
			"car_price",				/// TCI_CAR_PRICE,
			"car_color",				/// TCI_CAR_COLOR,

			"text_auto_manual",			/// TCI_TEXT_AUTO_MANUAL,
			"text_auto_manual_full",	/// TCI_TEXT_AUTO_MANUAL_FULL,

			"info_content",				/// TCI_INFO_CONTENT,

			"damage_scale",				/// TCI_DAMAGE_SCALE


			/////	HUD
			"hud_speed",			/// TCI_HUD_SPEED,
			"hud_rpm",				/// TCI_HUD_RPM,
			"hud_gear",				/// TCI_HUD_GEAR,

			"hud_radar",			/// TCI_HUD_RADAR,

			"fuel_fill",			/// TCI_HUD_FUEL_FILL,
			"nitro",				/// TCI_HUD_NITRO,
			"nitro_fill",			/// TCI_HUD_NITRO_FILL,

			"hud_race_progress",	/// TCI_HUD_RACE_PROGRESS,
			"hud_current_position",	/// TCI_HUD_CURRENT_POSITION,
			"hud_max_position",		/// TCI_HUD_MAX_POSITION,

			"hud_music_track",			/// TCI_HUD_MUSIC_TRACK,
			"hud_popup_high_damage",	/// TCI_HUD_POPUP_HIGH_DAMAGE,
			"hud_popup_police_catch",	/// TCI_HUD_POPUP_POLICE_CATCH,

			"police_radar_text",		/// TCI_POLICE_RADAR_TEXT
			"police_catch_progress",	/// TCI_POLICE_CATCH_PROGRESS

			"hud_mission",				/// TCI_HUD_MISSION,

			"hud_score",			/// TCI_HUD_SCORE,
			"hud_forks",			/// TCI_HUD_FORKS,

			"hud_time_left",		/// TCI_HUD_TIME_LEFT,
			"hud_time",				/// TCI_HUD_TIME,

		
			/////	MENU

			"engine_stats",				/// TCI_ENGINE_STATS
			"steering_stats",			/// TCI_STEERING_STATS
			"bumpers_stats",			/// TCI_BUMPERS_STATS
			"fuel_stats",				/// TCI_FUEL_STATS

			"upgrade_cost",				/// TCI_MENU_UPGRADE_COST,
			"bumpers_upgrade_cost",		/// TCI_MENU_BUMPERS_UPGRADE_COST,
			"engine_upgrade_cost",		/// TCI_MENU_ENGINE_UPGRADE_COST,
			"steering_upgrade_cost",	/// TCI_MENU_STEERING_UPGRADE_COST,

			"radar_cost",				/// TCI_MENU_RADAR,

			"nitro_cost",				/// TCI_MENU_NITRO_COST,
			
			"repair_cost",				/// TCI_MENU_REPAIR_COST,

			"refuel_cost",				/// TCI_MENU_REFUEL_COST,

			"bumpers",					/// TCI_MENU_BUMPERS,
			"engine",					/// TCI_MENU_ENGINE,
			"steering",					/// TCI_MENU_STEERING,

			"car",						/// TCI_MENU_CAR,
			"car_small",				/// TCI_MENU_CAR_SMALL
			"car_fine",					/// TCI_MENU_CAR_FINE,

			"music_track",				/// TCI_MENU_MUSIC_TRACK,
			"music_amount",				/// TCI_MENU_MUSIC_AMOUNT,
			"sfx_amount",				/// TCI_MENU_SFX_AMOUNT,

			"units_slider",				/// TCI_MENU_UNITS_SLIDER,

			"music_selection",					/// TCI_MENU_MUSIC_SELECTION
			"track_code",						/// TCI_MENU_TRACK_CODE,

			"btn_group_track_code_tmp",			/// TCI_MENU_BTN_GROUP_TRACK_CODE_TMP,
			"track_code_btn_yes",				/// TCI_MENU_TRACK_CODE_BTN_YES,
			"track_code_btn_no",				/// TCI_MENU_TRACK_CODE_BTN_NO,
			"track_code_tmp",					/// TCI_MENU_TRACK_CODE_TMP,
			"editor_text_good",					/// TCI_MENU_EDITOR_TEXT_GOOD,
			"editor_text_error",				/// TCI_MENU_EDITOR_TEXT_ERROR,

			"select_theme",						/// TCI_MENU_SELECT_THEME,
			"select_theme_tmp",					/// TCI_MENU_SELECT_THEME_TMP,
			"level_name",						/// TCI_MENU_LEVEL_NAME,
			"track_length",						/// TCI_MENU_TRACK_LENGTH,
			"straights_amount",					/// TCI_MENU_STRAIGHTS_AMOUNT,
			"curves_amount",					/// TCI_MENU_CURVES_AMOUNT,
			"curves_sharpness",					/// TCI_MENU_CURVES_SHARPNESS,
			"curves_extent",					/// TCI_MENU_CURVES_EXTENT,
			"hills_amount",						/// TCI_MENU_HILLS_AMOUNT,
			"hills_steepness",					/// TCI_MENU_HILLS_STEEPNESS,
			"hills_waves",						/// TCI_MENU_HILLS_WAVES,
			"lanes_max",						/// TCI_MENU_LANES_MAX,
			"lanes_min",						/// TCI_MENU_LANES_MIN,
			"lanes_randomness",					/// TCI_MENU_LANES_RANDOMNESS,
			"traffic_amount",					/// TCI_MENU_TRAFFIC_AMOUNT,
			"police_active",					/// TCI_MENU_POLICE_ACTIVE,
			"leveleditor_change",				/// TCI_MENU_LVLEDITOR_CHANGE,
			"leveleditor_create",				/// TCI_MENU_LVLEDITOR_CREATE,
			"leveleditor_current_track",		/// TCI_MENU_LVLEDITOR_CURRENT_TRACK,
			"leveleditor_info",					/// TCI_MENU_LVLEDITOR_INFO,
			"leveleditor_track_code",			/// TCI_MENU_LVLEDITOR_CODE,
			"leveleditor_best_time",			/// TCI_MENU_LVLEDITOR_TIME,


			"text_edit",								/// TCI_MENU_TEXT_EDITOR
			"profile_accept",							/// TCI_MENU_PROFILE_ACCEPT_PROFILE
			"profile_info",								/// TCI_MENU_PROFILE_INFO
			"popup_default_text_head",					/// TCI_MENU_POPUP_DEFAULT_TEXT_HEAD
			"popup_default_text_main",					/// TCI_MENU_POPUP_DEFAULT_TEXT_MAIN

			"btn_group_car_tutorial" ,					/// TCI_MENU_BTN_GROUP_CAR_TUTORIAL
			"btn_car_upgrade_engine",					/// TCI_MENU_BTN_CAR_UPGRADE_ENGINE
			"btn_car_upgrade_steering",					/// TCI_MENU_BTN_CAR_UPGRADE_STEERING
			"btn_car_upgrade_bumpers",					/// TCI_MENU_BTN_CAR_UPGRADE_BUMPERS
			"btn_car_radar",							/// TCI_MENU_BTN_CAR_RADAR
			"btn_car_nitro",							/// TCI_MENU_BTN_CAR_NITRO
			"btn_car_repair",							/// TCI_MENU_BTN_CAR_REPAIR
			"btn_car_refuel",							/// TCI_MENU_BTN_CAR_REFUEL
			"btn_car_buy",								/// TCI_MENU_BTN_CAR_BUY
			"navi_info_02_btn_select",					/// TCI_MENU_NAVI_INFO_02_BTN_SELECT
			"tutorial_first_step",						/// TCI_MENU_TUTORIAL_FIRST_STEP,
			"tutorial_last_step",						/// TCI_MENU_TUTORIAL_LAST_STEP,

			"group_car_own",							/// TCI_MENU_GROUP_CAR_OWN
			"group_car_new",							/// TCI_MENU_GROUP_CAR_NEW
			"group_car_penetrator",						/// TCI_MENU_GROUP_CAR_PENETRATOR

			"btn_pay_and_continue",						/// TCI_MENU_BTN_PAY_AND_CONTINUE
			
			"minigame_btn",						/// TCI_MENU_MINIGAME_BTN
			"minigame_text",					/// TCI_MENU_MINIGAME_TEXT
			"minigame_avatar",			/// TCI_MENU_MINIGAME_AVATAR
			"minigame_text_element_1",			/// TCI_MENU_MINIGAME_TEXT_ELEMENT_1
			"minigame_text_element_2",			/// TCI_MENU_MINIGAME_TEXT_ELEMENT_2
			"minigame_text_element_3",			/// TCI_MENU_MINIGAME_TEXT_ELEMENT_3
			"minigame_image_element_1",			/// TCI_MENU_MINIGAME_IMAGE_ELEMENT_1
			"minigame_image_element_2",			/// TCI_MENU_MINIGAME_IMAGE_ELEMENT_2
			"minigame_image_element_3",			/// TCI_MENU_MINIGAME_IMAGE_ELEMENT_3

			"hud_mis_item_1_image",			/// TCI_MENU_HUD_MIS_ITEM_1_IMAGE
			"hud_mis_item_1_amount",		/// TCI_MENU_HUD_MIS_ITEM_1_AMOUNT
			"hud_mis_item_1_needed",		/// TCI_MENU_HUD_MIS_ITEM_1_NEEDED

			"hud_mis_item_2_image",			/// TCI_MENU_HUD_MIS_ITEM_2_IMAGE
			"hud_mis_item_2_amount",		/// TCI_MENU_HUD_MIS_ITEM_2_AMOUNT
			"hud_mis_item_2_needed",		/// TCI_MENU_HUD_MIS_ITEM_2_NEEDED

			"hud_mis_item_3_image",			/// TCI_MENU_HUD_MIS_ITEM_3_IMAGE
			"hud_mis_item_3_amount",		/// TCI_MENU_HUD_MIS_ITEM_3_AMOUNT
			"hud_mis_item_3_needed",		/// TCI_MENU_HUD_MIS_ITEM_3_NEEDED

			"hud_mis_opp_avatar",			/// TCI_MENU_HUD_MIS_OPP_AVATAR
			"hud_mis_opp_place",			/// TCI_MENU_HUD_MIS_OPP_PLACE

			"hud_mis_opp_dmg",				/// TCI_MENU_HUD_MIS_OPP_DMG
			"hud_mis_opp_dmg_needed",		/// TCI_MENU_HUD_MIS_OPP_DMG_NEEDED

			"hud_mis_needed_place",			/// TCI_MENU_HUD_MIS_NEEDED_PLACE

			"ticket_fine",					/// TCI_MENU_TICKET_FINE

			"group_mocking_game_finished",	/// NCI_MENU_MOCKING_GAME_FINISHED
			"group_final_anim_finished",	/// NCI_MENU_FINAL_ANIM_FINISHED

			"loading_progress",				/// TCI_MENU_LOADING_PROGRESS,
			"loading_wheel",				/// TCI_MENU_LOADING_WHEEL,
			"loading_tutorial_time_attack",	/// TCI_MENU_LOADING_TUTORIAL_TIME_ATTACK,			
			"loading_hint",					/// TCI_MENU_LOADING_HINT
			"loading_tap_button",			/// TCI_MENU_LOADING_TAP_BUTTON

			"btn_exit_game"					/// TCI_MENU_BTN_EXIT_GAME
		};
	}
}
