using Microsoft.Xna.Framework;
using GameEngine.Engine;

namespace GameEngine.Racer
{
    /// <summary>
    /// The rival's avatar floating above its car, anchored bottom-centre. Like the curse bubble it
    /// is drawn only ahead of the player (Z &gt; 0): full size within 10 segments, shrinking to
    /// nothing at 20.
    /// </summary>
    class AvatarComponent : CarComponent
    {
        Image m_avatar;
        Vector3 m_position;

        public AvatarComponent(string avatarName)
        {
            m_avatar = ResourceManager.GetInstance().GetImage(avatarName);
        }

        public override void SetPosition(float x, float y)
        {
            m_position.X = x;
            m_position.Y = y;
        }

        public override void SetPosition(float x, float y, float z)
        {
            m_position.X = x;
            m_position.Y = y;
            m_position.Z = z;
        }

        public override void OnRender(float scale)
        {
            if (m_position.Z <= 0 || m_position.Z >= Road.s_roadSegmentLength * 20)
            {
                return;
            }

            float avatarScale = 1f;
            if (m_position.Z > Road.s_roadSegmentLength * 10)
            {
                avatarScale = (20f - m_position.Z / Road.s_roadSegmentLength) / 10f;
            }
            m_avatar.SetScaleX(avatarScale);
            m_avatar.SetScaleY(avatarScale);
            m_avatar.OnRender(m_position.X - m_avatar.GetWidth() / 2f * avatarScale, m_position.Y - m_avatar.GetHeight() * avatarScale);
        }

        public override void OnUpdate(float dt)
        {
        }
    }
}
