using System.Collections.Generic;

using GameEngine.Racer.Events;

namespace GameEngine.Racer.Components.Specialized
{
	/// <summary>
	/// HUD nitro box: the screen named by the label holds the box, whose images with a Value of 1
	/// or more are the shot lights. Its target (TCI_NITRO) gets the number of shots left as an
	/// int, which lights the lights up to that Value, and a bool that shows or hides the box.
	/// </summary>
	internal class InkNitroBox : InkObject
	{
		private InkLayer m_nitroBox;

		public InkNitroBox(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor)
		{
			m_nitroBox = Globals.s_compLoader.GetScreen(Globals.s_compLoader.GetScreenId(decriptor.m_label)).m_layers[0].Value;
			ShowShots(0);
		}

		public override bool HandleEvent(ValueUpdateEvent valueUpdate)
		{
			if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT)
			{
				ShowShots(valueUpdate.m_intValue);
			}
			else if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_BOOL)
			{
				Visible = valueUpdate.m_boolValue;
			}
			return true;
		}

		private void ShowShots(int shots)
		{
			foreach (KeyValuePair<string, InkObject> ink in m_nitroBox.m_elements)
			{
				int value = (ink.Value as InkImage)?.Value ?? 0;
				if (value >= 1)
				{
					ink.Value.Visible = value <= shots;
				}
			}
		}

		public override void OnRenderTest(float x = 0, float y = 0)
		{
			if (!Visible)
				return;

			m_nitroBox.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
		}
	}
}
