/*
 * Plain mutable record of a string with its measured width and offsets, its text-field box and a
 * clip rectangle; it has no behavior of its own.
 */
namespace GameEngine.Engine
{
    class TextToRender
    {

        public string Text;

        public int TextWidth;
        public int TextXOffset;
        public int TextYOffset;

        public float TextFieldX;
        public float TextFieldY;
        public float TextFieldWidth;
        public float TextFieldHeight;

        public float ClipX;

        public float ClipY;

        public float ClipW;

        public float ClipH;
    }
}
