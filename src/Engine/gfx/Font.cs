/*
 * Loads a bitmap font from a .fnt description, either XML or a binary block layout, into a glyph
 * table keyed by character code and a kerning table keyed by character pairs. It then draws
 * strings by queuing one textured quad per glyph on the shared blitter. The constructor must run
 * first: it fills both tables and computes each glyph's normalized texture rectangle from the font
 * image fetched through ResourceManager. The render methods turn screen coordinates into pixel
 * positions using the main screen's vertical ratio and this font's own scale, and every Font
 * instance reuses one static four-vertex buffer. The measuring methods walk the same tables to
 * give widths without drawing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using GameEngine.Engine.logs;

namespace GameEngine.Engine.gfx
{
    class Font
    {
        /// <summary>
        /// Glyphs keyed by character code, filled only by the constructor; a code that appears
        /// twice in the file makes Dictionary.Add throw.
        /// </summary>
        Dictionary<uint, Glyph> m_glyphs = new Dictionary<uint,Glyph>();
        /// <summary>
        /// Pair kerning amounts keyed by the first code in the high 32 bits OR the second code,
        /// e.g. 'A' then 'V' gives (65 &lt;&lt; 32) | 86; it stays empty for XML fonts.
        /// </summary>
        Dictionary<ulong, short> m_kerning = new Dictionary<ulong, short>();
        /// <summary>
        /// Alpha multiplier applied to every vertex color, stored in 0..1 form by SetA.
        /// </summary>
        float m_a;
        /// <summary>
        /// Extra per-font scale, multiplied into the render scale and into GetTextLength but not
        /// into GetMonotypeTextLength.
        /// </summary>
        float m_scale;

        BlendState m_blendState
        {
            get; set;
        }

        Texture2D m_texture;
        Color m_color;

        /// <summary>
        /// Shared by all Font instances and allocated by the first constructor call. The render
        /// methods overwrite its positions, texture coordinates and colors for each glyph before
        /// queuing, which is why the color must be put back after the white '$' case. Vertex order
        /// is 0 top-left, 1 top-right, 2 bottom-left, 3 bottom-right.
        /// </summary>
        static VertexPositionColorTexture[] s_points = null;
        /// <summary>
        /// Static scratch rectangle reused for each glyph's destination, so it holds only the last
        /// glyph drawn.
        /// </summary>
        static Rectanglef s_dstRect = new Rectanglef();

        Image m_fontImg;

        /// <summary>
        /// Added to the spacing of every glyph in all render and measuring methods; a negative
        /// value tightens text.
        /// </summary>
        short m_defaultKerning = 0;

        /// <summary>
        /// Used for the newline step in the string render methods and returned by GetHeight; it
        /// comes from a glyph height or from binary font data, or is set through SetHeight.
        /// </summary>
        float m_fontHeight = 0f;

        /// <summary>
        /// Comes from the binary font's second block, or equals the glyph-based height for XML
        /// fonts; it is the unit for vertical clipping in the TextToRender overload.
        /// </summary>
        float m_fontLineHeight = 0f;

        public int FontLineHeight
        {
            get
            {
                return (int)m_fontLineHeight;
            }
            private set
            { }
        }

        string m_fontName;
        public string FontName
        {
            get
            {
                return m_fontName;
            }
            private set
            { }
        }

        /// <summary>
        /// xUVOffset and yUVOffset are pixel amounts added to each glyph's atlas position before it
        /// is divided by the texture size. If the .fnt file does not exist, the tables stay empty
        /// and the height stays 0, so rendering draws nothing and measuring returns 0.
        /// </summary>
        public Font(string fontFileName, float xUVOffset = 0f, float yUVOffset = 0.9f):base()
        {
            m_a = 1f;
            m_scale = 1f;
            m_blendState = BlendState.AlphaBlend;
            m_color = new Color(1f, 1f, 1f);

            m_defaultKerning = 0;
            m_fontHeight = 0f;

            // Only the first Font constructed creates the shared vertices; later fonts reuse them.
            if (s_points == null)
            {
                s_points = new VertexPositionColorTexture[4];
                for (int p = 0; p < s_points.Length; ++p)
                {
                    s_points[p] = new VertexPositionColorTexture();
                }
            }

            float uvXOffset = 0f;
            float uvYOffset = 0f;

            // The description is opened from the ContentWin folder relative to the working
            // directory, while the image is requested from ResourceManager by name with a .png
            // suffix.
            string fontXmlPathName = "ContentWin/" + fontFileName + ".fnt";
            string imageName = fontFileName + ".png";

            m_fontName = fontFileName;

            if (File.Exists(fontXmlPathName))
            {
                m_fontImg = ResourceManager.GetInstance().GetImage(imageName);
                // The first rectangle of the image supplies a UV origin, so glyph coordinates
                // below become offsets into that region of a possibly larger texture; if no image
                // is found, m_texture stays unset.
                if(m_fontImg != null)
                {
                    m_texture = m_fontImg.GetTexture();
                    uvXOffset = m_fontImg.GetRects()[0].m_uvX;
                    uvYOffset = m_fontImg.GetRects()[0].m_uvY;
                }

                using (FileStream fileStream = File.OpenRead(fontXmlPathName))
                {
                    // The whole file is read into memory first; the loop repeats because Read may
                    // return fewer bytes than asked and stops early at end of stream.
                    byte[] data = new byte[fileStream.Length];

                    int length = (int)fileStream.Length;
                    int offset = 0;
                    int fontDataOffset = 0;

                    while (length > 0)
                    {
                        int read = fileStream.Read(data, offset, length);
                        // Is the Stream at the end?
                        if (read == 0)
                        {
                            break;
                        }
                        offset += read;
                        length -= read;
                    }

                    length = data.Length;

                    // XML is recognized by the first three bytes "<?x"; any other content goes to
                    // the binary parser.
                    if (data[0] == '<' && data[1] == '?' && data[2] == 'x')
                    {
                        // The read loop left the stream at its end, so it is rewound before
                        // XmlReader parses the same bytes.
                        fileStream.Seek(0, SeekOrigin.Begin);

                        XmlReaderSettings settings = new XmlReaderSettings();
                        settings.Async = false;

                        using (var reader = XmlReader.Create(fileStream, settings))
                        {
                            while (reader.Read())
                            {
                                switch (reader.NodeType)
                                {
                                    case XmlNodeType.Element:
                                        // Only char elements are used. Attributes other than code,
                                        // x, y, width and height are ignored, and a missing one
                                        // leaves that field at the Glyph default.
                                        if (reader.Name.Equals("char"))
                                        {
                                            Glyph gl = new Glyph();
                                            while (reader.MoveToNextAttribute())
                                            {
                                                if (reader.NodeType == XmlNodeType.Attribute)
                                                {
                                                    if (reader.Name.Equals("code"))
                                                    {
                                                        gl.m_id = UInt32.Parse(reader.Value);
                                                    }
                                                    else if (reader.Name.Equals("x"))
                                                    {
                                                        gl.m_x = UInt16.Parse(reader.Value);
                                                    }
                                                    else if (reader.Name.Equals("y"))
                                                    {
                                                        gl.m_y = UInt16.Parse(reader.Value);
                                                    }
                                                    else if (reader.Name.Equals("width"))
                                                    {
                                                        gl.m_width = UInt16.Parse(reader.Value);
                                                    }
                                                    else if (reader.Name.Equals("height"))
                                                    {
                                                        gl.m_height = UInt16.Parse(reader.Value);
                                                    }
                                                }
                                            }

                                            // XML glyphs carry no offsets, so they are drawn at
                                            // the pen position and advance by their own width.
                                            gl.m_xoffset = 0;
                                            gl.m_yoffset = 0;
                                            gl.m_xadvance = (short)gl.m_width;
                                            gl.m_page = 0;
                                            gl.m_channel = 0;

                                            gl.m_uv.X = gl.m_x;
                                            gl.m_uv.Y = gl.m_y;
                                            gl.m_uv.Width = gl.m_width;
                                            gl.m_uv.Height = gl.m_height;

                                            // Worked example with a 512-pixel texture, image
                                            // origin 0, glyph x 100 and xUVOffset 0: u = 100 / 512
                                            // ≈ 0.195. For y 40 and the default yUVOffset 0.9: v =
                                            // (40 - 3 + 0.9) / 512 ≈ 0.074. The size is divided by
                                            // the same texture dimensions.
                                            gl.m_uv_x = uvXOffset + (gl.m_uv.X + xUVOffset) / m_texture.Width;
                                            gl.m_uv_y = uvYOffset + (gl.m_uv.Y - 3.0f + yUVOffset) / m_texture.Height;

                                            gl.m_uv_w = (float)(gl.m_uv.Width) / m_texture.Width;
                                            gl.m_uv_h = (float)(gl.m_uv.Height) / m_texture.Height;

                                            m_glyphs.Add(gl.m_id, gl);
                                        }
                                        break;
                                    case XmlNodeType.Text:
                                        break;
                                    case XmlNodeType.EndElement:
                                        break;
                                }
                            }
                        }

                        if (m_glyphs.Count > 0)
                        { 
                            Glyph tglyph = null;

                            // 'A' converts to the uint key 65; if it is absent, the first glyph in
                            // dictionary enumeration order supplies the height.
                            if (m_glyphs.TryGetValue('A', out tglyph))
                            {
                                m_fontHeight = tglyph.m_height;
                            }
                            else
                            {
                                m_fontHeight = m_glyphs.Values.ElementAt(0).m_height;
                            }

                            // XML fonts have no line-height field, so the line height equals the
                            // glyph height.
                            m_fontLineHeight = m_fontHeight;
                            
                            return;
                        }
                    }
                    else
                    {
                        if (data[0] == 'B' && data[1] == 'M' && data[2] == 'F')
                        {
                            int version = data[3];
                        }

                        // As read here, each block is a one-byte type and a four-byte length
                        // followed by its payload. Block 1's header sits at bytes 4..8 and its
                        // payload starts at 9, so every later header is found by adding the
                        // preceding payload lengths.
                        int blockType1 = data[4];
                        fontDataOffset = 5;
    
                        int block1DataLength = BitConverter.ToInt32(data, fontDataOffset);
                        fontDataOffset = 9;

                        // Font size is read as an unsigned 16-bit value from the start of block
                        // 1's payload.
                        ushort fontSize = BitConverter.ToUInt16(data, fontDataOffset);
                        fontDataOffset = 11;

                        int smth1 = data[fontDataOffset];
                        fontDataOffset = 23;

                        // The name runs from byte 23 to the end of block 1 and leaves out the
                        // block's last byte: a block length of 20 gives payload bytes 9..28 and a
                        // name from bytes 23..27.
                        string fontName = System.Text.Encoding.ASCII.GetString(data, fontDataOffset, 9 + block1DataLength - fontDataOffset - 1);

                        // Provisional height. Because fontSize is unsigned it lies in 0..65535, so
                        // fontSize 65520 gives 15 and is kept, while fontSize 24 gives 65511 and
                        // is replaced by the fallback at the end.
                        m_fontHeight = (float)(0xffff - fontSize);

                        int blockType2 = data[9 + block1DataLength];
                        int block2DataLength = BitConverter.ToInt32(data, 10 + block1DataLength);

                        // Line height is the first two bytes of block 2's payload, at 14 + block 1
                        // length.
                        ushort lineHeight = BitConverter.ToUInt16(data, 14 + block1DataLength);
                        m_fontLineHeight = (float)(lineHeight);

                        int blockType3 = data[14 + block1DataLength + block2DataLength];
                        int block3DataLength = BitConverter.ToInt32(data, 15 + block1DataLength + block2DataLength);

                        int blockType4 = data[19 + block1DataLength + block2DataLength + block3DataLength];
                        int block4DataLength = BitConverter.ToInt32(data, 20 + block1DataLength + block2DataLength + block3DataLength);

                        // Each glyph record is 20 bytes: id (4), then x, y, width and height (2
                        // each, unsigned), then xoffset, yoffset and xadvance (2 each, signed),
                        // then page and channel (1 each). Leftover bytes are ignored, so 1910
                        // bytes give 95 glyphs.
                        int glyphsCount = block4DataLength / 20;

                        // Records start right after block 4's 5-byte header, which begins at 19 +
                        // the first three payload lengths.
                        int offsetGlyphs = 24 + block1DataLength + block2DataLength + block3DataLength;

                        for (int i = 0; i < glyphsCount; ++i)
                        {
                            Glyph gl = new Glyph();

                            gl.m_id = BitConverter.ToUInt32(data, offsetGlyphs + i * 20);
                            gl.m_x = BitConverter.ToUInt16(data, offsetGlyphs + i * 20 + 4);
                            gl.m_y = BitConverter.ToUInt16(data, offsetGlyphs + i * 20 + 6);
                            gl.m_width = BitConverter.ToUInt16(data, offsetGlyphs + i * 20 + 8);
                            gl.m_height = BitConverter.ToUInt16(data, offsetGlyphs + i * 20 + 10);
                            gl.m_xoffset = BitConverter.ToInt16(data, offsetGlyphs + i * 20 + 12);
                            gl.m_yoffset = BitConverter.ToInt16(data, offsetGlyphs + i * 20 + 14);
                            gl.m_xadvance = BitConverter.ToInt16(data, offsetGlyphs + i * 20 + 16);
                            gl.m_page = data[offsetGlyphs + i * 20 + 18];
                            gl.m_channel = data[offsetGlyphs + i * 20 + 19];

                            gl.m_uv.X = gl.m_x;
                            gl.m_uv.Y = gl.m_y;
                            gl.m_uv.Width = gl.m_width;
                            gl.m_uv.Height = gl.m_height;

                            gl.m_uv_x = uvXOffset + (gl.m_uv.X + xUVOffset) / m_texture.Width;
                            gl.m_uv_y = uvYOffset + (gl.m_uv.Y - 3.0f + yUVOffset) / m_texture.Height;

                            gl.m_uv_w = (float)(gl.m_uv.Width) / m_texture.Width;
                            gl.m_uv_h = (float)(gl.m_uv.Height) / m_texture.Height;

                            m_glyphs.Add(gl.m_id, gl);
                        }

                        //check if last block is kerning info
                        if (24 + block1DataLength + block2DataLength + block3DataLength + block4DataLength < fileStream.Length)
                        {
                            // Any bytes after block 4 are read as one more block holding kerning:
                            // 10-byte records of first code (4), second code (4) and signed amount
                            // (2), so a 100-byte block gives 10 pairs. A repeated pair makes
                            // Dictionary.Add throw.
                            int blockType5 = data[24 + block1DataLength + block2DataLength + block3DataLength + block4DataLength];
                            int block5DataLength = BitConverter.ToInt32(data, 25 + block1DataLength + block2DataLength + block3DataLength + block4DataLength);

                            int kerningInfoCount = block5DataLength / 10;

                            // Records are read only when the file extends past this block's 5-byte
                            // header.
                            if (data.Length > 29 + block1DataLength + block2DataLength + block3DataLength + block4DataLength)
                            {
                                int kerningDataOffset = 29 + block1DataLength + block2DataLength + block3DataLength + block4DataLength;

                                for (int i = 0; i < kerningInfoCount; ++i)
                                {
                                    uint first = BitConverter.ToUInt32(data, kerningDataOffset + i * 10);
                                    uint second = BitConverter.ToUInt32(data, kerningDataOffset + i * 10 + 4);
                                    short amount = BitConverter.ToInt16(data, kerningDataOffset + i * 10 + 8);

                                    ulong hash = ((ulong)first << 32) | ((ulong)second);

                                    m_kerning.Add(hash, amount);
                                }
                            }
                        }

                        // Fallback applies only when the provisional height is outside 0..200 and
                        // glyphs were loaded. It takes the 'A' glyph's height, or else the first
                        // glyph's; m_fontLineHeight keeps its block 2 value either way.
                        if(m_fontHeight < 0.0f || m_fontHeight > 200.0f)
                        if(m_glyphs.Count > 0)
                        {
                            Glyph tglyph = null;

                            if (m_glyphs.TryGetValue('A', out tglyph))
                            {
                                m_fontHeight = tglyph.m_height;
                                return;
                            }

                            m_fontHeight = m_glyphs.Values.ElementAt(0).m_height;
                        }
                    }
                }
            }
        }

        public void SetDefaultKerning(short kerning)
        {

            m_defaultKerning = kerning;
        }

        public short GetDefaultKerning()
        {
            return m_defaultKerning;
        }

        /// <summary>
        /// Draws with a fixed advance of charWidth per character instead of glyph advances. Only
        /// the default kerning shifts each glyph, with no pair kerning, and x is not shifted by the
        /// current screen's centering margin. Characters without a glyph are skipped without
        /// advancing, and '\n' returns to x and moves down one line.
        /// </summary>
        public void RenderMonotypeText(string text, int x, int y, short charWidth, float scale = 1.0f)
        {
            // Blend mode and texture are announced before any quad is queued, so the blitter draws
            // these quads with this font's atlas.
            Globals.s_bliter.NotifyBlendMode(m_blendState);
            Globals.s_bliter.NotifyTexture(m_texture);

            float xOffset = x * Globals.s_mainScreen.m_realYToDefaultY; //it has to be like this
            float yOffset = y * Globals.s_mainScreen.m_realYToDefaultY;

            float xOffsetCur = 0f;

            // Effective scale: for example, screen ratio 1.5, m_scale 1 and scale 2 give 3, which
            // applies to glyph sizes and to charWidth.
            scale *= (Globals.s_mainScreen.m_realYToDefaultY) * m_scale;

            Glyph glyph = null;

            int i = 0;
            char[] charactersList = text.ToArray();

            // All four vertices share one color, the font color times alpha; it is set once here
            // and changes only for the '$' case.
            s_points[0].Color = m_color * m_a;
            s_points[1].Color = m_color * m_a;
            s_points[2].Color = m_color * m_a;
            s_points[3].Color = m_color * m_a;

            for (; i < text.Length; ++i)
            {
                short kerining = m_defaultKerning;

                if (charactersList[i] == '\n')
                {
                    xOffset = x * Globals.s_mainScreen.m_realYToDefaultY;
                    xOffsetCur = 0.0f;
                    // Line step is (m_fontHeight + 1) * scale truncated: height 15 at scale 2
                    // moves down 32.
                    yOffset += (int)((m_fontHeight + 1.0f) * scale);
                    continue; //wo break
                }

                if (m_glyphs.TryGetValue(charactersList[i], out glyph) == false)
                {
                    continue;
                }

                bool colorChanged = false;

                // '$' is drawn in white at the current alpha whenever the font color is not pure
                // white; the font color is restored after the quad is queued.
                if (charactersList[i] == '$')
                {
                    if (m_color.R != 255 || m_color.G != 255 || m_color.B != 255)
                    {
                        s_points[0].Color = Color.White * m_a;
                        s_points[1].Color = Color.White * m_a;
                        s_points[2].Color = Color.White * m_a;
                        s_points[3].Color = Color.White * m_a;
                        colorChanged = true;
                    }
                }

                s_dstRect.X = xOffset + xOffsetCur + (glyph.m_xoffset + kerining) * scale;
                s_dstRect.Y = yOffset + (glyph.m_yoffset) * scale;
                s_dstRect.Width = glyph.m_width * scale;
                s_dstRect.Height = glyph.m_height * scale;

                s_points[0].Position.X = s_dstRect.X;
                s_points[0].Position.Y = s_dstRect.Y;
                s_points[0].TextureCoordinate.X = glyph.m_uv_x;
                s_points[0].TextureCoordinate.Y = glyph.m_uv_y;

                s_points[1].Position.X = s_points[0].Position.X + s_dstRect.Width;
                s_points[1].Position.Y = s_dstRect.Y;

                s_points[1].TextureCoordinate.X = glyph.m_uv_x + glyph.m_uv_w;
                s_points[1].TextureCoordinate.Y = glyph.m_uv_y;

                s_points[2].Position.X = s_points[0].Position.X;
                s_points[2].Position.Y = s_dstRect.Y + s_dstRect.Height;

                s_points[2].TextureCoordinate.X = glyph.m_uv_x;
                s_points[2].TextureCoordinate.Y = glyph.m_uv_y + glyph.m_uv_h;

                s_points[3].Position.X = s_points[0].Position.X + s_dstRect.Width;
                s_points[3].Position.Y = s_dstRect.Y + s_dstRect.Height;

                s_points[3].TextureCoordinate.X = glyph.m_uv_x + glyph.m_uv_w;
                s_points[3].TextureCoordinate.Y = glyph.m_uv_y + glyph.m_uv_h;

                // Each glyph becomes one quad built from the four shared vertices.
                Globals.s_bliter.QueueTriangles(s_points[0], s_points[1], s_points[2], s_points[3]);

                // The pen moves by the fixed width times scale, regardless of glyph width.
                xOffsetCur += charWidth * scale;

                if (colorChanged == true)
                {
                    //restore color & alpha

                    s_points[0].Color = m_color * m_a;
                    s_points[1].Color = m_color * m_a;
                    s_points[2].Color = m_color * m_a;
                    s_points[3].Color = m_color * m_a;
                }
            }
        }

        /// <summary>
        /// Draws one line of text with pair kerning and clips glyphs to a window given by the
        /// TextToRender fields: vertically in multiples of FontLineHeight (ClipY to ClipH) and
        /// horizontally in fractions of TextFieldWidth (ClipX to ClipW). '\n' is not a line break
        /// here; it is drawn only if the font has a glyph for it. xOffsetCur holds unscaled font
        /// units that are multiplied by scale when a glyph is placed.
        /// </summary>
        public void RenderText(TextToRender textToRender, int x, int y, float scale = 1.0f)
        {
            Globals.s_bliter.NotifyBlendMode(m_blendState);
            Globals.s_bliter.NotifyTexture(m_texture);

            scale *= (Globals.s_mainScreen.m_realYToDefaultY) * m_scale;

            // The current screen's half margin, m_xOffsetPerTwo, shifts text so the default-width
            // layout is centered.
            float xOffset = x * Globals.s_mainScreen.m_realYToDefaultY + Globals.s_currentScreen.m_xOffsetPerTwo; //it has to be like this
            float textFieldXOffset = textToRender.TextXOffset;
            float yOffset = (y + textToRender.TextYOffset) * Globals.s_mainScreen.m_realYToDefaultY;

            float xOffsetCur = 0f;

            Glyph glyph = null;

            int i = 0;
            char[] charactersList = textToRender.Text.ToArray();

            s_points[0].Color = m_color * m_a;
            s_points[1].Color = m_color * m_a;
            s_points[2].Color = m_color * m_a;
            s_points[3].Color = m_color * m_a;

            ulong glyphsKerining = 0;
            while(i < (charactersList.Length))
            {
                short kerining = m_defaultKerning;

                if (m_glyphs.TryGetValue((uint)charactersList[i], out glyph) == false)
                {
                    ++i;
                    continue;
                }

                short kerBetweenGlyphs = 0;
                // The previous code goes in the high half and the current code in the low half;
                // the first glyph uses predecessor 0. The predecessor is updated even for glyphs
                // clipped out below, so kerning stays right across a clip edge.
                m_kerning.TryGetValue((glyphsKerining << 32) | charactersList[i], out kerBetweenGlyphs);
                kerining += kerBetweenGlyphs;

                glyphsKerining = (ulong)charactersList[i];

                // Pen advance in unscaled font units, also applied when a glyph is clipped.
                float shift = glyph.m_xoffset + kerining + glyph.m_xadvance;

                bool colorChange = false;

                if (charactersList[i] == '$')
                {
                    if (m_color.R != 255 || m_color.G != 255 || m_color.B != 255)
                    {
                        s_points[0].Color = Color.White * m_a;
                        s_points[1].Color = Color.White * m_a;
                        s_points[2].Color = Color.White * m_a;
                        s_points[3].Color = Color.White * m_a;
                        colorChange = true;
                    }
                }

                // Clipping the text 
                float textFieldClipYOffsetTop = FontLineHeight * textToRender.ClipY;
                float textFieldClipYOffsetBottom = FontLineHeight * textToRender.ClipH;

                // Clip bounds are compared with the glyph's unscaled yoffset and height, so they
                // are measured in font units from the line top; 0 and 1 keep the whole glyph
                // height.
                float yPosBegChangeValue = 0;
                float yPosEndChangeValue = 1;

                // A glyph wholly outside the vertical window is skipped, but the pen still
                // advances so the glyphs after it keep their places.
                if ((glyph.m_yoffset + glyph.m_height) < textFieldClipYOffsetTop || textFieldClipYOffsetBottom < glyph.m_yoffset)
                {
                    i++;
                    xOffsetCur += shift;
                    continue;
                }

                // Example of a top cut: yoffset 2, height 10 and top bound 5 give 0.3, so the quad
                // starts 3 units lower and v begins 30% into the glyph.
                if (glyph.m_yoffset < textFieldClipYOffsetTop && glyph.m_yoffset + glyph.m_height > textFieldClipYOffsetTop)
                {
                    yPosBegChangeValue = (textFieldClipYOffsetTop - glyph.m_yoffset) / glyph.m_height;
                }
                // Example of a bottom cut: a bottom bound of 9 with the same glyph gives (9 - 2) /
                // 10 = 0.7 of the height kept.
                if (glyph.m_yoffset < textFieldClipYOffsetBottom && glyph.m_yoffset + glyph.m_height > textFieldClipYOffsetBottom)
                {
                    yPosEndChangeValue = (textFieldClipYOffsetBottom - glyph.m_yoffset) / glyph.m_height;
                }

                float glyphLength = glyph.m_width * scale;

                //Clipping the text
                float glyphPosX = (textFieldXOffset + xOffsetCur + glyph.m_xoffset + kerining) * scale;
                float glyphGlyphPosXWithLength = glyphPosX + glyphLength;
                // Horizontal bounds are scaled pixels relative to the text start. A glyph is
                // dropped only if it ends left of the minimum or starts right of the maximum, so
                // partly overlapping glyphs are drawn whole.
                float MinTextFiledXPos = textToRender.ClipX * textToRender.TextFieldWidth * scale;
                float MaxTextFiledXPos = textToRender.ClipW * textToRender.TextFieldWidth * scale;

                if (glyphGlyphPosXWithLength < MinTextFiledXPos || MaxTextFiledXPos < glyphPosX)
                {
                    i++;
                    xOffsetCur += shift;
                    continue;
                }

                s_dstRect.X = xOffset + glyphPosX;
                // The quad top moves down by the cut-off fraction and its height shrinks to the
                // kept fraction.
                s_dstRect.Y = yOffset + (glyph.m_yoffset) * scale + glyph.m_height * scale * yPosBegChangeValue;
                s_dstRect.Width = glyph.m_width * scale;
                s_dstRect.Height = glyph.m_height * scale * (yPosEndChangeValue - yPosBegChangeValue);

                s_points[0].Position.X = s_dstRect.X;
                s_points[0].Position.Y = s_dstRect.Y;
                s_points[0].TextureCoordinate.X = glyph.m_uv_x;
                // Texture v coordinates are trimmed in the same proportions, so the visible part
                // is not stretched.
                s_points[0].TextureCoordinate.Y = glyph.m_uv_y + glyph.m_uv_h * yPosBegChangeValue;

                s_points[1].Position.X = s_points[0].Position.X + s_dstRect.Width;
                s_points[1].Position.Y = s_dstRect.Y;
                s_points[1].TextureCoordinate.X = glyph.m_uv_x + glyph.m_uv_w;
                s_points[1].TextureCoordinate.Y = glyph.m_uv_y + glyph.m_uv_h * yPosBegChangeValue;

                s_points[2].Position.X = s_points[0].Position.X;
                s_points[2].Position.Y = s_dstRect.Y + s_dstRect.Height;
                s_points[2].TextureCoordinate.X = glyph.m_uv_x;
                s_points[2].TextureCoordinate.Y = glyph.m_uv_y + glyph.m_uv_h * yPosEndChangeValue;

                s_points[3].Position.X = s_points[0].Position.X + s_dstRect.Width;
                s_points[3].Position.Y = s_dstRect.Y + s_dstRect.Height;
                s_points[3].TextureCoordinate.X = glyph.m_uv_x + glyph.m_uv_w;
                s_points[3].TextureCoordinate.Y = glyph.m_uv_y + glyph.m_uv_h * yPosEndChangeValue;

                Globals.s_bliter.QueueTriangles(s_points[0], s_points[1], s_points[2], s_points[3]);

                xOffsetCur += shift;

                if (colorChange == true)
                {
                    //restore color & alpha

                    s_points[0].Color = m_color * m_a;
                    s_points[1].Color = m_color * m_a;
                    s_points[2].Color = m_color * m_a; 
                    s_points[3].Color = m_color * m_a;
                }
                ++i;
            }
        }
        /// <summary>
        /// Draws multi-line text with pair kerning. The pen advances by xadvance + xoffset +
        /// kerning, all scaled. Characters without a glyph are skipped and do not become the
        /// kerning predecessor.
        /// </summary>
        public void RenderText(string text, int x, int y, float scale = 1.0f)
        {
            Globals.s_bliter.NotifyBlendMode(m_blendState);
            Globals.s_bliter.NotifyTexture(m_texture);

            float xOffset = x * Globals.s_mainScreen.m_realYToDefaultY + Globals.s_currentScreen.m_xOffsetPerTwo; //it has to be like this
            float yOffset = y * Globals.s_mainScreen.m_realYToDefaultY;

            float xOffsetCur = 0f;

            scale *= (Globals.s_mainScreen.m_realYToDefaultY) * m_scale;

            Glyph glyph = null;

            int i = 0;
            char[] charactersList = text.ToArray();

            s_points[0].Color = m_color * m_a;
            s_points[1].Color = m_color * m_a;
            s_points[2].Color = m_color * m_a;
            s_points[3].Color = m_color * m_a;

            ulong glyphsKerining = 0;
            for (; i < text.Length; ++i)
            {
                short kerining = m_defaultKerning;

                if (charactersList[i] == '\n')
                {
                    xOffset = x * Globals.s_mainScreen.m_realYToDefaultY + Globals.s_currentScreen.m_xOffsetPerTwo;
                    xOffsetCur = 0.0f;
                    // Same line step as in RenderMonotypeText, and the kerning predecessor is
                    // cleared so a line's first glyph is not kerned against the previous line's
                    // last glyph.
                    yOffset += (int) ((m_fontHeight + 1.0f) * scale);

                    glyphsKerining = 0;

                    continue; //wo break
                }

                if (m_glyphs.TryGetValue((uint)charactersList[i], out glyph) == false)
                {
                    continue;
                }

                bool colorChanged = false;

                if (charactersList[i] == '$')
                {
                    if (m_color.R != 255 || m_color.G != 255 || m_color.B != 255)
                    {
                        s_points[0].Color = Color.White * m_a;
                        s_points[1].Color = Color.White * m_a;
                        s_points[2].Color = Color.White * m_a;
                        s_points[3].Color = Color.White * m_a;
                        colorChanged = true;
                    }
                }

                short kerBetweenGlyphs = 0;
                // The pair amount moves this glyph's quad and is also counted in the advance after
                // it.
                m_kerning.TryGetValue((glyphsKerining << 32) | charactersList[i], out kerBetweenGlyphs);
                kerining += kerBetweenGlyphs;

                s_dstRect.X = xOffset + xOffsetCur + (glyph.m_xoffset + kerining) * scale;
                s_dstRect.Y = yOffset + (glyph.m_yoffset) * scale;
                s_dstRect.Width = glyph.m_width * scale;
                s_dstRect.Height = glyph.m_height * scale;

                s_points[0].Position.X = s_dstRect.X;
                s_points[0].Position.Y = s_dstRect.Y;
                s_points[0].TextureCoordinate.X = glyph.m_uv_x;
                s_points[0].TextureCoordinate.Y = glyph.m_uv_y;

                s_points[1].Position.X = s_points[0].Position.X + s_dstRect.Width;
                s_points[1].Position.Y = s_dstRect.Y;

                s_points[1].TextureCoordinate.X = glyph.m_uv_x + glyph.m_uv_w;
                s_points[1].TextureCoordinate.Y = glyph.m_uv_y;

                s_points[2].Position.X = s_points[0].Position.X;
                s_points[2].Position.Y = s_dstRect.Y + s_dstRect.Height;

                s_points[2].TextureCoordinate.X = glyph.m_uv_x;
                s_points[2].TextureCoordinate.Y = glyph.m_uv_y + glyph.m_uv_h;

                s_points[3].Position.X = s_points[0].Position.X + s_dstRect.Width;
                s_points[3].Position.Y = s_dstRect.Y + s_dstRect.Height;

                s_points[3].TextureCoordinate.X = glyph.m_uv_x + glyph.m_uv_w;
                s_points[3].TextureCoordinate.Y = glyph.m_uv_y + glyph.m_uv_h;

                Globals.s_bliter.QueueTriangles(s_points[0], s_points[1], s_points[2], s_points[3]);

                // Example: xadvance 10, xoffset 1, kerning -2 and scale 2 advance the pen by 18.
                xOffsetCur += (glyph.m_xadvance + glyph.m_xoffset + kerining) * scale;

                glyphsKerining = charactersList[i];

                if (colorChanged == true)
                {
                    //restore color & alpha

                    s_points[0].Color = m_color * m_a;
                    s_points[1].Color = m_color * m_a;
                    s_points[2].Color = m_color * m_a;
                    s_points[3].Color = m_color * m_a;
                }
            }
        }

        /// <summary>
        /// Glyphs are changed in place through the dictionary values, so the offsets persist for
        /// all later rendering and measuring with this font and add up over repeated calls.
        /// </summary>
        public void AddGlobalOffset(short xOffset, short yOffset)
        {
            foreach (KeyValuePair<uint, Glyph> p in m_glyphs)
            {
                p.Value.m_xoffset += xOffset;
                p.Value.m_yoffset += yOffset;
            }
        }

        /// <summary>
        /// Returns the widest line in pixels, summing xadvance + xoffset + default kerning (+ pair
        /// kerning) per glyph and multiplying by scale and m_scale but not by the screen ratio.
        /// Example: "AV" where A has advance 10 and offset 1, V has advance 9 and offset 0, and the
        /// pair is -2 gives 11 + 7 = 18, or 36 at scale 2.
        /// </summary>
        public int GetTextLength(string text, float scale = 1.0f)
        {
            int textLength = 0;
            int widths = 0;

            char[] chars = text.ToArray();

            Glyph gl = null;

            // Pair kerning is looked up only when the table has entries; otherwise the simpler
            // loop below gives the same sums without it.
            if (m_kerning.Count > 0)
            {
                uint glyphsKerining = 0;

                for (int i = 0; i < text.Length; ++i)
                {
                    if (chars[i] == '\n')
                    {
                        widths = Math.Max(widths, textLength);

                        textLength = 0;
                        glyphsKerining = 0;

                        continue;
                    }

                    if (m_glyphs.TryGetValue(chars[i], out gl))
                    {
                        short kerBetweenGlyphs = 0;
                        m_kerning.TryGetValue(((ulong)glyphsKerining << 32) | chars[i], out kerBetweenGlyphs);

                        textLength += gl.m_xadvance + m_defaultKerning + kerBetweenGlyphs; //not real, but safe
                        textLength += gl.m_xoffset;

                        glyphsKerining = chars[i];
                    }
                }
            }
            else
            {
                for (int i = 0; i < text.Length; ++i)
                {
                    if (chars[i] == '\n')
                    {
                        widths = Math.Max(widths, textLength);
                        textLength = 0;

                        continue;
                    }

                    if (m_glyphs.TryGetValue(chars[i], out gl))
                    {
                        textLength += gl.m_xadvance + gl.m_xoffset + m_defaultKerning; //not real, but safe
                    }
                }
            }

            // widths holds the widest finished line, and the last line is compared here since it
            // ends without '\n'.
            return (int) (Math.Max(widths, textLength) * scale * m_scale);
        }

        /// <summary>
        /// Unscaled width where every character with a glyph counts charLenngth + default kerning:
        /// "ab\ncde" with 8 gives lines of 16 and 24 and returns 24.
        /// </summary>
        public int GetMonotypeTextLength(string text, int charLenngth)
        {
            int textLength = 0;
            int widths = 0;

            char[] chars = text.ToArray();

            Glyph gl = null;

            for (int i = 0; i < text.Length; ++i)
            {
                if (chars[i] == '\n')
                {
                    widths = Math.Max(widths, textLength);
                    textLength = 0;

                    continue;
                }

                if (m_glyphs.TryGetValue(chars[i], out gl))
                {
                    textLength += charLenngth + m_defaultKerning; //not real, but safe
                }
            }

            return Math.Max(widths, textLength);
        }
        
        public float GetScale()
        {
            return m_scale;
        }

        public void SetScale(float scale)
        {
            m_scale = scale;
        }

        public int GetHeight()
        {
            return (int)m_fontHeight;
        }

        /// <summary>
        /// Changes the newline step and GetHeight only; FontLineHeight and the clipping in
        /// RenderText keep their loaded value.
        /// </summary>
        public void SetHeight(int height)
        {
            m_fontHeight = height;
        }

        public void SetBlendState(BlendState blendSate)
        {
            m_blendState = blendSate;
        }

        public Color GetColor()
        {
            return m_color;
        }

        public float GetAlpha()
        {
            return m_a;
        }

        public void SetColor(Color color)
        {
            m_color = color;
        }

        /// <summary>
        /// Values above 1 are read as 0..255 and divided down, so 128 gives about 0.502; values of
        /// 1 or less are kept, so 1 means fully opaque.
        /// </summary>
        public void SetA(float a) 
        {
            if (a > 1.0f)
            {
                m_a = a / 255.0f;
            }
            else
            {
                m_a = a;
            }
        }

        /// <summary>
        /// Returns null when the font has no glyph for the character; the char converts to the uint
        /// key.
        /// </summary>
        public Glyph GetGlyph(char character)
        {
            Glyph glyph = null;
            m_glyphs.TryGetValue(character, out glyph);

            return glyph;
        }

        /// <summary>
        /// Returns 0 for a character without a glyph.
        /// </summary>
        public int GetCharHeight(char character)
        {
            Glyph glyph = GetGlyph(character);

            if(glyph != null)

                return glyph.m_height;

            return 0;
        }
    }
}
