using GameEngine.Racer.Events;

namespace GameEngine.Racer.Components.Specialized
{
	/// <summary>
	/// Spinning loading wheel: the elements of the screen named by the label are its frames, shown
	/// one at a time in order. Its target (TCI_LOADING_WHEEL) shows or hides it.
	/// </summary>
	internal class InkLoadingWheel : InkObject
	{
		private const float FRAME_TIME = 0.08f;

		private InkLayer m_wheel;
		private int m_frame;
		private float m_time;

		public InkLoadingWheel(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor)
		{
			m_wheel = Globals.s_compLoader.GetScreen(Globals.s_compLoader.GetScreenId(decriptor.m_label)).m_layers[0].Value;
			ShowFrame(0);
		}

		public override bool HandleEvent(ValueUpdateEvent valueUpdate)
		{
			if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_FORCE_VISIBLE || valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_BOOL)
			{
				Visible = valueUpdate.m_boolValue;
			}
			return true;
		}

		public override void OnUpdate(float dt)
		{
			if (!Visible || m_wheel.m_elements.Count == 0)
				return;

			m_time += dt;
			if (m_time >= FRAME_TIME)
			{
				m_time = 0f;
				ShowFrame((m_frame + 1) % m_wheel.m_elements.Count);
			}
		}

		private void ShowFrame(int frame)
		{
			m_frame = frame;
			for (int i = 0; i < m_wheel.m_elements.Count; i++)
			{
				m_wheel.m_elements[i].Value.Visible = i == frame;
			}
		}

		public override void OnRenderTest(float x = 0, float y = 0)
		{
			if (!Visible)
				return;

			m_wheel.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
		}
	}
}
