using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameEngine.Engine;
using GameEngine.Engine.input;
using GameEngine.Racer;
using GameEngine.Racer.Level;

namespace GameEngine
{
    /// <summary>
    /// Runs the BJ_States in order (logo, menu loading, main menu, game, and back to the main
    /// menu), steps the current state through its phases, hands it the input and draws a black
    /// veil over it while a state fades in or out.
    /// </summary>
    internal class GameManager : ITouchHandler, IKeyHandler, IPadHandler
    {
        /// <summary>
        /// Seconds the veil takes to open over a new state or to close over an ended one.
        /// </summary>
        private const float VEIL_TIME = 0.25f;

        private State m_state;
        private BJ_States m_currentState;
        private BJ_States m_nextState;

        private GamePlayState.EnumGameMode m_gameMode = GamePlayState.EnumGameMode.EGM_CAREER;
        private int m_selectedTrack = -1;

        private Texture2D m_veilTexture;
        private Image m_veil;
        private float m_veilAlpha = 1.0f;

        public void Initialize()
        {
            ChangeState(BJ_States.EBJ_LOGO_0);
        }

        /// <summary>
        /// Builds the veil at the real resolution; called again whenever that resolution changes.
        /// </summary>
        public void InitVeils()
        {
            if (m_veilTexture == null)
            {
                m_veilTexture = new Texture2D(Globals.s_graphicsDevice, 1, 1);
                m_veilTexture.SetData(new Color[] { Color.White });
            }
            m_veil = new Image(m_veilTexture, 1, (int)Globals.s_screenRealResolutionWidth, (int)Globals.s_screenRealResolutionHeight);
            m_veil.SetColor(0, 0, 0, 255);
        }

        public void ReleaseTextures()
        {
            if (m_veilTexture != null)
            {
                m_veilTexture.Dispose();
                m_veilTexture = null;
            }
            m_veil = null;
        }

        public bool IsInGame()
        {
            return m_currentState == BJ_States.EBJ_GAME;
        }

        public BJ_States GetCurrentstate()
        {
            return m_currentState;
        }

        public GamePlayState.EnumGameMode GetGameMode()
        {
            return m_gameMode;
        }

        public void SelectGameMode(GamePlayState.EnumGameMode gameMode)
        {
            m_gameMode = gameMode;
        }

        /// <summary>
        /// The career race the next game starts (-1 when none is selected).
        /// </summary>
        public void SelectTrack(int track)
        {
            m_selectedTrack = track;
        }

        /// <summary>
        /// Ends the current state; once the veil has closed over it, the given state starts.
        /// </summary>
        public void OnSetState(BJ_States newState)
        {
            m_nextState = newState;
            m_state.OnSetState(State.EStateState.ESS_ENDED);
        }

        private void ChangeState(BJ_States newState)
        {
            m_currentState = newState;
            m_nextState = (newState == BJ_States.EBJ_GAME) ? BJ_States.EBJ_MAIN_MENU : newState + 1;

            switch (newState)
            {
                case BJ_States.EBJ_LOGO_0:
                    m_state = new LogoState();
                    break;
                case BJ_States.EBJ_MENU_LOADING:
                    m_state = new MenuLoadingState();
                    break;
                case BJ_States.EBJ_MAIN_MENU:
                    m_state = new MainMenuState();
                    break;
                default:
                    m_state = new GamePlayState(CreateGamePlayParams());
                    break;
            }

            m_state.Initialize();
            // States that leave the loading phase to their owner fade in from here.
            if (m_state.GetInternalState() == State.EStateState.ESS_LOADING)
            {
                m_state.Loading();
                m_state.OnSetState(State.EStateState.ESS_FADE_IN);
            }
        }

