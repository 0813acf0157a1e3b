/*
 * Axis-aligned rectangle stored as an origin plus a size, with an inclusive point test.
 */
namespace GameEngine.Engine.math
{
    class Rect
    {
        public float m_x;
        public float m_y;
        public float m_w;
        public float m_h;

        public Rect()
        {

        }

        public Rect(Rect rect)
        {
            m_x = rect.m_x;
            m_y = rect.m_y;
            m_w = rect.m_w;
            m_h = rect.m_h;
        }

        public Rect(float x, float y, float w, float h)
        {
            m_x = x;
            m_y = y;
            m_w = w;
            m_h = h;
        }

        /// <summary>
        /// All four edges count as inside; for example, (0, 0, 10, 5) contains (10, 5). A negative
        /// width or height rejects every point.
        /// </summary>
        public bool IsPointInRect(float x, float y)
        {
            if (x < m_x)
            {
                return false;
            }

            if (x > m_x + m_w)
            {
                return false;
            }

            if (y < m_y)
            {
                return false;
            }

            if (y > m_y + m_h)
            {
                return false;
            }

            return true;
        }
    }
}
