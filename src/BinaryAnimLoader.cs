using System.Collections.Generic;
using System.IO;
using System.Text;
using GameEngine.Engine;

namespace GameEngine
{
    /// <summary>
    /// Reads ContentWin/&lt;filename&gt;.anm (little-endian; str = u16 length + ASCII):
    /// <code>
    /// f32 scale                       animation units to world units
    /// u16 frameCount (>= 1), then per frame:
    ///     f32 frameTime               seconds
    ///     u16 subFrameCount, then per sub-frame (top-most first):
    ///         u8  kind                0 = image, 1 = placeholder (named by its resolved image name)
    ///         str image               atlas image name ending in ".png"
    ///         i16 x, i16 y            image top-left relative to the anchor (bottom centre)
    /// u16 rectCount, then per rect: f32 x, f32 y, f32 w, f32 h   (animation units, from the anchor)
    /// </code>
    /// Each image name: oldShadeText becomes newShadeText; then it goes through imgLoader without
    /// its trailing "png" (Car.LoadImage swaps textToReplace for newText), or else straight to
    /// ResourceManager. A resolved name containing shadowString is drawn at alpha.
    /// </summary>
    class BinaryAnimLoader : AnimLoader
    {
        public AnimObject LoadAnime(string filename, string shadowString, float alpha = 1f, LoadImage imgLoader = null, string textToReplace = "", string newText = "", string oldShadeText = "", string newShadeText = "")
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead("ContentWin/" + filename + ".anm")))
            {
                float scale = reader.ReadSingle();
                List<AnimFrame> frames = new List<AnimFrame>();
                List<AnimSubFrame> subFrames = new List<AnimSubFrame>();
                for (int frameCount = reader.ReadUInt16(); frameCount > 0; frameCount--)
                {
                    float frameTime = reader.ReadSingle();
                    subFrames.Clear();
                    for (int subCount = reader.ReadUInt16(); subCount > 0; subCount--)
                    {
                        bool isPlaceholder = reader.ReadByte() == 1;
                        string name = Encoding.ASCII.GetString(reader.ReadBytes(reader.ReadUInt16()));
                        int x = reader.ReadInt16();
                        int y = reader.ReadInt16();

                        if (!string.IsNullOrEmpty(oldShadeText))
                        {
                            name = name.Replace(oldShadeText, newShadeText);
                        }
                        Image image = imgLoader != null
                            ? imgLoader(name.Substring(0, name.Length - 3), out name, textToReplace, newText)
                            : ResourceManager.GetInstance().GetImage(name);
                        if (image == null)
                        {
                            throw new FileNotFoundException("anim image not found: " + name + " in " + filename);
                        }

                        float subAlpha = !string.IsNullOrEmpty(shadowString) && name.Contains(shadowString) ? alpha : 1f;
                        subFrames.Add(isPlaceholder ? new AnimSubFramePlaceholder(name, image, x, y, subAlpha) : new AnimSubFrameImage(image, x, y, subAlpha));
                    }
                    frames.Add(new AnimFrame(subFrames, frameTime));
                }

                List<Rectanglef> rects = new List<Rectanglef>();
                for (int rectCount = reader.ReadUInt16(); rectCount > 0; rectCount--)
                {
                    rects.Add(new Rectanglef(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()));
                }

                return new AnimObject(frames, rects, scale);
            }
        }
    }
}
