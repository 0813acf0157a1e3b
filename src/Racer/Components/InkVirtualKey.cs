using System;
using GameEngine.Engine;
using GameEngine.Engine.gfx;
using GameEngine.Racer.Constants;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameEngine.Racer.Components
{
	/// <summary>
	/// A key of the on-screen keyboard: a button whose default value names the Keys value it
	/// types ("A", "D1", "Space", "Back", "LeftShift" ...). Pressing and releasing it sends that key
	/// to the edited screen through the virtual keyboard handler; the shift key toggles upper case
	/// instead. Letter and digit keys draw their character in the descriptor's font.
	/// </summary>
	internal class InkVirtualKey : InkButton
	{
		private static bool s_shift;

		private Keys m_key;
		private string m_text = "";
		private Font m_font;
		private Color m_color;
		private float m_alpha;

		public InkVirtualKey(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor)
		{
			Enum.TryParse(decriptor.m_defaultValue, true, out m_key);
			if (m_key >= Keys.A && m_key <= Keys.Z)
			{
				m_text = m_key.ToString().ToLower();
			}
			else if (m_key >= Keys.D0 && m_key <= Keys.D9)
			{
				m_text = ((int)(m_key - Keys.D0)).ToString();
			}

			if (decriptor.m_font != null)
			{
				m_font = ResourceManager.GetInstance().GetFont(decriptor.m_font);
			}
			m_color = new Color(decriptor.m_fntcolorR, decriptor.m_fntcolorG, decriptor.m_fntcolorB);
			m_alpha = decriptor.m_fntcolorA / 255f;
		}

		public void SetUpperCase(bool upperCase)
		{
			m_text = upperCase ? m_text.ToUpper() : m_text.ToLower();
		}

		protected override void OnButtonPressedAction()
		{
			if (!IsShift())
			{
				Globals.s_virtualKeyboardHandler.OnVirtualKeyPressed(m_key);
			}
		}

		protected override void OnButtonReleasedAction()
		{
			if (!IsShift())
			{
				Globals.s_virtualKeyboardHandler.OnVirtualKeyReleased(m_key);
			}
			else if (s_shift = !s_shift)
			{
				Globals.s_virtualKeyboardHandler.OnShiftPressed();
			}
			else
			{
				Globals.s_virtualKeyboardHandler.OnShiftReleased();
			}
		}

		private bool IsShift()
		{
			return m_key == Keys.LeftShift || m_key == Keys.RightShift;
		}

		public override void OnRenderTest(float x = 0, float y = 0)
		{
			if (!Visible)
				return;

			base.OnRenderTest(x, y);
			if (m_font != null && m_text.Length > 0)
			{
				m_font.SetColor(m_color);
				m_font.SetA(m_alpha);
				m_font.RenderText(m_text, (int)(x + X + AlignOffsetX + (Width - m_font.GetTextLength(m_text)) / 2), (int)(y + Y + AlignOffsetY + (Height - FontConstants.GetFontHeight(ref m_font)) / 2));
			}
		}
	}
}
