/*
 * Runs the main menu as a game state that owns a ScreenStack and routes everything to it: update,
 * render, touch and key input are forwarded, and button events from the shared events manager
 * become stack operations such as showing or hiding popups, changing screens and going back.
 * Initialize registers the button handler and builds the first stack; Deinitialize clears the
 * stack, stops the menu music and unregisters. A race button hides all pointers and marks the
 * state ended. A static start-screen value lets a later Initialize rebuild the stack for the
 * current game mode.
 */
using GameEngine.Engine;
using GameEngine.Engine.audio;
using GameEngine.Engine.input;
using GameEngine.Racer;
using GameEngine.Racer.Events;
using Globals = GameEngine.Globals;
using GameEngine.Racer.Components;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameEngine.Racer.Level;
using GameEngine.Engine.gfx;

namespace GameEngine
{
    class MainMenuState : State, IButtonHandler
    {
        ScreenStack m_screenStack = new ScreenStack(true);

        /// <summary>
        /// Every path returns true, including the lock short-circuit and actions with no case, so
        /// any button event reaching this handler is reported as handled.
        /// </summary>
        public bool HandleEvent(ButtonEvent btnEvent)
        {
            if (S_HANDLE_EVENT_LOCK)
            {
                return true; // Ignore and say: done here already!
            }
            switch (btnEvent.PressAction)
            {
                // The instant variant forces the third ShowPopup argument to true, while
                // EIPA_SHOW_POPUP takes it from btnEvent.Instant; both place the popup only when
                // the event's direction is not EIAP_NONE.
                case EInkPressAction.EIPA_SHOW_POPUP_INSTANTLY:
                    m_screenStack.ShowPopup(btnEvent.Screen, ScreenStack.ScreenStackChangeType.SSCT_MOTION, true);
                    if (btnEvent.ButtonAttachmentDirection != EInkAttachmentDirection.EIAP_NONE)
                    {
                        m_screenStack.SetPopupPosition(btnEvent.ButtonAttachmentDirection, btnEvent.ButtonAttachmentPoint);
                    }
                    break;
                case EInkPressAction.EIPA_SHOW_POPUP:
                    m_screenStack.ShowPopup(btnEvent.Screen, ScreenStack.ScreenStackChangeType.SSCT_MOTION, btnEvent.Instant);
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
                    // Unlike popups, a tooltip's position is set unconditionally, even when the
                    // direction is EIAP_NONE.
                    m_screenStack.ShowTooltip(btnEvent.Screen, ScreenStack.ScreenStackChangeType.SSCT_MOTION, true);
                    m_screenStack.SetPopupPosition(btnEvent.ButtonAttachmentDirection, btnEvent.ButtonAttachmentPoint);
                    break;
                case EInkPressAction.EIPA_GOTO_SCREEN:
                case EInkPressAction.EIPA_GOTO_SCREEN_TAB:
                    m_screenStack.GotoScreen(btnEvent.Screen, ScreenStack.ScreenStackChangeType.SSCT_MOTION);
                    break;
                case EInkPressAction.EIPA_GOTO_TAB_LEFT:
                    m_screenStack.GotoScreen(btnEvent.Screen, ScreenStack.ScreenStackChangeType.SSCT_MOTION_LEFT_TAB);
                    break;
                case EInkPressAction.EIPA_GOTO_TAB_RIGHT:
                    m_screenStack.GotoScreen(btnEvent.Screen, ScreenStack.ScreenStackChangeType.SSCT_MOTION_RIGHT_TAB);
                    break;
                case EInkPressAction.EIPA_GOTO_BACK_SCREEN:
                    // Back from profiles or the main menu first rebuilds the stack through
                    // StartScreen with its true flag, then runs BackFromScreen over it; for
                    // SE_MAIN_MENU the rebuilt stack is profiles then main menu. Any other screen
                    // value does nothing for this action.
                    if (btnEvent.Screen == ScreenEnum.SE_PROFILES)
                    {
                        m_screenStack.StartScreen(ScreenEnum.SE_PROFILES, true);

                        m_screenStack.BackFromScreen(ScreenStack.ScreenStackChangeType.SSCT_MOTION);
                    }
                    else if (btnEvent.Screen == ScreenEnum.SE_MAIN_MENU)
                    {
                        m_screenStack.StartScreen(new ScreenEnum[] { ScreenEnum.SE_PROFILES, ScreenEnum.SE_MAIN_MENU }, true);

                        m_screenStack.BackFromScreen(ScreenStack.ScreenStackChangeType.SSCT_MOTION);
                    }
                    break;
                case EInkPressAction.EIPA_HIDE_POPUP_INSTANTLY:
                    m_screenStack.HidePopup(ScreenStack.ScreenStackChangeType.SSCT_MOTION, true);
                    break;
                // These four actions all close the top popup with the motion transition and
                // HidePopup's default for the omitted third argument.
                case EInkPressAction.EIPA_GENERIC_YES:
                case EInkPressAction.EIPA_GENERIC_NO:
                case EInkPressAction.EIPA_SAVE_AND_HIDE:
                case EInkPressAction.EIPA_HIDE_POPUP:
                    m_screenStack.HidePopup(ScreenStack.ScreenStackChangeType.SSCT_MOTION);
                    break;
                case EInkPressAction.EIPA_SAVE_AND_BACK_SCREEN:
                case EInkPressAction.EIPA_BACK_SCREEN:
                    m_screenStack.BackFromScreen(ScreenStack.ScreenStackChangeType.SSCT_MOTION);
                    break;

                // OnSetState here only stores ESS_ENDED in m_currentState; pointers are hidden
                // first.
                case EInkPressAction.EIPA_RACE_PLAY:
                case EInkPressAction.EIPA_RACE_PLAY_WITH_MISSION:
                    Globals.s_pointersManager.HideAllPointers();
                    OnSetState(EStateState.ESS_ENDED);
                    break;
                case EInkPressAction.EIPA_GENERIC_OK:
                    break;
            }

            return true;
        }

