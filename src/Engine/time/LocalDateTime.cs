/*
 * Exposes the current local time: each read of Now refreshes the cached value, so the UTC value
 * set at type initialization is replaced on first use.
 */
using System;

namespace GameEngine.Engine.time
{
    class LocalDateTime
    {
        private static DateTime s_now = DateTime.UtcNow;

        public static DateTime Now
        {
            get
            {
                UpdateDateTime();

                return s_now;
            }
        }

        private static void UpdateDateTime()
        {
            s_now = DateTime.Now;
        }
    }
}
