/*
 * Declares one method that builds an AnimObject from a file name, shadow string, alpha and
 * optional replacement texts.
 */
using GameEngine.Engine;

namespace GameEngine
{
    internal interface AnimLoader
    {
        AnimObject LoadAnime( string filename, string shadowString, float alpha, LoadImage imgLoader = null, string textToReplace = "", string newText = "", string oldShadeText = "", string newShadeText = "" );
    }
}
