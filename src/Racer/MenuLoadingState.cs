/*
 * Drives the loading screen shown before the menu. Each update advances a three-image loading
 * animation and calls LoadData, which runs one numbered loading step. After one second the screen
 * switches from the logos to the splash image, with the animation drawn over it. LoadData is a
 * step counter over a switch, so the loads are spread one case per update, and the empty cases are
 * updates that load nothing. Finishing needs two things: the counter must reach 100, which step 50
 * arranges, and the save-game callback started in step 0 must have set m_allowEndOfLoad.
 * Initialize must run before the first update or render, since it builds the screens and the image
 * list those methods index.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using GameEngine.Engine;
using GameEngine.Racer.Components;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Level;
using GameEngine.Racer.Events;
using GameEngine.Racer.MockingGames;
using GameEngine.Engine.input;

namespace GameEngine.Racer
{

	internal class MenuLoadingState : State, IPadHandler
	{
		public MenuLoadingState() : base()
		{
		}
		public override void RegisterHandlers()
		{
		}

		public override void UnregisterHandlers()
		{
		}

		/// <summary>
		/// Only the handlers are unregistered here; nothing that LoadData loaded or assigned to
		/// globals is released.
		/// </summary>
		public override void Deinitialize()
		{
			UnregisterHandlers();
		}

		public override void Initialize()
		{ 
			RegisterHandlers();

			m_totalSteps = 20;
			m_currentStep = 0;

			m_frameTime = 0.0f;
			m_currentFrame = 0;

			// Index 0 is the logo screen and index 1 the splash image; m_logoID picks which one
			// OnRender draws, starting at the logos.
			m_screens = new SVGParser[2];
			m_logoID = 0;
			m_logoTime = 0.0f;

			m_screens[0] = Globals.s_compLoader.GetScreen(ScreenEnum.SE_SPLASH_LOGOS); 		
			m_screens[1] = Globals.s_compLoader.GetScreen(ScreenEnum.SE_SPLASH_IMAGE);
			// The animation cycles through these three images in the order they are added, and
			// OnUpdate wraps m_currentFrame at the list's count.
			m_loadingImgs.Add(ResourceManager.GetInstance().GetImage("loading_1.png"));
			m_loadingImgs.Add(ResourceManager.GetInstance().GetImage("loading_2.png"));
			m_loadingImgs.Add(ResourceManager.GetInstance().GetImage("loading_3.png"));

			// OnUpdate counts logo time only while the state is ESS_WORKING, and sets ESS_ENDED
			// once loading has finished.
			m_currentState = EStateState.ESS_WORKING;
		}

		public override void Loading()
		{
		}

		public override void OnFocus()
		{
		}

		public override void OnKeyHold(Keys key)
		{
		}

		public override void OnKeyPressed(Keys key)
		{
		}

		public override void OnKeyReleased(Keys key)
		{
		}
        public override bool OnTouch(TouchEvent touchEvent)
        {
            return false;
        }

        public override bool OnMove(TouchEvent touchEvent)
        {
            return false;
        }

        public override bool OnRelease(TouchEvent touchEvent)
        {
            return false;
        }


		public override void OnRender()
		{	
			// The chosen screen is drawn first, so the loading image lands on top of it.
			m_screens[m_logoID].OnRenderTest(0.0f, 0.0f);
			if (m_logoID >= 1)
			{
				Image img = m_loadingImgs.ElementAt(m_currentFrame);

				// The image is anchored near the bottom-right corner, set back by a quarter of its
				// width beyond its size and by 15% of its height beyond its size; for example,
				// with a default width of 1920 and an image 100 wide, posX is 1920 - 125 = 1795.
				int posX = (int)((Globals.s_screenDefaultResolutionWidth) - (img.GetWidth() * 1.25f));
				int posY = (int)(((int)Globals.s_screenDefaultResolutionHeight) - (img.GetHeight() * 1.15f));

				// A positive m_xOffsetPerTwo adds nothing; a zero or negative value is divided by
				// m_realYToDefaultY and added to posX, moving the image left by that amount.
				img.OnRender(posX + ((Globals.s_currentScreen.m_xOffsetPerTwo > 0.0f) ? 0.0f : (Globals.s_currentScreen.m_xOffsetPerTwo / Globals.s_currentScreen.m_realYToDefaultY)), posY, true);
			}
		}

		public override void OnSetState(EStateState newState)
		{
		}

		public override void OnUpdate(float dt)
		{
			// At most one frame advances per update, and the leftover time is kept: with dt 0.05,
			// m_frameTime becomes 0.05, passes 0.033, drops to 0.017, and the frame moves on,
			// wrapping from 2 back to 0 with three images.
			m_frameTime += dt;
			if (m_frameTime > 33.0f/1000.0f)//cap 30 fps
			{
				m_frameTime -= 33.0f/1000.0f;
				if (++m_currentFrame >= m_loadingImgs.Count)
				{
					m_currentFrame = 0;
				}
			}

			// One loading step runs per update whatever the frame time, so the number of steps,
			// not elapsed time, sets how many updates loading takes.
			LoadData();
			if (m_currentState == EStateState.ESS_WORKING)
			{
				m_logoTime += dt;
				// After one second of summed dt the splash image replaces the logos; this does not
				// wait for any loading step.
				if (m_logoTime > 1.0f)
				{
				    m_logoID = 1;
				}
			}
		    // Trace: step 50 runs on the 51st update and sets the counter to 99. The 52nd update
		    // falls to default and leaves the counter at 100, so that is the earliest update that
		    // can finish, and only if OnSaveLoadEnd has already run.
		    if (m_currentStep >= 100 &&	m_allowEndOfLoad)
		    {
                Globals.s_dataController.DispatchProfilesDataUpdate();//teraz bo przed tym nie byl jeszcze zaladowany job manager
                Globals.s_mockingGamesManager = new MockingGamesManager();
                m_currentState = EStateState.ESS_ENDED;
            }
		}

        /// <summary>
        /// Set only by OnSaveLoadEnd, so the state cannot end before the save game reports its load
        /// as done, however many steps have run.
        /// </summary>
        private bool m_allowEndOfLoad = false;

		private List<Image> m_loadingImgs = new List<Image>();
		private float m_frameTime;
		private int m_currentFrame;

        /// <summary>
        /// Index of the next LoadData case; it is post-incremented in the switch, so while a case
        /// runs it already holds the following step.
        /// </summary>
        private int m_currentStep;
        private int m_totalSteps ;
        private SVGParser[] m_screens;
		private float m_logoTime;
		/// <summary>
		/// 0 shows the logos; 1 shows the splash image with the loading animation.
		/// </summary>
		private int m_logoID;
		private int m_loadingMsx;

        /// <summary>
        /// Runs exactly one case per call, chosen by the counter's value before the increment;
        /// values past 50 fall to default and only keep counting up.
        /// </summary>
        public void LoadData()
        {
            switch (m_currentStep++)
            {
                case 0://saveGame
                    {
                        // The save-game load starts here with OnSaveLoadEnd as its callback. The
                        // later steps go on without waiting for it; the end check in OnUpdate is
                        // what waits.
                        ResourceManager.GetInstance().LoadAtlas("menu2");
                        ResourceManager.GetInstance().ReplacePath("menu2/", "menu/");
                        Globals.s_saveGame.LoadData(1, OnSaveLoadEnd);
                        System.GC.Collect();
                    }
                    break;
                case 1:
                    break;
                case 2://obstacles
                    {
                        ResourceManager.GetInstance().LoadAtlas("tracks/obstacle");
                        ResourceManager.GetInstance().LoadAtlas("tracks/obstacle_2");
                        ResourceManager.GetInstance().LoadAtlas("other");
                    }
                    break;
                case 3:
                    break;
                case 4:
                    {
                        ResourceManager.GetInstance().LoadAtlas("cars/others");
                    }
                    break;
                case 5:
                    break;
                case 6:
                    {
                        System.GC.Collect();
                        ResourceManager.GetInstance().LoadAtlas("tracks/tracks_day");
                    }
                    break;
                case 7:
                    break;
                case 8:
                    Globals.s_cashSfx = Globals.s_soundManager.LoadSfx("snd/sfx/cash");
                    Globals.s_repairSfx = Globals.s_soundManager.LoadSfx("snd/sfx/car_fixing");
                    break;
                case 9:
                    break;
                case 10:
                    break;
                case 11:
                    break;
                case 12:
                    // Steps 12, 16 and 18 call ReplacePath for each obstacle folder prefix; they
                    // run after the obstacle and track atlases of steps 2 and 6 have loaded.
                    ResourceManager.GetInstance().ReplacePath("tracks_day/anicent_obstacle/", "");

                    ResourceManager.GetInstance().ReplacePath("tracks_day/desert_obstacle/", "");

                    ResourceManager.GetInstance().ReplacePath("tracks_day/final_obstacle/", "");
                    ResourceManager.GetInstance().ReplacePath("tracks_day/forest_obstacle/", "");
                    ResourceManager.GetInstance().ReplacePath("tracks_day/meadow_obstacle/", "");

                    ResourceManager.GetInstance().ReplacePath("tracks_day/mountains_obstacle/", "");
                    ResourceManager.GetInstance().ReplacePath("tracks_day/resort_obstacle/", "");
                    ResourceManager.GetInstance().ReplacePath("tracks_day/seaside_obstacle/", "");
                    ResourceManager.GetInstance().ReplacePath("tracks_day/night_city_obstacle/", "");
                    break;
                case 13:
                    break;
                case 14:
                    break;
                case 15:
                    break;
                case 16:
                    ResourceManager.GetInstance().ReplacePath("obstacle/road/", "");
                    ResourceManager.GetInstance().ReplacePath("obstacle/billboards/", "");
                    break;
                case 17:
                    break;
                case 18:
                    ResourceManager.GetInstance().ReplacePath("obstacle/anicent_obstacle/", "");

                    ResourceManager.GetInstance().ReplacePath("obstacle/desert_obstacle/", "");

                    ResourceManager.GetInstance().ReplacePath("obstacle/final_obstacle/", "");
                    ResourceManager.GetInstance().ReplacePath("obstacle/forest_obstacle/", "");
                    ResourceManager.GetInstance().ReplacePath("obstacle/meadow_obstacle/", "");

                    ResourceManager.GetInstance().ReplacePath("obstacle/mountains_obstacle/", "");
                    ResourceManager.GetInstance().ReplacePath("obstacle/resort_obstacle/", "");
                    ResourceManager.GetInstance().ReplacePath("obstacle/seaside_obstacle/", "");
                    ResourceManager.GetInstance().ReplacePath("obstacle/night_city_obstacle/", "");
                    ResourceManager.GetInstance().ReplacePath("obstacle/texture_filler/", "");

                    break;
                case 19:
                    break;
                case 20:
                    break;
                case 21:
                    break;
                case 22://fonts
                    {
                        FontConstants.LoadFontWrapper("fonts/font_big_heavy");
                        FontConstants.LoadFontWrapper("fonts/font_medium_heavy");
                        FontConstants.LoadFontWrapper("fonts/font_medium_thin");
                        FontConstants.LoadFontWrapper("fonts/font_small_heavy_glow");
                        FontConstants.LoadFontWrapper("fonts/font_small_heavy_thin");
                        FontConstants.LoadFontWrapper("fonts/font_small_heavy");
                        FontConstants.LoadFontWrapper("fonts/font_small_light");
                        FontConstants.LoadFontWrapper("fonts/font_small_thin_glow");
                        FontConstants.LoadFontWrapper("fonts/font_small_thin");
                        FontConstants.LoadFontWrapper("fonts/font_stars");
                        FontConstants.LoadFontWrapper("fonts/font_level_editor");
                    }
                    break;
                case 23:
                    break;
                case 24:

                    // The level and music data loaders become globals in this step, before the
                    // car-menu and music atlases and the component steps.
                    Globals.s_levelDataLoader = new LevelDataLoader();
                    Globals.s_musicDataLoader = new MusicDataLoader();
                    break;
                case 25:
                    break;
                case 26:
                    {
                        ResourceManager.GetInstance().LoadAtlas("cars_menu/cars_menu_part1");
                    }
                    break;
                case 27:
                    break;
                case 28:
                    {
                        ResourceManager.GetInstance().LoadAtlas("cars_menu/cars_menu_part2");
                    }
                    break;
                case 29:
                    break;
                case 30:
                    {
                        ResourceManager.GetInstance().LoadAtlas("cars_menu/cars_menu_part3");
                        ResourceManager.GetInstance().LoadAtlas("music/music");
                    }
                    break;
                case 31:
                    break;
                case 32:
                    break;
                case 33:
                    break;
                case 34:
                    {
                        // PointersManager is created in the same step as the first component call,
                        // ahead of the other nine.
                        Globals.s_pointersManager = new PointersManager();
                        // Component loading is split over ten calls that differ only in the second
                        // argument, 0 through 9, with 10 as the third; the calls are spread over
                        // steps 34 to 48.
                        Globals.s_compLoader.LoadAllComponents(0, 0, 10);
                    }
                    break;
                case 35:
                    break;
                case 36:
                    {
                        Globals.s_compLoader.LoadAllComponents(0, 1, 10);
                    }
                    break;
                case 37:
                    break;
                case 38:
                    break;
                case 39:
                    break;
                case 40:
                    Globals.s_compLoader.LoadAllComponents(0, 2, 10);
                    break;
                case 41:
                    break;
                case 42:
                    Globals.s_compLoader.LoadAllComponents(0, 3, 10);
                    break;
                case 43:
                    Globals.s_compLoader.LoadAllComponents(0, 4, 10);
                    break;
                case 44:
                    Globals.s_compLoader.LoadAllComponents(0, 5, 10);
                    break;
                case 45:
                    Globals.s_compLoader.LoadAllComponents(0, 6, 10);
                    break;
                case 46:
                    Globals.s_compLoader.LoadAllComponents(0, 7, 10);
                    break;
                case 47:
                    Globals.s_compLoader.LoadAllComponents(0, 8, 10);
                    break;
                case 48:
                    Globals.s_compLoader.LoadAllComponents(0, 9, 10);
                    break;
                case 49:
                    // Screens load only after all ten component calls, and the save game's
                    // OnDataLoadEnd and the build-version event follow in the same step.
                    Globals.s_compLoader.LoadScreens();
                    Globals.s_virtualKeyboardHandler = new VirtualKeyboardHandler();
                    System.GC.Collect();
                    Globals.s_saveGame.OnDataLoadEnd();
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_GAME_VERSION, new ValueUpdateEvent(GameBuildInfo.BUILD_VERSION, ValueUpdateEvent.ValueUpdateType.VUT_STRING));

                    break;
                case 50:
                    // Jumping to 99 makes the next call land on default, which raises the counter
                    // to 100 and meets the end check in OnUpdate.
                    m_currentStep = 99;//zeby nastepny dzial update
                    break;

                default:
                    break;
            }

        }


        /// <summary>
        /// This is the callback handed to the save game in step 0. It runs the save game's own
        /// load-end handling before allowing OnUpdate to end the state.
        /// </summary>
        public void OnSaveLoadEnd()
        {
            Globals.s_saveGame.OnLoadEnd();
            m_allowEndOfLoad = true;
        }

        public override bool ProcessBackButton()
        {
            return false;
        }

        #region IPadHandler implementation
        public override void OnGamePad(int padId)
        {
        }

        public override void OnGamePadConnected(int padId)
        {
        }

        public override void OnGamePadDiconnected(int padId)
        {
        }

        #endregion
	}

}
