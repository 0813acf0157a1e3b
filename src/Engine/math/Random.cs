/*
 * Produces pseudo-random 32-bit values from a Mersenne Twister style state of 624 words.
 * Initialize fills the state from a seed, Generate twists all 624 words at once, and GetInt
 * tempers one word per call. m_idx is the next word to hand out, and when it is 0 the whole state
 * is regenerated first, so a full twist runs on the first call after construction or SetSeed and
 * on every 624th call after that.
 */
using System;

namespace GameEngine.Engine.math
{
    class Random
    {

        private int m_idx;
        private uint[] m_state = new uint[624];

        public Random(uint seed)
        {
            m_idx = 0;
            Initialize(seed);
        }
        ~Random()
        {

        }
        public UInt32 GetInt()
        {
            if (m_idx == 0) Generate();
            UInt32 y = m_state[m_idx];
            y ^= y >> 11;
            y ^= (y << 7) & 2636928640U;
            y ^= (y << 15) & 4022730752U;
            y ^= y >> 18;

            if (++m_idx == 624)
            {
                m_idx = 0;
            }

            return y;
        }
        public double GetDouble()
        {
            // The factor is 1/(2^32 - 1), so 0 gives 0.0 and uint.MaxValue gives 1.0, and both
            // ends can occur.
            return GetInt() * 2.3283064370807974e-10;
        }

        public void SetSeed(UInt32 seed)
        {
            m_idx = 0;
            Initialize(seed);
        }


        private void Initialize(UInt32 seed)
        {
            m_state[0] = seed;
            for (UInt32 i = 1; i < 624; i++)
            {
                m_state[i] = 1812433253 * (m_state[i - 1] ^ (m_state[i - 1] >> 30) + i);
            }
        }

        private void Generate()
        {
            UInt32 y;
            for (int i = 0; i < 624; i++)
            {
                y = (m_state[i] & 0x80000000) | (m_state[(i + 1) % 624] & 0x7fffffff);
                m_state[i] = m_state[(i + 397) % 624] ^ (y >> 1);
                if ((y & 0x00000001) == 1)
                {
                    m_state[i] ^= 2567483615;
                }
            }
        }

    }
}
