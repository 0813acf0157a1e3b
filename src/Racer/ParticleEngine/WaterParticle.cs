using Microsoft.Xna.Framework;
using GameEngine.Engine;

namespace GameEngine.Racer.ParticleEngine
{
    /// <summary>
    /// A splash particle that does not move. Instead it stretches vertically over time and uses the
    /// move vector as its scale input.
    /// </summary>
    class WaterParticle : BasicParticle
    {
        //  Scale
        private float m_scaleX;
        private float m_scaleY;

        public WaterParticle(Image img, Vector3 position, Vector3 moveVector)
        : base(img, position, moveVector)
        {                       
        }

        /// <summary>
        /// Gravity and position are ignored here. Y grows by dt each update, so the vertical
        /// stretch keeps increasing.
        /// </summary>
        public override float OnUpdate(float dt, Vector3 gravityVector)
        {
            m_timeLeft -= dt;
            if (m_timeLeft < 0f)
            {
                //set on 0 so it can't be negative
                m_timeLeft = 0f;
                return -1f;
            }
            //apply scale gravy effect only on y axis
            m_moveVector.Y += dt;

            return m_timeLeft;
        }

        public override void OnRender(Vector3 position, float scale = 1.0f)
        {            
            //calculate alpha factor and set it for sprite
            float lifeTime = m_timeLeft / m_timeBase;
            m_color.A = (byte)(255.0f * (m_startAlpha + (m_endAlpha - m_startAlpha) * (1.0f - lifeTime)));

            //apply scale on x and y axis
            m_image.SetScaleX(m_moveVector.Z);
            m_image.SetScaleY(m_moveVector.Z * (m_moveVector.Y + 1f));

            m_image.SetColor(m_color);
            m_image.OnRender(m_position.X + position.X, m_position.Y + position.Y, true);
        }

        public Vector3 GetMoveVector()
        {
            return m_moveVector;
        }

        /// <summary>
        /// These stored scales are not read by rendering.
        /// </summary>
        public void SetScaleX(float scaleX)
        {
            m_scaleX = scaleX;
        }

        public void SetScaleY(float scaleY)
        {
            m_scaleY = scaleY;
        }
    }
}
