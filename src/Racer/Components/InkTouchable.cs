using GameEngine.Engine.input;
using GameEngine.Engine.math;
using Microsoft.Xna.Framework;

namespace GameEngine.Racer.Components
{
	/// <summary>
	/// Base of the widgets that take touches. The touch area is the object's rect in its parent's
	/// space (callers remove the parents' offsets from the event), grown or shrunk around its
	/// centre by the descriptor's touch area factors. The press, reset and release hooks are filled
	/// in by the subclasses.
	/// </summary>
	internal class InkTouchable : InkObject
	{
		private Vector2 m_touchArea = Vector2.One;

		public InkTouchable(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor)
		{
			m_touchArea = decriptor.m_touchArea;
		}

		public InkTouchable(InkObject parent, InkTouchable touchable) : base(parent, touchable)
		{
			m_touchArea = touchable.m_touchArea;
		}

		public InkTouchable(InkObject parent, EInkType objectType) : base(parent, objectType)
		{
		}

		public bool IsTouched(TouchEvent touchEvent)
		{
			float w = Width * m_touchArea.X;
			float h = Height * m_touchArea.Y;
			return new Rect(X + AlignOffsetX - (w - Width) / 2f, Y + AlignOffsetY - (h - Height) / 2f, w, h).IsPointInRect(touchEvent.Position.X, touchEvent.Position.Y);
		}

		protected virtual void ButtonPressed()
		{
		}

		protected virtual void ButtonReset()
		{
		}

		protected virtual bool ButtonReleased()
		{
			return false;
		}
	}
}
