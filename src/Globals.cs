/*
 * Holds process-wide state in one static class: service objects reached through static fields,
 * screen values derived from the fixed 1920x1080 design size and the real window size, a shared
 * random generator and two shared sound effects. UpdateRealResolution recomputes every ratio and
 * the horizontal offset from a new window size, then resizes the main screen's viewport. SetScreen
 * switches the current screen and the device viewport together. Two lookups map a road scheme id
 * to the asset key of its left or right direction sign.
 */
using System;
using GameEngine.Racer;
using GameEngine.Racer.Missions;
using GameEngine.Engine;
using GameEngine.Engine.achievements;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameEngine.Engine.input;
using GameEngine.Engine.audio;
using GameEngine.Engine.gfx;
using GameEngine.Racer.Events;
using GameEngine.Racer.Components;
using GameEngine.Racer.Level;
using GameEngine.Racer.MockingGames;

namespace GameEngine
{
	static class Globals
	{
        /// <summary>
        /// The flush comes before the switch, so it runs while the previous screen's viewport is
        /// still on the device; s_bliter, s_graphicsDevice and the screen passed in must be
        /// non-null.
        /// </summary>
        public static void SetScreen(Screen screen)
        {
            s_bliter.FlushBuffer();
            s_currentScreen = screen;
            s_graphicsDevice.Viewport = screen.GetViewport();
        }

        /// <summary>
        /// Both directions of each scale are kept: for a 1280x720 window s_defaultYToRealY is
        /// 1080/720 = 1.5 and s_realYToDefaultY is 720/1080 ≈ 0.667. These are float divisions, so
        /// a zero width or height gives infinite values rather than an exception.
        /// </summary>
        public static void UpdateRealResolution(float width, float height)
        {
            s_screenRealResolutionWidth = width;
            s_screenRealResolutionHeight = height;

            s_screenRealRatio = s_screenRealResolutionWidth / s_screenRealResolutionHeight;
            s_defaultYToRealY = s_screenDefaultResolutionHeight / s_screenRealResolutionHeight;
            s_defaultXToRealX = s_screenDefaultResolutionWidth / s_screenRealResolutionWidth;

            s_realYToDefaultY = s_screenRealResolutionHeight / s_screenDefaultResolutionHeight;
            s_realXToDefaultX = s_screenRealResolutionWidth / s_screenDefaultResolutionWidth;

            // The offset is the width left after scaling the 1920-wide design by the height factor
            // alone: 2560x1080 gives 2560 - 1920 = 640, or 320 per side; 1280x720 gives 0; a
            // window narrower than 16:9, such as 1440x1080, gives -480.
            s_xOffset = s_screenRealResolutionWidth - s_screenDefaultResolutionWidth * s_realYToDefaultY;
            s_xOffsetPerTwo = s_xOffset / 2.0f;

            // The main screen always covers the whole real window, truncated to whole pixels;
            // s_mainScreen must already be assigned.
            s_mainScreen.SetViewport(0, 0, (int)s_screenRealResolutionWidth, (int)s_screenRealResolutionHeight, false);
        }

        /// <summary>
        /// All service slots start null; SetScreen and UpdateRealResolution dereference s_bliter,
        /// s_graphicsDevice and s_mainScreen without a check.
        /// </summary>
        public static SaveGame s_saveGame = null;
        public static DataController s_dataController = null;
        public static MissionController s_missionController = null;
        public static EventsManager s_eventManager = null;
        public static Screen s_mainScreen = null;
        public static Screen s_currentScreen = null;
        public static ContentManager s_contentFont = null;
        public static ContentManager s_contentGamePlay = null;
        public static ContentManager s_contentMenu = null;
        public static ContentManager s_contentUI = null;
        public static IAchievementsManager s_achievementsManager = null;
        public static ContentManager s_content = null;
        public static GraphicsDeviceManager s_graphicsManager = null;
        public static GraphicsDevice s_graphicsDevice = null;
        public static SpriteBatch s_spriteBatch = null;
        public static Bliter s_bliter = null;
        public static TextDict s_textDict = null;
        public static SoundManager s_soundManager = null;
        public static InputManager s_inputManager = null;
        public static Game1 s_game = null;
        public static Camera s_camera = null;
        public static ComponentsLoader s_compLoader = null;
        public static GameManager s_gameManager = null;
        public static LevelDataLoader s_levelDataLoader = null;
        public static MusicDataLoader s_musicDataLoader = null;
        public static MockingGamesManager s_mockingGamesManager = null;
        public static PointersManager s_pointersManager = null;
        public static VirtualKeyboardHandler s_virtualKeyboardHandler = null;

