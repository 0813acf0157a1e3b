/*
 * Wraps one pointer sample from a finger, a mouse or a supplied cursor into a common record of
 * position, offset, pressure, state and source type. Finger and mouse positions are converted from
 * screen pixels to default-resolution coordinates through the global screen scale and the current
 * screen's bar offset. A separate offset can be added or removed; Position returns position plus
 * offset, while RealPosition leaves the offset out.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace GameEngine.Engine.input
{
	internal class TouchEvent
	{
		public TouchEvent(TouchEvent touchEvent)
		{
			// Copies every field, including the accumulated offset.
			this.m_position = new Vector2(touchEvent.m_position.X, touchEvent.m_position.Y);
			this.m_offset = new Vector2(touchEvent.m_offset.X, touchEvent.m_offset.Y);
			this.m_pressure = touchEvent.m_pressure;
			this.m_state = touchEvent.m_state;
			this.m_type = touchEvent.m_type;
		}

		/// <summary>
		/// Takes x and y as given, with no scaling, unlike the touch and mouse constructors.
		/// </summary>
		public TouchEvent(float x, float y, ETouchEventState eventState)
		{
			this.m_position = new Vector2(x, y);
			this.m_type = ETouchEventType.ETET_CURSOR;
			this.m_state = eventState;
			// Released gets pressure 0; every other state gets 1.
			if (this.m_state == ETouchEventState.ETES_RELEASED)
			{
				this.m_pressure = 0f;
				return;
			}
			this.m_pressure = 1f;
		}

		public TouchEvent(TouchLocation touch)
		{
			this.CalculatePosition(touch.Position.X, touch.Position.Y);
			this.m_type = ETouchEventType.ETET_FINGER;
			TouchLocationState state = touch.State;
			// Invalid, Moved, Pressed and Released map to their own states; any other value leaves
			// m_state at its default.
			if (state != TouchLocationState.Invalid)
			{
				if (state != TouchLocationState.Moved)
				{
					if (state != TouchLocationState.Pressed)
					{
						if (state == TouchLocationState.Released)
						{
							this.m_state = ETouchEventState.ETES_RELEASED;
						}
					}
					else
					{
						this.m_state = ETouchEventState.ETES_PRESSED;
					}
				}
				else
				{
					this.m_state = ETouchEventState.ETES_MOVED;
				}
			}
			else
			{
				this.m_state = ETouchEventState.ETES_INVALID;
			}
			this.m_pressure = touch.Pressure;
		}

		public TouchEvent(MouseState mouse, ETouchEventState state)
		{
			this.CalculatePosition((float)mouse.X, (float)mouse.Y);
			this.m_type = ETouchEventType.ETET_MOUSE;
			this.m_state = state;
			if (state == ETouchEventState.ETES_RELEASED)
			{
				this.m_pressure = 0f;
				return;
			}
			this.m_pressure = 1f;
		}

		/// <summary>
		/// Removes the horizontal bars and then divides by the real-to-default ratio, so x = (x -
		/// xOffsetPerTwo) / ratio; for example, with x 500, offset 100 and ratio 2 the result is
		/// 200.
		/// </summary>
		private void CalculatePosition(float x, float y)
		{
			// The y coordinate is only divided by the ratio; no bar offset applies to it.
			this.m_position = new Vector2(x / Globals.s_mainScreen.m_realYToDefaultY - Globals.s_currentScreen.m_xOffsetPerTwo / Globals.s_mainScreen.m_realYToDefaultY, y / Globals.s_mainScreen.m_realYToDefaultY);
		}

		public void AddOffset(float x, float y, bool withoutScale = false)
		{
			if (withoutScale)
			{
				this.m_offset += new Vector2(x, y);
				return;
			}
			// Applies the same pixel-to-default conversion as CalculatePosition, including the bar
			// shift, before adding. RemoveOffset with the same arguments and unchanged screen
			// values undoes it.
			this.m_offset += new Vector2(x / Globals.s_mainScreen.m_realYToDefaultY - Globals.s_currentScreen.m_xOffsetPerTwo / Globals.s_mainScreen.m_realYToDefaultY, y / Globals.s_mainScreen.m_realYToDefaultY);
		}

		public void RemoveOffset(float x, float y, bool withoutScale = false)
		{
			if (withoutScale)
			{
				this.m_offset -= new Vector2(x, y);
				return;
			}
			this.m_offset -= new Vector2(x / Globals.s_mainScreen.m_realYToDefaultY - Globals.s_currentScreen.m_xOffsetPerTwo / Globals.s_mainScreen.m_realYToDefaultY, y / Globals.s_mainScreen.m_realYToDefaultY);
		}

		public Vector2 Position
		{
			get
			{
				return this.m_position + this.m_offset;
			}
		}

		public Vector2 RealPosition
		{
			get
			{
				return this.m_position;
			}
		}

		public float Pressure
		{
			get
			{
				return this.m_pressure;
			}
		}

		public ETouchEventState State
		{
			get
			{
				return this.m_state;
			}
		}

		public ETouchEventType Type
		{
			get
			{
				return this.m_type;
			}
		}

		private Vector2 m_position;

		/// <summary>
		/// Starts at zero, so Position equals RealPosition until an offset is added.
		/// </summary>
		private Vector2 m_offset = new Vector2(0f, 0f);

		private float m_pressure;

		private ETouchEventState m_state;

		private ETouchEventType m_type;
	}
}
