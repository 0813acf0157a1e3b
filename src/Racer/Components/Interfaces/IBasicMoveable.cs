/*
 * Interface for components that move toward a target position or offset over a set motion time,
 * and whose move can be sped up.
 */
using Microsoft.Xna.Framework;

namespace GameEngine.Racer.Components.Interfaces {
	interface IBasicMoveable {
		void SetSnapMoveOffset(float x, float y);
		Vector2 GetRealPosition();
		void OnMoveFinished();
		void SetTargetPosition(float x, float y, bool reverse);
		void SetTargetOffset(float x, float y, bool reverse);
		void SetMotionTime(float motionTime);

		void SpeedUpMove();
	}
}
