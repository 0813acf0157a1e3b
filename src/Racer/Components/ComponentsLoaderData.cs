/*
 * Fills three in-memory lists with fixed name strings and exposes them, together with two fixed
 * language values, through read-only properties. PopulateLists adds 174 names to the screens list,
 * one group name, "btns", to the groups list, and one pair whose key is that same name and whose
 * value holds 338 btn_ names. The fields start empty and every call appends, so PopulateLists must
 * run once before the lists are read, and a second call doubles each list. The properties return
 * the live lists, so a change made by one caller is seen by every other caller.
 */
namespace GameEngine.Racer.Components
{
	/// <summary>
	/// Plain data holder with no base type and no constructor logic; all content comes from
	/// PopulateLists, so a fresh instance reports three empty lists.
	/// </summary>
	public class ComponentsLoaderData
	{
		/// <summary>
		/// Flat list of names kept in the order they were added; nothing checks for duplicates, and
		/// this order is the order callers get.
		/// </summary>
		private System.Collections.Generic.List<string> m_screensList = new System.Collections.Generic.List<string>();
		/// <summary>
		/// An ordered list of pairs rather than a dictionary, so finding a key means scanning the
		/// list, and a repeated key would simply be stored twice. After one PopulateLists call it
		/// holds exactly one pair.
		/// </summary>
		private System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<string>>> m_componentsLists = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<string>>>();
		/// <summary>
		/// Group names, which after PopulateLists correspond to the keys in m_componentsLists; the
		/// two are linked only by equal strings, not by reference or by index.
		/// </summary>
		private System.Collections.Generic.List<string> m_componentsGroups = new System.Collections.Generic.List<string>();
		/// <summary>
		/// Appends every name with List.Add and never clears first, so calling it again duplicates
		/// all entries. The steps run in this order: screens, then the group name, then the button
		/// names and their pair. Nothing reads the lists in between, so the order only fixes each
		/// list's element order.
		/// </summary>
		public void PopulateLists()
		{
			// Collects the btns names; the pair added at the end stores this very list object, not
			// a copy of it.
			System.Collections.Generic.List<string> tmpList = new System.Collections.Generic.List<string>();
			// Screen names start here. They are grouped by shared prefix, for example about,
			// avatar, careermode, car, hud, leveleditor, popup, race_finished and timeattack. The
			// sequence is not strict ordinal order, though: careermode_standing_player_bg comes
			// after careermode_standings_list even though '_' sorts before 's'.
			this.m_screensList.Add("about");
			this.m_screensList.Add("about_component");
			this.m_screensList.Add("about_content");
			// The five avatar names follow the same pattern as the five car_color names further
			// down: a base name, a plural _list name, _selected, _selected_tick and _tick.
			this.m_screensList.Add("avatar");
			this.m_screensList.Add("avatars_list");
			this.m_screensList.Add("avatar_selected");
			this.m_screensList.Add("avatar_selected_tick");
			this.m_screensList.Add("avatar_tick");
			this.m_screensList.Add("bg");
			// Ten careermode_ names, three of them tabs entries. The career_ names that follow
			// form a separate prefix.
			this.m_screensList.Add("careermode_car_int");
			this.m_screensList.Add("careermode_map");
			this.m_screensList.Add("careermode_map_fullscreen");
			this.m_screensList.Add("careermode_standing");
			this.m_screensList.Add("careermode_standings");
			this.m_screensList.Add("careermode_standings_list");
			this.m_screensList.Add("careermode_standing_player_bg");
			this.m_screensList.Add("careermode_tabs_car");
			this.m_screensList.Add("careermode_tabs_races_map");
			this.m_screensList.Add("careermode_tabs_standings");
			this.m_screensList.Add("career_map");
			this.m_screensList.Add("career_map_final");
			this.m_screensList.Add("car_color");
			this.m_screensList.Add("car_colors_list");
			this.m_screensList.Add("car_color_selected");
			this.m_screensList.Add("car_color_selected_tick");
			this.m_screensList.Add("car_color_tick");
			// The car_ names cover a damage indicator, an info name for each of career and
			// timeattack, three car_stats_ variants (general, new and upgrade), and new and
			// wrecked entries.
			this.m_screensList.Add("car_damage_indicator");
			this.m_screensList.Add("car_info_career");
			this.m_screensList.Add("car_info_timeattack");
			this.m_screensList.Add("car_new");
			this.m_screensList.Add("car_stats_general");
			this.m_screensList.Add("car_stats_new");
			this.m_screensList.Add("car_stats_upgrade");
			this.m_screensList.Add("car_wrecked");
			this.m_screensList.Add("cash_info");
			// caught_by_the_police has a separate _editor variant, in the same way that
			// hud_level_editor and race_finished_leveleditor are editor variants of the hud_ and
			// race_finished_ names.
			this.m_screensList.Add("caught_by_the_police");
			this.m_screensList.Add("caught_by_the_police_editor");
			this.m_screensList.Add("chat_before_final_race");
			// chat_bubble runs from 01 to 07, padded to two digits, and is followed by
			// final_race_lost and final_race_won. Because of the padding, text order and numeric
			// order agree up to 99.
			this.m_screensList.Add("chat_bubble_01");
			this.m_screensList.Add("chat_bubble_02");
			this.m_screensList.Add("chat_bubble_03");
			this.m_screensList.Add("chat_bubble_04");
			this.m_screensList.Add("chat_bubble_05");
			this.m_screensList.Add("chat_bubble_06");
			this.m_screensList.Add("chat_bubble_07");
			this.m_screensList.Add("chat_bubble_final_race_lost");
			this.m_screensList.Add("chat_bubble_final_race_won");
			this.m_screensList.Add("chat_content_before_final_race");
			// The only debug_ screen name. The btns group below adds twelve numbered debug buttons
			// and a close button.
			this.m_screensList.Add("debug_menu");
			this.m_screensList.Add("final_bg");
			this.m_screensList.Add("game_loading_screen");
			this.m_screensList.Add("game_loading_wheel");
			this.m_screensList.Add("gearbox");
			// Twenty-two hud_ names, from hud_career_mode to hud_time_left.
			this.m_screensList.Add("hud_career_mode");
			this.m_screensList.Add("hud_damage");
			this.m_screensList.Add("hud_forks");
			this.m_screensList.Add("hud_fuel");
			this.m_screensList.Add("hud_hi_damage");
			this.m_screensList.Add("hud_level_editor");
			// Six mission names: one, two or three items, better_place, damage and place. The
			// popup_mission_ names further down use the same six suffixes in the same order.
			this.m_screensList.Add("hud_mission_1_item");
			this.m_screensList.Add("hud_mission_2_items");
			this.m_screensList.Add("hud_mission_3_items");
			this.m_screensList.Add("hud_mission_better_place");
			this.m_screensList.Add("hud_mission_damage");
			this.m_screensList.Add("hud_mission_place");
			this.m_screensList.Add("hud_music");
			this.m_screensList.Add("hud_points");
			this.m_screensList.Add("hud_police");
			this.m_screensList.Add("hud_police_catch");
			this.m_screensList.Add("hud_position");
			this.m_screensList.Add("hud_progress");
			this.m_screensList.Add("hud_speed");
			this.m_screensList.Add("hud_time");
			this.m_screensList.Add("hud_time_attack");
			this.m_screensList.Add("hud_time_left");
			// Nine leveleditor_ names, two of them tabs entries, like the careermode_ and
			// timeattack_ sets.
			this.m_screensList.Add("leveleditor_car_int");
			this.m_screensList.Add("leveleditor_component");
			this.m_screensList.Add("leveleditor_fdd");
			this.m_screensList.Add("leveleditor_info");
			this.m_screensList.Add("leveleditor_levels");
			this.m_screensList.Add("leveleditor_level_edit");
			this.m_screensList.Add("leveleditor_menu");
			this.m_screensList.Add("leveleditor_tabs_car");
			this.m_screensList.Add("leveleditor_tabs_levels");
			this.m_screensList.Add("level_navi_info");
			// level_score_big, its _selected variant and a plural list name match the
			// timeattack_score_big set near the end of the list.
			this.m_screensList.Add("level_scores_big_list");
			this.m_screensList.Add("level_score_big");
			this.m_screensList.Add("level_score_big_selected");
			// Progress names come in empty/full pairs: linear, red_linear, step and step_big each
			// have a _full partner.
			this.m_screensList.Add("linear_progress");
			this.m_screensList.Add("linear_progress_full");
			this.m_screensList.Add("main_menu");
			this.m_screensList.Add("mocking_game_wash");
			this.m_screensList.Add("music_component");
			// navi_info runs from 01 to 11, padded to two digits; it is separate from the single
			// level_navi_info name above.
			this.m_screensList.Add("navi_info_01");
			this.m_screensList.Add("navi_info_02");
			this.m_screensList.Add("navi_info_03");
			this.m_screensList.Add("navi_info_04");
			this.m_screensList.Add("navi_info_05");
			this.m_screensList.Add("navi_info_06");
			this.m_screensList.Add("navi_info_07");
			this.m_screensList.Add("navi_info_08");
			this.m_screensList.Add("navi_info_09");
			this.m_screensList.Add("navi_info_10");
			this.m_screensList.Add("navi_info_11");
			this.m_screensList.Add("nitrobox");
			this.m_screensList.Add("options");
			this.m_screensList.Add("out_of_fuel");
			this.m_screensList.Add("pause_menu");
			this.m_screensList.Add("place_local");
			this.m_screensList.Add("player_info");
			this.m_screensList.Add("policebox");
			// Twenty-two popup_ names. popup_default has a one-button variant and
			// popup_edit_profile has an _info variant.
			this.m_screensList.Add("popup_car_info");
			this.m_screensList.Add("popup_car_paint");
			this.m_screensList.Add("popup_default");
			this.m_screensList.Add("popup_default_one_btn");
			this.m_screensList.Add("popup_edit_profile");
			this.m_screensList.Add("popup_edit_profile_info");
			this.m_screensList.Add("popup_edit_theme");
			this.m_screensList.Add("popup_enter_code");
			this.m_screensList.Add("popup_hi_damage");
			this.m_screensList.Add("popup_level_points");
			this.m_screensList.Add("popup_low_fuel");
			this.m_screensList.Add("popup_mission_1_item");
			this.m_screensList.Add("popup_mission_2_items");
			this.m_screensList.Add("popup_mission_3_items");
			this.m_screensList.Add("popup_mission_better_place");
			this.m_screensList.Add("popup_mission_damage");
			this.m_screensList.Add("popup_mission_place");
			this.m_screensList.Add("popup_mocking_game");
			this.m_screensList.Add("popup_no_fuel");
			this.m_screensList.Add("popup_race");
			this.m_screensList.Add("popup_race_no_cash");
			this.m_screensList.Add("popup_wrecked");
			this.m_screensList.Add("profiles");
			// Fourteen race_finished_ names. They include careermode, leveleditor and timeattack
			// endings; cash, damage, fuel, points and standings; near_podium and podium; and a
			// final_ set of lose, win and two podium names.
			this.m_screensList.Add("race_finished_careermode");
			this.m_screensList.Add("race_finished_cash");
			this.m_screensList.Add("race_finished_damage");
			this.m_screensList.Add("race_finished_final_lose");
			this.m_screensList.Add("race_finished_final_podium_8080");
			this.m_screensList.Add("race_finished_final_podium_player");
			this.m_screensList.Add("race_finished_final_win");
			this.m_screensList.Add("race_finished_fuel");
			this.m_screensList.Add("race_finished_leveleditor");
			this.m_screensList.Add("race_finished_near_podium");
			this.m_screensList.Add("race_finished_podium");
			this.m_screensList.Add("race_finished_points");
			this.m_screensList.Add("race_finished_standings");
			this.m_screensList.Add("race_finished_timeattack");
			this.m_screensList.Add("red_linear_progress");
			this.m_screensList.Add("red_linear_progress_full");
			this.m_screensList.Add("select_music");
			this.m_screensList.Add("slider_black");
			this.m_screensList.Add("slider_black_small");
			this.m_screensList.Add("slider_white");
			// The screen list ends with the splash_, standings_scrollbar, step progress,
			// timeattack_ and virtual_keyboard names.
			this.m_screensList.Add("splash_image");
			this.m_screensList.Add("splash_logos");
			this.m_screensList.Add("standings_scrollbar");
			this.m_screensList.Add("step_big_progress");
			this.m_screensList.Add("step_big_progress_full");
			this.m_screensList.Add("step_progress");
			this.m_screensList.Add("step_progress_full");
			// Twelve timeattack_ names. score, score_big and their _selected variants mirror the
			// level_score_big set above.
			this.m_screensList.Add("timeattack_car_int");
			this.m_screensList.Add("timeattack_highscores");
			this.m_screensList.Add("timeattack_map");
			this.m_screensList.Add("timeattack_map_content");
			this.m_screensList.Add("timeattack_score");
			this.m_screensList.Add("timeattack_scores_big_list");
			this.m_screensList.Add("timeattack_scores_list");
			this.m_screensList.Add("timeattack_score_big");
			this.m_screensList.Add("timeattack_score_big_selected");
			this.m_screensList.Add("timeattack_score_selected");
			this.m_screensList.Add("timeattack_tabs_car");
			this.m_screensList.Add("timeattack_tabs_map");
			// Last screen name; the list holds 174 entries once PopulateLists returns.
			this.m_screensList.Add("virtual_keyboard");
			// The single group name. Its matching contents are the btns pair built below, which
			// uses the same literal as its key.
			this.m_componentsGroups.Add("btns");
			// Most buttons come as four names: base, _press, _selected and _selected_press. The
			// 338 entries here therefore describe 86 buttons, 83 with four names and three with
			// only two.
			tmpList.Add("btn_about");
			tmpList.Add("btn_about_press");
			tmpList.Add("btn_about_selected");
			tmpList.Add("btn_about_selected_press");
			tmpList.Add("btn_accept");
			tmpList.Add("btn_accept_press");
			tmpList.Add("btn_accept_selected");
			tmpList.Add("btn_accept_selected_press");
			// The btn_big_ names cover ten buttons: career, two leveleditor entries, level_editor,
			// options, profile, quit, restart, resume and time_attack, for 40 names.
			tmpList.Add("btn_big_career");
			tmpList.Add("btn_big_career_press");
			tmpList.Add("btn_big_career_selected");
			tmpList.Add("btn_big_career_selected_press");
			tmpList.Add("btn_big_leveleditor_enter_code");
			tmpList.Add("btn_big_leveleditor_enter_code_press");
			tmpList.Add("btn_big_leveleditor_enter_code_selected");
			tmpList.Add("btn_big_leveleditor_enter_code_selected_press");
			tmpList.Add("btn_big_leveleditor_new_track");
			tmpList.Add("btn_big_leveleditor_new_track_press");
			tmpList.Add("btn_big_leveleditor_new_track_selected");
			tmpList.Add("btn_big_leveleditor_new_track_selected_press");
			tmpList.Add("btn_big_level_editor");
			tmpList.Add("btn_big_level_editor_press");
			tmpList.Add("btn_big_level_editor_selected");
			tmpList.Add("btn_big_level_editor_selected_press");
			tmpList.Add("btn_big_options");
			tmpList.Add("btn_big_options_press");
			tmpList.Add("btn_big_options_selected");
			tmpList.Add("btn_big_options_selected_press");
			tmpList.Add("btn_big_profile");
			tmpList.Add("btn_big_profile_press");
			tmpList.Add("btn_big_profile_selected");
			tmpList.Add("btn_big_profile_selected_press");
			tmpList.Add("btn_big_quit");
			tmpList.Add("btn_big_quit_press");
			tmpList.Add("btn_big_quit_selected");
			tmpList.Add("btn_big_quit_selected_press");
			tmpList.Add("btn_big_restart");
			tmpList.Add("btn_big_restart_press");
			tmpList.Add("btn_big_restart_selected");
			tmpList.Add("btn_big_restart_selected_press");
			tmpList.Add("btn_big_resume");
			tmpList.Add("btn_big_resume_press");
			tmpList.Add("btn_big_resume_selected");
			tmpList.Add("btn_big_resume_selected_press");
			tmpList.Add("btn_big_time_attack");
			tmpList.Add("btn_big_time_attack_press");
			tmpList.Add("btn_big_time_attack_selected");
			tmpList.Add("btn_big_time_attack_selected_press");
			tmpList.Add("btn_career_map");
			tmpList.Add("btn_career_map_press");
			tmpList.Add("btn_career_map_selected");
			tmpList.Add("btn_career_map_selected_press");
			// The four btn_car_buy_first names sit between btn_car_buy and btn_car_buy_press, so
			// the states of one button are not always next to each other; only the name links
			// them.
			tmpList.Add("btn_car_buy");
			tmpList.Add("btn_car_buy_first");
			tmpList.Add("btn_car_buy_first_press");
			tmpList.Add("btn_car_buy_first_selected");
			tmpList.Add("btn_car_buy_first_selected_press");
			tmpList.Add("btn_car_buy_press");
			tmpList.Add("btn_car_buy_selected");
			tmpList.Add("btn_car_buy_selected_press");
			tmpList.Add("btn_car_info");
			tmpList.Add("btn_car_info_press");
			tmpList.Add("btn_car_info_selected");
			tmpList.Add("btn_car_info_selected_press");
			tmpList.Add("btn_car_next");
			tmpList.Add("btn_car_next_press");
			tmpList.Add("btn_car_next_selected");
			tmpList.Add("btn_car_next_selected_press");
			tmpList.Add("btn_car_nitro");
			tmpList.Add("btn_car_nitro_press");
			tmpList.Add("btn_car_nitro_selected");
			tmpList.Add("btn_car_nitro_selected_press");
			tmpList.Add("btn_car_paint");
			tmpList.Add("btn_car_paint_press");
			tmpList.Add("btn_car_paint_selected");
			tmpList.Add("btn_car_paint_selected_press");
			tmpList.Add("btn_car_prev");
			tmpList.Add("btn_car_prev_press");
			tmpList.Add("btn_car_prev_selected");
			tmpList.Add("btn_car_prev_selected_press");
			tmpList.Add("btn_car_radar");
			tmpList.Add("btn_car_radar_press");
			tmpList.Add("btn_car_radar_selected");
			tmpList.Add("btn_car_radar_selected_press");
			tmpList.Add("btn_car_refuel");
			tmpList.Add("btn_car_refuel_press");
			tmpList.Add("btn_car_refuel_selected");
			tmpList.Add("btn_car_refuel_selected_press");
			tmpList.Add("btn_car_repair");
			tmpList.Add("btn_car_repair_press");
			tmpList.Add("btn_car_repair_selected");
			tmpList.Add("btn_car_repair_selected_press");
			tmpList.Add("btn_car_transmission");
			tmpList.Add("btn_car_transmission_press");
			tmpList.Add("btn_car_transmission_selected");
			tmpList.Add("btn_car_transmission_selected_press");
			tmpList.Add("btn_car_upgrade");
			tmpList.Add("btn_car_upgrade_press");
			tmpList.Add("btn_car_upgrade_selected");
			tmpList.Add("btn_car_upgrade_selected_press");
			// The same split happens here: the btn_continue_a and btn_continue_chat sets come
			// between btn_continue and btn_continue_press.
			tmpList.Add("btn_continue");
			tmpList.Add("btn_continue_a");
			tmpList.Add("btn_continue_a_press");
			tmpList.Add("btn_continue_a_selected");
			tmpList.Add("btn_continue_a_selected_press");
			tmpList.Add("btn_continue_chat");
			tmpList.Add("btn_continue_chat_press");
			tmpList.Add("btn_continue_chat_selected");
			tmpList.Add("btn_continue_chat_selected_press");
			tmpList.Add("btn_continue_press");
			tmpList.Add("btn_continue_selected");
			tmpList.Add("btn_continue_selected_press");
			// Twelve numbered debug buttons, 01 to 12, plus btn_debug_close: thirteen buttons, 52
			// names.
			tmpList.Add("btn_debug_01");
			tmpList.Add("btn_debug_01_press");
			tmpList.Add("btn_debug_01_selected");
			tmpList.Add("btn_debug_01_selected_press");
			tmpList.Add("btn_debug_02");
			tmpList.Add("btn_debug_02_press");
			tmpList.Add("btn_debug_02_selected");
			tmpList.Add("btn_debug_02_selected_press");
			tmpList.Add("btn_debug_03");
			tmpList.Add("btn_debug_03_press");
			tmpList.Add("btn_debug_03_selected");
			tmpList.Add("btn_debug_03_selected_press");
			tmpList.Add("btn_debug_04");
			tmpList.Add("btn_debug_04_press");
			tmpList.Add("btn_debug_04_selected");
			tmpList.Add("btn_debug_04_selected_press");
			tmpList.Add("btn_debug_05");
			tmpList.Add("btn_debug_05_press");
			tmpList.Add("btn_debug_05_selected");
			tmpList.Add("btn_debug_05_selected_press");
			tmpList.Add("btn_debug_06");
			tmpList.Add("btn_debug_06_press");
			tmpList.Add("btn_debug_06_selected");
			tmpList.Add("btn_debug_06_selected_press");
			tmpList.Add("btn_debug_07");
			tmpList.Add("btn_debug_07_press");
			tmpList.Add("btn_debug_07_selected");
			tmpList.Add("btn_debug_07_selected_press");
			tmpList.Add("btn_debug_08");
			tmpList.Add("btn_debug_08_press");
			tmpList.Add("btn_debug_08_selected");
			tmpList.Add("btn_debug_08_selected_press");
			tmpList.Add("btn_debug_09");
			tmpList.Add("btn_debug_09_press");
			tmpList.Add("btn_debug_09_selected");
			tmpList.Add("btn_debug_09_selected_press");
			tmpList.Add("btn_debug_10");
			tmpList.Add("btn_debug_10_press");
			tmpList.Add("btn_debug_10_selected");
			tmpList.Add("btn_debug_10_selected_press");
			tmpList.Add("btn_debug_11");
			tmpList.Add("btn_debug_11_press");
			tmpList.Add("btn_debug_11_selected");
			tmpList.Add("btn_debug_11_selected_press");
			tmpList.Add("btn_debug_12");
			tmpList.Add("btn_debug_12_press");
			tmpList.Add("btn_debug_12_selected");
			tmpList.Add("btn_debug_12_selected_press");
			tmpList.Add("btn_debug_close");
			tmpList.Add("btn_debug_close_press");
			tmpList.Add("btn_debug_close_selected");
			tmpList.Add("btn_debug_close_selected_press");
			tmpList.Add("btn_decline");
			tmpList.Add("btn_decline_press");
			tmpList.Add("btn_decline_selected");
			tmpList.Add("btn_decline_selected_press");
			tmpList.Add("btn_edit_name");
			tmpList.Add("btn_edit_name_press");
			tmpList.Add("btn_edit_name_selected");
			tmpList.Add("btn_edit_name_selected_press");
			// Eleven btn_generic_ buttons, 44 names. enablable_no and enablable_yes exist beside
			// the plain no and yes, and select has separate a and x variants placed among its own
			// states.
			tmpList.Add("btn_generic_accept");
			tmpList.Add("btn_generic_accept_press");
			tmpList.Add("btn_generic_accept_selected");
			tmpList.Add("btn_generic_accept_selected_press");
			tmpList.Add("btn_generic_back");
			tmpList.Add("btn_generic_back_press");
			tmpList.Add("btn_generic_back_selected");
			tmpList.Add("btn_generic_back_selected_press");
			tmpList.Add("btn_generic_back_small");
			tmpList.Add("btn_generic_back_small_press");
			tmpList.Add("btn_generic_back_small_selected");
			tmpList.Add("btn_generic_back_small_selected_press");
			tmpList.Add("btn_generic_enablable_no");
			tmpList.Add("btn_generic_enablable_no_press");
			tmpList.Add("btn_generic_enablable_no_selected");
			tmpList.Add("btn_generic_enablable_no_selected_press");
			tmpList.Add("btn_generic_enablable_yes");
			tmpList.Add("btn_generic_enablable_yes_press");
			tmpList.Add("btn_generic_enablable_yes_selected");
			tmpList.Add("btn_generic_enablable_yes_selected_press");
			tmpList.Add("btn_generic_no");
			tmpList.Add("btn_generic_no_press");
			tmpList.Add("btn_generic_no_selected");
			tmpList.Add("btn_generic_no_selected_press");
			tmpList.Add("btn_generic_ok");
			tmpList.Add("btn_generic_ok_press");
			tmpList.Add("btn_generic_ok_selected");
			tmpList.Add("btn_generic_ok_selected_press");
			tmpList.Add("btn_generic_select");
			tmpList.Add("btn_generic_select_a");
			tmpList.Add("btn_generic_select_a_press");
			tmpList.Add("btn_generic_select_a_selected");
			tmpList.Add("btn_generic_select_a_selected_press");
			tmpList.Add("btn_generic_select_press");
			tmpList.Add("btn_generic_select_selected");
			tmpList.Add("btn_generic_select_selected_press");
			tmpList.Add("btn_generic_select_x");
			tmpList.Add("btn_generic_select_x_press");
			tmpList.Add("btn_generic_select_x_selected");
			tmpList.Add("btn_generic_select_x_selected_press");
			tmpList.Add("btn_generic_yes");
			tmpList.Add("btn_generic_yes_press");
			tmpList.Add("btn_generic_yes_selected");
			tmpList.Add("btn_generic_yes_selected_press");
			tmpList.Add("btn_go_racing");
			tmpList.Add("btn_go_racing_press");
			tmpList.Add("btn_go_racing_selected");
			tmpList.Add("btn_go_racing_selected_press");
			// levelcomponent_ and leveleditor_ are distinct prefixes, with five and four buttons
			// respectively.
			tmpList.Add("btn_levelcomponent_back");
			tmpList.Add("btn_levelcomponent_back_press");
			tmpList.Add("btn_levelcomponent_back_selected");
			tmpList.Add("btn_levelcomponent_back_selected_press");
			tmpList.Add("btn_levelcomponent_code");
			tmpList.Add("btn_levelcomponent_code_press");
			tmpList.Add("btn_levelcomponent_code_selected");
			tmpList.Add("btn_levelcomponent_code_selected_press");
			tmpList.Add("btn_levelcomponent_edit");
			tmpList.Add("btn_levelcomponent_edit_press");
			tmpList.Add("btn_levelcomponent_edit_selected");
			tmpList.Add("btn_levelcomponent_edit_selected_press");
			tmpList.Add("btn_levelcomponent_rename");
			tmpList.Add("btn_levelcomponent_rename_press");
			tmpList.Add("btn_levelcomponent_rename_selected");
			tmpList.Add("btn_levelcomponent_rename_selected_press");
			tmpList.Add("btn_levelcomponent_save");
			tmpList.Add("btn_levelcomponent_save_press");
			tmpList.Add("btn_levelcomponent_save_selected");
			tmpList.Add("btn_levelcomponent_save_selected_press");
			tmpList.Add("btn_leveleditor_copy");
			tmpList.Add("btn_leveleditor_copy_press");
			tmpList.Add("btn_leveleditor_copy_selected");
			tmpList.Add("btn_leveleditor_copy_selected_press");
			tmpList.Add("btn_leveleditor_delete");
			tmpList.Add("btn_leveleditor_delete_press");
			tmpList.Add("btn_leveleditor_delete_selected");
			tmpList.Add("btn_leveleditor_delete_selected_press");
			tmpList.Add("btn_leveleditor_edit");
			tmpList.Add("btn_leveleditor_edit_press");
			tmpList.Add("btn_leveleditor_edit_selected");
			tmpList.Add("btn_leveleditor_edit_selected_press");
			tmpList.Add("btn_leveleditor_play");
			tmpList.Add("btn_leveleditor_play_press");
			tmpList.Add("btn_leveleditor_play_selected");
			tmpList.Add("btn_leveleditor_play_selected_press");
			tmpList.Add("btn_music_drive");
			tmpList.Add("btn_music_drive_press");
			tmpList.Add("btn_music_drive_selected");
			tmpList.Add("btn_music_drive_selected_press");
			tmpList.Add("btn_pay_and_continue");
			tmpList.Add("btn_pay_and_continue_press");
			tmpList.Add("btn_pay_and_continue_selected");
			tmpList.Add("btn_pay_and_continue_selected_press");
			tmpList.Add("btn_profile_delete");
			tmpList.Add("btn_profile_delete_press");
			tmpList.Add("btn_profile_delete_selected");
			tmpList.Add("btn_profile_delete_selected_press");
			tmpList.Add("btn_profile_edit");
			tmpList.Add("btn_profile_edit_press");
			tmpList.Add("btn_profile_edit_selected");
			tmpList.Add("btn_profile_edit_selected_press");
			tmpList.Add("btn_quit_race");
			tmpList.Add("btn_quit_race_press");
			tmpList.Add("btn_quit_race_selected");
			tmpList.Add("btn_quit_race_selected_press");
			// btn_refuel and btn_repair are separate names from btn_car_refuel and btn_car_repair
			// above; each set has its own four states.
			tmpList.Add("btn_refuel");
			tmpList.Add("btn_refuel_press");
			tmpList.Add("btn_refuel_selected");
			tmpList.Add("btn_refuel_selected_press");
			tmpList.Add("btn_repair");
			tmpList.Add("btn_repair_press");
			tmpList.Add("btn_repair_selected");
			tmpList.Add("btn_repair_selected_press");
			tmpList.Add("btn_restart_race");
			tmpList.Add("btn_restart_race_press");
			tmpList.Add("btn_restart_race_selected");
			tmpList.Add("btn_restart_race_selected_press");
			tmpList.Add("btn_slider");
			tmpList.Add("btn_slider_press");
			tmpList.Add("btn_slider_selected");
			tmpList.Add("btn_slider_selected_press");
			tmpList.Add("btn_szmata");
			tmpList.Add("btn_szmata_press");
			tmpList.Add("btn_szmata_selected");
			tmpList.Add("btn_szmata_selected_press");
			tmpList.Add("btn_timeattack_race");
			tmpList.Add("btn_timeattack_race_press");
			tmpList.Add("btn_timeattack_race_selected");
			tmpList.Add("btn_timeattack_race_selected_press");
			tmpList.Add("btn_time_attack_map");
			tmpList.Add("btn_time_attack_map_press");
			tmpList.Add("btn_time_attack_map_selected");
			tmpList.Add("btn_time_attack_map_selected_press");
			// The three btn_top_ buttons have only base and _press names, with no _selected
			// states, and are the only entries here that break the four-name pattern.
			tmpList.Add("btn_top_back");
			tmpList.Add("btn_top_back_press");
			tmpList.Add("btn_top_exit_game");
			tmpList.Add("btn_top_exit_game_press");
			tmpList.Add("btn_top_options");
			tmpList.Add("btn_top_options_press");
			tmpList.Add("btn_to_level_editor");
			tmpList.Add("btn_to_level_editor_press");
			tmpList.Add("btn_to_level_editor_selected");
			tmpList.Add("btn_to_level_editor_selected_press");
			tmpList.Add("btn_try_again");
			tmpList.Add("btn_try_again_press");
			tmpList.Add("btn_try_again_selected");
			tmpList.Add("btn_try_again_selected_press");
			// btn_virtual_key plus backspace, enter, shift and space: five buttons, 20 names. The
			// plain key's own _press and _selected names sit between the enter set and the shift
			// set.
			tmpList.Add("btn_virtual_key");
			tmpList.Add("btn_virtual_key_backspace");
			tmpList.Add("btn_virtual_key_backspace_press");
			tmpList.Add("btn_virtual_key_backspace_selected");
			tmpList.Add("btn_virtual_key_backspace_selected_press");
			tmpList.Add("btn_virtual_key_enter");
			tmpList.Add("btn_virtual_key_enter_press");
			tmpList.Add("btn_virtual_key_enter_selected");
			tmpList.Add("btn_virtual_key_enter_selected_press");
			tmpList.Add("btn_virtual_key_press");
			tmpList.Add("btn_virtual_key_selected");
			tmpList.Add("btn_virtual_key_selected_press");
			tmpList.Add("btn_virtual_key_shift");
			tmpList.Add("btn_virtual_key_shift_press");
			tmpList.Add("btn_virtual_key_shift_selected");
			tmpList.Add("btn_virtual_key_shift_selected_press");
			tmpList.Add("btn_virtual_key_space");
			tmpList.Add("btn_virtual_key_space_press");
			tmpList.Add("btn_virtual_key_space_selected");
			tmpList.Add("btn_virtual_key_space_selected_press");
			// The key repeats the literal added to m_componentsGroups, and that string is the only
			// link between the two lists. Changing one without the other leaves them mismatched.
			this.m_componentsLists.Add(new System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<string>>("btns", tmpList));
			// Reassigning the local variable does not affect the list already stored in the pair;
			// the pair keeps the object filled above.
			tmpList = new System.Collections.Generic.List<string>();
		}
		/// <summary>
		/// Returns the field itself, so callers share the stored list and can modify it. It has
		/// contents only after PopulateLists has run.
		/// </summary>
		public System.Collections.Generic.List<string> ScreensList
		{
			get
			{
				return this.m_screensList;
			}
			private set
			{
			}
		}
		/// <summary>
		/// Returns the live pair list. Each pair's value is the list object filled in
		/// PopulateLists, so edits made through it reach the stored data.
		/// </summary>
		public System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<string>>> ComponentsLists
		{
			get
			{
				return this.m_componentsLists;
			}
			private set
			{
			}
		}
		/// <summary>
		/// Live group-name list. After one PopulateLists call it holds one name, equal to the one
		/// pair key.
		/// </summary>
		public System.Collections.Generic.List<string> ComponentsGroups
		{
			get
			{
				return this.m_componentsGroups;
			}
			private set
			{
			}
		}
		/// <summary>
		/// Constant false, the same for every instance and unaffected by PopulateLists.
		/// </summary>
		public bool OtherLanguage
		{
			get
			{
				return false;
			}
			private set
			{
			}
		}
		/// <summary>
		/// Returns the same constant literal for every instance; PopulateLists does not touch it.
		/// </summary>
		public string LanguageCode
		{
			get
			{
				return "";
			}
			private set
			{
			}
		}
	}
}
