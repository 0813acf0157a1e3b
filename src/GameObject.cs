using Microsoft.Xna.Framework;

namespace GameEngine
{
    /// <summary>
    /// Base of the objects placed in the road's 3D space (camera, cars, start lights): a position
    /// and a width.
    /// </summary>
    internal class GameObject
    {
        public Vector3 m_position;
        protected float m_width;

        public void SetPosition(float x, float y, float z)
        {
            m_position.X = x;
            m_position.Y = y;
            m_position.Z = z;
        }

        public Vector3 GetPosition()
        {
            return m_position;
        }

        public float GetWidth()
        {
            return m_width;
        }
    }
}
