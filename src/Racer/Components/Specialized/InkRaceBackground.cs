namespace GameEngine.Racer.Components.Specialized
{
	/// <summary>
	/// Backdrop image of a race background layer: the image named by the label, fitted to the
	/// element's box.
	/// </summary>
	internal class InkRaceBackground : InkObject
	{
		private InkImage m_background;

		public InkRaceBackground(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor)
		{
			m_background = new InkImage(this, decriptor.m_label, 0, 0, Height, Width, 0, 0, 1f);
		}

		public override void OnRenderTest(float x = 0, float y = 0)
		{
			if (!Visible)
				return;

			m_background.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
		}

		public override void SetAlpha(float alpha)
		{
			m_background.SetAlpha(alpha);
		}
	}
}
