/*
 * Declares a callback that takes a top y coordinate and returns nothing.
 */
using GameEngine.Engine;

namespace GameEngine
{
    internal delegate void FakeGrassRender(float yTop);
}
