/*
 * A particle that moves by a velocity plus gravity and counts its lifetime down, changing alpha
 * and scale linearly from start to end values as it ages. The owner sets the lifetime with both
 * SetLifeTime and SetTimeLeft, then calls OnUpdate each frame and drops the particle when that
 * returns a negative value. OnRender uses the remaining fraction of life to scale and tint the
 * Image, then draws it. OnRender divides by the lifetime, so SetLifeTime needs a nonzero value
 * before the first draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameEngine.Engine;

namespace GameEngine.Racer.ParticleEngine
{
    class BasicParticle
    {
        #region members

        /// <summary>
        /// The image whose scale and color OnRender overwrites on every call before drawing it.
        /// </summary>
        protected Image m_image;
        protected Vector3 m_position;
        protected Vector3 m_moveVector;
        protected Color m_color;
        protected float m_startAlpha;
        protected float m_endAlpha;
        protected float m_startScale;
        protected float m_endScale;
        /// <summary>
        /// Seconds still to live; OnUpdate lowers it and clamps it at zero once it expires.
        /// </summary>
        protected float m_timeLeft;
        /// <summary>
        /// The full lifetime, which OnRender uses as the divisor to find how much of the life is
        /// left.
        /// </summary>
        protected float m_timeBase;

        #endregion

        #region Constructors

        public BasicParticle(Image img, Vector3 position, Vector3 moveVector)
        {
            m_image = img;
            m_position = position;
            m_moveVector = moveVector;
            // Start and end alpha both begin as the image's own alpha, so the particle does not
            // fade until the setters change them.
            m_startAlpha = (float)img.GetColor().A;
            m_endAlpha = (float)img.GetColor().A;
            m_color = new Color(1f, 1f, 1f);
            m_startScale = 1f;
            m_endScale = 1f;
            m_timeLeft = 0f;
            m_timeBase = 0f;
        }

        #endregion

        #region Functions 

        public void AddPositionOffset(float offsetX, float offsetY, float offsetZ)
        {
            m_position.X += offsetX;
            m_position.Y += offsetY;
            m_position.Z += offsetZ;
        }

        public void AddPositionOffset(Vector3 offset)
        {
            m_position += offset;
        }

        public void SetColor(Color color)
        {
            m_color = color;
        }

        public void SetStartAlpha(float alpha)
        {
            m_startAlpha = alpha;
        }

        public float GetStartAlpha()
        {
            return m_startAlpha;
        }

        public void SetEndAlpha(float alpha)
        {
            m_endAlpha = alpha;
        }

        public float GetEndAlpha()
        {
            return m_endAlpha;
        }

        public void SetStartScale(float scale)
        {
            m_startScale = scale;
        }

        public float GetStartScale()
        {
            return m_startScale;
        }

        public void SetEndScale(float scale)
        {
            m_endScale = scale;
        }

        public float GetEndScale()
        {
            return m_endScale;
        }

        public void SetLifeTime(float time)
        {
            m_timeBase = time;
        }

        public float GetLifeTime()
        {
            return m_timeBase;
        }

        public void SetTimeLeft(float time)
        {
            m_timeLeft = time;
        }

        public float GetTimeLeft()
        {
            return m_timeLeft;
        }

        #endregion

        /// <summary>
        /// Returns the time left, or -1 once it falls below zero. A value of exactly 0 is not below
        /// zero, so the particle survives one more update. Position moves by (velocity + gravity) *
        /// dt, but gravity is added to the velocity without dt. For example, with dt 0.5, velocity
        /// (2,0,0) and gravity (0,1,0), position gains (1,0.5,0) and velocity becomes (2,1,0).
        /// </summary>
        public virtual float OnUpdate(float dt, Vector3 gravityVector)
        {
            m_timeLeft -= dt;
            if (m_timeLeft < 0f)
            {
                //set on 0 so it can't be negative
                m_timeLeft = 0f;
                return -1f;
            }
            m_position += (m_moveVector + gravityVector) * dt;
            m_moveVector += gravityVector;

            return m_timeLeft;
        }

        /// <summary>
        /// Example: with time left 0.5 of a 2-second life, the normalized value is 0.25. With start
        /// scale 1 and end scale 3, factor = 1 + 2 * 0.75 = 2.5. With start alpha 1 and end alpha
        /// 0, alpha = 255 * 0.25 = 63.75, which the byte cast truncates to 63.
        /// </summary>
        public virtual void  OnRender(Vector3 position, float scale = 1.0f)
        {
            //calculate life
            float normalizedLifeTime = m_timeLeft / m_timeBase;
            //calculate scale factor and set it for sprite
            float factor = m_startScale + (m_endScale - m_startScale) * (1.0f - normalizedLifeTime);
            //calculate alpha factor and set it for sprite
            m_color.A = (byte)(255.0f * (m_startAlpha + (m_endAlpha - m_startAlpha) * (1.0f - normalizedLifeTime)));

            m_image.SetScaleX(factor * scale);
            m_image.SetScaleY(factor * scale);
            m_image.SetColor(m_color);
            // The particle's own position is multiplied by scale and the caller's position is then
            // added unscaled, so scale also spreads particles apart around that origin.
            m_image.OnRender(m_position.X * scale + position.X, m_position.Y * scale + position.Y, true);
        }
    }
}
