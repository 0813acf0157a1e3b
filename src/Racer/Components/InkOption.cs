/*
 * One choice inside an InkOptionGroup, drawn from a layer picked by its current button state. The
 * constructor splits its label at the last underscore into a base name and a numeric value. It
 * loads the base and "_tick" screens and, when navigable, the "_selected" and "_selected_tick"
 * screens. It then swaps every replaceable image in them for the image of that base name and
 * value. A touch, or a navigation key while selected-idle, moves the option to a pressed state and
 * reports its value to the parent through Choose; the return to unpressed comes only from the
 * group's EmulateButtonReleased.
 */
using GameEngine.Engine.input;
using GameEngine.Racer.Constants;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;

namespace GameEngine.Racer.Components
{
	internal class InkOption : InkNavigable
	{
		/// <summary>
		/// Used by the group as an element index, so the label's number must match the option's
		/// position in the group's layer.
		/// </summary>
		private int m_optionValue = -1;

		/// <summary>
		/// Layers are stored at slots 0 to 3 in the order base, tick, selected, selected-tick. For
		/// a non-navigable option the last two stay null, and OnRenderTest draws nothing while the
		/// state points at a null slot.
		/// </summary>
		protected InkLayer[] m_options = new InkLayer[(int)EInkButtonState.EIBS_NUM];

		public InkOption(InkObject parent, InkDecriptor decriptor)
			: base(parent, decriptor)
		{
			m_navigable = decriptor.m_navigable;
			// For the label "speed_3" the base name is "speed" and the value is 3. A label with no
			// underscore makes Substring(0, -1) throw. A suffix that is not a number leaves the
			// value at 0, since TryParse sets 0 on failure.
			int underscoreIdx = decriptor.m_label.LastIndexOf('_');
			string baseName = decriptor.m_label.Substring(0, underscoreIdx);
			int.TryParse(decriptor.m_label.Substring(underscoreIdx + 1), out m_optionValue);
			m_options[0] = new InkLayer(this, Globals.s_compLoader.GetScreen(Globals.s_compLoader.GetScreenId(baseName)).m_layers[0].Value, 0);
			m_options[1] = new InkLayer(this, Globals.s_compLoader.GetScreen(Globals.s_compLoader.GetScreenId(baseName + "_tick")).m_layers[0].Value, 0);
			if (m_navigable)
			{
				m_options[2] = new InkLayer(this, Globals.s_compLoader.GetScreen(Globals.s_compLoader.GetScreenId(baseName + "_selected")).m_layers[0].Value, 0);
				m_options[3] = new InkLayer(this, Globals.s_compLoader.GetScreen(Globals.s_compLoader.GetScreenId(baseName + "_selected_tick")).m_layers[0].Value, 0);
			}
			string image = ImageConstants.GetImage(baseName, m_optionValue);
			for (EInkButtonState eInkButtonState = EInkButtonState.EIBS_IDLE; eInkButtonState < EInkButtonState.EIBS_NUM; eInkButtonState++)
			{
				// Skipped because the selected layers were never loaded for a non-navigable
				// option.
				if (!m_navigable && (eInkButtonState == EInkButtonState.EIBS_SELECTED || eInkButtonState == EInkButtonState.EIBS_SELECTED_PRESS))
				{
					continue;
				}
				for (int i = 0; i < m_options[(int)eInkButtonState].m_elements.Count; i++)
				{
					if (m_options[(int)eInkButtonState].m_elements[i].Value.ObjectType == EInkType.EIK_IMAGE_REPLACEABLE)
					{
						string key = m_options[(int)eInkButtonState].m_elements[i].Key;
						InkObject value = m_options[(int)eInkButtonState].m_elements[i].Value;
						// The replacement image keeps the original element's key, position and
						// size, so lookups by key still find it.
						m_options[(int)eInkButtonState].m_elements[i] = new KeyValuePair<string, InkObject>(key, new InkImage(this, image, value.X, value.Y, value.Height, value.Width));
					}
				}
			}
		}

		public override void OnRenderTest(float x = 0f, float y = 0f)
		{
			if (Visible && Enable && m_options[(int)m_currentState] != null)
			{
				m_options[(int)m_currentState].OnRenderTest(x + X + AlignOffsetX + 10f, y + Y + AlignOffsetY);
			}
		}

		public override void OnLeave()
		{
			base.OnLeave();
			// Leaving the screen drops any pressed or selected state, so the option is idle the
			// next time it is shown.
			ButtonReset();
		}

		public override bool OnTouch(TouchEvent touchEvent)
		{
			if (!Visible || !Enable)
			{
				return false;
			}
			if (IsTouched(touchEvent))
			{
				ButtonPressed();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Moves and touch releases are ignored here; the pressed state is cleared only through
		/// EmulateButtonReleased from the group.
		/// </summary>
		public override bool OnMove(TouchEvent touchEvent)
		{
			return false;
		}

		public override bool OnRelease(TouchEvent touchEvent)
		{
			return false;
		}

		public override void OnKeyPressed(Keys key)
		{
			// Only an option in the selected-idle state responds, even though the group forwards
			// each key to all of its options.
			if (Visible && Enable && InputManager.KEYBOARD_NAVIGATION.IsAKey(key) && IsSelectedIdle())
			{
				ButtonPressed();
			}
		}

		public override void OnKeyReleased(Keys key)
		{
		}

		public void EmulateButtonPressed()
		{
			ButtonPressed();
		}

		public void EmulateButtonReleased()
		{
			ButtonReleased();
		}

		/// <summary>
		/// Only the two unpressed states react, so a repeated press on an already pressed option
		/// does not call Choose again. The cast throws if the parent is not an InkOptionGroup.
		/// </summary>
		protected override void ButtonPressed()
		{
			if (m_currentState == EInkButtonState.EIBS_IDLE)
			{
				m_currentState = EInkButtonState.EIBS_PRESS;
				((InkOptionGroup)Parent).Choose(m_optionValue);
			}
			else if (m_currentState == EInkButtonState.EIBS_SELECTED)
			{
				m_currentState = EInkButtonState.EIBS_SELECTED_PRESS;
				((InkOptionGroup)Parent).Choose(m_optionValue);
			}
		}

		protected override void ButtonReset()
		{
			m_currentState = EInkButtonState.EIBS_IDLE;
		}

		/// <summary>
		/// Returns true only when a pressed state was actually undone back to its unpressed form.
		/// </summary>
		protected override bool ButtonReleased()
		{
			if (m_currentState == EInkButtonState.EIBS_PRESS)
			{
				m_currentState = EInkButtonState.EIBS_IDLE;
				return true;
			}
			if (m_currentState == EInkButtonState.EIBS_SELECTED_PRESS)
			{
				m_currentState = EInkButtonState.EIBS_SELECTED;
				return true;
			}
			return false;
		}
	}
}
