/*
 * Holds one keyboard key for each gamepad control (four directions, face buttons, triggers,
 * bumpers, stick clicks, back and start) and answers whether a given key is bound to a control.
 * Keys are fixed at construction: each property only reads its field, and the private setters
 * store nothing. Each predicate is a plain equality test, so a key bound to two controls satisfies
 * both tests.
 */
using Microsoft.Xna.Framework.Input;

namespace GameEngine.Engine.input
{
	internal class KeyboardNavigationConfig
	{
		/// <summary>
		/// The parameter order differs from the field order: triggers come before bumpers, bumpers
		/// before stick clicks, and back before start, so a swapped argument binds a key to the
		/// wrong control.
		/// </summary>
		public KeyboardNavigationConfig(Keys left, Keys right, Keys up, Keys down, Keys aButton, Keys bButton, Keys xButton, Keys yButton, Keys leftTrigger, Keys rightTrigger, Keys leftBumper, Keys rightBumper, Keys leftStick, Keys rightStick, Keys backButton, Keys startButton)
		{
			this.m_left = left;
			this.m_right = right;
			this.m_up = up;
			this.m_down = down;
			this.m_aButton = aButton;
			this.m_bButton = bButton;
			this.m_xButton = xButton;
			this.m_yButton = yButton;
			this.m_leftStick = leftStick;
			this.m_leftTrigger = leftTrigger;
			this.m_leftBumper = leftBumper;
			this.m_rightStick = rightStick;
			this.m_rightTrigger = rightTrigger;
			this.m_rightBumper = rightBumper;
			this.m_backButton = backButton;
			this.m_startButton = startButton;
		}

		public bool IsNavigationKey(Keys key)
		{
			// Only the four direction keys count; face buttons, triggers and the rest return
			// false.
			return key == this.m_left || key == this.m_right || key == this.m_up || key == this.m_down;
		}

		public bool IsLeftKey(Keys key)
		{
			return key == this.m_left;
		}

		public bool IsRightKey(Keys key)
		{
			return key == this.m_right;
		}

		public bool IsUpKey(Keys key)
		{
			return key == this.m_up;
		}

		public bool IsDownKey(Keys key)
		{
			return key == this.m_down;
		}

		public bool IsAKey(Keys key)
		{
			return key == this.m_aButton;
		}

		public bool IsBKey(Keys key)
		{
			return key == this.m_bButton;
		}

		public bool IsXKey(Keys key)
		{
			return key == this.m_xButton;
		}

		public bool IsYKey(Keys key)
		{
			return key == this.m_yButton;
		}

		public bool IsLeftTrigger(Keys key)
		{
			return key == this.m_leftTrigger;
		}

		public bool IsRightTrigger(Keys key)
		{
			return key == this.m_rightTrigger;
		}

		public bool IsLeftBumper(Keys key)
		{
			return key == this.m_leftBumper;
		}

		public bool IsRightBumper(Keys key)
		{
			return key == this.m_rightBumper;
		}

		public bool IsLeftStick(Keys key)
		{
			return key == this.m_leftStick;
		}

		public bool IsRightStick(Keys key)
		{
			return key == this.m_rightStick;
		}

		public bool IsStartButton(Keys keys)
		{
			return keys == this.m_startButton;
		}

		public bool IsBackButton(Keys keys)
		{
			return keys == this.m_backButton;
		}

		/// <summary>
		/// The private setter has an empty body, so the value is always the one passed to the
		/// constructor.
		/// </summary>
		public Keys Left
		{
			get
			{
				return this.m_left;
			}
			private set
			{
			}
		}

		public Keys Right
		{
			get
			{
				return this.m_right;
			}
			private set
			{
			}
		}

		public Keys Up
		{
			get
			{
				return this.m_up;
			}
			private set
			{
			}
		}

		public Keys Down
		{
			get
			{
				return this.m_down;
			}
			private set
			{
			}
		}

		public Keys A
		{
			get
			{
				return this.m_aButton;
			}
			private set
			{
			}
		}

		public Keys B
		{
			get
			{
				return this.m_bButton;
			}
			private set
			{
			}
		}

		public Keys X
		{
			get
			{
				return this.m_xButton;
			}
			private set
			{
			}
		}

		public Keys Y
		{
			get
			{
				return this.m_yButton;
			}
			private set
			{
			}
		}

		public Keys LeftTrigger
		{
			get
			{
				return this.m_leftTrigger;
			}
			private set
			{
			}
		}

		public Keys LeftBumper
		{
			get
			{
				return this.m_leftBumper;
			}
			private set
			{
			}
		}

		public Keys LeftStick
		{
			get
			{
				return this.m_leftStick;
			}
			private set
			{
			}
		}

		public Keys RightTrigger
		{
			get
			{
				return this.m_rightTrigger;
			}
			private set
			{
			}
		}

		public Keys RightBumper
		{
			get
			{
				return this.m_rightBumper;
			}
			private set
			{
			}
		}

		public Keys RightStick
		{
			get
			{
				return this.m_rightStick;
			}
			private set
			{
			}
		}

		public Keys StartButton
		{
			get
			{
				return this.m_startButton;
			}
			private set
			{
			}
		}

		public Keys BackButton
		{
			get
			{
				return this.m_backButton;
			}
			private set
			{
			}
		}

		/// <summary>
		/// The sixteen bindings, written only by the constructor.
		/// </summary>
		private Keys m_left;

		private Keys m_right;

		private Keys m_up;

		private Keys m_down;

		private Keys m_aButton;

		private Keys m_bButton;

		private Keys m_xButton;

		private Keys m_yButton;

		private Keys m_leftStick;

		private Keys m_leftTrigger;

		private Keys m_leftBumper;

		private Keys m_rightStick;

		private Keys m_rightTrigger;

		private Keys m_rightBumper;

		private Keys m_startButton;

		private Keys m_backButton;
	}
}