        public static Image s_collisonImg = null;

        /// <summary>
        /// Static initializers run in textual order, so each derived default reads values already
        /// set above it; a derived line moved above its inputs would read 0. Here the half width is
        /// 960 and the ratio about 1.778.
        /// </summary>
        public static float s_screenDefaultResolutionWidth = 1920;
        public static float s_screenDefaultResolutionWidthPerTwo = s_screenDefaultResolutionWidth / 2.0f;
        public static float s_screenDefaultResolutionHeight = 1080;
        public static float s_screenDefaultRatio = s_screenDefaultResolutionWidth / s_screenDefaultResolutionHeight;

        /// <summary>
        /// The real size starts equal to the design size, so until UpdateRealResolution runs every
        /// scale factor is 1 and both offsets are 0.
        /// </summary>
        public static float s_screenRealResolutionWidth = 1920;
        public static float s_screenRealResolutionHeight = 1080;
        public static float s_screenHalfDefaultResolutionWidth = 1920 / 2;
        public static float s_screenHalfDefaultResolutionHeight = 1080 / 2;

        public static float s_screenRealRatio = s_screenRealResolutionWidth / s_screenRealResolutionHeight;
        public static float s_defaultYToRealY = s_screenDefaultResolutionHeight / s_screenRealResolutionHeight;
        public static float s_defaultXToRealX = s_screenDefaultResolutionWidth / s_screenRealResolutionWidth;
        public static float s_realYToDefaultY = s_screenRealResolutionHeight / s_screenDefaultResolutionHeight;
        public static float s_realXToDefaultX = s_screenRealResolutionWidth / s_screenDefaultResolutionWidth;
        public static float s_xOffset = 0.0f;
        public static float s_xOffsetPerTwo = 0.0f;

        public static bool s_showCollisions = false;

        public static System.Random s_rnd = new System.Random();

        public static Sfx s_cashSfx = null;
        public static Sfx s_repairSfx = null;

        /// <summary>
        /// Any int is cast to the scheme enum without a range check; an id matching none of the
        /// eight schemes falls to the default and yields an empty string, not an exception.
        /// </summary>
        public static string GetStringLeftById(int roadId)
        {
            switch ((GamePlayState.EnumSegmentScheme)roadId)
            {
                case GamePlayState.EnumSegmentScheme.ESS_MEADOW:
                    return "direction_sign_left_meadow";
                case GamePlayState.EnumSegmentScheme.ESS_SEASIDE:
                    return "direction_sign_left_seaside";
                case GamePlayState.EnumSegmentScheme.ESS_DESERT:
                    return "direction_sign_left_desert";
                case GamePlayState.EnumSegmentScheme.ESS_MOUNTAINS:
                    return "direction_sign_left_mountains";
                case GamePlayState.EnumSegmentScheme.ESS_FOREST:
                    return "direction_sign_left_forest";
                case GamePlayState.EnumSegmentScheme.ESS_RESORT:
                    return "direction_sign_left_resort";
                case GamePlayState.EnumSegmentScheme.ESS_ANCIENT:
                    return "direction_sign_left_anicent";
                case GamePlayState.EnumSegmentScheme.ESS_NIGHT_CITY:
                    return "direction_sign_left_night_city";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Same mapping as GetStringLeftById, returning the right-hand sign key for each scheme and
        /// an empty string for any other id.
        /// </summary>
        public static string GetStringRightById(int roadId)
        {
            switch ((GamePlayState.EnumSegmentScheme)roadId)
            {
                case GamePlayState.EnumSegmentScheme.ESS_MEADOW:
                    return "direction_sign_right_meadow";
                case GamePlayState.EnumSegmentScheme.ESS_SEASIDE:
                    return "direction_sign_right_seaside";
                case GamePlayState.EnumSegmentScheme.ESS_DESERT:
                    return "direction_sign_right_desert";
                case GamePlayState.EnumSegmentScheme.ESS_MOUNTAINS:
                    return "direction_sign_right_mountains";
                case GamePlayState.EnumSegmentScheme.ESS_FOREST:
                    return "direction_sign_right_forest";
                case GamePlayState.EnumSegmentScheme.ESS_RESORT:
                    return "direction_sign_right_resort";
                case GamePlayState.EnumSegmentScheme.ESS_ANCIENT:
                    return "direction_sign_right_anicent";
                case GamePlayState.EnumSegmentScheme.ESS_NIGHT_CITY:
                    return "direction_sign_right_night_city";
                default:
                    return "";
            }
        }
	}
}
