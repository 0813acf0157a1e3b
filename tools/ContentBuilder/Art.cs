/*
 * Collects image names with their atlas and size into s_images, writes the .anm animation files,
 * draws TrueType fonts into one alpha sheet with matching .fnt layouts, and writes each atlas as a
 * PNG plus an .atlbin region table. ReadImageNames fills s_images by assignment, while later
 * AddImage calls only add names not yet present, so an images.txt size beats anything found later.
 * WriteAnims registers the images its anims use, so it has to run before WriteAtlases.
 * WriteAtlases reads s_images to build each table and adds the font regions to the "menu" atlas.
 */
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using StbImageWriteSharp;
using StbTrueTypeSharp;

static partial class Program
{
    /// <summary>
    /// Keeps the first registration of a name. Because images.txt is read by assignment before any
    /// AddImage call, its atlas and size are never replaced by a later code, screen or anim entry.
    /// </summary>
    static void AddImage(string name, string atlas, int w, int h)
    {
        s_images.TryAdd(name, (atlas, w, h));
    }

    /// <summary>images.txt first (it decides atlas and size), then every "*.png" literal of the
    /// game code and its "name." literals, into "other" at 64x64.</summary>
    static void ReadImageNames()
    {
        foreach (string l in Lines("images.txt"))
        {
            // A line such as "menu 128x32 a.png b.png" gives the atlas in t[0], the size in t[1],
            // and every further token is an image with that atlas and size.
            string[] t = l.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int[] size = t[1].Split('x').Select(int.Parse).ToArray();
            foreach (string name in t.Skip(2))
            {
                // Uses assignment, not TryAdd, so a later images.txt line for the same name
                // overrides an earlier one.
                s_images[name] = (t[0], size[0], size[1]);
            }
        }
        foreach (string file in Directory.GetFiles(s_src, "*.cs", SearchOption.AllDirectories))
        {
            string code = File.ReadAllText(file);
            // Matches only quoted literals made of word characters and slashes that end in ".png",
            // such as "cars/x.png"; a literal with a space or dash is not picked up.
            foreach (Match m in Regex.Matches(code, "\"([\\w/]+\\.png)\""))
            {
                AddImage(m.Groups[1].Value, "other", 64, 64);
            }
            // "name." is an image that InkImage.LoadImage completes with "png"; outside
            // ImageConstants a name with a folder is a ReplacePath prefix, not an image.
            bool folders = Path.GetFileName(file) == "ImageConstants.cs";
            // In ImageConstants "ui/icon." becomes "ui/icon.png"; in other files only folderless
            // literals such as "icon." match.
            foreach (Match m in Regex.Matches(code, folders ? "\"([\\w/]+\\.)\"" : "\"(\\w+\\.)\""))
            {
                AddImage(m.Groups[1].Value + "png", "other", 64, 64);
            }
        }
    }