        /// <summary>
        /// Career plays the selected race; time attack a seaside copy of the first race, since its
        /// road is generated as it goes; the level editor the selected saved track.
        /// </summary>
        private GamePlayParams CreateGamePlayParams()
        {
            LevelData levelData;
            switch (m_gameMode)
            {
                case GamePlayState.EnumGameMode.EGM_TIME_ATTACK:
                    levelData = new LevelData(Globals.s_levelDataLoader.m_levelData[0]);
                    levelData.SetSegmentScheme(GamePlayState.EnumSegmentScheme.ESS_SEASIDE);
                    break;
                case GamePlayState.EnumGameMode.EGM_TRACK_GEN:
                    levelData = LevelData.CreateLevelData(Globals.s_saveGame.GetTrackStruct());
                    break;
                default:
                    levelData = Globals.s_levelDataLoader.m_levelData[m_selectedTrack];
                    break;
            }

            List<CarParameters> players = new List<CarParameters>();
            players.Add(Globals.s_saveGame.GetPlayersCarParams());

            return new GamePlayParams(m_gameMode, levelData, players, m_selectedTrack);
        }

        private bool IsStateActive()
        {
            return m_state.GetInternalState() < State.EStateState.ESS_FADE_OUT;
        }

        public void OnUpdate(float dt)
        {
            Globals.s_dataController.OnUpdate(dt);
            Globals.s_achievementsManager.OnUpdate(dt);

            if (!IsStateActive())
            {
                // The ended state is no longer updated or drawn while the veil closes.
                m_veilAlpha += dt / VEIL_TIME;
                if (m_veilAlpha >= 1.0f)
                {
                    m_veilAlpha = 1.0f;
                    m_state.Deinitialize();
                    ChangeState(m_nextState);
                }
                return;
            }

            m_veilAlpha = MathHelper.Max(0.0f, m_veilAlpha - dt / VEIL_TIME);
            if (m_veilAlpha == 0.0f && m_state.GetInternalState() == State.EStateState.ESS_FADE_IN)
            {
                m_state.OnSetState(State.EStateState.ESS_WORKING);
            }

            m_state.OnUpdate(dt);
        }

        public void OnRender()
        {
            // An ended state may have let go of what it draws (a quit race clears its screens).
            if (m_state.GetInternalState() != State.EStateState.ESS_ENDED)
            {
                m_state.OnRender();
            }

            if (m_veilAlpha > 0.0f)
            {
                // X is given in real pixels; Y is scaled by the screen, so it is passed unscaled.
                float width = m_veil.GetWidth();
                float height = m_veil.GetHeight() / Globals.s_currentScreen.m_realYToDefaultY;
                m_veil.SetA(m_veilAlpha);
                m_veil.OnRenderNoOffsetNoXMult(new Vector3(0, 0, 0), new Vector3(width, 0, 0), new Vector3(0, height, 0), new Vector3(width, height, 0));
            }
        }

        public bool OnTouch(TouchEvent touchEvent)
        {
            return IsStateActive() && m_state.OnTouch(touchEvent);
        }

        public bool OnMove(TouchEvent touchEvent)
        {
            return IsStateActive() && m_state.OnMove(touchEvent);
        }

        public bool OnRelease(TouchEvent touchEvent)
        {
            return IsStateActive() && m_state.OnRelease(touchEvent);
        }

        public void OnKeyPressed(Keys key)
        {
            if (IsStateActive())
            {
                m_state.OnKeyPressed(key);
            }
            Globals.s_dataController.OnKeyPressed(key);
        }

        public void OnKeyHold(Keys key)
        {
            if (IsStateActive())
            {
                m_state.OnKeyHold(key);
            }
            Globals.s_dataController.OnKeyHold(key);
        }

        public void OnKeyReleased(Keys key)
        {
            if (IsStateActive())
            {
                m_state.OnKeyReleased(key);
            }
            Globals.s_dataController.OnKeyReleased(key);
        }

        public void OnGamePad(int padId)
        {
            if (IsStateActive())
            {
                m_state.OnGamePad(padId);
            }
        }

        public void OnGamePadConnected(int padId)
        {
            if (IsStateActive())
            {
                m_state.OnGamePadConnected(padId);
            }
        }

        public void OnGamePadDiconnected(int padId)
        {
            if (IsStateActive())
            {
                m_state.OnGamePadDiconnected(padId);
            }
        }
    }
}
