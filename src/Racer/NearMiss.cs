/*
 * Draws a near-miss indicator made of a background and three bars. Each image is drawn twice: once
 * as loaded and once as a horizontally flipped copy placed below it, and the whole set is also
 * flipped vertically for the right side. RefreshPointIndicator lights one bar for half a second,
 * sends a HUD event and resets the fade value. OnUpdate counts the bar timers down and, once all
 * three have run out, fades m_alpha to zero over half a second. OnRender draws only while m_alpha
 * is above zero, and draws each bar only while its timer is above zero.
 */
using Microsoft.Xna.Framework;
using GameEngine.Engine;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;

namespace GameEngine.Racer
{

	internal class NearMiss : CarComponent
	{
		public enum EnumNearMiss
		{
			ENM_LEFT,
			ENM_RIGHT
		};
		private Vector3 m_position;
		private Image m_bg;
		private Image m_bar0;
		private Image m_bar1;
		private Image m_bar2;
		private Image m_bgFlip;
		private Image m_barFlip0;
		private Image m_barFlip1;
		private Image m_barFlip2;
		private float m_timeBar0Left;
		private float m_timeBar1Left;
		private float m_timeBar2Left;
		private float m_alpha;


        public NearMiss(EnumNearMiss side, Vector3 position) : base()
		{
			m_position = (position);

			m_bg = (ResourceManager.GetInstance().GetImage("nearmiss_bg.png"));
			m_bar0 = ResourceManager.GetInstance().GetImage("nearmiss_bar_01.png");
			m_bar1 = ResourceManager.GetInstance().GetImage("nearmiss_bar_02.png");
			m_bar2 = ResourceManager.GetInstance().GetImage("nearmiss_bar_03.png");

			m_bgFlip = ResourceManager.GetInstance().GetImage("nearmiss_bg.png");
			m_bgFlip.FlipHorizontal();

			m_barFlip0 = ResourceManager.GetInstance().GetImage("nearmiss_bar_01.png");
			m_barFlip0.FlipHorizontal();

			m_barFlip1 = ResourceManager.GetInstance().GetImage("nearmiss_bar_02.png");
			m_barFlip1.FlipHorizontal();

			m_barFlip2 = ResourceManager.GetInstance().GetImage("nearmiss_bar_03.png");
			m_barFlip2.FlipHorizontal();

			// For ENM_RIGHT every image, including the horizontally flipped copies, is also
			// flipped vertically; ENM_LEFT keeps them as they are.
			if (side == EnumNearMiss.ENM_RIGHT)
			{
				m_bg.FlipVertical();
				m_bar0.FlipVertical();
				m_bar1.FlipVertical();
				m_bar2.FlipVertical();

				m_bgFlip.FlipVertical();
				m_barFlip0.FlipVertical();
				m_barFlip1.FlipVertical();
				m_barFlip2.FlipVertical();
			}
			m_bg.SetPosition((int)(m_position.X), (int)(m_position.Y));

			m_bar0.SetPosition((int)(m_position.X), (int)(m_position.Y));
			m_bar1.SetPosition((int)(m_position.X), (int)(m_position.Y));
			m_bar2.SetPosition((int)(m_position.X), (int)(m_position.Y));

			// The flipped copies start one background height below the position; OnRender moves
			// them again to match the scaled height.
			m_bgFlip.SetPosition((int)(m_position.X), (int)(m_position.Y) + m_bg.GetHeight());

			m_barFlip0.SetPosition((int)(m_position.X), (int)(m_position.Y) + m_bg.GetHeight());
			m_barFlip1.SetPosition((int)(m_position.X), (int)(m_position.Y) + m_bg.GetHeight());
			m_barFlip2.SetPosition((int)(m_position.X), (int)(m_position.Y) + m_bg.GetHeight());

		}
		/// <summary>
		/// Ids 0, 1 and 2 restart the timer of bar 0, 1 or 2 at 0.5 s and send barID 3, 2 or 1 in
		/// the event. Any other id starts no timer and sends 0. In every case m_alpha goes back to
		/// 1.
		/// </summary>
		public void RefreshPointIndicator(int id)
		{
			int barID = 0;
			switch (id)
			{
				case 0:
					m_timeBar0Left = 0.5f;
					barID = 3;
					break;
				case 1:
					m_timeBar1Left = 0.5f;
					barID = 2;
					break;
				case 2:
					m_timeBar2Left = 0.5f;
					barID = 1;
					break;
				default:
					break;
			}
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_HUD_TIME_LEFT, new ValueUpdateEvent(new Vector2(m_position.X, m_position.Y), barID));
			m_alpha = 1.0f;
		}
		public override void OnUpdate(float dt)
		{
            // visibleHide stays true only if all three timers fell below zero in this update; if
            // any timer is still at or above zero, m_alpha is left unchanged.
            bool visibleHide = true;
			m_timeBar0Left -= dt;
			m_timeBar1Left -= dt;
			m_timeBar2Left -= dt;
			if (m_timeBar0Left < 0.0f)
			{
				m_timeBar0Left = 0.0f;
			}
            else
            {
                visibleHide = false;
            }
			if (m_timeBar1Left < 0.0f)
			{
				m_timeBar1Left = 0.0f;
			}
            else
            {
                visibleHide = false;
            }
			if (m_timeBar2Left < 0.0f)
			{
				m_timeBar2Left = 0.0f;
			}
            else
            {
                visibleHide = false;
            }

            if (visibleHide)
            {
                // The fade takes 0.5 s from 1: at dt 0.1, m_alpha drops by 0.2 per update and
                // reaches 0 after five updates.
                m_alpha -= dt * 2.0f;
                if (m_alpha < 0.0f)
                {
                    m_alpha = 0.0f;
                }
            }
		}