    /// <summary>One PNG and .atlbin per atlas. "menu" holds the font sheets (fonts/&lt;name&gt;.png,
    /// stacked); every other atlas is a small solid colour (RRGGBBAA after its name in [atlases],
    /// default translucent blue-grey) that all its images map onto.</summary>
    static void WriteAtlases()
    {
        // The fonts are built first because the "menu" atlas needs the finished sheet and its
        // regions; WriteFonts saves each .fnt whether or not [atlases] lists "menu".
        var fonts = WriteFonts(out byte[] sheet, out int sheetW, out int sheetH);
        foreach (string line in Section("atlases"))
        {
            string atlas = line.Split(' ')[0];
            uint colour = line.Contains(' ') ? Convert.ToUInt32(line.Split(' ')[1], 16) : 0x4060a0a0;
            // Only images whose atlas equals this [atlases] name go into the table, so an image
            // registered for an unlisted atlas appears in no .atlbin. Each region starts at X 0, Y
            // 0 with the image's own size.
            var images = s_images.Where(i => i.Value.Atlas == atlas)
                .Select(i => (Name: i.Key, i.Value.W, i.Value.H, X: 0, Y: 0)).ToList();
            int texW = 8, texH = 8;
            byte[] rgba;
            if (atlas == "menu")
            {
                images.AddRange(fonts);
                texW = sheetW;
                texH = sheetH;
                rgba = sheet;
            }
            else
            {
                rgba = new byte[texW * texH * 4];
                for (int i = 0; i < rgba.Length; i++)
                {
                    // Byte i % 4 takes the colour from the top byte down: index 0 gets colour >>
                    // 24, 1 gets >> 16, 2 gets >> 8 and 3 gets >> 0. For example, 0x4060a0a0 fills
                    // every pixel with 40 60 a0 a0.
                    rgba[i] = (byte)(colour >> (24 - i % 4 * 8));
                }
            }
            var png = new MemoryStream();
            new ImageWriter().WritePng(rgba, texW, texH, ColorComponents.RedGreenBlueAlpha, png);
            Save(atlas + ".png", png.ToArray());
            // Table layout: texture width, height and region count as Int32. Each region then has
            // an Int32 name length, the ASCII name, width, height, a constant 1, and seven Int32s
            // with X and Y in the second and third places and width and height in the last two.
            Save(atlas + ".atlbin", w =>
            {
                w.Write(texW);
                w.Write(texH);
                w.Write(images.Count);
                foreach (var i in images)
                {
                    w.Write(i.Name.Length);
                    w.Write(Encoding.ASCII.GetBytes(i.Name));
                    w.Write(i.W);
                    w.Write(i.H);
                    w.Write(1);
                    foreach (int v in new[] { 0, i.X, i.Y, 0, 0, i.W, i.H })
                    {
                        w.Write(v);
                    }
                }
            });
        }
    }

    /// <summary>Draws ASCII 32..126 of each [fonts] entry ("name pixels ttf [dx dy]") into one sheet
    /// and writes its XML .fnt. The XML form has no offsets and advances by the glyph width, so each
    /// glyph is a cell of its advance width and the line height. Font.cs samples at y - 3 plus the
    /// load's UV offsets, so the cell origin is written shifted by dx, dy (default 0, 3).</summary>
    static unsafe List<(string Name, int W, int H, int X, int Y)> WriteFonts(out byte[] sheet, out int width, out int height)
    {
        // Gap in pixels between glyph cells, between rows, and between a font block's edges and
        // its first and last cells.
        const int pad = 8;
        width = 1024;
        var regions = new List<(string Name, int W, int H, int X, int Y)>();
        // Glyphs are only recorded here and drawn after the loop, because the alpha buffer can be
        // allocated only once the total height of all stacked font blocks is known.
        var glyphs = new List<(int X, int Y, int W, int Code, StbTrueType.stbtt_fontinfo Info, float Scale, int Base)>();
        var xml = new Dictionary<string, StringBuilder>();
        int top = 0;
        foreach (string line in Section("fonts"))
        {
            string[] t = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // t[2] is the TTF path, read as given, and t[1] is the pixel height the scale is
            // computed for.
            var info = StbTrueType.CreateFont(File.ReadAllBytes(t[2]), 0);
            float scale = StbTrueType.stbtt_ScaleForPixelHeight(info, int.Parse(t[1]));
            int ascent, descent, gap;
            StbTrueType.stbtt_GetFontVMetrics(info, &ascent, &descent, &gap);
            // Descent is negative, so subtracting its floor adds the depth below the baseline.
            // With ascent*scale 18.3 and descent*scale -4.2, baseline is 19 and lineH is 19 + 5 =
            // 24.
            int baseline = (int)Math.Ceiling(ascent * scale), lineH = baseline - (int)Math.Floor(descent * scale);
            int dx = t.Length > 3 ? int.Parse(t[3]) : 0, dy = t.Length > 4 ? int.Parse(t[4]) : 3;
            var sb = new StringBuilder("<?xml version=\"1.0\"?>\n<font>\n");
            int x = pad, y = pad;
            for (int code = 32; code < 127; code++)
            {
                int advance, lsb;
                StbTrueType.stbtt_GetCodepointHMetrics(info, code, &advance, &lsb);
                int cw = (int)Math.Ceiling(advance * scale);
                // Wraps to a new row when the cell plus its trailing pad would pass the 1024 sheet
                // width; each row is lineH + pad high.
                if (x + cw + pad > width)
                {
                    x = pad;
                    y += lineH + pad;
                }
                // Stores the absolute sheet y (top + y) for drawing. The .fnt line below gets y
                // relative to this font's block, which is its own region starting at Y top.
                glyphs.Add((x, top + y, cw, code, info, scale, baseline));
                sb.Append($"<char code=\"{code}\" x=\"{x + dx}\" y=\"{y + dy}\" width=\"{cw}\" height=\"{lineH}\"/>\n");
                x += cw + pad;
            }
            // The block covers the last row plus the bottom pad; a font fitting in one row with
            // lineH 24 is 8 + 24 + 8 = 40 high.
            int h = y + lineH + pad;
            // Each font becomes one region as wide as the sheet at X 0, Y top, so the blocks stack
            // downward in [fonts] order.
            regions.Add(("fonts/" + t[0] + ".png", width, h, 0, top));
            Save("fonts/" + t[0] + ".fnt", Encoding.ASCII.GetBytes(sb.Append("</font>\n").ToString()));
            top += h;
        }
        height = top;
        var alpha = new byte[width * height];
        fixed (byte* p = alpha)
        {
            foreach (var g in glyphs)
            {
                int x0, y0, x1, y1;
                StbTrueType.stbtt_GetCodepointBitmapBox(g.Info, g.Code, g.Scale, g.Scale, &x0, &y0, &x1, &y1);
                // y0 is negative above the baseline, so g.Y + Base + y0 places the glyph so its
                // baseline sits Base pixels below the cell top. Math.Max keeps a box that would
                // start before the sheet edge inside the buffer.
                int gx = Math.Max(0, g.X + x0), gy = Math.Max(0, g.Y + g.Base + y0);
                // Draws straight into the shared alpha buffer with the sheet width as row stride,
                // so the glyph box overwrites those pixels.
                StbTrueType.stbtt_MakeCodepointBitmap(g.Info, p + gy * width + gx, x1 - x0, y1 - y0, width, g.Scale, g.Scale, g.Code);
            }
        }
        sheet = new byte[width * height * 4];
        for (int i = 0; i < alpha.Length; i++)
        {
            // Every pixel is white, and the drawn coverage becomes alpha, so glyph shapes exist
            // only in the alpha channel.
            sheet[i * 4] = sheet[i * 4 + 1] = sheet[i * 4 + 2] = 255;
            sheet[i * 4 + 3] = alpha[i];
        }
        return regions;
    }

