/*
 * Car component whose render, update and both position overrides are empty, so it fills a
 * CarComponent slot while doing nothing.
 */
using Microsoft.Xna.Framework.Input;

namespace GameEngine.Racer
{
    class DummyCarComponent : CarComponent
    {
        public override void OnRender(float scale)
        {
        }

        public override void OnUpdate(float dt)
        {
        }

        public override void SetPosition(float x, float y)
        {
        }

        public override void SetPosition(float x, float y, float z)
        {
        }
    }
}