        /// <summary>
        /// Static, so every MainMenuState shares it; while true, HandleEvent ignores all button
        /// events yet still reports them handled.
        /// </summary>
        public static bool S_HANDLE_EVENT_LOCK = false;

        /// <summary>
        /// Starts as SE_PROFILES and Initialize sets it to SE_UNKNOWN, so only the first Initialize
        /// skips the game-mode rebuild.
        /// </summary>
        static ScreenEnum s_startScreen = ScreenEnum.SE_PROFILES;
        /// <summary>
        /// Static, so the click sound is loaded at most once and kept across Deinitialize.
        /// </summary>
        public static Sfx s_click = null;


        /// <summary>
        /// UnregisterHandlers undoes these two registrations in the opposite order.
        /// </summary>
        public override void RegisterHandlers()
        {
            m_screenStack.RegisterHandlers();
            Globals.s_eventManager.RegisterButtonHandler(new EventsManager.HandlerList<ButtonEvent>.HandlerDelegate(this.HandleEvent), true);
        }

        public override void UnregisterHandlers()
        {
            Globals.s_eventManager.UnregisterButtonHandler(this.HandleEvent, true);
            m_screenStack.UnregisterHandlers();
        }

        public override void Initialize()
        {
            this.RegisterHandlers();

            m_screenStack.StartScreen(ScreenEnum.SE_PROFILES);

            // Cursor
            m_screenStack.CreateCursor();

            // Trace: on the first call s_startScreen is SE_PROFILES, so only profiles is shown; on
            // later calls it is SE_UNKNOWN, and career mode, for one, rebuilds profiles, main menu
            // and the career map. Modes without a case keep just profiles.
            if (s_startScreen != ScreenEnum.SE_PROFILES)
            {
                switch (Globals.s_gameManager.GetGameMode())
                {
                    case GamePlayState.EnumGameMode.EGM_CAREER:
                        m_screenStack.StartScreen(new ScreenEnum[] { ScreenEnum.SE_PROFILES, ScreenEnum.SE_MAIN_MENU, ScreenEnum.SE_CAREERMODE_MAP });
                        // The after-final-race animation takes precedence over the pre-final-race
                        // chat, and UpdateFinalRaceInformation runs only when the chat is shown.
                        if (Globals.s_dataController.CanShowAnimAfterFinalRace())
                        {
                            Globals.s_dataController.ShowAnimAfterFinalRace(m_screenStack);
                        }
                        else if (Globals.s_dataController.CanShowChatBeforeFinalRace())
                        {
                            Globals.s_dataController.ShowChatBeforeFinalRace(m_screenStack);
                            Globals.s_dataController.UpdateFinalRaceInformation();
                        }
                        break;
                    case GamePlayState.EnumGameMode.EGM_TIME_ATTACK:
                        m_screenStack.StartScreen(new ScreenEnum[] { ScreenEnum.SE_PROFILES, ScreenEnum.SE_MAIN_MENU, ScreenEnum.SE_TIMEATTACK_MAP });
                        break;
                    case GamePlayState.EnumGameMode.EGM_TRACK_GEN:
                        m_screenStack.StartScreen(new ScreenEnum[] { ScreenEnum.SE_PROFILES, ScreenEnum.SE_MAIN_MENU, ScreenEnum.SE_LEVELEDITOR_LEVELS });
                        break;
                }
            }
            s_startScreen = ScreenEnum.SE_UNKNOWN;

            if (s_click == null)
            {
                s_click = Globals.s_soundManager.LoadSfx("snd/sfx/click_low");
            }

            // Play menu music
            Globals.s_soundManager.PlayMusic("snd/composer_starchaser", true);
        }

