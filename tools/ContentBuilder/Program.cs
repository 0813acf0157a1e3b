// ContentBuilder: writes the game's ContentWin/ folder from the plain text sources in content/ and
// from the game's own tables (TextLabels, ComponentsLoaderData, InkData, ImageConstants).
// Usage: dotnet ContentBuilder.dll <output ContentWin folder> <repo root>
//
// Sources in content/:
//   names.txt    [section] lists: sounds, atlases, fonts, backgrounds, anims, car anims.
//   images.txt   "<atlas> <w>x<h> <image name>..." lines: the atlas and size of image names.
//   texts.txt    "TEXT_NAME=English text" (a label missing there gets a readable form of its name).
//   races.txt    one race per line, the columns of races.lvl in file order.
//   music.txt    one track per line: author|name|single-line name|file|image.
//   objects/     per-theme road object rows (levels/<theme>/<theme>_objects), copied as is.
//   screens/     screen sources, one file per .ink: screens/<svg name>.txt, where the svg name is
//                the ScreensList name, "btns/<component>" or "<theme>/bg_layerNN".
// Screen source format, one command per line ('#' starts a comment, values with spaces in "..."):
//   size W H                     screen size (default 1920 1080)
//   layer NAME                   starts a root layer (files without one get layer "main")
//   group DEPTH NAME             a child layer holding the next DEPTH plain elements
//   X Y W H IMAGE NAME [attr=value ...]
//                                one element: position, size, image file and object name ("-" =
//                                none), attributes named as in InkData's EInkDataType without the
//                                EIDT_/EDIT_ prefix, lower case: type=button press_action=goto_screen
//                                event_svg=profiles for=5 label=TEXT_PLAY font=font_small_thin ...
// A screen or button with no source file gets the plainest file: header, size, one empty layer;
// a button's _press/_selected/_selected_press states default to the button's own source.
using System.Text;
using GameEngine;
using GameEngine.Racer.Components;

static partial class Program
{
    static string s_out, s_content, s_src;
    // Image name -> (atlas, width, height); filled by images.txt, code names, screens and anims.
    static readonly Dictionary<string, (string Atlas, int W, int H)> s_images = new();

    static void Main(string[] args)
    {
        s_out = Path.GetFullPath(args[0]);
        string root = Path.GetFullPath(args[1]);
        s_content = Path.Combine(root, "content");
        s_src = Path.Combine(root, "src");
        ReadImageNames();
        WriteEffects();
        WriteSounds();
        WriteTexts();
        WriteRaces();
        WriteMusic();
        WriteScreens();
        WriteObjects();
        WriteAnims();
        WriteAtlases();
        Console.WriteLine("ContentBuilder: wrote " + s_out);
    }

