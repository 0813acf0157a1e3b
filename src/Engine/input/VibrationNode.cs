/*
 * Holds one step of a rumble sequence: the target player, the left and right motor strengths, and
 * the seconds remaining, which HandleVibrations decrements in place.
 */
using Microsoft.Xna.Framework;

namespace GameEngine.Engine.input
{
	internal class VibrationNode
	{
		public VibrationNode(PlayerIndex playerIndex, float leftVibration, float rightVibration, float timeLeft)
		{
			this.m_playerIndex = playerIndex;
			this.m_timeLeft = timeLeft;
			this.m_leftVibration = leftVibration;
			this.m_rightVibration = rightVibration;
		}

		public float m_leftVibration;

		public PlayerIndex m_playerIndex;

		public float m_rightVibration;

		public float m_timeLeft;
	}
}
