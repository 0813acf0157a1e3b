/*
 * Calls an update callback once per elapsed interval, provided the startup check passed.
 */
using System;

namespace GameEngine.Racer.Timers {
    class IntervalTimer : ITimer {
        public delegate bool   ConditionFunc();
        public delegate void   UpdateFunc(float dt);

        UpdateFunc    m_updateFunc;
        float         m_timer;
        float         m_intervalTime;

        Boolean m_initialCheckResult;

        /// <summary>
        /// The check runs only once, here: a false result disables Update for good, and a null
        /// check counts as passed.
        /// </summary>
        public IntervalTimer(float intervalTime, ConditionFunc initialCheck, UpdateFunc updateFunc) {
            m_intervalTime = intervalTime;
            if (initialCheck != null) {
                m_initialCheckResult = initialCheck();
            } else {
                m_initialCheckResult = true;
            }
            m_updateFunc = updateFunc;
        }

        public void Update(float dt) {
            if (m_initialCheckResult && m_updateFunc != null) {
                m_timer += dt;
                // The callback receives the last frame's dt, and any overshoot is dropped; for
                // example, an interval of 0.5 with dt 0.2 fires at 0.6 and then restarts from 0.
                if (m_timer >= m_intervalTime) {
                    m_updateFunc(dt);
                    m_timer = 0.0f;
                }
            }
        }

        /// <summary>
        /// Fires at once with dt 0, ignoring both the check and the accumulated time.
        /// </summary>
        public void ForceUpdate() {
            if(m_updateFunc != null) {
                m_updateFunc(0.0f);
            }
        }
    }
}
