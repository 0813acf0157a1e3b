using GameEngine.Racer.Events;

namespace GameEngine.Racer.Components.Specialized
{
	/// <summary>
	/// HUD light: the image named by the label, lit (shown) while the last bool sent to its
	/// target was true.
	/// </summary>
	internal class InkEVLighting : InkObject
	{
		private InkImage m_light;

		public InkEVLighting(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor)
		{
			m_light = new InkImage(this, decriptor.m_label, 0, 0, Height, Width, 0, 0, 1f);
		}

		public override bool HandleEvent(ValueUpdateEvent valueUpdate)
		{
			if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_BOOL)
			{
				Visible = valueUpdate.m_boolValue;
			}
			return true;
		}

		public override void OnRenderTest(float x = 0, float y = 0)
		{
			if (!Visible)
				return;

			m_light.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
		}

		public override void SetAlpha(float alpha)
		{
			m_light.SetAlpha(alpha);
		}
	}
}
