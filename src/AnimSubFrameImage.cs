using Microsoft.Xna.Framework;
using GameEngine.Engine;

namespace GameEngine
{
    /// <summary>
    /// An atlas image drawn at an offset from the anchor. It keeps its own copy of the image, whose
    /// position is the offset, so tint and alpha stay per sub-frame. The base alpha (e.g. 0.5 for a
    /// shadow) multiplies every SetA.
    /// </summary>
    class AnimSubFrameImage : AnimSubFrame
    {
        protected readonly Image m_image;
        protected float m_alpha;
        private readonly float m_baseAlpha;

        public AnimSubFrameImage(Image image, int x, int y, float alpha)
        {
            m_image = new Image(image);
            m_image.SetPosition(x, y);
            m_baseAlpha = alpha;
            SetA(1f);
        }

        public Image GetImage()
        {
            return m_image;
        }

        public override void OnRender(float x, float y, float scale)
        {
            Draw(m_image, x, y, scale, false);
        }

        public override void OnRenderFlipHorizontal(float x, float y, float scale)
        {
            Draw(m_image, x, y, scale, true);
        }

        /// <summary>
        /// Draws image at this sub-frame's offset times scale from the anchor x, y. Flipped, the
        /// image is mirrored around the anchor (FlipVertical mirrors U; it is undone afterwards).
        /// </summary>
        protected void Draw(Image image, float x, float y, float scale, bool flip)
        {
            float offsetX = m_image.GetX();
            if (flip)
            {
                offsetX = -(offsetX + image.GetWidth());
                image.FlipVertical();
            }

            AtlasRect rect = image.GetRects()[0];
            float left = x + (offsetX + rect.m_x) * scale;
            float top = y + (m_image.GetY() + rect.m_y) * scale;
            float right = left + rect.m_w * scale;
            float bottom = top + rect.m_h * scale;
            image.OnRender(new Vector3(left, top, 0f), new Vector3(right, top, 0f), new Vector3(left, bottom, 0f), new Vector3(right, bottom, 0f));

            if (flip)
            {
                image.FlipVertical();
            }
        }

        public override void SetA(float alpha)
        {
            m_alpha = alpha * m_baseAlpha;
            m_image.SetA(m_alpha);
        }

        public override void SetColor(Color color)
        {
            m_image.SetColor(color);
        }

        public override void SetColor(byte red, byte green, byte blue, byte alpha)
        {
            m_image.SetColor(red, green, blue, alpha);
        }
    }
}
