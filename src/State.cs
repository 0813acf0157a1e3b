/*
 * Shared base for game screens: subclasses handle touch, key and gamepad input and supply loading,
 * setup, teardown, update and render steps, while the base holds a lifecycle stage, a fade value
 * and a loading flag and exposes them through getters.
 */
using ChaiFoxes.FMODAudio ;
using Microsoft.Xna.Framework.Input;
using GameEngine.Engine;
using GameEngine.Engine.input;

namespace GameEngine
{
    internal abstract class State: Engine.input.ITouchHandler, Engine.input.IKeyHandler, Engine.input.IPadHandler
    {
        /// <summary>
        /// Stages a state moves through, from loading to ended; subclasses set m_currentState, and
        /// others read it through GetInternalState.
        /// </summary>
        public enum  EStateState
        {
           ESS_LOADING,
           ESS_FADE_IN, 
           ESS_WORKING, 
           ESS_FADE_OUT,  //this is an optional state
           ESS_ENDED 
        };

        protected  EStateState m_currentState;
        protected float        m_fadeValue;
        /// <summary>
        /// Returned by IsLoading; the base never sets it, so each subclass keeps it up to date.
        /// </summary>
        protected bool         m_isLoading;

        public abstract void RegisterHandlers();
        public abstract void UnregisterHandlers();
        public abstract void Initialize();
        public abstract void Loading();
        public abstract void Deinitialize();
        public abstract void OnSetState(EStateState newState);
        public abstract void OnUpdate(float dt);
        public abstract void OnRender();
        public abstract bool OnTouch(GameEngine.Engine.input.TouchEvent touchEvent);
        public abstract bool OnMove(GameEngine.Engine.input.TouchEvent touchEvent);
        public abstract bool OnRelease(GameEngine.Engine.input.TouchEvent touchEvent);

        public abstract void OnKeyPressed(Keys key);
        public abstract void OnKeyHold(Keys key);
        public abstract void OnKeyReleased(Keys key);

        public abstract bool ProcessBackButton();

        public abstract void OnFocus();

        //gamepad support
        public abstract void OnGamePad(int padId);
        public abstract void OnGamePadConnected(int padId);
        public abstract void OnGamePadDiconnected(int padId);

        public float GetFadeValue()
        {
            return m_fadeValue;
        }

        public EStateState GetInternalState()
        {
            return m_currentState;
        }

        public bool IsLoading()
        {
            return m_isLoading;
        }
    };
}
