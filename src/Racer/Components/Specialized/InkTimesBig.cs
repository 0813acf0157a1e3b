/*
 * Vertical-only scroll list of best-time rows. A value update event stores which row to reveal and
 * refreshes every InkTimeBig row so the matching row is selected. On the next OnEnter, if that row
 * index is above 0, the list disables itself and scrolls automatically in OnUpdate, re-enabling
 * once the goal is reached. Otherwise up and down keys set a direction between -1 and 1 that
 * OnUpdate applies each frame at SCROLL_SPEED. Touches and key presses that start during an
 * auto-scroll are swallowed until they are released.
 */
using System;
using System.Collections.Generic;
using GameEngine.Engine;
using GameEngine.Engine.input;
using GameEngine.Racer.Events;
using Microsoft.Xna.Framework.Input;

namespace GameEngine.Racer.Components.Specialized
{
	internal class InkTimesBig : InkScrollable
	{
		/// <summary>
		/// Scroll distance per second; OnUpdate multiplies it by dt and by the direction.
		/// </summary>
		private const float SCROLL_SPEED = 500.0f;

		private bool m_autoScrollEnabled = false;
		private bool m_autoScrollInProgress = false;
		private float m_autoScrollPosition;
		/// <summary>
		/// Row index to reveal on the next OnEnter; 0 or -1 means no auto-scroll, and it goes back
		/// to -1 when the scroll finishes.
		/// </summary>
		private int m_expectedPosition = -1;
		/// <summary>
		/// Scroll direction, -1, 0 or 1; any nonzero value moves the offset every frame.
		/// </summary>
		private int m_verticalDirection;
		/// <summary>
		/// Keeps a touch that began during an auto-scroll from reaching the base list on its move
		/// and release.
		/// </summary>
		private bool m_touchedDuringAutoScroll;
		private bool m_pressedDuringAutoScroll;
		/// <summary>
		/// Number of counted up/down presses not yet released, so a release only reverses direction
		/// for a press that was counted.
		/// </summary>
		private int m_navigationKeyPressedNum;

		public InkTimesBig(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor)
		{
			// Scrolls vertically only. Every time row is filled once with -1 as the last race
			// position.
			EnableHorizontalScroll(false);
			//For each Time, Update position
			foreach (KeyValuePair<string, InkObject> timeIt in m_currentScrollableComponent.ScrollableElements)
				if (timeIt.Value.ObjectType == EInkType.EIK_TIME_BIG) ((InkTimeBig)timeIt.Value).UpdateTime(-1);
			m_clipRender = true;
		}

		/// <summary>
		/// Resets input state and the scroll offset every time the list is entered.
		/// </summary>
		public override void OnEnter()
		{
			m_navigationKeyPressedNum = 0;
			m_touchedDuringAutoScroll = false;
			m_pressedDuringAutoScroll = false;
			m_verticalDirection = 0;
			ScrollOffsetY = 0;
			if (m_expectedPosition > 0)
			{
				m_autoScrollInProgress = true;
				// 128 per row: a target of 3 gives -384, which is then clamped to the list's
				// corner limits.
				m_autoScrollPosition = -(m_expectedPosition * 128.0f);
				m_autoScrollPosition = Tools.Clamp(m_autoScrollPosition, UpperLeftCornerY, BottomRightCornerY);
				m_verticalDirection = 1;
				// Disabling blocks key input until OnUpdate ends the auto-scroll.
				Enable = false;
				m_autoScrollInProgress = true;
			}
		}

		public override bool HandleEvent(ValueUpdateEvent valueUpdate)
		{
			m_expectedPosition = valueUpdate.m_intValue;
			// Negative values are stored as 0 so OnEnter skips the auto-scroll, but the rows still
			// get the raw value.
			if (m_expectedPosition < 0) m_expectedPosition = 0;
			//For each Time, Update position
			foreach (KeyValuePair<string, InkObject> timeIt in m_currentScrollableComponent.ScrollableElements)
				if (timeIt.Value.ObjectType == EInkType.EIK_TIME_BIG) ((InkTimeBig)timeIt.Value).UpdateTime(valueUpdate.m_intValue);
			return base.HandleEvent(valueUpdate);
		}

		public override void OnUpdate(float dt)
		{
			if (m_verticalDirection != 0)
			{
				if (m_autoScrollInProgress)
				{
					// Ends the scroll when the offset is within 1 of the goal or has gone past it:
					// it snaps the offset, re-enables input and clears the target.
					if (Math.Abs(ScrollOffsetY - m_autoScrollPosition) < 1 || ScrollOffsetY < m_autoScrollPosition)
					{
						ScrollOffsetY = -m_autoScrollPosition;
						m_autoScrollInProgress = false;
						Enable = true;
						m_verticalDirection = 0;
						m_expectedPosition = -1;
					}
				}
				// On the finishing frame the direction is already 0, so this call moves nothing.
				ChangeYOffset(dt * m_verticalDirection * SCROLL_SPEED, true);
			}
			base.OnUpdate(dt);
		}

		public override bool OnTouch(TouchEvent touchEvent)
		{
			if (m_autoScrollInProgress)
			{
				// The flag persists until the release, so that gesture's move and release are
				// dropped too.
				m_touchedDuringAutoScroll = true;
				return false;
			}
			return base.OnTouch(touchEvent);
		}

		public override bool OnMove(TouchEvent touchEvent)
		{
			if (m_autoScrollInProgress || m_touchedDuringAutoScroll) return false;
			return base.OnMove(touchEvent);
		}

		public override bool OnRelease(TouchEvent touchEvent)
		{
			if (m_autoScrollInProgress || m_touchedDuringAutoScroll)
			{
				m_touchedDuringAutoScroll = false;
				return false;
			}
			return base.OnRelease(touchEvent);
		}

		public override void OnKeyPressed(Keys key)
		{
			if (!Visible || !Enable || m_autoScrollInProgress)
			{
				// Any press while hidden, disabled or auto-scrolling is flagged so that its
				// release is ignored as well.
				m_pressedDuringAutoScroll = true;
				return;
			}
			if (InputManager.KEYBOARD_NAVIGATION.IsUpKey(key))
			{
				// Opposite keys cancel: with up and down both pressed the direction ends at 0.
				m_verticalDirection--;
				m_verticalDirection = Tools.Clamp(m_verticalDirection, -1, 1);
				m_navigationKeyPressedNum++;
			} else if (InputManager.KEYBOARD_NAVIGATION.IsDownKey(key))
			{
				m_verticalDirection++;
				m_verticalDirection = Tools.Clamp(m_verticalDirection, -1, 1);
				m_navigationKeyPressedNum++;
			}
		}

		public override void OnKeyReleased(Keys key)
		{
			if (!Visible || !Enable || m_autoScrollInProgress || m_pressedDuringAutoScroll)
			{
				m_pressedDuringAutoScroll = false;
				return;
			}
			// Undoes its key's share: with up and down held (direction 0), releasing up gives 1
			// and scrolls down.
			if (m_navigationKeyPressedNum > 0 && InputManager.KEYBOARD_NAVIGATION.IsUpKey(key))
			{
				m_verticalDirection++;
				m_verticalDirection = Tools.Clamp(m_verticalDirection, -1, 1);
				m_navigationKeyPressedNum--;
			} else if (m_navigationKeyPressedNum > 0 && InputManager.KEYBOARD_NAVIGATION.IsDownKey(key))
			{
				m_verticalDirection--;
				m_verticalDirection = Tools.Clamp(m_verticalDirection, -1, 1);
				m_navigationKeyPressedNum--;
			}
		}
	}
}
