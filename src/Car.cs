/*
 * Simulates and draws one car of the racing game. The same class serves the player's car and the
 * traffic, opponent and police cars that a CarBasicAI drives. The constructor loads the car's
 * animation, wheel sets and sounds, and fills the class-wide image, sound and wheel tables on
 * first use. Each frame, OnUpdate runs the CarState machine, steering, nitro, smoke and sound, and
 * OnRender projects the car through Globals.s_camera and draws it with its particles and overlays.
 * Input arrives as flags set by OnKeyPressed and OnKeyHold, which OnUpdate consumes and clears;
 * contacts arrive through OnCollisionFeedback, which switches CarState.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

using GameEngine.Engine;
using GameEngine.Racer;
using GameEngine.Engine.input;
using GameEngine.Racer.ParticleEngine;
using GameEngine.Racer.Events;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Components;
using GameEngine.Engine.audio;
using GameEngine.Racer.Missions;

namespace GameEngine
{
    /// <summary>
    /// IComparable sorts cars by road Z with the farthest ahead first. The AI control layouts are
    /// also handled in OnKeyHold, which the grass and water branches of OnCollisionFeedback call to
    /// steer AI cars back.
    /// </summary>
    class Car : GameObject, IKeyHandler, IComparable
    {
        #region private
        /// <summary>
        /// Crash, whoosh, horn and car-hit sounds are static. They are loaded once, guarded by
        /// s_crash[0] being null, so every car plays the same instances.
        /// </summary>
        private static Sfx[] s_crash = new Sfx[3];
        private static Sfx[] s_whoosh = new Sfx[3];
        private static Sfx[] s_horn = new Sfx[5];
        private static Sfx[] s_crashWithCar = new Sfx[3];
        /// <summary>
        /// One engine sound shared by every AI car. Its pan and pitch follow whichever AI car last
        /// ran ProcessEngineSound. The first AI car or PreloadSFXForTrackGen loads it; Deinitialize
        /// sets it back to null, so the next AI car constructor loads it again.
        /// </summary>
        private static Sfx s_sfxEngine = null;
        private static Sfx s_nitroSfx;

        /// <summary>
        /// Stored by SetOwnerId. GetOwnerId returns it only for opponent and ECAT_BOBG AI cars.
        /// </summary>
        private int m_ownerId;


        /// <summary>
        /// Emoji bubble drawn over AI cars while m_curseTimer is positive. Player cars get a
        /// DummyCarComponent here.
        /// </summary>
        private CarComponent m_curseComponent;
        //even if beaconComponent contains only a single AnimObject, we will have its own tick which depends on a speed
        //however when AI is careerEnd, this objects gets to be stationary, that's why it's here - not in a CarAnim
        private CarComponent m_beaconComponent;
        /// <summary>
        /// Avatar drawn above the car: an AvatarComponent for enemy avatar ids of 0 or more, a
        /// DummyCarComponent otherwise.
        /// </summary>
        private CarComponent m_avatarComponent;
        /// <summary>
        /// NearMiss components at fixed screen points for the player, DummyCarComponent for AI
        /// cars. SetNearMiss casts these to NearMiss, so it needs a player car.
        /// </summary>
        private CarComponent m_nearMissLeft;
        private CarComponent m_nearMissRight;
        /// <summary>
        /// Engine model. OnUpdate passes it the requested acceleration each frame, and Accelerate,
        /// TireBurn handling and sound pitch read its RPM.
        /// </summary>
        private CarEngine m_engine;
        private AnimObject m_smokeAnim;
        /// <summary>
        /// Set by the first OnFinishLine, so the finish-line event is dispatched only once for this
        /// car.
        /// </summary>
        private bool m_finishLinePassed;
        private bool m_wadNearMiss;
        /// <summary>
        /// OnRender draws nothing while this is false. The hard-collision state clears it for the
        /// lane slide, and the inviolability blink toggles it.
        /// </summary>
        private bool m_enableRender;
        private bool m_isAi;

        /// <summary>
        /// Set when the player knocks into a car ahead of it. While the car-to-car state lasts,
        /// OnUpdate then brakes at 1.5 times the braking force.
        /// </summary>
        private bool m_iHitCar;
        /// <summary>
        /// Requests wheel smoke and tire-burn sound for the current frame. ProcessSounds sets it
        /// back to false at its end, so every frame must ask again.
        /// </summary>
        private bool m_showSmoke;
        private bool m_showStopLight;
        /// <summary>
        /// True for every third car constructed, counted by s_allowSmokeCounter. Only AI cars read
        /// it, to decide whether heavy damage emits smoke.
        /// </summary>
        private bool m_allowDestructionSmoke;

        /// <summary>
        /// Start and target X of the lane snap after a hard collision. OnUpdate slides between them
        /// during the last second of m_collisionTimer.
        /// </summary>
        private float m_oldPositionX;
        private float m_newPositionX;
        /// <summary>
        /// Seconds left of the current collision reaction. Steering and curve push are skipped,
        /// Accelerate is ignored and surface slowdown is not applied while it is above zero.
        /// </summary>
        private float m_collisionTimer;
        /// <summary>
        /// Road curve offset dx from the previous update. The curve pushes the car by the change
        /// since that update, not by dx itself.
        /// </summary>
        private float m_lastDx;
        /// <summary>
        /// Fraction of max speed times dt, worked out in OnUpdate. It scales lateral movement and
        /// the background parallax.
        /// </summary>
        private float m_speedPercentageDt;
        /// <summary>
        /// Acceleration requested this frame by Accelerate or Break. OnUpdate hands it to the
        /// engine and sets it back to zero at its end.
        /// </summary>
        private float m_currentAcceleration;
        private float m_lastDt;
        /// <summary>
        /// Seconds spent in ECS_TIRE_BURN or ECS_BOOSTED_START. Both states read it and neither
        /// resets it.
        /// </summary>
        private float m_burnTimer;
        /// <summary>
        /// Seconds since the last nitro shot. The constructor starts it at 1.1 times
        /// NITRO_TIME_MAX, so OnUpdateNitro treats nitro as off until the X key sets it to zero.
        /// </summary>
        private float m_nitroTimer;
        /// <summary>
        /// How far the nitro screen lines have slid, from 0 up to 0.75. OnRender interpolates the
        /// line positions with it.
        /// </summary>
        private float m_nitroDelta0;
        /// <summary>
        /// Seconds left for the curse bubble. It is set to -1 when it runs out and to 3 by
        /// ShowAnger.
        /// </summary>
        private float m_curseTimer;
        private CarNitroState m_nitroState;

        /// <summary>
        /// Two lane slots, both -1 until set. A car between lanes holds two different values;
        /// GetLowerLane and GetMiddleLane combine them.
        /// </summary>
        float[] m_currentLanes;
        private int m_myPadId;
        /// <summary>
        /// Frame counter for heavy-damage smoke. Smoke is made when it reaches 3, and
        /// GenDamageParticles sets it back to 0.
        /// </summary>
        private int m_smokeDivider;
        /// <summary>
        /// Index of the road segment the car is on. It is set from outside through
        /// SetCurrentSegmentIdx and compared with the player's index for shaking and ride bumps.
        /// </summary>
        private int m_currentSegmentIdx;
        /// <summary>
        /// Unsigned sprite index, the absolute value of m_currentFrame. Negative steering frames
        /// reuse the positive sprite drawn mirrored.
        /// </summary>
        private int m_currentAbsFrame;
        /// <summary>
        /// Signed steering frame. Negative values move X down and are drawn mirrored, and 0 is
        /// straight. On animations with at least four frames, TurnLeft and TurnRight skip
        /// magnitudes 1 and 2, which TranslateAnimFrame uses for slopes.
        /// </summary>
        private int m_currentFrame;
        /// <summary>
        /// Index of the last tire-burn sound, cycled 0, 1, 2 so that successive skids use different
        /// samples. It starts at a random value.
        /// </summary>
        private int m_breakingSoundId;
        /// <summary>
        /// Segment index at which the player's ride-height bump was last re-rolled.
        /// </summary>
        private int m_lastSegmentId;
        /// <summary>
        /// Pixels added to the drawn Y to shake the car. The player rolls 0, 6 or 12 on the road;
        /// OnRender multiplies it by the render scale.
        /// </summary>
        private int m_heightRideOffset;
        /// <summary>
        /// Counts grass and water contacts. Every fifth one re-rolls the shake offset.
        /// </summary>
        private int m_shakeCarTimer;
        /// <summary>
        /// Counts nitro updates, so that flame particles spawn once per NITRO_PARTICLE_DIVIDER
        /// calls.
        /// </summary>
        private int m_nitroParticleDivider;

        //wheel set and engine start set
        private List<AnimSubFramePlaceholder> m_wheelTR;
        /// <summary>
        /// Wheel placeholders of this car's animation. Those with image X below zero go to the BL
        /// list and the rest to BR, while third-wheel ones go to TR. LoadWheels fills these lists
        /// and hooks their render callbacks.
        /// </summary>
        private List<AnimSubFramePlaceholder> m_wheelBR;
        private List<AnimSubFramePlaceholder> m_wheelBL;
        /// <summary>
        /// Collision rectangles per animation frame, indexed by sprite index. OnRender uses their
        /// width for projection scale and their height to place overlays.
        /// </summary>
        private List<Rectanglef> m_collisions;
        /// <summary>
        /// Stop-light placeholders. Break switches them on, and OnRender switches them off after
        /// the car has been drawn.
        /// </summary>
        private List<AnimSubFramePlaceholder> m_stopLigths;
        /// <summary>
        /// Placeholders marking where wheel smoke is drawn for each frame. The constructor hides
        /// their own images.
        /// </summary>
        private List<AnimSubFramePlaceholder> m_smokePositions;

        /// <summary>
        /// Controller that drives the car. The player and opponents whose race has ended hold a
        /// CarDummyAi.
        /// </summary>
        private CarBasicAI m_Ai;

        /// <summary>
        /// Road segment the car is on. It is null until SetCurrentSegment is called, and the
        /// collision handlers and background offset read it.
        /// </summary>
        private BasicSegment m_currentSegment;
        private CarParameters m_carParams;
        /// <summary>
        /// Screen positions of the rear wheels. The BR and BL BeforeRender callbacks store them
        /// while the car animation draws, and OnRender then places the wheel emitters there.
        /// </summary>
        private Vector3 m_leftRearWheelPosition;
        private Vector3 m_rightRearWheelPosition;
        /// <summary>
        /// Last projected screen point of the car, whose Z carries the projected width. It is
        /// reused for emitters, avatar and curse bubble.
        /// </summary>
        private Vector3 m_outPoint;

        /// <summary>
        /// Nitro shots left. Players start with 2 when the saved car has nitro maxed and otherwise
        /// with 0; AI cars start with 0.
        /// </summary>
        private int m_nitroShots;

        /// <summary>
        /// Seconds a steer key has been held while the frame is short of ±4. It scales how far the
        /// player's X moves per frame.
        /// </summary>
        private float m_turnTime;
        /// <summary>
        /// X moved by steering in the latest frame.
        /// </summary>
        private float m_lastTurnValue;
        /// <summary>
        /// Car-to-car contacts are ignored while it runs, both by the player and by any car
        /// touching the inviolable player. The car blinks meanwhile.
        /// </summary>
        private float m_inviolabilityTimer; //3 sec infinity timer
        /// <summary>
        /// Seconds since the last try to play a tire sound. Smoke is forced on for 0.5 s after each
        /// try.
        /// </summary>
        private float m_smokeTimer;
        /// <summary>
        /// Horizontal background parallax built from the segment curve, for the player only.
        /// </summary>
        private float m_bgXOffset;
        /// <summary>
        /// Vertical background offset that follows changes in the car's Y and decays on flat road.
        /// </summary>
        private float m_bgHeight;
        private float m_lastHeight;
        /// <summary>
        /// Wheel animation position, advanced in proportion to speed. Its integer part picks one of
        /// three wheel images.
        /// </summary>
        private float m_wheelFrame;
        /// <summary>
        /// Per-frame lateral unit. It equals m_speedPercentageDt while riding and a quarter of it
        /// during car-to-car knocks.
        /// </summary>
        private float m_deltaX;
        /// <summary>
        /// Delay between steering frame steps. The player gets 0.1 - 0.05 * steering factor, so 0.1
        /// s at factor 0 and 0.05 s at factor 1; AI cars keep 0.05.
        /// </summary>
        private float m_steeringDelay;
        /// <summary>
        /// Builds up time toward the next steering step. It grows more slowly at high speed.
        /// </summary>
        private float m_frameTime;

        /// <summary>
        /// Bit flags of the steer keys held this frame, set by OnKeyHold and cleared by OnUpdate.
        /// m_lastKeysControl keeps the previous frame's set, to detect new presses and reversals.
        /// </summary>
        private CarControls m_keysControl;
        private CarControls m_lastKeysControl;

        /// <summary>
        /// Animation drawn this frame: m_anim, or m_nitroAnim for cars far ahead.
        /// </summary>
        private AnimObject m_animToRender;
        private AnimObject m_anim;
        /// <summary>
        /// Car-only animation, used for nitro afterimages and for cars far ahead. Only the player
        /// car types load it; traffic, police and final-race cars leave it null.
        /// </summary>
        private AnimObject m_nitroAnim;

        /// <summary>
        /// A real vibration adapter for the player and a no-op dummy for AI cars, so the collision
        /// branches can call it unconditionally.
        /// </summary>
        private InputManager.VibrationDummy m_vibrationControl;

        /// <summary>
        /// Reset to ECCT_UNKNOWN at the top of OnUpdate and set by left-grass contact of AI cars.
        /// </summary>
        private CarCollisionType m_wasturnLeft; //for AI purpose - do not cross the line
        #endregion
        /// <summary>
        /// Builds a non-AI ECAT_DUMMY car from another car's parameters and avatar id. Because isAi
        /// is false, the main constructor replaces the avatar id with -20 and gives it a
        /// CarDummyAi.
        /// </summary>
        public Car(Car car) : this(car.m_carParams, false, CarAIType.ECAT_DUMMY, car.m_enemyAvatarId, EnumPoliceCarDensity.EPCD_NONE)
        {

        }
        /// <summary>
        /// Tracks repeated hits by the player on one car. It holds that car, how many hits in a row
        /// followed the first, and the seconds counted since the counter became non-zero.
        /// </summary>
        private class CarCollisionNode
        {
            public float m_lastCollisionTimeDelta;
            public Car m_lastCollisionCar;
            public int m_collisionCounter;

            public CarCollisionNode()
            {
                ClearData();
            }

            public void ClearData()
            {
                m_lastCollisionTimeDelta = 0f;
                m_lastCollisionCar = null;
                m_collisionCounter = 0;
            }
        }

        /// <summary>
        /// Only player cars use this node, in the ECCT_CAR_COLLISON branch of OnCollisionFeedback.
        /// </summary>
        private CarCollisionNode m_collisionNode = new CarCollisionNode();
        /// <summary>
        /// Screen X of the car at the last render, used to place nitro afterimages. Both entries
        /// end up holding the same value.
        /// </summary>
        private float[] m_lastXPositions = new float[2];
        int m_enemyAvatarId = -1;
        /// <summary>
        /// Emitters for flung car parts, damage smoke, rear-wheel grass, water and nitro particles,
        /// and full-screen water drops. OnUpdate updates all of them; OnRender draws all but the
        /// screen one, which GetScreenParticleEmitter exposes.
        /// </summary>
        private ParticleEmitter m_carPartsEmitter = new ParticleEmitter(false);
        private ParticleEmitter m_smokeEmitter = new ParticleEmitter(false);
        private ParticleEmitter m_leftWheelEmitter = new ParticleEmitter(false);
        private ParticleEmitter m_rightWheelEmitter = new ParticleEmitter(false);
        private ParticleEmitter m_scrrenEmitter = new ParticleEmitter(false);

        //distance to player
        float m_distaneceToPlayer = 100f;
        /// <summary>
        /// Z and X distance from this car to the current player, refreshed every OnUpdate; positive
        /// Z means this car is ahead. They drive sound volume and pan and the tire-sound cut-off.
        /// </summary>
        float m_xDistaneceToPlayer = 100f;

        /// <summary>
        /// Counts every construction, so that every third car gets m_allowDestructionSmoke.
        /// </summary>
        private static uint s_allowSmokeCounter = 0;

        /// <summary>
        /// Shared generator for ride-height bumps and shake offsets.
        /// </summary>
        public static System.Random s_rng = new System.Random();

        /// <summary>
        /// Three tire-burn sounds owned by each car and played in turn.
        /// </summary>
        private Sfx[] m_sfxTireBurn = new Sfx[3];
        private Sfx m_sfxEngine;
        private Sfx m_sfxCrowd;
        /// <summary>
        /// Per-car generator for particles, horns, curses and nitro jitter.
        /// </summary>
        private Random m_rng;

        /// <summary>
        /// Scratch vector for the wheel smoke position, shared by all cars and only valid inside
        /// one OnRender call.
        /// </summary>
        static private Vector3 s_tmpVec3 = new Vector3();

        /// <summary>
        /// Start and end screen positions of six left and six right nitro lines. They are worked
        /// out once from the line image sizes.
        /// </summary>
        private static Vector2[] s_leftNitroStartPosition = new Vector2[6];
        private static Vector2[] s_leftNitroEndPosition = new Vector2[6];
        private static Vector2[] s_rightNitroStartPosition = new Vector2[6];
        private static Vector2[] s_rightNitroEndPosition = new Vector2[6];
        /// <summary>
        /// Indices 0–5 are the left nitro lines; 6–11 load the same files and are flipped for the
        /// right side.
        /// </summary>
        private static GameEngine.Engine.Image[] s_nitroLine = new GameEngine.Engine.Image[12];

        /// <summary>
        /// Debris images flung by a hard collision, one particle try per image.
        /// </summary>
        private static Engine.Image[] s_parts = new Engine.Image[7];
        private static Engine.Image[] s_grass = new Engine.Image[3];
        private static Engine.Image[] s_sand = new Engine.Image[3];
        private static Engine.Image[] s_water = new Engine.Image[5];

        /// <summary>
        /// Emoji images for curse bubbles: the general set and the police set.
        /// </summary>
        private static Engine.Image[] s_curseImgs = new Engine.Image[8];
        private static Engine.Image[] s_cursePoliceImgs = new Engine.Image[4];

        private static Engine.Image s_smoke;
        private static Engine.Image s_nitroImg;
        private static Engine.Image s_curseBG;

        /// <summary>
        /// Pan shared by every AI engine call. Each constructor sets it back to 0, and
        /// ProcessEngineSound eases it.
        /// </summary>
        static float s_lastEnginePan = 0f;

        /// <summary>
        /// Builds a player car when isAi is false, otherwise an AI of aiType. Avatar ids of -20 or
        /// lower and -1 give no avatar; other ids index EnemyDefaultConfigs.s_avatar. The order is
        /// AI setup, shared images, animation and wheels, placeholders and collision boxes, engine,
        /// and then sounds.
        /// </summary>
        public Car(CarParameters carParams, bool isAi = false, CarAIType aiType = CarAIType.ECAT_TRAFFIC, int enemyAvatarId = -1, EnumPoliceCarDensity enumPoliceCarDensity = EnumPoliceCarDensity.EPCD_LOW)
        {
            // No keys held yet. OnUpdate compares these two values to detect new presses.
            m_keysControl = CarControls.ECC_INVALID;
            m_lastKeysControl = CarControls.ECC_INVALID;

            m_steeringDelay = 0.05f;
            s_lastEnginePan = 0f;

            // Both lane slots start unset at -1.
            m_currentLanes = new float[2];
            m_currentLanes[0] = -1f;
            m_currentLanes[1] = -1f;

            m_inviolabilityTimer = 0f;
            m_lastTurnValue = 0f;
            m_lastSegmentId = 0;
            m_heightRideOffset = 0;

            m_carParams = carParams;
            if (!isAi)
            {
                // Example: steering factor 0.6 gives 0.1 - 0.03 = 0.07 s between the player's
                // steering steps.
                m_steeringDelay = 0.1f - 0.05f * m_carParams.GetSteeringFactor();
            }

            m_rng = new Random();

            // The counter is pre-incremented, so the 3rd, 6th, 9th car constructed, and so on, get
            // true.
            if (((++s_allowSmokeCounter) % 3) == 0)
            {
                m_allowDestructionSmoke = true;
            }
            else
            {
                m_allowDestructionSmoke = false;
            }

            if (isAi)
            {
                // AI cars never show near-miss indicators.
                m_nearMissLeft = new DummyCarComponent();
                m_nearMissRight = new DummyCarComponent();

                // Traffic and police cars start at full speed and already riding. Opponents keep
                // the speed and state their parameters hold.
                switch (aiType)
                {
                    case CarAIType.ECAT_TRAFFIC:
                        {
                            m_Ai = new CarTrafficAI(aiType, this);
                            this.ForceSpeed(carParams.GetMaxSpeed());
                            m_carParams.SetCarState(CarState.ECS_RIDE);
                            break;
                        }
                    case CarAIType.ECAT_OPPONENT:
                    case CarAIType.ECAT_BOBG:
                        {
                            // Opponents take their AI parameter from the current level's enemy
                            // data.
                            m_Ai = new CarCompetitorAI(aiType, this, GamePlayState.GetInstance().GetGamePlayParams().GetLevelData().GetEnemyParam0());
                            break;
                        }
                    case CarAIType.ECAT_POLICE:
                        {
                            // Police always get EPD_HARD difficulty and the density passed in.
                            m_Ai = new CarPoliceAI(aiType, this, CarPoliceAI.EnumPoliceDifficulty.EPD_HARD, enumPoliceCarDensity);
                            this.ForceSpeed(carParams.GetMaxSpeed());
                            m_carParams.SetCarState(CarState.ECS_RIDE);
                            break;
                        }

                }

                // AI cars carry no nitro shots, so IsNitroEnabled is false for them.
                m_nitroShots = 0;
            }
            else
            {
                // Player: nitro shots from the save, near-miss indicators at fixed screen points,
                // and the avatar id forced to -20, which gives no avatar and owner id -20.
                m_nitroShots = Globals.s_saveGame.IsSelectedCarNitroMax() ? 2 : 0;
                m_nearMissLeft = new NearMiss(NearMiss.EnumNearMiss.ENM_LEFT, new Vector3(450f, 600f, 0f));
                m_nearMissRight = new NearMiss(NearMiss.EnumNearMiss.ENM_RIGHT, new Vector3(1178f, 600f, 0f));

                enemyAvatarId = -20;
                m_Ai = new CarDummyAi(aiType, this);
            }


            // 1.1 times the maximum keeps the timer above NITRO_TIME_MAX, which OnUpdateNitro
            // treats as no nitro running.
            m_nitroTimer = Defines.NITRO_TIME_MAX * 1.1f;
            m_enemyAvatarId = enemyAvatarId;

            // Ids of -20 or lower and -1 both get a dummy avatar. Other ids index the avatar
            // table, and the owner id follows the avatar id in every branch.
            if (enemyAvatarId <= -20)//generic players + player 'dummy' avatar
            {
                SetOwnerId(enemyAvatarId);
                m_avatarComponent = new DummyCarComponent();
            }
            else if (enemyAvatarId == -1)
            {
                SetOwnerId(-1);
                m_avatarComponent = new DummyCarComponent();
            }
            else
            {
                SetOwnerId(enemyAvatarId);
                m_avatarComponent = new AvatarComponent(EnemyDefaultConfigs.s_avatar[enemyAvatarId]);
            }

            //static things - keep them separate

            if (s_nitroLine[0] == null)
            {
                // Static nitro images are loaded only by the first car, guarded by s_nitroLine[0];
                // later cars reuse them.
                s_nitroImg = ResourceManager.GetInstance().GetImage("nitro.png");
                s_nitroImg.SetBlendState(BlendState.Additive);

                s_nitroLine[0] = ResourceManager.GetInstance().GetImage("nitro_line_01.png");
                s_nitroLine[1] = ResourceManager.GetInstance().GetImage("nitro_line_02.png");
                s_nitroLine[2] = ResourceManager.GetInstance().GetImage("nitro_line_03.png");
                s_nitroLine[3] = ResourceManager.GetInstance().GetImage("nitro_line_04.png");
                s_nitroLine[4] = ResourceManager.GetInstance().GetImage("nitro_line_05.png");
                s_nitroLine[5] = ResourceManager.GetInstance().GetImage("nitro_line_06.png");

                // The right-side set loads the same six files again at indices 6–11.
                s_nitroLine[0 + 6] = ResourceManager.GetInstance().GetImage("nitro_line_01.png"); //mirror
                s_nitroLine[1 + 6] = ResourceManager.GetInstance().GetImage("nitro_line_02.png");
                s_nitroLine[2 + 6] = ResourceManager.GetInstance().GetImage("nitro_line_03.png");
                s_nitroLine[3 + 6] = ResourceManager.GetInstance().GetImage("nitro_line_04.png");
                s_nitroLine[4 + 6] = ResourceManager.GetInstance().GetImage("nitro_line_05.png");
                s_nitroLine[5 + 6] = ResourceManager.GetInstance().GetImage("nitro_line_06.png");

                // Additive blending makes the lines and flames brighten what is under them instead
                // of covering it.
                for (int i = 0; i < s_nitroLine.Length; ++i)
                {
                    s_nitroLine[i].SetBlendState(BlendState.Additive);
                }

                //mirror
                for (int i = 6; i < s_nitroLine.Length; ++i)
                {
                    // Only the right-side copies are flipped vertically.
                    s_nitroLine[i].FlipVertical();
                }

                // Left lines slide from a start to an end position. Each start is offset from its
                // end by the line image's width or height, so the slide distance depends on the
                // image size.
                s_leftNitroStartPosition[0].X = 624f - s_nitroLine[0].GetWidth();
                s_leftNitroStartPosition[0].Y = 1080f;
                s_leftNitroStartPosition[1].X = -10 - s_nitroLine[1].GetWidth();
                s_leftNitroStartPosition[1].Y = 1080f;
                s_leftNitroStartPosition[2].X = -10 - s_nitroLine[2].GetWidth();
                s_leftNitroStartPosition[2].Y = 900 - s_nitroLine[2].GetHeight();
                s_leftNitroStartPosition[3].X = -10 - s_nitroLine[3].GetWidth();
                s_leftNitroStartPosition[3].Y = 450 - s_nitroLine[3].GetHeight();
                s_leftNitroStartPosition[4].X = -10 - s_nitroLine[4].GetWidth();
                s_leftNitroStartPosition[4].Y = 0f - s_nitroLine[4].GetHeight();
                s_leftNitroStartPosition[5].X = 480 - s_nitroLine[5].GetWidth();
                s_leftNitroStartPosition[5].Y = 0f - s_nitroLine[5].GetHeight();

                s_leftNitroEndPosition[0].X = 620f;
                s_leftNitroEndPosition[0].Y = 1080 - s_nitroLine[0].GetHeight();
                s_leftNitroEndPosition[1].X = -10f;
                s_leftNitroEndPosition[1].Y = 1080 - s_nitroLine[1].GetHeight();
                s_leftNitroEndPosition[2].X = -10f;
                s_leftNitroEndPosition[2].Y = 960 - s_nitroLine[2].GetHeight();
                s_leftNitroEndPosition[3].X = -10f;
                s_leftNitroEndPosition[3].Y = 480f;
                s_leftNitroEndPosition[4].X = -10f;
                s_leftNitroEndPosition[4].Y = 0f;
                s_leftNitroEndPosition[5].X = 450f;
                s_leftNitroEndPosition[5].Y = 0f;

                // The right lines use their own images (indices 6–11) for the size offsets,
                // matching the left layout on the other side.
                s_rightNitroStartPosition[0].X = 1296f + s_nitroLine[6].GetWidth();
                s_rightNitroStartPosition[0].Y = 1080f;
                s_rightNitroStartPosition[1].X = 1925f;
                s_rightNitroStartPosition[1].Y = 1080f;
                s_rightNitroStartPosition[2].X = 1925f;
                s_rightNitroStartPosition[2].Y = 960 - s_nitroLine[8].GetHeight();
                s_rightNitroStartPosition[3].X = 1925f;
                s_rightNitroStartPosition[3].Y = 480 - s_nitroLine[9].GetHeight();
                s_rightNitroStartPosition[4].X = 1925f;
                s_rightNitroStartPosition[4].Y = 0f - s_nitroLine[10].GetHeight();
                s_rightNitroStartPosition[5].X = 1440f + s_nitroLine[11].GetWidth();
                s_rightNitroStartPosition[5].Y = 0f - s_nitroLine[11].GetHeight();

                s_rightNitroEndPosition[0].X = 1296f;
                s_rightNitroEndPosition[0].Y = 1080 - s_nitroLine[6].GetHeight();
                s_rightNitroEndPosition[1].X = 1925 - s_nitroLine[7].GetWidth();
                s_rightNitroEndPosition[1].Y = 1080 - s_nitroLine[7].GetHeight();
                s_rightNitroEndPosition[2].X = 1925 - s_nitroLine[8].GetWidth();
                s_rightNitroEndPosition[2].Y = 960 - s_nitroLine[8].GetHeight();
                s_rightNitroEndPosition[3].X = 1925 - s_nitroLine[9].GetWidth();
                s_rightNitroEndPosition[3].Y = 480;
                s_rightNitroEndPosition[4].X = 1925 - s_nitroLine[10].GetWidth();
                s_rightNitroEndPosition[4].Y = 0f;
                s_rightNitroEndPosition[5].X = 1440;
                s_rightNitroEndPosition[5].Y = 0f;
            }
            // Per-car state is reset. m_smokeTimer starts at 1, so smoke is not forced on during
            // the first half second.
            m_wadNearMiss = false;

            m_myPadId = -1;
            m_smokeTimer = 1;
            m_bgXOffset = 0;
            m_lastHeight = 0f;
            m_burnTimer = 0f;
            m_wheelFrame = 0f;

            m_enableRender = true;
            m_collisionTimer = 0;
            m_lastDx = 0f;

            m_carParams = carParams;
            // The color selects the atlas and replaces "red" in image names for the player car
            // types.
            String color = m_carParams.GetColor();
            m_nitroState = CarNitroState.ECNS_IDLE;
            m_isAi = isAi;

            m_smokeDivider = 0;
            m_currentFrame = 0;
            m_currentAbsFrame = 0;

            m_showStopLight = true;
            m_showSmoke = false;
            // Random start for the tire-sound rotation, 0 to 2.
            m_breakingSoundId = Globals.s_rnd.Next() % 3;


            m_currentAcceleration = 0;

            BinaryAnimLoader animLoader = new BinaryAnimLoader();
            // One wheel-smoke animation per car, updated only while smoke shows.
            m_smokeAnim = animLoader.LoadAnime("anims/wheel_smoke", "");
            // Wheel placeholder paths are redirected to cars/others/ph. before the car animations
            // load.
            ResourceManager.GetInstance().LoadAtlas("cars/wheels");
            //CarWheels have dedicated placeholders in others
            ResourceManager.GetInstance().ReplacePath("cars/wheels/ph.", "cars/others/ph.");

            // Every type except police keeps this dummy, whose updates and beacon calls do
            // nothing.
            m_beaconComponent = new DummyCarComponent();

            // Each car type loads its atlas and animation and picks a wheel set. The player types
            // pass LoadImage so that "red" in image names becomes the chosen color, and they also
            // load a car-only animation.
            CarType type = m_carParams.GetCarType();
            switch (type)
            {
                case CarType.ECT_TESTOSTERANDO:
                    {
                        ResourceManager.GetInstance().LoadAtlas("cars/testosterando_" + color);
                        m_anim = animLoader.LoadAnime("cars/anims/testosterando", "shade", 0.5f, LoadImage, "red", color, "cars/testosterando/shadow", "cars/wheels/testosterando");
                        this.LoadWheels(CarWheelsSet.ECWS_REGULAR);
                        m_nitroAnim = animLoader.LoadAnime("cars/anims/testosterando_caronly", "shade", 0.5f, LoadImage, "red", color);

                        break;
                    }
                case CarType.ECT_INTRUDER:
                    {
                        ResourceManager.GetInstance().LoadAtlas("cars/intruder_" + color);
                        m_anim = animLoader.LoadAnime("cars/anims/intruder", "shade", 0.5f, LoadImage, "red", color, "cars/intruder/shadow", "cars/wheels/intruder");
                        this.LoadWheels(CarWheelsSet.ECWS_REGULAR);
                        m_nitroAnim = animLoader.LoadAnime("cars/anims/intruder_caronly", "shade", 0.5f, LoadImage, "red", color);

                        break;
                    }
                case CarType.ECT_DELOAN:
                    {
                        ResourceManager.GetInstance().LoadAtlas("cars/deloan_" + color);
                        m_anim = animLoader.LoadAnime("cars/anims/deloan", "shade", 0.5f, LoadImage, "red", color, "cars/deloan/shadow", "cars/wheels/deloan");
                        this.LoadWheels(CarWheelsSet.ECWS_REGULAR);
                        m_nitroAnim = animLoader.LoadAnime("cars/anims/deloan_caronly", "shade", 0.5f, LoadImage, "red", color);

                        break;
                    }
                case CarType.ECT_AGRESSOR:
                    {
                        ResourceManager.GetInstance().LoadAtlas("cars/agressor_" + color);
                        m_anim = animLoader.LoadAnime("cars/anims/agressor", "shade", 0.5f, LoadImage, "red", color, "cars/agressor/shadow", "cars/wheels/agressor");
                        this.LoadWheels(CarWheelsSet.ECWS_REGULAR);
                        m_nitroAnim = animLoader.LoadAnime("cars/anims/agressor_caronly", "shade", 0.5f, LoadImage, "red", color);

                        break;
                    }
                case CarType.ECT_PENETRATOR:
                    {
                        ResourceManager.GetInstance().LoadAtlas("cars/penetrator_" + color);
                        m_anim = animLoader.LoadAnime("cars/anims/penetrator", "shade", 0.5f, LoadImage, "red", color, "cars/penetrator/shadow", "cars/wheels/penetrator");
                        this.LoadWheels(CarWheelsSet.ECWS_REGULAR);
                        m_nitroAnim = animLoader.LoadAnime("cars/anims/penetrator_caronly", "shade", 0.5f, LoadImage, "red", color);

                        break;
                    }
                case CarType.ECT_TENSOR:
                    {
                        ResourceManager.GetInstance().LoadAtlas("cars/tensor_v12_" + color);
                        m_anim = animLoader.LoadAnime("cars/anims/tensor", "shade", 0.5f, LoadImage, "red", color, "cars/tensor_v12/shadow", "cars/wheels/tensor_v12");
                        this.LoadWheels(CarWheelsSet.ECWS_REGULAR);
                        m_nitroAnim = animLoader.LoadAnime("cars/anims/tensor_caronly", "shade", 0.5f, LoadImage, "red", color);

                        break;
                    }
                case CarType.ECT_PENETRATOR_8080:
                    {
                        ResourceManager.GetInstance().LoadAtlas("cars/penetrator_8080");
                        // This type loads its main animation without color replacement; only its
                        // car-only animation uses the chosen color.
                        m_anim = animLoader.LoadAnime("cars/anims/penetrator_8080", "shade", 0.5f, null, "red", "", "cars/penetrator_8080/shadow", "cars/wheels/penetrator");
                        this.LoadWheels(CarWheelsSet.ECWS_REGULAR);
                        m_nitroAnim = animLoader.LoadAnime("cars/anims/penetrator_8080_caronly", "shade", 0.5f, LoadImage, "red", color);

                        break;
                    }
                case CarType.ECT_POLICE:
                    {
                        ResourceManager.GetInstance().LoadAtlas("cars/penetrator_blue");
                        m_anim = animLoader.LoadAnime("cars/anims/penetrator_police", "cars/wheels/penetrator", 0.5f, null, "red", "", "cars/penetrator/shadow", "cars/wheels/penetrator");
                        this.LoadWheels(CarWheelsSet.ECWS_REGULAR);

                        //create a beacon animations
                        List<AnimSubFramePlaceholder> tmpBeacons;
                        // Police: the blue stop-light placeholders become beacons, switched off at
                        // the start.
                        m_anim.GetPlaceholdersWithImage("cars/others/stop_light_blue.png", out tmpBeacons);
                        m_beaconComponent = new BeaconComponent(tmpBeacons, this);
                        this.TurnOffBeacons();

                        break;
                    }
                case CarType.ECT_LORRY:
                    {
                        ResourceManager.GetInstance().LoadAtlas("cars/lorry");
                        // Traffic types use fixed atlases, no color replacement and no car-only
                        // animation.
                        m_anim = animLoader.LoadAnime("cars/anims/lorry", "cars/wheels/lorry/shade", 0.5f, null, "", "", "cars/lorry/shade", "cars/wheels/lorry/shade");
                        this.LoadWheels(CarWheelsSet.ECWS_TRAFFIC_LORRY);
                        break;
                    }
                case CarType.ECT_SEDAN:
                    {
                        ResourceManager.GetInstance().LoadAtlas("cars/sedan");
                        m_anim = animLoader.LoadAnime("cars/anims/sedan", "cars/wheels/sedan/shade", 0.5f, null, "", "", "cars/sedan/shade", "cars/wheels/sedan/shade");
                        this.LoadWheels(CarWheelsSet.ECWS_TRAFFIC);

                        break;
                    }
                case CarType.ECT_FIAT_500:
                    {
                        ResourceManager.GetInstance().LoadAtlas("cars/fiat500");
                        m_anim = animLoader.LoadAnime("cars/anims/fiat500", "cars/wheels/fiat500/shade", 0.5f, null, "", "", "cars/fiat500/shade", "cars/wheels/fiat500/shade");
                        this.LoadWheels(CarWheelsSet.ECWS_TRAFFIC_SMALL);

                        break;
                    }
                case CarType.ECT_JEEP:
                    {
                        ResourceManager.GetInstance().LoadAtlas("cars/jeep");
                        m_anim = animLoader.LoadAnime("cars/anims/jeep", "cars/wheels/jeep/shade", 0.5f, null, "", "", "cars/jeep/shade", "cars/wheels/jeep/shade");
                        this.LoadWheels(CarWheelsSet.ECWS_TRAFFIC);
                        break;
                    }
                case CarType.ECT_POLONEZ:
                    {
                        ResourceManager.GetInstance().LoadAtlas("cars/polonez");
                        m_anim = animLoader.LoadAnime("cars/anims/polonez", "cars/wheels/polonez/shade", 0.5f, null, "", "", "cars/polonez/shade", "cars/wheels/polonez/shade");
                        this.LoadWheels(CarWheelsSet.ECWS_TRAFFIC_SMALL);
                        break;
                    }
                case CarType.ECT_PENETRATOR_FINAL_RACE:
                    {
                        ResourceManager.GetInstance().LoadAtlas("cars/penetrator_final_race");
                        m_anim = animLoader.LoadAnime("cars/anims/penetrator_final_race", "", 0.5f, null, "", "", "cars/penetrator_final_race", "cars/wheels/penetrator_final_race");
                        this.LoadWheels(CarWheelsSet.ECWS_REGULAR);
                        break;
                    }
            }

            // Runs for every type: stop lights, smoke anchors, and per-frame collision boxes built
            // with the 200 by 150 dimension arguments.
            m_anim.GetPlaceholdersWithImage("cars/others/stop_light.png", out m_stopLigths);
            m_anim.GetPlaceholdersWithImage("cars/others/ph.png", out m_smokePositions);
            // Smoke anchors only mark positions, so their images are switched off in every frame.
            m_anim.DisablePlaceholdersImageFromFrames("cars/others/ph.png");
            m_anim.GetCollisionForFrameByDimensions(200, 150, out m_collisions);

            // The engine model also receives whether the car is AI.
            m_engine = new CarEngine(m_carParams, isAi);

            // Engine sound choice: AI cars pick 0–2 at random. The player maps engine step 0–2 to
            // 0, 3–5 to 1 and 6 or more to 2, so step 4 plays engine_2.
            int engineType = 0;
            if (this.m_isAi)
            {
                engineType = Globals.s_rnd.Next() % 3;

                if (m_Ai.GetAiType() == CarAIType.ECAT_POLICE)
                {
                    // Police cars curse with the police emoji set, other AI cars with the general
                    // set.
                    m_curseComponent = new CurseComponent(s_curseBG, s_cursePoliceImgs);
                }
                else
                {
                    m_curseComponent = new CurseComponent(s_curseBG, s_curseImgs);
                }
            }
            else
            {
                m_curseComponent = new DummyCarComponent();

                int engineStep = carParams.GetEngineStep();
                if (engineStep < 3)
                {
                    engineType = 0;
                }
                else if (engineStep < 6)
                {
                    engineType = 1;
                }
                else
                {
                    engineType = 2;
                }
            }

            if (this.m_isAi)
            {
                // AI cars share one engine sound that is loaded only when none exists, so the
                // first AI car's random pick, or PreloadSFXForTrackGen, decides it for all.
                if (s_sfxEngine == null)
                {
                    switch (engineType)
                    {
                        case 0:
                            {
                                s_sfxEngine = Globals.s_soundManager.LoadSfx("snd/sfx/engine_1");
                                break;
                            }
                        case 1:
                            {
                                s_sfxEngine = Globals.s_soundManager.LoadSfx("snd/sfx/engine_2");
                                break;
                            }
                        case 2:
                            {
                                s_sfxEngine = Globals.s_soundManager.LoadSfx("snd/sfx/engine_3");
                                break;
                            }
                    }
                }
            }
            else
            {
                // The player always gets its own engine sound instance.
                switch (engineType)
                {
                    case 0:
                        {
                            m_sfxEngine = Globals.s_soundManager.LoadSfx("snd/sfx/engine_1");
                            break;
                        }
                    case 1:
                        {
                            m_sfxEngine = Globals.s_soundManager.LoadSfx("snd/sfx/engine_2");
                            break;
                        }
                    case 2:
                        {
                            m_sfxEngine = Globals.s_soundManager.LoadSfx("snd/sfx/engine_3");
                            break;
                        }
                }
            }

            if (!m_isAi)
            {
                // Crowd sound for the player only, played at the finish when GetPlayerPosition()
                // is below 3.
                m_sfxCrowd = Globals.s_soundManager.LoadSfx("snd/sfx/crowd");
            }


            // Every car loads its own three tire-burn sounds, and Deinitialize removes them.
            m_sfxTireBurn[0] = Globals.s_soundManager.LoadSfx("snd/sfx/breaking_1");
            m_sfxTireBurn[1] = Globals.s_soundManager.LoadSfx("snd/sfx/breaking_2");
            m_sfxTireBurn[2] = Globals.s_soundManager.LoadSfx("snd/sfx/breaking_3");

            //static things - keep them separate
            if (s_parts[0] == null)
            {
                // Debris, terrain particle, smoke and emoji images are static, loaded by the first
                // car only.
                s_parts[0] = ResourceManager.GetInstance().GetImage("cars/others/part01.png");
                s_parts[1] = ResourceManager.GetInstance().GetImage("cars/others/part02.png");
                s_parts[2] = ResourceManager.GetInstance().GetImage("cars/others/part03.png");
                s_parts[3] = ResourceManager.GetInstance().GetImage("cars/others/part04.png");
                s_parts[4] = ResourceManager.GetInstance().GetImage("cars/others/part05.png");
                s_parts[5] = ResourceManager.GetInstance().GetImage("cars/others/part06.png");
                s_parts[6] = ResourceManager.GetInstance().GetImage("cars/others/part07.png");

                s_grass[0] = ResourceManager.GetInstance().GetImage("cars/others/grass01.png");
                s_grass[1] = ResourceManager.GetInstance().GetImage("cars/others/grass02.png");
                s_grass[2] = ResourceManager.GetInstance().GetImage("cars/others/grass03.png");
                s_sand[0] = ResourceManager.GetInstance().GetImage("cars/others/sand01.png");
                s_sand[1] = ResourceManager.GetInstance().GetImage("cars/others/sand02.png");
                s_sand[2] = ResourceManager.GetInstance().GetImage("cars/others/sand03.png");

                s_water[0] = ResourceManager.GetInstance().GetImage("cars/others/water01.png");
                s_water[1] = ResourceManager.GetInstance().GetImage("cars/others/water02.png");
                s_water[2] = ResourceManager.GetInstance().GetImage("cars/others/water03.png");
                s_water[3] = ResourceManager.GetInstance().GetImage("cars/others/water04.png");
                s_water[4] = ResourceManager.GetInstance().GetImage("cars/others/water_on_screen.png");

                s_smoke = ResourceManager.GetInstance().GetImage("cars/others/smoke.png");

                s_curseBG = ResourceManager.GetInstance().GetImage("emoji_bg.png");
                s_curseImgs[0] = ResourceManager.GetInstance().GetImage("emoji_01.png");
                s_curseImgs[1] = ResourceManager.GetInstance().GetImage("emoji_02.png");
                s_curseImgs[2] = ResourceManager.GetInstance().GetImage("emoji_03.png");
                s_curseImgs[3] = ResourceManager.GetInstance().GetImage("emoji_04.png");
                s_curseImgs[4] = ResourceManager.GetInstance().GetImage("emoji_05.png");
                s_curseImgs[5] = ResourceManager.GetInstance().GetImage("emoji_06.png");
                s_curseImgs[6] = ResourceManager.GetInstance().GetImage("emoji_07.png");
                s_curseImgs[7] = ResourceManager.GetInstance().GetImage("emoji_08.png");
                s_cursePoliceImgs[0] = ResourceManager.GetInstance().GetImage("emoji_police_01.png");
                s_cursePoliceImgs[1] = ResourceManager.GetInstance().GetImage("emoji_police_02.png");
                s_cursePoliceImgs[2] = ResourceManager.GetInstance().GetImage("emoji_police_03.png");
                s_cursePoliceImgs[3] = ResourceManager.GetInstance().GetImage("emoji_police_04.png");
            }

            // Shared crash, horn, whoosh and nitro sounds load once, guarded by s_crash[0].
            if (s_crash[0] == null)
            {
                s_horn[0] = Globals.s_soundManager.LoadSfx("snd/sfx/horn_0");
                s_horn[1] = Globals.s_soundManager.LoadSfx("snd/sfx/horn_1");
                s_horn[2] = Globals.s_soundManager.LoadSfx("snd/sfx/horn_2");
                s_horn[3] = Globals.s_soundManager.LoadSfx("snd/sfx/horn_3");
                s_horn[4] = Globals.s_soundManager.LoadSfx("snd/sfx/horn_4");
                s_crash[0] = Globals.s_soundManager.LoadSfx("snd/sfx/crash_small");
                s_crash[1] = Globals.s_soundManager.LoadSfx("snd/sfx/crash_big");
                s_crash[2] = Globals.s_soundManager.LoadSfx("snd/sfx/crash_final");
                s_crashWithCar[0] = Globals.s_soundManager.LoadSfx("snd/sfx/car_hit_car1");
                s_crashWithCar[1] = Globals.s_soundManager.LoadSfx("snd/sfx/car_hit_car2");
                s_crashWithCar[2] = Globals.s_soundManager.LoadSfx("snd/sfx/car_hit_car3");

                s_whoosh[0] = Globals.s_soundManager.LoadSfx("snd/sfx/whoosh_0");
                s_whoosh[1] = Globals.s_soundManager.LoadSfx("snd/sfx/whoosh_1");
                s_whoosh[2] = Globals.s_soundManager.LoadSfx("snd/sfx/whoosh_2");

                s_nitroSfx = Globals.s_soundManager.LoadSfx("snd/sfx/nitro");
            }
            // Only the player's collisions vibrate the controller; AI cars get the dummy.
            if (!m_isAi)
            {
                m_vibrationControl = new InputManager.VibrationAdapter();
            }
            else
            {
                m_vibrationControl = new InputManager.VibrationDummy();

            }
        }
        /// <summary>
        /// Loads engine_1 into the shared AI engine slot. AI cars constructed afterwards find it
        /// non-null and skip their random pick.
        /// </summary>
        static public void PreloadSFXForTrackGen()
        {
            s_sfxEngine = Globals.s_soundManager.LoadSfx("snd/sfx/engine_1");
        }
        /// <summary>
        /// Starts the player's own engine loop and the shared AI engine loop. The shared loop
        /// starts silent; ProcessEngineSound on AI cars then sets its volume from distance.
        /// </summary>
        public void StartEngineSfx()
        {
            Globals.s_soundManager.PlaySfx(this.m_sfxEngine, true);
            Globals.s_soundManager.PlaySfx(Car.s_sfxEngine, true);
            Car.s_sfxEngine.SetVolume(0f);

        }

        /// <summary>
        /// Forces every stop light on or off, outside the Break/OnRender cycle.
        /// </summary>
        public void ForceStopLight(bool enable)
        {
            for (int i = 0; i < m_stopLigths.Count; ++i)
            {
                m_stopLigths[i].SetEnable(enable);
            }
        }

        //for HM , AI car will be only animated without logick (...?)
        public void SimpleUpdate(float dt, bool isPolice)
        {
            // Minimal per-frame update: it fixes the sprite index at 6 and, for police, advances
            // the beacons and animation. There is no physics, input or sound.
            if (isPolice)
            {
                m_currentAbsFrame = 6;
                m_beaconComponent.OnUpdate(dt);
                m_anim.OnUpdate(dt);
            }
            else
            {
                m_currentAbsFrame = 6;
            }
        }

        /// <summary>
        /// Replaces the stored curve offset, so the next update's curve push is measured from
        /// forcedDx.
        /// </summary>
        public void ForceLastDx(float forcedDx)
        {
            m_lastDx = forcedDx;
        }

        /// <summary>
        /// Per-frame simulation. Components and emitters tick, the engine gets the acceleration
        /// requested since the last update, and the CarState switch runs. The player's
        /// inviolability blinks, Z advances by speed times dt, and steering and curve push move X
        /// when no collision reaction runs. Sound, wheel animation, damage smoke and the sprite
        /// frame follow. The requested acceleration is zeroed at the end, so Accelerate or Break
        /// must be called again every frame.
        /// </summary>
        public void OnUpdate(float dt, float dx)
        {
            // Reset each frame so that the grass handling can flag left contact anew.
            m_wasturnLeft = CarCollisionType.ECCT_UNKNOWN;
            m_lastDt = dt;

            m_beaconComponent.OnUpdate(dt);

            m_carPartsEmitter.OnUpdate(dt);
            m_smokeEmitter.OnUpdate(dt);
            m_leftWheelEmitter.OnUpdate(dt);
            m_rightWheelEmitter.OnUpdate(dt);
            m_nearMissLeft.OnUpdate(dt);
            m_nearMissRight.OnUpdate(dt);

            // The engine is updated first with last frame's request. Some states below update it
            // again in the same frame with a braking or zero value.
            m_engine.OnUpdate(dt, 0f, m_currentAcceleration);

            // The curse bubble counts down and parks at -1 when done, which hides it in OnRender.
            if (m_curseTimer > 0f)
            {
                m_curseTimer -= dt;
                if (m_curseTimer <= 0f)
                {
                    m_curseTimer = -1f;
                }
            }

            // A stopped car drops its acceleration, any negative speed and its steering frame.
            if (m_carParams.GetCurrentSpeed() <= 0f)
            {
                m_currentAcceleration = 0;
                m_carParams.SetCurrentSpeed(0);
                m_currentFrame = 0;
            }

            m_scrrenEmitter.OnUpdate(dt);

            // Once the repeat-hit counter is non-zero, seconds accumulate. After 5 s the count
            // drops to zero, while the stored time and car stay until ClearData.
            if (m_collisionNode.m_collisionCounter > 0)
            {
                m_collisionNode.m_lastCollisionTimeDelta += dt;
                if (m_collisionNode.m_lastCollisionTimeDelta > 5f)
                {
                    m_collisionNode.m_collisionCounter = 0;
                }
            }

            float speedPercentage;

            switch (m_carParams.GetCarState())
            {
                case CarState.ECS_RIDE:
                    {
                        // The acceleration boost wears off: its time counts down, and at zero the
                        // boost factor returns to 1.
                        m_carParams.SetAccelerationBoostTime(m_carParams.GetAccelerationBoostTime() - dt);
                        if (m_carParams.GetAccelerationBoostTime() < 0)
                        {
                            m_carParams.SetAccelerationBoostTime(0f);
                            m_carParams.SetAccelerationBoost(1f);
                        }

                        // Nitro only advances while riding or after the finish.
                        OnUpdateNitro(dt);

                        break;
                    }
                // Knocked toward lower X by another car. The car leans with frame 4 (2 for
                // traffic) and is pushed each frame by a quarter of the speed fraction times dt
                // times road width, doubled and scaled by handling. It still follows the curve
                // until the timer ends or the car stops.
                case CarState.ECS_COLLISON_OTHER_CAR_LEFT:
                    {
                        m_collisionTimer -= dt;
                        m_heightRideOffset = 0;
                        // Leaving the state clears the hit flag and smoke, and the car rides
                        // normally again.
                        if (m_collisionTimer <= 0f || m_carParams.GetCurrentSpeed() <= 0)
                        {
                            m_collisionTimer = 0f;
                            m_carParams.SetCarState(CarState.ECS_RIDE);
                            m_iHitCar = false;
                            m_showSmoke = false;

                        }
                        else
                        {
                            m_showSmoke = true;
                            if (m_carParams.GetControlLayout() == CarControlLayout.ECCL_AI_TRAFFIC)
                            {
                                m_currentFrame = 2;
                            }
                            else
                            {
                                m_currentFrame = 4;
                            }

                            m_speedPercentageDt = dt * (m_carParams.GetCurrentSpeed() / m_carParams.GetMaxSpeed());
                            m_deltaX = m_speedPercentageDt / 4f;
                            // Example: dt 0.02 at full speed gives m_deltaX 0.005, so with
                            // handling 0.5 X moves by 0.005 * W * 2 * 0.5 = 0.005 * W this frame,
                            // where W is Road.s_roadWidth.
                            m_lastTurnValue = m_deltaX * Road.s_roadWidth * 2f * m_carParams.GetHandlingFactor();
                            // Curve push: the change in road offset since the last frame, scaled
                            // by CURVE_FORCE_MULTIPLIER and the speed fraction. A steady curve
                            // whose offset does not change pushes nothing.
                            float diffDxCurveForce = Defines.CURVE_FORCE_MULTIPLIER * (dx - m_lastDx) * (m_carParams.GetCurrentSpeed() / m_carParams.GetMaxSpeed());
                            m_position.X -= m_lastTurnValue;
                            m_position.X += diffDxCurveForce;
                            m_lastDx = dx;

                            // Background height follows 5% of each Y change and, on flat road,
                            // decays by 30% per second.
                            if (m_lastHeight != m_position.Y)
                            {
                                m_bgHeight += (m_position.Y - m_lastHeight) * 0.05f;
                            }
                            else if (m_bgHeight != 0f)
                            {
                                m_bgHeight -= m_bgHeight * 0.30f * dt;
                            }

                            // A player who rammed a car from behind brakes at 1.5 times the
                            // braking force, and the engine is updated a second time this frame
                            // with that deceleration.
                            if (!m_isAi)
                            {
                                if (m_iHitCar)
                                {
                                    Break(1.5f);
                                    m_engine.OnUpdate(dt, 0f, m_currentAcceleration);
                                }

                            }
                        }

                        break;
                    }
                // Mirror of the left case: the frame is negative (-4, or -2 for traffic) and X is
                // pushed up.
                case CarState.ECS_COLLISON_OTHER_CAR_RIGHT:
                    {
                        m_collisionTimer -= dt;
                        m_heightRideOffset = 0;

                        if (m_collisionTimer <= 0f || m_carParams.GetCurrentSpeed() <= 0)
                        {
                            m_collisionTimer = 0f;
                            m_carParams.SetCarState(CarState.ECS_RIDE);
                            m_iHitCar = false;
                            m_showSmoke = false;

                        }
                        else
                        {
                            m_showSmoke = true;
                            if (m_carParams.GetControlLayout() == CarControlLayout.ECCL_AI_TRAFFIC)
                            {
                                m_currentFrame = -2;
                            }
                            else
                            {
                                m_currentFrame = -4;
                            }

                            m_speedPercentageDt = dt * (m_carParams.GetCurrentSpeed() / m_carParams.GetMaxSpeed());
                            m_deltaX = m_speedPercentageDt / 4f;
                            m_lastTurnValue = m_deltaX * Road.s_roadWidth * 2f * m_carParams.GetHandlingFactor();
                            float diffDxCurveForce = Defines.CURVE_FORCE_MULTIPLIER * (dx - m_lastDx) * (m_carParams.GetCurrentSpeed() / m_carParams.GetMaxSpeed());
                            m_position.X += m_lastTurnValue;
                            m_position.X += diffDxCurveForce;
                            m_lastDx = dx;

                            if (m_lastHeight != m_position.Y)
                            {
                                m_bgHeight += (m_position.Y - m_lastHeight) * 0.05f;
                            }
                            else if (m_bgHeight != 0f)
                            {
                                m_bgHeight -= m_bgHeight * 0.30f * dt;
                            }

                            if (!m_isAi)
                            {
                                if (m_iHitCar)
                                {
                                    Break(1.5f);
                                    m_engine.OnUpdate(dt, 0f, m_currentAcceleration);
                                }

                            }

                        }
                        break;
                    }

                // Hard collision, entered from ECCT_HALT_HARD, a stopped blocker or the repeat-hit
                // guard. Speed and acceleration are forced to zero every frame and the sprite goes
                // straight.
                case CarState.ECS_COLLISION:
                    {
                        m_collisionTimer -= dt;
                        m_enableRender = false;
                        // AI cars stay here: the timer is put back to 1 each frame and damage
                        // smoke is emitted. This branch never returns them to ECS_RIDE;
                        // RespanTrafficBehindPlayer or RespanTrafficInFrontPlayer do.
                        if (m_isAi)
                        {
                            m_collisionTimer = 1f;
                            m_enableRender = true;
                            GenDamageParticles();
                        }
                        else
                        {
                            // Player in gear 1. With HALT_HARD's 3 s timer the car stays frozen
                            // and visible for 2 s. In the last second X slides to the target while
                            // m_enableRender stays false; at zero X snaps to the target and the
                            // car rides again.
                            m_carParams.SetGear(1);
                            if (m_collisionTimer <= 0f)
                            {
                                m_position.X = m_newPositionX;
                                m_carParams.SetCarState(CarState.ECS_RIDE);
                                m_enableRender = true;
                            }
                            else if (m_collisionTimer <= 1f)
                            {
                                // 1 - timer runs from 0 to 1 over the last second, eased by
                                // Tools.SmoothStep, to blend old X into new X.
                                float smooth = Tools.SmoothStep(0f, 1f, 1f - m_collisionTimer);
                                m_position.X = m_oldPositionX + (m_newPositionX - m_oldPositionX) * smooth;
                            }
                            else
                            {
                                m_enableRender = true;
                            }
                        }
                        m_currentAcceleration = 0f;
                        m_carParams.SetCurrentSpeed(0f);
                        m_currentFrame = 0;
                        m_currentAbsFrame = Math.Abs(m_currentFrame);
                        m_anim.SetCurrentFrame(m_currentAbsFrame);

                        m_heightRideOffset = 0;

                        m_speedPercentageDt = 0f;
                        // The engine gets -1 acceleration while the car is frozen.
                        m_engine.OnUpdate(dt, 0, -1f);

                        break;
                    }
                // Tire burn wobbles the frame with a falling amplitude: frame = (int)((6 - t/2) *
                // sin(8.164 * t)). For example, t = 0.2 gives 5.9 * 0.998, which truncates to 5.
                case CarState.ECS_TIRE_BURN:
                    {
                        m_showSmoke = true;
                        m_burnTimer += dt;
                        m_currentFrame = (int)((6f - m_burnTimer / 2f) * Math.Sin(m_burnTimer * 2.6f * 3.14f));
                        // Burn ends once RPM drops below 0.8 or t passes 2.5 minus the steering
                        // factor; factor 1 allows 1.5 s.
                        if (m_engine.GetRpm() < 0.8 || m_burnTimer > 2.5f - m_carParams.GetSteeringFactor())
                        {
                            m_carParams.SetCarState(CarState.ECS_RIDE);
                        }

                        break;
                    }
                // A boosted start lasts 2 s of m_burnTimer and updates the engine a second time
                // each frame.
                case CarState.ECS_BOOSTED_START:
                    {
                        m_burnTimer += dt;
                        m_engine.OnUpdate(dt, 0, m_currentAcceleration);

                        if (m_burnTimer > 2f)
                        {
                            m_carParams.SetCarState(CarState.ECS_RIDE);
                        }

                        break;
                    }

                // After the finish the car brakes every frame, goes straight and lets nitro run
                // out. Once stopped it zeroes speed and acceleration, and opponents get a
                // CarDummyAi so that their AI update no longer drives them.
                case CarState.ECS_CAREER_END:
                    {
                        Break();
                        m_currentFrame = 0;
                        m_engine.OnUpdate(dt, 0, m_currentAcceleration);

                        this.OnUpdateNitro(dt);
                        if (m_carParams.GetCurrentSpeed() <= 0)
                        {
                            m_carParams.SetCurrentSpeed(0f);
                            m_carParams.SetAcceleration(0f);
                            m_speedPercentageDt = 0f;
                            m_showSmoke = false;

                            if (m_isAi)
                            {
                                if (m_Ai.GetAiType() == CarAIType.ECAT_OPPONENT || m_Ai.GetAiType() == CarAIType.ECAT_BOBG)
                                {
                                    //just to prevent AI_Update being used
                                    m_Ai = new CarDummyAi(CarAIType.ECAT_DUMMY, this);
                                }
                            }
                        }

                        break;
                    }

                // Rapid stop: speed is set to zero at once, so the car halts in the same frame.
                case CarState.ECS_CAREER_END_RAPID_STOP:
                    {
                        m_currentFrame = 0;
                        m_carParams.SetCurrentSpeed(0f);

                        if (m_carParams.GetCurrentSpeed() <= 0)
                        {
                            m_carParams.SetCurrentSpeed(0f);
                            m_carParams.SetAcceleration(0f);
                            m_speedPercentageDt = 0f;
                            m_showSmoke = false;
                        }


                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            // Player only: the end-of-race check runs every frame, followed by the inviolability
            // blink.
            if (!m_isAi)
            {
                GamePlayState.GetInstance().CheckEndOfRaceReason();
                if (m_inviolabilityTimer > 0)
                {
                    m_inviolabilityTimer -= dt;
                    m_enableRender = true;
                    // Hidden while the timer's tenths digit is 0, 1 or 2. At 2.25 s, 22 % 10 = 2,
                    // so the car is hidden; at 2.75 s, 27 % 10 = 7, so it is shown. That hides the
                    // car for about 0.3 s of each second.
                    if (((int)(m_inviolabilityTimer * 10f)) % 10 < 3)
                    {
                        m_enableRender = false;
                    }

                    // When the timer runs out, the car stays visible and collisions count again.
                    if (m_inviolabilityTimer <= 0)
                    {
                        m_inviolabilityTimer = 0;
                        m_enableRender = true;
                    }
                }
            }

            // Z advances by the speed left after the state handling, so a crash stops the car in
            // the same frame.
            m_currentAbsFrame = Math.Abs(m_currentFrame);
            m_position.Z += m_carParams.GetCurrentSpeed() * dt;

            speedPercentage = m_carParams.GetCurrentSpeed() / m_carParams.GetMaxSpeed();

            m_speedPercentageDt = dt * speedPercentage;

            // Steering and curve push run only while moving and with no collision reaction.
            if (m_carParams.GetCurrentSpeed() <= 0)
            {
                speedPercentage = 0;
                m_speedPercentageDt = 0;
            }
            else if (m_collisionTimer <= 0)
            {
                m_deltaX = m_speedPercentageDt;
                // The curve push is worked out for every car, but only the player branch adds it
                // to X.
                float diffDxCurveForce = Defines.CURVE_FORCE_MULTIPLIER * (dx - m_lastDx) * speedPercentage;

                // AI steering: with no steer key this frame, the frame steps once toward straight.
                if (m_isAi)
                {
                    if (m_currentFrame != 0 && m_keysControl == 0)
                    {
                        if (m_currentFrame < 0)
                        {
                            TurnRight();
                        }
                        else if (m_currentFrame > 0)
                        {
                            TurnLeft();
                        }
                    }

                    // Key flags are consumed here, so AI turns must be requested again every
                    // frame.
                    m_keysControl = CarControls.ECC_INVALID;

                    if (m_carParams.GetControlLayout() == CarControlLayout.ECCL_AI_TRAFFIC)
                    {
                        // Traffic moves X by deltaX * W * 9 * (0.1 + 0.1 * speed fraction) / 4 in
                        // the direction of the frame sign. At full speed that is deltaX * W *
                        // 0.45.
                        m_lastTurnValue = m_deltaX * Road.s_roadWidth * 9f * (0.1f + 0.1f * speedPercentage) / 4f;
                        if (m_currentFrame < 0)
                        {
                            m_position.X -= m_lastTurnValue;
                        }
                        else if (m_currentFrame > 0)
                        {
                            m_position.X += m_lastTurnValue;

                        }
                        else
                        {
                            diffDxCurveForce = 0f;
                        }
                    }
                    else
                    {

                        // Opponents and police use the same base, with the speed term scaled by
                        // the steering factor. X only moves once the frame is past ±2, and smoke
                        // shows when the curve push outweighs the turn.
                        m_lastTurnValue = m_deltaX * Road.s_roadWidth * 9f * (0.1f + 0.1f * m_carParams.GetSteeringFactor() * speedPercentage) / 4f;
                        if (m_currentFrame < -2 && m_carParams.GetCurrentSpeed() > 0f)
                        {
                            m_position.X -= m_lastTurnValue;
                            if (m_lastTurnValue - Math.Abs(diffDxCurveForce) < 0f)
                            {
                                m_showSmoke = true;
                            }
                        }
                        else if (m_currentFrame > 2 && m_carParams.GetCurrentSpeed() > 0f)
                        {
                            m_position.X += m_lastTurnValue;
                            if (m_lastTurnValue - Math.Abs(diffDxCurveForce) < 0f)
                            {
                                m_showSmoke = true;
                            }
                        }
                    }
                }
                else
                {

                    // Player steering. m_frameTime runs slower with speed: at SPEED_MAX it grows
                    // at 0.65 of real time, so steering steps come less often.
                    float relativeSpeed = m_carParams.GetCurrentSpeed() / Defines.SPEED_MAX;
                    m_frameTime += dt * (1f - 0.35f * relativeSpeed);

                    // A new press after no keys, or a switch from left to right or back, restarts
                    // the turn from straight.
                    if ((m_lastKeysControl != m_keysControl))
                    {
                        if (m_lastKeysControl == 0 && m_keysControl != 0)
                        {
                            m_turnTime = 0;
                            m_currentFrame = 0;
                            m_currentAbsFrame = 0;

                        }
                        else if (((m_lastKeysControl & CarControls.ECC_LEFT) != 0 && (m_keysControl & CarControls.ECC_RIGHT) != 0) ||
                            ((m_lastKeysControl & CarControls.ECC_RIGHT) != 0 && (m_keysControl & CarControls.ECC_LEFT) != 0))
                        {
                            m_turnTime = 0;
                            m_currentFrame = 0;
                            m_currentAbsFrame = 0;
                        }

                    }

                    // Holding left: the first step from straight is immediate, later steps come
                    // every m_steeringDelay of m_frameTime, and m_turnTime grows until the frame
                    // reaches -4.
                    if ((m_keysControl & CarControls.ECC_LEFT) != 0 && m_carParams.GetCurrentSpeed() > 0f)
                    {
                        if (m_currentFrame == 0)
                        {
                            m_frameTime = 0f;
                            m_turnTime = 0f;
                            this.TurnLeft();
                        }
                        else if (m_frameTime > m_steeringDelay)
                        {
                            m_frameTime -= m_steeringDelay;
                            this.TurnLeft();

                        }

                        if (m_currentFrame > -4)
                        {
                            m_turnTime += dt;
                        }
                    }
                    else if ((m_keysControl & CarControls.ECC_RIGHT) != 0 && m_carParams.GetCurrentSpeed() > 0f)
                    {
                        if (m_currentFrame == 0)
                        {
                            m_frameTime = 0f;
                            m_turnTime = 0f;
                            this.TurnRight();
                        }
                        else if (m_frameTime > m_steeringDelay)
                        {
                            m_frameTime -= m_steeringDelay;
                            this.TurnRight();

                        }

                        if (m_currentFrame < 4)
                        {
                            m_turnTime += dt;
                        }

                    }
                    else if (m_currentFrame != 0)
                    {
                        // No steer key: the frame returns one step toward straight per
                        // m_steeringDelay. m_frameTime gets a second increment here this frame, so
                        // straightening runs at twice the pace of turning in.
                        m_frameTime += dt * (1f - 0.35f * relativeSpeed);

                        if (m_frameTime > m_steeringDelay)
                        {
                            m_frameTime -= m_steeringDelay;

                            //turn straight
                            if (m_currentFrame > 0)
                            {
                                this.TurnLeft();

                            }
                            else
                            {
                                this.TurnRight();
                            }
                        }
                    }
                    else
                    {
                        // Straight and no key: the timers start from zero for the next turn.
                        if (m_frameTime > 0f)
                        {
                            m_frameTime = 0f;
                        }
                        m_turnTime = 0f;
                    }


                    // Sprite index and key history are refreshed before the flags are cleared for
                    // the next frame's OnKeyHold calls.
                    m_currentAbsFrame = Math.Abs(m_currentFrame);

                    m_lastKeysControl = m_keysControl;

                    m_keysControl = CarControls.ECC_INVALID;

                    // The player's base lateral step is deltaX * W * 0.9. It is then scaled by
                    // m_turnTime / (2 * m_steeringDelay) and by 1.5, so with a 0.05 s delay, 0.05
                    // s held gives 0.75 of the base and 0.1 s held gives 1.5.
                    m_lastTurnValue = m_deltaX * Road.s_roadWidth * 9f * (0.1f);

                    float maxTurnTime = 2f * m_steeringDelay;

                    if (m_currentFrame < -2 && m_carParams.GetCurrentSpeed() > 0f)
                    {
                        float turnModifier = m_turnTime / maxTurnTime;
                        m_lastTurnValue *= turnModifier;
                        m_lastTurnValue *= 1.5f;
                        m_position.X -= m_lastTurnValue;

                        // Smoke shows when the curve push is stronger than the steering step.
                        if (m_lastTurnValue - Math.Abs(diffDxCurveForce) < 0f)
                        {
                            m_showSmoke = true;
                        }
                    }
                    else if (m_currentFrame > 2 && m_carParams.GetCurrentSpeed() > 0f)
                    {

                        float turnModifier = m_turnTime / maxTurnTime;
                        m_lastTurnValue *= turnModifier;
                        m_lastTurnValue *= 1.5f;
                        m_position.X += m_lastTurnValue;
                        if (m_lastTurnValue - Math.Abs(diffDxCurveForce) < 0f)
                        {
                            m_showSmoke = true;
                        }
                    }

                    // The curve push applies to the player in every moving frame, steering or not.
                    m_position.X += diffDxCurveForce;

                }

                // The offset is saved so the next frame's push uses only the new change.
                m_lastDx = dx;
                if (m_lastHeight != m_position.Y)
                {
                    m_bgHeight += (m_position.Y - m_lastHeight) * 0.05f;
                }
                else if (m_bgHeight != 0f)
                {
                    m_bgHeight -= m_bgHeight * 0.30f * dt;
                }
            }

            // Background parallax: curve times travel fraction times 10, subtracted so that the
            // background slides against the curve.
            if ((m_currentSegment != null) && (false == m_isAi))
            {
                m_bgXOffset -= m_currentSegment.GetCurve() * m_speedPercentageDt * 10f;
            }

            m_smokeTimer += dt;
            // Distances are refreshed every frame for sound and for callers of
            // GetDistanceToPlayer.
            m_distaneceToPlayer = m_position.Z - GamePlayState.GetCurrentPlayer().m_position.Z;
            m_xDistaneceToPlayer = m_position.X - GamePlayState.GetCurrentPlayer().m_position.X;

            // At most one try per 0.5 s of smoke, and only when none of the three tire sounds is
            // playing. The next sample in the 0, 1, 2 rotation then plays with the player
            // distances and ten segment lengths as arguments.
            if (m_showSmoke && m_smokeTimer > 0.5f)
            {
                bool burnSfxEnded = true;
                for (int i = 0; i < this.m_sfxTireBurn.Length; ++i)
                {
                    if (this.m_sfxTireBurn[i].GetSoundEffectInstance().State == SoundState.Playing)
                    {
                        burnSfxEnded = false;
                    }
                }

                if (burnSfxEnded)
                {
                    ++m_breakingSoundId;
                    if (m_breakingSoundId > 2)
                    {
                        m_breakingSoundId = 0;
                    }
                    Globals.s_soundManager.PlaySfx(this.m_sfxTireBurn[m_breakingSoundId], m_distaneceToPlayer, m_xDistaneceToPlayer, true, 10f * Road.s_roadSegmentLength);
                }
                m_smokeTimer = 0f;
            }
            else if (!m_showSmoke && m_smokeTimer < 0.5f)
            {
                // Within 0.5 s of the last try, smoke stays on even if nothing asked for it this
                // frame.
                m_showSmoke = true;
            }

            // The smoke animation only advances while it is visible.
            if (m_showSmoke)
            {
                m_smokeAnim.OnUpdate(dt);
            }

            // Only the player tunes its engine pitch here; AI cars are handled by callers of
            // ProcessEngineSound.
            if (!m_isAi)
            {
                this.ProcessEngineSound(false);
            }

            // Example: speed 100 and dt 0.02 add 0.04, so the wheel image changes every 25
            // updates.
            m_wheelFrame += dt * m_carParams.GetCurrentSpeed() / 50f;
            if (m_wheelFrame >= 2.9f)
            {
                // The integer part modulo 3 keeps the wheel image index within 0–2.
                m_wheelFrame = (int)m_wheelFrame % 3;
            }

            // Heavy damage below -0.9 emits smoke every third frame: for AI cars only when
            // m_allowDestructionSmoke is set, for the player only in career mode.
            if (m_carParams.GetDamage() < -0.9f)
            {
                ++m_smokeDivider;
                if (m_smokeDivider == 3)
                {
                    if (m_isAi)
                    {
                        if (m_allowDestructionSmoke)
                        {
                            GenDamageParticles();
                        }
                    }
                    else
                    {
                        if (GamePlayState.GetInstance().GetGamePlayParams().GetGameplayType() == GamePlayState.EnumGameMode.EGM_CAREER)
                        {
                            GenDamageParticles();
                        }
                    }
                }
            }


            // The request is spent, so nothing accelerates next frame unless asked again.
            m_currentAcceleration = 0f;
            // A straight frame is swapped for 1 or 2 according to the Y change before the
            // animation frame is set, and m_lastHeight is then updated for the next frame.
            m_anim.SetCurrentFrame(this.TranslateAnimFrame(m_position.Y - m_lastHeight, 0f, m_currentAbsFrame));
            m_lastHeight = m_position.Y;
            // Collision width uses frame 0's box times the animation scale, whatever the steering
            // frame.
            m_width = m_collisions[0].Width * m_anim.GetAnimScale();

            if (!m_isAi)
            {
                // The player gets a new random ride bump of 0, 6 or 12 px after moving more than 5
                // segments.
                if (m_currentSegmentIdx - m_lastSegmentId > 5)
                {
                    m_lastSegmentId = m_currentSegmentIdx;
                    m_heightRideOffset = s_rng.Next(3) * 6;
                }
            }
        }

        /// <summary>
        /// Runs the controller, which steers through OnKeyHold; the resulting flags take effect in
        /// the next OnUpdate.
        /// </summary>
        public void OnUpdateAi(float dt)
        {
            if (m_Ai != null)
            {
                m_Ai.OnUpdate(dt);
            }
        }

        /// <summary>
        /// Three seconds of blinking and ignored car hits.
        /// </summary>
        public void StartInviolability()
        {
            m_inviolabilityTimer = 3f;
        }

        /// <summary>
        /// Draws the car at a screen position as a fixed frame-6 sprite with a tint, without the
        /// road camera. The tint is reset to white afterwards because m_anim is also used for road
        /// rendering.
        /// </summary>
        public void OnRender(float x, float y, bool horizontalFlip, Color dsctColor)
        {
            m_animToRender = m_anim;
            m_animToRender.SetColor(dsctColor);
            if (horizontalFlip)
            {
                m_animToRender.SetCurrentFrame(6);
                m_animToRender.OnRenderFlipHorisontal(x, y);
            }
            else
            {
                m_animToRender.SetCurrentFrame(6);
                m_animToRender.OnRender(x, y);
            }

            m_animToRender.SetColor(Color.White);
        }
        /// <summary>
        /// Road render. It is skipped, and smoke dropped, when the car is hidden or more than one
        /// segment behind the player. The car is projected through Globals.s_camera using the
        /// current frame's box width; then damage smoke, the car, nitro afterimages, wheel smoke,
        /// parts, wheel particles, avatar, curse bubble and nitro screen lines are drawn in that
        /// order.
        /// </summary>
        public void OnRender(Vector3 renderOffset, float scale)
        {
            if (!m_enableRender || m_position.Z + Road.s_roadSegmentLength < GamePlayState.GetCurrentPlayer().m_position.Z)
            {
                m_showSmoke = false;
                return;
            }
            // Cars 50 or more segments ahead of the player draw the car-only animation at full
            // alpha.
            if ((GamePlayState.GetCurrentPlayer().m_position.Z + 50f * Road.s_roadSegmentLength <= m_position.Z) && (m_nitroAnim != null))
            {
                m_nitroAnim.SetA(1f);
                m_animToRender = m_nitroAnim;
            }
            else
            {
                m_animToRender = m_anim;
            }

            // The camera is read once, so every projection in this call uses the same one.
            var cameraToUse = Globals.s_camera;

            // Negative frames draw the positive sprite mirrored, and -m_currentFrame indexes the
            // box and smoke tables.
            if (m_currentFrame < 0)
            {
                //since it is mirrored, we will add width to X-axis coordinate and carrect emitter angle thanks to 'scale'
                m_outPoint = cameraToUse.TransformPoint(m_position + renderOffset, m_collisions[-m_currentFrame].Width);
                // Scale is the projected width over the box width, so particles and offsets shrink
                // with distance like the sprite.
                scale = m_outPoint.Z / m_collisions[-m_currentFrame].Width;

                // Damage smoke sits 200 px (scaled) above the car and shifts 30 px sideways per
                // steering step.
                m_smokeEmitter.SetPosition(m_outPoint.X + m_currentFrame * 30f * scale, m_outPoint.Y - 200f * scale, 0f);
                m_smokeEmitter.OnRender(scale);

                //render animation
                m_animToRender.OnRenderFlipHorisontal(m_outPoint.X, m_outPoint.Y + m_heightRideOffset * scale, scale);

                // Nitro afterimages: two copies at the last rendered X with the current sprite
                // frame, at 40% and 20% alpha. The first sits 10 px lower and the second 50–69 px
                // lower with random jitter.
                if (m_nitroState != CarNitroState.ECNS_IDLE)
                {
                    float offset = m_outPoint.Y + 10;
                    m_nitroAnim.SetCurrentFrame(m_anim.GetCurrentFrame());
                    m_nitroAnim.SetA(0.40f);
                    m_nitroAnim.OnRenderFlipHorisontal(m_lastXPositions[0], offset + m_heightRideOffset * scale, scale);
                    m_nitroAnim.SetA(0.20f);
                    offset += 40 + m_rng.Next(20);
                    m_nitroAnim.OnRenderFlipHorisontal(m_lastXPositions[1], offset + m_heightRideOffset * scale, scale);
                }

                if (m_showSmoke)
                {
                    // Mirrored, so the smoke anchor's X is subtracted from the car X instead of
                    // added.
                    s_tmpVec3.X = m_position.X - m_smokePositions[-m_currentFrame].GetImage().GetX() + renderOffset.X;
                    s_tmpVec3.Y = m_position.Y + m_smokePositions[-m_currentFrame].GetImage().GetY() + renderOffset.Y;
                    s_tmpVec3.Z = m_position.Z + renderOffset.Z;
                    m_outPoint = cameraToUse.TransformPoint(s_tmpVec3, m_collisions[-m_currentFrame].Width);

                    m_smokeAnim.OnRenderFlipHorisontal(m_outPoint.X, m_outPoint.Y, scale);
                }
            }
            else // >0
            {
                // Frames of 0 or more use their own index directly and draw unmirrored.
                m_outPoint = cameraToUse.TransformPoint(m_position + renderOffset, m_collisions[m_currentFrame].Width);
                scale = m_outPoint.Z / m_collisions[m_currentFrame].Width;

                m_smokeEmitter.SetPosition(m_outPoint.X + m_currentFrame * 30f * scale, m_outPoint.Y - 200f * scale, 0f);
                m_smokeEmitter.OnRender(scale);

                //render animation
                m_animToRender.OnRender(m_outPoint.X, m_outPoint.Y + m_heightRideOffset * scale, scale);
                if (m_nitroState != CarNitroState.ECNS_IDLE)
                {
                    float offset = m_outPoint.Y + 10;
                    m_nitroAnim.SetCurrentFrame(m_anim.GetCurrentFrame());
                    m_nitroAnim.SetA(0.40f);
                    m_nitroAnim.OnRender(m_lastXPositions[0], offset + m_heightRideOffset * scale, scale);
                    offset += 40 + m_rng.Next(20);
                    m_nitroAnim.SetA(0.20f);
                    m_nitroAnim.OnRender(m_lastXPositions[1], offset + m_heightRideOffset * scale, scale);
                }

                if (m_showSmoke)
                {
                    s_tmpVec3.X = m_position.X + m_smokePositions[m_currentFrame].GetImage().GetX() + renderOffset.X;
                    s_tmpVec3.Y = m_position.Y + m_smokePositions[m_currentFrame].GetImage().GetY() + renderOffset.Y;
                    s_tmpVec3.Z = m_position.Z + renderOffset.Z;
                    m_outPoint = cameraToUse.TransformPoint(s_tmpVec3, m_collisions[m_currentFrame].Width);

                    m_smokeAnim.OnRender(m_outPoint.X, m_outPoint.Y, scale);
                }
            }

            // The current X is stored for the next render's afterimages; the second slot copies
            // the first.
            m_lastXPositions[0] = m_outPoint.X;
            m_lastXPositions[1] = m_lastXPositions[0]; //this one just to have something there

            // Stop lights that Break enabled were drawn with the car above. Switching them off
            // here means they show only on frames in which Break ran.
            if (m_showStopLight)
            {
                for (int i = 0; i < m_stopLigths.Count; ++i)
                {
                    m_stopLigths[i].SetEnable(false);
                }
                m_showStopLight = false;
            }

            // Debris bursts from the car's projected point at the car's scale.
            m_carPartsEmitter.SetPosition(m_outPoint.X, m_outPoint.Y);
            m_carPartsEmitter.OnRender(scale);

            // The wheel positions come from the BeforeRender callbacks during the draw above. When
            // the car is mirrored the left wheel lies right of the right wheel, so each emitter is
            // placed at the other wheel's position.
            if (m_leftRearWheelPosition.X < m_rightRearWheelPosition.X)
            {
                if (m_leftWheelEmitter.GetNumberOfParticles() > 0)
                {
                    m_leftWheelEmitter.SetPosition(m_leftRearWheelPosition.X, m_leftRearWheelPosition.Y);
                    m_leftWheelEmitter.OnRender(scale);
                }

                if (m_rightWheelEmitter.GetNumberOfParticles() > 0)
                {
                    m_rightWheelEmitter.SetPosition(m_rightRearWheelPosition.X, m_rightRearWheelPosition.Y);
                    m_rightWheelEmitter.OnRender(scale);
                }
            }
            else
            {
                if (m_leftWheelEmitter.GetNumberOfParticles() > 0)
                {
                    m_leftWheelEmitter.SetPosition(m_rightRearWheelPosition.X, m_rightRearWheelPosition.Y);
                    m_leftWheelEmitter.OnRender(scale);
                }

                if (m_rightWheelEmitter.GetNumberOfParticles() > 0)
                {
                    m_rightWheelEmitter.SetPosition(m_leftRearWheelPosition.X, m_leftRearWheelPosition.Y);
                    m_rightWheelEmitter.OnRender(scale);
                }
            }

            // Avatar and curse bubble sit above the car at the box height times scale, and the
            // third argument is the Z distance to the player.
            m_avatarComponent.SetPosition(m_outPoint.X, m_outPoint.Y - m_collisions[m_currentAbsFrame].Height * scale, m_position.Z - GamePlayState.GetCurrentPlayer().m_position.Z);
            m_avatarComponent.OnRender(scale);

            // The player's near-miss indicators draw at their own fixed points; the dummies draw
            // nothing.
            m_nearMissLeft.OnRender(scale);
            m_nearMissRight.OnRender(scale);

            if (m_curseTimer > 0f)
            {
                m_curseComponent.SetPosition(m_outPoint.X, m_outPoint.Y - m_collisions[m_currentAbsFrame].Height * scale, m_position.Z - GamePlayState.GetCurrentPlayer().m_position.Z);
                m_curseComponent.OnRender(scale);
            }

            // Nitro lines: each is placed at start + delta * (end - start), so delta 0.75 puts it
            // three quarters of the way.
            if (m_nitroState != CarNitroState.ECNS_IDLE)
            {
                for (int i = 0; i < 6; ++i)
                {
                    s_nitroLine[i].SetPosition(
                        (int)(s_leftNitroStartPosition[i].X + m_nitroDelta0 * (s_leftNitroEndPosition[i].X - s_leftNitroStartPosition[i].X)),
                        (int)(s_leftNitroStartPosition[i].Y + m_nitroDelta0 * (s_leftNitroEndPosition[i].Y - s_leftNitroStartPosition[i].Y))
                    );

                    s_nitroLine[i].OnRender();

                    s_nitroLine[i + 6].SetPosition(
                        (int)(s_rightNitroStartPosition[i].X + m_nitroDelta0 * (s_rightNitroEndPosition[i].X - s_rightNitroStartPosition[i].X)),
                        (int)(s_rightNitroStartPosition[i].Y + m_nitroDelta0 * (s_rightNitroEndPosition[i].Y - s_rightNitroStartPosition[i].Y))
                    );

                    s_nitroLine[i + 6].OnRender();
                }
            }
        }

        /// <summary>
        /// Steps 50 units back in Z unless the car has crashed or finished.
        /// </summary>
        private void Reverse()
        {
            if (m_carParams.GetCarState() != CarState.ECS_COLLISION && m_carParams.GetCarState() != CarState.ECS_CAREER_END)
            {
                m_position.Z -= 50f;
            }
        }

        /// <summary>
        /// Ignored after the race and during collision reactions. The request is base acceleration
        /// times boost times 1.2, and smoke shows when a geared car at speed has RPM below 0.2
        /// while the engine reports smoke.
        /// </summary>
        private void Accelerate()
        {
            if (m_carParams.GetCarState() != CarState.ECS_CAREER_END && m_collisionTimer <= 0f)
            {
                m_currentAcceleration = m_carParams.GetAcceleration() * m_carParams.GetAccelerationBoost() * 1.2f;
                if (m_carParams.GetGear() > 0
                    && m_engine.GetRpm() < 0.2f && m_carParams.GetCurrentSpeed() > 0f && m_engine.GetShowSmoke())
                {
                    m_showSmoke = true;
                }
            }
        }

        /// <summary>
        /// Braking: a negative acceleration of braking force times the multiplier for this frame,
        /// with the stop lights on. Non-traffic cars smoke while moving and go straight when
        /// stopped.
        /// </summary>
        private void Break(float multiplier = 1)
        {
            m_showStopLight = true;
            m_currentAcceleration = -m_carParams.GetBreakingforce() * multiplier;

            for (int i = 0; i < m_stopLigths.Count; ++i)
            {
                m_stopLigths[i].SetEnable(true);
            }

            if (m_carParams.GetControlLayout() != CarControlLayout.ECCL_AI_TRAFFIC)
            {
                if (m_carParams.GetCurrentSpeed() > 0f)
                {
                    m_showSmoke = true;
                }
                else
                {
                    m_currentFrame = 0;
                }
            }
        }

        /// <summary>
        /// Steps the frame once toward negative, except during tire burn. With fewer than 4 frames
        /// the range is ±(N-1). Longer animations stop at -(N-3) and skip 1 and 2: -1 becomes -3,
        /// and 2 or 1 becomes 0. With 9 frames, left goes 0, -3, -4, -5, -6, and one left step from
        /// 3 lands on 0.
        /// </summary>
        private void TurnLeft()
        {
            if (m_carParams.GetCarState() == CarState.ECS_TIRE_BURN)
            {
                return;
            }

            if (m_anim.GetNumberOfFrames() < 4)
            {
                if (m_currentFrame > -(m_anim.GetNumberOfFrames() - 1))
                {
                    --m_currentFrame;
                    return;
                }
            }
            else
            {
                if (m_currentFrame > -(m_anim.GetNumberOfFrames() - 3))
                {
                    --m_currentFrame;
                    if (m_currentFrame < 0 && m_currentFrame > -3)
                    {
                        m_currentFrame = -3;
                        return;
                    }
                    if (m_currentFrame > 0 && m_currentFrame < 3)
                    {
                        m_currentFrame = 0;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Nitro over NITRO_TIME_MAX seconds. The first sixth ramps max speed from base to base *
        /// (1 + NITRO_MAX_SPEED_INCREASE) and the lines to 0.75, the middle four sixths hold both,
        /// and the last sixth ramps them back. Halfway through the first sixth the lines are at
        /// 0.375 and the increase is at half. Each side gets a flame particle every
        /// NITRO_PARTICLE_DIVIDER calls.
        /// </summary>
        private void OnUpdateNitro(float dt)
        {
            if (m_nitroTimer < Defines.NITRO_TIME_MAX)
            {
                if (++m_nitroParticleDivider >= Defines.NITRO_PARTICLE_DIVIDER)
                {
                    GenWheelFireParticle(m_leftWheelEmitter, s_nitroImg);
                    GenWheelFireParticle(m_rightWheelEmitter, s_nitroImg);
                    m_nitroParticleDivider = 0;
                }

                m_nitroTimer += dt;

                if (m_nitroTimer < Defines.NITRO_TIME_MAX / 6f)
                {
                    m_nitroState = CarNitroState.ECNS_NITRO_IN;
                    m_nitroDelta0 = 0.75f * (m_nitroTimer * 6f) / Defines.NITRO_TIME_MAX;
                    m_carParams.SetMaxSpeed(m_carParams.GetBaseMaxSpeed() * (1f + Defines.NITRO_MAX_SPEED_INCREASE * (m_nitroTimer * 6f) / Defines.NITRO_TIME_MAX));
                }
                else if (m_nitroTimer < Defines.NITRO_TIME_MAX * 5f / 6f)
                {
                    m_nitroDelta0 = 0.75f;
                    m_nitroState = CarNitroState.ECNS_NITRO;
                    m_carParams.SetMaxSpeed(m_carParams.GetBaseMaxSpeed() * (1f + Defines.NITRO_MAX_SPEED_INCREASE));
                }
                else
                {
                    m_nitroState = CarNitroState.ECNS_NITRO_OUT;
                    m_nitroDelta0 = 0.75f * (1f - (m_nitroTimer - Defines.NITRO_TIME_MAX * 5f / 6f) / (Defines.NITRO_TIME_MAX / 6f));
                    m_carParams.SetMaxSpeed(m_carParams.GetBaseMaxSpeed() * (1f + Defines.NITRO_MAX_SPEED_INCREASE * (1f - (m_nitroTimer - Defines.NITRO_TIME_MAX * 5f / 6f) / (Defines.NITRO_TIME_MAX / 6f))));
                }

                // At the end, base max speed is restored, the state goes idle and the nitro gauge
                // is told to refill.
                if (m_nitroTimer >= Defines.NITRO_TIME_MAX)
                {
                    m_nitroState = CarNitroState.ECNS_IDLE;
                    m_carParams.SetMaxSpeed(m_carParams.GetBaseMaxSpeed());

                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_NITRO_FILL, new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_FORCE_VISIBLE));
                }
            }
        }

        /// <summary>
        /// Mirror of TurnLeft: the top is N-3, -1 or -2 becomes 0, and 1 or 2 becomes 3.
        /// </summary>
        private void TurnRight()
        {
            if (m_carParams.GetCarState() == CarState.ECS_TIRE_BURN)
            {
                return;
            }
            if (m_anim.GetNumberOfFrames() < 4)
            {
                if (m_currentFrame < (m_anim.GetNumberOfFrames() - 1))
                {
                    ++m_currentFrame;
                    return;
                }
            }
            else
            {
                if (m_currentFrame < (m_anim.GetNumberOfFrames() - 3))
                {
                    ++m_currentFrame;
                    if (m_currentFrame > 0 && m_currentFrame < 3)
                    {
                        m_currentFrame = 3;
                        return;
                    }
                    if (m_currentFrame < 0 && m_currentFrame > -3)
                    {
                        m_currentFrame = 0;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Frame 0 on an animation with four or more frames becomes 1 when Y grew since the last
        /// frame and 2 when it shrank. Any other frame passes through.
        /// </summary>
        private int TranslateAnimFrame(float deltaY, float angleToPlayer, int currentFrame)
        {
            //this has to do something in reality - it removes flickering car artifact
            //idx:1 - center of sprites
            if (currentFrame == 0 && m_anim.GetNumberOfFrames() >= 4)
            {
                if (deltaY > 0f)
                {
                    return 1;
                }
                else if (deltaY < 0f)
                {
                    return 2;
                }

            }

            return currentFrame;
        }


        #region Load Images
        /// <summary>
        /// Image loader handed to BinaryAnimLoader. It replaces textToReplace with newText in the
        /// name and appends "png" with no dot, so "x/red_a." with "red" changed to "blue" becomes
        /// "x/blue_a.png". String.Replace throws if textToReplace is null.
        /// </summary>
        static public Image LoadImage(string name, out string newName, string textToReplace = null, string newText = null)
        {
            newName = name.Replace(textToReplace, newText) + "png";
            return ResourceManager.GetInstance().GetImage(newName);
        }
        #endregion

        /// <summary>
        /// The X key fires nitro when IsNitroEnabled; the bumpers shift gears within 1–5. The
        /// player's input is ignored after the finish.
        /// </summary>
        public void OnKeyPressed(Keys key)
        {
            if (!m_isAi && m_carParams.GetCarState() == CarState.ECS_CAREER_END)
            {
                return;
            }

            if (InputManager.KEYBOARD_NAVIGATION.IsXKey(key))
            {
                if (IsNitroEnabled())
                {
                    m_nitroTimer = 0f;
                    m_nitroState = CarNitroState.ECNS_IDLE;
                    m_nitroParticleDivider = 0;
                    // One shot is spent; the HUD gets the new count and the nitro fill is shown.
                    m_nitroShots--;

                    s_nitroSfx.Play();
                    if (m_nitroShots < 0f)
                    {
                        m_nitroShots = 0;
                    }

                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_NITRO, new ValueUpdateEvent(m_nitroShots, ValueUpdateEvent.ValueUpdateType.VUT_INT));
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_NITRO_FILL, new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_FORCE_VISIBLE));
                }

            }
            else if (InputManager.KEYBOARD_NAVIGATION.IsLeftBumper(key))
            {
                // Downshift stops at gear 1.
                if (m_carParams.GetGear() > 1)
                {
                    m_carParams.SetGear(m_carParams.GetGear() - 1);

                }
            }
            else if (InputManager.KEYBOARD_NAVIGATION.IsRightBumper(key))
            {
                // Upshift needs gear 1–4, so gear 0, left by a hard collision, cannot be raised
                // here.
                if (m_carParams.GetGear() < 5 && m_carParams.GetGear() > 0)
                {
                    m_carParams.SetGear(m_carParams.GetGear() + 1);
                }
            }
        }

        /// <summary>
        /// Held keys. For keyboard and pad, A and D only set flags that OnUpdate turns into timed
        /// steering; for AI layouts, A and D also step the frame at once. S brakes and W
        /// accelerates in both.
        /// </summary>
        public void OnKeyHold(Keys key)
        {
            if (!m_isAi && m_carParams.GetCarState() == CarState.ECS_CAREER_END)
            {
                return;
            }


            switch (m_carParams.GetControlLayout())
            {
                case CarControlLayout.ECCL_KEY_WSAD:
                case CarControlLayout.ECCL_PAD:
                    {
                        switch (key)
                        {
                            case Keys.A:
                                {
                                    m_keysControl |= CarControls.ECC_LEFT;
                                    break;
                                }
                            case Keys.D:
                                {

                                    m_keysControl |= CarControls.ECC_RIGHT;
                                    break;
                                }

                            case Keys.S:
                                {
                                    Break();
                                    break;
                                }

                            case Keys.W:
                                {
                                    Accelerate();
                                    break;
                                }

                        }
                        break;
                    }

                case CarControlLayout.ECCL_AI:
                case CarControlLayout.ECCL_AI_TRAFFIC:
                    {
                        switch (key)
                        {
                            case Keys.A:
                                {
                                    TurnLeft();
                                    m_keysControl |= CarControls.ECC_LEFT;

                                    break;
                                }
                            case Keys.D:
                                {
                                    TurnRight();

                                    m_keysControl |= CarControls.ECC_RIGHT;

                                    break;
                                }

                            case Keys.S:
                                {
                                    Break();
                                    break;
                                }

                            case Keys.W:
                                {
                                    Accelerate();
                                    break;
                                }
                        }
                        break;
                    }
            }
        }

        public void OnKeyReleased(Keys key)
        {
        }

        /// <summary>
        /// Returns the parameters object the car reads and writes every frame.
        /// </summary>
        public CarParameters GetCarParams()
        {
            return m_carParams;
        }

        public CarEngine GetCarEngine()
        {
            return m_engine;
        }

        public float GetRpm()
        {
            return m_engine.GetRpm();
        }

        public int GetCurrentSegmentIdx()
        {
            return m_currentSegmentIdx;
        }

        public void SetCurrentSegmentIdx(int segmentIdx)
        {
            m_currentSegmentIdx = segmentIdx;
        }

        public void SetCurrentSegment(BasicSegment segment)
        {
            m_currentSegment = segment;
        }

        public BasicSegment GetCurrentSegment()
        {
            return m_currentSegment;
        }

        /// <summary>
        /// Needs a current segment. It resets the index to 0 and removes this car from the segment.
        /// </summary>
        public void RemoveFromCurrentSegment()
        {
            m_currentSegmentIdx = 0;
            m_currentSegment.RemoveCarFromSegment(this);
        }

        public void RemoveAllCarsFromCurrentSegment()
        {
            m_currentSegment.RemoveAllCars();
        }

        /// <summary>
        /// Stops all three tire sounds at once, without waiting for them to finish.
        /// </summary>
        public void StopBreakSoundNoDelay()
        {
            for (int i = 0; i < 3; ++i)
            {
                Globals.s_soundManager.StopSfx(this.m_sfxTireBurn[i]);
            }
        }

        /// <summary>
        /// Player finish: the finish event is dispatched once, any collision state ends with a
        /// switch to ECS_RIDE and then ECS_CAREER_END, and the crowd plays when GetPlayerPosition()
        /// is below 3.
        /// </summary>
        public void OnFinishLine()
        {
            if (!this.m_finishLinePassed)
            {
                Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_RACE_FINISH_LINE, 0));
                this.m_finishLinePassed = true;
            }
            CarState carstate = m_carParams.GetCarState();
            if (carstate == CarState.ECS_COLLISION || carstate == CarState.ECS_COLLISON_OTHER_CAR_LEFT || carstate == CarState.ECS_COLLISON_OTHER_CAR_RIGHT)
            {
                // A negative timer lets the next OnUpdate steer and accelerate-check as if no
                // collision happened.
                m_collisionTimer = -1;
                m_carParams.SetCarState(CarState.ECS_RIDE);
            }
            m_carParams.SetCarState(CarState.ECS_CAREER_END);
            if (GamePlayState.GetInstance().GetPlayerPosition() < 3)
            {
                Globals.s_soundManager.PlaySfx(this.m_sfxCrowd, false);
            }
        }

        /// <summary>
        /// Handles a contact reported by the road or another car. It returns true only when the
        /// player collects a package, disc or VHS, and false otherwise.
        /// </summary>
        public bool OnCollisionFeedback(CarCollisionType collisiontype, float newXPosition, Color color = default(Color), Car otherCollider = null)
        {
            // Any contact while nitro is ramping in or full leaves it 0.016 s, so the next nitro
            // update of at least that dt ends it.
            if (m_nitroState == CarNitroState.ECNS_NITRO_IN || m_nitroState == CarNitroState.ECNS_NITRO)
            {
                m_nitroTimer = Defines.NITRO_TIME_MAX - 0.016f;
            }
            // Player: the finish line ends the race here. After the race, or while inviolable, car
            // hits are ignored.
            if (!m_isAi)
            {
                if (collisiontype == CarCollisionType.ECCT_FINISH_LINE)
                {
                    OnFinishLine();
                    return false;
                }
                else if (m_carParams.GetCarState() == CarState.ECS_CAREER_END || m_carParams.GetCarState() == CarState.ECS_CAREER_END_RAPID_STOP ||
                (m_inviolabilityTimer > 0f && collisiontype == CarCollisionType.ECCT_CAR_COLLISON))
                {
                    return false;
                }
            }
            // A police car past EPS_PERFORM_STOP ignores contacts, as does any car touching an
            // inviolable player.
            if (m_isAi && m_Ai.GetAiType() == CarAIType.ECAT_POLICE && ((CarPoliceAI)m_Ai).GetPoliceState() > CarPoliceAI.EnumPoliceState.EPS_PERFORM_STOP)//surrendered - do not collide with player
            {
                return false;
            }
            else if (otherCollider != null && !otherCollider.IsAi() && otherCollider.IsInviolable())
            {
                return false;
            }
            switch (collisiontype)
            {
                // Hard stop: a 3 s reaction (AI cars add 0–1 s at random), camera shake and
                // vibration for the player, speed 0, the lane target newXPosition, gear 0, damage
                // -0.1 and a random crash sound.
                case CarCollisionType.ECCT_HALT_HARD:
                    {
                        m_collisionTimer = 3f;
                        if (!m_isAi)
                        {
                            Globals.s_camera.SetShakeCam(10, 0.5f, 2f);
                            m_vibrationControl.StartVibration(PlayerIndex.One, EVibrationKind.EVK_COLLISION_HALT);
                        }
                        else
                        {
                            m_collisionTimer += (float)Globals.s_rnd.NextDouble();
                        }

                        if (otherCollider != null)
                        {
                            if (otherCollider.GetCarParams().GetCurrentSpeed() <= GetCarParams().GetCurrentSpeed())
                            {
                                GetCarParams().SetCurrentSpeed(otherCollider.GetCarParams().GetCurrentSpeed() * 0.65f);
                            }

                            if (otherCollider.GetCarParams().GetCurrentSpeed() <= 0f)
                            {
                                GetCarParams().SetCurrentSpeed(0f);
                            }

                        }
                        m_heightRideOffset = 0;
                        m_currentAcceleration = 0f;
                        m_oldPositionX = this.m_position.X;
                        m_newPositionX = newXPosition;
                        m_carParams.SetCurrentSpeed(0f);
                        m_carParams.SetCarState(CarState.ECS_COLLISION);
                        // Works out the lane set for the target X on this segment's road kind.
                        BasicSegment.DetermineLanesForX(m_newPositionX, this.GetCurrentSegment().GetRoadKind());
                        // Each of the seven debris images is flung left or right at random.
                        for (int i = 0; i < 7; i++)
                        {
                            // Each part gets 0–1000 sideways speed to one side, 300–2300 upward
                            // speed and 2 s of life fading out, under a gravity of 50 set on the
                            // emitter.
                            if (Globals.s_rnd.NextDouble() > 0.5)
                            {
                                BasicParticle particle = new BasicParticle(new Image(s_parts[i]), new Vector3(), new Vector3((float)(Globals.s_rnd.NextDouble() * 1000), -(float)(Globals.s_rnd.NextDouble() * 2000) - 300f, 0));
                                particle.SetLifeTime(2f);
                                particle.SetTimeLeft(2f);
                                particle.SetEndAlpha(0f);
                                particle.SetStartAlpha(1f);
                                m_carPartsEmitter.SetGravity(new Vector3(0f, 50f, 0f));
                                m_carPartsEmitter.AddParticle(particle);
                            }
                            else
                            {
                                BasicParticle particle = new BasicParticle(new Image(s_parts[i]), new Vector3(), new Vector3((float)(Globals.s_rnd.NextDouble() * -1000), -(float)(Globals.s_rnd.NextDouble() * 2000) - 300f, 0));
                                particle.SetLifeTime(2f);
                                particle.SetTimeLeft(2f);
                                particle.SetEndAlpha(0f);
                                particle.SetStartAlpha(1f);
                                m_carPartsEmitter.SetGravity(new Vector3(0f, 50f, 0f));
                                m_carPartsEmitter.AddParticle(particle);
                            }
                        }
                        // Gear 0 blocks upshifting until the collision update puts the player back
                        // in gear 1.
                        m_carParams.SetGear(0);
                        StopBreakSoundNoDelay();

                        //to handle immediate stopping - call sound ctl
                        ProcessEngineSound(false);
                        // Random crash sample, 0–2.
                        int idx = Globals.s_rnd.Next(3);

                        m_carParams.SetDamage(m_carParams.GetDamage() - 0.1f);
                        Globals.s_soundManager.PlaySfx(Car.s_crash[idx], m_distaneceToPlayer, m_xDistaneceToPlayer, false, 15f * Road.s_roadSegmentLength);
                        break;
                    }
                // Grass on the left wheel: particles and, above half max speed, a slowdown of
                // CAR_TOP_BREAKING * dt * (0.25 - 0.09 * (handling + steering)). A handling plus
                // steering of 1 gives a factor of 0.16. Both are skipped during collision
                // reactions.
                case CarCollisionType.ECCT_GRASS_LEFT:
                    {
                        if (m_collisionTimer <= 0f)
                        {
                            GenWheelGrassParticles(m_leftWheelEmitter, s_grass, color);

                            if (m_carParams.GetCurrentSpeed() > m_carParams.GetMaxSpeed() * 0.5f)
                            {
                                m_carParams.SetCurrentSpeed(m_carParams.GetCurrentSpeed() - Defines.CAR_TOP_BREAKING * m_lastDt * (0.25f - 0.09f * (m_carParams.GetHandlingFactor() + m_carParams.GetSteeringFactor())));
                            }
                        }


                        // Cars fewer than 10 segments ahead of the player shake: every fifth
                        // contact re-rolls the offset to 0, 6 or 12 px scaled by distance. Five
                        // segments ahead halves it, so 12 px becomes 6.
                        if (this.m_currentSegmentIdx - GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx() < 10)
                        {
                            if (++m_shakeCarTimer > 4)
                            {
                                m_shakeCarTimer = 0;
                                m_heightRideOffset = (int)(s_rng.Next(3) * 6 * (1f - (this.m_currentSegmentIdx - GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx()) / 10f));

                                m_vibrationControl.StartVibration(PlayerIndex.One, EVibrationKind.EVK_CONFIRM);
                            }
                        }

                        // AI cars at X of 0 or more note the left-grass contact for this frame.
                        if (m_isAi && m_position.X >= 0f)
                        {

                            m_wasturnLeft = CarCollisionType.ECCT_GRASS_LEFT;
                        }


                        break;
                    }
                // The right-grass case uses the right wheel emitter with the same slowdown and
                // shake rules.
                case CarCollisionType.ECCT_GRASS_RIGHT:
                    {
                        if (m_collisionTimer <= 0f)
                        {
                            GenWheelGrassParticles(m_rightWheelEmitter, s_grass, color);
                            if (m_carParams.GetCurrentSpeed() > m_carParams.GetMaxSpeed() * 0.5f)
                            {
                                m_carParams.SetCurrentSpeed(m_carParams.GetCurrentSpeed() - Defines.CAR_TOP_BREAKING * m_lastDt * (0.25f - 0.09f * (m_carParams.GetHandlingFactor() + m_carParams.GetSteeringFactor())));
                            }
                        }



                        if (this.m_currentSegmentIdx - GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx() < 10)
                        {
                            if (++m_shakeCarTimer > 4)
                            {
                                m_shakeCarTimer = 0;
                                m_heightRideOffset = (int)(s_rng.Next(3) * 6 * (1f - (this.m_currentSegmentIdx - GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx()) / 10f));

                                m_vibrationControl.StartVibration(PlayerIndex.One, EVibrationKind.EVK_CONFIRM);
                            }
                        }

                        if (m_isAi && m_wasturnLeft != CarCollisionType.ECCT_GRASS_LEFT)
                        {
                            if (m_position.X < 0)
                            {

                                break;
                            }
                        }

                        break;
                    }
                // Road correction: X is set to newXPosition, and AI cars steer right, back toward
                // the road.
                case CarCollisionType.ECCT_GRASS_LEFT_ROAD_CORRECTION:
                    {

                        m_position.X = newXPosition;

                        if (m_isAi)
                        {
                            OnKeyHold(InputManager.KEYBOARD_NAVIGATION.Right);
                        }
                        break;
                    }
                case CarCollisionType.ECCT_GRASS_RIGHT_ROAD_CORRECTION:
                    {
                        m_position.X = newXPosition;

                        if (m_isAi)
                        {
                            OnKeyHold(InputManager.KEYBOARD_NAVIGATION.Left);
                        }
                        break;
                    }
                // Escape hints only steer AI cars; the player is left alone.
                case CarCollisionType.ECCT_GRASS_LEFT_TRY_ESCAPE:
                    {
                        if (m_isAi)
                        {
                            OnKeyHold(InputManager.KEYBOARD_NAVIGATION.Right);
                        }
                        break;
                    }
                case CarCollisionType.ECCT_GRASS_RIGHT_TRY_ESCAPE:
                    {
                        if (m_isAi)
                        {
                            OnKeyHold(InputManager.KEYBOARD_NAVIGATION.Left);
                        }
                        break;
                    }
                // Water works like grass with water particles. AI cars steer right, and the
                // current player gets drops on the screen.
                case CarCollisionType.ECCT_WATER_LEFT:
                    {
                        if (m_collisionTimer <= 0f)
                        {
                            GenWheelWaterParticles(m_leftWheelEmitter, s_water);
                            if (m_carParams.GetCurrentSpeed() > m_carParams.GetMaxSpeed() * 0.5f)
                            {
                                m_carParams.SetCurrentSpeed(m_carParams.GetCurrentSpeed() - Defines.CAR_TOP_BREAKING * m_lastDt * (0.25f - 0.09f * (m_carParams.GetHandlingFactor() + m_carParams.GetSteeringFactor())));
                            }
                        }

                        if (this.m_currentSegmentIdx - GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx() < 10)
                        {
                            if (++m_shakeCarTimer > 4)
                            {
                                m_shakeCarTimer = 0;
                                m_heightRideOffset = (int)(s_rng.Next(3) * 6 * (1f - (this.m_currentSegmentIdx - GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx()) / 10f));
                            }
                        }

                        if (m_isAi)
                        {
                            OnKeyHold(InputManager.KEYBOARD_NAVIGATION.Right);
                        }
                        else if (this == GamePlayState.GetCurrentPlayer())
                        {
                            GenerateWaterOnScreen();
                        }

                        break;
                    }
                case CarCollisionType.ECCT_WATER_RIGHT:
                    {
                        if (m_collisionTimer <= 0f)
                        {
                            GenWheelWaterParticles(m_rightWheelEmitter, s_water);
                            if (m_carParams.GetCurrentSpeed() > m_carParams.GetMaxSpeed() * 0.5f)
                            {
                                m_carParams.SetCurrentSpeed(m_carParams.GetCurrentSpeed() - Defines.CAR_TOP_BREAKING * m_lastDt * (0.25f - 0.09f * (m_carParams.GetHandlingFactor() + m_carParams.GetSteeringFactor())));
                            }
                        }

                        if (this.m_currentSegmentIdx - GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx() < 10)
                        {
                            if (++m_shakeCarTimer > 4)
                            {
                                m_shakeCarTimer = 0;
                                m_heightRideOffset = (int)(s_rng.Next(3) * 6 * (1f - (this.m_currentSegmentIdx - GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx()) / 10f));
                            }
                        }

                        if (m_isAi)
                        {
                            OnKeyHold(InputManager.KEYBOARD_NAVIGATION.Right);
                        }
                        else if (this == GamePlayState.GetCurrentPlayer())
                        {
                            GenerateWaterOnScreen();
                        }
                        break;
                    }
                // A delayed finish stops opponents by switching them to ECS_CAREER_END.
                case CarCollisionType.ECCT_FINISH_LINE_DELAYED:
                    {
                        if (m_isAi)
                        {
                            if (m_Ai.GetAiType() == CarAIType.ECAT_OPPONENT || m_Ai.GetAiType() == CarAIType.ECAT_BOBG)
                            {
                                m_carParams.SetCarState(CarState.ECS_CAREER_END);
                            }
                        }
                        break;
                    }

                // A hard-stop finish halts any car at once through ECS_CAREER_END_RAPID_STOP.
                case CarCollisionType.ECCT_FINISH_LINE_DELAYED_HARD_STOP:
                    {
                        m_carParams.SetCarState(CarState.ECS_CAREER_END_RAPID_STOP);
                        break;
                    }

                // A finish-line contact for the player ends any collision state first, then
                // switches to ECS_CAREER_END.
                case CarCollisionType.ECCT_FINISH_LINE:
                    {
                        if (!m_isAi)
                        {
                            CarState carstate = m_carParams.GetCarState();
                            if (carstate == CarState.ECS_COLLISION || carstate == CarState.ECS_COLLISON_OTHER_CAR_LEFT || carstate == CarState.ECS_COLLISON_OTHER_CAR_RIGHT)
                            {
                                m_collisionTimer = -1f;
                                m_carParams.SetCarState(CarState.ECS_RIDE);
                            }
                            m_carParams.SetCarState(CarState.ECS_CAREER_END);

                            if (GamePlayState.GetInstance().GetPlayerPosition() < 3)
                            {
                                Globals.s_soundManager.PlaySfx(this.m_sfxCrowd, false);
                            }
                        }

                        break;
                    }
                // Car-to-car hit, handled only when no reaction is running. The reaction time is
                // 1.1 - 4 * (handling - 0.111) - 0.4 * steering: handling 0.2 and steering 0.5
                // give 1.1 - 0.356 - 0.2 = 0.544 s.
                case CarCollisionType.ECCT_CAR_COLLISON:
                    {
                        m_heightRideOffset = 0;
                        if (m_collisionTimer <= 0)
                        {
                            m_iHitCar = false;

                            if (!m_isAi)
                            {
                                Globals.s_soundManager.PlaySfx(Car.s_crash[Globals.s_rnd.Next(3)], m_distaneceToPlayer, m_xDistaneceToPlayer, false, 10f * Road.s_roadSegmentLength);
                                m_vibrationControl.StartVibration(PlayerIndex.One, EVibrationKind.EVK_CONFIRM);
                            }
                            else
                            {
                                // AI cars drop their tyre-burn delay on a hit.
                                m_collisionTimer = 0;
                                m_carParams.SetTyreburnDelay(0f);
                            }

                            m_collisionTimer = 1.1f - 4f * (m_carParams.GetHandlingFactor() - 0.111f) - 0.4f * m_carParams.GetSteeringFactor();

                            if (otherCollider != null)
                            {
                                // Nearly in line (within a third of the width) with the other car
                                // level or ahead. A faster-or-equal blocker is slowed to 65% of
                                // this car's speed. If the blocker is stopped, this car stops,
                                // loses 0.025 damage and snaps to a lane picked by
                                // FindClosesLaneWithElimination.
                                if (Math.Abs(m_position.X - otherCollider.GetPosition().X) < GetWidth() / 3f && otherCollider.GetPosition().Z >= this.GetPosition().Z)
                                {

                                    if (otherCollider.GetCarParams().GetCurrentSpeed() >= this.GetCarParams().GetCurrentSpeed())
                                    {
                                        otherCollider.GetCarParams().SetCurrentSpeed(GetCarParams().GetCurrentSpeed() * 0.65f);
                                    }

                                    if (otherCollider.GetCarParams().GetCurrentSpeed() <= 0f)
                                    {
                                        GetCarParams().SetCurrentSpeed(0f);
                                        m_carParams.SetDamage(m_carParams.GetDamage() - 0.025f);
                                        m_oldPositionX = m_position.X;

                                        m_newPositionX = this.GetCurrentSegment().FindClosesLaneWithElimination(m_oldPositionX, this, otherCollider);


                                        m_carParams.SetCurrentSpeed(0f);
                                        m_carParams.SetCarState(CarState.ECS_COLLISION);

                                        return false;
                                    }
                                }

                                // The reaction is halved unless this is the player hitting a car
                                // ahead, which instead brakes hard through m_iHitCar.
                                if (!m_isAi && otherCollider.GetPosition().Z > this.m_position.Z)
                                {
                                    m_iHitCar = true;
                                }
                                else
                                {
                                    m_collisionTimer /= 2f;
                                }
                            }
                            // Player repeat-hit guard: a different car restarts the count and the
                            // same car increments it. On the fourth hit in a row, if more than 1 s
                            // has passed since the second, the player is stopped and snapped to
                            // the closest lane.
                            if (!m_isAi)
                            {
                                if (otherCollider != m_collisionNode.m_lastCollisionCar)
                                {
                                    m_collisionNode.ClearData();
                                    m_collisionNode.m_lastCollisionCar = otherCollider;
                                }
                                else
                                {
                                    if (++m_collisionNode.m_collisionCounter > 2)
                                    {
                                        if (m_collisionNode.m_lastCollisionTimeDelta > 1f)
                                        {
                                            m_heightRideOffset = 0;
                                            m_currentAcceleration = 0f;
                                            m_oldPositionX = m_position.X;

                                            m_newPositionX = m_currentSegment.FindClosestLane(m_position.X);


                                            m_carParams.SetCurrentSpeed(0f);
                                            m_carParams.SetCarState(CarState.ECS_COLLISION);
                                            BasicSegment.DetermineLanesForX(m_newPositionX, this.GetCurrentSegment().GetRoadKind());

                                            m_collisionNode.ClearData();
                                            return false;
                                        }
                                    }
                                }

                            }


                            // Positive newXPosition selects the RIGHT knock state; zero or
                            // negative selects LEFT.
                            if (newXPosition > 0f)
                            {
                                m_carParams.SetCarState(CarState.ECS_COLLISON_OTHER_CAR_RIGHT);
                            }
                            else
                            {
                                m_carParams.SetCarState(CarState.ECS_COLLISON_OTHER_CAR_LEFT);
                            }

                            // Every car-to-car hit costs 0.025 damage.
                            m_carParams.SetDamage(m_carParams.GetDamage() - 0.025f);

                            // Mission damage counts only when the player (-20) hits an opponent,
                            // whose owner id is not -1.
                            if (GetOwnerId() == -20 && otherCollider != null && otherCollider.GetOwnerId() != -1)
                            { //only player collisions will be counted
                                Mission mission = Globals.s_missionController.GetMission();
                                if (mission != null && mission.GetMissionType() == MissionType.MT_DAMAGE_OPPONENT)
                                {
                                    mission.DamageOpponent(otherCollider.GetOwnerId(), 0.125f);
                                }
                            }
                        }
                        break;
                    }
                // Pickups count for the player only and return true; they need an active mission.
                case CarCollisionType.ECCT_PACKAGE_COLLECT:
                    {
                        if (!m_isAi)
                        {
                            Globals.s_soundManager.PlaySfx(Globals.s_cashSfx, false);
                            Globals.s_missionController.GetMission().CollectPackage();
                            m_vibrationControl.StartVibration(PlayerIndex.One, EVibrationKind.EVK_COLLISION_SOFT);
                            return true;
                        }

                        break;
                    }

                case CarCollisionType.ECCT_DICS_COLLECT:
                    {
                        if (!m_isAi)
                        {
                            Globals.s_soundManager.PlaySfx(Globals.s_cashSfx, false);
                            Globals.s_missionController.GetMission().CollectDisc();
                            m_vibrationControl.StartVibration(PlayerIndex.One, EVibrationKind.EVK_COLLISION_SOFT);
                            return true;
                        }

                        break;
                    }

                case CarCollisionType.ECCT_VHS_COLLECT:
                    {
                        if (!m_isAi)
                        {
                            Globals.s_soundManager.PlaySfx(Globals.s_cashSfx, false);
                            Globals.s_missionController.GetMission().CollectVHS();
                            m_vibrationControl.StartVibration(PlayerIndex.One, EVibrationKind.EVK_COLLISION_SOFT);
                            return true;
                        }

                        break;
                    }

                // Bush: a small crash sound and green leaf bursts from both wheels, for any car.
                case CarCollisionType.ECCT_BUSH:
                    {
                        Globals.s_soundManager.PlaySfx(Car.s_crash[0], m_distaneceToPlayer, m_xDistaneceToPlayer, false, 5f * Road.s_roadSegmentLength);
                        GenWheelBushParticles(m_leftWheelEmitter, s_grass, Color.Green);
                        GenWheelBushParticles(m_rightWheelEmitter, s_grass, Color.Green);

                        if (!m_isAi)
                        {
                            m_vibrationControl.StartVibration(PlayerIndex.One, EVibrationKind.EVK_COLLISION_SOFT);
                        }
                        break;
                    }
                // These bounce, slow-down and soft-halt kinds leave the car unchanged and return
                // false.
                case CarCollisionType.ECCT_BOUNCE_HARD_LEFT:
                    {
                        break;
                    }
                case CarCollisionType.ECCT_BOUNCE_SOFT_LEFT:
                    {
                        break;
                    }
                case CarCollisionType.ECCT_BOUNCE_HARD_CENTER:
                    {
                        break;
                    }
                case CarCollisionType.ECCT_BOUNCE_SOFT_CENTER:
                    {
                        break;
                    }
                case CarCollisionType.ECCT_BOUNCE_HARD_RIGHT:
                    {
                        break;
                    }
                case CarCollisionType.ECCT_BOUNCE_SOFT_RIGHT:
                    {
                        break;
                    }
                case CarCollisionType.ECCT_SLOW_DOWN:
                    {
                        break;
                    }
                case CarCollisionType.ECCT_HALT_SOFT:
                    {
                        break;
                    }
            }
            return false;
        }

        /// <summary>
        /// One smoke puff: sideways speed -250 to 249, upward 401–600, and 0.5–0.649 s of life,
        /// growing from scale 0.5 to 0.8–1.8 while fading. It also sets the damage smoke counter
        /// back to 0.
        /// </summary>
        private void GenDamageParticles()
        {
            BasicParticle particle = new BasicParticle(
                s_smoke,
                new Vector3(),
                new Vector3(-250 + m_rng.Next() % 500, -600 + m_rng.Next() % 200, 0)

                );

            particle.SetLifeTime((500 + m_rng.Next() % 150) / 1000f);
            particle.SetTimeLeft(particle.GetLifeTime());
            particle.SetStartScale(0.5f);
            particle.SetEndScale(0.8f + (float)Globals.s_rnd.NextDouble());
            particle.SetStartAlpha(1f);
            particle.SetEndAlpha(0f);

            m_smokeEmitter.AddParticle(particle);
            m_smokeDivider = 0;
        }

        /// <summary>
        /// Water drops on the screen with a chance of (10 * speed fraction) / 400 per call, which
        /// is 2.5% at full speed. They appear at random points in the default resolution less 50 px
        /// and live 1–1.499 s.
        /// </summary>
        private void GenerateWaterOnScreen()
        {
            if (m_rng.Next() % 400 < 10f * m_carParams.GetCurrentSpeed() / m_carParams.GetMaxSpeed())
            {
                float lifeTime = (1000 + m_rng.Next() % 500) / 1000f;
                WaterParticle particle = new WaterParticle(
                    s_water[4],
                    new Vector3(m_rng.Next() % (int)(Globals.s_screenDefaultResolutionWidth - 50f), m_rng.Next() % (int)(Globals.s_screenDefaultResolutionHeight - 50f), 0),
                    new Vector3(lifeTime, 0, (500f + m_rng.Next() % 500) / 1000f) * 0.5f);

                particle.SetLifeTime(lifeTime);
                particle.SetTimeLeft(lifeTime);

                particle.SetStartAlpha(1f);
                particle.SetEndAlpha(0f);

                m_scrrenEmitter.AddParticle(particle);

            }
        }
        /// <summary>
        /// Nitro flame: start X -49 to 0 and Y -30 to -1, vertical speed 400–919, and a sideways
        /// drift of -150 per steering frame (frame -3 gives +450). It shrinks from 0.5 to 0.05 and
        /// fades over 0.15–0.299 s.
        /// </summary>
        private void GenWheelFireParticle(ParticleEmitter emitter, Image particleImg)
        {

            Vector3 pos = new Vector3(-m_rng.Next() % 50, -30 + m_rng.Next() % 30, 0),
                vel = new Vector3(0, 400 + m_rng.Next() % 520, 0);

            vel.X += -m_currentFrame * 150;
            BasicParticle particle = new BasicParticle(particleImg, pos, vel);
            particle.SetStartAlpha(1f);
            particle.SetEndAlpha(0f);
            particle.SetStartScale(0.5f);
            particle.SetEndScale(0.05f);

            particle.SetLifeTime((150 + m_rng.Next() % 150) / 1000f);
            particle.SetTimeLeft(particle.GetLifeTime());
            emitter.AddParticle(particle);
        }
        /// <summary>
        /// 10% of calls emit three tinted bits. Each gets 20–39 sideways either way and vertical
        /// speed -(200–299) * speedCoefficient, where speedCoefficient is twice the speed fraction,
        /// and lives 0.05–0.199 s.
        /// </summary>
        private void GenWheelGrassParticles(ParticleEmitter emitter, Image[] particleImgs, Color color)
        {
            if (Globals.s_rnd.Next() % 100 < 10)
            {

                float speedCoefficient = m_carParams.GetCurrentSpeed() / m_carParams.GetMaxSpeed() * 2f;

                for (int i = 0; i < 3; i++)
                {
                    Vector3 pos, vel;
                    if (Globals.s_rnd.NextDouble() < 0.5)
                    {
                        vel = new Vector3(20 + Globals.s_rnd.Next() % 20, (-200 - Globals.s_rnd.Next() % 100) * speedCoefficient, 0);
                    }
                    else
                    {
                        vel = new Vector3(-20 - Globals.s_rnd.Next() % 20, (-200 - Globals.s_rnd.Next() % 100) * speedCoefficient, 0);
                    }

                    if (Globals.s_rnd.NextDouble() < 0.5)
                    {
                        pos = new Vector3(Globals.s_rnd.Next() % 20, 0, 0);
                    }
                    else
                    {
                        pos = new Vector3(-1 * (Globals.s_rnd.Next() % 20), 0, 0);
                    }

                    BasicParticle particle = new BasicParticle(particleImgs[Globals.s_rnd.Next() % s_grass.Length], pos, vel);
                    particle.SetColor(color);
                    particle.SetLifeTime((50 + Globals.s_rnd.Next() % 150) / 1000f);
                    particle.SetTimeLeft(particle.GetLifeTime());
                    emitter.AddParticle(particle);
                }
            }
        }
        /// <summary>
        /// Always fifteen bits, thrown harder: 50–199 sideways, vertical -(600–999) *
        /// speedCoefficient, and 0.15–0.299 s of life.
        /// </summary>
        private void GenWheelBushParticles(ParticleEmitter emitter, Image[] particleImgs, Color color)
        {
            float speedCoefficient = m_carParams.GetCurrentSpeed() / m_carParams.GetMaxSpeed() * 2f;

            for (int i = 0; i < 15; i++)
            {
                Vector3 pos, vel;

                if (Globals.s_rnd.NextDouble() < 0.5)
                {
                    vel = new Vector3(50 + Globals.s_rnd.Next() % 150, (-600 - Globals.s_rnd.Next() % 400) * speedCoefficient, 0);
                }
                else
                {
                    vel = new Vector3(-50 - Globals.s_rnd.Next() % 150, (-600 - Globals.s_rnd.Next() % 400) * speedCoefficient, 0);
                }

                if (Globals.s_rnd.NextDouble() < 0.5)
                {
                    pos = new Vector3(Globals.s_rnd.Next() % 20, 0, 0);
                }
                else
                {
                    pos = new Vector3(-1 * (Globals.s_rnd.Next() % 20), 0, 0);
                }

                BasicParticle particle = new BasicParticle(particleImgs[Globals.s_rnd.Next() % s_grass.Length], pos, vel);
                particle.SetColor(color);
                particle.SetLifeTime((150 + Globals.s_rnd.Next() % 150) / 1000f);
                particle.SetTimeLeft(particle.GetLifeTime());
                emitter.AddParticle(particle);
            }
        }

        /// <summary>
        /// Like the grass bits without tint, and drawn only from the first two water images.
        /// </summary>
        private void GenWheelWaterParticles(ParticleEmitter emitter, Image[] particleImgs)
        {
            if (Globals.s_rnd.Next() % 100 < 10)
            {

                float speedCoefficient = m_carParams.GetCurrentSpeed() / m_carParams.GetMaxSpeed() * 2f;

                for (int i = 0; i < 3; i++)
                {
                    Vector3 pos, vel;
                    if (Globals.s_rnd.NextDouble() < 0.5)
                    {
                        vel = new Vector3(20 + Globals.s_rnd.Next() % 20, (-200 - Globals.s_rnd.Next() % 100) * speedCoefficient, 0);
                    }
                    else
                    {
                        vel = new Vector3(-20 - Globals.s_rnd.Next() % 20, (-200 - Globals.s_rnd.Next() % 100) * speedCoefficient, 0);
                    }

                    if (Globals.s_rnd.NextDouble() < 0.5)
                    {
                        pos = new Vector3(Globals.s_rnd.Next() % 20, 0, 0);
                    }
                    else
                    {
                        pos = new Vector3(-1 * (Globals.s_rnd.Next() % 20), 0, 0);
                    }

                    BasicParticle particle = new BasicParticle(particleImgs[Globals.s_rnd.Next() % (s_grass.Length - 1)], pos, vel);
                    particle.SetLifeTime((50 + Globals.s_rnd.Next() % 150) / 1000f);
                    particle.SetTimeLeft(particle.GetLifeTime());
                    emitter.AddParticle(particle);
                }
            }
        }

        /// <summary>
        /// Sets up wheel drawing. The static CarWheel tables of each set are built once, from the
        /// first car loaded with that set: per frame, a placeholder name loses its last six
        /// characters to name the wheel, X below zero means BL, and frames without a match get an
        /// empty name. This car's own placeholders are then collected and given BeforeRender
        /// callbacks.
        /// </summary>
        private void LoadWheels(CarWheelsSet wheelSet)
        {
            switch (wheelSet)
            {
                case CarWheelsSet.ECWS_REGULAR:
                    {
                        if (s_wheelTRNormalSet == null)
                        {
                            s_wheelTRNormalSet = new CarWheel[m_anim.GetNumberOfFrames()];
                            s_wheelBRNormalSet = new CarWheel[m_anim.GetNumberOfFrames()];
                            s_wheelBLNormalSet = new CarWheel[m_anim.GetNumberOfFrames()];

                            List<AnimFrame> frames = m_anim.GetFrames();

                            List<AnimSubFramePlaceholder> tmpPhList;
                            string tmpWheelName;
                            for (int i = 0; i < s_wheelTRNormalSet.Length; i++)
                            {
                                //"_wheel01_" in BR and BL set
                                tmpPhList = frames[i].GetPlaceholdersWithImage("_wheel01_");

                                if (tmpPhList.Count > 0)
                                {
                                    for (int j = 0; j < tmpPhList.Count; ++j)
                                    {
                                        tmpWheelName = tmpPhList[j].GetName();
                                        tmpWheelName = tmpWheelName.Remove(tmpWheelName.Length - 6);

                                        if (tmpPhList[j].GetImage().GetX() < 0)
                                        {
                                            s_wheelBLNormalSet[i] = new CarWheel(i, tmpWheelName);
                                        }
                                        else
                                        {
                                            s_wheelBRNormalSet[i] = new CarWheel(i, tmpWheelName);
                                        }
                                    }
                                }
                                else
                                {
                                    // A frame without a first-wheel placeholder gets an empty BR
                                    // wheel. BL is filled by the second-wheel step if it is still
                                    // empty.
                                    s_wheelBRNormalSet[i] = new CarWheel(i, "");
                                }
                                //"_wheel02_" in BR and BL set
                                tmpPhList = frames[i].GetPlaceholdersWithImage("_wheel02_");
                                // A second-wheel placeholder always sets BL for its frame,
                                // replacing any first-wheel pick.
                                if (tmpPhList.Count > 0)
                                {
                                    tmpWheelName = tmpPhList[0].GetName();
                                    tmpWheelName = tmpWheelName.Remove(tmpWheelName.Length - 6);

                                    s_wheelBLNormalSet[i] = new CarWheel(i, tmpWheelName);
                                }
                                else if (s_wheelBLNormalSet[i] == null)
                                {
                                    s_wheelBLNormalSet[i] = new CarWheel(i, "");
                                }


                                //"_wheel03_" in TR sets
                                tmpPhList = frames[i].GetPlaceholdersWithImage("_wheel03_");
                                if (tmpPhList.Count > 0)
                                {
                                    tmpWheelName = tmpPhList[0].GetName();
                                    tmpWheelName = tmpWheelName.Remove(tmpWheelName.Length - 6);

                                    s_wheelTRNormalSet[i] = new CarWheel(i, tmpWheelName);
                                }
                                else
                                {
                                    s_wheelTRNormalSet[i] = new CarWheel(i, "");
                                }
                            }

                        }



                        List<AnimSubFramePlaceholder> cacheList = null;
                        m_wheelBL = new List<AnimSubFramePlaceholder>();
                        m_wheelBR = new List<AnimSubFramePlaceholder>();
                        m_wheelTR = new List<AnimSubFramePlaceholder>();

                        // Per-car lists: the same split by placeholder X decides which callback,
                        // and so which stored rear-wheel position, each placeholder feeds.
                        m_anim.GetPlaceholdersWithImage("_wheel01", out cacheList);

                        AnimSubFramePlaceholder tmp = null;
                        for (int i = 0; i < cacheList.Count; i++)
                        {
                            tmp = cacheList[i];

                            //BL TEST
                            if (tmp.GetImage().GetX() < 0)
                            {
                                m_wheelBL.Add(tmp);
                            }
                            else
                            {
                                m_wheelBR.Add(tmp);
                            }
                        }
                        cacheList.Clear();

                        m_anim.GetPlaceholdersWithImage("_wheel02", out cacheList);
                        for (int i = 0; i < cacheList.Count; i++)
                        {
                            tmp = cacheList[i];

                            if (tmp.GetImage().GetX() < 0)
                            {
                                m_wheelBL.Add(tmp);
                            }
                            else
                            {
                                m_wheelBR.Add(tmp);
                            }
                        }
                        cacheList.Clear();

                        // The TR list created above is replaced by the one
                        // GetPlaceholdersWithImage returns.
                        m_anim.GetPlaceholdersWithImage("_wheel03", out m_wheelTR);

                        // From here on, drawing a wheel placeholder calls back into this car for
                        // its image.
                        for (int i = 0; i < m_wheelBR.Count; i++)
                        {
                            tmp = m_wheelBR[i];
                            tmp.SetBeforeRender(BeforeRenderNormalBR);
                        }

                        for (int i = 0; i < m_wheelBL.Count; i++)
                        {
                            tmp = m_wheelBL[i];
                            tmp.SetBeforeRender(BeforeRenderNormalBL);
                        }

                        for (int i = 0; i < m_wheelTR.Count; i++)
                        {
                            tmp = m_wheelTR[i];
                            tmp.SetBeforeRender(BeforeRenderNormalTR);
                        }

                        break;
                    }
                case CarWheelsSet.ECWS_TRAFFIC_LORRY:
                    {
                        #region loadTraffic
                        if (s_wheelTRTrafficLorrySet == null)
                        {
                            s_wheelTRTrafficLorrySet = new CarWheel[m_anim.GetNumberOfFrames()];
                            s_wheelBRTrafficLorrySet = new CarWheel[m_anim.GetNumberOfFrames()];
                            s_wheelBLTrafficLorrySet = new CarWheel[m_anim.GetNumberOfFrames()];

                            List<AnimFrame> frames = m_anim.GetFrames();

                            List<AnimSubFramePlaceholder> tmpPhList;
                            string tmpWheelName;
                            for (int i = 0; i < s_wheelBLTrafficLorrySet.Length; i++)
                            {
                                //"_wheel01_" in BR and BL set
                                tmpPhList = frames[i].GetPlaceholdersWithImage("_wheel_traffic01_");

                                if (tmpPhList.Count > 0)
                                {
                                    for (int j = 0; j < tmpPhList.Count; ++j)
                                    {
                                        tmpWheelName = tmpPhList[j].GetName();
                                        tmpWheelName = tmpWheelName.Remove(tmpWheelName.Length - 6);

                                        if (tmpPhList[j].GetImage().GetX() < 0)
                                        {
                                            s_wheelBLTrafficLorrySet[i] = new CarWheel(i, tmpWheelName);
                                        }
                                        else
                                        {
                                            s_wheelBRTrafficLorrySet[i] = new CarWheel(i, tmpWheelName);
                                        }
                                    }
                                }
                                else
                                {
                                    s_wheelBRTrafficLorrySet[i] = new CarWheel(i, "");
                                }
                                //"_wheel02_" in BR and BL set
                                tmpPhList = frames[i].GetPlaceholdersWithImage("_wheel_traffic02_");
                                if (tmpPhList.Count > 0)
                                {
                                    tmpWheelName = tmpPhList[0].GetName();
                                    tmpWheelName = tmpWheelName.Remove(tmpWheelName.Length - 6);

                                    s_wheelBLTrafficLorrySet[i] = new CarWheel(i, tmpWheelName);
                                }
                                else if (s_wheelBLTrafficLorrySet[i] == null)
                                {
                                    s_wheelBLTrafficLorrySet[i] = new CarWheel(i, "");
                                }


                                //"_wheel03_" in TR sets
                                tmpPhList = frames[i].GetPlaceholdersWithImage("_wheel_traffic03_");
                                if (tmpPhList.Count > 0)
                                {
                                    tmpWheelName = tmpPhList[0].GetName();
                                    tmpWheelName = tmpWheelName.Remove(tmpWheelName.Length - 6);

                                    s_wheelTRTrafficLorrySet[i] = new CarWheel(i, tmpWheelName);
                                }
                                else
                                {
                                    s_wheelTRTrafficLorrySet[i] = new CarWheel(i, "");
                                }
                            }

                        }



                        m_wheelBL = new List<AnimSubFramePlaceholder>();
                        m_wheelBR = new List<AnimSubFramePlaceholder>();
                        m_wheelTR = new List<AnimSubFramePlaceholder>();
                        List<AnimSubFramePlaceholder> cacheList = null;

                        m_anim.GetPlaceholdersWithImage("_wheel_traffic01", out cacheList);

                        AnimSubFramePlaceholder tmp = null;
                        for (int i = 0; i < cacheList.Count; i++)
                        {
                            tmp = cacheList[i];

                            if (tmp.GetImage().GetX() < 0)
                            {
                                m_wheelBL.Add(tmp);
                            }
                            else
                            {
                                m_wheelBR.Add(tmp);
                            }
                        }
                        cacheList.Clear();


                        m_anim.GetPlaceholdersWithImage("_wheel_traffic02", out cacheList);
                        for (int i = 0; i < cacheList.Count; i++)
                        {
                            tmp = cacheList[i];

                            if (tmp.GetImage().GetX() < 0)
                            {
                                m_wheelBL.Add(tmp);
                            }
                            else
                            {
                                m_wheelBL.Add(tmp);
                            }
                        }
                        cacheList.Clear();



                        m_anim.GetPlaceholdersWithImage("_wheel_traffic03", out cacheList);
                        for (int i = 0; i < cacheList.Count; i++)
                        {
                            tmp = cacheList[i];

                            if (tmp.GetImage().GetX() < 0)
                            {
                                m_wheelTR.Add(tmp);
                            }
                            else
                            {
                                m_wheelTR.Add(tmp);
                            }
                        }
                        cacheList.Clear();

                        for (int i = 0; i < m_wheelBR.Count; i++)
                        {
                            tmp = m_wheelBR[i];
                            tmp.SetBeforeRender(BeforeRenderTrafficLorryBR);
                        }

                        for (int i = 0; i < m_wheelBL.Count; i++)
                        {
                            tmp = m_wheelBL[i];
                            tmp.SetBeforeRender(BeforeRenderTrafficLorryBL);
                        }

                        for (int i = 0; i < m_wheelTR.Count; i++)
                        {
                            tmp = m_wheelTR[i];
                            tmp.SetBeforeRender(BeforeRenderTrafficLorryTR);
                        }
                        #endregion

                        break;
                    }
                case CarWheelsSet.ECWS_TRAFFIC:
                    {
                        #region loadTrafficAlt

                        if (s_wheelTRTrafficSet == null)
                        {
                            s_wheelTRTrafficSet = new CarWheel[m_anim.GetNumberOfFrames()];
                            s_wheelBRTrafficSet = new CarWheel[m_anim.GetNumberOfFrames()];
                            s_wheelBLTrafficSet = new CarWheel[m_anim.GetNumberOfFrames()];

                            List<AnimFrame> frames = m_anim.GetFrames();

                            List<AnimSubFramePlaceholder> tmpPhList;
                            string tmpWheelName;
                            for (int i = 0; i < s_wheelBLTrafficSet.Length; i++)
                            {
                                //"_wheel01_" in BR and BL set
                                tmpPhList = frames[i].GetPlaceholdersWithImage("_wheel_traffic01_");

                                if (tmpPhList.Count > 0)
                                {
                                    for (int j = 0; j < tmpPhList.Count; ++j)
                                    {
                                        tmpWheelName = tmpPhList[j].GetName();
                                        tmpWheelName = tmpWheelName.Remove(tmpWheelName.Length - 6);

                                        if (tmpPhList[j].GetImage().GetX() < 0)
                                        {
                                            s_wheelBLTrafficSet[i] = new CarWheel(i, tmpWheelName);
                                        }
                                        else
                                        {
                                            s_wheelBRTrafficSet[i] = new CarWheel(i, tmpWheelName);
                                        }
                                    }
                                }
                                else
                                {
                                    s_wheelBRTrafficSet[i] = new CarWheel(i, "");
                                }
                                //"_wheel02_" in BR and BL set
                                tmpPhList = frames[i].GetPlaceholdersWithImage("_wheel_traffic02_");
                                if (tmpPhList.Count > 0)
                                {
                                    tmpWheelName = tmpPhList[0].GetName();
                                    tmpWheelName = tmpWheelName.Remove(tmpWheelName.Length - 6);

                                    s_wheelBLTrafficSet[i] = new CarWheel(i, tmpWheelName);
                                }
                                else if (s_wheelBLTrafficSet[i] == null)
                                {
                                    s_wheelBLTrafficSet[i] = new CarWheel(i, "");
                                }


                                //"_wheel03_" in TR sets
                                tmpPhList = frames[i].GetPlaceholdersWithImage("_wheel_traffic03_");
                                if (tmpPhList.Count > 0)
                                {
                                    tmpWheelName = tmpPhList[0].GetName();
                                    tmpWheelName = tmpWheelName.Remove(tmpWheelName.Length - 6);

                                    s_wheelTRTrafficSet[i] = new CarWheel(i, tmpWheelName);
                                }
                                else
                                {
                                    s_wheelTRTrafficSet[i] = new CarWheel(i, "");
                                }
                            }

                        }

                        m_wheelBL = new List<AnimSubFramePlaceholder>();
                        m_wheelBR = new List<AnimSubFramePlaceholder>();
                        m_wheelTR = new List<AnimSubFramePlaceholder>();
                        List<AnimSubFramePlaceholder> cacheList = null;
                        m_anim.GetPlaceholdersWithImage("_wheel_traffic01", out cacheList);

                        AnimSubFramePlaceholder tmp = null;
                        for (int i = 0; i < cacheList.Count; i++)
                        {
                            tmp = cacheList[i];

                            if (tmp.GetImage().GetX() < 0)
                            {
                                m_wheelBL.Add(tmp);
                            }
                            else
                            {
                                m_wheelBR.Add(tmp);
                            }
                        }
                        cacheList.Clear();


                        m_anim.GetPlaceholdersWithImage("_wheel_traffic02", out cacheList);
                        for (int i = 0; i < cacheList.Count; i++)
                        {
                            tmp = cacheList[i];

                            if (tmp.GetImage().GetX() < 0)
                            {
                                m_wheelBL.Add(tmp);
                            }
                            else
                            {
                                m_wheelBL.Add(tmp);
                            }
                        }
                        cacheList.Clear();



                        m_anim.GetPlaceholdersWithImage("_wheel_traffic03", out cacheList);
                        for (int i = 0; i < cacheList.Count; i++)
                        {
                            tmp = cacheList[i];

                            if (tmp.GetImage().GetX() < 0)
                            {
                                m_wheelTR.Add(tmp);
                            }
                            else
                            {
                                m_wheelTR.Add(tmp);
                            }
                        }
                        cacheList.Clear();
                        for (int i = 9; i < m_wheelBR.Count; i++)
                        {
                            tmp = m_wheelBR[i];
                            tmp.SetBeforeRender(BeforeRenderTrafficBR);
                        }

                        for (int i = 9; i < m_wheelBL.Count; i++)
                        {
                            tmp = m_wheelBL[i];
                            tmp.SetBeforeRender(BeforeRenderTrafficBL);
                        }

                        for (int i = 9; i < m_wheelTR.Count; i++)
                        {
                            tmp = m_wheelTR[i];
                            tmp.SetBeforeRender(BeforeRenderTrafficTR);
                        }

                        #endregion
                        break;
                    }
                case CarWheelsSet.ECWS_TRAFFIC_SMALL:
                    {
                        #region loadTrafficSmall

                        if (s_wheelTRTrafficSmallSet == null)
                        {
                            s_wheelTRTrafficSmallSet = new CarWheel[m_anim.GetNumberOfFrames()];
                            s_wheelBRTrafficSmallSet = new CarWheel[m_anim.GetNumberOfFrames()];
                            s_wheelBLTrafficSmallSet = new CarWheel[m_anim.GetNumberOfFrames()];

                            List<AnimFrame> frames = m_anim.GetFrames();

                            List<AnimSubFramePlaceholder> tmpPhList;
                            string tmpWheelName;
                            for (int i = 0; i < 3; i++)
                            {
                                //"_wheel01_" in BR and BL set
                                tmpPhList = frames[i].GetPlaceholdersWithImage("_wheel_small_traffic01_");

                                if (tmpPhList.Count > 0)
                                {
                                    for (int j = 0; j < tmpPhList.Count; ++j)
                                    {
                                        tmpWheelName = tmpPhList[j].GetName();
                                        tmpWheelName = tmpWheelName.Remove(tmpWheelName.Length - 6);

                                        if (tmpPhList[j].GetImage().GetX() < 0)
                                        {
                                            s_wheelBLTrafficSmallSet[i] = new CarWheel(i, tmpWheelName);
                                        }
                                        else
                                        {
                                            s_wheelBRTrafficSmallSet[i] = new CarWheel(i, tmpWheelName);
                                        }
                                    }
                                }
                                else
                                {
                                    s_wheelBRTrafficSmallSet[i] = new CarWheel(i, "");
                                }
                                //"_wheel02_" in BR and BL set
                                tmpPhList = frames[i].GetPlaceholdersWithImage("_wheel_small_traffic02_");
                                if (tmpPhList.Count > 0)
                                {
                                    tmpWheelName = tmpPhList[0].GetName();
                                    tmpWheelName = tmpWheelName.Remove(tmpWheelName.Length - 6);

                                    s_wheelBLTrafficSmallSet[i] = new CarWheel(i, tmpWheelName);
                                }
                                else if (s_wheelBLTrafficSmallSet[i] == null)
                                {
                                    s_wheelBLTrafficSmallSet[i] = new CarWheel(i, "");
                                }


                                //"_wheel03_" in TR sets
                                tmpPhList = frames[i].GetPlaceholdersWithImage("_wheel_small_traffic03_");
                                if (tmpPhList.Count > 0)
                                {
                                    tmpWheelName = tmpPhList[0].GetName();
                                    tmpWheelName = tmpWheelName.Remove(tmpWheelName.Length - 6);

                                    s_wheelTRTrafficSmallSet[i] = new CarWheel(i, tmpWheelName);
                                }
                                else
                                {
                                    s_wheelTRTrafficSmallSet[i] = new CarWheel(i, "");
                                }
                            }

                        }

                        m_wheelBL = new List<AnimSubFramePlaceholder>();
                        m_wheelBR = new List<AnimSubFramePlaceholder>();
                        m_wheelTR = new List<AnimSubFramePlaceholder>();

                        List<AnimSubFramePlaceholder> cacheList = null;
                        m_anim.GetPlaceholdersWithImage("_wheel_small_traffic01", out cacheList);

                        AnimSubFramePlaceholder tmp = null;
                        for (int i = 9; i < cacheList.Count; i++)
                        {
                            tmp = cacheList[i];

                            if (tmp.GetImage().GetX() < 0)
                            {
                                m_wheelBL.Add(tmp);
                            }
                            else
                            {
                                m_wheelBR.Add(tmp);
                            }
                        }
                        cacheList.Clear();


                        m_anim.GetPlaceholdersWithImage("_wheel_small_traffic02", out cacheList);
                        for (int i = 9; i < cacheList.Count; i++)
                        {
                            tmp = cacheList[i];

                            if (tmp.GetImage().GetX() < 0)
                            {
                                m_wheelBL.Add(tmp);
                            }
                            else
                            {
                                m_wheelBL.Add(tmp);
                            }
                        }
                        cacheList.Clear();


                        m_anim.GetPlaceholdersWithImage("_wheel_small_traffic03", out cacheList);
                        for (int i = 9; i < cacheList.Count; i++)
                        {
                            tmp = cacheList[i];

                            if (tmp.GetImage().GetX() < 0)
                            {
                                m_wheelTR.Add(tmp);
                            }
                            else
                            {
                                m_wheelTR.Add(tmp);
                            }
                        }
                        cacheList.Clear();
                        for (int i = 9; i < m_wheelBR.Count; i++)
                        {
                            tmp = m_wheelBR[i];
                            tmp.SetBeforeRender(BeforeRenderTrafficSmallBR);
                        }

                        for (int i = 9; i < m_wheelBL.Count; i++)
                        {
                            tmp = m_wheelBL[i];
                            tmp.SetBeforeRender(BeforeRenderTrafficSmallBL);
                        }

                        for (int i = 9; i < m_wheelTR.Count; i++)
                        {
                            tmp = m_wheelTR[i];
                            tmp.SetBeforeRender(BeforeRenderTrafficSmallTR);
                        }
                        #endregion
                        break;
                    }
            }
        }
        /// <summary>
        /// Nitro can fire only in career mode, in gear 5, with no nitro running, at least one shot
        /// left and speed above 90% of the current max.
        /// </summary>
        public bool IsNitroEnabled()
        {

            return GamePlayState.GetInstance().GetGamePlayParams().GetGameplayType() == GamePlayState.EnumGameMode.EGM_CAREER && m_carParams.GetGear() == 5 && m_nitroState == CarNitroState.ECNS_IDLE && m_nitroShots >= 1 && m_carParams.GetCurrentSpeed() > 0.9f * m_carParams.GetMaxSpeed();
        }

        /// <summary>
        /// Static wheel tables, one triple per wheel set, indexed by sprite index. They stay null
        /// until LoadWheels builds them.
        /// </summary>
        private static CarWheel[] s_wheelTRNormalSet;
        private static CarWheel[] s_wheelBRNormalSet;
        private static CarWheel[] s_wheelBLNormalSet;

        private static CarWheel[] s_wheelTRTrafficLorrySet;
        private static CarWheel[] s_wheelBRTrafficLorrySet;
        private static CarWheel[] s_wheelBLTrafficLorrySet;

        private static CarWheel[] s_wheelTRTrafficSet;
        private static CarWheel[] s_wheelBRTrafficSet;
        private static CarWheel[] s_wheelBLTrafficSet;

        private static CarWheel[] s_wheelTRTrafficSmallSet;
        private static CarWheel[] s_wheelBRTrafficSmallSet;
        private static CarWheel[] s_wheelBLTrafficSmallSet;

        /// <summary>
        /// BeforeRender callbacks pick the wheel image for m_currentAbsFrame and the integer part
        /// of m_wheelFrame. The BR and BL ones also store the screen position they draw at, which
        /// OnRender then uses for the wheel emitters.
        /// </summary>
        public Image BeforeRenderNormalTR(float x, float y)
        {
            return s_wheelTRNormalSet[m_currentAbsFrame].GetImage((int)m_wheelFrame);
        }
        public Image BeforeRenderNormalBR(float x, float y)
        {
            m_rightRearWheelPosition.X = x;
            m_rightRearWheelPosition.Y = y;
            return s_wheelBRNormalSet[m_currentAbsFrame].GetImage((int)m_wheelFrame);
        }

        public Image BeforeRenderNormalBL(float x, float y)
        {
            m_leftRearWheelPosition.X = x;
            m_leftRearWheelPosition.Y = y;
            return s_wheelBLNormalSet[m_currentAbsFrame].GetImage((int)m_wheelFrame);
        }

        public Image BeforeRenderTrafficLorryTR(float x, float y)
        {
            return s_wheelTRTrafficLorrySet[m_currentAbsFrame].GetImage((int)m_wheelFrame);
        }
        public Image BeforeRenderTrafficLorryBR(float x, float y)
        {
            m_rightRearWheelPosition.X = x;
            m_rightRearWheelPosition.Y = y;
            return s_wheelBRTrafficLorrySet[m_currentAbsFrame].GetImage((int)m_wheelFrame);
        }

        public Image BeforeRenderTrafficLorryBL(float x, float y)
        {
            m_leftRearWheelPosition.X = x;
            m_leftRearWheelPosition.Y = y;
            return s_wheelBLTrafficLorrySet[m_currentAbsFrame].GetImage((int)m_wheelFrame);


        }
        public Image BeforeRenderTrafficTR(float x, float y)
        {
            return s_wheelTRTrafficSet[m_currentAbsFrame].GetImage((int)m_wheelFrame);
        }
        public Image BeforeRenderTrafficBR(float x, float y)
        {
            m_rightRearWheelPosition.X = x;
            m_rightRearWheelPosition.Y = y;
            return s_wheelBRTrafficSet[m_currentAbsFrame].GetImage((int)m_wheelFrame);
        }

        public Image BeforeRenderTrafficBL(float x, float y)
        {
            m_leftRearWheelPosition.X = x;
            m_leftRearWheelPosition.Y = y;
            return s_wheelBLTrafficSet[m_currentAbsFrame].GetImage((int)m_wheelFrame);
        }


        public Image BeforeRenderTrafficSmallTR(float x, float y)
        {
            return s_wheelTRTrafficSmallSet[m_currentAbsFrame].GetImage((int)m_wheelFrame);
        }
        public Image BeforeRenderTrafficSmallBR(float x, float y)
        {
            m_rightRearWheelPosition.X = x;
            m_rightRearWheelPosition.Y = y;
            return s_wheelBRTrafficSmallSet[m_currentAbsFrame].GetImage((int)m_wheelFrame);
        }

        public Image BeforeRenderTrafficSmallBL(float x, float y)
        {
            m_leftRearWheelPosition.X = x;
            m_leftRearWheelPosition.Y = y;
            return s_wheelBLTrafficSmallSet[m_currentAbsFrame].GetImage((int)m_wheelFrame);
        }

        public CarNitroState GetNitroState()
        {
            return m_nitroState;
        }

        /// <summary>
        /// Returns the vertical background offset that OnUpdate builds from height changes.
        /// </summary>
        public float GetGBHeight()
        {
            return this.m_bgHeight;
        }

        /// <summary>
        /// Horizontal parallax offset, built for the player only.
        /// </summary>
        public float GetBGXOffset()
        {
            return this.m_bgXOffset;
        }

        public float GetMyPadId()
        {
            return m_myPadId;
        }

        public void SetMyPadId(int padId)
        {
            m_myPadId = padId;
        }

        public bool GetIsAi()
        {
            return m_isAi;
        }

        /// <summary>
        /// Plays a whoosh by level (0 plays whoosh_2, 2 plays whoosh_0, other levels play nothing)
        /// and refreshes the indicator on that side. The cast needs the NearMiss components that
        /// only player cars hold.
        /// </summary>
        public void SetNearMiss(NearMiss.EnumNearMiss side, int level)
        {
            switch (level)
            {
                case 0:
                    {
                        Globals.s_soundManager.PlaySfx(s_whoosh[2], false);
                        break;
                    }
                case 1:
                    {
                        Globals.s_soundManager.PlaySfx(s_whoosh[1], false);
                        break;
                    }
                case 2:
                    {
                        Globals.s_soundManager.PlaySfx(s_whoosh[0], false);
                        break;
                    }
            }

            if (side == NearMiss.EnumNearMiss.ENM_LEFT)
            {
                ((NearMiss)m_nearMissLeft).RefreshPointIndicator(level);
            }
            else
            {
                ((NearMiss)m_nearMissRight).RefreshPointIndicator(level);
            }
        }

        /// <summary>
        /// A 9% chance (rng % 100 landing on 91–99) of a random horn, panned -0.9 for left and 0.9
        /// for right.
        /// </summary>
        public void GiveAHorn(NearMiss.EnumNearMiss side)
        {
            if ((m_rng.Next() % 100) > 90)
            {
                if (side == NearMiss.EnumNearMiss.ENM_LEFT)
                {
                    s_horn[m_rng.Next() % Car.s_horn.Length].Play(false, 1f, -0.9f);
                }
                else
                {
                    s_horn[m_rng.Next() % Car.s_horn.Length].Play(false, 1f, 0.9f);

                }
            }
        }

        /// <summary>
        /// AI cars only, with the same 9% chance: show a random curse for 3 s, police cars from the
        /// police set. Both sides pick the same way.
        /// </summary>
        public void ShowAnger(NearMiss.EnumNearMiss side)
        {
            if (m_isAi && (m_rng.Next() % 100) > 90)
            {
                m_curseTimer = 3f;
                if (m_Ai.GetAiType() == CarAIType.ECAT_POLICE)
                {
                    if (side == NearMiss.EnumNearMiss.ENM_LEFT)
                    {
                        ((CurseComponent)m_curseComponent).SetCurse(m_rng.Next() % Car.s_cursePoliceImgs.Length);
                    }
                    else
                    {
                        ((CurseComponent)m_curseComponent).SetCurse(m_rng.Next() % Car.s_cursePoliceImgs.Length);
                    }
                }
                else
                {
                    if (side == NearMiss.EnumNearMiss.ENM_LEFT)
                    {
                        ((CurseComponent)m_curseComponent).SetCurse(m_rng.Next() % Car.s_curseImgs.Length);
                    }
                    else
                    {
                        ((CurseComponent)m_curseComponent).SetCurse(m_rng.Next() % Car.s_curseImgs.Length);
                    }
                }
            }
        }

        /// <summary>
        /// True while a collision reaction runs.
        /// </summary>
        public bool IsCollisionActive()
        {
            return m_collisionTimer > 0f;
        }

        /// <summary>
        /// Resets a recycled traffic car: riding state, no collision, straight frame and the
        /// near-miss flag cleared. Both respawn methods do the same.
        /// </summary>
        public void RespanTrafficBehindPlayer()
        {
            m_wadNearMiss = false;
            m_collisionTimer = 0f;
            m_carParams.SetCarState(CarState.ECS_RIDE);
            m_currentFrame = 0;
        }

        public void RespanTrafficInFrontPlayer()
        {
            m_wadNearMiss = false;
            m_collisionTimer = 0f;
            m_carParams.SetCarState(CarState.ECS_RIDE);
            m_currentFrame = 0;
        }

        /// <summary>
        /// The near-miss flag is kept here for callers, who set and clear it.
        /// </summary>
        public bool GetWasNearMiss()
        {
            return m_wadNearMiss;
        }

        public void SetWasNearMiss(bool wasNearMiss)
        {
            m_wadNearMiss = wasNearMiss;
        }

        /// <summary>
        /// Sort order by Z: a car with smaller Z sorts after, so a sorted list runs from farthest
        /// ahead to farthest back.
        /// </summary>
        public int CompareTo(object otherCar)
        {
            if (m_position.Z < ((Car)otherCar).m_position.Z)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Sets the current speed directly, bypassing the engine.
        /// </summary>
        public void ForceSpeed(float speed)
        {
            m_carParams.SetCurrentSpeed(speed);
        }


        /// <summary>
        /// Copies both slots from the given array, which needs at least two entries.
        /// </summary>
        public void SetLanes(float[] lanes)
        {
            m_currentLanes[0] = lanes[0];
            m_currentLanes[1] = lanes[1];
        }

        /// <summary>
        /// One lane fills both slots, so GetLowerLane and GetMiddleLane return it.
        /// </summary>
        public void SetLanes(float lane0)
        {
            m_currentLanes[0] = lane0;
            m_currentLanes[1] = lane0;
        }

        public void SetLanes(float lane0, float lane1)
        {
            m_currentLanes[0] = lane0;
            m_currentLanes[1] = lane1;
        }

        public bool IsInviolable()
        {
            return m_inviolabilityTimer > 0;
        }

        public bool IsAi()
        {
            return m_isAi;
        }

        /// <summary>
        /// slotId must be 0 or 1.
        /// </summary>
        public void SetLane(float lane, int slotId = 0)
        {
            m_currentLanes[slotId] = lane;
        }

        /// <summary>
        /// The smaller of the two lane slots.
        /// </summary>
        public float GetLowerLane()
        {

            if (m_currentLanes[0] < m_currentLanes[1])
            {
                return m_currentLanes[0];
            }
            else
            {
                return m_currentLanes[1];
            }


        }

        public float GetLane(int slotId)
        {
            return m_currentLanes[slotId];
        }

        /// <summary>
        /// Returns the array itself, so changes made by callers affect this car.
        /// </summary>
        public float[] GetLanes()
        {
            return m_currentLanes;
        }

        /// <summary>
        /// Same avatar rule as the constructor, but the owner id is left unchanged.
        /// </summary>
        public void SetAvatarId(int enemyAvatarId)
        {
            if (enemyAvatarId <= -20)//generic players + player 'dummy' avatar
            {
                m_avatarComponent = new DummyCarComponent();
            }
            else if (enemyAvatarId == -1)
            {
                m_avatarComponent = new DummyCarComponent();
            }
            else
            {
                m_avatarComponent = new AvatarComponent(EnemyDefaultConfigs.s_avatar[enemyAvatarId]);
            }
        }

        /// <summary>
        /// Owner id: -20 for the player, the stored id for opponent and ECAT_BOBG cars, and -1 for
        /// other AI cars.
        /// </summary>
        public int GetOwnerId()
        {
            return m_isAi ? (m_Ai.GetAiType() == CarAIType.ECAT_OPPONENT || m_Ai.GetAiType() == CarAIType.ECAT_BOBG ? m_ownerId : -1) : -20;
        }

        public void SetOwnerId(int ownerId)
        {
            m_ownerId = ownerId;
        }

        public float GetCollisionTimer()
        {
            return m_collisionTimer;
        }

        public CarBasicAI GetAi()
        {
            return m_Ai;
        }

        /// <summary>
        /// Exact type checks, so only a BeaconComponent (police) responds; the dummy ignores beacon
        /// calls.
        /// </summary>
        public void TurnOffBeacons()
        {
            if (m_beaconComponent.GetType() == typeof(BeaconComponent))
            {
                ((BeaconComponent)m_beaconComponent).SetBeaconState(BeaconComponent.EnumBeaconState.EBS_OFF);
            }
        }

        public void TurnOnBeacons()
        {
            if (m_beaconComponent.GetType() == typeof(BeaconComponent))
            {
                ((BeaconComponent)m_beaconComponent).SetBeaconState(BeaconComponent.EnumBeaconState.EBS_ON);
            }
        }

        public bool IsBeaconsTurnedOn()
        {
            if (m_beaconComponent.GetType() == typeof(BeaconComponent))
            {
                if (((BeaconComponent)m_beaconComponent).GetBeaconState() == BeaconComponent.EnumBeaconState.EBS_ON)
                {
                    return true;
                }
            }
            return false;
        }

        public CarComponent GetBeacons()
        {
            return m_beaconComponent;
        }

        public ParticleEmitter GetScreenParticleEmitter()
        {
            return m_scrrenEmitter;
        }

        /// <summary>
        /// Engine pitch is -0.5 + 1.3 * RPM + engine modulation, so RPM 0.5 with modulation 0 gives
        /// 0.15. The player sets its own sound's pitch. AI cars drive the shared sound, whose pan
        /// follows the X distance to the player and whose volume follows the Z distance or is
        /// silenced by passing a distance of 1000000.
        /// </summary>
        public void ProcessEngineSound(bool setVolumeToZero)
        {
            if (!m_isAi)
            {
                float rpm = -0.5f + m_engine.GetRpm() * 1.3f + m_carParams.GetEngineModulation();

                m_sfxEngine.SetPitch(rpm);
            }
            else
            {
                float xDistance = m_xDistaneceToPlayer;
                float lastPan = s_lastEnginePan;
                // When the new X distance and the previous pan lie on opposite sides, the pan
                // eases a tenth of the way per call. From -100 toward 200 it moves to -100 +
                // 300/10 = -70; otherwise it jumps straight to the distance.
                if (xDistance > 0f && lastPan < 0f)
                {
                    //player is on the lside and  new car is on the rside ->
                    s_lastEnginePan += (m_xDistaneceToPlayer - s_lastEnginePan) / 10f;
                }
                else if (xDistance < 0f && lastPan > 0f)
                {
                    //player is on the rside and  new car is on the lside ->
                    s_lastEnginePan += (m_xDistaneceToPlayer - s_lastEnginePan) / 10f;
                }
                else
                {
                    s_lastEnginePan = m_xDistaneceToPlayer;
                }

                if (setVolumeToZero)
                {
                    Car.s_sfxEngine.SetupVolumeAndPanToPlayer(1000000f, s_lastEnginePan, true);
                }
                else
                {
                    Car.s_sfxEngine.SetupVolumeAndPanToPlayer(m_distaneceToPlayer, s_lastEnginePan, true);
                    float rpm = -0.5f + m_engine.GetRpm() * 1.3f + m_carParams.GetEngineModulation();

                    Car.s_sfxEngine.SetPitch(rpm);
                }
            }
        }

        /// <summary>
        /// Keeps tire sounds in step with smoke: playing sounds stop when no smoke is requested,
        /// otherwise their volume and pan are updated. The player's sounds sit at a fixed two
        /// segment lengths, centred.
        /// </summary>
        public void ProcessSounds()
        {
            Vector3 playerPos = GamePlayState.GetCurrentPlayer().GetPosition();

            if (!m_isAi)
            {
                for (int i = 0; i < this.m_sfxTireBurn.Length; ++i)
                {
                    if (this.m_sfxTireBurn[i].GetSoundEffectInstance().State == SoundState.Playing)
                    {
                        if (!this.m_showSmoke)
                        {
                            this.m_sfxTireBurn[i].Stop();
                        }
                        else
                        {
                            this.m_sfxTireBurn[i].SetupVolumeAndPanToPlayer(2f * Road.s_roadSegmentLength, 0f, false);
                        }
                    }
                }
            }
            else
            {
                float maxDist = -2f * Road.s_roadSegmentLength;
                float minDist = 5f * Road.s_roadSegmentLength;
                for (int i = 0; i < this.m_sfxTireBurn.Length; ++i)
                {
                    if (this.m_sfxTireBurn[i].GetSoundEffectInstance().State == SoundState.Playing)
                    {
                        if (!this.m_showSmoke || (m_distaneceToPlayer <= maxDist && m_distaneceToPlayer >= minDist))
                        {
                            this.m_sfxTireBurn[i].Stop();
                        }
                        else
                        {
                            this.m_sfxTireBurn[i].SetupVolumeAndPanToPlayer(m_distaneceToPlayer, m_xDistaneceToPlayer, false);
                        }
                    }
                }
            }

            // Clearing the flag makes the next frame start with no smoke unless it is requested
            // again.
            m_showSmoke = false;
        }
        /// <summary>
        /// Pauses or resumes this car's sounds and police beacons. Resuming restarts the engine
        /// loop (the player's own or the shared AI one) and only those tire sounds that were
        /// paused.
        /// </summary>
        public void MuteUnmuteSfxs(bool mute)
        {
            if (mute)
            {
                Globals.s_soundManager.PauseSfx(Car.s_sfxEngine);
                if (m_sfxEngine != null)
                {
                    Globals.s_soundManager.PauseSfx(m_sfxEngine);
                }
                for (int i = 0; i < this.m_sfxTireBurn.Length; ++i)
                {
                    if (this.m_sfxTireBurn[i].GetSoundEffectInstance().State == SoundState.Playing)
                    {
                        this.m_sfxTireBurn[i].Pause();
                    }
                }
            }
            else
            {
                if (!m_isAi)
                {
                    Globals.s_soundManager.PlaySfx(this.m_sfxEngine, true);
                }
                else
                {
                    Globals.s_soundManager.PlaySfx(Car.s_sfxEngine, true);
                }

                for (int i = 0; i < this.m_sfxTireBurn.Length; ++i)
                {
                    if (this.m_sfxTireBurn[i].GetSoundEffectInstance().State == SoundState.Paused)
                    {
                        this.m_sfxTireBurn[i].GetSoundEffectInstance().Play();
                    }
                }
            }

            if (m_beaconComponent.GetType() == typeof(BeaconComponent))
            {
                ((BeaconComponent)m_beaconComponent).MuteUnmuteSfxs(mute);
            }
        }

        /// <summary>
        /// Stops and removes this car's sounds and the shared AI engine, then sets them to null,
        /// and turns the beacons off. The next AI car constructor or PreloadSFXForTrackGen reloads
        /// the shared engine; the other sound methods touch these sounds, so they belong before
        /// this call.
        /// </summary>
        public void Deinitialize()
        {
            for (int i = 0; i < this.m_sfxTireBurn.Length; ++i)
            {
                Globals.s_soundManager.StopSfx(this.m_sfxTireBurn[i]);

            }

            if (this.m_sfxEngine != null)
            {
                this.m_sfxEngine.Stop();
            }

            m_sfxTireBurn[0].Stop();
            m_sfxTireBurn[1].Stop();
            m_sfxTireBurn[2].Stop();


            if (this.m_sfxEngine != null)
            {
                Globals.s_soundManager.RemoveSfx(this.m_sfxEngine);
            }
            Globals.s_soundManager.RemoveSfx(this.m_sfxTireBurn[0]);
            Globals.s_soundManager.RemoveSfx(this.m_sfxTireBurn[1]);
            Globals.s_soundManager.RemoveSfx(this.m_sfxTireBurn[2]);


            if (Car.s_sfxEngine != null)
            {
                Car.s_sfxEngine.Stop();
                Globals.s_soundManager.RemoveSfx(Car.s_sfxEngine);
            }

            if (this.m_sfxCrowd != null)
            {
                Globals.s_soundManager.RemoveSfx(this.m_sfxCrowd);
            }

            Car.s_sfxEngine = null;
            this.m_sfxEngine = null;
            this.m_sfxTireBurn[0] = null;
            this.m_sfxTireBurn[1] = null;
            this.m_sfxTireBurn[2] = null;
            this.m_sfxCrowd = null;


            if (m_beaconComponent.GetType() == typeof(BeaconComponent))
            {
                ((BeaconComponent)m_beaconComponent).SetBeaconState(BeaconComponent.EnumBeaconState.EBS_OFF);
            }
        }

        /// <summary>
        /// Forwards the correction to the AI when the car has one.
        /// </summary>
        public void LeaveGrass(bool toRight, int correction)
        {
            if (m_Ai != null)
            {
                m_Ai.LeaveGrass(false, correction);
            }
        }

        /// <summary>
        /// Midpoint of the two lane slots, which is -1 while neither is set.
        /// </summary>
        public float GetMiddleLane()
        {
            return (m_currentLanes[0] + m_currentLanes[1]) / 2f;
        }
        /// <summary>
        /// True for every nitro phase except idle.
        /// </summary>
        public bool IsNitroActive()
        {
            return m_nitroState != CarNitroState.ECNS_IDLE;
        }

        public float GetDistanceToPlayer()
        {
            return m_distaneceToPlayer;
        }

        public float GetDistanceXToPlayer()
        {
            return m_xDistaneceToPlayer;
        }
    }
}
