using System.Collections.Generic;

namespace GameEngine.Racer
{
    /// <summary>
    /// The blue lights of a police car: the beacon placeholders of its sprite, lit in two
    /// alternating halves every POLICE_HALF_SIGNAL_TIME while on. The HUD also draws the lit
    /// beacons at the bottom of the screen while the car chases from behind.
    /// </summary>
    class BeaconComponent : CarComponent
    {
        public enum EnumBeaconState
        {
            EBS_OFF,
            EBS_ON
        }

        private const float HUD_SCALE = 3f;

        List<AnimSubFramePlaceholder> m_beacons;
        Car m_car;
        EnumBeaconState m_state = EnumBeaconState.EBS_OFF;
        float m_timer;

        public BeaconComponent(List<AnimSubFramePlaceholder> beacons, Car car)
        {
            m_beacons = beacons;
            m_car = car;
        }

        public Car GetCar()
        {
            return m_car;
        }

        public EnumBeaconState GetBeaconState()
        {
            return m_state;
        }

        public void SetBeaconState(EnumBeaconState state)
        {
            m_state = state;
            m_timer = 0;
            UpdateLights();
        }

        /// <summary>
        /// The beacons have no sound of their own, so there is nothing to mute.
        /// </summary>
        public void MuteUnmuteSfxs(bool mute)
        {
        }

        /// <summary>
        /// Half 0 (even placeholders) is lit in the first half of each signal period, half 1 (odd
        /// ones) in the second.
        /// </summary>
        private bool IsLit(int idx)
        {
            return m_state == EnumBeaconState.EBS_ON && idx % 2 == (int)(m_timer / Defines.POLICE_HALF_SIGNAL_TIME) % 2;
        }

        private void UpdateLights()
        {
            for (int i = 0; i < m_beacons.Count; i++)
            {
                m_beacons[i].SetEnable(IsLit(i));
            }
        }

        public override void OnUpdate(float dt)
        {
            m_timer += dt;
            if (m_timer >= Defines.POLICE_HALF_SIGNAL_TIME + Defines.POLICE_WHOLE_SIGNAL_TIME)
            {
                m_timer -= Defines.POLICE_HALF_SIGNAL_TIME + Defines.POLICE_WHOLE_SIGNAL_TIME;
            }
            UpdateLights();
        }

        /// <summary>
        /// The lights are part of the car sprite, so the car draws them.
        /// </summary>
        public override void OnRender(float scale)
        {
        }

        /// <summary>
        /// HUD view: the lit beacon images enlarged HUD_SCALE times, side by side, centred on x
        /// with their bottom at y.
        /// </summary>
        public void OnRender(float x, float y)
        {
            for (int i = 0; i < m_beacons.Count; i++)
            {
                if (IsLit(i))
                {
                    Engine.Image img = m_beacons[i].GetImage();
                    img.SetScaleX(HUD_SCALE);
                    img.SetScaleY(HUD_SCALE);
                    // The image keeps its place inside the car sprite, which is taken off here.
                    img.OnRender(x + (i - m_beacons.Count / 2f) * img.GetWidth() * HUD_SCALE - img.GetX(), y - img.GetHeight() * HUD_SCALE - img.GetY());
                }
            }
        }

        public override void SetPosition(float x, float y)
        {
        }

        public override void SetPosition(float x, float y, float z)
        {
        }
    }
}