    static void Save(string path, byte[] data)
    {
        path = Path.Combine(s_out, path);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, data);
    }

    static void Save(string path, Action<BinaryWriter> body)
    {
        var ms = new MemoryStream();
        using (var w = new BinaryWriter(ms))
        {
            body(w);
        }
        Save(path, ms.ToArray());
    }

    static IEnumerable<string> Lines(string file)
    {
        foreach (string line in File.ReadAllLines(Path.Combine(s_content, file)))
        {
            string l = line.Trim();
            if (l.Length > 0 && l[0] != '#')
            {
                yield return l;
            }
        }
    }

    /// <summary>The lines of one "[name]" section of names.txt.</summary>
    static List<string> Section(string name)
    {
        var list = new List<string>();
        string current = "";
        foreach (string l in Lines("names.txt"))
        {
            if (l[0] == '[')
            {
                current = l.Trim('[', ']');
            }
            else if (current == name)
            {
                list.Add(l);
            }
        }
        return list;
    }

    /// <summary>u16 length + ASCII, the string form of races.lvl, music.dat and .anm.</summary>
    static void Str16(BinaryWriter w, string s)
    {
        w.Write((ushort)s.Length);
        w.Write(Encoding.ASCII.GetBytes(s));
    }

    /// <summary>XNB for DesktopGL ('d'), version 5, uncompressed, one type reader, no shared resources.</summary>
    static void Xnb(string path, string reader, Action<BinaryWriter> body)
    {
        var ms = new MemoryStream();
        var w = new BinaryWriter(ms);
        w.Write(Encoding.ASCII.GetBytes("XNBd"));
        w.Write((byte)5);
        w.Write((byte)0);
        w.Write(0);
        w.Write7BitEncodedInt(1);
        w.Write(reader);
        w.Write(0);
        w.Write7BitEncodedInt(0);
        w.Write7BitEncodedInt(1);
        body(w);
        w.Flush();
        byte[] data = ms.ToArray();
        BitConverter.GetBytes(data.Length).CopyTo(data, 6);
        Save(path, data);
    }

    static void WriteEffects()
    {
        var ms = new MemoryStream();
        typeof(Microsoft.Xna.Framework.Graphics.Effect).Assembly
            .GetManifestResourceStream("Microsoft.Xna.Framework.Platform.Graphics.Effect.Resources.SpriteEffect.ogl.mgfxo")
            .CopyTo(ms);
        byte[] fx = ms.ToArray();
        foreach (string name in new[] { "SpriteEffect", "GreyscaleEffect" })
        {
            Xnb("Shaders.Windows/" + name + ".xnb", "Microsoft.Xna.Framework.Content.EffectReader", w =>
            {
                w.Write(fx.Length);
                w.Write(fx);
            });
        }
    }

    /// <summary>0.1 s of 16-bit mono 22050 Hz silence for each "snd/sfx/&lt;name&gt;" of the game code.</summary>
    static void WriteSounds()
    {
        const int rate = 22050, samples = rate / 10;
        var names = Directory.GetFiles(s_src, "*.cs", SearchOption.AllDirectories)
            .SelectMany(f => System.Text.RegularExpressions.Regex.Matches(File.ReadAllText(f), "\"snd/sfx/(\\w+)\"").Select(m => m.Groups[1].Value));
        foreach (string name in names.Distinct())
        {
            Xnb("snd/sfx/" + name + ".xnb", "Microsoft.Xna.Framework.Content.SoundEffectReader", w =>
            {
                w.Write(18);
                w.Write((short)1);
                w.Write((short)1);
                w.Write(rate);
                w.Write(rate * 2);
                w.Write((short)2);
                w.Write((short)16);
                w.Write((short)0);
                w.Write(samples * 2);
                w.Write(new byte[samples * 2]);
                w.Write(0);
                w.Write(samples);
                w.Write(1000 * samples / rate);
            });
        }
    }

    /// <summary>Keys are the TextLabels names in order; texts come from texts.txt.</summary>
    static void WriteTexts()
    {
        var texts = new Dictionary<string, string>();
        foreach (string l in Lines("texts.txt"))
        {
            int eq = l.IndexOf('=');
            texts[l.Substring(0, eq).Trim()] = l.Substring(eq + 1).Trim().Replace("\\n", "\n");
        }
        int count = (int)TextLabels.TEXT_END;
        var keys = new string[count];
        foreach (string name in Enum.GetNames<TextLabels>())
        {
            int i = (int)Enum.Parse<TextLabels>(name);
            if (i < count && (keys[i] == null || name.StartsWith("TEXT_")))
            {
                keys[i] = name;
            }
        }
        string Readable(string key)
        {
            string s = (key.StartsWith("TEXT_") ? key.Substring(5) : key).Replace('_', ' ').ToLowerInvariant();
            return char.ToUpperInvariant(s[0]) + s.Substring(1);
        }
        void Utf(string file, Func<string, string> text) => Save(file, w =>
        {
            void U16(int v) { w.Write((byte)(v >> 8)); w.Write((byte)v); }
            U16(count + 1);
            foreach (string key in keys)
            {
                string s = text(key);
                U16(s.Length);
                w.Write(Encoding.BigEndianUnicode.GetBytes(s));
            }
        });
        Utf("01english.utf", k => texts.TryGetValue(k, out string t) ? t : Readable(k));
        Utf("textdict.utf", k => k);
    }

    /// <summary>races.txt columns: name points theme segments difficulty, 21 numbers, traffic
    /// difficulty, police, reward, fee, npc names joined by ','.</summary>
    static void WriteRaces()
    {
        var races = Lines("races.txt").Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToList();
        Save("races.lvl", w =>
        {
            void F(string s) => w.Write(float.Parse(s, System.Globalization.CultureInfo.InvariantCulture));
            w.Write((ushort)races.Count);
            foreach (string[] c in races)
            {
                Str16(w, c[0]);
                F(c[1]);
                Str16(w, c[2]);
                F(c[3]);
                Str16(w, c[4]);
                for (int i = 5; i < 26; i++)
                {
                    F(c[i]);
                }
                Str16(w, c[26]);
                F(c[27]);
                F(c[28]);
                F(c[29]);
                Str16(w, c[30].Replace(',', ' '));
            }
        });
    }

    static void WriteMusic()
    {
        var tracks = Lines("music.txt").Select(l => l.Split('|')).ToList();
        Save("music.dat", w =>
        {
            w.Write((ushort)tracks.Count);
            foreach (string[] t in tracks)
            {
                foreach (string s in t)
                {
                    Str16(w, s.Trim().Replace("\\n", "\n"));
                }
                AddImage("music/" + t[4].Trim(), "music/music", 300, 300);
            }
        });
    }

    /// <summary>Every ScreensList screen, every button component and the theme backgrounds.</summary>
    static void WriteScreens()
    {
        var data = new ComponentsLoaderData();
        data.PopulateLists();
        var names = new List<string>(data.ScreensList);
        foreach (var group in data.ComponentsLists)
        {
            names.AddRange(group.Value.Select(n => group.Key + "/" + n));
        }
        foreach (string name in names)
        {
            WriteInk("svgs/" + name + ".ink", name);
        }
        foreach (string name in Section("backgrounds"))
        {
            WriteInk(name + ".ink", name);
        }
    }

    /// <summary>levels/00/anims.lst (CRLF separated, no trailing break) and the theme object rows.</summary>
    static void WriteObjects()
    {
        Save("levels/00/anims.lst", Encoding.ASCII.GetBytes(string.Join("\r\n", Section("anims").Select(l => l.Split(' ')[0]))));
        foreach (string file in Directory.GetFiles(Path.Combine(s_content, "objects")))
        {
            string name = Path.GetFileName(file);
            string theme = name == "final_objects" ? "final_race" : name.Substring(0, name.Length - "_objects".Length);
            Save("levels/" + theme + "/" + name, Encoding.ASCII.GetBytes(File.ReadAllText(file).Replace("\r\n", "\n").TrimEnd('\n')));
        }
    }
}
