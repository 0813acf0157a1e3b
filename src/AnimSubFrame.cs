using Microsoft.Xna.Framework;

namespace GameEngine
{
    /// <summary>
    /// One drawable part of an animation frame, placed relative to the animation's anchor.
    /// </summary>
    abstract class AnimSubFrame
    {
        public abstract void OnRender(float x, float y, float scale);

        public abstract void OnRenderFlipHorizontal(float x, float y, float scale);

        public abstract void SetA(float alpha);

        public abstract void SetColor(Color color);

        public abstract void SetColor(byte red, byte green, byte blue, byte alpha);
    }
}
