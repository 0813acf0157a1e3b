/*
 * Remaps keyboard keys through a fixed table built from sixteen in/out pairs, one per gamepad
 * control. The constructor keeps only the pairs whose input and output differ, and Translate scans
 * that table once, returning the first matching output or the key itself when nothing matches.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

namespace GameEngine.Engine.input
{
	internal class KeyboardNavigationTranslator
	{
		/// <summary>
		/// All thirty-two keys are positional: the sixteen inputs first, then the sixteen outputs
		/// in the same control order.
		/// </summary>
		public KeyboardNavigationTranslator(Keys leftIn, Keys rightIn, Keys upIn, Keys downIn, Keys aButtonIn, Keys bButtonIn, Keys xButtonIn, Keys yButtonIn, Keys leftTriggerIn, Keys rightTriggerIn, Keys leftBumperIn, Keys rightBumperIn, Keys leftStickIn, Keys rightStickIn, Keys backButtonIn, Keys startButtonIn, Keys leftOut, Keys rightOut, Keys upOut, Keys downOut, Keys aButtonOut, Keys bButtonOut, Keys xButtonOut, Keys yButtonOut, Keys leftTriggerOut, Keys rightTriggerOut, Keys leftBumperOut, Keys rightBumperOut, Keys leftStickOut, Keys rightStickOut, Keys backButtonOut, Keys startButtonOut)
		{
			List<KeyboardNavigationTranslator.TranslationNode> list = new List<KeyboardNavigationTranslator.TranslationNode>();
			// Identity pairs are skipped because Translate already returns unmatched keys
			// unchanged; if every pair is an identity, the table is empty.
			if (leftIn != leftOut)
			{
				list.Add(new KeyboardNavigationTranslator.TranslationNode(leftIn, leftOut));
			}
			if (rightIn != rightOut)
			{
				list.Add(new KeyboardNavigationTranslator.TranslationNode(rightIn, rightOut));
			}
			if (upIn != upOut)
			{
				list.Add(new KeyboardNavigationTranslator.TranslationNode(upIn, upOut));
			}
			if (downIn != downOut)
			{
				list.Add(new KeyboardNavigationTranslator.TranslationNode(downIn, downOut));
			}
			if (aButtonIn != aButtonOut)
			{
				list.Add(new KeyboardNavigationTranslator.TranslationNode(aButtonIn, aButtonOut));
			}
			if (bButtonIn != bButtonOut)
			{
				list.Add(new KeyboardNavigationTranslator.TranslationNode(bButtonIn, bButtonOut));
			}
			if (xButtonIn != xButtonOut)
			{
				list.Add(new KeyboardNavigationTranslator.TranslationNode(xButtonIn, xButtonOut));
			}
			if (yButtonIn != yButtonOut)
			{
				list.Add(new KeyboardNavigationTranslator.TranslationNode(yButtonIn, yButtonOut));
			}
			if (leftTriggerIn != leftTriggerOut)
			{
				list.Add(new KeyboardNavigationTranslator.TranslationNode(leftTriggerIn, leftTriggerOut));
			}
			if (rightTriggerIn != rightTriggerOut)
			{
				list.Add(new KeyboardNavigationTranslator.TranslationNode(rightTriggerIn, rightTriggerOut));
			}
			if (leftBumperIn != leftBumperOut)
			{
				list.Add(new KeyboardNavigationTranslator.TranslationNode(leftBumperIn, leftBumperOut));
			}
			if (rightBumperIn != rightBumperOut)
			{
				list.Add(new KeyboardNavigationTranslator.TranslationNode(rightBumperIn, rightBumperOut));
			}
			if (leftStickIn != leftStickOut)
			{
				list.Add(new KeyboardNavigationTranslator.TranslationNode(leftStickIn, leftStickOut));
			}
			if (rightStickIn != rightStickOut)
			{
				list.Add(new KeyboardNavigationTranslator.TranslationNode(rightStickIn, rightStickOut));
			}
			if (backButtonIn != backButtonOut)
			{
				list.Add(new KeyboardNavigationTranslator.TranslationNode(backButtonIn, backButtonOut));
			}
			if (startButtonIn != startButtonOut)
			{
				list.Add(new KeyboardNavigationTranslator.TranslationNode(startButtonIn, startButtonOut));
			}
			this.m_nodes = list.ToArray();
		}

		/// <summary>
		/// Applies one step only: with left mapping A to Left and down mapping Left to Down,
		/// Translate(A) gives Left, not Down. If two pairs share an input key, the earlier control
		/// in constructor order wins.
		/// </summary>
		public Keys Translate(Keys inKey)
		{
			for (int i = 0; i < this.m_nodes.Length; i++)
			{
				if (this.m_nodes[i].m_in == inKey)
				{
					return this.m_nodes[i].m_out;
				}
			}
			return inKey;
		}

		/// <summary>
		/// Built once in the constructor and not changed afterwards.
		/// </summary>
		private KeyboardNavigationTranslator.TranslationNode[] m_nodes;

		/// <summary>
		/// One in/out pair; both fields are public and mutable.
		/// </summary>
		protected class TranslationNode
		{
			public TranslationNode(Keys inKey, Keys outKey)
			{
				this.m_in = inKey;
				this.m_out = outKey;
			}

			public Keys m_in;

			public Keys m_out;
		}
	}
}
