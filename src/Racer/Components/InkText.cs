/*
 * Keeps the shown string in m_text and draws it with a font fetched on first use. HandleEvent
 * sends each update type to one of the SetText overloads, which format the number and apply the
 * uppercase rule. Between StartEditing and StopEditing, OnKeyPressed edits m_text at m_cursor. A
 * single clock, m_time, drives the motion flight, the alpha wave and the cursor blink, and both a
 * new motion and StartEditing reset it to 0. Both render forms call PrepareRender first, because
 * it sets colour and alpha on the font before the text is measured and drawn.
 */
using System;
using GameEngine.Engine;
using GameEngine.Engine.gfx;
using GameEngine.Engine.input;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameEngine.Racer.Components
{
	/// <summary>
	/// A string drawn in a font inside the element's rect, aligned by the descriptor. It shows the
	/// value updates aimed at its target; an editable text starts typing into itself on a touch or on
	/// a "show_keypad" button of its target and sends the text back to its target as VUT_STRING when
	/// editing ends (the one update the navigation waits for), and a moveable text flies "+N" from a
	/// VUT_INT_MOTION position to its own place and then sends N back as VUT_STRING_POST_MOTION.
	/// </summary>
	internal class InkText : InkTouchable
	{
		/// <summary>
		/// Seconds a "+N" flight lasts; at m_time 0.25 the text is drawn halfway, as progress is
		/// 0.25 / 0.5 = 0.5.
		/// </summary>
		private const float MOTION_TIME = 0.5f;

		/// <summary>
		/// Starts empty, so Length, Insert and Remove work before any SetText.
		/// </summary>
		private string m_text = "";
		private string m_fontName;
		private Font m_font;
		private Color m_color;
		private Color m_specialColor;
		private Color m_disabledColor;
		private bool m_hasSpecialColor;
		private bool m_hasDisabledColor;
		private bool m_useSpecialColor;
		private EInkAlign m_align;
		/// <summary>
		/// This alpha is kept here rather than in the base class; SetAlpha and GetAlpha read and
		/// write it, and PrepareRender hands it to the font.
		/// </summary>
		private float m_alpha = 1f;
		/// <summary>
		/// Period in seconds of the alpha wave; 0 or less turns the wave off.
		/// </summary>
		private float m_alphaWavePeriod;
		private float m_time;

		private bool m_forceUppercase;
		/// <summary>
		/// Typing stops at this many characters; with 0, characters can only be deleted.
		/// </summary>
		private int m_maxLength;
		private bool m_startEditingOnEnter;
		private bool m_editing;
		private bool m_shift;
		/// <summary>
		/// Typing position, from 0 to m_text.Length.
		/// </summary>
		private int m_cursor;

		/// <summary>
		/// Motion state: start position and value of the current "+N" flight, set by a
		/// VUT_INT_MOTION update.
		/// </summary>
		private bool m_moving;
		private Vector2 m_motionStart;
		private int m_motionValue;

		/// <summary>
		/// Reused for every clipped draw instead of being built each frame.
		/// </summary>
		private TextToRender m_textToRender = new TextToRender();

		public InkText(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor)
		{
			m_fontName = decriptor.m_font;
			m_color = new Color(decriptor.m_fntcolorR, decriptor.m_fntcolorG, decriptor.m_fntcolorB, decriptor.m_fntcolorA);
			m_specialColor = new Color(decriptor.m_fntcolor_specialR, decriptor.m_fntcolor_specialG, decriptor.m_fntcolor_specialB, decriptor.m_fntcolor_specialA);
			m_disabledColor = new Color(decriptor.m_fntcolor_disabledR, decriptor.m_fntcolor_disabledG, decriptor.m_fntcolor_disabledB, decriptor.m_fntcolor_disabledA);
			m_hasSpecialColor = decriptor.m_fntcolor_special;
			m_hasDisabledColor = decriptor.m_fntcolor_disabled;
			m_align = decriptor.m_align;
			m_alphaWavePeriod = decriptor.m_textAlphaWavePeriod;
			m_forceUppercase = decriptor.m_forceUppercase;
			m_maxLength = decriptor.m_textMaxLength;
			m_startEditingOnEnter = decriptor.m_startEditingTextOnEnter;
			// The label is a TextLabels name (kept lower case by the descriptor).
			if (decriptor.m_label != null && decriptor.m_label.Length > 0)
			{
				// m_forceUppercase is already set at this point, so the label is upper-cased when
				// the descriptor asks for it.
				SetText(Globals.s_textDict.GetStringByString(decriptor.m_label.ToUpper()));
			}
			if (ObjectType == EInkType.EIK_TEXT_EDITABLE)
			{
				// Editable texts also listen for button events so that a keypad button aimed at
				// their target can start editing.
				Globals.s_eventManager.RegisterButtonHandler(HandleEvent);
			}
		}

		/// <summary>
		/// Copies text, style and alpha only; editing, cursor and motion state are not copied, so
		/// the copy starts idle.
		/// </summary>
		public InkText(InkObject parent, InkText inkText) : base(parent, inkText)
		{
			m_text = inkText.m_text;
			m_fontName = inkText.m_fontName;
			m_color = inkText.m_color;
			m_specialColor = inkText.m_specialColor;
			m_disabledColor = inkText.m_disabledColor;
			m_hasSpecialColor = inkText.m_hasSpecialColor;
			m_hasDisabledColor = inkText.m_hasDisabledColor;
			m_align = inkText.m_align;
			m_alpha = inkText.m_alpha;
			m_alphaWavePeriod = inkText.m_alphaWavePeriod;
			m_forceUppercase = inkText.m_forceUppercase;
			m_maxLength = inkText.m_maxLength;
			m_startEditingOnEnter = inkText.m_startEditingOnEnter;
		}

		public void SetText(string text)
		{
			// A null text becomes "", so m_text is never null for later Insert, Remove or Length
			// calls.
			m_text = text == null ? "" : (m_forceUppercase ? text.ToUpper() : text);
			// Keeps the cursor inside a shorter text: a cursor at 5 with new text "abc" moves to
			// 3.
			m_cursor = Math.Min(m_cursor, m_text.Length);
		}

		public void SetText(int value, ValueUpdateEvent.ValueUpdateType type)
		{
			switch (type)
			{
				case ValueUpdateEvent.ValueUpdateType.VUT_INT_CASH:
					// SPECIAL_COST (-2) is the cost of what is maxed or not needed: no price shows.
					SetText(value == SaveGame.SPECIAL_COST ? "" : "$" + value);
					break;
				case ValueUpdateEvent.ValueUpdateType.VUT_INT_MULTIPLIER:
					SetText("x" + value);
					break;
				case ValueUpdateEvent.ValueUpdateType.VUT_INT_DISTANCE:
					SetText(value + "m");
					break;
				case ValueUpdateEvent.ValueUpdateType.VUT_INT_PERCENT:
					SetText(value + "%");
					break;
				case ValueUpdateEvent.ValueUpdateType.VUT_INT_FIXED_LEN_2:
					// D2 pads to two digits: 7 gives "07", while 123 stays "123".
					SetText(value.ToString("D2"));
					break;
				case ValueUpdateEvent.ValueUpdateType.VUT_INT_FIXED_LEN_2_DOT:
					SetText(value.ToString("D2") + ".");
					break;
				case ValueUpdateEvent.ValueUpdateType.VUT_INT_FIXED_LEN_3:
					SetText(value.ToString("D3"));
					break;
				default:
					SetText(value.ToString());
					break;
			}
		}

		public void SetText(float value, ValueUpdateEvent.ValueUpdateType type)
		{
			switch (type)
			{
				case ValueUpdateEvent.ValueUpdateType.VUT_FLOAT_PERCENT:
					// Rounds to a whole percent: 0.456 becomes 46 and shows as "46%".
					SetText((int)Math.Round(value * 100f) + "%");
					break;
				case ValueUpdateEvent.ValueUpdateType.VUT_FLOAT_PERCENT_WITHOUT_SYMBOL:
					SetText(((int)Math.Round(value * 100f)).ToString());
					break;
				case ValueUpdateEvent.ValueUpdateType.VUT_FLOAT_TIME:
					// Seconds shown as hh:mm:ss.fff, the shape of the "--:--:--.---" placeholders.
					SetText(TimeSpan.FromSeconds(Math.Max(0f, value)).ToString(@"hh\:mm\:ss\.fff"));
					break;
				default:
					// Up to two decimals with a dot in any culture: 3.14159 gives "3.14" and 2.0
					// gives "2".
					SetText(value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
					break;
			}
		}

		private static string Label(TextLabels label)
		{
			return Globals.s_textDict.GetStringById((int)label);
		}

		public override bool HandleEvent(ButtonEvent btnEvent)
		{
			// Only a keypad button aimed at this text's own target starts editing, with the cursor
			// at the end.
			if (btnEvent.PressAction == EInkPressAction.EIPA_SHOW_KEYPAD && btnEvent.EventTarget == EventTargetId)
			{
				m_cursor = m_text.Length;
				StartEditing();
			}
			// Every button event returns true, whether or not it matched.
			return true;
		}

		public override bool HandleEvent(ValueUpdateEvent valueUpdate)
		{
			ValueUpdateEvent.ValueUpdateType type = valueUpdate.m_valueUpdateType;
			// Moveable texts react only to VUT_INT_MOTION and ignore every other update type.
			if (ObjectType == EInkType.EIK_TEXT_MOVEABLE)
			{
				if (type == ValueUpdateEvent.ValueUpdateType.VUT_INT_MOTION)
				{
					// A motion still in flight is delivered before the next one starts.
					if (m_moving)
					{
						FinishMotion();
					}
					m_moving = true;
					m_time = 0f;
					m_motionStart = valueUpdate.m_position;
					m_motionValue = valueUpdate.m_intValue;
					// An m_intValue of 50 shows "+50" while it flies from m_position.
					SetText("+" + m_motionValue);
				}
				return true;
			}
			switch (type)
			{
				case ValueUpdateEvent.ValueUpdateType.VUT_STRING:
					SetText(valueUpdate.m_stringValue);
					break;
				case ValueUpdateEvent.ValueUpdateType.VUT_STRING_EDITABLE:
					SetText(valueUpdate.m_stringValue);
					// The cursor goes to the end so typing appends to the given text.
					m_cursor = m_text.Length;
					StartEditing();
					break;
				case ValueUpdateEvent.ValueUpdateType.VUT_LABEL:
					SetText(Label(valueUpdate.m_labelValue));
					break;
				case ValueUpdateEvent.ValueUpdateType.VUT_LABEL_WTP:
					SetText(Label(valueUpdate.m_labelValue) + " " + Label(TextLabels.TEXT_PERMANENTLY));
					break;
				case ValueUpdateEvent.ValueUpdateType.VUT_LABEL_WT_P:
					// Builds "<label> <for> $<amount>", e.g. a 500 amount ends in " $500".
					SetText(Label(valueUpdate.m_labelValue) + " " + Label(TextLabels.TEXT_FOR) + " $" + valueUpdate.m_intValue);
					break;
				case ValueUpdateEvent.ValueUpdateType.VUT_LABEL_AYS:
					SetText(Label(TextLabels.TEXT_ARE_YOU_SURE) + " " + Label(valueUpdate.m_labelValue));
					break;
				case ValueUpdateEvent.ValueUpdateType.VUT_LABEL_AYS_UP:
					SetText(Label(TextLabels.TEXT_ARE_YOU_SURE_2) + " " + Label(valueUpdate.m_labelValue));
					break;
				case ValueUpdateEvent.ValueUpdateType.VUT_LABEL_RACE_NAME:
					SetText(valueUpdate.m_intValue + ". " + Label(valueUpdate.m_labelValue));
					break;
				case ValueUpdateEvent.ValueUpdateType.VUT_TEXT_SPECIAL_COLOR:
					m_useSpecialColor = valueUpdate.m_boolValue;
					break;
				case ValueUpdateEvent.ValueUpdateType.VUT_TEXT_SPECIAL_COLOR_UPDATE:
					// Each update flips between the special and the normal colour, so the text blinks.
					m_useSpecialColor = !m_useSpecialColor;
					break;
				case ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE:
				case ValueUpdateEvent.ValueUpdateType.VUT_FORCE_VISIBLE:
					Visible = valueUpdate.m_boolValue;
					break;
				case ValueUpdateEvent.ValueUpdateType.VUT_ENABLE:
					SetEnable(valueUpdate.m_boolValue);
					break;
				case ValueUpdateEvent.ValueUpdateType.VUT_FLOAT:
				case ValueUpdateEvent.ValueUpdateType.VUT_FLOAT_PERCENT:
				case ValueUpdateEvent.ValueUpdateType.VUT_FLOAT_PERCENT_WITHOUT_SYMBOL:
				case ValueUpdateEvent.ValueUpdateType.VUT_FLOAT_TIME:
					SetText(valueUpdate.m_floatValue, type);
					break;
				case ValueUpdateEvent.ValueUpdateType.VUT_INT:
				case ValueUpdateEvent.ValueUpdateType.VUT_INT_SCORE:
				case ValueUpdateEvent.ValueUpdateType.VUT_INT_CASH:
				case ValueUpdateEvent.ValueUpdateType.VUT_INT_MULTIPLIER:
				case ValueUpdateEvent.ValueUpdateType.VUT_INT_DISTANCE:
				case ValueUpdateEvent.ValueUpdateType.VUT_INT_PERCENT:
				case ValueUpdateEvent.ValueUpdateType.VUT_INT_PERCENT_WITHOUT_SYMBOL:
				case ValueUpdateEvent.ValueUpdateType.VUT_INT_POSITION:
				case ValueUpdateEvent.ValueUpdateType.VUT_INT_FIXED_LEN_2:
				case ValueUpdateEvent.ValueUpdateType.VUT_INT_FIXED_LEN_2_DOT:
				case ValueUpdateEvent.ValueUpdateType.VUT_INT_FIXED_LEN_3:
					SetText(valueUpdate.m_intValue, type);
					break;
				default:
					// Types not handled here go to the base class.
					return base.HandleEvent(valueUpdate);
			}
			return true;
		}

		/// <summary>
		/// Moves the subscription to the target joined with the subtarget, as InkImage does.
		/// </summary>
		public override void SetSubtarget(TargetConstantsId subtarget)
		{
			// Only a text with a known, nonzero target has a subscription to move; any other keeps
			// its target.
			if (m_targetId != TargetConstantsId.TCI_UNKNOWN && m_targetId != 0)
			{
				Globals.s_eventManager.UnregisterUpdateHandler(m_targetId, HandleEvent);
				m_targetId = TargetConstants.GetTargetId(m_targetId, subtarget);
				Globals.s_eventManager.RegisterUpdateHandler(m_targetId, HandleEvent);
			}
		}

		public override void OnUpdate(float dt)
		{
			base.OnUpdate(dt);
			// The clock runs every frame, even when idle, because the alpha wave reads it too.
			m_time += dt;
			// After MOTION_TIME the value is delivered, however many frames were drawn.
			if (m_moving && m_time >= MOTION_TIME)
			{
				FinishMotion();
			}
		}

		private void FinishMotion()
		{
			m_moving = false;
			// Clearing the text hides "+N" until the next motion; N then goes back to the own
			// target as a string.
			SetText("");
			Globals.s_eventManager.DispatchEvent(EventTargetId, new ValueUpdateEvent(m_motionValue.ToString(), ValueUpdateEvent.ValueUpdateType.VUT_STRING_POST_MOTION));
		}

		public override void OnLeave()
		{
			base.OnLeave();
			// Leaving ends editing, which still sends the typed text back.
			StopEditing();
		}

		public override bool OnRelease(TouchEvent touchEvent)
		{
			// A release starts editing only on a visible, enabled, editable text that is touched.
			if (!Visible || !Enable || ObjectType != EInkType.EIK_TEXT_EDITABLE || !IsTouched(touchEvent))
			{
				return false;
			}
			m_cursor = m_text.Length;
			StartEditing();
			return true;
		}

		public override void OnKeyPressed(Keys key)
		{
			if (!Visible || !Enable || ObjectType != EInkType.EIK_TEXT_EDITABLE)
			{
				return;
			}
			// Before editing starts, only Enter counts, and only when the descriptor allows
			// starting on Enter.
			if (!m_editing)
			{
				if (key == Keys.Enter && m_startEditingOnEnter)
				{
					m_cursor = m_text.Length;
					StartEditing();
				}
				return;
			}
			if (key == Keys.Enter)
			{
				// Enter ends editing and sends the text as VUT_STRING.
				StopEditing();
				return;
			}
			if (key == Keys.LeftShift || key == Keys.RightShift)
			{
				// Shift stays held until OnKeyReleased and picks upper-case letters.
				m_shift = true;
			}
			else if (key == Keys.Left)
			{
				m_cursor = Math.Max(0, m_cursor - 1);
			}
			else if (key == Keys.Right)
			{
				m_cursor = Math.Min(m_text.Length, m_cursor + 1);
			}
			else if (key == Keys.Back && m_cursor > 0)
			{
				m_cursor--;
				// Backspace removes the character left of the cursor: "abc" with the cursor at 2
				// becomes "ac" with the cursor at 1.
				SetText(m_text.Remove(m_cursor, 1));
			}
			else if (((key >= Keys.D0 && key <= Keys.D9) || (key >= Keys.A && key <= Keys.Z)) && m_text.Length < m_maxLength)
			{
				// D0 to D9 map to '0' to '9', and A to Z map to letters whose case follows shift:
				// Keys.D3 gives '3', and shift with Keys.C gives 'C'. SetText may still upper-case
				// the letter afterwards.
				char c = key <= Keys.D9 ? (char)('0' + (key - Keys.D0)) : (char)((m_shift ? 'A' : 'a') + (key - Keys.A));
				SetText(m_text.Insert(m_cursor, c.ToString()));
				// The cursor moves past the inserted character; the clamp in SetText does not
				// limit it, as the text grew.
				m_cursor++;
			}
		}

		public override void OnKeyReleased(Keys key)
		{
			if (key == Keys.LeftShift || key == Keys.RightShift)
			{
				m_shift = false;
			}
		}

		/// <summary>
		/// TCI_TEXT_EDIT tells the screen stack to let typing keys through (and to show the virtual
		/// keyboard on a pad) and the data controller to store the names it gets.
		/// </summary>
		private void StartEditing()
		{
			// The guard stops a repeated start from resending TCI_TEXT_EDIT or resetting the blink
			// clock.
			if (!m_editing)
			{
				m_editing = true;
				m_time = 0f;
				Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_TEXT_EDIT, new ValueUpdateEvent(true));
			}
		}

		private void StopEditing()
		{
			if (m_editing)
			{
				// The text is sent before the editing flag clears and before TCI_TEXT_EDIT false
				// is sent.
				Globals.s_eventManager.DispatchEvent(EventTargetId, new ValueUpdateEvent(m_text, ValueUpdateEvent.ValueUpdateType.VUT_STRING));
				m_editing = false;
				// Shift is cleared so that a release missed during editing cannot leave the next
				// edit in upper case.
				m_shift = false;
				Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_TEXT_EDIT, new ValueUpdateEvent(false));
			}
		}

		public override void SetAlpha(float alpha)
		{
			// The alpha is only stored here; PrepareRender applies it to the font at draw time.
			m_alpha = alpha;
		}

		public override float GetAlpha()
		{
			return m_alpha;
		}

		/// <summary>
		/// Sets up the shared font for this text and returns the string to draw, or null when
		/// nothing is to be drawn; the draw offsets within the rect come back in offsetX/offsetY.
		/// </summary>
		private string PrepareRender(out float offsetX, out float offsetY)
		{
			offsetX = 0f;
			offsetY = 0f;
			// The font is fetched once and kept; it stays null when no font name is set, and then
			// nothing is drawn.
			if (m_font == null && m_fontName != null)
			{
				m_font = ResourceManager.GetInstance().GetFont(m_fontName);
			}
			// While editing, a cursor mark blinks at the typing position.
			string text = (m_editing && (int)(m_time * 2f) % 2 == 0) ? m_text.Insert(m_cursor, "_") : m_text;
			if (!Visible || m_font == null || text.Length == 0)
			{
				return null;
			}
			float alpha = m_alpha;
			if (m_alphaWavePeriod > 0f)
			{
				// The factor runs from 1 down to 0 and back: 1 at m_time 0 and 0 at half a period.
				alpha *= 0.5f + 0.5f * (float)Math.Cos(m_time * 2f * Math.PI / m_alphaWavePeriod);
			}
			// The disabled colour wins over the special one, and the special one over the normal
			// one, each only if the descriptor provides it.
			m_font.SetColor((!Enable && m_hasDisabledColor) ? m_disabledColor : ((m_useSpecialColor && m_hasSpecialColor) ? m_specialColor : m_color));
			m_font.SetA(alpha);
			int length = m_font.GetTextLength(text);
			if (m_align == EInkAlign.EIA_ALG_CENTER)
			{
				// Centring with Width 200 and text length 80 gives offsetX 60; left alignment
				// keeps 0.
				offsetX = (Width - length) / 2f;
			}
			else if (m_align == EInkAlign.EIA_ALG_RIGHT)
			{
				offsetX = Width - length;
			}
			// Centres the line vertically on the font height.
			offsetY = (Height - FontConstants.GetFontHeight(ref m_font)) / 2f;
			return text;
		}

		public override void OnRenderTest(float x = 0f, float y = 0f)
		{
			float offsetX, offsetY;
			string text = PrepareRender(out offsetX, out offsetY);
			if (text == null)
			{
				return;
			}
			float drawX = x + X + AlignOffsetX;
			float drawY = y + Y + AlignOffsetY;
			if (m_moving)
			{
				// Flies from the motion's start to the text's own place.
				float progress = Math.Min(1f, m_time / MOTION_TIME);
				// Moves in a straight line from the start to the text's own place; since progress
				// stops at 1, the text then stays in place.
				drawX = m_motionStart.X + (drawX - m_motionStart.X) * progress;
				drawY = m_motionStart.Y + (drawY - m_motionStart.Y) * progress;
			}
			// Positions are cut to whole pixels.
			m_font.RenderText(text, (int)(drawX + offsetX), (int)(drawY + offsetY));
		}

		/// <summary>
		/// Clipped form: the clip values are fractions of the rect's width and of the line height.
		/// </summary>
		public override void OnRenderTest(float x, float y, float clipRectX, float clipRectY, float clipRectW, float clipRectH)
		{
			float offsetX, offsetY;
			string text = PrepareRender(out offsetX, out offsetY);
			if (text == null)
			{
				return;
			}
			m_textToRender.Text = text;
			m_textToRender.TextXOffset = (int)offsetX;
			m_textToRender.TextYOffset = (int)offsetY;
			m_textToRender.TextFieldWidth = Width;
			m_textToRender.ClipX = clipRectX;
			m_textToRender.ClipY = clipRectY;
			m_textToRender.ClipW = clipRectW;
			m_textToRender.ClipH = clipRectH;
			// The alignment offsets travel in m_textToRender, so only the element's corner is
			// passed here.
			m_font.RenderText(m_textToRender, (int)(x + X + AlignOffsetX), (int)(y + Y + AlignOffsetY));
		}
	}
}
