/*
 * Alpha can be set directly or faded toward a target value.
 */
namespace GameEngine.Racer.Components.Interfaces {
	interface IFadable {
		float GetAlpha();
		void SetAlpha(float alpha);
		void SetTargetAlpha(float targetAlpha);
		void SetFadeTime(float fadeTime);

		void SpeedUpFade();
	}
}
