using Microsoft.Xna.Framework;
using GameEngine.Engine;
using static GameEngine.Engine.Tools;
using GameEngine.Racer.Components;

namespace GameEngine
{
    /// <summary>
    /// An animation placed on a road segment: world position, the fraction along the segment it
    /// was added at, and what touching it does to a car.
    /// </summary>
    internal class AnimWrapper
    {
        public AnimObject m_animation;
        public CarCollisionType m_collisionType;
        public Vector3 m_position;
        public float m_zPercentPosition;

        public AnimWrapper()
        {
        }

        /// <summary>
        /// Projects the position (plus the segment's curve offset) and draws the animation there;
        /// scale is the segment's pixels per world unit.
        /// </summary>
        public void OnRender(Vector3 renderOffset, float scale)
        {
            Vector3 point = Globals.s_camera.TransformPoint(m_position + renderOffset, 1f);
            m_animation.OnRender(point.X, point.Y, scale);
        }
    }
}
