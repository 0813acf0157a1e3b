/*
 * Holds the active viewport and derives from it the scale ratios and horizontal centering margin
 * that drawing code reads through Globals, recomputing them on each SetViewport call. On request
 * it also gives the blitter an orthographic projection in viewport pixels.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine.Engine.gfx
{
    class Screen
    {
        /// <summary>
        /// Font uses this vertical ratio for both axes, so layouts keep their aspect ratio.
        /// </summary>
        public float m_realYToDefaultY;
        public float m_realXToDefaultX;
        public float m_xOffset;
        public float m_xOffsetPerTwo;

        private Viewport m_viewport;

        public Screen() : base()
        {
            m_viewport = new Viewport();
            m_realYToDefaultY = 1.0f;
            m_realXToDefaultX = 1.0f;
        }

        public void SetViewport(Viewport viewport, bool setupMtx = false)
        {
            m_viewport = viewport;

            CalcScale(setupMtx);
        }

        public void SetViewport(int x, int y, int width, int height, bool setupMtx = false)
        {
            m_viewport.X = x;
            m_viewport.Y = y;
            m_viewport.Width = width;
            m_viewport.Height = height;

            CalcScale(setupMtx);
        }

        private void CalcScale(bool setupMtx = false)
        {
            // Example: a 3000x1440 viewport with a 1280x720 default gives ratio 2, a scaled width
            // of 2560, m_xOffset 440 and a half margin of 220.
            m_realYToDefaultY = m_viewport.Height / Globals.s_screenDefaultResolutionHeight;
            m_realXToDefaultX = m_viewport.Width / Globals.s_screenDefaultResolutionWidth;

            m_xOffset = m_viewport.Width - (Globals.s_screenDefaultResolutionWidth * m_realYToDefaultY);
            m_xOffsetPerTwo = m_xOffset / 2.0f;

            if (setupMtx == true)
            {
                SetupShaderMtx();
            }
        }

        private void SetupShaderMtx()
        {
            float left = 0;
            float right = m_viewport.Width;
            float bottom = m_viewport.Height;
            float top = 0;

            if (Globals.s_bliter != null)
            {
                // Top 0 and bottom at the viewport height put the origin at the top-left with y
                // growing downward; this step is skipped while s_bliter is unset.
                Globals.s_bliter.SetShaderMtx(Matrix.CreateOrthographicOffCenter(left, right, bottom, top, -1.0f, 1.0f));
            }
        }

        public Viewport GetViewport()
        {
            return m_viewport;
        }
    }
}
