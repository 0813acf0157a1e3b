/*
 * Provides time-driven effects for UI objects. A base class advances a progress value from 0 to 1
 * over the execution time on each OnUpdate, and subclasses turn that progress into alpha, offset
 * or visibility changes through OnChange. CreateInkEffect picks the subclass from InkEffectType
 * and defaults the interpolation to InterpolateLinear. Callers give an effect its owner through
 * the subclass SetOwner before starting it, because the target setters and OnChange use the owner.
 * Fade and move start themselves when given a target, while wait and blink need Start. When
 * progress reaches 1, the base stops the effect, clears any speed-up and runs the one-shot finish
 * callback; blink overrides this to loop instead.
 */
using System;
using Microsoft.Xna.Framework;
using static GameEngine.Engine.Tools;
using GameEngine.Racer.Components.Interfaces;

namespace GameEngine.Racer.Components.Effects
{
    abstract internal class InkEffect
    {
        public enum InkEffectType
        {
            IET_WAIT = 0,
            IET_FADE,
            IET_MOVE,
            IET_BLINK,
            IET_NUM
        }

        /// <summary>
        /// The value 0 is IET_WAIT; the constructor always overwrites it.
        /// </summary>
        private InkEffectType m_effectType = 0;
        private float m_executionTime = 1.0f;
        private float m_speedUpMultiplier = 1.0f;
        private float m_progress = 0.0f;
        private bool m_inProgress = false;
        /// <summary>
        /// The callback is invoked once when a run finishes and is then cleared, so each
        /// SetOnFinishCb call covers a single run; the object it returns is ignored.
        /// </summary>
        private Func<object> m_onFinishCb = null;
        protected InterpolationFunc InterpolationFunc;

        public InkEffect(InkEffectType type, InterpolationFunc interpolationFunc)
        {
            m_effectType = type;
            InterpolationFunc = interpolationFunc;
        }

        /// <summary>
        /// Returns null for IET_NUM or any value outside the four effect types.
        /// </summary>
        public static InkEffect CreateInkEffect(InkEffectType effectType, InterpolationFunc func = null)
        {
            if (func == null)
            {
                func = InterpolateLinear;
            }

            switch (effectType)
            {
                case InkEffectType.IET_WAIT: return new InkWaitEffect(effectType, func);
                case InkEffectType.IET_FADE: return new InkFadeEffect(effectType, func);
                case InkEffectType.IET_MOVE: return new InkMoveEffect(effectType, func);
                case InkEffectType.IET_BLINK: return new InkBlinkEffect(effectType, func);
                default: return null;
            }
        }

        public void OnUpdate(float dt)
        {
            if (IsInProgress())
            {
                // Each update adds dt divided by the execution time and by the speed-up
                // multiplier. With a time of 2 and dt 0.5 the step is 0.25, so four updates
                // finish. After one SpeedUp the step is about 0.417, so three updates finish
                // because the clamp caps progress at 1.
                m_progress = Clamp(m_progress + (dt / m_executionTime / m_speedUpMultiplier), 0.0f, 1.0f);
                OnChange(m_progress);
                // OnChange receives progress 1 before OnFinished runs, so subclasses apply the
                // final value before anything is reset.
                if (m_progress >= 1.0f)
                {
                    OnFinished();
                }
            }
        }

        virtual protected void OnChange(float progress)
        {
        }

        /// <summary>
        /// Progress is reset and the effect stopped before the callback, so a callback that starts
        /// the effect again begins a fresh run. The callback is moved to a local and cleared first,
        /// so a new one installed from inside it through SetOnFinishCb is kept.
        /// </summary>
        virtual protected void OnFinished()
        {
            ResetProgress();
            Stop();
            ResetSpeedUpMultiplier();
            if (m_onFinishCb != null)
            {
                var cb = m_onFinishCb;
                m_onFinishCb = null;
                cb();
            }
        }

        virtual protected void ResetToDefault()
        {
        }

        public void SpeedUp()
        {
            // Calls compound, giving a multiplier of 0.6 and then 0.36, and each step grows as it
            // shrinks. The multiplier returns to 1 only in the base finish step.
            m_speedUpMultiplier *= 0.6f;
        }

