/*
 * Indices naming the racer's image lists, covering avatars, progress bars, cars, mission items and
 * cursors.
 */
namespace GameEngine.Racer.Constants {
	public enum ImageListConstants {
		/// <summary>
		/// At -1, this marks no list, so real entries number from zero.
		/// </summary>
		ILC_UNKNOWN = -1,
		ILC_AVATAR,
		ILC_OPP_AVATAR,
		ILC_UNITS_SLIDER,
		ILC_STAR_IDLE,
		ILC_STAR_SELECTED,
		ILC_LINEAR_PROGRESS,
		ILC_RED_LINEAR_PROGRESS,
		ILC_LEFT_GREEN_LINEAR_PROGRESS,
		ILC_RIGHT_GREEN_LINEAR_PROGRESS,
		ILC_CAR_FRONT,
		ILC_CAR_BACK,
		ILC_CAR_COLOR,
		ILC_MISSION_POPUP_ITEM,
		ILC_MISSION_SMALL_ITEM,
		ILC_MISSION_OPP_AVATAR,
		ILC_CURSOR,
		ILC_CURSOR_CLICK,
		ILC_RAG,
		ILC_RAG_CLICK,
		ILC_RACE_THEME,
		ILC_RANDOM_AVATAR,
		ILC_CAR_WITH_RANDOM_COLOR,

		/// <summary>
		/// ILC_NUM equals the count of real entries, twenty-two, because they start at zero.
		/// </summary>
		ILC_NUM
	}
}
