namespace GameEngine.Racer.Components.Specialized
{
	/// <summary>
	/// Preview picture: the image named by the label, fitted to the element's box.
	/// </summary>
	internal class InkPreview : InkObject
	{
		private InkImage m_preview;

		public InkPreview(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor)
		{
			m_preview = new InkImage(this, decriptor.m_label, 0, 0, Height, Width, 0, 0, 1f);
		}

		public override void OnRenderTest(float x = 0, float y = 0)
		{
			if (!Visible)
				return;

			m_preview.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
		}

		public override void SetAlpha(float alpha)
		{
			m_preview.SetAlpha(alpha);
		}
	}
}
