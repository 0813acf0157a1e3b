/*
 * Shows the loading screen over the background while a game is prepared. Initialize resets the
 * progress bar to 0, shows the spinner, hides the tap button and picks which hint label to show;
 * SetCurrentStep then advances the bar in sevenths. Setting the state to ESS_ENDED hides the
 * spinner and shows the tap button. The key, touch, back and gamepad handlers do nothing, and
 * those with results return false.
 */
#region Using Statements

using GameEngine.Engine.input;
using GameEngine.Racer.Components;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using Microsoft.Xna.Framework.Input;
using System;

#endregion

namespace GameEngine.Racer
{
    class GameLoadingState : State, IPadHandler
    {
        private SVGParser m_bg, m_screen;

        #region State implementation

        public override void RegisterHandlers()
        {
        }

        public override void UnregisterHandlers()
        {
        }

        #endregion

        #region Engine.misc.IRunnable implementation

        public override void Deinitialize()
        {
        }

        public override void Initialize()
        {
            m_bg = Globals.s_compLoader.GetScreen(ScreenEnum.SE_BG);
            m_screen = Globals.s_compLoader.GetScreen(ScreenEnum.SE_GAME_LOADING_SCREEN);

            // OnEnter and then OnLateEnter are called on the loading screen only; the background
            // is just rendered.
            m_screen.OnEnter();
            m_screen.OnLateEnter();

            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LOADING_PROGRESS, new ValueUpdateEvent(0f, ValueUpdateEvent.ValueUpdateType.VUT_FLOAT));
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LOADING_WHEEL, new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_FORCE_VISIBLE));
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LOADING_TAP_BUTTON, new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_FORCE_VISIBLE));

            var r = new Random();

            // Both branches below overwrite this initial label before it is dispatched.
            var hintTextLabel = TextLabels.TEXT_CRC_ERROR;

            // Only show special hint if we're in Time Attack mode. rest are 50/50.
            TargetConstantsId setTutorialOrHint = TargetConstantsId.TCI_UNKNOWN;
            TargetConstantsId setTutorialOrHideHint = TargetConstantsId.TCI_UNKNOWN;

            // Time Attack shows the time-attack tutorial label with TEXT_HINT_11 and hides the
            // general hint; every other mode shows the general hint and hides the tutorial.
            if (GamePlayState.GetInstance().GetGamePlayParams().GetGameplayType() == GamePlayState.EnumGameMode.EGM_TIME_ATTACK)
            {
                hintTextLabel = TextLabels.TEXT_HINT_11; // timed mode needs no more reminding that you are timed.
                setTutorialOrHint = TargetConstantsId.TCI_LOADING_TUTORIAL_TIME_ATTACK;
                setTutorialOrHideHint = TargetConstantsId.TCI_LOADING_HINT;
            }
            else
            {
                // Random.Next never returns a negative value, so the offset is 0 to 10, one of the
                // 11 labels starting at TEXT_HINT_1; an offset of 4 gives TEXT_HINT_1 + 4.
                hintTextLabel = (TextLabels)((int)TextLabels.TEXT_HINT_1 + (r.Next() % 11));
                setTutorialOrHint = TargetConstantsId.TCI_LOADING_HINT;
                setTutorialOrHideHint = TargetConstantsId.TCI_LOADING_TUTORIAL_TIME_ATTACK;
            }

            // Actually set the hint we picked
            Globals.s_eventManager.DispatchEvent(setTutorialOrHint, new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_FORCE_VISIBLE));
            Globals.s_eventManager.DispatchEvent(setTutorialOrHideHint, new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_FORCE_VISIBLE));
            // The text goes to the same target that was just made visible.
            Globals.s_eventManager.DispatchEvent(setTutorialOrHint, new ValueUpdateEvent(hintTextLabel, ValueUpdateEvent.ValueUpdateType.VUT_LABEL));

            m_currentState = EStateState.ESS_WORKING;
        }

        public override void Loading()
        {
        }

        #endregion

        #region Engine.input.IKeyHandler implementation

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
        #endregion

        #region Engine.misc.ISceneRunnable implementation

        /// <summary>
        /// Background first, then the loading screen drawn on top of it.
        /// </summary>
        public override void OnRender()
        {
            m_bg.OnRenderTest(0, 0);
            m_screen.OnRenderTest(0, 0);
        }

        /// <summary>
        /// Repeating the current state does nothing; the switch to ESS_ENDED reverses the spinner
        /// and tap button settings made in Initialize.
        /// </summary>
        public override void OnSetState(State.EStateState newState)
        {
            if (m_currentState != newState)
            {
                m_currentState = newState;

                if (newState == State.EStateState.ESS_ENDED)
                {
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LOADING_WHEEL, new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_FORCE_VISIBLE));
                    Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LOADING_TAP_BUTTON, new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_FORCE_VISIBLE));
                }
            }
        }

        public override void OnUpdate(float dt)
        {
            m_screen.OnUpdate(dt);
        }

        #endregion

        #region Engine.scene.IBack implementation
        public override bool ProcessBackButton()
        {
            // Nothing happens on back.
            return false;
        }
        #endregion

        #region UI

        public void SetCurrentStep(int step)
        {
            // Progress is step / 7 with no clamping: step 3 gives about 0.43, step 7 gives 1.0,
            // and step 8 would exceed 1.
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LOADING_PROGRESS, new ValueUpdateEvent(step * 1.0f / 7.0f, ValueUpdateEvent.ValueUpdateType.VUT_FLOAT));
        }

        #endregion

        #region Nexus 7 gamepad related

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
