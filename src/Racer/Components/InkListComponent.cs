namespace GameEngine.Racer.Components
{
	/// <summary>
	/// A list row drawn from its own copy of a component screen's texts and images; id is not used.
	/// </summary>
	internal class InkListComponent : InkObject
	{
		protected InkLayer m_component;

		public InkListComponent(InkObject parent, ScreenEnum screen, EInkType objectType, int id) : base(parent, objectType)
		{
			m_component = new InkLayer(this, Globals.s_compLoader.GetScreen(screen).m_layers[0].Value, InkLayer.InkTextsAndImages() | InkLayer.InkUpdatables());
			Width = m_component.Width;
			Height = m_component.Height;
		}

		public override void OnUpdate(float dt)
		{
			base.OnUpdate(dt);
			m_component.OnUpdate(dt);
		}

		public override void OnRenderTest(float x = 0f, float y = 0f)
		{
			if (Visible)
			{
				m_component.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
			}
		}

		public override void OnRenderTest(float x, float y, float clipRectX, float clipRectY, float clipRectW, float clipRectH)
		{
			if (Visible)
			{
				m_component.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY, clipRectX, clipRectY, clipRectW, clipRectH);
			}
		}
	}
}
