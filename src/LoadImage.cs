/*
 * Declares an image loader that returns an Image and reports a name through newName.
 */
using GameEngine.Engine;
namespace GameEngine
{
    internal delegate GameEngine.Engine.Image LoadImage( string name, out string newName, string textToReplace = null, string newText = null );
}
