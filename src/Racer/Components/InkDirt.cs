using GameEngine.Engine.input;
using GameEngine.Engine.math;

namespace GameEngine.Racer.Components
{
	/// <summary>
	/// A dirt spot of the wash-car game: every rag move over it wipes some of it away, and once
	/// its alpha reaches 0 it is hidden. SetAlpha(1) brings it back for a new round.
	/// </summary>
	internal class InkDirt : InkImage
	{
		private const float WIPE_STEP = 0.04f;

		private Rect m_touchArea = new Rect();

		public InkDirt(InkObject parent, string fileName) : base(parent, fileName, true)
		{
			m_objectType = EInkType.EIK_DIRT;
		}

		/// <summary>
		/// Touches reach the game in its frame's space, so the area is the spot's own rect there.
		/// Must run after the spot is placed.
		/// </summary>
		public void RecalculateTouchArea()
		{
			m_touchArea = new Rect(X + AlignOffsetX, Y + AlignOffsetY, Width, Height);
		}

		public override bool OnTouch(TouchEvent touchEvent)
		{
			return Visible && m_touchArea.IsPointInRect(touchEvent.Position.X, touchEvent.Position.Y);
		}

		public override bool OnMove(TouchEvent touchEvent)
		{
			if (!OnTouch(touchEvent))
				return false;

			SetAlpha(A - WIPE_STEP);
			return true;
		}

		public override void SetAlpha(float alpha)
		{
			base.SetAlpha(alpha > 0f ? alpha : 0f);
			Visible = alpha > 0f;
		}
	}
}
