/*
 * Turns a screen source text into the binary .ink layout: an "ink" header with the screen size,
 * then tagged records for layers (2), groups (4) and elements (3) in file order. Tokens splits
 * each line, and s_attributes maps attribute names, keyed by the enum member name minus its
 * five-character prefix, to EInkDataType numbers. Each element image is registered through
 * AddImage into the "other" atlas at the element's size.
 */
using System.Text;
using System.Text.RegularExpressions;
using GameEngine.Racer.Components;

static partial class Program
{
    /// <summary>Attribute name (EInkDataType without EIDT_/EDIT_, lower case) -> attribute number.</summary>
    static readonly Dictionary<string, byte> s_attributes = Enum.GetValues<EInkDataType>()
        .ToDictionary(t => t.ToString().Substring(5).ToLowerInvariant(), t => (byte)t);

    /// <summary>Writes one .ink from content/screens/&lt;source&gt;.txt, or the plainest file.</summary>
    static void WriteInk(string path, string source)
    {
        string file = Path.Combine(s_content, "screens", source + ".txt");
        var lines = File.Exists(file) ? Lines("screens/" + source + ".txt").ToList() : new List<string>();
        // A button's _press, _selected and _selected_press states default to its own source, the
        // selected ones on the selected background.
        string button = Regex.Replace(source, "_(press|selected|selected_press)$", "");
        // lines is also empty when the file has only blank or comment lines.
        // "btns/play_selected_press" reduces to "btns/play", because the leftmost match takes the
        // whole "_selected_press", and gets btn_selected.png; "btns/play_press" keeps
        // btn_idle.png.
        if (lines.Count == 0 && button != source && File.Exists(Path.Combine(s_content, "screens", button + ".txt")))
        {
            string background = source.Contains("_selected") ? "btn_selected.png" : "btn_idle.png";
            lines = Lines("screens/" + button + ".txt").Select(l => l.Replace("btn_idle.png", background)).ToList();
        }
        Save(path, w =>
        {
            void Str(string s)
            {
                w.Write((byte)s.Length);
                w.Write(Encoding.ASCII.GetBytes(s));
            }
            w.Write(Encoding.ASCII.GetBytes("ink"));
            // Without a size line the header gets 1920 by 1080; the size line is split on single
            // spaces.
            var size = lines.FirstOrDefault(l => l.StartsWith("size "))?.Split(' ') ?? new[] { "", "1920", "1080" };
            w.Write((byte)1);
            w.Write(ushort.Parse(size[1]));
            w.Write(ushort.Parse(size[2]));
            // With no layer line, a "main" layer record comes before any element, so elements
            // always follow a layer record.
            if (!lines.Any(l => l.StartsWith("layer ")))
            {
                w.Write((byte)2);
                Str("main");
            }
            foreach (string line in lines)
            {
                var t = Tokens(line);
                if (t[0] == "size")
                {
                    continue;
                }
                if (t[0] == "layer")
                {
                    w.Write((byte)2);
                    Str(t[1]);
                    continue;
                }
                if (t[0] == "group")
                {
                    w.Write((byte)4);
                    w.Write(byte.Parse(t[1]));
                    Str(t[2]);
                    continue;
                }
                // An element line needs at least six tokens: X Y W H as integers, then image and
                // name, where "-" means none. A non-numeric coordinate throws.
                int[] n = t.Take(4).Select(int.Parse).ToArray();
                string image = t[4] == "-" ? "" : t[4];
                if (image.Length > 0)
                {
                    // The image is registered at the element's size; TryAdd keeps any size already
                    // known from images.txt or an earlier screen.
                    AddImage(image, "other", n[2], n[3]);
                }
                var attrs = new MemoryStream();
                foreach (string a in t.Skip(6))
                {
                    int eq = a.IndexOf('=');
                    string value = a.Substring(eq + 1);
                    // Each attribute is written as id byte, length byte and ASCII value; a name
                    // missing from s_attributes throws KeyNotFoundException.
                    attrs.WriteByte(s_attributes[a.Substring(0, eq)]);
                    attrs.WriteByte((byte)value.Length);
                    attrs.Write(Encoding.ASCII.GetBytes(value));
                }
                // The block length goes out as a single byte below, so a longer block could not be
                // described.
                if (attrs.Length > 255)
                {
                    throw new Exception(source + ": attributes over 255 bytes: " + line);
                }
                // Element record: tag 3, X and Y as Int16, W and H as UInt16, bytes 0, 0, 1, the
                // image and name strings, then the attribute block.
                w.Write((byte)3);
                w.Write((short)n[0]);
                w.Write((short)n[1]);
                w.Write((ushort)n[2]);
                w.Write((ushort)n[3]);
                w.Write((byte)0);
                w.Write((byte)0);
                w.Write((byte)1);
                Str(image);
                Str(t[5] == "-" ? "" : t[5]);
                w.Write((byte)attrs.Length);
                w.Write(attrs.ToArray());
            }
        });
    }

    /// <summary>Splits on spaces; "..." keeps spaces inside one token (quotes removed).</summary>
    static List<string> Tokens(string line)
    {
        var list = new List<string>();
        var sb = new StringBuilder();
        bool quoted = false;
        // The appended space flushes the last token. Quotes toggle but are not kept, so
        // label="Play now" becomes the single token label=Play now. Runs of spaces and empty
        // quotes produce no token, and an unclosed quote joins the rest of the line.
        foreach (char c in line + " ")
        {
            if (c == '"')
            {
                quoted = !quoted;
            }
            else if (c == ' ' && !quoted)
            {
                if (sb.Length > 0)
                {
                    list.Add(sb.ToString());
                }
                sb.Clear();
            }
            else
            {
                sb.Append(c);
            }
        }
        return list;
    }
}