        private void ResetSpeedUpMultiplier()
        {
            m_speedUpMultiplier = 1.0f;
        }

        /*
        * SetTime method changes the execution time of the effect
        * SetTime doesn't affect the speed of the effect when it's running
        */
        public void SetTime(float time)
        {
            if (!IsInProgress())
            {
                m_executionTime = time;
            }
        }

        public void SetOnFinishCb(Func<object> onFinishCb)
        {
            m_onFinishCb = onFinishCb;
        }

        public InkEffectType EffectType
        {
            get
            {
                return m_effectType;
            }
            private set
            {
            }
        }

        public void ResetProgress()
        {
            m_progress = 0.0f;
        }

        public void Start()
        {
            m_inProgress = true;
        }

        public void Stop()
        {
            m_inProgress = false;
            // ResetToDefault lets a subclass restore its owner; only blink uses it, putting
            // visibility back to the value captured in SetOwner.
            ResetToDefault();
            ResetProgress();
        }

        public bool IsInProgress()
        {
            return m_inProgress;
        }
    }

    internal class InkFadeEffect : InkEffect
    {
        private IFadable m_object;
        private float m_startAlpha = 0.0f;
        private float m_targetAlpha = 0.0f;

        public InkFadeEffect(InkEffectType effectType, InterpolationFunc interpolationFunc) : base(effectType, interpolationFunc)
        {
        }

        /// <summary>
        /// Captures the owner's current alpha. SetTargetAlpha reads the owner again, so SetOwner
        /// must come first.
        /// </summary>
        public void SetOwner(IFadable fadableObject)
        {
            m_object = fadableObject;
            m_startAlpha = m_object.GetAlpha();
        }

        override protected void OnChange(float progress)
        {
            m_object.SetAlpha(InterpolationFunc(m_startAlpha, m_targetAlpha, progress));
        }

        public void SetTargetAlpha(float targetAlpha)
        {
            // Ignored while a fade is running. Otherwise the start alpha is re-read, so each fade
            // begins from wherever the owner's alpha is now.
            if (!IsInProgress())
            {
                m_targetAlpha = targetAlpha;
                m_startAlpha = m_object.GetAlpha();
                Start();
            }
        }
    }

    internal class InkMoveEffect : InkEffect
    {
        private IBasicMoveable[] m_objects;
        private Vector2 m_targetOffset;
        private bool m_reverseMotion = false;

        public InkMoveEffect(InkEffectType effectType, InterpolationFunc interpolationFunc) : base(effectType, interpolationFunc)
        {
        }

        public void SetOwner(IBasicMoveable moveableObject)
        {
            m_objects = new IBasicMoveable[] { moveableObject };
        }

        public void SetOwners(IBasicMoveable[] moveableObjects)
        {
            m_objects = moveableObjects;
        }

        /// <summary>
        /// Forward motion moves the offset from 0 to the target; reverse motion moves it from the
        /// target back to 0. With a target X of 100 at progress 0.25 and linear interpolation, X is
        /// 25 forward and 75 in reverse. An axis whose target is zero stays at 0 either way.
        /// </summary>
        override protected void OnChange(float progress)
        {
            float targetOffsetX;
            float targetOffsetY;
            if (!m_reverseMotion)
            {
                targetOffsetX = 0;
                targetOffsetY = 0;
                if (Math.Abs(m_targetOffset.X) > 0.0f)
                {
                    targetOffsetX = InterpolationFunc(0, m_targetOffset.X, progress);
                }
                if (Math.Abs(m_targetOffset.Y) > 0.0f)
                {
                    targetOffsetY = InterpolationFunc(0, m_targetOffset.Y, progress);
                }

                SetSnapMoveOffset(targetOffsetX, targetOffsetY);
            }
            else
            {
                float currentOffsetX = 0.0f;
                float currentOffsetY = 0.0f;
                if (Math.Abs(m_targetOffset.X) > 0.0f)
                {
                    currentOffsetX = InterpolationFunc(0, m_targetOffset.X, progress);
                }
                if (Math.Abs(m_targetOffset.Y) > 0.0f)
                {
                    currentOffsetY = InterpolationFunc(0, m_targetOffset.Y, progress);
                }
                SetSnapMoveOffset(m_targetOffset.X - currentOffsetX, m_targetOffset.Y - currentOffsetY);
            }
        }

