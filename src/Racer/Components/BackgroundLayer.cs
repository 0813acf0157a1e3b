using System.Collections.Generic;

namespace GameEngine.Racer.Components
{
    /// <summary>
    /// One parallax layer behind the road, loaded from a background screen file. The X offset
    /// accumulates the sideways scroll; OnRender repeats the layer across the screen, while
    /// OnRenderOnce draws a single copy (the incoming layer of a theme change, which slides in
    /// from one side).
    /// </summary>
    class BackgroundLayer
    {
        private SVGParser m_screen;
        private float m_positionX;
        private float m_xOffset;
        private float m_yOffset;

        /// <summary>
        /// fileName is "theme/bg_layerNN.ink" under the content folder.
        /// </summary>
        public BackgroundLayer(string fileName)
        {
            m_screen = new SVGParser(fileName);

            // Moving items wrap around by this layer's width.
            foreach (KeyValuePair<string, InkLayer> layer in m_screen.m_layers)
            {
                foreach (KeyValuePair<string, InkObject> element in layer.Value.m_elements)
                {
                    if (element.Value is InkBgItem)
                    {
                        ((InkBgItem)element.Value).SetParentLayer(this);
                    }
                }
            }
        }

        public void CenterOnScreen()
        {
            m_positionX = (Globals.s_screenDefaultResolutionWidth - GetWidth()) / 2.0f;
            m_xOffset = 0;
        }

        public float GetPositionX()
        {
            return m_positionX;
        }

        public float GetWidth()
        {
            return m_screen.m_width;
        }

        public float GetXOffset()
        {
            return m_xOffset;
        }

        /// <summary>
        /// Scrolls by delta; the offset adds up frame by frame.
        /// </summary>
        public void SetXOffset(float delta)
        {
            m_xOffset += delta;
        }

        public void SetXOffsetByForce(float xOffset)
        {
            m_xOffset = xOffset;
        }

        public void SetYOffset(float yOffset)
        {
            m_yOffset = yOffset;
        }

        public void OnUpdate(float dt)
        {
            m_screen.OnUpdate(dt);
        }

        /// <summary>
        /// Draws copies one width apart so the layer covers the screen whatever the offset.
        /// </summary>
        public void OnRender()
        {
            float width = GetWidth();
            if (width <= 0)
            {
                return;
            }

            float x = (m_positionX + m_xOffset) % width;
            if (x > 0)
            {
                x -= width;
            }
            for (; x < Globals.s_screenDefaultResolutionWidth; x += width)
            {
                m_screen.OnRenderTest(x, m_yOffset);
            }
        }

        public void OnRenderOnce()
        {
            m_screen.OnRenderTest(m_positionX + m_xOffset, m_yOffset);
        }
    }
}
