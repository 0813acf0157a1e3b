namespace GameEngine.Racer.Components
{
	/// <summary>
	/// A list row drawn from one of two component screens: the idle look, or the selected look
	/// while selected. Each row gets its own copy of the screens' texts and images, so rows can
	/// hold different texts; id is not used.
	/// </summary>
	internal class InkTouchableListComponent : InkTouchable
	{
		protected InkLayer m_componentIdle;

		protected InkLayer m_componentSelected;

		private bool m_selected;

		public InkTouchableListComponent(InkObject parent, ScreenEnum idle, ScreenEnum selected, EInkType objectType, int id) : base(parent, objectType)
		{
			m_componentIdle = new InkLayer(this, Globals.s_compLoader.GetScreen(idle).m_layers[0].Value, InkLayer.InkTextsAndImages() | InkLayer.InkUpdatables());
			m_componentSelected = new InkLayer(this, Globals.s_compLoader.GetScreen(selected).m_layers[0].Value, InkLayer.InkTextsAndImages() | InkLayer.InkUpdatables());
			Width = m_componentIdle.Width;
			Height = m_componentIdle.Height;
		}

		public InkTouchableListComponent(InkObject parent, InkTouchableListComponent component) : base(parent, component)
		{
			m_componentIdle = new InkLayer(this, component.m_componentIdle, InkLayer.InkTextsAndImages() | InkLayer.InkUpdatables());
			m_componentSelected = new InkLayer(this, component.m_componentSelected, InkLayer.InkTextsAndImages() | InkLayer.InkUpdatables());
		}

		public virtual void Select()
		{
			m_selected = true;
		}

		public virtual void Unselect()
		{
			m_selected = false;
		}

		public bool IsSelected()
		{
			return m_selected;
		}

		private InkLayer Current
		{
			get
			{
				return m_selected ? m_componentSelected : m_componentIdle;
			}
		}

		public override void OnUpdate(float dt)
		{
			base.OnUpdate(dt);
			Current.OnUpdate(dt);
		}

		public override void OnRenderTest(float x = 0f, float y = 0f)
		{
			if (Visible)
			{
				Current.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
			}
		}

		public override void OnRenderTest(float x, float y, float clipRectX, float clipRectY, float clipRectW, float clipRectH)
		{
			if (Visible)
			{
				Current.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY, clipRectX, clipRectY, clipRectW, clipRectH);
			}
		}
	}
}
