using ChaiFoxes.FMODAudio;
using GameEngine;
using GameEngine.Engine.pad;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using GameEngine.Engine.input;
using GameEngine.Engine.achievements.desktop;
using GameEngine.Racer.Achievements;
using GameEngine.Engine.audio;

namespace GameEngine
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public class Game1 : Game
    {
		private bool m_isQuitingOnStart = false;
		private double lastTime;

		/// <summary>
		/// Steam app id passed to the achievements manager.
		/// </summary>
		private readonly uint APP_ID = 1381440;

		private static Game1 s_instance;
		/// <summary>
		/// Lets code without a Game1 reference close the game; it needs the constructor to have run
		/// first.
		/// </summary>
		public static void StaticExit()
		{
			s_instance.Exit();
		}


		public bool IsFocused { get; private set; } = true;
		public Game1 ()
		{
			Activated += OnFocusGained;
			Deactivated += OnFocusLost;
			Globals.s_graphicsManager = new GraphicsDeviceManager (this);
			Globals.s_content = Content;
			// Content, FMOD and resource loading all read from this same root folder name.
			Content.RootDirectory = "ContentWin";
			Globals.s_gameManager = new GameManager ();
			s_instance = this;
		}

		/// <summary>
		/// Allows the game to perform any initialization it needs to before starting to run.
		/// This is where it can query for any required services and load any non-graphic
		/// related content.  Calling base.Initialize will enumerate through any components
		/// and initialize them as well.
		/// </summary>
		protected override void Initialize ()
		{
			{
				//init steam API -------------							
				Globals.s_achievementsManager = new SteamAchievementsManager(APP_ID);
				// The callback is registered before Init so it is in place for when initialization
				// finishes.
				Globals.s_achievementsManager.SetOnInitFinishedCallback(AchievementsLoader.LoadAchievements);
				Globals.s_achievementsManager.Init();
			}

			//PAD APPLET
			PadApplet.InitPadApplet();

			Window.Title = "80's OVERDRIVE";
			// Resizing is allowed here, but LoadContent later switches to borderless fullscreen.
			Window.AllowUserResizing = true;
			Globals.s_graphicsDevice = GraphicsDevice;
			Globals.s_mainScreen = new GameEngine.Engine.gfx.Screen ();

			DisplayMode displayMode = null;
			// Back buffer is sized to the desktop resolution; LoadContent applies it again
			// together with the fullscreen settings.
			displayMode = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
			int width = displayMode.Width;
			int height = displayMode.Height;

			Globals.s_graphicsManager.PreferredBackBufferWidth = width;
			Globals.s_graphicsManager.PreferredBackBufferHeight = height;

			base.Initialize ();
		}

		private void OnFocusGained(object sender, EventArgs e)
		{
			IsFocused = true;
		}

		private void OnFocusLost(object sender, EventArgs e)
		{
			IsFocused = false;
		}
		/// <summary>
		/// LoadContent will be called once per game and is the place to load
		/// all of your content.
		/// </summary>
		protected override void LoadContent ()
		{
			// This flag is only ever false in the shown code, so all these early returns never
			// fire.
			if (m_isQuitingOnStart)
			{
				return;
			}
			// Variable timestep: Update computes its own elapsed time rather than relying on a
			// fixed tick.
			IsFixedTimeStep = false;

			//init Resource manager
			new GameEngine.Engine.ResourceManager ();
			Globals.s_eventManager = new GameEngine.Racer.Events.EventsManager ();
			Globals.s_dataController = new GameEngine.Racer.DataController ();
			Globals.s_missionController = new GameEngine.Racer.Missions.MissionController ();
			// Create a new SpriteBatch, which can be used to draw textures.
			Globals.s_spriteBatch = new SpriteBatch (GraphicsDevice);

			Globals.s_textDict = new GameEngine.Engine.TextDict ("01english.utf");

			//init sound_manager
			Globals.s_soundManager = new GameEngine.Engine.audio.SoundManager ();

			//init bliter
			Globals.s_bliter = new GameEngine.Engine.gfx.Bliter ();

			Globals.s_camera = new Camera();

			Globals.s_compLoader = new GameEngine.Racer.Components.ComponentsLoader ();

			Globals.s_game = this;


			// FMOD reads banks from the same content root; 256 and 4 are the FMOD initialization
			// arguments passed as they stand.
			FMODManager.Init (FMODMode.Core, "ContentWin", 256, 4);

			var nrControllers = GamePad.MaximumGamePadCount;
			PadApplet.InitPadApplet();
			PadApplet.RunPadApplet();
			//init input manager 
			Globals.s_inputManager = new InputManager();
			GameEngine.Engine.ResourceManager.GetInstance ().LoadAtlas ("menu");
			IsMouseVisible = false;
			// Remaps the path of the menu atlas fonts after the atlas is loaded and before fonts
			// are created from it.
			GameEngine.Engine.ResourceManager.GetInstance ().ReplacePath ("menu/fonts", "fonts/fonts");

			GameEngine.Racer.Constants.FontConstants.LoadFontWrapper ("fonts/font_debug");

			GameEngine.Engine.ResourceManager.GetInstance ().LoadAtlas ("other");
			Globals.s_gameManager.Initialize ();
			// RecalcScreen reads the preferred back buffer size, so Globals' real resolution is
			// set from the Initialize values.
			RecalcScreen ();
			Globals.s_gameManager.InitVeils ();
			Globals.s_graphicsManager.SynchronizeWithVerticalRetrace = true;
			DisplayMode displayMode = null;
			displayMode = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
			int width = displayMode.Width;
			int height = displayMode.Height;
			Globals.s_graphicsManager.PreferredBackBufferWidth = width;
			Globals.s_graphicsManager.PreferredBackBufferHeight = height;
			Globals.s_graphicsManager.SynchronizeWithVerticalRetrace = true;
			// With hardware mode switching off, fullscreen is a borderless window at desktop
			// resolution, so the display mode is not changed.
			Globals.s_graphicsManager.HardwareModeSwitch = false;
			Globals.s_graphicsManager.IsFullScreen = true;
			Window.IsBorderless = true;
			Globals.s_graphicsManager.ApplyChanges();

		}

		/// <summary>
		/// UnloadContent will be called once per game and is the place to unload
		/// game-specific content.
		/// </summary>
		protected override void UnloadContent ()
		{
			if (m_isQuitingOnStart)
			{
				return;
			}
			Globals.s_gameManager.ReleaseTextures ();
		}

		protected override void EndRun()
		{
			// Shuts Steam down before MonoGame tears down the run.
			Globals.s_achievementsManager.Shutdown();
			base.EndRun();
		}


		/// <summary>
		/// Allows the game to run logic such as updating the world,
		/// checking for collisions, gathering input, and playing audio.
		/// </summary>
		/// <param name="gameTime">Provides a snapshot of timing values.</param>
		protected override void Update (GameTime gameTime)
		{
			if (m_isQuitingOnStart)
			{
				return;
			}
			Globals.s_eventManager.OnUpdate();
			// Seconds since the last Update, from total game time; lastTime starts at 0, so the
			// first frame measures from startup.
			float timeElapsed = (float)((gameTime.TotalGameTime.TotalMilliseconds - lastTime) / 1000);
			// In game, steps longer than 40 ms or negative are clamped to 0.04 s so a hitch cannot
			// move the simulation too far at once, e.g. a 250 ms stall becomes 0.04; in menus the
			// raw value passes through.
			if (timeElapsed > 0.04f || timeElapsed < 0.0f)
			{
				if (Globals.s_gameManager.IsInGame())
				{
					timeElapsed = 0.04f;
				}
			}
			Globals.s_inputManager.OnUpdate(timeElapsed);

			Globals.s_gameManager.OnUpdate (timeElapsed);
			// Updated after the managers run so the next frame measures from this one.
			lastTime = gameTime.TotalGameTime.TotalMilliseconds;
			base.Update(gameTime);
		}

		/// <summary>
		/// This is called when the game should draw itself.
		/// </summary>
		/// <param name="gameTime">Provides a snapshot of timing values.</param>
		protected override void Draw (GameTime gameTime)
		{
			if (m_isQuitingOnStart)
			{
				return;
			}
			GraphicsDevice.Clear (Color.Black);
			Globals.s_bliter.ClearTexture ();
			Globals.s_bliter.StartFrame (BlendState.AlphaBlend);
			// The viewport covers the full real resolution set by RecalcScreen.
			Globals.s_mainScreen.SetViewport (0, 0, (int)Globals.s_screenRealResolutionWidth, (int)Globals.s_screenRealResolutionHeight);
			Globals.SetScreen (Globals.s_mainScreen);

			Globals.s_gameManager.OnRender ();
			Globals.s_bliter.EndFrame ();
			base.Draw (gameTime);
		}

		private void RecalcScreen()
        {
			if (m_isQuitingOnStart)
			{
				return;
			}
			Globals.UpdateRealResolution (Globals.s_graphicsManager.PreferredBackBufferWidth, Globals.s_graphicsManager.PreferredBackBufferHeight);

			// Veils depend on the real resolution, so they are rebuilt after it changes.
			Globals.s_gameManager.InitVeils ();
			Globals.s_graphicsManager.ApplyChanges();
		}

		/// <summary>
		/// Not subscribed in the shown code; if wired to a window resize event it recomputes
		/// resolution and veils.
		/// </summary>
		public void OnResize(object sender, EventArgs e)
		{
			RecalcScreen ();
		}




	}

    public static class GameBuildInfo
    {
		public static string BUILD_VERSION = "v1.1.4305";
		public static string BUILD_DATE = "2020/11/12 19:15:26";
        
    }

}
