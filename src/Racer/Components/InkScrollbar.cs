using System;

namespace GameEngine.Racer.Components
{
	/// <summary>
	/// Scrollbar of an InkScrollable: its thumb is the image named by the label, stretched along
	/// the bar to the visible share of the content and moved along it with the scroll position.
	/// </summary>
	internal class InkScrollbar : InkObject
	{
		protected InkImage m_thumb;

		private bool m_vertical;

		public InkScrollbar(InkObject parent, InkDecriptor decriptor, bool vertical) : base(parent, decriptor)
		{
			m_vertical = vertical;
			m_thumb = new InkImage(this, decriptor.m_label.ToLower(), true);
			m_thumb.Width = Width;
			m_thumb.Height = Height;
			m_thumb.Rescale();
			m_thumb.A = 1f;
		}

		public InkScrollbar(InkObject parent, InkScrollbar scrollbar) : base(parent, scrollbar)
		{
			m_vertical = scrollbar.m_vertical;
			m_thumb = new InkImage(this, scrollbar.m_thumb);
		}

		public void SetOwner(InkObject owner)
		{
			Parent = owner;
		}

		/// <summary>
		/// Sets the bar's length along its axis.
		/// </summary>
		public void ChangeSize(float size)
		{
			if (m_vertical)
			{
				Height = size;
			}
			else
			{
				Width = size;
			}
		}

		/// <summary>
		/// Sets the thumb's length as a share (at most all) of the bar's length.
		/// </summary>
		public void ScaleThumb(float scale)
		{
			scale = Math.Min(1f, scale);
			if (m_vertical)
			{
				m_thumb.Height = Height * scale;
			}
			else
			{
				m_thumb.Width = Width * scale;
			}
			m_thumb.Rescale();
		}

		/// <summary>
		/// Places the thumb along the bar; 0 is the start and 1 the end.
		/// </summary>
		public void SetThumbPosition(float position)
		{
			if (m_vertical)
			{
				m_thumb.Y = (Height - m_thumb.Height) * position;
			}
			else
			{
				m_thumb.X = (Width - m_thumb.Width) * position;
			}
		}

		public override void OnRenderTest(float x = 0f, float y = 0f)
		{
			if (Visible)
			{
				m_thumb.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
			}
		}
	}

	internal class InkVerticalScrollbar : InkScrollbar
	{
		public InkVerticalScrollbar(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor, true)
		{
		}

		public InkVerticalScrollbar(InkObject parent, InkVerticalScrollbar scrollbar) : base(parent, scrollbar)
		{
		}
	}

	internal class InkHorizontalScrollbar : InkScrollbar
	{
		public InkHorizontalScrollbar(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor, false)
		{
		}
	}
}
