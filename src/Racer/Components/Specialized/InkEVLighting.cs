using GameEngine.Racer.Events;

namespace GameEngine.Racer.Components.Specialized
{
	/// <summary>
	/// HUD light: the image named by the label, lit (shown) while the last bool sent to its
	/// target was true.
	/// </summary>
	internal class InkEVLighting : InkPreview
	{
		public InkEVLighting(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor)
		{
		}

		public override bool HandleEvent(ValueUpdateEvent valueUpdate)
		{
			if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_BOOL)
			{
				Visible = valueUpdate.m_boolValue;
			}
			return true;
		}
	}
}