        public override void Loading()
        {

        }

        public override void Deinitialize()
        {
            // UnregisterHandlers still calls m_screenStack.UnregisterHandlers, so the field is set
            // to null only after it.
            m_screenStack.ClearAll();

            Globals.s_soundManager.StopMusic();
            this.UnregisterHandlers();
            m_screenStack = null;
        }

        public override void OnSetState(EStateState newState)
        {
            m_currentState = newState;
        }

        public override void OnUpdate(float dt)
        {
            // m_isLoading comes from State; while it is set, neither update nor render reaches the
            // stack.
            if (m_isLoading)
            {
                return;
            }
            m_screenStack.OnUpdate(dt);
        }

        public override void OnRender()
        {
            if (m_isLoading)
            {
                return;
            }
            m_screenStack.OnRender();
        }

        /// <summary>
        /// Touch results come straight from the stack, so this state reports an input handled
        /// exactly when the stack does.
        /// </summary>
        public override bool OnTouch(TouchEvent touchEvent)
        {
            return m_screenStack.OnTouch(touchEvent);
        }


        public override bool OnMove(TouchEvent touchEvent)
        {
            return m_screenStack.OnMove(touchEvent);
        }

        public override bool OnRelease(TouchEvent touchEvent)
        {
            return m_screenStack.OnRelease(touchEvent);
        }

        public override void OnKeyPressed(Keys key)
        {
            m_screenStack.OnKeyPressed(key);
        }

        public override void OnKeyHold(Keys key)
        {
            m_screenStack.OnKeyHold(key);
        }

        public override void OnKeyReleased(Keys key)
        {
            m_screenStack.OnKeyReleased(key);
        }

        /// <summary>
        /// Returns false for every back-button press, so this state never claims it.
        /// </summary>
        public override bool ProcessBackButton()
        {
            return false;
        }

        public override void OnFocus()
        {

        }

        public override void OnGamePad(int padId)
        {

        }

        public override void OnGamePadConnected(int padId)
        {

        }

        public override void OnGamePadDiconnected(int padId)
        {

        }


    }
}
