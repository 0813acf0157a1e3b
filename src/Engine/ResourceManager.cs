/*
 * Caches texture atlases and fonts by the file name they were loaded from, and hands out a
 * process-wide instance through GetInstance. A second LoadAtlas or LoadFont call with the same
 * name keeps the first object and ignores the new arguments. GetImage searches every loaded atlas.
 * LoadUntracedImage is a separate static path: it builds a texture straight from disk or from the
 * content pipeline and keeps no reference to it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using System.IO;
using GameEngine.Engine.gfx;

namespace GameEngine.Engine
{
    class ResourceManager
    {
        /// <summary>
        /// Every construction overwrites the static instance, so GetInstance returns the most
        /// recently built manager, or null before any manager is built.
        /// </summary>
        public ResourceManager()
        {
            s_instance = this;
            m_atlases = new Dictionary<string, Atlas>();
            m_fonts = new Dictionary<string, Font>();
        }

        public static ResourceManager GetInstance()
        {
            return s_instance;
        }

        /// <summary>
        /// The extra arguments only take effect on the first load of a name; they go to the Atlas
        /// constructor and are not part of the dictionary key.
        /// </summary>
        public void LoadAtlas(string fileName, string prefixToAdd = "", string pathToReplace = "", string pathNew = "")
        {
            if (!IsAtlasLoaded(fileName))
            {
                var atlas = new Atlas(fileName, prefixToAdd, pathToReplace, pathNew);
                m_atlases.Add(fileName, atlas);
            }
        }

        /// <summary>
        /// Removes the entry before disposing it, so no later lookup can return a disposed atlas;
        /// returns false when no atlas is registered under that name.
        /// </summary>
        public bool ReleaseAtlas(string atlasName)
        {
            Atlas value;
            if (m_atlases.TryGetValue(atlasName, out value))
            {
                m_atlases.Remove(atlasName);
                value.Dispose();
                value = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only unloads the shared content manager; the atlas and font dictionaries keep all their
        /// entries.
        /// </summary>
        public void ReleaseAllContent()
        {
            Globals.s_content.Unload();
        }

        public void ReplacePath(string srcPath, string dstPath)
        {
            foreach (var item in m_atlases)
            {
                item.Value.ReplacePath(srcPath, dstPath);
            }
        }

        /// <summary>
        /// Returns the first match in dictionary enumeration order, so when two atlases hold the
        /// same image name, that order decides which one wins; returns null when no atlas has the
        /// name.
        /// </summary>
        public Image GetImage(string imgName)
        {
            Image img;
            foreach (var item in m_atlases)
            {
                img = item.Value.GetImage(imgName);
                if (img != null)
                {
                    return img;
                }
            }
            return null;
        }

        private static ResourceManager s_instance;

        private Dictionary<string, Atlas> m_atlases;

        private Dictionary<string, Font> m_fonts;

        public bool IsAtlasLoaded(string atlasName)
        {
            Atlas value;
            if (m_atlases.TryGetValue(atlasName, out value))
            {
                return true;
            }
            return false;
        }

        public void LoadFont(string fileName, float xUVOffset = 0f, float yUVOffset = 0f)
        {
            if (!IsAFontLoaded(fileName))
            {
                Font font = new Font(fileName, xUVOffset, yUVOffset);
                m_fonts.Add(fileName, font);
            }
        }

        /// <summary>
        /// Returns null when the font has not been loaded; it does not load on demand.
        /// </summary>
        public Font GetFont(string fontFileName)
        {
            Font value;
            if (m_fonts.TryGetValue(fontFileName, out value))
            {
                return value;
            }
            return null;
        }

        /// <summary>
        /// The caller owns the returned texture; nothing is cached, so each call decodes the image
        /// again.
        /// </summary>
        public static Texture2D LoadUntracedImage(string fileName)
        {
            string filePath = "ContentWin/" + fileName + ".png";

            Texture2D result = null;
            // A PNG under ContentWin takes priority; only when no such file exists does it fall
            // back to the content pipeline asset of the same name.
            if (File.Exists(filePath))
            {
                FileStream fileStream = File.OpenRead(filePath);
                byte[] fileBytes = new byte[fileStream.Length];
                int remaining = (int)fileStream.Length;
                int offset = 0;
                // Read may return fewer bytes than requested, so it loops; if the stream ends
                // early, the remaining bytes stay zero.
                while (remaining > 0)
                {
                    int read = fileStream.Read(fileBytes, offset, remaining);
                    if (read == 0)
                    {
                        break;
                    }
                    offset += read;
                    remaining -= read;
                }
                // The first four bytes are replaced with fixed values before decoding, whatever
                // the file held there.
                fileBytes[0] = 137;
                fileBytes[1] = 80;
                fileBytes[2] = 78;
                fileBytes[3] = 71;
                MemoryStream stream = new MemoryStream(fileBytes);
                result = Texture2D.FromStream(Globals.s_graphicsDevice, stream);
                fileStream.Dispose();
                Color[] pixels = new Color[result.Width * result.Height];
                result.GetData<Color>(pixels);
                int index = 0;
                // Rewrites each pixel with FromNonPremultiplied, which scales RGB by alpha; for
                // example, (200, 100, 50, 128) becomes about (100, 50, 25, 128).
                foreach (Color color in pixels)
                {
                    pixels[index] = Color.FromNonPremultiplied((int)color.R, (int)color.G, (int)color.B, (int)color.A);
                    index++;
                }
                result.SetData<Color>(pixels);
                fileBytes = null;
            }
            else
            {
                result = Globals.s_content.Load<Texture2D>(fileName);
            }

            return result;
        }

        /// <summary>
        /// Returns false and leaves the font registered.
        /// </summary>
        public bool ReleaseFont(string fontFileName)
        {
            return false;
        }

        public bool IsAFontLoaded(string fontName)
        {
            Font value;
            if (m_fonts.TryGetValue(fontName, out value))
            {
                return true;
            }
            return false;
        }
    }
}
