/*
 * Reports the elapsed fraction of a fixed task time, from StartTimer until the time runs out.
 */
namespace GameEngine.Racer.Timers
{
    class ProgressTimer : ITimer
    {
        public delegate void ProgressFunc(float progress);

        ProgressFunc m_progressFunc;
        float m_timer;
        float m_taskTime;
        bool m_isActive;

        public ProgressTimer(float taskTime, ProgressFunc progressFunc)
        {
            m_progressFunc = progressFunc;
            m_taskTime = taskTime;
            m_isActive = false;
            m_timer = 0;
        }

        /// <summary>
        /// Time is clamped to the task time and the timer then deactivates, so the last report is
        /// exactly 1; for example, a task time of 2 with dt 0.5 reports 0.25, 0.5, 0.75 and 1.
        /// </summary>
        public void Update(float dt)
        {
            if (m_isActive && m_progressFunc != null)
            {
                m_timer += dt;

                if (m_timer >= m_taskTime)
                {
                    m_timer = m_taskTime;
                    m_isActive = false;
                }
                m_progressFunc(m_timer / m_taskTime);
            }
        }

        /// <summary>
        /// Reports the current fraction even while inactive, without advancing time.
        /// </summary>
        public void ForceUpdate()
        {
            if (m_progressFunc != null)
            {
                if (m_timer >= m_taskTime)
                {
                    m_timer = m_taskTime;
                    m_isActive = false;
                }
                m_progressFunc(m_timer / m_taskTime);
            }
        }

        /// <summary>
        /// Restarts from zero, so calling it mid-run discards the progress so far.
        /// </summary>
        public void StartTimer()
        {
            m_isActive = true;
            m_timer = 0;
        }

        public void StopTimer()
        {
            m_isActive = false;
        }
    }
}
