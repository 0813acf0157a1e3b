using GameEngine.Engine.input;

namespace GameEngine.Racer.Components.Specialized
{
	/// <summary>
	/// Career map: its own copy of the images and race stars of the screen named by its label,
	/// so each map keeps its own star colours and presses. The stars take star updates and
	/// touches themselves; the map only places them and passes input on in its own space.
	/// </summary>
	internal class InkMap : InkObject
	{
		private InkLayer m_map;

		public InkMap(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor)
		{
			m_map = new InkLayer(this, Globals.s_compLoader.GetScreen(Globals.s_compLoader.GetScreenId(decriptor.m_label)).m_layers[0].Value, InkLayer.InkImagesAndStars());
			m_map.Parent = this;
		}

		public override void OnEnter()
		{
			m_map.OnEnter();
		}

		public override void OnLeave()
		{
			m_map.OnLeave();
		}

		public override void OnUpdate(float dt)
		{
			base.OnUpdate(dt);
			m_map.OnUpdate(dt);
		}

		public override void OnRenderTest(float x = 0, float y = 0)
		{
			if (!Visible)
				return;

			m_map.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
		}

		public override bool OnTouch(TouchEvent touchEvent)
		{
			return PassTouch(touchEvent, m_map.OnTouch);
		}

		public override bool OnMove(TouchEvent touchEvent)
		{
			return PassTouch(touchEvent, m_map.OnMove);
		}

		public override bool OnRelease(TouchEvent touchEvent)
		{
			return PassTouch(touchEvent, m_map.OnRelease);
		}

		public override void SetAlpha(float alpha)
		{
			m_map.SetAlpha(alpha);
		}

		/// <summary>
		/// Moves the touch into the map's space for the stars and back again afterwards.
		/// </summary>
		private bool PassTouch(TouchEvent touchEvent, System.Func<TouchEvent, bool> handler)
		{
			if (!Visible || !Enable)
				return false;

			touchEvent.RemoveOffset(X + AlignOffsetX, Y + AlignOffsetY, true);
			bool handled = handler(touchEvent);
			touchEvent.AddOffset(X + AlignOffsetX, Y + AlignOffsetY, true);
			return handled;
		}
	}
}