    /// <summary>The .anm files (format: src/BinaryAnimLoader.cs): [anims] road objects "name WxH
    /// [frames]" as one image anims/&lt;name&gt;.png in tracks/obstacle, the [cars] anims, wheel smoke
    /// and the final-race UI anim.</summary>
    static void WriteAnims()
    {
        // Every frame repeats the same sub list, so frames differ only in count. After the frames
        // it writes a ushort 1 and the rect floats.
        void Anm(string path, float scale, int frames, float frameTime, List<(byte Kind, string Image, int X, int Y)> subs, float[] rect)
        {
            Save(path + ".anm", w =>
            {
                w.Write(scale);
                w.Write((ushort)frames);
                for (int f = 0; f < frames; f++)
                {
                    w.Write(frameTime);
                    w.Write((ushort)subs.Count);
                    foreach (var s in subs)
                    {
                        w.Write(s.Kind);
                        Str16(w, s.Image);
                        w.Write((short)s.X);
                        w.Write((short)s.Y);
                    }
                }
                w.Write((ushort)1);
                foreach (float v in rect)
                {
                    w.Write(v);
                }
            });
        }
        // A shared empty sub list for anims without an image; Anm only reads it.
        var none = new List<(byte, string, int, int)>();
        foreach (string line in Section("anims"))
        {
            string[] t = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int[] size = t[1].Split('x').Select(int.Parse).ToArray();
            // A size of 0x0 gives an anim with no image registration and no subs, but it still has
            // a zero rect.
            int w = size[0], h = size[1];
            string image = "objects/" + t[0] + ".png";
            if (w > 0)
            {
                AddImage(image, "tracks/obstacle", w, h);
            }
            // Offsets (-w/2, -h) anchor the image at its bottom centre. A 100x60 image puts the
            // sub at (-50, -60) with rect {-50, -60, 100, 60}; an odd width truncates, so 101
            // gives -50.
            Anm("anims/" + t[0], 1f, t.Length > 2 ? int.Parse(t[2]) : 1, 0.1f,
                w > 0 ? new() { (0, image, -w / 2, -h) } : none, new float[] { -w / 2, -h, w, h });
        }
        AddImage("cars/others/smoke.png", "other", 64, 64);
        Anm("anims/wheel_smoke", 1f, 2, 0.08f, new() { (0, "cars/others/smoke.png", -32, -64) }, new float[] { -32, -64, 64, 64 });
        AddImage("anims/final_anim.png", "other", 400, 300);
        Anm("anims/final_anim", 1f, 1, 1f, new() { (0, "anims/final_anim.png", -200, -300) }, new float[] { -200, -300, 400, 300 });

        // [cars]: anim caronly body shadow oldShade newShade wheelSet atlas ({c} = each [paints] colour)
        var paints = Section("paints")[0].Split(' ');
        foreach (string line in Section("cars"))
        {
            string[] t = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Replaces oldShade (t[4]) with newShade (t[5]) inside a name; a name without it is
            // returned unchanged.
            string Shade(string n) => n.Contains(t[4]) ? n.Replace(t[4], t[5]) : n;
            const int bw = 360, bh = 200;
            // If atlas t[7] contains "{c}", one body is registered per colour of the first
            // [paints] line. With paints "blue green", body "cars/red_a.png" gives cars/blue_a.png
            // and cars/green_a.png, each in its own atlas. Otherwise a single pass with "" keeps
            // "red" and the atlas name as written.
            foreach (string c in t[7].Contains("{c}") ? paints : new[] { "" })
            {
                AddImage(Shade(t[2]).Replace("red", c.Length > 0 ? c : "red"), t[7].Replace("{c}", c), bw, bh);
            }
            AddImage(Shade(t[3]), "cars/wheels", bw, 40);
            string wheel = "cars/wheels/" + t[6] + "01_f";
            string front = "cars/wheels/" + t[6] + "03_f";
            // Three frames of two wheel images: t[6] "x" gives cars/wheels/x01_f1.png to
            // x01_f3.png and x03_f1.png to x03_f3.png, all 48x48.
            for (int f = 1; f <= 3; f++)
            {
                AddImage(wheel + f + ".png", "cars/wheels", 48, 48);
                AddImage(front + f + ".png", "cars/wheels", 48, 48);
            }
            // These are registered on every car line; TryAdd keeps the first, so the repeats
            // change nothing.
            AddImage("cars/others/ph.png", "other", 8, 8);
            AddImage("cars/others/stop_light.png", "other", 40, 20);
            string light = t[0] == "penetrator_police" ? "cars/others/stop_light_blue.png" : "cars/others/stop_light.png";
            var subs = new List<(byte, string, int, int)>
            {
                (1, "cars/others/stop_light.png", -150, -130),
                (1, "cars/others/stop_light.png", 110, -130),
                (1, "cars/others/ph.png", -140, -20),
                (1, wheel + "1.png", -170, -48),
                (1, wheel + "1.png", 122, -48),
                (1, front + "1.png", -24, -60),
                (0, t[2], -bw / 2, -bh),
                (0, t[3], -bw / 2, -30),
            };
            // Only penetrator_police gets a differing light. It goes first in the list and sits
            // above the body at (-20, -220).
            if (light != "cars/others/stop_light.png")
            {
                subs.Insert(0, (1, light, -20, -bh - 20));
            }
            var rect = new float[] { -bw / 2, -bh, bw, bh };
            // Every car anim has 8 frames of 0.1 s and the body's bottom-centred rect.
            Anm("cars/anims/" + t[0], 1f, 8, 0.1f, subs, rect);
            if (t[1] == "y")
            {
                // t[1] "y" adds a _caronly anim holding only the body image.
                Anm("cars/anims/" + t[0] + "_caronly", 1f, 8, 0.1f, new() { (0, t[2], -bw / 2, -bh) }, rect);
            }
        }
    }
}
