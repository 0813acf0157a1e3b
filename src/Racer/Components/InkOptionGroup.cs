/*
 * Makes the InkOption children, loaded from a screen named by the descriptor label, act as a set
 * where one is chosen at a time. The chosen index m_value is kept in step both ways. A user press
 * reaches Choose, which releases the previous option and dispatches an int update on the group's
 * target. An int update from outside reaches HandleEvent, which releases the old option and
 * emulates a press on the new one. m_ignoreNextUpdate stops that emulated press from being
 * dispatched again through Choose.
 */
using GameEngine.Engine.input;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;

namespace GameEngine.Racer.Components
{
	internal class InkOptionGroup : InkTouchable
	{
		private InkLayer m_optionButton;

		/// <summary>
		/// Element index of the chosen option, or -1 when none is chosen.
		/// </summary>
		private int m_value;

		private bool m_ignoreNextUpdate;

		public InkOptionGroup(InkObject parent, InkDecriptor decriptor)
			: base(parent, decriptor)
		{
			m_value = -1;
			m_optionButton = Globals.s_compLoader.GetScreen(Globals.s_compLoader.GetScreenId(decriptor.m_label)).m_layers[0].Value;
			for (int i = 0; i < m_optionButton.m_elements.Count; i++)
			{
				// Reparents every option to this group so that InkOption.ButtonPressed can cast
				// its parent and call Choose.
				m_optionButton.m_elements[i].Value.Parent = this;
			}
			// The guard checks the option target but registers the visibility target; m_targetId is then
			// set to the option target, and the finalizer unregisters only that one.
			if (decriptor.m_optionTarget != 0 && decriptor.m_optionTarget != TargetConstantsId.TCI_UNKNOWN)
			{
				m_targetId = decriptor.m_eventTarget;
				m_targetVisibility = decriptor.m_eventTargetVisibility;
				Globals.s_eventManager.RegisterUpdateHandler(m_targetId, HandleEvent);
			}
			// The option target becomes the group's event id: Choose dispatches on it and the
			// finalizer unregisters it. HandleEvent here ignores every update that is not an int,
			// so bool updates no longer change visibility.
			m_targetId = decriptor.m_optionTarget;
			if (m_targetId != TargetConstantsId.TCI_UNKNOWN)
			{
				Globals.s_eventManager.RegisterUpdateHandler(m_targetId, HandleEvent);
			}
		}

		~InkOptionGroup()
		{
			if (m_targetId != TargetConstantsId.TCI_UNKNOWN)
			{
				Globals.s_eventManager.UnregisterUpdateHandler(m_targetId, HandleEvent);
			}
		}

		public override bool HandleEvent(ValueUpdateEvent valueUpdate)
		{
			if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT)
			{
				// The old choice is released before switching; an incoming -1 only clears the
				// choice and presses nothing.
				if (m_value != -1)
				{
					((InkOption)m_optionButton.m_elements[m_value].Value).EmulateButtonReleased();
				}
				m_value = valueUpdate.m_intValue;
				if (m_value != -1)
				{
					// Trace for an incoming 2: option 2 is pressed, its ButtonPressed calls
					// Choose(2), Choose sees the flag, skips the release and dispatch, and clears
					// the flag.
					m_ignoreNextUpdate = true;
					((InkOption)m_optionButton.m_elements[m_value].Value).EmulateButtonPressed();
				}
			}
			return true;
		}

		public override void OnRenderTest(float x = 0f, float y = 0f)
		{
			if (Visible && Enable && m_optionButton != null)
			{
				m_optionButton.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
			}
		}

		public override bool OnTouch(TouchEvent touchEvent)
		{
			if (!Visible || !Enable)
			{
				return false;
			}
			bool result = false;
			// Shifts the event into the group's local space only when the group is offset, and
			// adds the shift back afterwards so the caller sees the event unchanged.
			if (X != 0f || Y != 0f)
			{
				touchEvent.RemoveOffset(X + AlignOffsetX, Y, true);
			}
			// Checks options from last to first and stops at the first that handles the touch.
			for (int i = m_optionButton.m_elements.Count - 1; i >= 0; i--)
			{
				if (m_optionButton.m_elements[i].Value.OnTouch(touchEvent))
				{
					result = true;
					break;
				}
			}
			if (X != 0f || Y != 0f)
			{
				touchEvent.AddOffset(X + AlignOffsetX, Y, true);
			}
			return result;
		}

		public override bool OnMove(TouchEvent touchEvent)
		{
			return false;
		}

		public override bool OnRelease(TouchEvent touchEvent)
		{
			if (!Visible || !Enable)
			{
				return false;
			}
			bool result = false;
			if (X != 0f || Y != 0f)
			{
				touchEvent.RemoveOffset(X + AlignOffsetX, Y, true);
			}
			for (int i = m_optionButton.m_elements.Count - 1; i >= 0; i--)
			{
				if (m_optionButton.m_elements[i].Value.OnRelease(touchEvent))
				{
					result = true;
					break;
				}
			}
			if (X != 0f || Y != 0f)
			{
				touchEvent.AddOffset(X + AlignOffsetX, Y, true);
			}
			return result;
		}

		public override void OnKeyPressed(Keys key)
		{
			if (!Visible || !Enable)
			{
				return;
			}
			// Every option receives the key, and each one filters by its own state.
			foreach (KeyValuePair<string, InkObject> element in m_optionButton.m_elements)
			{
				element.Value.OnKeyPressed(key);
			}
		}

		public override void OnKeyReleased(Keys key)
		{
			if (!Visible || !Enable)
			{
				return;
			}
			foreach (KeyValuePair<string, InkObject> element in m_optionButton.m_elements)
			{
				element.Value.OnKeyReleased(key);
			}
		}

		/// <summary>
		/// Trace for a user press on option 1 while option 0 is chosen: option 0 is released,
		/// m_value becomes 1, and a VUT_INT update with 1 is dispatched on the group's event id.
		/// </summary>
		public void Choose(int value)
		{
			if (!m_ignoreNextUpdate)
			{
				if (m_value != -1)
				{
					((InkOption)m_optionButton.m_elements[m_value].Value).EmulateButtonReleased();
				}
				m_value = value;
				Globals.s_eventManager.DispatchEvent(EventTargetId, new ValueUpdateEvent(m_value, ValueUpdateEvent.ValueUpdateType.VUT_INT));
			}
			// The flag is cleared on every call, so it swallows at most one Choose.
			m_ignoreNextUpdate = false;
		}

		public InkLayer OptionButtons
		{
			get
			{
				return m_optionButton;
			}
			private set
			{
			}
		}
	}
}
