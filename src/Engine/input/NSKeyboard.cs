/*
 * Returns a new string with the same characters as text; a null text throws.
 */
namespace GameEngine.Engine.input
{
	internal class NSKeyboard
	{
		public static string ShowKeyboard(string text, int maxLength = 8)
		{
			return new string(text.ToCharArray());
		}
	}
}
