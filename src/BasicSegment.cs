/*
 * Models one stretch of perspective road between a near point m_p0 and a far point m_p1, and holds
 * its lane layout, colours, side water, roadside objects and the cars on it. CreateCommonGfx
 * builds the shared static images once and the SetColor overloads recolour them; each instance
 * then picks one of two colour sets in InitSegment. Each frame, OnUpdate projects both end points
 * through Globals.s_camera, and the OnRender family draws quads between those projected points
 * using shared static corner vectors. Gameplay code uses the lane helpers to steer cars and
 * CheckCollision to test a car against the road edges, water, obstacles and other cars here.
 * Several static fields, such as s_player, s_collisionZ and s_carsLanes, are shared by every
 * segment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using GameEngine.Racer;
using GameEngine.Engine;

namespace GameEngine
{
    /// <summary>
    /// Instances must be created after CreateCommonGfx has filled the static image arrays, because
    /// InitSegment indexes them. OnUpdate must run before any render call or water check in a
    /// frame, because those read the projected m_outP0, m_outP1 and the scales that OnUpdate
    /// writes.
    /// </summary>
    class BasicSegment
    {
        /// <summary>
        /// Which side or sides have water beside the road. EWP_NONE skips both water drawing and
        /// water collision. OnRenderBorders briefly overwrites this value while it draws both
        /// sides, then restores it.
        /// </summary>
        private GamePlayState.EnumWaterPosition m_water = GamePlayState.EnumWaterPosition.EWP_NONE;
        /// <summary>
        /// Kind at the far end of the segment. It picks the lane layout, the render branch and the
        /// free-lane lists.
        /// </summary>
        private GamePlayState.EnumSegmentKind m_roadKind;
        /// <summary>
        /// Kind at the near end. When it differs from m_roadKind, the segment is a width
        /// transition, and the lane helpers interpolate the edges instead of using fixed lane
        /// positions.
        /// </summary>
        private GamePlayState.EnumSegmentKind m_lastRoadKind;

        /// <summary>
        /// Sideways shift of the sliding split branch at the near end, as a fraction of the
        /// projected half width. OnRender skips drawing that branch while this value is negative.
        /// </summary>
        private float m_turnStep = 0;
        /// <summary>
        /// The same shift at the far end, applied to m_outP1.
        /// </summary>
        private float m_turnStepNext = 0;
        /// <summary>
        /// Shared placeholder with ECCT_UNKNOWN collision. CheckCollision puts it into an object
        /// slot once the collectible in that slot has been picked up.
        /// </summary>
        private static AnimWrapper s_emptyAnim = null;

        /// <summary>
        /// Water tiles shared by every segment. The top variants are loaded from the same files as
        /// the bottom ones and flipped horizontally.
        /// </summary>
        private static Image s_waterCornerBottom = null;
        private static Image s_waterCornerTop = null;
        private static Image[] s_waterEdgeBottom = null;
        private static Image[] s_waterEdgeTop = null;
        private static Image[] s_waterMiddle = null;
        private static Image s_waterEnd = null;
        /// <summary>
        /// Two colour sets per surface, indexed by the r argument of InitSegment. SetColor(theme,
        /// step) recolours these shared images in place.
        /// </summary>
        private static Image[] s_road = null;
        private static Image[] s_grass = null;
        private static Image[] s_bar = null;
        private static Image[] s_partBar = null;
        private static Image[] s_splitSign = null;
        /// <summary>
        /// Sideways bend value for the whole segment. GetCurveValueByZ scales it by how far along
        /// the segment a Z lies.
        /// </summary>
        private float m_curve = 0;

        /// <summary>
        /// Camera scales at the near and far ends, each read in OnUpdate straight after its own
        /// projection. Border, lane and water widths in pixels are multiplied by them, so those
        /// widths shrink with distance.
        /// </summary>
        private float m_scale0;
        private float m_scale1;
        /// <summary>
        /// On-screen size per world unit at each end: the projected half width divided by the world
        /// half width. Example: a world half width of 350 that projects to 175 gives 0.5.
        /// </summary>
        private float m_objScale0;
        private float m_objScale1;
        /// <summary>
        /// World half width at the near end. It equals m_currentRaodHalfWidth except on width
        /// transition segments.
        /// </summary>
        private float m_lastRoadHalfWidth = 0.0f;
        /// <summary>
        /// World half width at the far end. Edge and water collision treat the whole segment as
        /// this wide.
        /// </summary>
        private float m_currentRaodHalfWidth = 0.0f;
        /// <summary>
        /// Copy of the far-end offset passed to OnUpdate. Car rendering adds m_dx.X scaled by how
        /// far along the segment each car is.
        /// </summary>
        private Vector3 m_dx;
        /// <summary>
        /// Offset passed to OnUpdate, reused when drawing roadside objects and cars.
        /// </summary>
        private Vector3 m_renderOffset;

        /// <summary>
        /// Cars currently assigned to this segment. The segment reads and draws them, and changes
        /// the list only through the Cars management methods.
        /// </summary>
        private List<Car> m_carsList = new List<Car>();
        
        public Vector3 m_p0; //beginning point
        public Vector3 m_p1; //end point
        /// <summary>
        /// Projected ends written by OnUpdate. X is the screen centre and Y the screen row; Z is
        /// used as the on-screen half width, so the road edges sit at X ± Z.
        /// </summary>
        public Vector3 m_outP0;
        public Vector3 m_outP1;

        private float m_laneAlpha = 0.0f;
        /// <summary>
        /// Fixed pool of 16 roadside object slots. Only the first m_lastAnimatedObjectIdx slots are
        /// live, and AddAnimatedObject ignores anything past the last slot.
        /// </summary>
        private AnimWrapper[] m_animatedObjects = new AnimWrapper[16];

        /// <summary>
        /// Images of the colour set picked by InitSegment. They are shared with every other segment
        /// that picked the same set.
        /// </summary>
        private Image m_grass;
        /// <summary>
        /// Road image for the current OnRender call; OnRender copies m_road into it before drawing.
        /// </summary>
        private Image m_tmpRoad;
        private Image m_road;
        private Image m_bar;
        private Image m_partBar;
        private Image m_splitSign;
        
        /// <summary>
        /// Z of the most recent obstacle hit, shared by all segments. InitSegment resets it to 0
        /// whenever any segment is initialised.
        /// </summary>
        private static float s_collisionZ = 0;
        /// <summary>
        /// Number of live entries in m_animatedObjects. ClearAnimatedObjects resets it without
        /// touching the slots.
        /// </summary>
        private int m_lastAnimatedObjectIdx = 0;
        /// <summary>
        /// Shared two-value result of DetermineCarsLane and DetermineLanesForX. Each call
        /// overwrites it, so callers must read it before the next call.
        /// </summary>
        private static float[] s_carsLanes = new float[2];
        /// <summary>
        /// Top-down point of the car under test: X is its lateral position and Y holds its Z.
        /// </summary>
        private static Vector3 s_carPoint = new Vector3();
        /// <summary>
        /// Scratch points for the obstacle tests in CheckCollision.
        /// </summary>
        private static Vector3 s_pointToCheck = new Vector3();
        private static Vector3 s_pointToCheck2 = new Vector3();
        /// <summary>
        /// Scratch quad corners shared by all drawing code: tl and tr at the far end, bl and br at
        /// the near end. Each quad is filled and drawn at once, because the next quad overwrites
        /// these values.
        /// </summary>
        private static Vector3 s_tl = new Vector3();
        private static Vector3 s_tr = new Vector3();
        private static Vector3 s_bl = new Vector3();
        private static Vector3 s_br = new Vector3();
        /// <summary>
        /// Width transition step given to the constructor. InitSegment does not update it.
        /// </summary>
        private int m_intermediate;

        /// <summary>
        /// Callback that FireRenderFakeGrass invokes with the far-end screen Y. It starts as the
        /// empty OnRenderFakeGrassDummy.
        /// </summary>
        private FakeGrassRender m_renderFakeGrass;
        /// <summary>
        /// One-shot road event, handled the next time the player's car is checked in
        /// CheckCollision. Handling it resets the value, so the event fires once.
        /// </summary>
        private GamePlayState.EnumRoadKind m_startOfNewRoadKind;

        /// <summary>
        /// Player's car, set through SetPlayersCar. CheckCollision compares segment indices against
        /// it to skip AI cars far from the player, so it must be set before any AI car is checked.
        /// </summary>
        private static Car s_player;

        /// <summary>
        /// Scratch render position for cars; only its X is written here.
        /// </summary>
        private static Vector3 s_carTmpVec = new Vector3();

        /// <summary>
        /// Backdrop image drawn under the grass. Its colour follows one of the theme's two grass
        /// colours.
        /// </summary>
        private static Image s_solidBG = null;
        #region CONSTRUCTOR

        //road kind, last road kind, step road, color set, intermediate
        public BasicSegment(GamePlayState.EnumSegmentKind roadKind, GamePlayState.EnumSegmentKind lastRoadKind, int r, int colorSet, int intermediate, int transitionStep = 0)
        {
            // Empty default, so FireRenderFakeGrass can be called before SetRenderGrass installs a
            // real renderer.
            m_renderFakeGrass = new FakeGrassRender(OnRenderFakeGrassDummy);

            // InitSegment reads the static image arrays, so CreateCommonGfx must already have run.
            InitSegment(roadKind, lastRoadKind, r, colorSet, intermediate, transitionStep);
            // Stored only here; calling InitSegment again later leaves it unchanged.
            m_intermediate = intermediate;
        }

        /// <summary>
        /// Resets the segment for a road layout: near and far world half widths, fresh object slots
        /// and the colour set. It allocates new AnimWrapper objects every time, so any roadside
        /// objects added before are discarded.
        /// </summary>
        public void InitSegment(GamePlayState.EnumSegmentKind roadKind, GamePlayState.EnumSegmentKind lastRoadKind, int r, int colorSet, int intermediate, int transitionStep)
        {
            float halfLaneWidth = Road.s_halfLaneWidth;

            m_water = GamePlayState.EnumWaterPosition.EWP_NONE;

            s_collisionZ = 0;

            m_curve = 0;

            // Fresh wrappers also replace any slots that CheckCollision had swapped for the shared
            // s_emptyAnim.
            for (int d = 0; d < m_animatedObjects.Length; d++)
            {
                m_animatedObjects[d] = new AnimWrapper();
            }

            m_roadKind = roadKind;
            m_lastRoadKind = lastRoadKind;

            // Starts from the near kind's width. The first branch below keeps this value as the
            // width of both ends.
            m_currentRaodHalfWidth = RoadLanes(lastRoadKind) * Road.s_halfLaneWidth;

            // Plain segment: both ends share the near kind's width.
            if (lastRoadKind == roadKind && intermediate == -1)
            {
                m_lastRoadHalfWidth = m_currentRaodHalfWidth;
            }
            else if(intermediate > 0)
            {
                // Width transition. Step intermediate out of N =
                // ROAD_TOTAL_STEPS_WHILE_WIDTH_CHANGE moves the lane count linearly from the near
                // kind to the far kind. Example: going from 3 to 5 lanes gives a slope of 2/N. At
                // intermediate 1 the near end is 3 lanes wide and the far end 3 + 2/N. At
                // intermediate N the far end reaches 5 lanes, so consecutive segments meet edge to
                // edge.
                float part = (float)intermediate;

                float diff = RoadLanes(roadKind) - RoadLanes(lastRoadKind);


                float slope = diff / Racer.Defines.ROAD_TOTAL_STEPS_WHILE_WIDTH_CHANGE;

                m_lastRoadHalfWidth = (RoadLanes(lastRoadKind) + slope * (part - 1)) *halfLaneWidth;
                m_currentRaodHalfWidth = (RoadLanes(lastRoadKind) + slope * part) * halfLaneWidth;
                // Falls from 1 toward 0 as the transition advances, and reaches 0 at intermediate
                // N.
                m_laneAlpha = 1.0f - part / Racer.Defines.ROAD_TOTAL_STEPS_WHILE_WIDTH_CHANGE;
            }
            else //should never happen
            {
                // Every other input, including intermediate 0 or a kind change with intermediate
                // -1, uses the near kind's width at both ends.
                m_lastRoadHalfWidth = RoadLanes(lastRoadKind) * halfLaneWidth;
                m_currentRaodHalfWidth = m_lastRoadHalfWidth;
            }
            // r chooses the colour set: 0 selects set 0, and any other value reaches set 1 through
            // the default label.
            switch (r)
            {
                case 0:
                    m_grass = s_grass[0];
                    m_road = s_road[0];
                    m_bar = s_bar[0];
                    m_partBar = s_partBar[0];
                    m_splitSign = s_splitSign[0];

                    break;

                default:
                case 1:
                    m_grass = s_grass[1];
                    m_road = s_road[1];
                    m_bar = s_bar[1];
                    m_partBar = s_partBar[1];
                    m_splitSign = s_splitSign[1];
                    break;
            }
            // Together with the fresh wrappers above, this leaves the segment with no roadside
            // objects.
            m_lastAnimatedObjectIdx = 0;
        }

        /// <summary>
        /// Drops the object slots. After this, InitSegment and any access to a live slot would
        /// throw on the null array, so the segment must not be reused.
        /// </summary>
        public void Deinitialize()
        {
            m_animatedObjects = null;
        }
        #endregion //CONSTRUCTOR

        /// <summary>
        /// Lane count used for widths, lane drawing and lane centres. Unlisted kinds give 0, which
        /// makes any half width computed from it 0. Unlike GetLanesNumber, it counts the 1- and
        /// 2-lane kinds.
        /// </summary>
        public int RoadLanes(GamePlayState.EnumSegmentKind roadKind)
        {
            switch (roadKind)
            {
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_1:
                    return 1;
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_2:
                    return 2;
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_3:
                    return 3;
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_4:
                    return 4;
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_5:
                    return 5;
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7:
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_WITH_SEPARATOR:
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_NO_BUSH:
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_SPLIT:
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_LEFT:
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_RIGHT:
                    return 7;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Moves both colour sets and the backdrop toward a theme's target colours, passing step to
        /// Image.SetTransitionToColor. A theme that is not listed leaves every image unchanged. The
        /// images must already exist from CreateCommonGfx.
        /// </summary>
        public static void SetColor(GamePlayState.EnumSegmentScheme theme, float step)
        {
            // i walks the two colour sets; the first branch of each theme targets set 0.
            for (int i = 0; i < 2; i++)
            {
                switch (theme)
                {
                    case GamePlayState.EnumSegmentScheme.ESS_SEASIDE:
                        if (i == 0)
                        {
                            s_grass[i].SetTransitionToColor(250, 206, 151, step);
                            s_road[i].SetTransitionToColor(76, 53, 91, step);
                            s_bar[i].SetTransitionToColor(255, 197, 76, step);
                            s_partBar[i].SetTransitionToColor(255, 197, 76, step);
                            s_splitSign[i].SetTransitionToColor(255, 197, 76, step);
                        }
                        else
                        {
                            s_grass[i].SetTransitionToColor(254, 238, 151, step);
                            s_road[i].SetTransitionToColor(125, 67, 97, step);
                            s_bar[i].SetTransitionToColor(255, 197, 76, step);
                            s_partBar[i].SetTransitionToColor(255, 197, 76, step);
                            s_splitSign[i].SetTransitionToColor(255, 197, 76, step);
                        }
                        break;
                    case GamePlayState.EnumSegmentScheme.ESS_NIGHT_CITY:
                        if (i == 0)
                        {
                            s_grass[i].SetTransitionToColor(0, 139, 135, step);
                            s_road[i].SetTransitionToColor(69, 15, 48, step);
                            s_bar[i].SetTransitionToColor(255, 197, 76, step);
                            s_partBar[i].SetTransitionToColor(255, 197, 76, step);
                            s_splitSign[i].SetTransitionToColor(255, 197, 76, step);
                        }
                        else
                        {
                            s_grass[i].SetTransitionToColor(27, 182, 172, step);
                            s_road[i].SetTransitionToColor(91, 12, 61, step);
                            s_bar[i].SetTransitionToColor(255, 173, 78, step);
                            s_partBar[i].SetTransitionToColor(255, 173, 78, step);
                            s_splitSign[i].SetTransitionToColor(255, 173, 78, step);
                        }
                        break;
                    case GamePlayState.EnumSegmentScheme.ESS_MEADOW:
                        if (i == 0)
                        {
                            s_grass[i].SetTransitionToColor(86, 207, 86, step);
                            s_road[i].SetTransitionToColor(57, 36, 72, step);
                            s_bar[i].SetTransitionToColor(255, 197, 76, step);
                            s_partBar[i].SetTransitionToColor(255, 197, 76, step);
                            s_splitSign[i].SetTransitionToColor(255, 197, 76, step);
                        }
                        else
                        {
                            s_grass[i].SetTransitionToColor(127, 248, 127, step);
                            s_road[i].SetTransitionToColor(69, 46, 86, step);
                            s_bar[i].SetTransitionToColor(255, 173, 78, step);
                            s_partBar[i].SetTransitionToColor(255, 173, 78, step);
                            s_splitSign[i].SetTransitionToColor(255, 173, 78, step);
                        }
                        break;
                    case GamePlayState.EnumSegmentScheme.ESS_DESERT:
                        if (i == 0)
                        {
                            s_grass[i].SetTransitionToColor(253, 174, 87, step);
                            s_road[i].SetTransitionToColor(72, 75, 102, step);
                            s_bar[i].SetTransitionToColor(255, 174, 70, step);
                            s_partBar[i].SetTransitionToColor(255, 174, 70, step);
                            s_splitSign[i].SetTransitionToColor(255, 174, 70, step);
                        }
                        else
                        {
                            s_grass[i].SetTransitionToColor(254, 233, 119, step);
                            s_road[i].SetTransitionToColor(86, 99, 104, step);
                            s_bar[i].SetTransitionToColor(255, 174, 70, step);
                            s_partBar[i].SetTransitionToColor(255, 174, 70, step);
                            s_splitSign[i].SetTransitionToColor(255, 174, 70, step);
                        }
                        break;
                    case GamePlayState.EnumSegmentScheme.ESS_MOUNTAINS:
                        if (i == 0)
                        {
                            s_grass[i].SetTransitionToColor(198, 210, 31, step);
                            s_road[i].SetTransitionToColor(53, 66, 83, step);
                            s_bar[i].SetTransitionToColor(255, 174, 70, step);
                            s_partBar[i].SetTransitionToColor(255, 174, 70, step);
                            s_splitSign[i].SetTransitionToColor(255, 174, 70, step);
                        }
                        else
                        {
                            s_grass[i].SetTransitionToColor(222, 236, 77, step);
                            s_road[i].SetTransitionToColor(87, 85, 79, step);
                            s_bar[i].SetTransitionToColor(255, 174, 70, step);
                            s_partBar[i].SetTransitionToColor(255, 174, 70, step);
                            s_splitSign[i].SetTransitionToColor(255, 174, 70, step);
                        }
                        break;
                    case GamePlayState.EnumSegmentScheme.ESS_FOREST:
                        if (i == 0)
                        {
                            s_grass[i].SetTransitionToColor(158, 5, 23, step);
                            s_road[i].SetTransitionToColor(39, 91, 110, step);
                            s_bar[i].SetTransitionToColor(255, 174, 70, step);
                            s_partBar[i].SetTransitionToColor(234, 207, 81, step);
                            s_splitSign[i].SetTransitionToColor(234, 207, 81, step);
                        }
                        else
                        {
                            s_grass[i].SetTransitionToColor(212, 57, 15, step);
                            s_road[i].SetTransitionToColor(23, 115, 122, step);
                            s_bar[i].SetTransitionToColor(255, 174, 70, step);
                            s_partBar[i].SetTransitionToColor(234, 207, 81, step);
                            s_splitSign[i].SetTransitionToColor(234, 207, 81, step);
                        }
                        break;
                    case GamePlayState.EnumSegmentScheme.ESS_RESORT:
                        if (i == 0)
                        {
                            s_grass[i].SetTransitionToColor(222, 89, 69, step);
                            s_road[i].SetTransitionToColor(83, 67, 152, step);
                            s_bar[i].SetTransitionToColor(253, 221, 103, step);
                            s_partBar[i].SetTransitionToColor(253, 221, 103, step);
                            s_splitSign[i].SetTransitionToColor(253, 221, 103, step);
                        }
                        else
                        {
                            s_grass[i].SetTransitionToColor(248, 128, 74, step);
                            s_road[i].SetTransitionToColor(111, 91, 151, step);
                            s_bar[i].SetTransitionToColor(253, 221, 103, step);
                            s_partBar[i].SetTransitionToColor(253, 221, 103, step);
                            s_splitSign[i].SetTransitionToColor(253, 221, 103, step);
                        }
                        break;
                    case GamePlayState.EnumSegmentScheme.ESS_ANCIENT:
                        if (i == 0)
                        {
                            s_grass[i].SetTransitionToColor(230, 140, 104, step);
                            s_road[i].SetTransitionToColor(109, 85, 126, step);
                            s_bar[i].SetTransitionToColor(255, 248, 111, step);
                            s_partBar[i].SetTransitionToColor(255, 248, 111, step);
                            s_splitSign[i].SetTransitionToColor(255, 248, 111, step);
                        }
                        else
                        {
                            s_grass[i].SetTransitionToColor(249, 184, 88, step);
                            s_road[i].SetTransitionToColor(133, 114, 107, step);
                            s_bar[i].SetTransitionToColor(255, 248, 111, step);
                            s_partBar[i].SetTransitionToColor(255, 248, 111, step);
                            s_splitSign[i].SetTransitionToColor(255, 248, 111, step);
                        }
                        break;
                    case GamePlayState.EnumSegmentScheme.ESS_FINAL_RACE:
                        if (i == 0)
                        {
                            // These hex literals are 0 to 255 channel values, like the decimal
                            // ones used by the other themes.
                            s_grass[i].SetTransitionToColor(0xef, 0x01, 0x50, step);
                            s_road[i].SetTransitionToColor(0x00, 0xba, 0xef, step);
                            s_bar[i].SetTransitionToColor(0xff, 0x01, 0x5d, step);
                            s_partBar[i].SetTransitionToColor(0xff, 0x01, 0x5d, step);
                            s_splitSign[i].SetTransitionToColor(0xff, 0x01, 0x5d, step);
                        }
                        else
                        {
                            s_grass[i].SetTransitionToColor(0xff, 0x01, 0x5d, step);
                            s_road[i].SetTransitionToColor(0x00, 0xed, 0xff, step);
                            s_bar[i].SetTransitionToColor(0xff, 0x01, 0x5d, step);
                            s_partBar[i].SetTransitionToColor(0xff, 0x01, 0x5d, step);
                            s_splitSign[i].SetTransitionToColor(0xff, 0x01, 0x5d, step);
                        }
                        break;
                }
            }
            //MAPBG
            switch (theme)
            {
                // Each backdrop target equals the grass colour that SetColor(theme) copies into
                // s_solidBG for the same theme, so the blended backdrop and the instant one agree.
                case GamePlayState.EnumSegmentScheme.ESS_SEASIDE:
                    s_solidBG.SetTransitionToColor(250, 206, 151, step);
                    break;
                case GamePlayState.EnumSegmentScheme.ESS_NIGHT_CITY:
                    s_solidBG.SetTransitionToColor(27, 182, 172, step);
                    break;
                case GamePlayState.EnumSegmentScheme.ESS_MEADOW:
                    s_solidBG.SetTransitionToColor(127, 248, 127, step);
                    break;
                case GamePlayState.EnumSegmentScheme.ESS_DESERT:
                    s_solidBG.SetTransitionToColor(253, 174, 87, step);
                    break;
                case GamePlayState.EnumSegmentScheme.ESS_MOUNTAINS:
                    s_solidBG.SetTransitionToColor(198, 210, 31, step);
                    break;
                case GamePlayState.EnumSegmentScheme.ESS_FOREST:
                    s_solidBG.SetTransitionToColor(158, 5, 23, step);
                    break;
                case GamePlayState.EnumSegmentScheme.ESS_RESORT:
                    s_solidBG.SetTransitionToColor(248, 128, 74, step);
                    break;
                case GamePlayState.EnumSegmentScheme.ESS_ANCIENT:
                    s_solidBG.SetTransitionToColor(249, 184, 88, step);
                    break;
                case GamePlayState.EnumSegmentScheme.ESS_FINAL_RACE:
                    s_solidBG.SetTransitionToColor(239, 1, 80, step);
                    break;
            }
        }

        /// <summary>
        /// Sets a theme's colours at once. It first fetches images from ResourceManager into every
        /// slot of the static arrays, then colours them. Existing segments still hold the images
        /// they took in InitSegment until InitSegment runs for them again.
        /// </summary>
        public static void SetColor(GamePlayState.EnumSegmentScheme theme)
        {
            for (int i = 0; i < 2; i++)
            {
                s_grass[i] = ResourceManager.GetInstance().GetImage("white8_road.png");
                s_road[i] = ResourceManager.GetInstance().GetImage("white8_road.png");
                s_bar[i] = ResourceManager.GetInstance().GetImage("white8_road.png");
                s_partBar[i] = ResourceManager.GetInstance().GetImage("part_bar.png");
                s_splitSign[i] = ResourceManager.GetInstance().GetImage("lane_divider_02.png");
                switch (theme)
                {
                    case GamePlayState.EnumSegmentScheme.ESS_SEASIDE:
                        if (i == 0)
                        {
                            s_grass[i].SetColor(250, 206, 151);
                            s_road[i].SetColor(76, 53, 91);
                            s_bar[i].SetColor(255, 197, 76);
                            s_partBar[i].SetColor(255, 197, 76);
                            s_splitSign[i].SetColor(255, 197, 76);
                            // Copies the grass colour set just above, so here the backdrop matches
                            // set 0. Other themes copy set 1 in their second branch, after set 1's
                            // grass has been coloured.
                            s_solidBG.SetColor(s_grass[0].GetColor());
                        }
                        else
                        {
                            s_grass[i].SetColor(254, 238, 151);
                            s_road[i].SetColor(125, 67, 97);
                            s_bar[i].SetColor(255, 197, 76);
                            s_partBar[i].SetColor(255, 197, 76);
                            s_splitSign[i].SetColor(255, 197, 76);
                        }
                        break;
                    case GamePlayState.EnumSegmentScheme.ESS_NIGHT_CITY:
                        if (i == 0)
                        {
                            s_grass[i].SetColor(0, 139, 135);
                            s_road[i].SetColor(69, 15, 48);
                            s_bar[i].SetColor(255, 197, 76);
                            s_partBar[i].SetColor(255, 197, 76);
                            s_splitSign[i].SetColor(255, 197, 76);
                        }
                        else
                        {
                            s_grass[i].SetColor(27, 182, 172);
                            s_road[i].SetColor(91, 12, 61);
                            s_bar[i].SetColor(255, 173, 78);
                            s_partBar[i].SetColor(255, 173, 78);
                            s_splitSign[i].SetColor(255, 197, 76);
                            s_solidBG.SetColor(s_grass[1].GetColor());
                        }
                        break;
                    case GamePlayState.EnumSegmentScheme.ESS_MEADOW:
                        if (i == 0)
                        {
                            s_grass[i].SetColor(86, 207, 86);
                            s_road[i].SetColor(57, 36, 72);
                            s_bar[i].SetColor(255, 197, 76);
                            s_partBar[i].SetColor(255, 197, 76);
                            s_splitSign[i].SetColor(255, 197, 76);
                        }
                        else
                        {
                            s_grass[i].SetColor(127, 248, 127);
                            s_road[i].SetColor(69, 46, 86);
                            s_bar[i].SetColor(255, 173, 78);
                            s_partBar[i].SetColor(255, 173, 78);
                            s_splitSign[i].SetColor(255, 197, 76);
                            s_solidBG.SetColor(s_grass[1].GetColor());
                        }
                        break;
                    case GamePlayState.EnumSegmentScheme.ESS_DESERT:
                        if (i == 0)
                        {
                            s_grass[i].SetColor(253, 174, 87);
                            s_road[i].SetColor(72, 75, 102);
                            s_bar[i].SetColor(255, 174, 70);
                            s_partBar[i].SetColor(255, 174, 70);
                            s_solidBG.SetColor(s_grass[0].GetColor());
                        }
                        else
                        {
                            s_grass[i].SetColor(254, 233, 119);
                            s_road[i].SetColor(86, 99, 104);
                            s_bar[i].SetColor(255, 174, 70);
                            s_partBar[i].SetColor(255, 174, 70);
                        }
                        break;
                    case GamePlayState.EnumSegmentScheme.ESS_MOUNTAINS:
                        if (i == 0)
                        {
                            s_grass[i].SetColor(198, 210, 31);
                            s_road[i].SetColor(53, 66, 83);
                            s_bar[i].SetColor(255, 174, 70);
                            s_partBar[i].SetColor(255, 174, 70);
                            s_splitSign[i].SetColor(255, 174, 70);
                            s_solidBG.SetColor(s_grass[0].GetColor());
                        }
                        else
                        {
                            s_grass[i].SetColor(222, 236, 77);
                            s_road[i].SetColor(87, 85, 79);
                            s_bar[i].SetColor(255, 174, 70);
                            s_partBar[i].SetColor(255, 174, 70);
                            s_splitSign[i].SetColor(255, 174, 70);
                        }
                        break;
                    case GamePlayState.EnumSegmentScheme.ESS_FOREST:
                        if (i == 0)
                        {
                            s_grass[i].SetColor(158, 5, 23);
                            s_road[i].SetColor(39, 91, 110);
                            s_bar[i].SetColor(255, 174, 70);
                            s_partBar[i].SetColor(234, 207, 81);
                            s_splitSign[i].SetColor(234, 207, 81);
                            s_solidBG.SetColor(s_grass[0].GetColor());
                        }
                        else
                        {
                            s_grass[i].SetColor(212, 57, 15);
                            s_road[i].SetColor(23, 115, 122);
                            s_bar[i].SetColor(255, 174, 70);
                            s_partBar[i].SetColor(234, 207, 81);
                            s_splitSign[i].SetColor(234, 207, 81);
                        }
                        break;
                    case GamePlayState.EnumSegmentScheme.ESS_RESORT:
                        if (i == 0)
                        {
                            s_grass[i].SetColor(222, 89, 69);
                            s_road[i].SetColor(83, 67, 152);
                            s_bar[i].SetColor(253, 221, 103);
                            s_partBar[i].SetColor(253, 221, 103);
                            s_splitSign[i].SetColor(253, 221, 103);
                        }
                        else
                        {
                            s_grass[i].SetColor(248, 128, 74);
                            s_road[i].SetColor(111, 91, 151);
                            s_bar[i].SetColor(253, 221, 103);
                            s_partBar[i].SetColor(253, 221, 103);
                            s_splitSign[i].SetColor(253, 221, 103);
                            s_solidBG.SetColor(s_grass[1].GetColor());
                        }
                        break;
                    case GamePlayState.EnumSegmentScheme.ESS_ANCIENT:
                        if (i == 0)
                        {
                            s_grass[i].SetColor(230, 140, 104);
                            s_road[i].SetColor(109, 85, 126);
                            s_bar[i].SetColor(255, 248, 111);
                            s_partBar[i].SetColor(255, 248, 111);
                            s_splitSign[i].SetColor(255, 248, 111);
                        }
                        else
                        {
                            s_grass[i].SetColor(249, 184, 88);
                            s_road[i].SetColor(133, 114, 107);
                            s_bar[i].SetColor(255, 248, 111);
                            s_partBar[i].SetColor(255, 248, 111);
                            s_splitSign[i].SetColor(255, 248, 111);
                            s_solidBG.SetColor(s_grass[1].GetColor());
                        }
                        break;
                    case GamePlayState.EnumSegmentScheme.ESS_FINAL_RACE:
                        if (i == 0)
                        {
                            s_grass[i].SetColor(0xef, 0x01, 0x50);
                            s_road[i].SetColor(0x00, 0xba, 0xef);
                            s_bar[i].SetColor(0xff, 0x01, 0x5d);
                            s_partBar[i].SetColor(0xff, 0x01, 0x5d);
                            s_splitSign[i].SetColor(0xff, 0x01, 0x5d);
                            s_solidBG.SetColor(s_grass[0].GetColor());
                        }
                        else
                        {
                            s_grass[i].SetColor(0xff, 0x01, 0x5d);
                            s_road[i].SetColor(0x00, 0xed, 0xff);
                            s_bar[i].SetColor(0xff, 0x01, 0x5d);
                            s_partBar[i].SetColor(0xff, 0x01, 0x5d);
                            s_splitSign[i].SetColor(0xff, 0x01, 0x5d);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Loads the shared images on the first call only, detected by s_road being null, and
        /// recolours them for the theme on every call. It must run before any segment is
        /// constructed and before either SetColor overload is used.
        /// </summary>
        public static void CreateCommonGfx(GamePlayState.EnumSegmentScheme theme)
        {
            if (s_road == null)
            {
                s_waterEdgeBottom = new Image[3];
                s_waterEdgeTop = new Image[3];
                s_waterMiddle = new Image[4];

                s_waterCornerBottom = null;
                s_waterCornerTop = null;
                s_waterEnd = null;

                s_road = new Image[2];
                s_grass = new Image[2];
                s_bar = new Image[2];
                s_partBar = new Image[2];
                s_splitSign = new Image[2];
                // Placeholder for collected items: ECCT_UNKNOWN collision plus the animation named
                // empty from the fancies container.
                s_emptyAnim = new AnimWrapper();
                s_emptyAnim.m_collisionType = CarCollisionType.ECCT_UNKNOWN;
                s_emptyAnim.m_animation = GamePlayState.GetInstance().GetFanciesContainer().GetAnimbject("empty");

                // The top corner and top edges are the bottom files flipped horizontally.
                s_waterCornerBottom = ResourceManager.GetInstance().GetImage("water_corner.png");
                s_waterCornerTop = ResourceManager.GetInstance().GetImage("water_corner.png");
                s_waterCornerTop.FlipHorizontal();

                s_waterEdgeBottom[0] = ResourceManager.GetInstance().GetImage("water_edge_a.png");
                s_waterEdgeBottom[1] = ResourceManager.GetInstance().GetImage("water_edge_b.png");
                s_waterEdgeBottom[2] = ResourceManager.GetInstance().GetImage("water_edge_c.png");

                s_waterEdgeTop[0] = ResourceManager.GetInstance().GetImage("water_edge_a.png");
                s_waterEdgeTop[0].FlipHorizontal();
                s_waterEdgeTop[1] = ResourceManager.GetInstance().GetImage("water_edge_b.png");
                s_waterEdgeTop[1].FlipHorizontal();
                s_waterEdgeTop[2] = ResourceManager.GetInstance().GetImage("water_edge_c.png");
                s_waterEdgeTop[2].FlipHorizontal();

                s_waterMiddle[0] = ResourceManager.GetInstance().GetImage("water_middle01.png");
                s_waterMiddle[1] = ResourceManager.GetInstance().GetImage("water_middle02.png");
                s_waterMiddle[2] = ResourceManager.GetInstance().GetImage("water_middle03.png");
                s_waterMiddle[3] = ResourceManager.GetInstance().GetImage("water_middle04.png");

                s_waterEnd = ResourceManager.GetInstance().GetImage("water_end.png");

                // Backdrop image, prescaled 64 by 10. OnRenderSolidGrass later changes its
                // vertical scale.
                s_solidBG = ResourceManager.GetInstance().GetImage("white8_road.png");
                s_solidBG.SetScaleX(64);
                s_solidBG.SetScaleY(10);

                // Initial images for each set. SetColor(theme) below fetches them again and
                // colours them.
                for (int i = 0; i < 2; i++)
                {
                    s_grass[i] = ResourceManager.GetInstance().GetImage("white8_road.png");
                    s_road[i] = ResourceManager.GetInstance().GetImage("white8_road.png");
                    s_bar[i] = ResourceManager.GetInstance().GetImage("white8_road.png");
                    s_partBar[i] = ResourceManager.GetInstance().GetImage("part_bar.png");
                    s_splitSign[i] = ResourceManager.GetInstance().GetImage("lane_divider_02.png");
                }
            }
            // Runs on every call, so a later call with another theme recolours without reloading
            // the water tiles.
            SetColor(theme);
        }

        /// <summary>
        /// Projects the segment's ends for this frame. The near end uses the near half width; the
        /// far end adds dx and uses the far half width. Must run before OnRender, the grass and
        /// water drawing, and the water check in CheckCollision.
        /// </summary>
        public void OnUpdate(float dt, Vector3 renderOffset, Vector3 dx, float zOffset)
        {
            // Kept for car rendering, which shifts each car by m_dx.X in proportion to how far
            // along the segment it is.
            m_dx.X = dx.X;
            m_dx.Y = dx.Y;
            m_dx.Z = dx.Z;

            m_outP0 = Globals.s_camera.TransformPoint(m_p0 + renderOffset, m_lastRoadHalfWidth);
            // Read straight after projecting p0, so each scale is paired with the point projected
            // just before it.
            m_scale0 = Globals.s_camera.GetScale();

            m_outP1 = Globals.s_camera.TransformPoint(m_p1 + renderOffset + dx, m_currentRaodHalfWidth);
            m_scale1 = Globals.s_camera.GetScale();

            // Pixels per world unit at each end. Example: a near world half width of 300 that
            // projects to Z = 120 gives 0.4. This value sizes roadside objects and is interpolated
            // for car sizes.
            m_objScale0 = m_outP0.Z / m_lastRoadHalfWidth;
            m_objScale1 = m_outP1.Z / m_currentRaodHalfWidth;

            m_renderOffset = renderOffset;
        }
        /// <summary>
        /// Edge bars of the left branch of a split road. One bar sits at the outer left edge, and
        /// one at the branch's inner edge, X - Z * 0.14285715, one seventh of the projected half
        /// width left of centre. Each bar is 20 units times the end's scale and s_roadWidth, so it
        /// narrows with distance.
        /// </summary>
        private void OnRenderBordersLeft()
        {
            float barWidth0 = 20.0f * m_scale0 * Road.s_roadWidth;
            float barWidth1 = 20.0f * m_scale1 * Road.s_roadWidth;

            s_tl.X = m_outP1.X - m_outP1.Z;
            s_tl.Y = m_outP1.Y;
            s_tr.X = m_outP1.X - m_outP1.Z + barWidth1;
            s_tr.Y = m_outP1.Y;
            s_bl.X = m_outP0.X - m_outP0.Z;
            s_bl.Y = m_outP0.Y;
            s_br.X = m_outP0.X - m_outP0.Z + barWidth0;
            s_br.Y = m_outP0.Y;
            m_bar.OnRender(s_tl, s_tr, s_bl, s_br);

            // The Y values are pushed half a unit outward at each end, so this bar overlaps the
            // bars of the neighbouring segments.
            s_tl.X = m_outP1.X - m_outP1.Z * 0.14285715f;
            s_tl.Y = m_outP1.Y - 0.5f;
            s_tr.X = m_outP1.X - m_outP1.Z * 0.14285715f + barWidth1;
            s_tr.Y = m_outP1.Y - 0.5f;
            s_bl.X = m_outP0.X - m_outP0.Z * 0.14285715f;
            s_bl.Y = m_outP0.Y + 0.5f;
            s_br.X = m_outP0.X - m_outP0.Z * 0.14285715f + barWidth0;
            s_br.Y = m_outP0.Y + 0.5f;
            m_bar.OnRender(s_tl, s_tr, s_bl, s_br);
        }

        /// <summary>
        /// Mirror of OnRenderBordersLeft for the right branch: the bars grow leftward from the
        /// outer right edge and from X + Z * 0.14285715.
        /// </summary>
        private void OnRenderBordersRight()
        {
            float barWidth0 = 20.0f * m_scale0 * Road.s_roadWidth;
            float barWidth1 = 20.0f * m_scale1 * Road.s_roadWidth;


            s_tl.X = m_outP1.X + m_outP1.Z;
            s_tl.Y = m_outP1.Y;
            s_tr.X = m_outP1.X + m_outP1.Z - barWidth1;
            s_tr.Y = m_outP1.Y;
            s_bl.X = m_outP0.X + m_outP0.Z;
            s_bl.Y = m_outP0.Y;
            s_br.X = m_outP0.X + m_outP0.Z - barWidth0;
            s_br.Y = m_outP0.Y;
            m_bar.OnRender(s_tl, s_tr, s_bl, s_br);

            s_tl.X = m_outP1.X + m_outP1.Z * 0.14285715f;
            s_tl.Y = m_outP1.Y - 0.5f;
            s_tr.X = m_outP1.X + m_outP1.Z * 0.14285715f - barWidth1;
            s_tr.Y = m_outP1.Y - 0.5f;
            s_bl.X = m_outP0.X + m_outP0.Z * 0.14285715f;
            s_bl.Y = m_outP0.Y + 0.5f;
            s_br.X = m_outP0.X + m_outP0.Z * 0.14285715f - barWidth0;
            s_br.Y = m_outP0.Y + 0.5f;
            m_bar.OnRender(s_tl, s_tr, s_bl, s_br);
        }

        /// <summary>
        /// Draws one side's water strip for m_water, which must hold a single-side value;
        /// OnRenderBorders splits the combined values. Tiles start beyond the road edge and march
        /// outward one tile at a time. Each tile is as wide as the corner image times the end's
        /// scale and s_roadWidth, so the strip follows the road's perspective.
        /// </summary>
        private void OnRenderWater()
        {
            float baseX0;
            float baseX1;

            // On-screen tile width at the near and far ends. Both use the corner image's width, so
            // every tile is laid out at that width.
            float lineLen0 = (m_scale0 * s_waterCornerBottom.GetWidth() * Road.s_roadWidth);
            float lineLen1 = (m_scale1 * s_waterCornerBottom.GetWidth() * Road.s_roadWidth);

            switch (m_water)
            {
                //LEFT SIDE
                case GamePlayState.EnumWaterPosition.EWP_LEFT_BEGIN:
                    {
                        // Start point left of the road edge, pushed out by the far half width plus
                        // 250000, scaled separately at each end.
                        baseX0 = m_outP0.X - m_outP0.Z - m_scale0 * (m_currentRaodHalfWidth + 250000);
                        baseX1 = m_outP1.X - m_outP1.Z - m_scale1 * (m_currentRaodHalfWidth + 250000);

                        s_tl.X = baseX1;
                        s_tl.Y = m_outP1.Y;
                        s_bl.X = baseX0;
                        s_bl.Y = m_outP0.Y;

                        baseX0 -= lineLen0;
                        baseX1 -= lineLen1;

                        s_tr.X = baseX1;
                        s_tr.Y = m_outP1.Y;
                        s_br.X = baseX0;
                        s_br.Y = m_outP0.Y;

                        // Corner tile first, then 15 edge tiles cycling through the three edge
                        // variants, each one tile further left.
                        s_waterCornerBottom.OnRender(s_tl, s_tr, s_bl, s_br);

                        for (int i = 0; i < 15; i++)
                        {
                            s_tl.X = baseX1;
                            s_tl.Y = m_outP1.Y;
                            s_bl.X = baseX0;
                            s_bl.Y = m_outP0.Y;

                            baseX0 -= lineLen0;
                            baseX1 -= lineLen1;

                            s_tr.X = baseX1;
                            s_tr.Y = m_outP1.Y;
                            s_br.X = baseX0;
                            s_br.Y = m_outP0.Y;

                            s_waterEdgeBottom[i % s_waterEdgeBottom.Length].OnRender(s_tl, s_tr, s_bl, s_br, false);
                        }
                        break;
                    }
                case GamePlayState.EnumWaterPosition.EWP_LEFT_MIDDLE:
                    {
                        // Middle stretch: the flipped water end tile, then three middle tiles,
                        // then five tiles of 20 tile widths each using the fourth middle image.
                        baseX0 = m_outP0.X - m_outP0.Z - m_scale0 * (m_currentRaodHalfWidth + 250000);
                        baseX1 = m_outP1.X - m_outP1.Z - m_scale1 * (m_currentRaodHalfWidth + 250000);

                        // Here the corners nearer the road are the right-hand ones, tr and br, so
                        // the tile's right side faces the road.
                        s_tr.X = baseX1;
                        s_tr.Y = m_outP1.Y;
                        s_br.X = baseX0;
                        s_br.Y = m_outP0.Y;

                        baseX0 -= lineLen0;
                        baseX1 -= lineLen1;

                        s_tl.X = baseX1;
                        s_tl.Y = m_outP1.Y;
                        s_bl.X = baseX0;
                        s_bl.Y = m_outP0.Y;
                        // s_waterEnd is shared, so the vertical flip is undone straight after
                        // drawing. Otherwise the right side and later frames would draw it
                        // flipped.
                        s_waterEnd.FlipVertical();

                        s_waterEnd.OnRender(s_tl, s_tr, s_bl, s_br);
                        s_waterEnd.FlipVertical();

                        for (int i = 0; i < 3; i++)
                        {
                            s_tl.X = baseX1;
                            s_tl.Y = m_outP1.Y;
                            s_bl.X = baseX0;
                            s_bl.Y = m_outP0.Y;

                            baseX0 -= lineLen0;
                            baseX1 -= lineLen1;

                            s_tr.X = baseX1;
                            s_tr.Y = m_outP1.Y;
                            s_br.X = baseX0;
                            s_br.Y = m_outP0.Y;

                            s_waterMiddle[i].OnRender(s_tl, s_tr, s_bl, s_br, false);
                        }
                        // Each of these tiles spans 20 tile widths.
                        for (int i = 0; i < 5; i++)
                        {
                            s_tr.X = baseX1;
                            s_tr.Y = m_outP1.Y;
                            s_br.X = baseX0;
                            s_br.Y = m_outP0.Y;

                            baseX0 -= lineLen0 * 20;
                            baseX1 -= lineLen1 * 20;

                            s_tl.X = baseX1;
                            s_tl.Y = m_outP1.Y;
                            s_bl.X = baseX0;
                            s_bl.Y = m_outP0.Y;

                            s_waterMiddle[3].OnRender(s_tl, s_tr, s_bl, s_br);
                        }
                        break;
                    }
                case GamePlayState.EnumWaterPosition.EWP_LEFT_END:
                    {
                        // Same layout as the begin case, but with the top corner and the first top
                        // edge image for all 15 tiles.
                        baseX0 = m_outP0.X - m_outP0.Z - m_scale0 * (m_currentRaodHalfWidth + 250000);
                        baseX1 = m_outP1.X - m_outP1.Z - m_scale1 * (m_currentRaodHalfWidth + 250000);

                        s_tl.X = baseX1;
                        s_tl.Y = m_outP1.Y;
                        s_bl.X = baseX0;
                        s_bl.Y = m_outP0.Y;

                        baseX0 -= lineLen0;
                        baseX1 -= lineLen1;

                        s_tr.X = baseX1;
                        s_tr.Y = m_outP1.Y;
                        s_br.X = baseX0;
                        s_br.Y = m_outP0.Y;

                        s_waterCornerTop.OnRender(s_tl, s_tr, s_bl, s_br);

                        for (int i = 0; i < 15; i++)
                        {
                            s_tl.X = baseX1;
                            s_tl.Y = m_outP1.Y;
                            s_bl.X = baseX0;
                            s_bl.Y = m_outP0.Y;

                            baseX0 -= lineLen0;
                            baseX1 -= lineLen1;

                            s_tr.X = baseX1;
                            s_tr.Y = m_outP1.Y;
                            s_br.X = baseX0;
                            s_br.Y = m_outP0.Y;

                            s_waterEdgeTop[0].OnRender(s_tl, s_tr, s_bl, s_br, false);
                        }
                        break;
                    }
                //RIGHT SIDE
                case GamePlayState.EnumWaterPosition.EWP_RIGHT_BEGIN:
                    {
                        // The right side mirrors the left: the start lies right of the edge, and
                        // every step adds the tile width instead of subtracting it.
                        baseX0 = m_outP0.X + m_outP0.Z + m_scale0 * (m_currentRaodHalfWidth + 250000);
                        baseX1 = m_outP1.X + m_outP1.Z + m_scale1 * (m_currentRaodHalfWidth + 250000);

                        s_tl.X = baseX1;
                        s_tl.Y = m_outP1.Y;
                        s_bl.X = baseX0;
                        s_bl.Y = m_outP0.Y;

                        baseX0 += lineLen0;
                        baseX1 += lineLen1;

                        s_tr.X = baseX1;
                        s_tr.Y = m_outP1.Y;
                        s_br.X = baseX0;
                        s_br.Y = m_outP0.Y;

                        s_waterCornerBottom.OnRender(s_tl, s_tr, s_bl, s_br, false);

                        for (int i = 0; i < 15; i++)
                        {
                            s_tl.X = baseX1;
                            s_tl.Y = m_outP1.Y;
                            s_bl.X = baseX0;
                            s_bl.Y = m_outP0.Y;

                            baseX0 += lineLen0;
                            baseX1 += lineLen1;

                            s_tr.X = baseX1;
                            s_tr.Y = m_outP1.Y;
                            s_br.X = baseX0;
                            s_br.Y = m_outP0.Y;

                            // i % 3 cycles the three bottom edge variants, as i % Length does on
                            // the left.
                            s_waterEdgeBottom[i % 3].OnRender(s_tl, s_tr, s_bl, s_br, false);
                        }
                        break;
                    }
                case GamePlayState.EnumWaterPosition.EWP_RIGHT_MIDDLE:
                    {
                        baseX0 = m_outP0.X + m_outP0.Z + m_scale0 * (m_currentRaodHalfWidth + 250000);
                        baseX1 = m_outP1.X + m_outP1.Z + m_scale1 * (m_currentRaodHalfWidth + 250000);

                        s_tl.X = baseX1;
                        s_tl.Y = m_outP1.Y;
                        s_bl.X = baseX0;
                        s_bl.Y = m_outP0.Y;

                        baseX0 += lineLen0;
                        baseX1 += lineLen1;

                        s_tr.X = baseX1;
                        s_tr.Y = m_outP1.Y;
                        s_br.X = baseX0;
                        s_br.Y = m_outP0.Y;

                        s_waterEnd.OnRender(s_tl, s_tr, s_bl, s_br);

                        for (int i = 0; i < 3; i++)
                        {
                            s_tl.X = baseX1;
                            s_tl.Y = m_outP1.Y;
                            s_bl.X = baseX0;
                            s_bl.Y = m_outP0.Y;

                            baseX0 += lineLen0;
                            baseX1 += lineLen1;

                            s_tr.X = baseX1;
                            s_tr.Y = m_outP1.Y;
                            s_br.X = baseX0;
                            s_br.Y = m_outP0.Y;

                            s_waterMiddle[i].OnRender(s_tl, s_tr, s_bl, s_br, false);
                        }
                        for (int i = 0; i < 5; i++)
                        {
                            s_tl.X = baseX1;
                            s_tl.Y = m_outP1.Y;
                            s_bl.X = baseX0;
                            s_bl.Y = m_outP0.Y;

                            baseX0 += lineLen0 * 20;
                            baseX1 += lineLen1 * 20;

                            s_tr.X = baseX1;
                            s_tr.Y = m_outP1.Y;
                            s_br.X = baseX0;
                            s_br.Y = m_outP0.Y;

                            s_waterMiddle[3].OnRender(s_tl, s_tr, s_bl, s_br);
                        }
                        break;
                    }
                case GamePlayState.EnumWaterPosition.EWP_RIGHT_END:
                    {
                        baseX0 = m_outP0.X + m_outP0.Z + m_scale0 * (m_currentRaodHalfWidth + 250000);
                        baseX1 = m_outP1.X + m_outP1.Z + m_scale1 * (m_currentRaodHalfWidth + 250000);

                        s_tl.X = baseX1;
                        s_tl.Y = m_outP1.Y;
                        s_bl.X = baseX0;
                        s_bl.Y = m_outP0.Y;

                        baseX0 += lineLen0;
                        baseX1 += lineLen1;

                        s_tr.X = baseX1;
                        s_tr.Y = m_outP1.Y;
                        s_br.X = baseX0;
                        s_br.Y = m_outP0.Y;

                        s_waterCornerTop.OnRender(s_tl, s_tr, s_bl, s_br);

                        for (int i = 0; i < 15; i++)
                        {
                            s_tl.X = baseX1;
                            s_tl.Y = m_outP1.Y;
                            s_bl.X = baseX0;
                            s_bl.Y = m_outP0.Y;

                            baseX0 += lineLen0;
                            baseX1 += lineLen1;

                            s_tr.X = baseX1;
                            s_tr.Y = m_outP1.Y;
                            s_br.X = baseX0;
                            s_br.Y = m_outP0.Y;

                            s_waterEdgeTop[i % s_waterEdgeTop.Length].OnRender(s_tl, s_tr, s_bl, s_br, false);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Draws the outer edge bars on both sides, then any water. Only the far-end Y is lifted by
        /// half a unit here.
        /// </summary>
        private void OnRenderBorders()
        {
            float barWidth0 = 20.0f * m_scale0 * Road.s_roadWidth;
            float barWidth1 = 20.0f * m_scale1 * Road.s_roadWidth;
            float yoff = m_outP1.Y - 0.5f;

            s_tl.X = m_outP1.X - m_outP1.Z;
            s_tl.Y = yoff;
            s_tr.X = m_outP1.X - m_outP1.Z + barWidth1;
            s_tr.Y = yoff;
            s_bl.X = m_outP0.X - m_outP0.Z;
            s_bl.Y = m_outP0.Y;
            s_br.X = m_outP0.X - m_outP0.Z + barWidth0;
            s_br.Y = m_outP0.Y;
            m_bar.OnRender(s_tl, s_tr, s_bl, s_br);

            s_tl.X = m_outP1.X + m_outP1.Z;
            s_tl.Y = yoff;
            s_tr.X = m_outP1.X + m_outP1.Z - barWidth1;
            s_tr.Y = yoff;
            s_bl.X = m_outP0.X + m_outP0.Z;
            s_bl.Y = m_outP0.Y;
            s_br.X = m_outP0.X + m_outP0.Z - barWidth0;
            s_br.Y = m_outP0.Y;
            m_bar.OnRender(s_tl, s_tr, s_bl, s_br);

            // Combined values are drawn as two single-side passes. m_water is restored afterwards
            // because CheckCollision and later frames read it.
            switch (m_water)
            {
                case GamePlayState.EnumWaterPosition.EWP_LEFT_AND_RIGHT_BEGIN:
                    m_water = GamePlayState.EnumWaterPosition.EWP_LEFT_BEGIN;
                    OnRenderWater();
                    m_water = GamePlayState.EnumWaterPosition.EWP_RIGHT_BEGIN;
                    OnRenderWater();
                    m_water = GamePlayState.EnumWaterPosition.EWP_LEFT_AND_RIGHT_BEGIN;
                    break;
                case GamePlayState.EnumWaterPosition.EWP_LEFT_AND_RIGHT_MIDDLE:
                    m_water = GamePlayState.EnumWaterPosition.EWP_LEFT_MIDDLE;
                    OnRenderWater();
                    m_water = GamePlayState.EnumWaterPosition.EWP_RIGHT_MIDDLE;
                    OnRenderWater();
                    m_water = GamePlayState.EnumWaterPosition.EWP_LEFT_AND_RIGHT_MIDDLE;
                    break;
                case GamePlayState.EnumWaterPosition.EWP_LEFT_AND_RIGHT_END:
                    m_water = GamePlayState.EnumWaterPosition.EWP_LEFT_END;
                    OnRenderWater();
                    m_water = GamePlayState.EnumWaterPosition.EWP_RIGHT_END;
                    OnRenderWater();
                    m_water = GamePlayState.EnumWaterPosition.EWP_LEFT_AND_RIGHT_END;
                    break;
                default:
                    // Single-side values go straight to OnRenderWater; EWP_NONE draws nothing.
                    if (m_water != GamePlayState.EnumWaterPosition.EWP_NONE)
                    {
                        OnRenderWater();
                    }
                    break;
            }
        }

        /// <summary>
        /// Draws lane divider bars, each 10 units wide times the end's scale. When the near and far
        /// kinds have the same lane count, bars sit at whole lane steps from the left edge.
        /// Otherwise they are laid out around the narrower road: centred when the lane-count
        /// difference is even, stepping in from both edges when it is odd.
        /// </summary>
        private void OnRenderLanes()
        {
            //ok, only barly but it works
            if (RoadLanes(m_roadKind) == RoadLanes(m_lastRoadKind))
            {
                //px - width of lane bar - 10.f just for one line - it is a strong and answerable parameter
                float barWidth0 = 10.0f * m_scale0 * Road.s_roadWidth;
                float barWidth1 = 10.0f * m_scale1 * Road.s_roadWidth;

                //gorizontal widths
                float numberOfLinesM1 = RoadLanes(m_roadKind);
                // Screen width of one lane at each end: the world lane width times that end's
                // object scale.
                float laneWidthStep0 = Road.s_laneWidth * m_objScale0;
                float laneWidthStep1 = Road.s_laneWidth * m_objScale1;

                //cance obj position
                float xOffsetM0 = m_outP0.X - m_outP0.Z - barWidth0 / 2.0f;
                // Starting half a bar left of the left edge centres every bar drawn after a
                // whole-lane step on a lane boundary.
                float xOffsetM1 = m_outP1.X - m_outP1.Z - barWidth1 / 2.0f;

                float yOff0 = m_outP0.Y;
                float yOff1 = m_outP1.Y - 0.5f;
                // Split branches draw only the dividers of their live half, then return.
                if (m_roadKind == GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_LEFT || m_roadKind == GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_RIGHT)
                {
                    if (m_roadKind == GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_LEFT)
                    {
                        s_tl.X = xOffsetM1;
                        s_tl.Y = m_outP1.Y;
                        s_tr.X = xOffsetM1 + barWidth1;
                        s_tr.Y = m_outP1.Y;
                        s_bl.X = xOffsetM0;
                        s_bl.Y = m_outP0.Y;
                        s_br.X = xOffsetM0 + barWidth0;
                        s_br.Y = m_outP0.Y;
                        s_br.X = xOffsetM0 + barWidth0;
                        s_br.Y = m_outP0.Y;
                        // 7 halves to 3.5, so the loop below runs (int)3.5 - 1 = 2 times. It puts
                        // bars one and two lane steps from the left edge, between lanes 0, 1 and
                        // 2.
                        numberOfLinesM1 /= 2;

                        for (int i = 0; i < (int)numberOfLinesM1 - 1; ++i)
                        {
                            xOffsetM0 += laneWidthStep0;
                            xOffsetM1 += laneWidthStep1;

                            s_tl.X = xOffsetM1;
                            s_tl.Y = yOff1;
                            s_tr.X = xOffsetM1 + barWidth1;
                            s_tr.Y = yOff1;
                            s_bl.X = xOffsetM0;
                            s_bl.Y = yOff0;
                            s_br.X = xOffsetM0 + barWidth0;
                            s_br.Y = yOff0;

                            m_partBar.OnRender(s_tl, s_tr, s_bl, s_br);
                        }
                    }
                    else
                    {
                        s_tl.X = xOffsetM1;
                        s_tl.Y = m_outP1.Y;
                        s_tr.X = xOffsetM1 + barWidth1;
                        s_tr.Y = m_outP1.Y;
                        s_bl.X = xOffsetM0;
                        s_bl.Y = m_outP0.Y;
                        s_br.X = xOffsetM0 + barWidth0;
                        s_br.Y = m_outP0.Y;
                        s_br.X = xOffsetM0 + barWidth0;
                        s_br.Y = m_outP0.Y;

                        // Jumps 3.5 - 0.5 = 3 lane steps and then one more. With i taking 3, 4 and
                        // 5, the bars land 5, 6 and 7 lane steps from the left edge.
                        xOffsetM0 += laneWidthStep0 * numberOfLinesM1 / 2 - laneWidthStep0 / 2;
                        xOffsetM1 += laneWidthStep1 * numberOfLinesM1 / 2 - laneWidthStep1 / 2;

                        xOffsetM0 += laneWidthStep0;
                        xOffsetM1 += laneWidthStep1;

                        for (int i = (int)numberOfLinesM1 / 2; i < numberOfLinesM1 - 1; ++i)
                        {
                            xOffsetM0 += laneWidthStep0;
                            xOffsetM1 += laneWidthStep1;

                            s_tl.X = xOffsetM1;
                            s_tl.Y = yOff1;
                            s_tr.X = xOffsetM1 + barWidth1;
                            s_tr.Y = yOff1;
                            s_bl.X = xOffsetM0;
                            s_bl.Y = yOff0;
                            s_br.X = xOffsetM0 + barWidth0;
                            s_br.Y = yOff0;

                            m_partBar.OnRender(s_tl, s_tr, s_bl, s_br);
                        }
                    }
                    return;
                }
                //first render left then right
                s_tl.X = xOffsetM1;
                s_tl.Y = yOff1;
                s_tr.X = xOffsetM1 + barWidth1;
                s_tr.Y = yOff1;
                s_bl.X = xOffsetM0;
                s_bl.Y = m_outP0.Y;
                s_br.X = xOffsetM0 + barWidth0;
                s_br.Y = m_outP0.Y;

                // Separator road: bars at steps 1 and 2, then a pair at steps 3 and 4 beside the
                // centre, then steps 5 and 6. The centre pair uses m_partBar when coming from a
                // plain 7-lane road and the solid m_bar otherwise.
                if(m_roadKind == GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_WITH_SEPARATOR)
                {
                    for (int i = 0; i < (int)numberOfLinesM1 / 2 - 1; ++i)
                    {
                        xOffsetM0 += laneWidthStep0;
                        xOffsetM1 += laneWidthStep1;

                        s_tl.X = xOffsetM1;
                        s_tl.Y = yOff1;
                        s_tr.X = xOffsetM1 + barWidth1;
                        s_tr.Y = yOff1;
                        s_bl.X = xOffsetM0;
                        s_bl.Y = yOff0;
                        s_br.X = xOffsetM0 + barWidth0;
                        s_br.Y = yOff0;

                        m_partBar.OnRender(s_tl, s_tr, s_bl, s_br);
                    }
                    if(m_lastRoadKind == GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7)
                    {
                        xOffsetM0 += laneWidthStep0;
                        xOffsetM1 += laneWidthStep1;

                        s_tl.X = xOffsetM1;
                        s_tl.Y = yOff1;
                        s_tr.X = xOffsetM1 + barWidth1;
                        s_tr.Y = yOff1;
                        s_bl.X = xOffsetM0;
                        s_bl.Y = yOff0;
                        s_br.X = xOffsetM0 + barWidth0;
                        s_br.Y = yOff0;

                        m_partBar.OnRender(s_tl, s_tr, s_bl, s_br);

                        xOffsetM0 += laneWidthStep0;
                        xOffsetM1 += laneWidthStep1;

                        s_tl.X = xOffsetM1;
                        s_tl.Y = yOff1;
                        s_tr.X = xOffsetM1 + barWidth1;
                        s_tr.Y = yOff1;
                        s_bl.X = xOffsetM0;
                        s_bl.Y = yOff0;
                        s_br.X = xOffsetM0 + barWidth0;
                        s_br.Y = yOff0;

                        m_partBar.OnRender(s_tl, s_tr, s_bl, s_br);
                    }
                    else
                    {
                        xOffsetM0 += laneWidthStep0;
                        xOffsetM1 += laneWidthStep1;

                        s_tl.X = xOffsetM1;
                        s_tl.Y = yOff1;
                        s_tr.X = xOffsetM1 + barWidth1;
                        s_tr.Y = yOff1;
                        s_bl.X = xOffsetM0;
                        s_bl.Y = yOff0;
                        s_br.X = xOffsetM0 + barWidth0;
                        s_br.Y = yOff0;

                        m_bar.OnRender(s_tl, s_tr, s_bl, s_br);

                        xOffsetM0 += laneWidthStep0;
                        xOffsetM1 += laneWidthStep1;

                        s_tl.X = xOffsetM1;
                        s_tl.Y = yOff1;
                        s_tr.X = xOffsetM1 + barWidth1;
                        s_tr.Y = yOff1;
                        s_bl.X = xOffsetM0;
                        s_bl.Y = yOff0;
                        s_br.X = xOffsetM0 + barWidth0;
                        s_br.Y = yOff0;

                        m_bar.OnRender(s_tl, s_tr, s_bl, s_br);
                    }
                    // Starts at 7 / 2 + 2 - 1 = 4, so i takes 4 and 5 and draws the bars at steps
                    // 5 and 6.
                    for (int i = (int)numberOfLinesM1 / 2 + 2 - 1; i < numberOfLinesM1 - 1; ++i)
                    {
                        xOffsetM0 += laneWidthStep0;
                        xOffsetM1 += laneWidthStep1;

                        s_tl.X = xOffsetM1;
                        s_tl.Y = yOff1;
                        s_tr.X = xOffsetM1 + barWidth1;
                        s_tr.Y = yOff1;
                        s_bl.X = xOffsetM0;
                        s_bl.Y = yOff0;
                        s_br.X = xOffsetM0 + barWidth0;
                        s_br.Y = yOff0;

                        m_partBar.OnRender(s_tl, s_tr, s_bl, s_br);
                    }

                    return;
                }

                // Plain roads get one bar fewer than the lane count. Example: 5 lanes give bars at
                // 1, 2, 3 and 4 lane steps from the left edge.
                for (int i = 0; i < (int)numberOfLinesM1 - 1; ++i)
                {
                    xOffsetM0 += laneWidthStep0;
                    xOffsetM1 += laneWidthStep1;

                    s_tl.X = xOffsetM1;
                    s_tl.Y = yOff1;
                    s_tr.X = xOffsetM1 + barWidth1;
                    s_tr.Y = yOff1;
                    s_bl.X = xOffsetM0;
                    s_bl.Y = yOff0;
                    s_br.X = xOffsetM0 + barWidth0;
                    s_br.Y = yOff0;

                    m_partBar.OnRender(s_tl, s_tr, s_bl, s_br);
                }
            }
            else
            {
                // Lane-count difference between the near and far kinds; its parity picks one of
                // the two layouts below.
                int lineDiff = System.Math.Abs(GetLanesNumber(m_lastRoadKind) - GetLanesNumber(m_roadKind));
                //UGLY SKETCH AS USUALLY (C)
                //Soon it will be beautiful :) (still (c))
                if (lineDiff % 2 == 0)
                {
                    float barWidth0 = 10.0f * m_scale0 * Road.s_roadWidth;
                    float barWidth1 = 10.0f * m_scale1 * Road.s_roadWidth;

                    //gorizontal widths
                    float numberOfLinesM1 = RoadLanes(m_roadKind) < RoadLanes(m_lastRoadKind) ? RoadLanes(m_roadKind) : RoadLanes(m_lastRoadKind);
                    float laneWidthStep0 = Road.s_laneWidth * m_objScale0;
                    float laneWidthStep1 = Road.s_laneWidth * m_objScale1;

                    int halfLinesNumber = lineDiff / 2;

                    //cance obj position
                    float xOffsetM0 = m_outP0.X - ((numberOfLinesM1 / 2.0f) * laneWidthStep0) - barWidth0 / 2.0f - laneWidthStep0;
                    float xOffsetM1 = m_outP1.X - ((numberOfLinesM1 / 2.0f) * laneWidthStep1) - barWidth1 / 2.0f - laneWidthStep1;

                    float yOff0 = m_outP0.Y;
                    // This layout does not lift the far end by half a unit.
                    float yOff1 = m_outP1.Y;

                    s_tl.X = xOffsetM1;
                    s_tl.Y = m_outP1.Y;
                    s_tr.X = xOffsetM1 + barWidth1;
                    s_tr.Y = m_outP1.Y;
                    s_bl.X = xOffsetM0;
                    s_bl.Y = m_outP0.Y;
                    s_br.X = xOffsetM0 + barWidth0;
                    s_br.Y = m_outP0.Y;

                    for (int i = 0; i < numberOfLinesM1 + 1; ++i)
                    {
                        xOffsetM0 += laneWidthStep0;
                        xOffsetM1 += laneWidthStep1;

                        s_tl.X = xOffsetM1;
                        s_tl.Y = yOff1;
                        s_tr.X = xOffsetM1 + barWidth1;
                        s_tr.Y = yOff1;
                        s_bl.X = xOffsetM0;
                        s_bl.Y = yOff0;
                        s_br.X = xOffsetM0 + barWidth0;
                        s_br.Y = yOff0;

                        m_partBar.OnRender(s_tl, s_tr, s_bl, s_br);
                    }
                }
                else
                {
                    //если разница четная - две линии разделят визуально
                    //если разница не четная - она слева
                    float numberOfLinesM1 = RoadLanes(m_roadKind) < RoadLanes(m_lastRoadKind) ? RoadLanes(m_roadKind) : RoadLanes(m_lastRoadKind);

                    float barWidth0 = 10.0f * m_scale0 * Road.s_roadWidth;
                    float barWidth1 = 10.0f * m_scale1 * Road.s_roadWidth;

                    //gorizontal widths
                    float laneWidthStep0 = Road.s_laneWidth * m_objScale0;
                    float laneWidthStep1 = Road.s_laneWidth * m_objScale1;

                    // Bars are placed one, two and more lane steps in from each projected edge X ±
                    // Z. The float test i < min / 2 runs twice for 3 lanes, since 0 and 1 are
                    // below 1.5, and twice for 4.
                    float xOffsetM0 = laneWidthStep0;
                    float xOffsetM1 = laneWidthStep1;

                    for (int i = 0; i < numberOfLinesM1 / 2; ++i)
                    {

                        s_tl.X = m_outP1.X - m_outP1.Z + xOffsetM1;
                        s_tl.Y = m_outP1.Y;
                        s_tr.X = m_outP1.X - m_outP1.Z + barWidth1 + xOffsetM1;
                        s_tr.Y = m_outP1.Y;
                        s_bl.X = m_outP0.X - m_outP0.Z + xOffsetM0;
                        s_bl.Y = m_outP0.Y;
                        s_br.X = m_outP0.X - m_outP0.Z + barWidth0 + xOffsetM0;
                        s_br.Y = m_outP0.Y;

                        m_partBar.OnRender(s_tl, s_tr, s_bl, s_br);

                        xOffsetM0 += laneWidthStep0;
                        xOffsetM1 += laneWidthStep1;
                    }

                    xOffsetM0 = laneWidthStep0;
                    xOffsetM1 = laneWidthStep1;

                    // Mirror pass from the right edge inward, with bars extending leftward.
                    for (int i = 0; i < numberOfLinesM1 / 2; ++i)
                    {
                        s_tl.X = m_outP1.X + m_outP1.Z - xOffsetM1; //count in left
                        s_tl.Y = m_outP1.Y;
                        s_tr.X = m_outP1.X + m_outP1.Z - barWidth1 - xOffsetM1;
                        s_tr.Y = m_outP1.Y;
                        s_bl.X = m_outP0.X + m_outP0.Z - xOffsetM0;
                        s_bl.Y = m_outP0.Y;
                        s_br.X = m_outP0.X + m_outP0.Z - barWidth0 - xOffsetM0;
                        s_br.Y = m_outP0.Y;

                        m_partBar.OnRender(s_tl, s_tr, s_bl, s_br);

                        xOffsetM0 += laneWidthStep0;
                        xOffsetM1 += laneWidthStep1;
                    }
                }
            }
        }

        /// <summary>
        /// On segment render fancy sprights like billboards
        /// </summary>
        private void OnRenderFancies(int lod, float alpha = 1.0f, float segmentScale = 1.0f)
        {
            // Draws the live object slots by level of detail. lod 0 draws all of them; lod 1 only
            // those whose animation area is over 10000; lod 2 over 100000; any other lod over
            // 1000000. Slots holding s_emptyAnim are drawn like the rest.
            for (int i = 0; i < m_lastAnimatedObjectIdx; i++)
            {
                switch (lod)
                {
                    case 0:
                        {
                            m_animatedObjects[i].OnRender(m_renderOffset, m_objScale0 * segmentScale);
                        } break;
                    case 1:
                        {
                            if (m_animatedObjects[i].m_animation.GetArea() > 10000.0f)
                            {
                                m_animatedObjects[i].OnRender(m_renderOffset, m_objScale0 * segmentScale);
                            }
                        } break;
                    case 2:
                        {
                            if (m_animatedObjects[i].m_animation.GetArea() > 100000.0f)
                            {
                                // At lod 2 with alpha below 0.1, opacity and size both scale by
                                // alpha * 10, so alpha 0.05 draws at half opacity and half size.
                                // Opacity is set back to 1 afterwards, so later draws of this
                                // animation are opaque.
                                if (alpha < 0.1f)
                                {
                                    m_animatedObjects[i].m_animation.SetA(alpha * 10);
                                    m_animatedObjects[i].OnRender(m_renderOffset, m_objScale0 * alpha * 10 * segmentScale);
                                    m_animatedObjects[i].m_animation.SetA(1);
                                }
                                else
                                {
                                    m_animatedObjects[i].OnRender(m_renderOffset, m_objScale0 * segmentScale);
                                }
                            }
                        } break;
                    default:
                        {
                            if (m_animatedObjects[i].m_animation.GetArea() > 1000000.0f)
                            {
                                m_animatedObjects[i].OnRender(m_renderOffset, m_objScale0 * segmentScale);
                            }
                        } break;
                }
            }
        }

        /// <summary>
        /// Replaces the fake grass callback; OnRenderSolidGrass matches the delegate.
        /// </summary>
        public void SetRenderGrass(FakeGrassRender renderMethod)
        {
            m_renderFakeGrass = renderMethod;
        }

        /// <summary>
        /// Passes the far-end screen Y, so OnUpdate must have run this frame.
        /// </summary>
        public void FireRenderFakeGrass()
        {
            m_renderFakeGrass(m_outP1.Y);
        }

        /// <summary>
        /// Default callback; draws nothing.
        /// </summary>
        public void OnRenderFakeGrassDummy(float yTop)
        {
        }

        /// <summary>
        /// Stretches the shared backdrop from yTop to the bottom of the default-resolution screen.
        /// Example: a height of 480, yTop 300 and a 10-unit-tall image give a vertical scale of 180
        /// / 10 + 1 = 19.
        /// </summary>
        public static void OnRenderSolidGrass(float yTop)
        {
            s_solidBG.SetScaleY((Globals.s_screenDefaultResolutionHeight - yTop) / s_solidBG.GetHeight() + 1.0f); //+1cause partial line will be visible
            s_solidBG.OnRender(-10, yTop, true);
        }
        /// <summary>
        /// render grass
        /// </summary>
        public void OnRenderGrass(float alpha)
        {
            // Fills a full-width strip between the far and near screen rows. The backdrop is drawn
            // first, then the segment's grass at the given alpha on top of it.
            s_tl.X = 0;
            s_tl.Y = m_outP1.Y;

            s_tr.X = Globals.s_screenRealResolutionWidth + 10.0f; //not precise, cause the scale is about 2, so after transition grass will be visible
            s_tr.Y = m_outP1.Y;

            s_bl.X = 0;
            s_bl.Y = m_outP0.Y;

            s_br.X = s_tr.X;
            s_br.Y = m_outP0.Y;
            s_solidBG.OnRenderNoOffsetNoXMult(s_tl, s_tr, s_bl, s_br);
            // Alpha goes back to 1 afterwards because m_grass is shared by every segment using
            // this colour set.
            m_grass.SetA(alpha);
            m_grass.OnRenderNoOffsetNoXMult(s_tl, s_tr, s_bl, s_br);
            m_grass.SetA(1);

        }

        /// <summary>
        /// Same strip without the backdrop, using whatever alpha the grass image currently has.
        /// </summary>
        public void OnRenderGrass()
        {
            s_tl.X = 0;
            s_tl.Y = m_outP1.Y;

            s_tr.X = Globals.s_screenRealResolutionWidth + 10.0f; //not precise, cause the scale is about 2, so after transition grass will be visible
            s_tr.Y = m_outP1.Y;

            s_bl.X = 0;
            s_bl.Y = m_outP0.Y;

            s_br.X = s_tr.X;
            s_br.Y = m_outP0.Y;

            m_grass.OnRenderNoOffsetNoXMult(s_tl, s_tr, s_bl, s_br);
        }

        /// <summary>
        /// Draws the road surface for this segment's kind, then borders and lane bars by lod (lod 0
        /// both, lod 1 borders only, higher neither), then roadside objects and cars. Cars are
        /// drawn last, so they paint over the road. alpha and segmentScale pass through to
        /// OnRenderFancies.
        /// </summary>
        public void OnRender(int lod = 0, float alpha = 0.0f, float segmentScale = 1.0f)
        {
			//road sides
			m_tmpRoad = m_road;

            // The default branch covers the plain kinds: one quad from edge to edge, half a unit
            // taller at each end.
            switch (m_roadKind)
            {
                default:
                    {
                        s_tl.X = m_outP1.X - m_outP1.Z;
                        s_tl.Y = m_outP1.Y - 0.5f;
                        s_tr.X = m_outP1.X + m_outP1.Z;
                        s_tr.Y = m_outP1.Y - 0.5f;
                        s_bl.X = m_outP0.X - m_outP0.Z;
                        s_bl.Y = m_outP0.Y + 0.5f;
                        s_br.X = m_outP0.X + m_outP0.Z;
                        s_br.Y = m_outP0.Y + 0.5f;

                        m_tmpRoad.OnRender(s_tl, s_tr, s_bl, s_br);

                        switch (lod)
                        {
                            case 0:
                                OnRenderBorders();
                                OnRenderLanes();
								break;
                            case 1:
                                OnRenderBorders();
                                break;
                            case 2:
                                break;
                            default:
                                break;
                        }
                        OnRenderFancies(lod, alpha, segmentScale);
                        OnRenderCars();
                    } break;
                // Left split: the left branch runs from the left edge to one seventh of the half
                // width left of centre. The right branch is shifted right by Z times the turn step
                // at each end, so it slides away as the steps grow.
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_LEFT:
                    {
                        {
                            s_tl.X = m_outP1.X - m_outP1.Z;
                            s_tl.Y = m_outP1.Y - 0.5f;
                            s_tr.X = m_outP1.X - m_outP1.Z * 0.14285715f;
                            s_tr.Y = m_outP1.Y - 0.5f;
                            s_bl.X = m_outP0.X - m_outP0.Z;
                            s_bl.Y = m_outP0.Y + 0.5f;
                            s_br.X = m_outP0.X - m_outP0.Z * 0.14285715f;
                            s_br.Y = m_outP0.Y + 0.5f;
                            m_tmpRoad.OnRender(s_tl, s_tr, s_bl, s_br);

							//SPLIT
							if (m_turnStep >= 0)
							{
								s_tl.X = m_outP1.X + m_outP1.Z * 0.14285715f + m_outP1.Z * m_turnStepNext;
								s_tl.Y = m_outP1.Y - 0.5f;
								s_tr.X = m_outP1.X + m_outP1.Z * (1.0f + m_turnStepNext);
								s_tr.Y = m_outP1.Y - 0.5f;
								s_bl.X = m_outP0.X + m_outP0.Z * 0.14285715f + m_outP0.Z * m_turnStep;
								s_bl.Y = m_outP0.Y + 0.5f;
								s_br.X = m_outP0.X + m_outP0.Z * (1.0f + m_turnStep);
								s_br.Y = m_outP0.Y + 0.5f;

								m_tmpRoad.OnRender(s_tl, s_tr, s_bl, s_br);
							}

							switch (lod)
							{
								case 0:
									OnRenderLanes();
									OnRenderBordersLeft();
									break;
								case 1:
									OnRenderBordersLeft();
									break;
								case 2:
									break;
								default:
									break;
							}
							OnRenderFancies(lod, alpha, segmentScale);
							// Cars on the sliding branch get the same steps, converted to world
							// units with the near half width.
							OnRenderCarsOnSplitLeft(m_lastRoadHalfWidth * m_turnStep, m_lastRoadHalfWidth * m_turnStepNext);
						}
                    } break;
                // The right split mirrors the left: the left branch slides left and is drawn only
                // while m_turnStep is not negative.
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_RIGHT:
                    {
                        if (m_turnStep >= 0)
						{
							s_tl.X = m_outP1.X - m_outP1.Z * (1.0f + m_turnStepNext);
							s_tl.Y = m_outP1.Y - 0.5f;
							s_tr.X = m_outP1.X - m_outP1.Z * 0.14285715f - m_outP1.Z * m_turnStepNext;
							s_tr.Y = m_outP1.Y - 0.5f;
							s_bl.X = m_outP0.X - m_outP0.Z * (1.0f + m_turnStep);
							s_bl.Y = m_outP0.Y + 0.5f;
							s_br.X = m_outP0.X - m_outP0.Z * 0.14285715f - m_outP0.Z * m_turnStep;
							s_br.Y = m_outP0.Y + 0.5f;
							m_tmpRoad.OnRender(s_tl, s_tr, s_bl, s_br);
                        }

						s_tl.X = m_outP1.X + m_outP1.Z * 0.14285715f;
						s_tl.Y = m_outP1.Y - 0.5f;
						s_tr.X = m_outP1.X + m_outP1.Z;
						s_tr.Y = m_outP1.Y - 0.5f;
						s_bl.X = m_outP0.X + m_outP0.Z * 0.14285715f;
						s_bl.Y = m_outP0.Y + 0.5f;
						s_br.X = m_outP0.X + m_outP0.Z;
						s_br.Y = m_outP0.Y + 0.5f;
						m_tmpRoad.OnRender(s_tl, s_tr, s_bl, s_br);

						switch (lod)
						{
							case 0:
								OnRenderLanes();
								OnRenderBordersRight();
								break;
							case 1:
								OnRenderBordersRight();
								break;
							case 2:
								break;
							default:
								break;
						}
						OnRenderFancies(lod, alpha, segmentScale);
						// The negated steps give a leftward shift.
						OnRenderCarsOnSplitRight(m_lastRoadHalfWidth * -m_turnStep, m_lastRoadHalfWidth * -m_turnStepNext);                   
					}
				break;

				// Both of these 7-lane kinds draw two halves, leaving a gap of one seventh of the
				// half width on each side of the centre.
				case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_NO_BUSH:
				case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_SPLIT:
					s_tl.X = m_outP1.X - m_outP1.Z;
					s_tl.Y = m_outP1.Y - 0.5f;
					s_tr.X = m_outP1.X - m_outP1.Z * 0.14285715f;
					s_tr.Y = m_outP1.Y - 0.5f;
					s_bl.X = m_outP0.X - m_outP0.Z;
					s_bl.Y = m_outP0.Y + 0.5f;
					s_br.X = m_outP0.X - m_outP0.Z * 0.14285715f;
					s_br.Y = m_outP0.Y + 0.5f;
					m_tmpRoad.OnRender(s_tl, s_tr, s_bl, s_br);

					s_tl.X = m_outP1.X + m_outP1.Z * 0.14285715f;
					s_tl.Y = m_outP1.Y - 0.5f;
					s_tr.X = m_outP1.X + m_outP1.Z;
					s_tr.Y = m_outP1.Y - 0.5f;
					s_bl.X = m_outP0.X + m_outP0.Z * 0.14285715f;
					s_bl.Y = m_outP0.Y + 0.5f;
					s_br.X = m_outP0.X + m_outP0.Z;
					s_br.Y = m_outP0.Y + 0.5f;
					m_tmpRoad.OnRender(s_tl, s_tr, s_bl, s_br);

					switch (lod)
					{
						case 0:
							OnRenderBorders();
							OnRenderLanes();
							break;
						case 1:
							OnRenderBorders();
							break;
						case 2:
							break;
						default:
							break;
					}
					OnRenderFancies(lod, alpha, segmentScale);
					OnRenderCars();
					break;
				// Entering a separator road from another kind draws one solid quad; only a
				// separator following a separator leaves the centre gap.
				case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_WITH_SEPARATOR:
					if(m_lastRoadKind != GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_WITH_SEPARATOR)
					{
						s_tl.X = m_outP1.X - m_outP1.Z;
						s_tl.Y = m_outP1.Y - 0.5f;
						s_tr.X = m_outP1.X + m_outP1.Z;
						s_tr.Y = m_outP1.Y - 0.5f;
						s_bl.X = m_outP0.X - m_outP0.Z;
						s_bl.Y = m_outP0.Y + 0.5f;
						s_br.X = m_outP0.X + m_outP0.Z;
						s_br.Y = m_outP0.Y + 0.5f;
						m_tmpRoad.OnRender(s_tl, s_tr, s_bl, s_br);
					}
					else
					{
						s_tl.X = m_outP1.X - m_outP1.Z;
						s_tl.Y = m_outP1.Y - 0.5f;
						s_tr.X = m_outP1.X - m_outP1.Z * 0.14285715f;
						s_tr.Y = m_outP1.Y - 0.5f;
						s_bl.X = m_outP0.X - m_outP0.Z;
						s_bl.Y = m_outP0.Y + 0.5f;
						s_br.X = m_outP0.X - m_outP0.Z * 0.14285715f;
						s_br.Y = m_outP0.Y + 0.5f;
						m_tmpRoad.OnRender(s_tl, s_tr, s_bl, s_br);

						s_tl.X = m_outP1.X + m_outP1.Z * 0.14285715f;
						s_tl.Y = m_outP1.Y - 0.5f;
						s_tr.X = m_outP1.X + m_outP1.Z;
						s_tr.Y = m_outP1.Y - 0.5f;
						s_bl.X = m_outP0.X + m_outP0.Z * 0.14285715f;
						s_bl.Y = m_outP0.Y + 0.5f;
						s_br.X = m_outP0.X + m_outP0.Z;
						s_br.Y = m_outP0.Y + 0.5f;
						m_tmpRoad.OnRender(s_tl, s_tr, s_bl, s_br);
					}

					switch (lod)
					{
						case 0:
							OnRenderBorders();
							OnRenderLanes();
							break;
						case 1:
							OnRenderBorders();
							break;
						case 2:
							break;
						default:
							break;
					}
					OnRenderFancies(lod, alpha, segmentScale);
					OnRenderCars();
					break;
			}
        }


		/// <summary>
		/// Draws this segment's cars; those with X &gt;= 0 move with the sliding right branch.
		/// Their shift is interpolated by Z between xOffset0 at the near end and xOffset1 at the
		/// far end.
		/// </summary>
		private void OnRenderCarsOnSplitLeft(float xOffset0, float xOffset1)
        {
            float percent = 0;

            Car car = null;
            for (int i = 0; i < m_carsList.Count; i++)
            {
                car = m_carsList[i];
                // Fraction along the segment. Example: p0.Z 1000, p1.Z 1200 and a car at Z 1050
                // give 0.25, so a dx.X of 40 adds 10.
                percent = (car.GetPosition().Z - m_p0.Z) / (m_p1.Z - m_p0.Z);
				if (car.GetPosition().X < 0.0f)  //Elligal angle 
				{
					s_carTmpVec.X = m_renderOffset.X + m_dx.X * percent;
				}
				else
				{
					s_carTmpVec.X = m_renderOffset.X + m_dx.X * percent + Tools.InterpolateLinear(xOffset0, xOffset1, m_p0.Z, m_p1.Z, car.GetPosition().Z);
				}
                // The player's car is always drawn at X offset 0.
                if (car == GamePlayState.GetCurrentPlayer())
                {
                    s_carTmpVec.X = 0.0f;
                }

                // Car size is interpolated between the near and far object scales by the car's Z.
                car.OnRender(s_carTmpVec, Tools.InterpolateLinear(m_objScale0, m_objScale1, m_p0.Z, m_p1.Z, car.GetPosition().Z));
                //TO facts.
                //1)Cars usual size is 1/45 * screenWidth
                //2)Offset of corners of cameraRect is 1/8(for 45' cameraAngle) for invisible car stop 0.125
                //3) (1/8 ) / (1/45) = (1/8) * (45/1) = 5.625
            }
        }

		/// <summary>
		/// Mirror of OnRenderCarsOnSplitLeft: cars with X &lt;= 0 move with the sliding left
		/// branch.
		/// </summary>
		private void OnRenderCarsOnSplitRight(float xOffset0, float xOffset1)
        {
            float percent = 0;

            Car car = null;
            for (int i = 0; i < m_carsList.Count; i++)
            {
                car = m_carsList[i];
                percent = (car.GetPosition().Z - m_p0.Z) / (m_p1.Z - m_p0.Z);

				if (car.GetPosition().X > 0.0f)  //Elligal angle 
				{
					s_carTmpVec.X = m_renderOffset.X + m_dx.X * percent;
				}
				else
				{
					s_carTmpVec.X = m_renderOffset.X + m_dx.X * percent + Tools.InterpolateLinear(xOffset0, xOffset1, m_p0.Z, m_p1.Z, car.GetPosition().Z);
				}

                if (car == GamePlayState.GetCurrentPlayer())
                {
                    s_carTmpVec.X = 0.0f;
                }

                car.OnRender(s_carTmpVec, Tools.InterpolateLinear(m_objScale0, m_objScale1, m_p0.Z, m_p1.Z, car.GetPosition().Z));
                //TO facts.
                //1)Cars usual size is 1/45 * screenWidth
                //2)Offset of corners of cameraRect is 1/8(for 45' cameraAngle) for invisible car stop 0.125
                //3) (1/8 ) / (1/45) = (1/8) * (45/1) = 5.625
            }
        }

        //on render fake cars like quad rect if render is too close to the camera
        public void OnFakeRenderCars()
        {
            // Draws only the cars, with the same split handling OnRender uses for each kind.
            switch (m_roadKind)
            {
				case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_LEFT:
					OnRenderCarsOnSplitLeft(m_lastRoadHalfWidth * m_turnStep, m_lastRoadHalfWidth * m_turnStepNext);
					break;

				case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_RIGHT:
					OnRenderCarsOnSplitRight(m_lastRoadHalfWidth * -m_turnStep, m_lastRoadHalfWidth * -m_turnStepNext);
					break;

				case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_NO_BUSH:
				case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_SPLIT:
					OnRenderCars();
					break;
				case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_WITH_SEPARATOR:
					OnRenderCars();
					break;
				default:
                    OnRenderCars();
                    break;
            }

        }
        /// <summary>
        /// Cars on kinds that are not split: the shift is the render offset plus m_dx.X times the
        /// fraction along the segment, except for the player's car, which stays at 0.
        /// </summary>
        private void OnRenderCars()
        {
            float percent = 0;

            Car car = null;
            for (int i = 0; i < m_carsList.Count; i++)
            {
                car = m_carsList[i];
                percent = (car.GetPosition().Z - m_p0.Z) / (m_p1.Z - m_p0.Z);
                s_carTmpVec.X = m_renderOffset.X + m_dx.X * percent;

                if (car == GamePlayState.GetCurrentPlayer())
                {
                    s_carTmpVec.X = 0.0f;
                }

                car.OnRender(s_carTmpVec, Tools.InterpolateLinear(m_objScale0, m_objScale1, m_p0.Z, m_p1.Z, car.GetPosition().Z));
                //TO facts.
                //1)Cars usual size is 1/45 * screenWidth
                //2)Offset of corners of cameraRect is 1/8(for 45' cameraAngle) for invisible car stop 0.125
                //3) (1/8 ) / (1/45) = (1/8) * (45/1) = 5.625
            }
        }

        #region Cars management

        /// <summary>
        /// Forgets every car; the Car objects themselves are untouched.
        /// </summary>
        public void RemoveAllCars()
        {
            m_carsList.Clear();
        }

        /// <summary>
        /// Removes the first matching entry; a car that is not in the list is ignored. Same effect
        /// as RemoveCarFromSegment.
        /// </summary>
        public void RemoveCar(Car car)
        {
            m_carsList.Remove(car);
        }

        public void RemoveCarFromSegment(Car car)
        {
            m_carsList.Remove(car);
        }

        /// <summary>
        /// Adds the car, sets its height to the road's height at its Z, then sets its lanes from
        /// its X on this kind. Adding a car twice stores it twice, and each remove call takes out
        /// only one entry.
        /// </summary>
        public void AddCarToSegment(Car car)
        {
            m_carsList.Add(car);
            car.m_position.Y = Tools.InterpolateLinear(m_p0.Y, m_p1.Y, m_p0.Z, m_p1.Z, car.m_position.Z);
            // SetLanes receives the shared s_carsLanes array.
            car.SetLanes(DetermineCarsLane(car));
        }


        /// <summary>
        /// Lanes a car may use on this kind, ignoring traffic. For separator and split kinds, the
        /// default statringLane of -10 returns both halves; a lane up to 2 returns the left half 0
        /// to 2, and anything else the right half 4 to 6. Lane 3 is never listed for those kinds. A
        /// kind not in the switch gives an empty list.
        /// </summary>
        public List<int> GetFreeLanesIgnoreCars(int statringLane = -10, int startingIdx = -1, int checksAhead = 0)
        {

            List<int> lanesToReturn = new List<int>();
            switch (m_roadKind)
            {
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_1:
                    lanesToReturn.Add(0);
                    break;
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_2:
                    lanesToReturn.Add(0);
                    lanesToReturn.Add(1);
                    break;
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_3:
                    lanesToReturn.Add(0);
                    lanesToReturn.Add(1);
                    lanesToReturn.Add(2);
                    break;
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_4:
                    lanesToReturn.Add(0);
                    lanesToReturn.Add(1);
                    lanesToReturn.Add(2);
                    lanesToReturn.Add(3);
                    break;
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_5:
                    lanesToReturn.Add(0);
                    lanesToReturn.Add(1);
                    lanesToReturn.Add(2);
                    lanesToReturn.Add(3);
                    lanesToReturn.Add(4);
                    break;
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_LEFT:
                    lanesToReturn.Add(0);
                    lanesToReturn.Add(1);
                    lanesToReturn.Add(2);
                    break;
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_RIGHT:
                    lanesToReturn.Add(4);
                    lanesToReturn.Add(5);
                    lanesToReturn.Add(6);
                    break;
				case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_WITH_SEPARATOR:
				case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_SPLIT:
					if(statringLane == -10)
					{
						lanesToReturn.Add(0);
						lanesToReturn.Add(1);
						lanesToReturn.Add(2);
						lanesToReturn.Add(4);
						lanesToReturn.Add(5);
						lanesToReturn.Add(6);
					}
					else if(statringLane <= 2)
					{
						lanesToReturn.Add(0);
						lanesToReturn.Add(1);
						lanesToReturn.Add(2);
					}
					else
					{
						lanesToReturn.Add(4);
						lanesToReturn.Add(5);
						lanesToReturn.Add(6);
					}
					break;
				// NO_BUSH lists both halves whatever statringLane is.
				case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_NO_BUSH:
					lanesToReturn.Add(0);
					lanesToReturn.Add(1);
					lanesToReturn.Add(2);
					lanesToReturn.Add(4);
					lanesToReturn.Add(5);
					lanesToReturn.Add(6);
					break;
				case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7:
                    lanesToReturn.Add(0);
                    lanesToReturn.Add(1);
                    lanesToReturn.Add(2);
                    lanesToReturn.Add(3);
                    lanesToReturn.Add(4);
                    lanesToReturn.Add(5);
                    lanesToReturn.Add(6);
                    break;
            }

            return lanesToReturn;
        }

        /// <summary>
        /// Builds the same lane list as GetFreeLanesIgnoreCars, then removes every lane a car
        /// occupies: two entries per car, GetLane(0) and GetLane(1), truncated to int.
        /// </summary>
        public List<int> GetFreeLanes(int statringLane = -10, int startingIdx = -1, int checksAhead = 0)
        {
            List<int> lanesToReturn = new List<int>();
            switch (m_roadKind)
            {
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_1:
                    lanesToReturn.Add(0);
                    break;
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_2:
                    lanesToReturn.Add(0);
                    lanesToReturn.Add(1);
                    break;
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_3:
                    lanesToReturn.Add(0);
                    lanesToReturn.Add(1);
                    lanesToReturn.Add(2);
                    break;
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_4:
                    lanesToReturn.Add(0);
                    lanesToReturn.Add(1);
                    lanesToReturn.Add(2);
                    lanesToReturn.Add(3);
                    break;
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_5:
                    lanesToReturn.Add(0);
                    lanesToReturn.Add(1);
                    lanesToReturn.Add(2);
                    lanesToReturn.Add(3);
                    lanesToReturn.Add(4);
                    break;
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_LEFT:
                    lanesToReturn.Add(0);
                    lanesToReturn.Add(1);
                    lanesToReturn.Add(2);
                    break;
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_RIGHT:
                    lanesToReturn.Add(4);
                    lanesToReturn.Add(5);
                    lanesToReturn.Add(6);
                    break;
				case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_WITH_SEPARATOR:
				case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_SPLIT:
					if(statringLane == -10)
					{
						lanesToReturn.Add(0);
						lanesToReturn.Add(1);
						lanesToReturn.Add(2);
						lanesToReturn.Add(4);
						lanesToReturn.Add(5);
						lanesToReturn.Add(6);
					}
					else if(statringLane <= 2)
					{
						lanesToReturn.Add(0);
						lanesToReturn.Add(1);
						lanesToReturn.Add(2);
					}
					else
					{
						lanesToReturn.Add(4);
						lanesToReturn.Add(5);
						lanesToReturn.Add(6);
					}
					break;
				case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_NO_BUSH:
					lanesToReturn.Add(0);
					lanesToReturn.Add(1);
					lanesToReturn.Add(2);
					lanesToReturn.Add(4);
					lanesToReturn.Add(5);
					lanesToReturn.Add(6);
					break;
				case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7:
                    lanesToReturn.Add(0);
                    lanesToReturn.Add(1);
                    lanesToReturn.Add(2);
                    lanesToReturn.Add(3);
                    lanesToReturn.Add(4);
                    lanesToReturn.Add(5);
                    lanesToReturn.Add(6);
                    break;
            }

            List<Car> carsList = m_carsList;

            // startingIdx 1 checks only this segment's cars; any other value scans the game's
            // segment list from startingIdx.
            if (startingIdx == 1)
            {
                Car car = null;
                for (int i = 0; i < carsList.Count; i++)
                {
                    car = carsList[i];
                    for(int j = 0; j < 2; j++)
                    {
                        lanesToReturn.Remove((int)car.GetLane(j));
                    }
                }
            }
            else
            {
                List<BasicSegment> segments = GamePlayState.GetInstance().GetSegments();
                // Exclusive scan end, capped at the last index. Example: startingIdx 10,
                // checksAhead 3 and 100 segments scan 10, 11 and 12. The defaults -1 and 0 give an
                // end of -1, so no cars are removed.
                int lastIdx = (startingIdx + checksAhead >= segments.Count - 1 ? segments.Count - 1 : startingIdx + checksAhead);
                for (int j = startingIdx; j < lastIdx; ++j)
                {
                    // These lists come from the segments GamePlayState holds, so this segment's
                    // own cars count only when it lies within the scanned range.
                    carsList = segments[j].GetCarsList();

                    Car car = null;
                    for (int i = 0; i < carsList.Count; i++)
                    {
                        car = carsList[i];
                        for(int k = 0; k < 2; k++)
                        {
                            lanesToReturn.Remove((int)car.GetLane(k));
                        }
                    }
                }
            }
            return lanesToReturn;
        }
        #endregion

        #region management for standart road set of 7 lanes
        /// <summary>
        /// Maps a lane index from one kind to another by scaling it across the lane ranges and
        /// truncating. Example: from 3 lanes to 7 the ranges are 2 and 6, so lane 1 becomes 3 and
        /// lane 2 becomes 6. A destination kind not in the switch gives 0.
        /// </summary>
        public static int GetLaneTransition(GamePlayState.EnumSegmentKind srcRoadKind, GamePlayState.EnumSegmentKind dstRoadKind, int currentLane)
        {
            float srcRange = GetLanesNumber(srcRoadKind) - 1;
            float destRange = GetLanesNumber(dstRoadKind) - 1;

            switch (dstRoadKind)
            {
				case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_WITH_SEPARATOR:
				case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_NO_BUSH:

                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_3:
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_4:
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_5:
                    return (int)((destRange / srcRange) * currentLane);
				case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_SPLIT:
					// Lane 3 is not offered on split roads (see GetFreeLanes), so it becomes lane
					// 2 when the source lane is below the top of its range, and lane 4 otherwise.
					// Example: from 3 lanes, lane 1 maps to 3 and then to 2.
					if((int)((destRange / srcRange) * currentLane) == 3)
					{
						if(currentLane < srcRange)
						{
							return 2;
						}
						else
						{
							return 4;
						}
					}
					return (int)((destRange / srcRange) * currentLane);
				case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7:
                    return (int)((destRange / srcRange) * currentLane);
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_LEFT:
                    // Results past lane 3 fall back to lane 2, the right-most lane of the left
                    // branch.
                    if ((int)((destRange / srcRange) * currentLane) > 3)
                    {
                        return 2;
                    }
                    else
                    {
                        return (int)((destRange / srcRange) * currentLane);
                    }

                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_RIGHT:
                    // Results below lane 3 jump to lane 4, the left-most lane of the right branch.
                    if ((int)((destRange / srcRange) * currentLane) < 3)
                    {
                        return 4;
                    }
                    else
                    {
                        return (int)((destRange / srcRange) * currentLane);
                    }
            }
            return 0;
        }

        /// <summary>
        /// World X of a lane's centre, with the road centred on 0 and lanes one s_laneWidth apart.
        /// Example: on 5 lanes, lane 0 sits at -2 and lane 4 at +2 lane widths; every 7-lane kind
        /// puts lane 3 at 0. Unlisted kinds, including the 1- and 2-lane ones, return -10000.
        /// </summary>
        public static float GetPositionForLane(GamePlayState.EnumSegmentKind roadKind, int currentLane)
        {
            switch (roadKind)
            {
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_3:
                    return (-Road.s_laneWidth * (1 - currentLane));
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_4:
                    return (-Road.s_laneWidth * (1.5f - currentLane));
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_5:
                    return (-Road.s_laneWidth * (2 - currentLane));
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_WITH_SEPARATOR:
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_NO_BUSH:
				case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_SPLIT:
                    return (-Road.s_laneWidth * (3 - currentLane));
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7:
                    return (-Road.s_laneWidth * (3 - currentLane));
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_LEFT:
                    return (-Road.s_laneWidth * (3 - currentLane));
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_RIGHT:
                    return (-Road.s_laneWidth * (3 - currentLane));
            }
            return -10000;
        }

        /// <summary>
        /// Lane count for lane indexing. Any kind not listed, including STRAIGHT_1 and STRAIGHT_2,
        /// counts as 1.
        /// </summary>
        public static int GetLanesNumber(GamePlayState.EnumSegmentKind roadKind)
        {
            int lanesNumber = 1;
            switch (roadKind)
            {
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_3:
                    lanesNumber = 3;
                    break;
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_4:
                    lanesNumber = 4;
                    break;
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_5:
                    lanesNumber = 5;
                    break;
				case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_WITH_SEPARATOR:
					lanesNumber = 7;
					break;
				case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7:
                    lanesNumber = 7;
                    break;
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_NO_BUSH:
                    lanesNumber = 7;
                    break;
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_SPLIT:
                    lanesNumber = 7;
                    break;
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_LEFT:
                    lanesNumber = 7;
                    break;
                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_RIGHT:
                    lanesNumber = 7;
                    break;
            }
            return lanesNumber;
        }

        /// <summary>
        /// Turns the car's X into two fractional lane indices measured from lane 0's centre: one at
        /// the car's X and one half a lane toward higher lanes. Example with a lane width of 100
        /// and a half lane of 50 on 5 lanes: X = 60 gives 2.6 and 3.1, so truncating them puts the
        /// car in lanes 2 and 3.
        /// </summary>
        private float[] DetermineCarsLane(Car car)
        {
            //no more road types needed
            s_carsLanes[0] = (car.m_position.X - GetPositionForLane(m_roadKind, 0)) / Road.s_laneWidth;
            s_carsLanes[1] = (car.m_position.X - GetPositionForLane(m_roadKind, 0) + Road.s_halfLaneWidth) / Road.s_laneWidth;

            return s_carsLanes;
        }

        /// <summary>
        /// Static form of DetermineCarsLane for any X and kind; it writes the same shared array.
        /// </summary>
        public static float[] DetermineLanesForX(float xPos, GamePlayState.EnumSegmentKind roadKind)
        {
            s_carsLanes[0] = (xPos - GetPositionForLane(roadKind, 0)) / Road.s_laneWidth;
            s_carsLanes[1] = (xPos - GetPositionForLane(roadKind, 0) + Road.s_halfLaneWidth) / Road.s_laneWidth;

            return s_carsLanes;
        }

        /// <summary>
        /// Reports whether the car is near the road edge on either side, looking only at the road.
        /// It only ever sets the flags to true, so the caller must clear them first.
        /// </summary>
        public void CanChangeLaneIgnoreCars(Car me, ref bool grassNearOnLeft, ref bool grassNearOnRight, int rangeLeftRight = 1)
        {

            float mePosX = me.m_position.X;
            float roadHalfWidth = Road.s_roadWidth;
            float roadHalfLaneWidth = Road.s_halfLaneWidth;

            // Fixed layout: tests against lane centres.
            if (m_roadKind == m_lastRoadKind)
            {
                switch (m_roadKind)
                {
	                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_3:
	                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_4:
	                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_5:
					case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_WITH_SEPARATOR:
                    case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7:
	                case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_NO_BUSH:
					case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_SPLIT:
                        {
                            // The left test reduces to X at or left of lane 0's centre; the right
                            // test fires within half a lane of the last lane's centre. STRAIGHT_1
                            // and STRAIGHT_2 match no case and set nothing.
                            if (mePosX - GetPositionForLane(m_roadKind, 0) + roadHalfLaneWidth <= roadHalfLaneWidth)
                            {
                                grassNearOnLeft = true;
                            }
                            if (GetPositionForLane(m_roadKind, GetLanesNumber(m_roadKind) - 1) - mePosX <= roadHalfLaneWidth)
                            {
                                grassNearOnRight = true;
                            }
                            break;
                        }
                    case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_LEFT:
                        {
                            if (mePosX - GetPositionForLane(m_roadKind, 0) + roadHalfLaneWidth <= roadHalfLaneWidth)
                            {
                                grassNearOnLeft = true;
                            }
                            // The left branch's outer right boundary lies half a lane past lane
                            // 2's centre.
                            if (GetPositionForLane(m_roadKind, 2) + roadHalfLaneWidth - mePosX <= roadHalfLaneWidth)
                            {
                                grassNearOnRight = true;
                            }
                            break;
                        }
                    case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_RIGHT:
                        {
                            if (mePosX - GetPositionForLane(m_roadKind, 4) + roadHalfLaneWidth <= roadHalfLaneWidth)
                            {
                                grassNearOnLeft = true;
                            }
                            if (GetPositionForLane(m_roadKind, 6) + roadHalfLaneWidth - mePosX <= roadHalfLaneWidth)
                            {
                                grassNearOnRight = true;
                            }

                            break;
                        }
                }

            }
            else
            {
                // Transition: each edge is interpolated from the near to the far half width by the
                // car's fraction along its current segment, as reported by GetCurrentSegment.
                BasicSegment currSeg = me.GetCurrentSegment();

                float percent = (me.m_position.Z - currSeg.m_p0.Z) / (currSeg.m_p1.Z - currSeg.m_p0.Z);

                if (mePosX - Tools.InterpolateLinear(-m_lastRoadHalfWidth, -m_currentRaodHalfWidth, percent) <= roadHalfLaneWidth)
                {
                    grassNearOnLeft = true;
                }
                if (Tools.InterpolateLinear(m_lastRoadHalfWidth, m_currentRaodHalfWidth, percent) - mePosX <= roadHalfLaneWidth)
                {
                    grassNearOnRight = true;
                }
            }
        }

        /// <summary>
        /// Sets turnLeft or turnRight when the car should steer away from grass within
        /// distanceToCheckDef. It only ever sets flags to true, and both can end up set.
        /// </summary>
        public void HowToAvoidGrass(Car me, ref bool turnLeft, ref bool turnRight, float distanceToCheckDef)
        {
            float distanceToCheck = distanceToCheckDef;
            s_carPoint.X = me.m_position.X;

            // Separator and split kinds have grass around X = 0. A side of the car counts as near
            // it when that side lies strictly within ±distance of the centre.
            if (m_roadKind == GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_WITH_SEPARATOR || m_roadKind == GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_NO_BUSH || m_roadKind == GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_SPLIT || m_roadKind == GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_LEFT || m_roadKind == GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_RIGHT)
            {
                bool isGrassNearLeft = false;
                bool isGrassNearRight = false;

                float carWidth = (me.GetWidth() / 2.0f);
                if (s_carPoint.X - carWidth > -distanceToCheck && s_carPoint.X - carWidth < distanceToCheck)
                {
                    isGrassNearLeft = true;
                }
                if (s_carPoint.X + carWidth > -distanceToCheck && s_carPoint.X + carWidth < distanceToCheck)
                {
                    isGrassNearRight = true;
                }

                // Both sides in the centre band: steer toward the side the car is already on,
                // choosing at random when it sits exactly at 0.
                if (isGrassNearLeft && isGrassNearRight)
                {
                    if (s_carPoint.X == 0.0f)
                    {
                        if (Car.s_rng.Next(100) < 50)
                        {
                            turnLeft = true;
                        }
                        else
                        {
                            turnRight = true;
                        }
                    }
                    else if (s_carPoint.X < 0.0f)//Go away from the grass
                    {
                        turnLeft = true;
                    }
                    else
                    {
                        turnRight = true;
                    }

                }
                else if (isGrassNearLeft)
                {
                    //right
                    turnRight = true;

                }
                else if (isGrassNearRight)
                {
                    //left
                    turnLeft = true;
                }
            }

            // Transition segments interpolate the outer edges as CanChangeLaneIgnoreCars does.
            // Being within distance of the left edge turns the car right; being within distance of
            // the right edge turns it left.
            if (m_roadKind != m_lastRoadKind)
            {
                BasicSegment currSeg = me.GetCurrentSegment();
                float percent = (me.m_position.Z - currSeg.m_p0.Z) / (currSeg.m_p1.Z - currSeg.m_p0.Z);

                if (s_carPoint.X - Tools.InterpolateLinear(-m_lastRoadHalfWidth, -m_currentRaodHalfWidth, percent) <= distanceToCheck)
                {
                    //right
                    turnRight = true;
                }
                if (Tools.InterpolateLinear(m_lastRoadHalfWidth, m_currentRaodHalfWidth, percent) - s_carPoint.X <= distanceToCheck)
                {
                    //left
                    turnLeft = true;
                }
            }
            else
            {
                //old school
                if (me.GetLane(0) <= 0 && GetPositionForLane(m_roadKind, 0) - s_carPoint.X < distanceToCheck)
                {
                    //right           
                    turnRight = true;
                }
                // A car in the last lane or beyond turns left whenever its X is below that lane's
                // centre plus distance.
                if (me.GetLane(0) >= GetLanesNumber(m_roadKind) - 1 && s_carPoint.X - GetPositionForLane(m_roadKind, GetLanesNumber(m_roadKind) - 1) < distanceToCheck)
                {
                    //left
                    turnLeft = true;
                }
            }
        }

        /// <summary>
        /// Clears canTurnLeft or canTurnRight when another car level with or ahead of this one
        /// blocks that side. It then sets the grass flags as CanChangeLaneIgnoreCars does, but with
        /// a margin of 1.5 car widths. Each flag is only moved in one direction, so callers must
        /// initialise them.
        /// </summary>
        public void CanChangeLane(Car me, List<Car> cars, ref bool canTurnLeft, ref bool canTurnRight, ref bool grassNearOnLeft, ref bool grassNearOnRight, float rangeLeftRight = 1.0f)
        {
            float mePosX = me.m_position.X;
            float distance = rangeLeftRight * Road.s_laneWidth;

            Car car = null;
            // rangeLeftRight of exactly 1 uses relative spacing. Cars with exactly the same X are
            // skipped in both branches.
            if (rangeLeftRight == 1.0f)
            {
                for (int i = 0; i < cars.Count; i++)
                {
                    car = cars[i];
                    if (car != me && car.m_position.Z >= me.m_position.Z && mePosX != car.m_position.X)
                    {
                        if (mePosX > car.m_position.X) //car is on the left from me
                        {
                            if (mePosX - car.m_position.X - Road.s_halfLaneWidth <= distance)
                            {
                                // Blocks only when the cars overlap sideways, with centres closer
                                // than the mean of their widths. Example: widths 40 and 50 block
                                // within 45.
                                if (System.Math.Abs(mePosX - car.m_position.X) <= (me.GetWidth() + car.GetWidth()) / 2.0f)
                                {
                                    canTurnLeft = false;
                                }
                            }
                        }
                        else
                        {
                            if (car.m_position.X - mePosX - Road.s_halfLaneWidth <= distance)
                            {
                                if (System.Math.Abs(mePosX - car.m_position.X) <= (me.GetWidth() + car.GetWidth()) / 2.0f)
                                {
                                    canTurnRight = false;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Other ranges compare each car's absolute X, widened by both widths, against
                // distance, which is rangeLeftRight lane widths.
                for (int i = 0; i < cars.Count; i++)
                {
                    car = cars[i];
                    if (car != me && car.m_position.Z >= me.m_position.Z && mePosX != car.m_position.X)
                    {
                        //left
                        if (car.m_position.X + car.GetWidth() / 2.0f + me.GetWidth() > (distance))
                        {
                            canTurnLeft = false;
                        }
                        //right
                        if (car.m_position.X - car.GetWidth() / 2.0f - me.GetWidth() < (distance))
                        {
                            canTurnRight = false;
                        }
                    }
                }
            }
            //do some magic
            float widthBonus = me.GetWidth() * 1.5f;
            // The grass margin is 1.5 car widths; for example, a 40-wide car counts as near grass
            // within 60.
            if (m_roadKind == m_lastRoadKind)
            {
                switch (m_roadKind)
                {
                    case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_3:
                    case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_4:
                    case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_5:
                    case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7:
                        {
                            if (mePosX - GetPositionForLane(m_roadKind, 0) + Road.s_halfLaneWidth <= widthBonus)
                            {
                                grassNearOnLeft = true;
                            }
                            if (GetPositionForLane(m_roadKind, GetLanesNumber(m_roadKind) - 1) - mePosX <= widthBonus)
                            {
                                grassNearOnRight = true;
                            }
                            break;
                        }
                    case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_WITH_SEPARATOR:
                    case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_NO_BUSH:
					case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_SPLIT:
						{
                            // A middle lane of 3 or below is treated as the left half, lanes 0 to
                            // 2; a higher one as the right half, lanes 4 to 6.
                            if (me.GetMiddleLane() <= 3)
                            {
                                if (mePosX - GetPositionForLane(m_roadKind, 0) + Road.s_halfLaneWidth <= widthBonus)
                                {
                                    grassNearOnLeft = true;
                                }
                                if (GetPositionForLane(m_roadKind, 2) + Road.s_halfLaneWidth - mePosX <= widthBonus)
                                {
                                    grassNearOnRight = true;
                                }
                            }
                            else
                            {
                                if (mePosX - GetPositionForLane(m_roadKind, 4) + Road.s_halfLaneWidth <= widthBonus)
                                {
                                    grassNearOnLeft = true;
                                }
                                if (GetPositionForLane(m_roadKind, 6) + Road.s_halfLaneWidth - mePosX <= widthBonus)
                                {
                                    grassNearOnRight = true;
                                }
                            }
                            break;
                        }
                    case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_LEFT:
                        {
                            if (mePosX - GetPositionForLane(m_roadKind, 0) + Road.s_halfLaneWidth <= widthBonus)
                            {
                                grassNearOnLeft = true;
                            }
                            if (GetPositionForLane(m_roadKind, 2) + Road.s_halfLaneWidth - mePosX <= widthBonus)
                            {
                                grassNearOnRight = true;
                            }
                            break;
                        }
                    case GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_RIGHT:
                        {
                            if (mePosX - GetPositionForLane(m_roadKind, 4) + Road.s_halfLaneWidth <= widthBonus)
                            {
                                grassNearOnLeft = true;
                            }
                            if (GetPositionForLane(m_roadKind, 6) + Road.s_halfLaneWidth - mePosX <= widthBonus)
                            {
                                grassNearOnRight = true;
                            }

                            break;
                        }
                }

            }
            else
            {
                BasicSegment currSeg = me.GetCurrentSegment();

                float percent = (me.m_position.Z - currSeg.m_p0.Z) / (currSeg.m_p1.Z - currSeg.m_p0.Z);
				// When a separator road is at either end of the transition, only the edge on the
				// car's own side of the centre is tested, with an extra half lane of margin.
				if (m_roadKind == GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_WITH_SEPARATOR || m_lastRoadKind == GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_WITH_SEPARATOR)
				{
					if (me.m_position.X < 0)
					{
						if (mePosX - Tools.InterpolateLinear(-m_lastRoadHalfWidth, -m_currentRaodHalfWidth, percent) + Road.s_halfLaneWidth <= widthBonus)
						{
							grassNearOnLeft = true;
						}
					}
					else
					{
						if (Tools.InterpolateLinear(m_lastRoadHalfWidth, m_currentRaodHalfWidth, percent) - mePosX + Road.s_halfLaneWidth <= widthBonus)
						{
							grassNearOnRight = true;
						}

					}
				}
				else
				{
					if (mePosX - Tools.InterpolateLinear(-m_lastRoadHalfWidth, -m_currentRaodHalfWidth, percent) <= widthBonus)
					{
						grassNearOnLeft = true;
					}
					if (Tools.InterpolateLinear(m_lastRoadHalfWidth, m_currentRaodHalfWidth, percent) - mePosX <= widthBonus)
					{
						grassNearOnRight = true;
					}
				}
            }
        }
        #endregion 

        #region obstacles and collidable animations
        /// <summary>
        /// Places a roadside object in the next free slot. position.Z is a 0 to 1 fraction of the
        /// segment, turned into world Z and the matching road height. A negative X is an offset
        /// beyond the left edge, a positive X beyond the right edge, and 0 is the centre;
        /// forcePosition keeps X as given. Once all 16 slots are used, further calls do nothing.
        /// </summary>
        public void AddAnimatedObject(AnimObject animObject, Vector3 position, bool forcePosition = false, CarCollisionType collisionType = CarCollisionType.ECCT_HALT_HARD)
        {

            if (m_lastAnimatedObjectIdx < m_animatedObjects.Length)
            {
                m_animatedObjects[m_lastAnimatedObjectIdx].m_zPercentPosition = position.Z;
                m_animatedObjects[m_lastAnimatedObjectIdx].m_collisionType = collisionType;

                // The three-argument interpolation maps the fraction to world Z; percent below
                // recovers the same fraction.
                position.Z = Tools.InterpolateLinear(m_p0.Z, m_p1.Z, position.Z);
                position.Y = Tools.InterpolateLinear(m_p0.Y, m_p1.Y, m_p0.Z, m_p1.Z, position.Z);

                float percent = (position.Z - m_p0.Z) / (m_p1.Z - m_p0.Z);

                if (forcePosition)
                {
                    m_animatedObjects[m_lastAnimatedObjectIdx].m_position = new Vector3(position.X, position.Y, position.Z);
                }
                else if (position.X < 0.0f)
                {
                    // The edge width at this Z comes from the near and far half widths. Example:
                    // half widths 300 and 500 at fraction 0.5 put the edge at 400, so X = -50
                    // lands at -450.
                    m_animatedObjects[m_lastAnimatedObjectIdx].m_position = new Vector3(-Tools.InterpolateLinear(m_lastRoadHalfWidth, m_currentRaodHalfWidth, percent) + position.X, position.Y, position.Z);
                }
                else if (position.X > 0.0f)
                {
                    m_animatedObjects[m_lastAnimatedObjectIdx].m_position = new Vector3(Tools.InterpolateLinear(m_lastRoadHalfWidth, m_currentRaodHalfWidth, percent) + position.X, position.Y, position.Z);
                }
                else
                {
                    m_animatedObjects[m_lastAnimatedObjectIdx].m_position = new Vector3(0, position.Y, position.Z);
                }

                m_animatedObjects[m_lastAnimatedObjectIdx].m_animation = animObject;
                m_lastAnimatedObjectIdx++;
            }
        }

        /// <summary>
        /// Hides all objects by resetting the count; later adds overwrite the slot contents.
        /// </summary>
        public void ClearAnimatedObjects()
        {
            m_lastAnimatedObjectIdx = 0;
        }

        /// <summary>
        /// Tests one car against this segment for the frame. The order is: one-shot road events for
        /// the player, distance culling for AI cars, road edges, the centre strip, water, roadside
        /// objects, then the other cars here. Edge, strip and water contacts only send feedback.
        /// The first object or car hit returns true at once, so the rest are not checked in that
        /// call.
        /// </summary>
        public bool CheckCollision(Car car, float dt)
        {
            // Look-ahead length: this frame's travel times 1.5. Example: speed 600 and dt 0.02
            // give 18.
            float carTravelDistance = ((car.GetCarParams().GetCurrentSpeed() * dt) * 1.5f); //1.5 - offset frofor frame rate (max frame rate is 25 * 2 = 50 FPS)

            // A stopped or reversing car checks nothing.
            if (carTravelDistance <= 0)
            {
                return false;
            }

            if (!car.GetIsAi())
            {
                //Fake collision stint
                switch (m_startOfNewRoadKind)
                {
                    // Each event resets m_startOfNewRoadKind, so it fires on the first player
                    // check only.
                    case GamePlayState.EnumRoadKind.ERK_LEFT_CHANGE_BG:
                        m_startOfNewRoadKind = GamePlayState.EnumRoadKind.ERK_STRAIGHT;
                        GamePlayState.GetInstance().SetTransitionTheme(GamePlayState.EnumTurnDirection.ETD_LEFT);
                        break;
                    case GamePlayState.EnumRoadKind.ERK_RIGHT_CHANGE_BG:
                        m_startOfNewRoadKind = GamePlayState.EnumRoadKind.ERK_STRAIGHT;
                        GamePlayState.GetInstance().SetTransitionTheme(GamePlayState.EnumTurnDirection.ETD_RIGHT);
                        break;
                    case GamePlayState.EnumRoadKind.ERK_SPLIT_FINAL:
                        m_startOfNewRoadKind = GamePlayState.EnumRoadKind.ERK_STRAIGHT;
                        // The side of the split is chosen by comparing the car's X with the
                        // segment's start X.
                        if (car.m_position.X < m_p0.X)
                        {
                            GamePlayState.GetInstance().AddTurnLeft();
                        }
                        else
                        {
                            GamePlayState.GetInstance().AddTurnRight();
                        }
                        break;
                    case GamePlayState.EnumRoadKind.ERK_CHANGE_END:
                        GamePlayState.GetInstance().UpdateRoadPassedInTimeAttack();
                        m_startOfNewRoadKind = GamePlayState.EnumRoadKind.ERK_NONE;
                        GamePlayState.GetInstance().AfterTurn();
                        break;
                }
            }
            else
            {
                // AI cars more than 2 segments behind the player are skipped. Example: with the
                // player at 100, an AI car at 97 or lower is skipped.
                if (s_player.GetCurrentSegmentIdx() - 2 > car.GetCurrentSegmentIdx())
                {
                    return false;
                }
                // AI cars more than 150 segments ahead are skipped too, except within the last 150
                // segments of the road. Example: on a road of length 1000 with the player at 100,
                // an AI car at 251 is skipped and one at 900 is not.
                if (s_player.GetCurrentSegmentIdx() + 150 < car.GetCurrentSegmentIdx() && car.GetCurrentSegmentIdx() < GamePlayState.GetInstance().GetRoadLength() - 150)
                {
                    return false;
                }
            }
            //try check if we can avoid any collisions
            //relative to cars lane
            float remoteBottomPoint = carTravelDistance + 200.0f + car.GetPosition().Z; //200 - car.m_position.Z is a layer with cars from other segments
            // The car-to-car checks below look from the car's Z up to remoteBottomPoint, which
            // adds 200 to the travel distance.
            float carWidth = car.GetWidth();

            //car collide with this point (let it be normal in left hand, or reversed in right)   
            s_carPoint.X = car.GetPosition().X;
            // s_carPoint is a top-down point, so its Y holds the car's Z.
            s_carPoint.Y = car.GetPosition().Z;

            //not precise method
            //temporary messure to avoid collisions with edges
            int edgesOffRoad = 0;
            // edgesOffRoad counts how many sides of the car lie past either road edge; the two
            // flags record which side.
            bool RoadIsOnLeft = false;
            bool RoadIsOnRight = false;
            //magic constant of half segment width
            //if left edge of car is out of boundaries
            if (s_carPoint.X - carWidth / 2.0f < -m_currentRaodHalfWidth || s_carPoint.X - carWidth / 2.0f > m_currentRaodHalfWidth) //we check currentRoadHalfWidth cauz there must be maximum of width points on the road and it is our region of interest
            {
                car.OnCollisionFeedback(CarCollisionType.ECCT_GRASS_LEFT, 0.0f, m_grass.GetColor());
                edgesOffRoad += 1;
                RoadIsOnLeft = true;
            }
            //if right edge of car is out of boundaries
            if (s_carPoint.X + carWidth / 2.0f < -m_currentRaodHalfWidth || s_carPoint.X + carWidth / 2.0f > m_currentRaodHalfWidth)
            {
                car.OnCollisionFeedback(CarCollisionType.ECCT_GRASS_RIGHT, 0.0f, m_grass.GetColor());
                edgesOffRoad += 1;
                RoadIsOnRight = true;
            }
            if (edgesOffRoad > 0)
            {
                // Both sides off: when the whole car lies past an edge, a correction feedback
                // passes the centre X at which the car would just touch that edge from outside.
                if (edgesOffRoad == 2)
                {
                    if (s_carPoint.X + carWidth / 2.0f < -m_currentRaodHalfWidth)
                    {
                        car.OnCollisionFeedback(CarCollisionType.ECCT_GRASS_LEFT_ROAD_CORRECTION, -m_currentRaodHalfWidth - carWidth / 2.0f, m_grass.GetColor());
                    }
                    if (s_carPoint.X - carWidth / 2.0f > m_currentRaodHalfWidth)
                    {
                        car.OnCollisionFeedback(CarCollisionType.ECCT_GRASS_RIGHT_ROAD_CORRECTION, m_currentRaodHalfWidth + carWidth / 2.0f, m_grass.GetColor());
                    }
                }
                else if (edgesOffRoad == 1)
                {
                    // One side off: the car gets the try-escape type for the side that is off.
                    if (RoadIsOnLeft)
                    {
                        car.OnCollisionFeedback(CarCollisionType.ECCT_GRASS_LEFT_TRY_ESCAPE, 0.0f, m_grass.GetColor());
                    }
                    else
                    {
                        car.OnCollisionFeedback(CarCollisionType.ECCT_GRASS_RIGHT_TRY_ESCAPE, 0.0f, m_grass.GetColor());
                    }
                }
            }

            //additional grass for fence rendering
			if(m_roadKind == GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_WITH_SEPARATOR && m_lastRoadKind == GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_WITH_SEPARATOR ||
				m_roadKind == GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_NO_BUSH)
			{
                // Centre strip of ±half a lane, checked on separator-after-separator and NO_BUSH
                // roads. The car's sides are taken at a third of its width from its centre, so it
                // must be well into the strip to count.
                RoadIsOnLeft = false;
                RoadIsOnRight = false;
                //magic constant of half segment width
                //if left edge of car is out of boundaries
                if (s_carPoint.X - carWidth / 3.0f > -Road.s_halfLaneWidth && s_carPoint.X - carWidth / 3.0f < Road.s_halfLaneWidth)
                {
                    car.OnCollisionFeedback(CarCollisionType.ECCT_GRASS_LEFT, 0.0f, m_grass.GetColor());
                    RoadIsOnLeft = true;
                }
                //if right edge of car is out of boundaries
                if (s_carPoint.X + carWidth / 3.0f > -Road.s_halfLaneWidth && s_carPoint.X + carWidth / 3.0f < Road.s_halfLaneWidth)
                {
                    car.OnCollisionFeedback(CarCollisionType.ECCT_GRASS_RIGHT, 0.0f, m_grass.GetColor());
					RoadIsOnRight = true;
                }
                if (RoadIsOnLeft && RoadIsOnRight)
                {
					// A car exactly at 0 is first nudged 0.5 to a random side, so the side test
					// below always picks a direction.
					if(car.m_position.X == 0.0f)
					{
						if (Car.s_rng.Next(100) < 50)
						{
							car.m_position.X -= 0.5f;
						}
						else
						{
							car.m_position.X += 0.5f;
						}
					}
					if (car.m_position.X < 0.0f)
					{
						car.LeaveGrass(false, 1);
					}
					else
					{
						car.LeaveGrass(true, -1);
					}
                }
				else if(RoadIsOnRight)
				{
					car.LeaveGrass(false, 0);
				}
                else if (RoadIsOnLeft)
                {
                    car.LeaveGrass(true, 0);
                }
            }

            // Water beside the road: a car side past the edge on a watery side sends a water
            // feedback, on top of the grass feedback above.
            if (m_water != GamePlayState.EnumWaterPosition.EWP_NONE)
            {
                //cause points was interpolated by the camera
                float xOffsetM0 = m_outP0.X;
                float yOffset0 = m_outP0.Y;
                float scale0 = m_scale0; //fake
                float width0 = m_currentRaodHalfWidth;
                float xOffsetM1 = m_outP0.X;
                float yOffset1 = m_outP0.Y;
                float scale1 = m_scale0; //fake
                float width1 = m_currentRaodHalfWidth;

                if (m_water == GamePlayState.EnumWaterPosition.EWP_LEFT_BEGIN || m_water == GamePlayState.EnumWaterPosition.EWP_LEFT_MIDDLE || m_water == GamePlayState.EnumWaterPosition.EWP_LEFT_END ||
                    m_water == GamePlayState.EnumWaterPosition.EWP_LEFT_AND_RIGHT_BEGIN || m_water == GamePlayState.EnumWaterPosition.EWP_LEFT_AND_RIGHT_MIDDLE || m_water == GamePlayState.EnumWaterPosition.EWP_LEFT_AND_RIGHT_END)
                {
                    if (s_carPoint.X - carWidth / 2.0f < -m_currentRaodHalfWidth)
                    {
                        car.OnCollisionFeedback(CarCollisionType.ECCT_WATER_LEFT, 0.0f, m_grass.GetColor());
                    }
                    if (s_carPoint.X + carWidth / 2.0f < -m_currentRaodHalfWidth)
                    {
                        car.OnCollisionFeedback(CarCollisionType.ECCT_WATER_RIGHT, 0.0f, m_grass.GetColor());
                    }
                }

                if (m_water == GamePlayState.EnumWaterPosition.EWP_RIGHT_BEGIN || m_water == GamePlayState.EnumWaterPosition.EWP_RIGHT_MIDDLE || m_water == GamePlayState.EnumWaterPosition.EWP_RIGHT_END ||
                    m_water == GamePlayState.EnumWaterPosition.EWP_LEFT_AND_RIGHT_BEGIN || m_water == GamePlayState.EnumWaterPosition.EWP_LEFT_AND_RIGHT_MIDDLE || m_water == GamePlayState.EnumWaterPosition.EWP_LEFT_AND_RIGHT_END)
                {
                    //if left edge of car is out of boundaries
                    if (s_carPoint.X - carWidth / 2.0f > m_currentRaodHalfWidth)
                    {
                        car.OnCollisionFeedback(CarCollisionType.ECCT_WATER_LEFT, 0.0f, m_grass.GetColor());
                    }
                    //if right edge of car is out of boundaries
                    if (s_carPoint.X + carWidth / 2.0f > m_currentRaodHalfWidth)
                    {
                        car.OnCollisionFeedback(CarCollisionType.ECCT_WATER_RIGHT, 0.0f, m_grass.GetColor());
                    }
                }
            }

            AnimWrapper obstacleAnimationWrapper;

            //it is a bit updated version of collision with obstacles
            for (int i = 0; i < m_lastAnimatedObjectIdx; ++i)
            {
                // Only objects ahead of the car count.
                if (car.m_position.Z < m_animatedObjects[i].m_position.Z) //too close to be collide
                {
                    obstacleAnimationWrapper = m_animatedObjects[i];
                    //we have to check collisions for every collidable hit box
                    if (obstacleAnimationWrapper.m_animation.GetCollisionRects().Count == 1)
                    {
                        // Obstacle narrower than the car: its two side points are tested against
                        // the rectangle the car sweeps, car width by travel distance.
                        if (obstacleAnimationWrapper.m_animation.GetCollisionRects()[0].Width < car.GetWidth())
                        {
                            s_pointToCheck.X = obstacleAnimationWrapper.m_position.X + obstacleAnimationWrapper.m_animation.GetCollisionRects()[0].Width / 2.0f * obstacleAnimationWrapper.m_animation.GetAnimScale();
                            s_pointToCheck.Y = obstacleAnimationWrapper.m_position.Z;
                            if (Tools.IsPointInRectangle(s_pointToCheck, s_carPoint, car.GetWidth(), carTravelDistance))
                            {

                                s_collisionZ = s_pointToCheck.Y;
                                // When OnCollisionFeedback returns true for a collectible, the
                                // item is consumed: its slot is swapped for s_emptyAnim, whose
                                // type is ECCT_UNKNOWN.
                                if (car.OnCollisionFeedback(obstacleAnimationWrapper.m_collisionType, FindClosestLane(car.m_position.X)))
                                {
                                    switch (m_animatedObjects[i].m_collisionType)
                                    {
                                        case CarCollisionType.ECCT_PACKAGE_COLLECT:
                                        case CarCollisionType.ECCT_DICS_COLLECT:
                                        case CarCollisionType.ECCT_VHS_COLLECT:
                                            m_animatedObjects[i] = s_emptyAnim; //collect me like a music note
                                            break;
                                    }
                                }
                                return true;
                            }
                            s_pointToCheck.X = obstacleAnimationWrapper.m_position.X - obstacleAnimationWrapper.m_animation.GetCollisionRects()[0].Width / 2.0f * obstacleAnimationWrapper.m_animation.GetAnimScale();
                            if (Tools.IsPointInRectangle(s_pointToCheck, s_carPoint, car.GetWidth(), carTravelDistance))
                            {
                                s_collisionZ = s_pointToCheck.Y;
                                if (car.OnCollisionFeedback(m_animatedObjects[i].m_collisionType, FindClosestLane(car.m_position.X)))
                                {
                                    switch (m_animatedObjects[i].m_collisionType)
                                    {
                                        case CarCollisionType.ECCT_PACKAGE_COLLECT:
                                        case CarCollisionType.ECCT_DICS_COLLECT:
                                        case CarCollisionType.ECCT_VHS_COLLECT:
                                            {
                                                m_animatedObjects[i] = s_emptyAnim; //collect me like a music note
                                            } break;
                                    }
                                }
                                return true;
                            }
                        }
                        else
                        {
                            // Obstacle at least as wide as the car: the car's two side points are
                            // tested against the obstacle's rectangle, of scaled width by travel
                            // distance, anchored at the obstacle's X and the car's Z.
                            s_pointToCheck.X = s_carPoint.X + car.GetWidth() / 2.0f;
                            s_pointToCheck.Y = obstacleAnimationWrapper.m_position.Z;

                            s_pointToCheck2.X = obstacleAnimationWrapper.m_position.X;
                            s_pointToCheck2.Y = s_carPoint.Y;
                            if (obstacleAnimationWrapper.m_collisionType != CarCollisionType.ECCT_UNKNOWN) //do not collide with grass
                            {
                                if (Tools.IsPointInRectangle(s_pointToCheck, s_pointToCheck2, obstacleAnimationWrapper.m_animation.GetCollisionRects()[0].Width * obstacleAnimationWrapper.m_animation.GetAnimScale(), carTravelDistance))
                                {
                                    s_collisionZ = obstacleAnimationWrapper.m_position.Z;
                                    if (car.OnCollisionFeedback(obstacleAnimationWrapper.m_collisionType, FindClosestLane(car.m_position.X)))
                                    {
                                        switch (m_animatedObjects[i].m_collisionType)
                                        {
                                            case CarCollisionType.ECCT_PACKAGE_COLLECT:
                                            case CarCollisionType.ECCT_DICS_COLLECT:
                                            case CarCollisionType.ECCT_VHS_COLLECT:
                                                m_animatedObjects[i] = s_emptyAnim; //collect me like a music note
                                                break;
                                        }
                                    }
                                    return true;
                                }
                            }
                            s_pointToCheck.X = s_carPoint.X - car.GetWidth() / 2.0f;
                            if (Tools.IsPointInRectangle(s_pointToCheck, s_pointToCheck2, obstacleAnimationWrapper.m_animation.GetCollisionRects()[0].Width * obstacleAnimationWrapper.m_animation.GetAnimScale(), carTravelDistance))
                            {
                                s_collisionZ = obstacleAnimationWrapper.m_position.Z;
                                if (car.OnCollisionFeedback(m_animatedObjects[i].m_collisionType, FindClosestLane(car.m_position.X)))
                                {
                                    switch (m_animatedObjects[i].m_collisionType)
                                    {
                                        case CarCollisionType.ECCT_PACKAGE_COLLECT:
                                        case CarCollisionType.ECCT_DICS_COLLECT:
                                        case CarCollisionType.ECCT_VHS_COLLECT:
                                            m_animatedObjects[i] = s_emptyAnim; //collect me like a music note
                                            break;
                                    }
                                }
                                return true;
                            }
                        }
                    }
                    else if (obstacleAnimationWrapper.m_animation.GetCollisionRects().Count > 1)
                    {
                        // Objects with several rectangles test each one, placed at the rectangle's
                        // scaled X plus half its width from the object's X.
                        for (int j = 0; j < obstacleAnimationWrapper.m_animation.GetCollisionRects().Count; ++j)
                        {
                            //we build by one collect object rectangular
                            if (obstacleAnimationWrapper.m_animation.GetCollisionRects()[j].Width * obstacleAnimationWrapper.m_animation.GetAnimScale() < car.GetWidth())
                            {
                                s_pointToCheck.X = obstacleAnimationWrapper.m_position.X + (obstacleAnimationWrapper.m_animation.GetCollisionRects()[j].X + obstacleAnimationWrapper.m_animation.GetCollisionRects()[j].Width / 2.0f) * obstacleAnimationWrapper.m_animation.GetAnimScale();
                                s_pointToCheck.Y = obstacleAnimationWrapper.m_position.Z;
                                if (Tools.IsPointInRectangle(s_pointToCheck, s_carPoint, car.GetWidth(), carTravelDistance))
                                {
                                    s_collisionZ = s_pointToCheck.Y;
                                    if (car.OnCollisionFeedback(obstacleAnimationWrapper.m_collisionType, FindClosestLane(car.m_position.X)))
                                    {
                                        switch (m_animatedObjects[i].m_collisionType)
                                        {
                                            case CarCollisionType.ECCT_PACKAGE_COLLECT:
                                            case CarCollisionType.ECCT_DICS_COLLECT:
                                            case CarCollisionType.ECCT_VHS_COLLECT:
                                                m_animatedObjects[i] = s_emptyAnim; //collect me like a music note
                                                break;
                                        }

                                    }
                                    return true;
                                }
                                s_pointToCheck.X = obstacleAnimationWrapper.m_position.X + (obstacleAnimationWrapper.m_animation.GetCollisionRects()[j].X + obstacleAnimationWrapper.m_animation.GetCollisionRects()[j].Width / 2.0f) * obstacleAnimationWrapper.m_animation.GetAnimScale();
                                if (Tools.IsPointInRectangle(s_pointToCheck, s_carPoint, car.GetWidth(), carTravelDistance))
                                {
                                    s_collisionZ = s_pointToCheck.Y;
                                    if (car.OnCollisionFeedback(obstacleAnimationWrapper.m_collisionType, FindClosestLane(car.m_position.X)))
                                    {
                                        switch (m_animatedObjects[i].m_collisionType)
                                        {
                                            case CarCollisionType.ECCT_PACKAGE_COLLECT:
                                            case CarCollisionType.ECCT_DICS_COLLECT:
                                            case CarCollisionType.ECCT_VHS_COLLECT:
                                                {
                                                    m_animatedObjects[i] = s_emptyAnim; //collect me like a music note
                                                } break;
                                        }
                                    }
                                    return true;
                                }
                            }
                            else
                            {
                                s_pointToCheck.X = s_carPoint.X + car.GetWidth() / 2.0f;
                                s_pointToCheck.Y = obstacleAnimationWrapper.m_position.Z;

                                s_pointToCheck2.X = obstacleAnimationWrapper.m_position.X + (obstacleAnimationWrapper.m_animation.GetCollisionRects()[j].X + obstacleAnimationWrapper.m_animation.GetCollisionRects()[j].Width / 2.0f) * obstacleAnimationWrapper.m_animation.GetAnimScale();
                                s_pointToCheck2.Y = s_carPoint.Y;
                                if (obstacleAnimationWrapper.m_collisionType != CarCollisionType.ECCT_UNKNOWN) //do not collide with grass
                                {
                                    if (Tools.IsPointInRectangle(s_pointToCheck, s_pointToCheck2, obstacleAnimationWrapper.m_animation.GetCollisionRects()[j].Width * obstacleAnimationWrapper.m_animation.GetAnimScale(), carTravelDistance))
                                    {
                                        s_collisionZ = obstacleAnimationWrapper.m_position.Z;
                                        if (car.OnCollisionFeedback(obstacleAnimationWrapper.m_collisionType, FindClosestLane(car.m_position.X)))
                                        {
                                            switch (m_animatedObjects[i].m_collisionType)
                                            {
                                                case CarCollisionType.ECCT_PACKAGE_COLLECT:
                                                case CarCollisionType.ECCT_DICS_COLLECT:
                                                case CarCollisionType.ECCT_VHS_COLLECT:
                                                    m_animatedObjects[i] = s_emptyAnim; //collect me like a music note
                                                    break;
                                            }
                                        }
                                        return true;
                                    }
                                }
                                s_pointToCheck.X = s_carPoint.X - car.GetWidth() / 2.0f;
                                if (Tools.IsPointInRectangle(s_pointToCheck, s_pointToCheck2, obstacleAnimationWrapper.m_animation.GetCollisionRects()[j].Width * obstacleAnimationWrapper.m_animation.GetAnimScale(), carTravelDistance))
                                {
                                    s_collisionZ = obstacleAnimationWrapper.m_position.Z;
                                    if (car.OnCollisionFeedback(obstacleAnimationWrapper.m_collisionType, FindClosestLane(car.m_position.X)))
                                    {
                                        switch (m_animatedObjects[i].m_collisionType)
                                        {
                                            case CarCollisionType.ECCT_PACKAGE_COLLECT:
                                            case CarCollisionType.ECCT_DICS_COLLECT:
                                            case CarCollisionType.ECCT_VHS_COLLECT:
                                                m_animatedObjects[i] = s_emptyAnim; //collect me like a music note
                                                break;
                                        }
                                    }
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            // Car against other cars on this segment: a sideways overlap with a car ahead inside
            // the window is a crash. It is reported to both cars with their relative X and returns
            // true.
            if (carTravelDistance > 0)
            {
                Car carTwo = null;
                for (int i = 0; i < m_carsList.Count; i++)
                {
                    carTwo = m_carsList[i];
                    if (carTwo != car)
                    {
                        if (System.Math.Abs(carTwo.m_position.X - car.m_position.X) < (carTwo.GetWidth() + car.GetWidth()) / 2.0f)
                        {
                            if (remoteBottomPoint > carTwo.m_position.Z && car.m_position.Z < carTwo.m_position.Z)
                            {
                                carTwo.OnCollisionFeedback(CarCollisionType.ECCT_CAR_COLLISON, carTwo.m_position.X - car.m_position.X, default(Color), car);
                                car.OnCollisionFeedback(CarCollisionType.ECCT_CAR_COLLISON, car.m_position.X - carTwo.m_position.X, default(Color), carTwo);
                                return true;
                            }
                        }
                        else
                        {
                            // No overlap: the player may score a near miss or sound a horn, and AI
                            // cars may show anger. None of this returns true.
                            if (!car.GetIsAi())
                            {
                                if (GamePlayState.GetInstance().GetGamePlayParams().GetGameplayType() == GamePlayState.EnumGameMode.EGM_TIME_ATTACK)
                                {
                                    // Time attack scores each passed car once, and never while the
                                    // player's collision timer runs.
                                    if (!carTwo.GetWasNearMiss() && !(car.GetCollisionTimer() > 0.0f))
                                    {
                                        if (car.GetCarParams().GetCurrentSpeed() > carTwo.GetCarParams().GetCurrentSpeed() && carTwo.m_position.Z - car.m_position.Z < carTravelDistance)
                                        {
                                            // A distance below 0 means the other car is to the
                                            // left. The tiers are 1.15, 1.275 and 1.35 car widths;
                                            // with a width of 40 these are 46, 51 and 54 and give
                                            // levels 0 (with a horn), 1 and 2.
                                            float distance = carTwo.m_position.X - car.m_position.X;
                                            if (distance < 0)
                                            {
                                                if (-distance < car.GetWidth() * 1.15f)
                                                {
                                                    car.SetNearMiss(Racer.NearMiss.EnumNearMiss.ENM_LEFT, 0);
                                                    car.GiveAHorn(Racer.NearMiss.EnumNearMiss.ENM_LEFT);
                                                    carTwo.SetWasNearMiss(true);
                                                }
                                                else if (-distance < car.GetWidth() * 1.275f)
                                                {
                                                    car.SetNearMiss(Racer.NearMiss.EnumNearMiss.ENM_LEFT, 1);
                                                    carTwo.SetWasNearMiss(true);
                                                }
                                                else if (-distance < car.GetWidth() * 1.35f)
                                                {
                                                    car.SetNearMiss(Racer.NearMiss.EnumNearMiss.ENM_LEFT, 2);
                                                    carTwo.SetWasNearMiss(true);
                                                }
                                            }
                                            else
                                            {
                                                if (distance < car.GetWidth() * 1.15f)
                                                {
                                                    car.SetNearMiss(Racer.NearMiss.EnumNearMiss.ENM_RIGHT, 0);
                                                    car.GiveAHorn(Racer.NearMiss.EnumNearMiss.ENM_RIGHT);
                                                    carTwo.SetWasNearMiss(true);
                                                }
                                                else if (distance < car.GetWidth() * 1.275f)
                                                {
                                                    car.SetNearMiss(Racer.NearMiss.EnumNearMiss.ENM_RIGHT, 1);
                                                    carTwo.SetWasNearMiss(true);
                                                }
                                                else if (distance < car.GetWidth() * 1.35f)
                                                {
                                                    car.SetNearMiss(Racer.NearMiss.EnumNearMiss.ENM_RIGHT, 2);
                                                    carTwo.SetWasNearMiss(true);
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Other modes only sound the horn, within 1.05 * 1.5 = 1.575
                                    // car widths.
                                    if (car.GetCarParams().GetCurrentSpeed() > carTwo.GetCarParams().GetCurrentSpeed() && (carTwo.m_position.Z - car.m_position.Z < carTravelDistance))
                                    {
                                        float distance = carTwo.m_position.X - car.m_position.X;
                                        if (distance < 0)
                                        {
                                            if (-distance < car.GetWidth() * 1.05f * 1.5f)
                                            {
                                                //near miss
                                                car.GiveAHorn(Racer.NearMiss.EnumNearMiss.ENM_LEFT);
                                            }
                                        }
                                        else
                                        {
                                            if (distance < car.GetWidth() * 1.05f * 1.5f)
                                            {
                                                //near miss
                                                car.GiveAHorn(Racer.NearMiss.EnumNearMiss.ENM_RIGHT);
                                            }
                                        }
                                    }
                                }
                            }
                            else //is AI car
                            {
                                // AI cars passing AI cars use the same 1.575-width test to show
                                // anger.
                                if (carTwo.GetIsAi())
                                {
                                    //checks just like a normal car
                                    if (car.GetCarParams().GetCurrentSpeed() > carTwo.GetCarParams().GetCurrentSpeed() && (carTwo.m_position.Z - car.m_position.Z < carTravelDistance))
                                    {
                                        float distance = carTwo.m_position.X - car.m_position.X;
                                        if (distance < 0)
                                        {
                                            if (-distance < car.GetWidth() * 1.05f * 1.5f)
                                            {
                                                //get angry
                                                car.ShowAnger(Racer.NearMiss.EnumNearMiss.ENM_LEFT);
                                            }
                                        }
                                        else
                                        {
                                            if (distance < car.GetWidth() * 1.05f * 1.5f)
                                            {
                                                //horn
                                                car.ShowAnger(Racer.NearMiss.EnumNearMiss.ENM_RIGHT);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        //Its here - such a bad architecture. Not a good example.
        public float FindClosesLaneWithElimination(float objX, Car myCar, Car collitingCar)
        {
            // Returns the centre X of the closest lane not held by either car or by any car on
            // this segment. With half-lane width w = far half width / lanes, lane i sits at (i -
            // n/2) * 2w + w. Example: 3 lanes and a half width of 300 give w = 100 and centres at
            // -200, 0 and 200. If every lane is removed, the starting value 123456.07 comes back
            // unchanged.
            float foundX = 123456.07f;
            float x = 0;
            float lacesNumber = RoadLanes(m_roadKind);
            float laceWidth = m_currentRaodHalfWidth / lacesNumber;
            float twoLaceWidths = 2 * laceWidth;

            List<int> lanesMap = new List<int>();
            // STRAIGHT_7_LEFT offers only lanes 0 and 1 here.
            for (int i = 0; i < (m_roadKind == GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_LEFT ? 2 : RoadLanes(m_roadKind)); ++i)
            {
                lanesMap.Add(i);
            }

			//EXTRA REMOVE
			if (m_roadKind == GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_WITH_SEPARATOR)
			{
				// Lane 3 is never a target on a separator road.
				lanesMap.Remove(3);
			}

			lanesMap.Remove((int)myCar.GetLane(0));
			lanesMap.Remove((int)myCar.GetLane(1));
			lanesMap.Remove((int)collitingCar.GetLane(0));
			lanesMap.Remove((int)collitingCar.GetLane(1));

			for(int i = 0; i < m_carsList.Count; ++i)
			{
				lanesMap.Remove((int)m_carsList[i].GetLane(0));
				lanesMap.Remove((int)m_carsList[i].GetLane(1));
			}

			for (int i = 0; i < lanesMap.Count; ++i)
			{
				x = ((float)lanesMap[i] - lacesNumber / 2.0f) * twoLaceWidths + laceWidth;
				if (System.Math.Abs(objX - x) < System.Math.Abs((objX - foundX)))
				{
					foundX = x;
				}
			}


			return foundX;
        }

        //get the nearest lane on current road
        public float FindClosestLane(float objX)
        {
            // Centre X of the lane nearest objX, using the same lane formula. Example: 7 lanes
            // with a half width of 700 give w = 100, so lane i sits at (i - 3) * 200 and lane 3 at
            // 0. STRAIGHT_7_LEFT searches lanes 0 and 1, STRAIGHT_7_RIGHT lanes 4 to 6, and
            // separator and split kinds skip lane 3. A kind with no lanes returns the starting
            // value 123456.07.
            float x = 0;
            float foundX = 123456.07f;
            float lacesNumber = m_roadKind == GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_LEFT ? 2 : RoadLanes(m_roadKind);
            float lacesNumberAll = RoadLanes(m_roadKind);
            float laceWidth = m_currentRaodHalfWidth / lacesNumberAll;
            float twoLaceWidths = 2 * laceWidth;

            for (int i = (m_roadKind == GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_RIGHT ? 4 : 0); i < lacesNumber; ++i)
            {

				if((m_roadKind == GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_WITH_SEPARATOR || m_roadKind == GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_SPLIT) && i == 3)
				{
					continue;
				}	

				x = ((float)i - lacesNumberAll / 2.0f) * twoLaceWidths + laceWidth;
                if (System.Math.Abs(objX - x) < System.Math.Abs((objX - foundX)))
                {
                    foundX = x;
                }
            }

            return foundX;
        }
        #endregion //obstacles and collidable animations

        /// <summary>
        /// Arms the one-shot event that CheckCollision handles on the player's next check.
        /// </summary>
        public void SetStartOfANewRoadKind(GamePlayState.EnumRoadKind startOfNewRoadKind)
        {
            m_startOfNewRoadKind = startOfNewRoadKind;
        }

        /// <summary>
        /// Sets the water side for both drawing and collision.
        /// </summary>
        public void SetWaterOnRoadSide(GamePlayState.EnumWaterPosition waterPostion)
        {
            m_water = waterPostion;
        }

        public void SetCurve(float curve)
        {
            m_curve = curve;
        }

        public float GetCurve()
        {
            return m_curve;
        }

        /// <summary>
        /// Share of the curve reached at zpos. Example: curve 30 at the segment midpoint gives 15;
        /// a Z outside the segment extrapolates below 0 or past the full curve.
        /// </summary>
        public float GetCurveValueByZ(float zpos)
        {
            //%
            float percents = (zpos - m_p0.Z) / (m_p1.Z - m_p0.Z);
            return m_curve * percents;
        }

        /// <summary>
        /// Returns the live list, so changes made by the caller affect this segment.
        /// </summary>
        public List<Car> GetCarsList()
        {
            return m_carsList;
        }

        /// <summary>
        /// False on width transition segments.
        /// </summary>
        public bool IsRoadKindEqualLasRoadKind()
        {
            return m_roadKind == m_lastRoadKind;
        }

        public GamePlayState.EnumSegmentKind GetRoadKind()
        {
            return m_roadKind;
        }

        public GamePlayState.EnumSegmentKind GetLastRoadKind()
        {
            return m_lastRoadKind;
        }

        /// <summary>
        /// Returns the constructor's intermediate value.
        /// </summary>
        public int GetIntermediateStep()
        {
            return m_intermediate;
        }

        /// <summary>
        /// Near-end split shift used by OnRender and the split car drawing.
        /// </summary>
        public void SetTurnStep(float turnStep)
        {
            m_turnStep = turnStep;
        }

        public void SetNextTurnStep(float nextTurnStep)
        {
            m_turnStepNext = nextTurnStep;
        }

        /// <summary>
        /// Static: one player is shared by all segments.
        /// </summary>
        public static void SetPlayersCar(Car player)
        {
            BasicSegment.s_player = player;
        }
    }
}
