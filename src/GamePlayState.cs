/*
 * Runs one race as a game state: it loads assets one step per frame, builds the road and cars for
 * the chosen mode, then each frame moves the cars, camera and background layers and draws them.
 * The constructor reads the mode. OnUpdate then calls LoadingData until LoadingInSteps clears
 * m_isLoading, and m_internalLoading keeps the loading screen up until the first key release.
 * Loading step 4 binds the m_gamePlayUpdate and m_endMethod delegates to one mode's pair of
 * methods. Screen buttons reach HandleEvent and drive the pause, interruption, finish and quit
 * flows, which share m_gamePaused and m_interruptReason. The static s_gameplaystate and
 * s_currentPlayer let other classes reach this race and its player car.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using GameEngine.Racer.Achievements;
using GameEngine.Racer.Components;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using GameEngine.Racer.Missions;
using System.Linq;
using GameEngine.Racer;
using GameEngine.Racer.RoadFactory;
using GameEngine.RoadFactory;
using GameEngine.RoadFactory.Impl;
using GameEngine.Engine;
using GameEngine.Engine.audio;
using GameEngine.Engine.input;
using Microsoft.Xna.Framework;

namespace GameEngine
{
	/// <summary>
	/// Game state for one race; it also receives button events through HandleEvent and time-left
	/// updates through HandleTimeLeftUpdate, both registered in RegisterHandlers.
	/// </summary>
	class GamePlayState : State, IPadHandler, IButtonHandler
	{
		/// <summary>
		/// Refresh periods in seconds for time attack. Each trigger is reset to 0 once it exceeds
		/// its period, so the remaining time drops by one roughly every second, elapsed time is
		/// redrawn every 0.2 s and the score every 0.33 s.
		/// </summary>
		private readonly float TIME_LEFT_UPDATE_PERIOD = 1.0f;
		private readonly float TIME_UPDATE_PERIOD = 0.2f;
		private readonly float TIME_SCORE_UPDATE_PERIOD = 0.33f;
		/// <summary>
		/// Time attack starts with 90 seconds. AddTraffic also uses this value as the stretch of
		/// segments its traffic is spread over.
		/// </summary>
		public const int TIMEATTACK_START_TIME = 90;
		/// <summary>
		/// Seconds granted by AfterTurn for every turn taken, except the turn that reaches the last
		/// road segment.
		/// </summary>
		public const int TIMEATTACK_AFTER_TURN_TIME = 60;

		/// <summary>
		/// While true, HandleEvent drops every button event but still reports it as handled.
		/// </summary>
		public static bool S_HANDLE_EVENT_LOCK = false;

		/// <summary>
		/// Of these, CheckEndOfRaceReason returns only EERR_NONE, EERR_CAREER_FINISHED,
		/// EERR_END_OF_TIME and EERR_TRACK_FINISHED; fuel and damage problems go through
		/// OnRaceInterrupted instead.
		/// </summary>
		public enum EnumEndOfRaceReason
		{
			EERR_NONE,
			EERR_CAREER_FINISHED,
			EERR_END_OF_TIME,
			EERR_TRACK_FINISHED,
			EERR_END_OF_FUEL,
			EERR_CAR_DAMAGED,
			EERR_POLICE
		};

		/// <summary>
		/// Loading step 4 gives career, and any mode not named there, the career update and end
		/// check. Step 6 builds enemies only for career; every other mode gets AddPlayers.
		/// </summary>
		public enum EnumGameMode
		{
			EGM_CAREER,
			EGM_TIME_ATTACK,
			EGM_TRACK_GEN,
			EGM_MULTIPLAYER
		};

		public enum EnumRoadKind
		{
			ERK_NONE,
			ERK_LEFT_EASY,
			ERK_LEFT_MEDIUM,
			ERK_LEFT_HARD,
			ERK_RIGHT_EASY,
			ERK_RIGHT_MEDIUM,
			ERK_RIGHT_HARD,
			ERK_STRAIGHT,
			ERK_SPLIT,
			ERK_SPLIT_FINAL,
			ERK_SPLIT_END,
			ERK_CHANGE_END,
			ERK_LEFT_CHANGE_BG,
			ERK_RIGHT_CHANGE_BG,
		};

		public enum EnumSegmentKind
		{
			ESK_STRAIGHT_1,
			ESK_STRAIGHT_2,
			ESK_STRAIGHT_3,
			ESK_STRAIGHT_4,
			ESK_STRAIGHT_5,
			ESK_STRAIGHT_7_WITH_SEPARATOR,
			ESK_STRAIGHT_7,					// str 5, left, right par.
			ESK_STRAIGHT_7_NO_BUSH,
			ESK_STRAIGHT_7_SPLIT,
			ESK_STRAIGHT_7_LEFT,			// road change to left
			ESK_STRAIGHT_7_RIGHT,			// road change to right
			ESK_STRAIGHT_SELECT_ROAD,		// first segment of Selection
			ESK_STRAIGHT_INTERMEDIATE_STEP_1,	// intermediate steps of Road Selection
			ESK_STRAIGHT_INTERMEDIATE_STEP_2,
			ESK_STRAIGHT_INTERMEDIATE_STEP_3,
			ESK_STRAIGHT_SPLIT,
			ESK_STRAIGHT_JOIN,
			ESK_SELECT_TURN,
			ESK_UNDEFINED,
		};

		/// <summary>
		/// ESS_INTERSTITIAL becomes the current theme while SetTransitionTheme slides a new
		/// background set in. SetTheme has no case for it or for ESS_LAST_THEME.
		/// </summary>
		public enum EnumSegmentScheme
		{
			ESS_MEADOW,
			ESS_SEASIDE,
			ESS_DESERT,
			ESS_MOUNTAINS,
			ESS_FOREST,
			ESS_RESORT,
			ESS_ANCIENT,
			ESS_NIGHT_CITY,
			ESS_FINAL_RACE,
			ESS_LAST_THEME,
			ESS_INTERSTITIAL
		};

		public enum EnumTurnDirection
		{
			ETD_LEFT,
			ETD_RIGHT
		}

		/// <summary>
		/// OnUpdate uses these values only as indices into the seven background layers:
		/// EWP_RIGHT_END (6) down to EWP_NONE (0), with EWP_LEFT_END (3) splitting the far layers
		/// from the near ones.
		/// </summary>
		public enum EnumWaterPosition
		{
			EWP_NONE,
			EWP_LEFT_BEGIN,
			EWP_LEFT_MIDDLE,
			EWP_LEFT_END,
			EWP_RIGHT_BEGIN,
			EWP_RIGHT_MIDDLE,
			EWP_RIGHT_END,
			EWP_LEFT_AND_RIGHT_BEGIN,
			EWP_LEFT_AND_RIGHT_MIDDLE,
			EWP_LEFT_AND_RIGHT_END
		};

		private enum ObstacleKind
		{
			EOK_NONE,
			EOK_SOFT,
			EOK_HARD,
			EOK_PICKUP_DISK,
			EOK_PICKUP_PACKAGE,
			EOK_PICKUP_VHS,
			EOK_TUNNEL,
		};

		private GameLoadingState m_gameLoadingState = null;

		/// <summary>
		/// Field of view handed to the camera every single-player frame.
		/// </summary>
		private float m_fov = 125.0f;
		/// <summary>
		/// Distance the chase camera sits behind the player car, before m_cameraOffset is added.
		/// </summary>
		private float m_positionZ = 532.0f;
		private bool m_gamePaused = false;
		private int m_pickupSegmentsDistance = 0;
		private int m_logicStep = 0;
		/// <summary>
		/// Both delegates are bound at loading step 4 and stay null until then.
		/// </summary>
		private IsEndMethod m_endMethod = null;
		private GameplayUpdate m_gamePlayUpdate = null;
		/// <summary>
		/// Background X offset from the previous frame, so each layer is moved by the change since
		/// then rather than by the absolute offset.
		/// </summary>
		private float m_lastXDelta = 0.0f;
		/// <summary>
		/// Seven layers per theme, filled by LoadAndCenterBgs, which replaces these initial arrays.
		/// </summary>
		private BackgroundLayer[] m_bgSeaside = new BackgroundLayer[7];
		private BackgroundLayer[] m_bgDesert = new BackgroundLayer[7];
		private BackgroundLayer[] m_bgMountains = new BackgroundLayer[7];
		private BackgroundLayer[] m_bgForest = new BackgroundLayer[7];
		private BackgroundLayer[] m_bgResort = new BackgroundLayer[7];
		private BackgroundLayer[] m_bgAncient = new BackgroundLayer[7];
		private BackgroundLayer[] m_bgFinal = new BackgroundLayer[7];
		private BackgroundLayer[] m_bgNightCity = new BackgroundLayer[7];
		private BackgroundLayer[] m_bgMeadow = new BackgroundLayer[7];
		/// <summary>
		/// m_currentBgs is the set drawn normally. m_spareBgs is the incoming set during a theme
		/// transition; when the transition ends it becomes the current set by reference.
		/// </summary>
		private BackgroundLayer[] m_currentBgs = new BackgroundLayer[7];
		private BackgroundLayer[] m_spareBgs = new BackgroundLayer[7];

		/// <summary>
		/// Stays true after asset loading finishes and is cleared only by the first key release in
		/// OnKeyReleased. Until then OnUpdate returns early and OnRender shows the loading screen.
		/// </summary>
		private bool m_internalLoading = true;
		/// <summary>
		/// Read from the save game. With -1 the camera offset slides to 0; with any other value it
		/// slides to 160.
		/// </summary>
		private int m_cameraDirection = -1;

		private GamePlayParams m_gameParams;

		private EnumGameMode m_gameMode;

		private EnumSegmentScheme m_currentTheme;
		
		private EnumSegmentScheme m_lastTheme;

		private EnumSegmentScheme m_nextTheme;

		private EnumTurnDirection m_transitionDirection;
	
		private bool m_themeTransition = false;

		/// <summary>
		/// Seconds left in time attack. It is set to -1 after a finish, which stops both the
		/// per-second countdown (it needs a value above 0) and the end check (it needs exactly 0).
		/// </summary>
		private int m_timeLeft = TIMEATTACK_START_TIME;

		/// <summary>
		/// Time attack progress: the count of turns taken (m_lastSegment), the direction of each
		/// turn, and the points and time written into it by GetTimeAttackData.
		/// </summary>
		private RoadStruct m_timeattackData = new RoadStruct();

		/// <summary>
		/// Instance random source for enemy speed rolls and tyreburn picks; traffic and filler car
		/// models use Globals.s_rnd.
		/// </summary>
		private Random m_rndPrv;

		private Hud m_hud;

		/// <summary>
		/// Cars that receive key and pad input. Each one is also in m_cars.
		/// </summary>
		private List<Car> m_players = new List<Car>();

		/// <summary>
		/// Every car in the race (players, enemies, traffic and police), sorted and simulated each
		/// frame.
		/// </summary>
		private List<Car> m_cars = new List<Car>();
		
		/// <summary>
		/// Race grid and standings. It is pre-filled with null slots and filled by AddEnemy, and it
		/// is re-sorted every logic frame, so an index is a race position.
		/// </summary>
		private List<Car> m_enemies = new List<Car>();

		/// <summary>
		/// Police cars created by AddTraffic; they are also in m_cars.
		/// </summary>
		private List<Car> m_policeCars = new List<Car>();

		private Road m_road;

		/// <summary>
		/// Road segments already behind the player at the last UpdateRoadPassedInTimeAttack call;
		/// GetRoadLength and GetPlayerPositionOnRoad subtract it.
		/// </summary>
		private int m_roadPassedInTimeAttack;

		/// <summary>
		/// Road length captured in time attack at step 5 and on each UpdateRoadPassedInTimeAttack,
		/// since that road keeps growing.
		/// </summary>
		private int m_roadLength;

		/// <summary>
		/// Extra camera Z shift that slides between 0 and 160 at 400 units per second.
		/// </summary>
		private float m_cameraOffset;

		/// <summary>
		/// Start countdown in seconds, set to 3.5 by PrepareStart.
		/// </summary>
		private float m_startTimer = 0.0f;

		private float m_time = 0.0f;

		private float m_score = 0.0f;

		private float m_timeUpdateTrigger = 0.0f;

		private float m_timeLeftUpdateTrigger = 0.0f;

		private float m_scoreUpdateTrigger = 0.0f;

		/// <summary>
		/// Segment index of the last collectible spawn. When a mission has pickups it restarts at
		/// the end of the starting section.
		/// </summary>
		private int m_lastRoadSegment = 50;

		private float m_debugCamPos;

		private BasicRoadFactory m_basicRoadFactory;

		/// <summary>
		/// Action that paused the race, or EIPA_UNKNOWN when nothing did. The four finish actions
		/// make IsRaceFinished true.
		/// </summary>
		private EInkPressAction m_interruptReason = EInkPressAction.EIPA_UNKNOWN;

		private FanciesContainer m_fanciesContainer;

		private ScreenStack m_screenStack = new ScreenStack();

		/// <summary>
		/// Set by the constructor so that GetInstance returns the most recently built race.
		/// </summary>
		private static GamePlayState s_gameplaystate = null;

		/// <summary>
		/// The human car. AddEnemy sets it for the -1 competitor in career, AddPlayers sets it in
		/// single-player modes.
		/// </summary>
		private static Car s_currentPlayer = null;

		/// <summary>
		/// Index of the next LoadingInSteps step; LoadingData post-increments it.
		/// </summary>
		private int m_currentLoadingStep = 0;

		/// <summary>
		/// Set by OnRaceFinished. While false, OnRaceQuit saves the player car's state through
		/// UpdateSelectedCarStateAfterRace.
		/// </summary>
		private bool m_carStateUpdated = false;

		private Sfx m_countFinalSfx;

		private Sfx m_countSfx;

		private SlidingTexts m_slidingTexts;

		/// <summary>
		/// Time attack distance bookkeeping. m_distanceLastValue grows by ROAD_CHANGE_THEME_STEP on
		/// every turn. m_distanceToChangeSum is the count of segments still owed to the road,
		/// worked off by OnUpdate and AfterTurn. m_distanceRealMax is the current distance plus
		/// 150.
		/// </summary>
		private int m_distanceLastValue;

		private int m_distanceToChangeSum;

		private int m_distanceToChange;

		private int m_distanceRealMax;

		/// <summary>
		/// Does only cheap setup: it registers the singleton, reads the camera direction, creates
		/// the loading screen and resets time attack counters. Assets, road and cars come later
		/// through LoadingInSteps.
		/// </summary>
		public GamePlayState(GamePlayParams gameParams)
		{
			s_gameplaystate = this;
			m_cameraDirection = Globals.s_saveGame.GetCameraDirection();

			m_gameParams = gameParams;
			m_gameMode = m_gameParams.GetGameplayType();

			// Starting offset matches the end stop the single-player camera slides toward, so the
			// camera does not swing at the start.
			if (m_cameraDirection == -1) {
				m_cameraOffset = 0.0f;
			} else {
				m_cameraOffset = 160.0f;
			}

			m_gameLoadingState = new GameLoadingState();
			m_gameLoadingState.Initialize();
			m_interruptReason = EInkPressAction.EIPA_UNKNOWN;

			m_rndPrv = new Random();

			m_isLoading = true;
			m_internalLoading = true;
			m_gamePaused = false;
			m_logicStep = 0;
			// Clears the time attack record and puts the turn count at 0 before any turn exists.
			m_timeattackData.ClearData(-1, true);
			m_timeattackData.SetLastSegment(0);
			m_timeLeft = TIMEATTACK_START_TIME;

			m_distanceToChangeSum = 0;
			m_distanceLastValue = (int)Defines.ROAD_CHANGE_THEME_BASIC;

			m_distanceToChange = m_distanceLastValue;
			// Same 80 + 70 margin that AfterTurn adds.
			m_distanceRealMax = m_distanceToChange + 80 + 70;
		}

		/// <summary>
		/// Sets how many segments time attack generation still owes after a turn curve is added. It
		/// uses the same growth as AfterTurn: for example, a last value of 200 with a step of 0.25
		/// gives 250 owed segments.
		/// </summary>
		public void SegmentsToGenerate()
		{
			m_distanceToChangeSum = (int)(m_distanceLastValue * (1.0f + Defines.ROAD_CHANGE_THEME_STEP));
		}

		/// <summary>
		/// Runs when a time attack turn is completed. It grows the next theme distance, counts the
		/// turn, updates the HUD and achievements, finishes the run on the last segment, makes 10
		/// segments at once, and otherwise adds 60 seconds.
		/// </summary>
		public void AfterTurn()
		{
			m_distanceToChange = (int)(m_distanceLastValue * (1.0f + Defines.ROAD_CHANGE_THEME_STEP));
			m_distanceLastValue = m_distanceToChange;

			m_distanceRealMax = m_distanceToChange + 70 + 80;

			m_timeattackData.SetLastSegment(m_timeattackData.m_lastSegment + 1);
		
			m_hud.UpdateForks(m_timeattackData.m_lastSegment);

			AchievementsChecker.TimeattackUpdate(m_timeattackData.m_lastSegment);

			if (m_timeattackData.m_lastSegment == Defines.ROAD_LAST_SEGMENT)
			{
				// Finishing bonus is seconds left times speed/100. For example, 30 s left at speed
				// 200 adds 60 points.
				m_score += m_timeLeft * (s_currentPlayer.GetCarParams().GetCurrentSpeed() / 100.0f);

				m_hud.UpdateScore((int)m_score);
				m_hud.UpdateTimeLeft(0);
				
				OnRaceFinished(EInkPressAction.EIPA_TIMEATTACK_FINISH_LAST_SEGMENT);

				// Prevents the countdown and CheckEndOfRaceReason from ending the run a second
				// time.
				m_timeLeft = -1;
			}

			// Generates 10 segments right away with the flag set and takes the count returned by
			// GenerateTimeAttackRoad off the owed total; OnUpdate generates the rest.
			m_distanceToChangeSum -= m_basicRoadFactory.GenerateTimeAttackRoad(10, true);

			if (m_timeattackData.m_lastSegment != Defines.ROAD_LAST_SEGMENT)
			{
				AddToTimeLeft(TIMEATTACK_AFTER_TURN_TIME);
			}
		}

		public GamePlayParams GetGamePlayParams()
		{
			return m_gameParams;
		}

		public static GamePlayState GetInstance()
		{
			return s_gameplaystate;
		}

		/// <summary>
		/// Registers the time-left handler, which adds seconds carried by HUD motion events, and
		/// HandleEvent for screen buttons. UnregisterHandlers removes them in the opposite order.
		/// </summary>
		public override void RegisterHandlers()
		{
			m_screenStack.RegisterHandlers();

			Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_HUD_TIME_LEFT, HandleTimeLeftUpdate, true);
			Globals.s_eventManager.RegisterButtonHandler(HandleEvent, false);
		}

		public override void UnregisterHandlers()
		{
			Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_HUD_TIME_LEFT, HandleTimeLeftUpdate, true);
			Globals.s_eventManager.UnregisterButtonHandler(HandleEvent, false);

			m_screenStack.UnregisterHandlers();
		}

		/// <summary>
		/// Maps screen button actions to screen stack changes and to the interruption, finish and
		/// quit flows. It reports every event as handled.
		/// </summary>
		public bool HandleEvent(ButtonEvent btnEvent)
		{
			if (S_HANDLE_EVENT_LOCK)
				return true;
			switch (btnEvent.PressAction)
			{
			case EInkPressAction.EIPA_SHOW_POPUP_INSTANTLY:
				// The last argument asks for an instant change; EIPA_SHOW_POPUP below passes
				// false.
				m_screenStack.ShowPopup(btnEvent.Screen, ScreenStack.ScreenStackChangeType.SSCT_MOTION, true);

				// A popup is anchored next to its button only when the event carries an attachment
				// direction.
				if (btnEvent.ButtonAttachmentDirection != EInkAttachmentDirection.EIAP_NONE)
				{
					m_screenStack.SetPopupPosition(btnEvent.ButtonAttachmentDirection, btnEvent.ButtonAttachmentPoint);
				}

				break;
			case EInkPressAction.EIPA_SHOW_POPUP:
				m_screenStack.ShowPopup(btnEvent.Screen, ScreenStack.ScreenStackChangeType.SSCT_MOTION, false);

				if (btnEvent.ButtonAttachmentDirection != EInkAttachmentDirection.EIAP_NONE)
				{
					m_screenStack.SetPopupPosition(btnEvent.ButtonAttachmentDirection, btnEvent.ButtonAttachmentPoint);
				}

				break;
			case EInkPressAction.EIPA_SHOW_POPUP_ALPHA:
				m_screenStack.ShowPopup(btnEvent.Screen, ScreenStack.ScreenStackChangeType.SSCT_ALPHA, false);
				break;
			case EInkPressAction.EIPA_HIDE_POPUP_ALPHA:
				m_screenStack.HidePopup(ScreenStack.ScreenStackChangeType.SSCT_ALPHA, false);
				break;
			case EInkPressAction.EIPA_SHOW_TOOLTIP:
				m_screenStack.ShowTooltip(btnEvent.Screen, ScreenStack.ScreenStackChangeType.SSCT_MOTION, true);
				// Tooltips are always anchored, without checking the direction.
				m_screenStack.SetPopupPosition(btnEvent.ButtonAttachmentDirection, btnEvent.ButtonAttachmentPoint);
				break;
			case EInkPressAction.EIPA_GOTO_SCREEN:
			case EInkPressAction.EIPA_GOTO_SCREEN_TAB:
				m_screenStack.GotoScreen(btnEvent.Screen, ScreenStack.ScreenStackChangeType.SSCT_MOTION, false);
				break;
			case EInkPressAction.EIPA_GOTO_BACK_SCREEN:
				// Going back through this action raises an exception; EIPA_BACK_SCREEN is the
				// action that navigates back.
				throw new Exception("No support provided");
			case EInkPressAction.EIPA_HIDE_POPUP_INSTANTLY:
				m_screenStack.HidePopup(ScreenStack.ScreenStackChangeType.SSCT_MOTION, true);
				break;
			// These four actions only close the top popup here.
			case EInkPressAction.EIPA_GENERIC_YES:
			case EInkPressAction.EIPA_GENERIC_NO:
			case EInkPressAction.EIPA_SAVE_AND_HIDE:
			case EInkPressAction.EIPA_HIDE_POPUP:
				m_screenStack.HidePopup(ScreenStack.ScreenStackChangeType.SSCT_MOTION, false);
				break;
			case EInkPressAction.EIPA_RACE_CONTINUE_FUEL:
				// Clears the fuel interruption, which force-unpauses the race, then closes the
				// popup.
				RaceInterruptionHandled(EInkPressAction.EIPA_RACE_OUT_OF_FUEL);
				m_screenStack.HidePopup(ScreenStack.ScreenStackChangeType.SSCT_MOTION, false);
				break;
			case EInkPressAction.EIPA_RACE_CONTINUE_REPAIR:
				RaceInterruptionHandled(EInkPressAction.EIPA_RACE_CAR_WRECKED);
				m_screenStack.HidePopup(ScreenStack.ScreenStackChangeType.SSCT_MOTION, false);
				break;
			case EInkPressAction.EIPA_BACK_SCREEN:
				m_screenStack.BackFromScreen(ScreenStack.ScreenStackChangeType.SSCT_MOTION, false);

				// Once only the HUD screen is left, the race toggles out of pause; PauseUnpause
				// keeps it paused if the pause menu is still on the stack.
				if (m_screenStack.Size == 1)
				{
					PauseUnpause(false, false, true);
				}

				break;
			case EInkPressAction.EIPA_RACE_TICKET_PAY:
				// Paying a ticket sets every police car to the pay state and clears the
				// interruption; the race resumes only when the HUD is back alone.
				RaceInterruptionHandled(EInkPressAction.EIPA_RACE_TICKET_PAY);
				m_screenStack.HidePopup(ScreenStack.ScreenStackChangeType.SSCT_MOTION, false);

				if (m_screenStack.Size == 1)
				{
					PauseUnpause(false, false, true);
				}
				break;
			case EInkPressAction.EIPA_RACE_QUIT:
				// Quitting counts as an interrupted race unless one of the finish actions is
				// recorded.
				OnRaceQuit(!IsRaceFinished());
				break;
			case EInkPressAction.EIPA_RACE_RESTART:
				OnRaceRestart();
				break;
			default:
				break;
			}

			return true;
		}

		/// <summary>
		/// Runs one loading stage per frame so the loading screen keeps drawing. Stages must run in
		/// order: step 4 needs the layers from steps 0–2, step 6 needs the road from step 5, and
		/// step 7 needs the player car from step 6. Any step above 7 ends loading.
		/// </summary>
		protected void LoadingInSteps(int step)
		{
			switch (step)
			{
			case 0:
				Globals.s_camera.ClearCamera();

				m_countFinalSfx = Globals.s_soundManager.LoadSfx("snd/sfx/countdown_final");
				m_countSfx = Globals.s_soundManager.LoadSfx("snd/sfx/countdown_0");

				LoadAndCenterBgs(out m_bgSeaside, "seaside");
				LoadAndCenterBgs(out m_bgDesert, "desert");
				break;
			case 1:
				LoadAndCenterBgs(out m_bgMountains, "mountains");
                LoadAndCenterBgs(out m_bgForest, "forest");
				LoadAndCenterBgs(out m_bgResort, "resort");
				LoadAndCenterBgs(out m_bgAncient, "ancient");
				break;
			case 2:
				LoadAndCenterBgs(out m_bgFinal, "final_race");
				LoadAndCenterBgs(out m_bgNightCity, "night_city");
				LoadAndCenterBgs(out m_bgMeadow, "meadow");
				break;
			case 3:
				m_slidingTexts = new SlidingTexts();
				break;
			case 4:
				if (m_gameParams.GetGameplayType() == EnumGameMode.EGM_TIME_ATTACK)
				{
					// Time attack always starts on the seaside theme and loads fancies with
					// ESS_LAST_THEME. The other branches load the level's own scheme.
					SetTheme(EnumSegmentScheme.ESS_SEASIDE);
					m_fanciesContainer = new FanciesContainer("levels/00/anims");
					m_fanciesContainer.LoadFancies(EnumSegmentScheme.ESS_LAST_THEME);
					m_fanciesContainer.SetFancies(m_currentTheme);
					m_gamePlayUpdate = GameplayTimeattackUpdate;
					m_endMethod = IsGameplayTimeattackEnd;
				}
				else if (m_gameParams.GetGameplayType() == EnumGameMode.EGM_TRACK_GEN)
				{
					SetTheme(m_gameParams.GetGameplayScheme());
					m_fanciesContainer = new FanciesContainer("levels/00/anims");
					m_fanciesContainer.LoadFancies(m_gameParams.GetGameplayScheme());
					m_fanciesContainer.SetFancies(m_currentTheme);
					m_gamePlayUpdate = GameplayGenUpdate;
					m_endMethod = IsGameplayGenEnd;
				}
				else
				{
					SetTheme(m_gameParams.GetGameplayScheme());
					m_fanciesContainer = new FanciesContainer("levels/00/anims");
					m_fanciesContainer.LoadFancies(m_gameParams.GetGameplayScheme());
					m_fanciesContainer.SetFancies(m_currentTheme);
					m_gamePlayUpdate = GameplayCareerUpdate;
					m_endMethod = IsGameplayCareerEnd;
				}
				break;

			case 5:
				RoadParameters rd = new RoadParameters();
				rd.SetLevelData(m_gameParams.GetLevelData());

				if (m_gameParams.GetGameplayType() == EnumGameMode.EGM_TIME_ATTACK)
				{
					// Time attack and track generation both call SetAddEnd(false); other modes
					// leave RoadParameters with its own setting.
					rd.SetAddEnd(false);
				}
				else if (m_gameParams.GetGameplayType() == EnumGameMode.EGM_TRACK_GEN)
				{
					rd.SetAddEnd(false);
				}

				rd.SetGameMode(m_gameParams.GetGameplayType());
				rd.SetFanciesContainer(m_fanciesContainer);

				m_basicRoadFactory = new BasicRoadFactory(rd);

				m_road = m_basicRoadFactory.GetRoad();
				if (m_gameMode == EnumGameMode.EGM_TIME_ATTACK)
				{
					// Only time attack needs the stored length; GetRoadLength reads the road
					// directly in the other modes.
					m_roadLength = m_road.GetLength(false);
				}

				Mission m = Globals.s_missionController.GetMission();

				float pickups = 0.0f;

				// Mission types up to MT_COLLECT_PACKAGES_VHS_DISCS in enum order count as
				// collection missions; their pickup counts are summed.
				if (m != null && (m.GetMissionType()) <= MissionType.MT_COLLECT_PACKAGES_VHS_DISCS)
				{
					pickups = m.GetDiscs() + m.GetVHS() + m.GetPackages();
				}

				if (pickups > 0)
				{
					// Spacing is real road length over three times the pickup count. For example,
					// 2 discs, 1 tape and 1 package give 12; on a real length of 1200 a
					// collectible spawns every 100 segments.
					pickups *= 3;

					m_lastRoadSegment = m_basicRoadFactory.GetStartLength();
					m_pickupSegmentsDistance = (int)(m_basicRoadFactory.GetRealLength() / pickups);
				}
				else
				{
					// A spacing of a million keeps the distance test in OnUpdate false, so no
					// collectible is placed.
					m_pickupSegmentsDistance = 1000000;
				}

				break;
			case 6:
				if (m_gameParams.GetGameplayType() == EnumGameMode.EGM_CAREER)
				{
					// The final race builds the two-slot grid in AddBobg and skips traffic at step
					// 7. Other career races build the ten-slot grid in AddEnemies.
					if (m_gameParams.GetGameplayScheme() == EnumSegmentScheme.ESS_FINAL_RACE)
					{
						AddBobg();
					}
					else
					{
						AddEnemies();
					}
				}
				else
				{
					AddPlayers();
				}
				break;
			
			case 7:
				if (m_gameParams.GetGameplayType() == EnumGameMode.EGM_CAREER)
				{
					if (m_gameParams.GetGameplayScheme() != EnumSegmentScheme.ESS_FINAL_RACE)
					{
						AddTraffic();
					}
				}
				else
				{
					AddTraffic();
				}

				PrepareStart();
				break;

			default:
				// Puts every car on its starting segment and ends asset loading. m_internalLoading
				// stays set until a key is released.
				foreach (Car p in m_cars)
				{
					m_road.AddCarToRoad(p);
				}

				m_isLoading = false;
	
				m_gameLoadingState.OnSetState(EStateState.ESS_ENDED);
				break;
			}
		}

		/// <summary>
		/// Resets the car-state flag so that a later quit saves the car state unless the race
		/// finishes.
		/// </summary>
		public override void Initialize()
		{
			m_carStateUpdated = false;
			RegisterHandlers();

			// simulate Go_Ready_Set for making implementers don't care about that
			Globals.s_eventManager.DispatchEvent(
					new ButtonEvent(EInkPressAction.EIPA_RACE_START_SOON, 0, false)
			);

		}

		/// <summary>
		/// Career: fuel at or below 0 and then damage at or below -1 interrupt the race (fuel wins
		/// when both hold), and these paths still return EERR_NONE. Stopping after ECS_CAREER_END
		/// finishes the race. Time attack ends when exactly 0 s remain. Track generation ends like
		/// a career finish.
		/// </summary>
		public EnumEndOfRaceReason CheckEndOfRaceReason()
		{
			EnumEndOfRaceReason ret = EnumEndOfRaceReason.EERR_NONE;

			if (m_gameMode == EnumGameMode.EGM_CAREER)
			{
				CarState state = m_players[0].GetCarParams().GetCarState();
				if (
					state != CarState.ECS_CAREER_END &&
				    m_players[0].GetCarParams().GetFuelLeft() <= 0.0f
				)
				{
					OnRaceInterrupted(EInkPressAction.EIPA_RACE_OUT_OF_FUEL); 
				}
				else if (
					state != CarState.ECS_CAREER_END &&
					m_players[0].GetCarParams().GetDamage() <= -1.0f
				)
				{
					OnRaceInterrupted(EInkPressAction.EIPA_RACE_CAR_WRECKED); 
				}
				else if (
					state == CarState.ECS_CAREER_END &&
					m_players[0].GetCarParams().GetCurrentSpeed() <= 0.0f
				)
				{
					ret = EnumEndOfRaceReason.EERR_CAREER_FINISHED;

					OnRaceFinished(EInkPressAction.EIPA_RACE_FINISH);
				}
			}
			else if (m_gameMode == EnumGameMode.EGM_TIME_ATTACK)
			{
				if (m_timeLeft == 0)
				{
					ret = EnumEndOfRaceReason.EERR_END_OF_TIME;

					OnRaceFinished(EInkPressAction.EIPA_TIMEATTACK_FINISH);

					// -1 keeps this branch from firing on later calls.
					m_timeLeft = -1;
				}
			}
			else if (m_gameMode == EnumGameMode.EGM_TRACK_GEN)
			{
				CarState state = m_players[0].GetCarParams().GetCarState();

				if (
					state == CarState.ECS_CAREER_END &&
					m_players[0].GetCarParams().GetCurrentSpeed() <= 0.0f
				)
				{
					ret = EnumEndOfRaceReason.EERR_TRACK_FINISHED;

					OnRaceFinished(EInkPressAction.EIPA_LEVELEDITOR_FINISH);
				}
			}

			return ret;
		}

		/// <summary>
		/// The 3.5 s countdown drops the lights at each whole second: steps 2, 1 and 0 fire 0.5 s,
		/// 1.5 s and 2.5 s in, and the cars are released at 0. The lights switch off at 3.5 s. Only
		/// the listed modes get a HUD screen.
		/// </summary>
		private void PrepareStart()
		{
			m_startTimer = 3.5f;

			// The HUD needs m_players[0], so a player car must already exist, and it needs the
			// enemy count, which is zero outside career.
			m_hud = new Hud(m_gameMode, m_players[0], m_enemies.Count());
			if (m_gameMode == EnumGameMode.EGM_CAREER)
			{
				m_screenStack.StartScreen(ScreenEnum.SE_HUD_CAREER_MODE);
			}
			else if (m_gameMode == EnumGameMode.EGM_TIME_ATTACK)
			{
				m_screenStack.StartScreen(ScreenEnum.SE_HUD_TIME_ATTACK);
			}
			else if (m_gameMode == EnumGameMode.EGM_TRACK_GEN)
			{
				m_screenStack.StartScreen(ScreenEnum.SE_HUD_LEVEL_EDITOR);
			}
		}

		/// <summary>
		/// Replaces the given array with seven layers. Index 0 holds layer05 and index 6 holds
		/// layer01; OnRender draws from index 0 up, so layer01 ends up in front.
		/// </summary>
		private void LoadAndCenterBgs(out BackgroundLayer[] layers, string prefix)
		{
			layers = new BackgroundLayer[7];
			layers[6] = new BackgroundLayer(prefix + "/bg_layer01.ink");
			layers[5] = new BackgroundLayer(prefix + "/bg_layer02.ink");
			layers[4] = new BackgroundLayer(prefix + "/bg_layer03.ink");
			layers[3] = new BackgroundLayer(prefix + "/bg_layer04.ink");
			layers[2] = new BackgroundLayer(prefix + "/bg_layer04_med.ink");
			layers[1] = new BackgroundLayer(prefix + "/bg_layer04_slow.ink");
			layers[0] = new BackgroundLayer(prefix + "/bg_layer05.ink");

			for (int i = 0; i < layers.Length; ++i)
			{
				layers[i].CenterOnScreen();
			}
		}

		public override void Loading()
		{
		}

		/// <summary>
		/// Releases the race: HUD, saved data, handlers, screen stack, every car, road, fancies and
		/// sounds. The HUD and road must exist, so it assumes loading reached steps 5 and 7.
		/// </summary>
		public override void Deinitialize()
		{
			m_hud.Clean();

			Globals.s_dataController.SaveData(null);
			UnregisterHandlers();

			m_screenStack = null;

			for (int i = 0; i < m_cars.Count; ++i)
			{
				m_cars[i].Deinitialize();
				m_cars[i] = null;
			}

			m_road.Deinitialize();
			m_road = null;

			m_fanciesContainer.Deinitialize();

			Globals.s_soundManager.RemoveSfx(m_countFinalSfx);
			Globals.s_soundManager.RemoveSfx(m_countSfx);
			Globals.s_soundManager.StopMusic();

		}

		public override void OnSetState(EStateState newState)
		{
			m_currentState = newState;
		}

		private void OnUpdateThemeLayers(float dt)
		{
		}

		public FanciesContainer GetFanciesContainer()
		{
			return m_fanciesContainer;
		}

		public List<Car> GetCars()
		{
			return m_cars;
		}

		public List<BasicSegment> GetSegments()
		{
			return m_road.GetSegments();
		}

		/// <summary>
		/// Career and track generation use the full road minus its start and end parts. Time attack
		/// uses the stored length and also subtracts the passed part. For example, 500 − 20 − 10 =
		/// 470; with 100 segments passed, time attack gives 370.
		/// </summary>
		public int GetRoadLength()
		{
			if ((m_gameMode == EnumGameMode.EGM_CAREER) || (m_gameMode == EnumGameMode.EGM_TRACK_GEN))
			{
				return m_road.GetLength(true) - m_basicRoadFactory.GetStartLength()
						- m_basicRoadFactory.GetEndLength();
			}

			return m_roadLength - m_basicRoadFactory.GetStartLength()
					- m_basicRoadFactory.GetEndLength() - m_roadPassedInTimeAttack;
		}

		/// <summary>
		/// Counts from the same origin as GetRoadLength. For example, segment 150 with a start
		/// length of 20 and 100 passed gives 30.
		/// </summary>
		public int GetPlayerPositionOnRoad()
		{
			return m_players[0].GetCurrentSegmentIdx() - m_basicRoadFactory.GetStartLength() - m_roadPassedInTimeAttack;
		}

		/// <summary>
		/// Looks for the car with owner id -20, the player in career grids. Since m_enemies is
		/// re-sorted each logic frame the index is the race place; FindIndex returns -1 when no
		/// such car exists, as in modes without enemies.
		/// </summary>
		public int GetPlayerPosition()
		{
			return m_enemies.FindIndex(x => x.GetOwnerId() == -20);
		}

		public int GetOpponentPosition(int opponentName)
		{
			return m_enemies.FindIndex(x => x.GetOwnerId() == opponentName);
		}

		public Car GetPlayerCar()
		{
			return s_currentPlayer;
		}

		/// <summary>
		/// Returns null for an index outside the grid instead of throwing.
		/// </summary>
		public Car GetCar(int position)
		{
			if (position >= 0 && position < m_enemies.Count)
			{
				return m_enemies[position];
			}

			return null;
		}

		public void LoadingData()
		{
			LoadingInSteps(m_currentLoadingStep++);
		}

		/// <summary>
		/// Per frame it runs loading, then the pause path, then the countdown, the car simulation
		/// when the logic step is 0, the single-player camera with the mode update, time attack
		/// road generation, and finally the background layers.
		/// </summary>
		public override void OnUpdate(float dt)
		{
			if (m_isLoading || m_internalLoading)
			{
				// Advances one loading step per frame and returns until both loading flags are
				// clear.
				if (m_isLoading)
				{
					m_gameLoadingState.SetCurrentStep(m_currentLoadingStep);
					LoadingData();
				}

				m_gameLoadingState.OnUpdate(dt);

				if (m_isLoading || m_internalLoading)
				{
					return ;
				}
			}

			// While paused, every car is removed from its segment and added back so segment lists
			// match positions. The pause is forced on again, and the sliding text plays only when
			// the HUD is the sole screen.
			if (m_gamePaused)
			{
				Car car = null;
				
				for (int count = 0; count < m_cars.Count; count++)
				{
					car = m_cars[count];

					car.RemoveAllCarsFromCurrentSegment();
				}

				for (int count = 0; count < m_cars.Count; count++)
				{
					car = m_cars[count];

					m_road.AddCarToRoad(car);
				}

				PauseUnpause(true, true);
	
				if (m_screenStack.Size == 1 && m_slidingTexts.IsInProgress())
				{
					m_slidingTexts.OnUpdate(dt);
				}
				else
				{
					m_screenStack.OnUpdate(dt);
				}
				return ;
			}

			if (m_slidingTexts.IsInProgress())
			{
				m_slidingTexts.OnUpdate(dt);
			}

			if (m_startTimer > 0.0f)
			{
				// Whole-second part before subtracting dt. For example, going from 1.02 to 0.97
				// changes the int from 1 to 0, so lights step 0 shows and every car is switched to
				// riding.
				int oldValue = (int)m_startTimer;
				m_startTimer -= dt;
		
				if (m_startTimer <= 0.0f)
				{
					m_hud.SetStartLigthsStep(-1);
				}

				if ((oldValue - (int)m_startTimer) == 1)
				{
					m_hud.SetStartLigthsStep((int)m_startTimer);

					if ((int)m_startTimer == 0)
					{
						Car car = null;
						for (int count = 0; count < m_cars.Count; count++)
						{
							car = m_cars[count];

							// SetCarState gets the car's rpm; a human car that ends up in
							// ECS_BOOSTED_START triggers the boost text.
							car.GetCarParams().SetCarState(CarState.ECS_RIDE, car.GetRpm());
							if (!car.IsAi() && car.GetCarParams().GetCarState() == CarState.ECS_BOOSTED_START)
							{
								m_slidingTexts.SlideText(SlidingTexts.SlidingTextType.STS_BOOST);
							}
						}
					}
				}
			}

			// Fixed camera height above the car, and the distance back from the car; the camera
			// offset added to that distance slides between 0 and 160.
			float cameraHeight = 836.75f;
			float cameraDistance = m_positionZ;

			// Any other logic step freezes car simulation while the camera, road and backgrounds
			// keep updating.
			if (m_logicStep == 0)
			{
				BasicSegment.SetPlayersCar(GetPlayerCar());

                Car car = null;

                for (int count = 0; count < m_cars.Count; count++)
				{
					car = m_cars[count];

					// Segment lists are cleared before sorting and rebuilt afterwards, so they are
					// filled in sorted car order.
					car.RemoveAllCarsFromCurrentSegment();
				}

				Mission m = Globals.s_missionController.GetMission();

				// When the player is more than one spacing past the last spawn, the next
				// collectible goes one spacing ahead. For example, spacing 100, last 20 and player
				// at 121 gives a spawn at 221 and a new last value of 121.
				if (m != null && (s_currentPlayer.GetCurrentSegmentIdx() - m_lastRoadSegment) > m_pickupSegmentsDistance)
				{
					m_lastRoadSegment = s_currentPlayer.GetCurrentSegmentIdx();

					MissionCollectible mc = m.GetNextCollectible();
					m_road.AddCollectible(mc, m_lastRoadSegment + m_pickupSegmentsDistance);
				}

				m_fanciesContainer.OnUpdate(dt, m_currentTheme);

				// Re-sorting m_enemies keeps its indices equal to race places for
				// GetPlayerPosition and GetCar.
				m_cars.Sort();
				m_enemies.Sort();

				for (int count = 0; count < m_cars.Count; count++)
				{
					car = m_cars[count];

					m_road.AddCarToRoad(car);
				}

				float totalDelta = m_road.GetRoadTotalDelta();

				for (int count = 0; count < m_cars.Count; count++)
				{
					car = m_cars[count];

					// Tests collision against the car's own segment and the next two, stopping at
					// the first hit, before the car moves.
					for (int i = 0; i < 3; ++i)
					{
						if (m_road.GetSegment(car.GetCurrentSegmentIdx() + i).CheckCollision(car, dt))
						{
							break;
						}
					}

					car.OnUpdate(dt, totalDelta);
				}

				// AI runs after every car has moved, so its decisions use this frame's positions.
				for (int count = 0; count < m_cars.Count; count++)
				{
					car = m_cars[count];

					car.OnUpdateAi(dt);
				}
			}

			// Camera, mode update, road and HUD only run with one player.
			if (m_gameParams.GetPlayersNum() == 1)
			{
				if (m_cameraDirection == -1)
				{
					// Slides at 400 units per second, so the full 160 range takes 0.4 s.
					m_cameraOffset -= 400 * dt;

					if (m_cameraOffset < 0)
					{
						m_cameraOffset = 0.0f;
					}
				}
				else
				{
					m_cameraOffset += 400 * dt;

					if (m_cameraOffset > 160)
					{
						m_cameraOffset = 160.0f;
					}
				}

				// Set new chase camera position
				Globals.s_camera.SetFov(m_fov);
				Globals.s_camera.SetPosition(s_currentPlayer.m_position.X, s_currentPlayer.m_position.Y + cameraHeight, s_currentPlayer.m_position.Z - cameraDistance + m_cameraOffset);
				Globals.s_camera.UpdateCameraShake(dt);

				// update acceleration progress (traction, direction and camera)
				m_gamePlayUpdate(dt);

				// update env / layers / bg objects
				OnUpdateThemeLayers(dt);

				m_road.OnUpdate(dt, m_debugCamPos);

				// The player is moved to the segment it occupies after the road update.
				s_currentPlayer.GetCurrentSegment().RemoveCar(s_currentPlayer);
				m_road.AddCarToRoad(s_currentPlayer);
				
				m_hud.OnUpdate(dt);
				
				m_screenStack.OnUpdate(dt);
			}

			float bgXOffset = s_currentPlayer.GetBGXOffset();
			float bgYOffset = s_currentPlayer.GetGBHeight() / 2.0f;

			// Time attack works off owed segments at up to 100 per frame, taking off the count
			// GenerateTimeAttackRoad returns.
			if ((m_gameMode == EnumGameMode.EGM_TIME_ATTACK) && (m_distanceToChangeSum > 0))
			{
				m_distanceToChangeSum -= m_basicRoadFactory.GenerateTimeAttackRoad(100, false);
			}

			// During a transition the incoming layers slide in from the turn side at twice the
			// normal shift. The fraction of the incoming set on screen tints the road through
			// BasicSegment.SetColor. When no incoming layer is still entering, the tint is set to
			// 1 and the incoming set becomes current.
			if (m_themeTransition)
			{
				// percentage of finished transition
				float SpareBgPercent = 0.0f;

				bool rightBgAdded = false;
				
				for (int i = (int)EnumWaterPosition.EWP_RIGHT_END; i >= (int)EnumWaterPosition.EWP_NONE; --i)
				{
					if (m_transitionDirection == EnumTurnDirection.ETD_LEFT)
					{
						// An outgoing layer keeps updating only while its left edge is still left
						// of the screen's right side.
						if ((m_currentBgs[i].GetXOffset() + m_currentBgs[i].GetPositionX()) < Globals.s_screenDefaultResolutionWidth)
						{
							m_currentBgs[i].OnUpdate(dt);
							m_currentBgs[i].SetYOffset(bgYOffset);
							m_currentBgs[i].SetXOffset((bgXOffset - m_lastXDelta) * 2);
						}

						if ((m_spareBgs[i].GetPositionX() + m_spareBgs[i].GetWidth() + m_spareBgs[i].GetXOffset()) < Globals.s_screenDefaultResolutionWidth)
						{
							// Right edge over screen width, clamped to 0–1. Layers are visited
							// from 6 down to 0, so the lowest-index layer still entering sets the
							// final value.
							SpareBgPercent = (m_spareBgs[i].GetPositionX() + m_spareBgs[i].GetWidth() + m_spareBgs[i].GetXOffset()) / Globals.s_screenDefaultResolutionWidth;

							if (SpareBgPercent < 0.0f)
							{
								SpareBgPercent = 0.0f;
							}
							else if (SpareBgPercent > 1.0f)
							{
								SpareBgPercent = 1.0f;
							}

							rightBgAdded = true;
						}
					}
					else // from right
					{
						// From the right, an outgoing layer updates while its right edge is still
						// right of the screen's left side.
						if ((m_currentBgs[i].GetXOffset() + m_currentBgs[i].GetPositionX() + m_currentBgs[i].GetWidth()) > 0.0f)
						{
							m_currentBgs[i].OnUpdate(dt);
							m_currentBgs[i].SetYOffset(bgYOffset);
                            m_currentBgs[i].SetXOffset((bgXOffset - m_lastXDelta) * 2);
						}

						if ((m_spareBgs[i].GetPositionX() + m_spareBgs[i].GetXOffset()) > 0.0f)
						{
							// For example, an incoming layer whose left edge is at 320 on a
							// 1280-wide screen gives 1 − 0.25 = 0.75.
							SpareBgPercent = 1.0f - (m_spareBgs[i].GetPositionX() + m_spareBgs[i].GetXOffset()) / Globals.s_screenDefaultResolutionWidth;

							if (SpareBgPercent < 0.0f)
							{
								SpareBgPercent = 0.0f;
							}

							rightBgAdded = true;
						}

					}

					m_spareBgs[i].OnUpdate(dt);
					m_spareBgs[i].SetYOffset(bgYOffset);
					m_spareBgs[i].SetXOffset((bgXOffset - m_lastXDelta) * 2);
				}

				if (!rightBgAdded)
				{
					m_themeTransition = false;

					BasicSegment.SetColor(m_nextTheme, 1.0f);

					// Shares the theme's own array, so later SetTheme copies write into that theme
					// array.
					m_currentBgs = m_spareBgs;
				}
				else
				{
					BasicSegment.SetColor(m_nextTheme, SpareBgPercent);
				}
			}
			else
			{
				// update bg layers position
				for (int i = (int)EnumWaterPosition.EWP_RIGHT_END; i >= (int)EnumWaterPosition.EWP_NONE; --i)
				{
					m_currentBgs[i].OnUpdate(dt);
					m_currentBgs[i].SetYOffset(bgYOffset);

					if (i > (int)EnumWaterPosition.EWP_LEFT_END)
					{
						bgYOffset /= 2.0f;

						m_currentBgs[i].SetXOffset((bgXOffset - m_lastXDelta) / (2 * (i - (int)EnumWaterPosition.EWP_LEFT_END)));
					}
					else
					{
						m_currentBgs[i].SetXOffset(bgXOffset - m_lastXDelta);
					}
				}
			}

			// Stored so the next frame moves layers by the change only.
			m_lastXDelta = bgXOffset;
		}

		public void SetTimeLeft(int timeLeft)
		{
			m_timeLeft = timeLeft;

			m_hud.UpdateTimeLeft(m_timeLeft);
		}

		public void AddToTimeLeft(int timeLeft)
		{
			// Clamped to −999..999; for example, 980 plus 60 gives 999.
			m_timeLeft = Tools.Clamp(m_timeLeft + timeLeft, -999, 999);

			m_hud.UpdateTimeLeft(m_timeLeft);
		}

		public bool HandleTimeLeftUpdate(ValueUpdateEvent valueUpdate)
		{
			// Only post-motion string updates count. A string that does not parse leaves inc at 0,
			// so no time is added.
			if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_STRING_POST_MOTION)
			{
				int inc = 0;

				int.TryParse(valueUpdate.m_stringValue, out inc);

				AddToTimeLeft(inc);
			}

			return true;
		}

		/// <summary>
		/// Draws the loading screen until both loading flags clear. After that it draws the
		/// backgrounds (during a transition the outgoing set first, then the incoming set once per
		/// frame), then the road, particles, HUD, sliding texts and screens, and finally picks the
		/// engine sound.
		/// </summary>
		public override void OnRender()
		{
			if (m_internalLoading || m_isLoading)
			{
				m_gameLoadingState.OnRender();
				return ;
			}

			if (m_themeTransition)
			{
				for (int i = 0; i < 7; i++)
				{
					m_currentBgs[i].OnRender();
				}

				for (int i = 0; i < 7; ++i)
				{
					m_spareBgs[i].OnRenderOnce();

					if (m_transitionDirection == EnumTurnDirection.ETD_LEFT)
					{
						m_spareBgs[i].OnRenderOnce();
					}
					else
					{
						m_spareBgs[i].OnRenderOnce();
					}
				}
			}
			else
			{
				// render background layers
				for (int i = 0; i < 7; i++)
				{
					m_currentBgs[i].OnRender();
				}
			}

			m_road.OnRender();

			GetCurrentPlayer().GetScreenParticleEmitter().OnRender(1.0f);

			m_hud.OnRender();
			
			m_slidingTexts.OnRender();
			m_screenStack.OnRender();

			//Gets the closest car for player engine sfx
			Car closestCar = null;
			// The closest car is the one with the smallest along-road distance plus absolute
			// sideways distance. Sums at or below 0 are skipped. Without a candidate, the player's
			// own engine sound plays.
			float minLenVal = 100000.0f;
			for (int count = 0; count < m_cars.Count; count++)
			{
				var car = m_cars[count];

				car.ProcessSounds();

				float temp= car.GetDistanceToPlayer() + Math.Abs(car.GetDistanceXToPlayer());
				if ((temp > 0) && (minLenVal > temp))
				{
					minLenVal = temp;
					closestCar = car;
				}
			}

			// process engine sound
			if (closestCar != null)
			{
				closestCar.ProcessEngineSound(false);
			}
			else
			{
				GetCurrentPlayer().ProcessEngineSound(true);
			}
		}

		/// <summary>
		/// Touches reach the screen stack only while paused; otherwise they are reported as
		/// unhandled.
		/// </summary>
		public override bool OnTouch(TouchEvent touchEvent)
		{
			return m_gamePaused ? m_screenStack.OnTouch(touchEvent) : false;
		}

		public override bool OnMove(TouchEvent touchEvent)
		{
			return m_gamePaused ? m_screenStack.OnMove(touchEvent) : false;
		}

		public override bool OnRelease(TouchEvent touchEvent)
		{
			return m_gamePaused ? m_screenStack.OnRelease(touchEvent) : false;
		}

		/// <summary>
		/// Place 0 earns 3 points, place 1 earns 2, place 2 earns 1, and any other place earns 0.
		/// </summary>
		private int GetPointsForPlace(int place)
		{
			switch (place)
			{
				case 0:
					return 3;
				case 1:
					return 2;
				case 2:
					return 1;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Same search as GetOpponentPosition, but negative ids return -1 at once, so the -20
		/// player car is never found here.
		/// </summary>
		public int GetNPCPositionByNameID(int npcNameID)
		{
			if (npcNameID < 0)
			{
				return -1;
			}

			int position = 0;
			foreach (var npc in m_enemies)
			{
				if (npc.GetOwnerId() == npcNameID)
				{
					return position;
				}

				++position;
			}

			return -1;
		}

		/// <summary>
		/// The pause key is Start on an active pad and B otherwise, accepted only with no sliding
		/// text and a ready screen stack. It opens the pause menu, or when paused with no
		/// interruption and two screens up it steps back, closing the menu once only the HUD
		/// remains.
		/// </summary>
		public override void OnKeyPressed(Keys key)
		{
			if (!m_isLoading && !m_internalLoading)
			{
				bool pauseKey = false;

				if (Globals.s_inputManager.IsPadAndActive)
				{
					if (InputManager.KEYBOARD_NAVIGATION.IsStartButton(key) &&
						!m_slidingTexts.IsInProgress() && m_screenStack.IsReady())
					{
						pauseKey = true;
					}
				}
				else if (InputManager.KEYBOARD_NAVIGATION.IsBKey(key) && !m_slidingTexts.IsInProgress()
						&& m_screenStack.IsReady())
				{
					pauseKey = true;
				}

				if (pauseKey)
				{
					if (!m_gamePaused)
					{
						OnPauseMenuOpened();
					}
					else
					{
						if (m_interruptReason == EInkPressAction.EIPA_UNKNOWN && m_screenStack.Size == 2)
						{	
							m_screenStack.Back();
						}

						if (m_screenStack.Size == 1)
						{
							OnPauseMenuClosed();
						}
					}
				}

				// While paused every key goes to the screens, never to the cars.
				if (m_gamePaused)
				{
					m_screenStack.OnKeyPressed(key);

					return ;
				}

				bool send = false;

				// On a pad only steering, X and bumper presses reach the cars; from the keyboard
				// every key does.
				if (Globals.s_inputManager.IsPadAndActive)
				{
					if (InputManager.KEYBOARD_NAVIGATION.IsLeftKey(key) ||
						InputManager.KEYBOARD_NAVIGATION.IsRightKey(key) ||
						InputManager.KEYBOARD_NAVIGATION.IsXKey(key) ||
						InputManager.KEYBOARD_NAVIGATION.IsLeftBumper(key) ||
						InputManager.KEYBOARD_NAVIGATION.IsRightBumper(key))
					{
						send = true;
					}
				}
				else
				{
					send = true;
				}

				if (send)
				{
					for (int count = 0; count < m_players.Count; count++)
					{
						m_players[count].OnKeyPressed(key);
					}
				}
			}
		}

		/// <summary>
		/// Hold events go to the screens while paused; otherwise to the cars, limited to left and
		/// right on an active pad.
		/// </summary>
		public override void OnKeyHold(Keys key)
		{
			if (!m_isLoading && !m_internalLoading)
			{
				if (m_gamePaused)
					{
						m_screenStack.OnKeyHold(key);
						return ;
					}

				bool send = false;

				if (Globals.s_inputManager.IsPadAndActive)
				{
					// left/right
					if (InputManager.KEYBOARD_NAVIGATION.IsLeftKey(key) ||
						InputManager.KEYBOARD_NAVIGATION.IsRightKey(key))
					{
							send = true;
					}
				}
				else
				{
					send = true;
				}

				if (send)
				{
					for (int count = 0; count < m_players.Count; count++)
					{
						m_players[count].OnKeyHold(key);
					}
				}
			}
		}

		public override void OnKeyReleased(Keys key)
		{
			// The first key release after loading starts the race audio: the profile's music
			// track, the engine start sound and the player's engine loop. OnUpdate still waits for
			// m_isLoading as well.
			if (m_internalLoading)
			{
				m_internalLoading = false;

				Globals.s_soundManager.PlayMusic(Globals.s_musicDataLoader.GetTrackData(Globals.s_saveGame.GetProfileCurrentTrack()).MusicFileName, true);
				Sfx enginestart = Globals.s_soundManager.LoadSfx("snd/sfx/engine_start");
				Globals.s_soundManager.PlaySfx(enginestart);

				GetCurrentPlayer().StartEngineSfx();
			}
			else if (!m_isLoading && !m_internalLoading)
			{
				if (m_gamePaused)
				{
					m_screenStack.OnKeyReleased(key);
			
					return ;
				}

				bool send = false;

				if (Globals.s_inputManager.IsPadAndActive)
				{
					// left/right
					if (InputManager.KEYBOARD_NAVIGATION.IsLeftKey(key) ||
						InputManager.KEYBOARD_NAVIGATION.IsRightKey(key))
					{
						send = true;
					}
				}
				else
				{
					send = true;
				}

				if (send)
				{
					for (int count = 0; count < m_players.Count; count++)
					{
						m_players[count].OnKeyHold(key);
					}
				}
			}
			
		}

		public override bool ProcessBackButton()
		{
			return false;
		}

		public override void OnFocus()
		{
		}

		/// <summary>
		/// Copies the chosen theme's seven layer references into m_currentBgs. A scheme without a
		/// case only changes m_currentTheme.
		/// </summary>
		private void SetTheme(EnumSegmentScheme theme)
		{
			m_currentTheme = theme;
			switch (theme)
			{
				case EnumSegmentScheme.ESS_MEADOW:
					for (int i = 0; i != 7; ++i)
					{
						m_currentBgs[i] = m_bgMeadow[i];
					}
					break;
				case EnumSegmentScheme.ESS_SEASIDE:
					for (int i = 0; i != 7; ++i)
					{
						m_currentBgs[i] = m_bgSeaside[i];
					}
					break;
				case EnumSegmentScheme.ESS_DESERT:
					for (int i = 0; i != 7; ++i)
					{
						m_currentBgs[i] = m_bgDesert[i];
					}
					break;
				case EnumSegmentScheme.ESS_MOUNTAINS:
					for (int i = 0; i != 7; ++i)
					{
						m_currentBgs[i] = m_bgMountains[i];
					}
					break;
				case EnumSegmentScheme.ESS_FOREST:
					for (int i = 0; i != 7; ++i)
					{
						m_currentBgs[i] = m_bgForest[i];
					}
					break;
				case EnumSegmentScheme.ESS_RESORT:
					for (int i = 0; i != 7; ++i)
					{
						m_currentBgs[i] = m_bgResort[i];
					}
					break;
				case EnumSegmentScheme.ESS_ANCIENT:
					for (int i = 0; i != 7; ++i)
					{
						m_currentBgs[i] = m_bgAncient[i];
					}
					break;
				case EnumSegmentScheme.ESS_FINAL_RACE:
					for (int i = 0; i != 7; ++i)
					{
						m_currentBgs[i] = m_bgFinal[i];
					}
					break;
				case EnumSegmentScheme.ESS_NIGHT_CITY:
					for (int i = 0; i != 7; ++i)
					{
						m_currentBgs[i] = m_bgNightCity[i];
					}
					break;
			}
		}

		public static Car GetCurrentPlayer()
		{
			return s_currentPlayer;
		}

		/// <summary>
		/// With forceValue the flag is set directly. Otherwise it toggles, pausing opens the pause
		/// menu when asked, and unpausing is undone while the pause menu is still stacked. Car
		/// sounds then follow the final flag.
		/// </summary>
		private void PauseUnpause(bool forceValue = false, bool paused = false, bool openPauseMenu = true)
		{
			if (forceValue)
			{
				m_gamePaused = paused;
			}
			else
			{
				m_gamePaused = !m_gamePaused;

				if (m_gamePaused)
				{
					if (openPauseMenu)
					{
						m_screenStack.GotoScreen(ScreenEnum.SE_PAUSE_MENU, ScreenStack.ScreenStackChangeType.SSCT_MOTION);
					}
				}
				else
				{
					if (m_screenStack.IsOnStack(ScreenEnum.SE_PAUSE_MENU))
					{
						m_gamePaused = true;
					}
				}
			}

			for (int count = 0; count < m_cars.Count; count++)
			{
				m_cars[count].MuteUnmuteSfxs(m_gamePaused);
			}

			// The player is muted again after the loop, covering a current player missing from
			// m_cars.
			s_currentPlayer.MuteUnmuteSfxs(m_gamePaused);
		}

		public void SetLogicStep(int step)
		{
			m_logicStep = step;
		}

		/// <summary>
		/// While not paused, the pad's D-pad left and right and buttons A and B become holds of
		/// left, right, up and down for every player, all read from the same pad.
		/// </summary>
		public override void OnGamePad(int padId)
		{
			if (m_gamePaused)
			{
				return ;
			}

			Car player = null;

			for (int count = 0; count < m_players.Count; count++)
			{
				player = m_players[count];

				GamePadState state = GamePad.GetState(padId);

				if (state.DPad.Left == ButtonState.Pressed)
				{
					player.OnKeyHold(InputManager.KEYBOARD_NAVIGATION.Left);
				}

				if (state.DPad.Right == ButtonState.Pressed)
				{
					player.OnKeyHold(InputManager.KEYBOARD_NAVIGATION.Right);
				}

				if (state.IsButtonDown(Buttons.A))
				{
					player.OnKeyHold(InputManager.KEYBOARD_NAVIGATION.Up);
				}

				if (state.IsButtonDown(Buttons.B))
				{
					player.OnKeyHold(InputManager.KEYBOARD_NAVIGATION.Down);
				}
			}

			GamePad.GetState(padId);
		}

		public override void OnGamePadConnected(int padId)
		{
		}

		/// <summary>
		/// A lost pad pauses the race by sending a press and release of B, unless the pause menu is
		/// already open.
		/// </summary>
		public override void OnGamePadDiconnected(int padId)
		{
			if (!m_screenStack.IsOnStack(ScreenEnum.SE_PAUSE_MENU))
			{
				OnKeyPressed(InputManager.KEYBOARD_NAVIGATION.B);
				OnKeyReleased(InputManager.KEYBOARD_NAVIGATION.B);
			}
		}

		/// <summary>
		/// Builds one grid car and stores it in m_enemies. Id -1 is the player (owner -20, slot
		/// enemyId/2). Id -2 is a random filler in slot enemyId. Any other id is a named rival in
		/// slot enemyId/2, or the nearest empty slot below and then above. AddEnemies and AddBobg
		/// later reset every lane and position.
		/// </summary>
		private Car AddEnemy(EnemyStruct enemy, int enemyId, float breaking, float acceleration, float currentSpeed, float turnDelay, float minSpeed, float maxSpeed, float fuelLeft, float fuelConsumption, float handlingFactor, float steeringFactor, float damage, float tyreburnDelay)
		{
			Car car = null;

			// Pairs share a row: the offset is enemyId/2 rounded half up. For example, id 3 gives
			// (int)2.0 = 2, so the section is start − 4, in lane 2.
			int sectionIdx = Road.s_startingSectionLength - 2 - (int)(((float)enemyId / 2.0f) + 0.5f);
			int lane = enemyId % 2;
			if (lane > 0) 
			{
				lane = 2;
			}

			if (enemy.m_playerNameID == -1)
			{
				car = new Car(m_gameParams.GetCarParametersList()[0], false, CarAIType.ECAT_TRAFFIC);

				car.SetLanes(lane);
				car.SetPosition(BasicSegment.GetPositionForLane(m_road.GetSegment((int)car.GetLane(0)).GetRoadKind(), (int)car.GetLane(0)), 0, sectionIdx * Road.s_roadSegmentLength);
				car.SetMyPadId(0);
				car.SetCurrentSegmentIdx(sectionIdx);

				s_currentPlayer = car;
				car.SetOwnerId(-20);

				m_cars.Add(car);
				m_enemies[enemyId / 2] = car;

				m_players.Add(car);
			}
			else if (enemy.m_playerNameID == -2)
			{			
				// Model and colour are rolled separately, each modulo the table length minus one,
				// so the last entry is never picked.
				car = new Car(new CarParameters(EnemyDefaultConfigs.s_carID[Globals.s_rnd.Next() % (EnemyDefaultConfigs.s_carID.Length - 1)], EnemyDefaultConfigs.s_carColor[Globals.s_rnd.Next() % (EnemyDefaultConfigs.s_carID.Length - 1)], breaking, acceleration, currentSpeed, turnDelay, minSpeed, maxSpeed, fuelLeft, fuelConsumption, handlingFactor, steeringFactor, damage, CarControlLayout.ECCL_AI, tyreburnDelay), true, CarAIType.ECAT_OPPONENT);

				car.SetOwnerId(-2);

				sectionIdx = Road.s_startingSectionLength - 2 - enemyId;
				car.SetLanes(lane);
				car.SetPosition(BasicSegment.GetPositionForLane(m_road.GetSegment((int)car.GetLane(0)).GetRoadKind(), (int)car.GetLane(0)), 0, sectionIdx * Road.s_roadSegmentLength);
				car.SetMyPadId(0);
				car.SetCurrentSegmentIdx(sectionIdx);

				m_cars.Add(car);
				m_enemies[enemyId] = car;
			}
			else
			{
				// The preferred slot is unusable when it is out of range or taken. The search then
				// makes enemyId the found slot itself, and section and lane are recomputed from
				// it.
				if ((enemyId / 2 >= m_enemies.Count) || (m_enemies[enemyId / 2] != null))
				{
					bool found = false;
					for (int count = (enemyId / 2) - 1; count >= 0; --count)
					{
						if (m_enemies[count] == null)
						{
							enemyId = count;
							found = true;
							break;
						}
					}

					if (!found)
					{
						for (int count = (enemyId / 2 + 1); count < m_enemies.Count; count++)
						{
							if (m_enemies[count] == null)
							{
								enemyId = count;
								break;
							}
						}
					}

					sectionIdx = Road.s_startingSectionLength - 2 - enemyId;
					lane = enemyId % 2;
					if (lane > 0) 
					{
						lane = 2;
					}
				}
				else
				{
					enemyId /= 2;
				}

				CarParameters data;
				if (m_gameParams.GetGameplayScheme() == EnumSegmentScheme.ESS_FINAL_RACE)
				{
					// Final race rivals all use table entry 19 instead of their own car id.
					data = new CarParameters(EnemyDefaultConfigs.s_carID[19], EnemyDefaultConfigs.s_carColor[19], breaking, acceleration, currentSpeed, turnDelay, minSpeed, maxSpeed, fuelLeft, fuelConsumption, handlingFactor, steeringFactor, damage, CarControlLayout.ECCL_AI, tyreburnDelay);
				}
				else
				{
					data = new CarParameters(EnemyDefaultConfigs.s_carID[(int)enemy.m_carID], EnemyDefaultConfigs.s_carColor[(int)enemy.m_carID], breaking, acceleration, currentSpeed, turnDelay, minSpeed, maxSpeed, fuelLeft, fuelConsumption, handlingFactor, steeringFactor, damage, CarControlLayout.ECCL_AI, tyreburnDelay);
				}

				Mission m = Globals.s_missionController.GetMission();
				// The mission's opponent gets opponent AI and its name; every other rival gets
				// ECAT_BOBG AI.
				if (m != null && enemy.m_playerNameID ==m.GetOppponentName())
				{
					int nameID = m.GetOppponentName();

					car = new Car(data, true, CarAIType.ECAT_OPPONENT, EnemyDefaultConfigs.FindIDByNameTextLabel((TextLabels)nameID));
				}
				else
				{
					car = new Car(data, true, CarAIType.ECAT_BOBG);
				}
				
				car.SetOwnerId(enemy.m_playerNameID);
				car.SetLanes(lane);
				car.SetPosition(BasicSegment.GetPositionForLane(m_road.GetSegment((int)car.GetLane(0)).GetRoadKind(), (int)car.GetLane(0)), 0, sectionIdx * Road.s_roadSegmentLength);
				car.SetMyPadId(0);
				car.SetCurrentSegmentIdx(sectionIdx);

				m_cars.Add(car);
				m_enemies[enemyId] = car;

				car.SetOwnerId(enemy.m_playerNameID);
			}

			return car;
		}

		/// <summary>
		/// One player starts in lane 1 two segments before the end of the starting section. With
		/// more players each parameter set gets a car bound to pad index 0, 1 and so on.
		/// </summary>
		private void AddPlayers()
		{
			if (m_gameParams.GetPlayersNum() == 1)
			{
				int lane = 1;

				int sectionIdx = Road.s_startingSectionLength - 2;
				Car car = new Car(m_gameParams.GetCarParametersList()[0], false, CarAIType.ECAT_TRAFFIC);

				car.SetLanes(lane);
				car.SetPosition(BasicSegment.GetPositionForLane(m_road.GetSegment((int)car.GetLane(0)).GetRoadKind(), (int)car.GetLane(0)), 0, sectionIdx * Road.s_roadSegmentLength);
				car.SetMyPadId(0);
				car.SetCurrentSegmentIdx(sectionIdx);
	
				s_currentPlayer = car;

				m_players.Add(car);
				m_cars.Add(car);
			}
			else // 2 players
			{
				List<CarParameters> carParametersList = m_gameParams.GetCarParametersList();

				int counter = 0;
				foreach (var carParameters in carParametersList)
				{
					Car car = new Car(carParameters, false, CarAIType.ECAT_TRAFFIC);

					car.SetMyPadId(counter);

					m_players.Add(car);
					m_cars.Add(car);

					++counter;
				}
			}
		}

		/// <summary>
		/// Places a row of traffic ahead of the player, starting at the player's segment and spaced
		/// 90/count segments. The count is trafficDens × 2 + 2, plus one when police exist. Speeds
		/// run from 55% to 65% of the player's top speed times the level's traffic speed. For
		/// example, density 2 with police density 2 gives 7 cars spaced 12 segments apart; the
		/// first one is police.
		/// </summary>
		private void AddTraffic()
		{
			List<BasicSegment> segments = GetInstance().GetSegments();

			CarParameters data = m_gameParams.GetCarParametersList()[0];

			int intervalBetweenTraffic = m_gameParams.GetLevelData().GetTrafficDens() * 2 + 2;
			float playerMinSpeed = data.GetMaxSpeed() * m_gameParams.GetLevelData().GetTrafficSpeed() * 0.55f;
			float playerMaxSpeed = data.GetMaxSpeed() * m_gameParams.GetLevelData().GetTrafficSpeed() * 0.65f;

			int checkIntervalBetweenTraffic = -1;
			if (m_gameParams.GetLevelData().GetPoliceDens() > 0)
			{
				++intervalBetweenTraffic;
				// A police car is due every this many cars, but the policeAdded flag allows only
				// one per race.
				checkIntervalBetweenTraffic = (int)((float)intervalBetweenTraffic / (float)m_gameParams.GetLevelData().GetPoliceDens());
			}

			List<CarType> trafficCarIDs = new List<CarType>();

			// The mode is read from the game manager here, not from m_gameMode.
			EnumGameMode currentGameMode = Globals.s_gameManager.GetGameMode();
			switch (currentGameMode)
			{
				case EnumGameMode.EGM_CAREER:
					trafficCarIDs.Add(CarType.ECT_LORRY);
					trafficCarIDs.Add(CarType.ECT_SEDAN);
					trafficCarIDs.Add(CarType.ECT_FIAT_500);
					trafficCarIDs.Add(CarType.ECT_JEEP);
					trafficCarIDs.Add(CarType.ECT_POLONEZ);
	
					break;
				case EnumGameMode.EGM_TIME_ATTACK:
					trafficCarIDs.Add(CarType.ECT_LORRY);
					trafficCarIDs.Add(CarType.ECT_SEDAN);
					trafficCarIDs.Add(CarType.ECT_FIAT_500);
					trafficCarIDs.Add(CarType.ECT_JEEP);
					trafficCarIDs.Add(CarType.ECT_POLONEZ);
	
					intervalBetweenTraffic = 6;
					break;
				case EnumGameMode.EGM_TRACK_GEN:
					trafficCarIDs.Add(CarType.ECT_LORRY);
					trafficCarIDs.Add(CarType.ECT_SEDAN);
					trafficCarIDs.Add(CarType.ECT_FIAT_500);
					trafficCarIDs.Add(CarType.ECT_JEEP);
					trafficCarIDs.Add(CarType.ECT_POLONEZ);

					// A track with zero traffic density gets a single car when police exist (the
					// police car, since count 0 always matches). With no police it only preloads
					// sounds and adds no cars.
					if (m_gameParams.GetLevelData().GetTrafficDens() == 0)
					{
						if (m_gameParams.GetLevelData().GetPoliceDens() > 0)
						{
							intervalBetweenTraffic = 1;
						}
						else
						{
							intervalBetweenTraffic = 0;

							Car.PreloadSFXForTrackGen();

							return ;
						}
					}
					break;
				default:
					break;
			}

			int intervalBetweenSegments = TIMEATTACK_START_TIME / intervalBetweenTraffic;

			int currSegment = GetPlayerCar().GetCurrentSegmentIdx();

			bool policeAdded = false;

			for (int count = 0; count < intervalBetweenTraffic; ++count)
			{
				Car car;

				if ((checkIntervalBetweenTraffic > 0) && ((count % checkIntervalBetweenTraffic) == 0) && !policeAdded)
				{
					car = new Car(new CarParameters(CarType.ECT_POLICE, "blue", 5000.0f, 450.0f, playerMinSpeed, 0.25f, playerMinSpeed, playerMaxSpeed, 0.0f, 0.0f, 1, 1, 0.0f, CarControlLayout.ECCL_AI, 0.0f), true, CarAIType.ECAT_POLICE, -1, (EnumPoliceCarDensity)m_gameParams.GetLevelData().GetPoliceDens());

					m_policeCars.Add(car);
					policeAdded = true;
				}
				else
				{
					car = new Car(new CarParameters(trafficCarIDs[Globals.s_rnd.Next(trafficCarIDs.Count)], "blue", 2500.0f, 450.0f, playerMinSpeed, 0.25f, playerMinSpeed, playerMaxSpeed, 0.0f, 0.0f, 1, 1, 0.0f, CarControlLayout.ECCL_AI_TRAFFIC, 0.0f), true, CarAIType.ECAT_TRAFFIC);
				}

				List<int> freeLanes = segments[currSegment].GetFreeLanes(-10, -1, 0);

				// In the first 20 segments lanes 0–4 are removed, so cars there only take other
				// free lanes.
				if (currSegment < 20)
				{
					freeLanes.Remove(0);
					freeLanes.Remove(1);
					freeLanes.Remove(2);
					freeLanes.Remove(3);
					freeLanes.Remove(4);
				}

				car.SetLanes(freeLanes[Globals.s_rnd.Next(freeLanes.Count)]);
				car.SetPosition(BasicSegment.GetPositionForLane(m_road.GetSegment((int)car.GetLane(0)).GetRoadKind(), (int)car.GetLane(0)), 0, currSegment * Road.s_roadSegmentLength);

				m_cars.Add(car);

				currSegment += intervalBetweenSegments;
			}
		}

		/// <summary>
		/// Final race grid: two slots. The player enters with id 1 and lands in slot 0; each NPC
		/// enters with id 0 and moves to the first empty slot above it. Both slots are then put on
		/// the same segment in lanes 0 and 2.
		/// </summary>
		private void AddBobg()
		{
			CarParameters data = m_gameParams.GetCarParametersList()[0];

			float defaultSpeed = data.GetMaxSpeed() * m_gameParams.GetLevelData().GetTrafficSpeed();
			float chasingSpeed = data.GetMaxSpeed() * m_gameParams.GetLevelData().GetTrafficSpeed() * 0.9f;

			// When the player's top speed times the decision factor beats the level's enemy top
			// speed, rivals scale from 97% of the player's top speed; otherwise from the level's
			// enemy top speed.
			bool backStepSpeedRacing = data.GetMaxSpeed() * Defines.CAR_SPEED_DECISSION_MULT > m_gameParams.GetLevelData().GetEnemyMaxSpeed();
			float rnd = m_rndPrv.Next(100) / 100.0f;

			float newDefaultSpeedOpponent = data.GetMaxSpeed() * 0.97f;

            float maxSpeedValue = 0.0f;
            float minSpeedValue = 0.0f;

			m_enemies.Clear();

			for (int count = 0; count < 2; ++count)
			{
				m_enemies.Add(null);
			}

			var allCompetitors = Globals.s_saveGame.GetAllCompetitorsList();
			int playerKey = allCompetitors.FindIndex(enemy => enemy.m_playerNameID == -1);
			AddEnemy(allCompetitors[playerKey], 1, data.GetBreakingforce(), data.GetAcceleration(), 0, data.GetTurnDelay(), data.GetMinSpeed(), data.GetMaxSpeed(), data.GetFuelLeft(), data.GetFuelConsumption(), data.GetHandlingFactor(), data.GetSteeringFactor(), data.GetDamage(), 0.0f);

			var npcIDs = m_gameParams.GetLevelData().GetNpc();
			for (int count = 0; (count < npcIDs.Length) && (npcIDs[count] != -1); ++count)
			{
				int vehicleIDInSrc = EnemyDefaultConfigs.FindIDByNameTextLabel((TextLabels)npcIDs[count]);

				var npc = Globals.s_saveGame.GetEnemyByNameId(npcIDs[count], out playerKey);

				rnd = m_rndPrv.Next(100) / 100.0f;

				if (backStepSpeedRacing)
				{
					minSpeedValue = EnemyDefaultConfigs.s_defaultSpeed[vehicleIDInSrc] * newDefaultSpeedOpponent * EnemyDefaultConfigs.s_multiplier[vehicleIDInSrc];
					maxSpeedValue = EnemyDefaultConfigs.s_chasingSpeed[vehicleIDInSrc] * newDefaultSpeedOpponent * EnemyDefaultConfigs.s_multiplier[vehicleIDInSrc];
				}
				else
				{
					minSpeedValue = EnemyDefaultConfigs.s_defaultSpeed[vehicleIDInSrc] * m_gameParams.GetLevelData().GetEnemyMaxSpeed() * EnemyDefaultConfigs.s_multiplier[vehicleIDInSrc];
					maxSpeedValue = EnemyDefaultConfigs.s_chasingSpeed[vehicleIDInSrc] * m_gameParams.GetLevelData().GetEnemyMaxSpeed() * EnemyDefaultConfigs.s_multiplier[vehicleIDInSrc];
				}

				AddEnemy(npc, 0, data.GetBreakingforce(), data.GetAcceleration(), 0.0f, data.GetTurnDelay(), minSpeedValue, maxSpeedValue, data.GetFuelLeft(), 0.0f, data.GetHandlingFactor(), data.GetSteeringFactor(), 0.0f, 0.0f);
			}

			int sectionIdx = Road.s_startingSectionLength - 2;
			for (int count = 0; count < m_enemies.Count; ++count)
			{
				var currentOpponent = m_enemies[count];

				if ((count % 2) == 0)
				{
					currentOpponent.SetLanes(0);
				}
				else
				{
					currentOpponent.SetLanes(2);
				}

				currentOpponent.SetPosition(BasicSegment.GetPositionForLane(m_road.GetSegment((int)currentOpponent.GetLane(0)).GetRoadKind(), (int)currentOpponent.GetLane(0)), 0, sectionIdx * Road.s_roadSegmentLength);
				currentOpponent.SetCurrentSegmentIdx(sectionIdx);

				if (currentOpponent.GetOwnerId() != -20)
				{
					// Non-player slots get a start boost of 1 + 0.4 × (1 − i/n) lasting 8 + (n −
					// i)/2 s. With two slots: 1.4 for 9 s in slot 0, 1.2 for 8.5 s in slot 1.
					currentOpponent.GetCarParams().SetAccelerationBoost(1.0f + 0.4f * (1 - ((float)count / (float)m_enemies.Count)));
					currentOpponent.GetCarParams().SetAccelerationBoostTime(8.0f + ((m_enemies.Count - count) / 2.0f));
				}
			}
		}

		/// <summary>
		/// Career grid of ten slots. The player goes in at its competitor-list index, named NPCs at
		/// their save-game index, and empty slots get random fillers. All are then lined up,
		/// accelerations tuned, and a few rivals get a tyreburn delay.
		/// </summary>
		private void AddEnemies()
		{
			CarParameters data = m_gameParams.GetCarParametersList()[0];

			float defaultSpeed = data.GetMaxSpeed() * m_gameParams.GetLevelData().GetTrafficSpeed();
			float chasingSpeed = data.GetMaxSpeed() * m_gameParams.GetLevelData().GetTrafficSpeed() * 0.9f;

			bool backStepSpeedRacing = data.GetMaxSpeed() * Defines.CAR_SPEED_DECISSION_MULT > m_gameParams.GetLevelData().GetEnemyMaxSpeed();
			float rnd = m_rndPrv.Next(100) / 100.0f;

			float newDefaultSpeedOpponent = data.GetMaxSpeed() * 0.97f;

			float minSpeedValue = 0.0f;
			float maxSpeedValue = 0.0f;
			float globalRandomSpeed = 0.0f;

			m_enemies.Clear();

			for (int count = 0; count < 10; ++count)
			{
				m_enemies.Add(null);
			}

			var allCompetitors = Globals.s_saveGame.GetAllCompetitorsList();
			int playerKey = allCompetitors.FindIndex(enemy => enemy.m_playerNameID == -1);
			AddEnemy(allCompetitors[playerKey], playerKey, data.GetBreakingforce(), data.GetAcceleration(), 0.0f, data.GetTurnDelay(), data.GetMinSpeed(), data.GetMaxSpeed(), data.GetFuelLeft(), data.GetFuelConsumption(), data.GetHandlingFactor(), data.GetSteeringFactor(), data.GetDamage(), 0.0f);

			var npcIDs = m_gameParams.GetLevelData().GetNpc();
			for (int count = 0; (count < npcIDs.Length) && (npcIDs[count] != -1); ++count)
			{
				int vehicleIDInSrc = EnemyDefaultConfigs.FindIDByNameTextLabel((TextLabels)npcIDs[count]);

				var npc = Globals.s_saveGame.GetEnemyByNameId(npcIDs[count], out playerKey);

				rnd = m_rndPrv.Next(100) / 100.0f;

				if (backStepSpeedRacing)
				{
                    minSpeedValue = EnemyDefaultConfigs.s_defaultSpeed[vehicleIDInSrc] * newDefaultSpeedOpponent * EnemyDefaultConfigs.s_multiplier[vehicleIDInSrc];
					maxSpeedValue = EnemyDefaultConfigs.s_chasingSpeed[vehicleIDInSrc] * newDefaultSpeedOpponent * EnemyDefaultConfigs.s_multiplier[vehicleIDInSrc];
				}
				else
				{
					minSpeedValue = EnemyDefaultConfigs.s_defaultSpeed[vehicleIDInSrc] * m_gameParams.GetLevelData().GetEnemyMaxSpeed() * EnemyDefaultConfigs.s_multiplier[vehicleIDInSrc];
					maxSpeedValue = EnemyDefaultConfigs.s_chasingSpeed[vehicleIDInSrc] * m_gameParams.GetLevelData().GetEnemyMaxSpeed() * EnemyDefaultConfigs.s_multiplier[vehicleIDInSrc];
				}

				AddEnemy(npc, playerKey, data.GetBreakingforce(), data.GetAcceleration(), 0.0f, data.GetTurnDelay(), minSpeedValue, maxSpeedValue, data.GetFuelLeft(), 0.0f, data.GetHandlingFactor(), data.GetSteeringFactor(), 0.0f, 0.0f);
			}

			for (int count = 0; count < m_enemies.Count; ++count)
			{
				if (m_enemies[count] == null)
				{
					EnemyStruct fillerEnemy = new EnemyStruct();

					fillerEnemy.m_playerNameID = -2;

					rnd = m_rndPrv.Next(100) / 100.0f;

					if (backStepSpeedRacing)
					{
						// Filler speed is a random point in the level's enemy speed range. With
						// the player-based scale it counts down from 97% of the player's top speed
						// instead of up from the minimum.
						globalRandomSpeed = newDefaultSpeedOpponent - (m_gameParams.GetLevelData().GetEnemyMaxSpeed() - m_gameParams.GetLevelData().GetEnemyMinSpeed()) * rnd;
					}
					else
					{
						globalRandomSpeed = m_gameParams.GetLevelData().GetEnemyMinSpeed() + (m_gameParams.GetLevelData().GetEnemyMaxSpeed() - m_gameParams.GetLevelData().GetEnemyMinSpeed()) * rnd;
					}

					minSpeedValue = globalRandomSpeed * m_gameParams.GetLevelData().GetEnemyMinSpeed();
					maxSpeedValue = globalRandomSpeed * m_gameParams.GetLevelData().GetEnemyRacingSpeed();

					AddEnemy(fillerEnemy, count, data.GetBreakingforce(), data.GetAcceleration(), 0.0f, data.GetTurnDelay(), minSpeedValue, maxSpeedValue, data.GetFuelLeft(), 0.0f, data.GetHandlingFactor(), data.GetSteeringFactor(), 0.0f, 0.0f);
				}
			}

			float ai_acceleration_multiplier = 0.35f;

            // Rows step back 1.5 segments per slot and are cast to int. For example, with a start
            // length of 30 the sections are 28, 26, 25, 23, 22, and so on, alternating lanes 0 and
            // 2.
            float sectionIdx = Road.s_startingSectionLength - 2;
            for (int count = 0; count < m_enemies.Count; ++count)
			{
				var currentOpponent = m_enemies[count];

				if ((count % 2) == 0)
				{
					currentOpponent.SetLanes(0);
				}
				else
				{
					currentOpponent.SetLanes(2);
				}

				currentOpponent.SetPosition(BasicSegment.GetPositionForLane(m_road.GetSegment((int)currentOpponent.GetLane(0)).GetRoadKind(), (int)currentOpponent.GetLane(0)), 0, sectionIdx * Road.s_roadSegmentLength);
				currentOpponent.SetCurrentSegmentIdx((int)sectionIdx);

				sectionIdx = sectionIdx - 1.5f;

				if (currentOpponent.GetOwnerId() != -20)
				{
					// Rival acceleration is scaled by 0.35 + 0.6 × (1 − i/10), so slot 0 gets
					// ×0.95 and slot 9 gets ×0.41. The boost is 1 + 0.3 × (1 − i/10) for 7 s.
					currentOpponent.GetCarParams().SetAcceleration(currentOpponent.GetCarParams().GetAcceleration() * (ai_acceleration_multiplier + 0.6f * (1 - ((float)count / (float)m_enemies.Count))));
					currentOpponent.GetCarParams().SetAccelerationBoost(1.0f + 0.3f * (1 - ((float)count / (float)m_enemies.Count)));
					currentOpponent.GetCarParams().SetAccelerationBoostTime(7);
				}
			}

			int tyreburnCounter = 3;
			// Races below 6 delay three rivals' tyreburn, below 12 two, and below 18 one. Each
			// gets 1–2 s. The candidate loop stops before slot 0, so slot 0 is never picked.
			if (m_gameParams.GetSelectedRace() < 18)
			{
                List<Car> enemiesForDelay = new List<Car>();
                // first races - 3 fire
                if (m_gameParams.GetSelectedRace() < 6)
				{
					tyreburnCounter = 3;
				}
				else if (m_gameParams.GetSelectedRace() < 12)
				{
					tyreburnCounter = 2;
				}
				else if (m_gameParams.GetSelectedRace() < 18)
				{
					tyreburnCounter = 1;
				}

				for (int count = m_enemies.Count - 1; count > 0; --count)
				{
					var car = m_enemies[count];

					if (car.GetOwnerId() != -20)
					{
						enemiesForDelay.Add(car);
					}
				}
				for (; tyreburnCounter > 0; --tyreburnCounter)
				{
					var carForDelay = enemiesForDelay[m_rndPrv.Next() % enemiesForDelay.Count];

					carForDelay.GetCarParams().SetTyreburnDelay(1.0f + (float)m_rndPrv.NextDouble());

					// remove this lad so he won't be used second time
					enemiesForDelay.Remove(carForDelay);
				}
			}

			allCompetitors.Clear();
		}

		public List<Car> GetEnemies()
		{
			return m_enemies;
		}

		/// <summary>
		/// Career time counts only after the countdown reaches 0, which is one second after the
		/// cars are released.
		/// </summary>
		private void GameplayCareerUpdate(float dt)
		{
			if (m_startTimer <= 0.0f)
			{
				m_time += dt;
			}
		}

		private void GameplayTimeattackUpdate(float dt)
		{
			if ((m_startTimer <= 0.0f) && (m_timeLeft > 0))
			{
				m_time += dt;
				// Score grows by speed/100 per second; for example, 1 s at speed 150 adds 1.5
				// points.
				m_score += dt * (s_currentPlayer.GetCarParams().GetCurrentSpeed() / 100.0f);
	
				m_timeLeftUpdateTrigger += dt;
				m_timeUpdateTrigger += dt;
				m_scoreUpdateTrigger += dt;

				if (m_timeLeftUpdateTrigger > TIME_LEFT_UPDATE_PERIOD)
				{
					m_timeLeftUpdateTrigger = 0.0f;

					if (m_timeLeft > 0)
					{
						--m_timeLeft;

						m_hud.UpdateTimeLeft(m_timeLeft);

						// At 0 the final beep plays and time and score are pushed to the HUD at
						// once. Values 1–4 play the tick instead.
						if (m_timeLeft == 0)
						{
							m_scoreUpdateTrigger = 0.0f;

							m_hud.UpdateTime(m_time);
							m_hud.UpdateScore((int)m_score);
							
							Globals.s_soundManager.PlaySfx(m_countFinalSfx);
						}
						else if (m_timeLeft < 5)
						{
							Globals.s_soundManager.PlaySfx(m_countSfx);
						}

						// Blinking starts below 5 and stops above 5; at exactly 5 it is left as it
						// is.
						if (m_timeLeft < 5 && !m_hud.IsTimeLeftBlinking())
						{
							m_hud.StartTimeLeftBlink();
						}
						else if (m_timeLeft > 5 && m_hud.IsTimeLeftBlinking())
						{
							m_hud.StopTimeLeftBlink();
						}
					}
				}

				if (m_timeUpdateTrigger > TIME_UPDATE_PERIOD)
				{
					m_timeUpdateTrigger = 0.0f;

					m_hud.UpdateTime(m_time);

					if (m_timeLeft < 5 && m_hud.IsTimeLeftBlinking())
					{
						m_hud.UpdateTimeLeftBlink();
					}
				}

				if (m_scoreUpdateTrigger > TIME_SCORE_UPDATE_PERIOD)
				{
					m_scoreUpdateTrigger = 0.0f;

					m_hud.UpdateScore((int)m_score);
				}
			}
		}

		private void GameplayGenUpdate(float dt)
		{
			if (m_startTimer <= 0.0f)
			{
				if (m_players[0].GetCarParams().GetCarState() != CarState.ECS_CAREER_END)
				{
					m_time += dt;

					m_timeUpdateTrigger += dt;

					if (m_timeUpdateTrigger > TIME_UPDATE_PERIOD)
					{
						m_timeUpdateTrigger = 0.0f;

						m_hud.UpdateTime(m_time);
					}
				}
				else
				{
					// After the finish state the time is pushed once. The trigger is set to -2 as
					// a marker, since this branch never adds dt to it.
					if (m_timeUpdateTrigger > -1.0f)
					{
						m_hud.UpdateTime(m_time);

						m_timeUpdateTrigger = -2.0f;
					}
				}
			}
		}

		public bool IsPoliceActive()
		{
			return m_policeCars.Count > 0;
		}

		/// <summary>
		/// Picks the police car with the smallest absolute AI distance to the player. It returns
		/// null when there is none, or when every distance is at least 10000.
		/// </summary>
		public Car FindClosestPoliceCar()
		{
			Car currentPoliceCar = null;
			Car closestPoliceCar = null;

			int tempdistanceToPlayer;
			int distanceToPlayer = 10000;

			for (int count = 0; count < m_policeCars.Count; ++count)
			{
				currentPoliceCar = m_policeCars[count];

				tempdistanceToPlayer = currentPoliceCar.GetAi().GetDistanceToPlayer();
				if (Math.Abs(tempdistanceToPlayer) < Math.Abs(distanceToPlayer))
				{
					distanceToPlayer = tempdistanceToPlayer;
					closestPoliceCar = currentPoliceCar;
				}
			}

			return closestPoliceCar;
		}

		/// <summary>
		/// Returns the first police car whose stop target is this car, or null.
		/// </summary>
		public Car FindPoliceChasingGivenCar(Car target)
		{
			Car polCar = null;

			for (int count = 0; count < m_policeCars.Count; ++count)
			{
				polCar = m_policeCars[count];

				if (((CarPoliceAI)polCar.GetAi()).GetCarToStop() == target)
				{
					return polCar;
				}
			}

			return null;
		}

		public void OnPauseMenuOpened()
		{
			PauseUnpause();
		}

		/// <summary>
		/// After a finish the race stays paused. A pending interruption is cleared first, and then
		/// the pause toggles.
		/// </summary>
		public void OnPauseMenuClosed()
		{
			if (m_interruptReason == EInkPressAction.EIPA_RACE_FINISH ||
				m_interruptReason == EInkPressAction.EIPA_TIMEATTACK_FINISH ||
				m_interruptReason == EInkPressAction.EIPA_TIMEATTACK_FINISH_LAST_SEGMENT ||
				m_interruptReason == EInkPressAction.EIPA_LEVELEDITOR_FINISH)
			{
				return ;
			}

			if (m_interruptReason != EInkPressAction.EIPA_UNKNOWN)
			{
				RaceInterruptionHandled(m_interruptReason);
			}

			PauseUnpause();
		}

		/// <summary>
		/// Records the reason and forces a pause without the menu. Fuel and wreck interruptions
		/// also set police to the pay state and stop the HUD catch progress. Once the sliding text
		/// ends, the same action is dispatched as a button event.
		/// </summary>
		public void OnRaceInterrupted(EInkPressAction pressAction)
		{
			m_interruptReason = pressAction;

			PauseUnpause(true, true, false);

			switch (pressAction)
			{
				case EInkPressAction.EIPA_RACE_OUT_OF_FUEL:
					for (int count = 0; count < m_policeCars.Count; ++count)
					{
						((CarPoliceAI)m_policeCars[count].GetAi()).SetPoliceState(CarPoliceAI.EnumPoliceState.EPS_TRAFFIC_PAY);
					}

					m_hud.ForceStopCatchProgress();

					m_slidingTexts.SlideText(SlidingTexts.SlidingTextType.STS_OUT_OF_FUEL, () =>
					{
						EInkPressAction action = pressAction;
						Globals.s_eventManager.DispatchEvent(new ButtonEvent(action, 0, false));
						return null;
					});

					break;
				case EInkPressAction.EIPA_RACE_CAR_WRECKED:
					for (int count = 0; count < m_policeCars.Count; ++count)
					{
						((CarPoliceAI)m_policeCars[count].GetAi()).SetPoliceState(CarPoliceAI.EnumPoliceState.EPS_TRAFFIC_PAY);
					}

                    m_hud.ForceStopCatchProgress();

                    m_slidingTexts.SlideText(SlidingTexts.SlidingTextType.STS_CAR_WRECKED, () =>
					{
						EInkPressAction action = pressAction;
						Globals.s_eventManager.DispatchEvent(new ButtonEvent(action, 0, false));
						return null;
					});

					break;
				case EInkPressAction.EIPA_RACE_TICKET_PAY:

					m_slidingTexts.SlideText(SlidingTexts.SlidingTextType.STS_BUSTED, () =>
					{
						EInkPressAction action = pressAction;
						Globals.s_eventManager.DispatchEvent(new ButtonEvent(action, 0, false));
						return null;
					});

					break;
				case EInkPressAction.EIPA_RACE_TICKET_EDITOR:

					m_slidingTexts.SlideText(SlidingTexts.SlidingTextType.STS_BUSTED, () =>
					{
						EInkPressAction action = pressAction;
						Globals.s_eventManager.DispatchEvent(new ButtonEvent(action, 0, false));
						return null;
					});

					break;
			}

		}

		/// <summary>
		/// Fuel and wreck resume the race here. Tickets only set police to the pay state, and
		/// HandleEvent decides on resuming. Every path clears the reason.
		/// </summary>
		public void RaceInterruptionHandled(EInkPressAction pressAction)
		{
			switch (pressAction)
			{
				case EInkPressAction.EIPA_RACE_OUT_OF_FUEL:
					PauseUnpause(true, false, false);

					break;
				case EInkPressAction.EIPA_RACE_CAR_WRECKED:
					PauseUnpause(true, false, false);

					break;
				case EInkPressAction.EIPA_RACE_TICKET_PAY:
					for (int count = 0; count < m_policeCars.Count; ++count)
					{
						((CarPoliceAI)m_policeCars[count].GetAi()).SetPoliceState(CarPoliceAI.EnumPoliceState.EPS_TRAFFIC_PAY);
					}

					break;
				case EInkPressAction.EIPA_RACE_TICKET_EDITOR:
					for (int count = 0; count < m_policeCars.Count; ++count)
					{
						((CarPoliceAI)m_policeCars[ count ].GetAi()).SetPoliceState(CarPoliceAI.EnumPoliceState.EPS_TRAFFIC_PAY);
					}

					break;
			}

			m_interruptReason = EInkPressAction.EIPA_UNKNOWN;
		}

		/// <summary>
		/// Records the finish and pauses without the menu. It marks the car state as handled so
		/// OnRaceQuit does not save it again, then shows the finish text and dispatches the action
		/// when the text ends.
		/// </summary>
		public void OnRaceFinished(EInkPressAction pressAction)
		{
			m_interruptReason = pressAction;

			PauseUnpause(true, true, false);

			m_carStateUpdated = true;

			switch (pressAction)
			{
				case EInkPressAction.EIPA_RACE_FINISH:
					m_slidingTexts.SlideText(SlidingTexts.SlidingTextType.STS_RACE_FINISHED, () =>
					{
                        for (int count = 0; count < m_policeCars.Count; ++count)
                        {
                            ((CarPoliceAI)m_policeCars[count].GetAi()).SetPoliceState(CarPoliceAI.EnumPoliceState.EPS_RACE_FINISHED);
                        }

                        EInkPressAction action = pressAction;
						Globals.s_eventManager.DispatchEvent(new ButtonEvent(action, 0, false));
						return null;
					});

					break;
				case EInkPressAction.EIPA_TIMEATTACK_FINISH:
					// Out of time chains two texts: the out-of-time text, then game over, then the
					// dispatch.
					m_slidingTexts.SlideText(SlidingTexts.SlidingTextType.STS_OUT_OF_TIME, () =>
					{

						m_slidingTexts.SlideText(SlidingTexts.SlidingTextType.STS_GAME_OVER, () =>
						{
							EInkPressAction action = pressAction;
							Globals.s_eventManager.DispatchEvent(new ButtonEvent(action, 0, false));
							return null;
						});
						return null;
                    });

				        break;
				case EInkPressAction.EIPA_TIMEATTACK_FINISH_LAST_SEGMENT:
					m_slidingTexts.SlideText(SlidingTexts.SlidingTextType.STS_GAME_OVER, () =>
                    {

						EInkPressAction action = pressAction;
						Globals.s_eventManager.DispatchEvent(new ButtonEvent(action, 0, false));
						return null;
					});

                    break;
				case EInkPressAction.EIPA_LEVELEDITOR_FINISH:
					m_slidingTexts.SlideText(SlidingTexts.SlidingTextType.STS_RACE_FINISHED, () =>
					{
                        for (int count = 0; count < m_policeCars.Count; ++count)
                        {
                            ((CarPoliceAI)m_policeCars[count].GetAi()).SetPoliceState(CarPoliceAI.EnumPoliceState.EPS_RACE_FINISHED);
                        }


                        EInkPressAction action = pressAction;
						Globals.s_eventManager.DispatchEvent(new ButtonEvent(action, 0, false));
						return null;
					});

					break;
				case EInkPressAction.EIPA_LEVELEDITOR_PLAY:
					break;
			}
		}

		/// <summary>
		/// Restores cash spent during the race, then ends this state and asks the game manager for
		/// a new game state.
		/// </summary>
		public void OnRaceRestart()
		{
			Globals.s_dataController.RestoreCashSpentIngame();
			m_screenStack.ClearAll();
			OnSetState(EStateState.ESS_ENDED);
			Globals.s_gameManager.OnSetState(BJ_States.EBJ_GAME);
		}

		/// <summary>
		/// Updates save data according to how the race ended, settles cash (kept only for a
		/// finished race), announces the race end, then ends this state.
		/// </summary>
		public void OnRaceQuit(bool isInterrupted)
		{
			if (isInterrupted)
			{
				OnRaceQuitInterrupted();
			}
			else
			{
				OnRaceQuitFinished();
			}

			if (!m_carStateUpdated)
			{
				Globals.s_dataController.UpdateSelectedCarStateAfterRace(m_players[0]);
			}

			Globals.s_dataController.ClearCashSpentIngame(!isInterrupted);
			m_interruptReason = EInkPressAction.EIPA_UNKNOWN;

			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_RACE_END, new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_RACE_CAREER));
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_HUD_MISSION, new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_RACE_CAREER));

			m_screenStack.ClearAll();
			OnSetState(EStateState.ESS_ENDED);
		}

		public void OnRaceQuitFinished()
		{
			Globals.s_dataController.UpdatePlayerDataOnGamePlayEnd();
		}

		public void OnRaceQuitInterrupted()
		{
			// Only career counts a quit as a failed race and clears mission progress.
			if (m_gameMode == EnumGameMode.EGM_CAREER)
			{
				Globals.s_dataController.UpdateFailedRace();
				Globals.s_missionController.ClearAfterRace();
				Globals.s_dataController.UpdatePlayerDataOnGamePlayEnd();
			}
		}

		public bool IsRaceFinished()
		{
			return (m_interruptReason == EInkPressAction.EIPA_RACE_FINISH ||
					m_interruptReason == EInkPressAction.EIPA_TIMEATTACK_FINISH ||
					m_interruptReason == EInkPressAction.EIPA_TIMEATTACK_FINISH_LAST_SEGMENT ||
					m_interruptReason == EInkPressAction.EIPA_LEVELEDITOR_FINISH);
		}

		/// <summary>
		/// All three end methods share CheckEndOfRaceReason, which branches on m_gameMode itself.
		/// </summary>
		private EnumEndOfRaceReason IsGameplayCareerEnd()
		{
			return CheckEndOfRaceReason();
		}

		private EnumEndOfRaceReason IsGameplayTimeattackEnd()
		{
			return CheckEndOfRaceReason();
		}

		private EnumEndOfRaceReason IsGameplayGenEnd()
		{
			return CheckEndOfRaceReason();
		}

		delegate void GameplayUpdate(float dt);

		delegate EnumEndOfRaceReason IsEndMethod();

		/// <summary>
		/// Adds a left transition curve, records turn 0 (left) at the current turn count, then sets
		/// the owed segment total. AddTurnRight records 1.
		/// </summary>
		public void AddTurnLeft()
		{
			m_basicRoadFactory.AddTransitionCurve(3, 3, 0.0f, EnumCurveDirection.ECD_LEFT);
			m_timeattackData.SetTurn(m_timeattackData.m_lastSegment, 0);
			
			SegmentsToGenerate();
		}

		public void AddTurnRight()
		{
			m_basicRoadFactory.AddTransitionCurve(3, 3, 0.0f, EnumCurveDirection.ECD_RIGHT);
			m_timeattackData.SetTurn(m_timeattackData.m_lastSegment, 1);

			SegmentsToGenerate();
		}
		
		/// <summary>
		/// Takes the segments passed since the starting section and re-reads the grown road length
		/// for GetRoadLength.
		/// </summary>
		public void UpdateRoadPassedInTimeAttack()
		{
			m_roadPassedInTimeAttack = m_players[0].GetCurrentSegmentIdx() - m_basicRoadFactory.GetStartLength();
			m_roadLength = m_road.GetLength(false);
		}

		/// <summary>
		/// Starts a background transition: the current theme is kept as the last theme and set to
		/// interstitial, and the next theme's layers are parked off screen on the turn side. The X
		/// offset is ±((width + screen width)/2 + 150); for example, width 1600 on a 1280 screen
		/// gives ±1590.
		/// </summary>
		public void SetTransitionTheme(EnumTurnDirection direction)
		{
			m_lastTheme = m_currentTheme;
			m_currentTheme = EnumSegmentScheme.ESS_INTERSTITIAL;

			m_themeTransition = true;
			m_transitionDirection = direction;

			BackgroundLayer[] newBgs = null;

			m_nextTheme = (EnumSegmentScheme)m_basicRoadFactory.GetNextTheme();

			switch (direction)
			{
				case EnumTurnDirection.ETD_LEFT:
					switch (m_nextTheme)
					{
						case EnumSegmentScheme.ESS_MEADOW:
							newBgs = m_bgMeadow;
							break;
						case EnumSegmentScheme.ESS_SEASIDE:
							newBgs = m_bgSeaside;
							break;
						case EnumSegmentScheme.ESS_DESERT:
							newBgs = m_bgDesert;
							break;
						case EnumSegmentScheme.ESS_MOUNTAINS:
							newBgs = m_bgMountains;
							break;
						case EnumSegmentScheme.ESS_FOREST:
							newBgs = m_bgForest;
							break;
                        case EnumSegmentScheme.ESS_RESORT:
							newBgs = m_bgResort;
							break;
						case EnumSegmentScheme.ESS_ANCIENT:
							newBgs = m_bgAncient;
							break;
						case EnumSegmentScheme.ESS_NIGHT_CITY:
							newBgs = m_bgNightCity;
							break;
					}
					m_spareBgs = newBgs;

					for (int count = 0; count < newBgs.Length; count++)
					{
						newBgs[count].SetXOffsetByForce(-((newBgs[count].GetWidth() + Globals.s_screenDefaultResolutionWidth) / 2.0f) - 150.0f); // that 150.0f is offset value between screen and bgs
					}
					break;
				case EnumTurnDirection.ETD_RIGHT:
					switch (m_nextTheme)
					{
						case EnumSegmentScheme.ESS_MEADOW:
							newBgs = m_bgMeadow;
							break;
						case EnumSegmentScheme.ESS_SEASIDE:
							newBgs = m_bgSeaside;
							break;
						case EnumSegmentScheme.ESS_DESERT:
							newBgs = m_bgDesert;
							break;
						case EnumSegmentScheme.ESS_MOUNTAINS:
							newBgs = m_bgMountains;
							break;
						case EnumSegmentScheme.ESS_FOREST:
							newBgs = m_bgForest;
							break;
						case EnumSegmentScheme.ESS_RESORT:
							newBgs = m_bgResort;
							break;
						case EnumSegmentScheme.ESS_ANCIENT:
							newBgs = m_bgAncient;
							break;
						case EnumSegmentScheme.ESS_NIGHT_CITY:
							newBgs = m_bgNightCity;
							break;
					}
					m_spareBgs = newBgs;

					for (int count = 0; count != newBgs.Length; ++count)
					{
						newBgs[count].SetXOffsetByForce((newBgs[count].GetWidth() + Globals.s_screenDefaultResolutionWidth) / 2.0f + 150.0f);  // that 150.0f is offset value between screen and bgs
					}
					break;
			}
		}

		public bool IsThemeTransition()
		{
			return m_themeTransition;
		}

		public Hud GetHud()
		{
			return m_hud;
		}

		/// <summary>
		/// Writes the truncated score and elapsed time into the record before returning it.
		/// </summary>
		public RoadStruct GetTimeAttackData()
		{
			m_timeattackData.SetPoints((int)m_score);
			m_timeattackData.SetCurrentTime((int)m_time);

			return m_timeattackData;
		}

		public float GetLevelEditorTime()
		{
			return m_time;
		}
	}
}