		public override void OnRender(float scale)
		{
			if (m_alpha > 0)
			{

				// The flipped copies sit one scaled background height below the position; with
				// position.Y 100, a background 80 high and scale 0.5, bgPosY is 140.
				float bgPosY = m_position.Y + (m_bg.GetHeight() * scale);
				m_bg.SetScaleX(scale);
				m_bg.SetScaleY(scale);
				// The unflipped images keep the position set in the constructor, since zero
				// offsets are passed.
				m_bg.OnRender(0, 0, true);
                m_bgFlip.SetPosition((int)(m_position.X), (int)(bgPosY));
                m_bgFlip.SetScaleX(scale);
                m_bgFlip.SetScaleY(scale);
                m_bgFlip.OnRender(0, 0, true);

				if (m_timeBar0Left > 0)
				{
                    m_bar0.SetScaleX(scale);
                    m_bar0.SetScaleY(scale);
                    m_bar0.OnRender(0, 0, true);
                    m_barFlip0.SetPosition((int)(m_position.X), (int)(bgPosY));
                    m_barFlip0.SetScaleX(scale);
                    m_barFlip0.SetScaleY(scale);
					m_barFlip0.OnRender(0, 0, true);
				}
				if (m_timeBar1Left > 0)
				{
                    m_bar1.SetScaleX(scale);
                    m_bar1.SetScaleY(scale);
                    m_bar1.OnRender(0, 0, true);
                    m_barFlip1.SetPosition((int)(m_position.X), (int)(bgPosY));
                    m_barFlip1.SetScaleX(scale);
                    m_barFlip1.SetScaleY(scale);
                    m_barFlip1.OnRender(0, 0, true);
				}
				if (m_timeBar2Left > 0)
				{
                    m_bar2.SetScaleX(scale);
                    m_bar2.SetScaleY(scale);
                    m_bar2.OnRender(0, 0, true);
                    m_barFlip2.SetPosition((int)(m_position.X), (int)(bgPosY));
                    m_barFlip2.SetScaleX(scale);
                    m_barFlip2.SetScaleY(scale);
                    m_barFlip2.OnRender(0, 0, true);
				}

			}
		}
		/// <summary>
		/// The position is set once in the constructor; both SetPosition overloads leave it
		/// unchanged.
		/// </summary>
		public override void SetPosition(float x, float y)
		{
		}
		public override void SetPosition(float x, float y, float z)
		{
		}
	}

}
