/*
 * Shows one of two hand images and swaps which one is visible on each music-selection event in the
 * IMSS_START state, so repeated starts alternate the frames; both are drawn at the component's
 * aligned position and share its alpha.
 */
using GameEngine.Racer.Events;

namespace GameEngine.Racer.Components.Specialized
{
	internal class InkMusicSelectionHand: InkObject
	{
		private InkImage[] m_inkImage                       = new InkImage[2];

		public InkMusicSelectionHand(InkObject parent, InkDecriptor decriptor)
			: base(parent, decriptor)
		{
			m_inkImage[0]                                   = new InkImage(this, "car_interior_hand_01.", 0, 0, Height, Width);
			m_inkImage[1]                                   = new InkImage(this, "car_interior_hand_02.", 0, 0, Height, Width);

			// Starts on the first frame; HandleEvent flips both flags together, so the two stay
			// opposite.
			m_inkImage[1].Visible                           = false;
		}

		public override bool HandleEvent(ValueUpdateEvent valueUpdate)
		{
			if(valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_MUSIC_SELECTION)
			{
				if(valueUpdate.m_musicSelectorState == InkMusicSelector.InkMusicSelectorState.IMSS_START)
				{
					m_inkImage[0].Visible                   = !m_inkImage[0].Visible;
					m_inkImage[1].Visible                   = !m_inkImage[1].Visible;
				}
			}

			return true;
		}

		public override void OnRenderTest(float x = 0, float y = 0)
		{
			if(!Visible)
			{
				return;
			}

			m_inkImage[0].OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
			m_inkImage[1].OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
		}

		/// <summary>
		/// Alpha goes to both frames so the hidden one matches when it is shown.
		/// </summary>
		public override void SetAlpha(float alpha)
		{
			m_inkImage[0].SetAlpha(alpha);
			m_inkImage[1].SetAlpha(alpha);
		}
	}
}
