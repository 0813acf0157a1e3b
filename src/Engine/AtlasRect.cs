/*
 * Holds one atlas frame: its pixel position and size, the texture coordinates of its top-left and
 * bottom-right edges, and a flip flag; the copy constructor copies every field.
 */
namespace GameEngine.Engine
{
    class AtlasRect
    {
        public int m_x;
        public int m_y;
        public int m_w;
        public int m_h;
        public float m_uvX;
        public float m_uvY;
        public float m_uvW;
        public float m_uvH;
        public bool m_flip;

        public AtlasRect(AtlasRect srcRect)
        {
            m_uvX = srcRect.m_uvX;
            m_uvY = srcRect.m_uvY;
            m_uvW = srcRect.m_uvW;
            m_uvH = srcRect.m_uvH;
            m_flip = srcRect.m_flip;

            m_x = srcRect.m_x;
            m_y = srcRect.m_y;
            m_w = srcRect.m_w;
            m_h = srcRect.m_h;
        }

        public AtlasRect() { }
    }
}
