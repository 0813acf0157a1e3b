using Microsoft.Xna.Framework.Input;

namespace GameEngine.Engine.input
{
	internal partial class BasePadHandler
	{
		/// <summary>
		/// The keys that pad buttons are reported as; by default the desktop layout.
		/// </summary>
		public virtual KeyboardNavigationConfig GetKeyboardNavigationConfig()
		{
			return DesktopPadHandler.KEYBOARD_NAVIGATION;
		}

		/// <summary>
		/// The keys held on the pads this frame; HandleKeyEvents diffs them against the last frame.
		/// A platform handler maps its buttons here; the base reports none.
		/// </summary>
		protected virtual Keys[] ProcessGamepadInput()
		{
			return new Keys[0];
		}
	}
}
