/*
 * Shows the splash logo screen for a little over two seconds, then marks itself ended. Initialize
 * loads the logo atlas and a small font, has the component loader load screens early, keeps the
 * splash-logo screen and creates a new global save game, then sets the state to working. OnUpdate
 * counts time only while working, and OnRender draws the kept screen at the origin. All input is
 * ignored.
 */
using GameEngine.Engine;
using GameEngine.Engine.input;
using GameEngine.Racer;
using GameEngine.Racer.Components;
using Microsoft.Xna.Framework.Input;

namespace GameEngine {
    class LogoState : State, IPadHandler {
        public LogoState()
            : base() { }

        ~LogoState() { }

        public override void RegisterHandlers() {
        }

        public override void UnregisterHandlers() {
        }

        public override void Initialize() {
            RegisterHandlers();

            m_logoID = 0;
            m_logoTime = 0.0f;

            ResourceManager.GetInstance().LoadAtlas("logos", "", "", "");
            ResourceManager.GetInstance().LoadFont("fonts/font_small_thin", -7.0f, -4.0f);

            Globals.s_compLoader.EarlyLoadScreens();
            m_screens = Globals.s_compLoader.GetScreen(ScreenEnum.SE_SPLASH_LOGOS);

            // Each call to Initialize replaces the global save game with a new one.
            Globals.s_saveGame = new SaveGame();

            m_currentState = EStateState.ESS_WORKING;
        }

        public override void Loading() {
        }

        public override void Deinitialize() {
            UnregisterHandlers();
        }

        public override void OnSetState(EStateState newState) {
        }

        public override void OnUpdate(float dt) {
            if (m_currentState != EStateState.ESS_WORKING) {
                return;
            }

            m_logoTime += dt;
            // The test is strict, so at 60 frames per second (dt about 0.0167) the state ends
            // after about 120 frames.
            if (m_logoTime > 2.0f) {
                m_currentState = EStateState.ESS_ENDED;
            }
        }

        public override void OnRender() {
            // m_screens stays null until Initialize has run.
            m_screens.OnRenderTest(0f, 0f);
        }

        /// <summary>
        /// Returning false reports the touch as not handled.
        /// </summary>
        public override bool OnTouch(TouchEvent touchEvent) {
            return false;
        }

        public override bool OnMove(TouchEvent touchEvent) {
            return false;
        }

        public override bool OnRelease(TouchEvent touchEvent) {
            return false;
        }

        public override void OnKeyPressed(Keys key) {
        }
        public override void OnKeyHold(Keys key) {
        }
        public override void OnKeyReleased(Keys key) {
        }

        public override bool ProcessBackButton() {
            return false;
        }

        public override void OnFocus() {
        }

        public override void OnGamePad(int padId) {
        }
        public override void OnGamePadConnected(int padId) {
        }
        public override void OnGamePadDiconnected(int padId) {
        }

        private Racer.Components.SVGParser m_screens;

        private float m_logoTime;
        private int m_logoID;
    }
}
