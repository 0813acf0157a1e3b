/*
 * Declares a callback that takes an x, y position and returns an Image.
 */
using GameEngine.Engine;

namespace GameEngine
{
    internal delegate GameEngine.Engine.Image BeforeRender( float x, float y );
}
