/*
 * Draws four AI flags of one car as text lines near the car's screen position, for debugging. The
 * owner passes that position through SetPosition before OnRender, and OnUpdate does nothing.
 */
using GameEngine.Engine;
using GameEngine.Engine.gfx;
using Microsoft.Xna.Framework;

namespace GameEngine.Racer
{
    class DebugComponent : CarComponent
    {
        Vector3 m_position;

        Font m_font;
        Car m_car;

        /// <summary>
        /// The font is loaded by name first and then fetched with that same name.
        /// </summary>
        public DebugComponent(Car car)
        {
            m_car = car;

            //font
            ResourceManager.GetInstance().LoadFont("fonts/font_small_thin", -7, -4);
            m_font = ResourceManager.GetInstance().GetFont("fonts/font_small_thin");
        }

        public override void OnRender(float scale)
        {
            // Lines start 150 above and 200 left of the position and step down 50 each, so the
            // four lines sit at vertical offsets -150, -100, -50 and 0.
            float yOffset = -150;
            m_font.SetColor(Color.White);

            m_font.RenderMonotypeText("canL: "+m_car.GetAi().canTurnLeft.ToString(), (int)m_position.X - 200, (int)(m_position.Y + yOffset), 14, 1.0f);
            yOffset += 50;
            m_font.RenderMonotypeText("canR: " + m_car.GetAi().canTurnRight.ToString(), (int)m_position.X - 200, (int)(m_position.Y + yOffset), 14, 1.0f);
            yOffset += 50;
            m_font.RenderMonotypeText("gnoL: " + m_car.GetAi().grassNearOnLeft.ToString(), (int)m_position.X - 200, (int)(m_position.Y + yOffset), 14, 1.0f);
            yOffset += 50;
            m_font.RenderMonotypeText("gnoR: " + m_car.GetAi().grassNearOnRight.ToString(), (int)m_position.X - 200, (int)(m_position.Y + yOffset), 14, 1.0f);
            yOffset += 50;
        }

        public override void OnUpdate(float dt)
        {
        }

        /// <summary>
        /// This form resets Z to zero; rendering reads only X and Y.
        /// </summary>
        public override void SetPosition(float x, float y)
        {
            m_position.X = x;
            m_position.Y = y;
            m_position.Z = 0;
        }

        public override void SetPosition(float x, float y, float z)
        {
            m_position.X = x;
            m_position.Y = y;
            m_position.Z = z;
        }

    }

}