        /// <summary>
        /// The base runs first, so the finish callback fires before the owners receive
        /// OnMoveFinished.
        /// </summary>
        override protected void OnFinished()
        {
            base.OnFinished();
            OnMoveFinished();
        }

        public void SetTargetOffset(float x, float y, bool reverse)
        {
            if (!IsInProgress())
            {
                m_reverseMotion = reverse;
                m_targetOffset.X = x;
                m_targetOffset.Y = y;
                Start();
            }
        }

        /// <summary>
        /// Derives the offset from the first owner's real position only, then starts the effect. An
        /// object at (300, 200) with target (100, 200) gives an offset of (200, 0) forward and
        /// (-200, 0) in reverse. SetOwner or SetOwners must come first.
        /// </summary>
        public void SetTargetPosition(float x, float y, bool reverse = false)
        {
            if (!IsInProgress())
            {
                m_reverseMotion = reverse;
                Vector2 viewportSpaceObjPos = m_objects[0].GetRealPosition();
                if (!m_reverseMotion)
                {
                    m_targetOffset.X = viewportSpaceObjPos.X - x;
                    m_targetOffset.Y = viewportSpaceObjPos.Y - y;
                }
                else
                {
                    m_targetOffset.X = x - viewportSpaceObjPos.X;
                    m_targetOffset.Y = y - viewportSpaceObjPos.Y;
                }

                Start();                
            }
        }

        /// <summary>
        /// Applies the same offset to every owner; the single-object branch has the same effect the
        /// loop would.
        /// </summary>
        private void SetSnapMoveOffset(float x, float y)
        {
            if (m_objects.Length == 1)
            {
                m_objects[0].SetSnapMoveOffset(x, y);
            }
            else
            {
                for (int i = 0; i < m_objects.Length; ++i)
                {
                    m_objects[i].SetSnapMoveOffset(x, y);
                }
            }
        }

        private void OnMoveFinished()
        {
            if (m_objects.Length == 1)
            {
                m_objects[0].OnMoveFinished();
            }
            else
            {
                for (int i = 0; i < m_objects.Length; ++i)
                {
                    m_objects[i].OnMoveFinished();
                }
            }
        }
    }

    /// <summary>
    /// Has no OnChange, so it only lets time pass until the base finish step runs the callback.
    /// </summary>
    internal class InkWaitEffect : InkEffect
    {
        public InkWaitEffect(InkEffectType effectType, InterpolationFunc interpolationFunc) : base(effectType, interpolationFunc)
        {
        }
    }

    internal class InkBlinkEffect : InkEffect
    {
        private InkObject m_object = null;
        private bool m_initialVisibility = false;
        private int m_counter = 0;

        public InkBlinkEffect(InkEffectType type, InterpolationFunc interpolationFunc) : base(type, interpolationFunc)
        {
        }

        /// <summary>
        /// Remembers the visibility that ResetToDefault restores when the effect is stopped.
        /// </summary>
        public void SetOwner(InkObject blinkable)
        {
            m_object = blinkable;
            m_initialVisibility = m_object.Visible;
        }

        override protected void ResetToDefault()
        {
            m_object.Visible = m_initialVisibility;
        }

        /// <summary>
        /// The counter allows one toggle in the first half of a run and one in the second, so each
        /// run ends with visibility where it began. Progress of exactly 0.5 toggles nothing.
        /// </summary>
        override protected void OnChange(float progress)
        {
            if (progress < 0.5f)
            {
                if (m_counter == 0)
                {
                    m_object.Visible = !m_object.Visible;
                    m_counter = 1;
                }
            }
            else if (progress > 0.5f)
            {
                if (m_counter == 1)
                {
                    m_object.Visible = !m_object.Visible;
                    m_counter = 0;
                }
            }
        }

        /// <summary>
        /// Does not call the base, so the effect never stops itself: progress returns to 0 and
        /// blinking repeats until Stop restores the initial visibility. The finish callback and the
        /// speed-up reset never run for this effect.
        /// </summary>
        override protected void OnFinished()
        {
            ResetProgress();
        }
    }
}
