/*
 * Provides font helpers for the game layer. One loads a font file through the shared
 * ResourceManager. The other reports a font's line height, corrected by a per-font offset that it
 * looks up by name in FONT_SIZES.
 */
using System.Collections.Generic;
using GameEngine.Engine;
using GameEngine.Engine.gfx;

namespace GameEngine.Racer.Constants
{
    static class FontConstants
    {
        public static void LoadFontWrapper(string filePath)
        {
            ResourceManager.GetInstance().LoadFont(filePath, 0.0f, 0.0f);
        }

        /// <summary>
        /// Starts from the font's own line height and adds the offset of every FONT_SIZES entry
        /// whose name matches FontName. The names are distinct, so at most one entry applies. For
        /// example, font_big_heavy with line height 50 gives 50 + (-18) = 32, and an unlisted name
        /// keeps 50.
        /// </summary>
        public static int GetFontHeight(ref Font font)
        {
            int height = font.FontLineHeight;
            foreach (var pair in FONT_SIZES)
            {
                if (0 == pair.Key.CompareTo(font.FontName))
                    height += pair.Value;
            }

            return height;
        }

        /// <summary>
        /// Offsets added to FontLineHeight, keyed by the font's full resource name.
        /// </summary>
        private static List<KeyValuePair<string, int>> FONT_SIZES = new List<KeyValuePair<string, int>>
        {
            new KeyValuePair<string, int>("fonts/font_big_heavy", -18),
            new KeyValuePair<string, int>("fonts/font_generic_heavy", 0),
            new KeyValuePair<string, int>("fonts/font_level_editor", 0),
            new KeyValuePair<string, int>("fonts/font_medium_heavy", -18),
            new KeyValuePair<string, int>("fonts/font_small_heavy", -4),
            new KeyValuePair<string, int>("fonts/font_small_heavy_glow", -4),
            new KeyValuePair<string, int>("fonts/font_small_thin", -4),
            new KeyValuePair<string, int>("fonts/font_small_thin_glow", 0),
            new KeyValuePair<string, int>("fonts/font_stars", -18)
        };
    }
}
