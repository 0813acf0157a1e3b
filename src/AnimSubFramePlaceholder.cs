using GameEngine.Engine;

namespace GameEngine
{
    /// <summary>
    /// A named image sub-frame (its name is its image name) that the game finds by name: it can be
    /// switched off, or drawn with the image a BeforeRender callback returns (wheels), which gets
    /// the placeholder's tint and alpha.
    /// </summary>
    class AnimSubFramePlaceholder : AnimSubFrameImage
    {
        private readonly string m_name;
        private bool m_enabled = true;
        private BeforeRender m_beforeRender;

        public AnimSubFramePlaceholder(string name, Image image, int x, int y, float alpha) : base(image, x, y, alpha)
        {
            m_name = name;
        }

        public string GetName()
        {
            return m_name;
        }

        public void SetEnable(bool enable)
        {
            m_enabled = enable;
        }

        /// <summary>
        /// The callback gets the screen point of the placeholder's top-left corner.
        /// </summary>
        public void SetBeforeRender(BeforeRender beforeRender)
        {
            m_beforeRender = beforeRender;
        }

        public override void OnRender(float x, float y, float scale)
        {
            Render(x, y, scale, false);
        }

        public override void OnRenderFlipHorizontal(float x, float y, float scale)
        {
            Render(x, y, scale, true);
        }

        private void Render(float x, float y, float scale, bool flip)
        {
            if (!m_enabled)
            {
                return;
            }

            Image image = m_image;
            if (m_beforeRender != null)
            {
                float offsetX = flip ? -(m_image.GetX() + m_image.GetWidth()) : m_image.GetX();
                image = m_beforeRender(x + offsetX * scale, y + m_image.GetY() * scale);
                if (image == null)
                {
                    return;
                }
                image.SetColor(m_image.GetColor());
                image.SetA(m_alpha);
            }

            Draw(image, x, y, scale, flip);
        }
    }
}
