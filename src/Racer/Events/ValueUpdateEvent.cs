/*
 * Carries a single value change to a UI element as a tagged union: m_valueUpdateType says which
 * payload field is meaningful, and each constructor overload sets the tag together with the
 * matching field. Fields a constructor does not touch keep their defaults (0, false, null,
 * Vector2.Zero), so a receiver must branch on the tag before reading any payload. Some overloads
 * take an optional type, so the same payload can carry a more specific tag, for example an int
 * sent as VUT_INT_CASH instead of VUT_INT.
 */
using Microsoft.Xna.Framework;
using GameEngine.Racer.Components;
using GameEngine.Racer.Components.Specialized;
using GameEngine.Racer.Constants;
using System;
namespace GameEngine.Racer.Events
{
	internal class ValueUpdateEvent
	{
		/// <summary>
		/// Each member is a distinct power of two, so values can be combined with bitwise OR and
		/// tested with a mask; for example IUF_FLIP_X | IUF_HOR_ALIGN_CENTER is 4 | 4096 = 4100.
		/// </summary>
		[Flags]
		public enum ImageUpdateFlags
		{
			IUF_DEFAULT = 1,
			IUF_SPECIFIC = 2,
			IUF_FLIP_X = 4,
			IUF_FLIP_Y = 8,
			IUF_FLIP = 16,
			IUF_RESCALE_BY_WIDTH = 32,
			IUF_RESCALE_BY_HEIGHT = 64,
			IUF_NO_RESCALE = 128,
			IUF_VER_ALIGN_TOP = 256,
			IUF_VER_ALIGN_CENTER = 512,
			IUF_VER_ALIGN_BOTTOM = 1024,
			IUF_HOR_ALIGN_LEFT = 2048,
			IUF_HOR_ALIGN_CENTER = 4096,
			IUF_HOR_ALIGN_RIGHT = 8192,
			IUF_ANIM = 16384,
			IUF_PARTIAL = 32768,
			IUF_FADEOUT = 65536,
			IUF_NOW = 131072
		}
		/// <summary>
		/// Values are numbered explicitly and consecutively from 0 to 65; VUT_UNKNOWN is 0, which
		/// is also what a default-initialized field of this type holds.
		/// </summary>
		public enum ValueUpdateType
		{
			VUT_UNKNOWN = 0,
			VUT_INFO = 1,
			VUT_EMPTY = 2,
			VUT_CLEAR = 3,
			VUT_BOOL = 4,
			VUT_VISIBLE = 5,
			VUT_VISIBLE_AND_SELECT = 6,
			VUT_BTN_FORCE_SET_SELECT = 7,
			VUT_FORCE_VISIBLE = 8,
			VUT_ENABLE = 9,
			VUT_GLOW = 10,
			VUT_BLINK = 11,
			VUT_TEXT_SPECIAL_COLOR = 12,
			VUT_TEXT_SPECIAL_COLOR_UPDATE = 13,
			VUT_FLOAT = 14,
			VUT_FLOAT_PERCENT = 15,
			VUT_FLOAT_PERCENT_WITHOUT_SYMBOL = 16,
			VUT_FLOAT_TIME = 17,
			VUT_STRING = 18,
			VUT_STRING_EDITABLE = 19,
			VUT_INT = 20,
			VUT_INT_SCORE = 21,
			VUT_INT_STEP = 22,
			VUT_INT_SHOW_STEP = 23,
			VUT_INT_HIDE_STEP = 24,
			VUT_INT_CHANGE = 25,
			VUT_INT_CASH = 26,
			VUT_INT_MULTIPLIER = 27,
			VUT_INT_DISTANCE = 28,
			VUT_INT_PERCENT = 29,
			VUT_INT_PERCENT_WITHOUT_SYMBOL = 30,
			VUT_INT_POSITION = 31,
			VUT_INT_FIXED_LEN_2 = 32,
			VUT_INT_FIXED_LEN_2_DOT = 33,
			VUT_INT_FIXED_LEN_3 = 34,
			VUT_INT_SHOW_SEGMENTS = 35,
			VUT_INT_HIDE_SEGMENTS = 36,
			VUT_INT_SHOW_TRACK = 37,
			VUT_INT_HIDE_TRACK = 38,
			VUT_INT_SLIDER_MIN_LIMITER = 39,
			VUT_INT_SLIDER_MAX_LIMITER = 40,
			VUT_IMAGE_UPDATE = 41,
			VUT_STAR = 42,
			VUT_STAR_RELEASE = 43,
			VUT_MUSIC_SELECTION = 44,
			VUT_LABEL = 45,
			VUT_LABEL_WTP = 46,
			VUT_LABEL_WT_P = 47,
			VUT_LABEL_AYS = 48,
			VUT_LABEL_AYS_UP = 49,
			VUT_LABEL_HEM = 50,
			VUT_LABEL_RACE_NAME = 51,
			VUT_RACE_CAREER = 52,
			VUT_RACE_TIME = 53,
			VUT_OPPONENT_DAMAGE = 54,
			VUT_MOTION = 55,
			VUT_INT_MOTION = 56,
			VUT_FLOAT_MOTION = 57,
			VUT_BOOL_MOTION = 58,
			VUT_STRING_MOTION = 59,
			VUT_STRING_POST_MOTION = 60,
			VUT_PODIUM = 61,
			VUT_MAX_FLOAT_FULL = 62,
			VUT_MAX_FLOAT_30 = 63,
			VUT_MAX_FLOAT_EQUAL = 64,
			VUT_MAX_FLOAT_CHECK = 65
		}
		public ValueUpdateEvent.ValueUpdateType m_valueUpdateType;
		public bool m_boolValue;
		public float m_floatValue;
		/// <summary>
		/// Different overloads give this field different meanings, depending on the tag: a plain
		/// int value, a price, a music track, an opponent id, an asset id, a race id or motion
		/// data.
		/// </summary>
		public int m_intValue;
		public string m_stringValue;
		public TextLabels m_labelValue;
		public ImageListConstants m_imageUpdateValue;
		public EInkStarColor m_starColor;
		public Vector2 m_position;
		public GamePlayState.EnumEndOfRaceReason m_raceValue;
		public InkPodium.PodiumType m_podiumType;
		public InkMusicSelector.InkMusicSelectorState m_musicSelectorState;
		public ValueUpdateEvent.ImageUpdateFlags m_imageFlags;
		/// <summary>
		/// Sets only the tag, and every payload field stays at its default; called with no
		/// argument, the tag is VUT_UNKNOWN.
		/// </summary>
		public ValueUpdateEvent(ValueUpdateEvent.ValueUpdateType type = ValueUpdateEvent.ValueUpdateType.VUT_UNKNOWN)
		{
			this.m_valueUpdateType = type;
		}
		public ValueUpdateEvent(bool value, ValueUpdateEvent.ValueUpdateType type = ValueUpdateEvent.ValueUpdateType.VUT_BOOL)
		{
			this.m_valueUpdateType = type;
			this.m_boolValue = value;
		}
		public ValueUpdateEvent(float value, ValueUpdateEvent.ValueUpdateType type = ValueUpdateEvent.ValueUpdateType.VUT_FLOAT)
		{
			this.m_valueUpdateType = type;
			this.m_floatValue = value;
		}
		public ValueUpdateEvent(int value, ValueUpdateEvent.ValueUpdateType type = ValueUpdateEvent.ValueUpdateType.VUT_INT)
		{
			this.m_valueUpdateType = type;
			this.m_intValue = value;
		}
		public ValueUpdateEvent(string value, ValueUpdateEvent.ValueUpdateType type = ValueUpdateEvent.ValueUpdateType.VUT_STRING)
		{
			this.m_valueUpdateType = type;
			this.m_stringValue = value;
		}
		public ValueUpdateEvent(TextLabels value, ValueUpdateEvent.ValueUpdateType type = ValueUpdateEvent.ValueUpdateType.VUT_LABEL)
		{
			this.m_valueUpdateType = type;
			this.m_labelValue = value;
		}
		/// <summary>
		/// Pairs a label with an integer price kept in m_intValue; unlike the single-label
		/// overload, its default tag is VUT_LABEL_WT_P.
		/// </summary>
		public ValueUpdateEvent(TextLabels value, int price, ValueUpdateEvent.ValueUpdateType type = ValueUpdateEvent.ValueUpdateType.VUT_LABEL_WT_P)
		{
			this.m_valueUpdateType = type;
			this.m_labelValue = value;
			this.m_intValue = price;
		}
		/// <summary>
		/// The two music-selection overloads differ only in the type of the second argument: an int
		/// is stored as the new track in m_intValue, a float as an execution time in m_floatValue,
		/// and both use the same tag.
		/// </summary>
		public ValueUpdateEvent(InkMusicSelector.InkMusicSelectorState musicSelectorState, int newTrack)
		{
			this.m_valueUpdateType = ValueUpdateEvent.ValueUpdateType.VUT_MUSIC_SELECTION;
			this.m_musicSelectorState = musicSelectorState;
			this.m_intValue = newTrack;
		}
		public ValueUpdateEvent(InkMusicSelector.InkMusicSelectorState musicSelectorState, float executionTime)
		{
			this.m_valueUpdateType = ValueUpdateEvent.ValueUpdateType.VUT_MUSIC_SELECTION;
			this.m_musicSelectorState = musicSelectorState;
			this.m_floatValue = executionTime;
		}
		/// <summary>
		/// Stores the opponent id in m_intValue and the damage in m_floatValue under the
		/// VUT_OPPONENT_DAMAGE tag.
		/// </summary>
		public ValueUpdateEvent(int opponentId, float damage)
		{
			this.m_valueUpdateType = ValueUpdateEvent.ValueUpdateType.VUT_OPPONENT_DAMAGE;
			this.m_floatValue = damage;
			this.m_intValue = opponentId;
		}
		/// <summary>
		/// Without flags, m_imageFlags stays 0, which equals none of the named flags, not even
		/// IUF_DEFAULT.
		/// </summary>
		public ValueUpdateEvent(ImageListConstants value)
		{
			this.m_valueUpdateType = ValueUpdateEvent.ValueUpdateType.VUT_IMAGE_UPDATE;
			this.m_imageUpdateValue = value;
		}
		public ValueUpdateEvent(ImageListConstants value, ValueUpdateEvent.ImageUpdateFlags flags)
		{
			this.m_valueUpdateType = ValueUpdateEvent.ValueUpdateType.VUT_IMAGE_UPDATE;
			this.m_imageUpdateValue = value;
			this.m_imageFlags = flags;
		}
		/// <summary>
		/// Same as the flagged image update, plus an asset id carried in m_intValue.
		/// </summary>
		public ValueUpdateEvent(ImageListConstants value, int assetId, ValueUpdateEvent.ImageUpdateFlags flags)
		{
			this.m_valueUpdateType = ValueUpdateEvent.ValueUpdateType.VUT_IMAGE_UPDATE;
			this.m_imageUpdateValue = value;
			this.m_intValue = assetId;
			this.m_imageFlags = flags;
		}
		/// <summary>
		/// Stores the race id in m_intValue and the star color in m_starColor, always under the
		/// VUT_STAR tag.
		/// </summary>
		public ValueUpdateEvent(int raceId, EInkStarColor starColor)
		{
			this.m_valueUpdateType = ValueUpdateEvent.ValueUpdateType.VUT_STAR;
			this.m_intValue = raceId;
			this.m_starColor = starColor;
		}
		/// <summary>
		/// All motion overloads set m_position; the type of the optional second argument picks both
		/// the payload field and the tag, from VUT_MOTION with no data to VUT_INT_, VUT_FLOAT_,
		/// VUT_STRING_ or VUT_BOOL_MOTION.
		/// </summary>
		public ValueUpdateEvent(Vector2 position)
		{
			this.m_valueUpdateType = ValueUpdateEvent.ValueUpdateType.VUT_MOTION;
			this.m_position = position;
		}
		public ValueUpdateEvent(Vector2 position, int data)
		{
			this.m_valueUpdateType = ValueUpdateEvent.ValueUpdateType.VUT_INT_MOTION;
			this.m_position = position;
			this.m_intValue = data;
		}
		public ValueUpdateEvent(Vector2 position, float data)
		{
			this.m_valueUpdateType = ValueUpdateEvent.ValueUpdateType.VUT_FLOAT_MOTION;
			this.m_position = position;
			this.m_floatValue = data;
		}
		public ValueUpdateEvent(Vector2 position, string data)
		{
			this.m_valueUpdateType = ValueUpdateEvent.ValueUpdateType.VUT_STRING_MOTION;
			this.m_position = position;
			this.m_stringValue = data;
		}
		public ValueUpdateEvent(Vector2 position, bool data)
		{
			this.m_valueUpdateType = ValueUpdateEvent.ValueUpdateType.VUT_BOOL_MOTION;
			this.m_position = position;
			this.m_boolValue = data;
		}
		/// <summary>
		/// Unlike most overloads, the tag has no default here and must be given by the caller.
		/// </summary>
		public ValueUpdateEvent(GamePlayState.EnumEndOfRaceReason value, ValueUpdateEvent.ValueUpdateType type)
		{
			this.m_valueUpdateType = type;
			this.m_raceValue = value;
		}
		/// <summary>
		/// Tagged VUT_PODIUM, with the podium kind in m_podiumType.
		/// </summary>
		public ValueUpdateEvent(InkPodium.PodiumType podiumType)
		{
			this.m_podiumType = podiumType;
			this.m_valueUpdateType = ValueUpdateEvent.ValueUpdateType.VUT_PODIUM;
		}
	}
}
