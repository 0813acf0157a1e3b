namespace GameEngine.Engine.gfx 
{
    using Microsoft.Xna.Framework;
    using GameEngine.Engine;

    /// <summary>
    /// Metrics of a single character in a bitmap font.
    /// </summary>
    internal class Glyph
    {
        /// <summary>
        /// Character id
        /// </summary>
        public uint m_id;

        ///<value>Position of image in file, for slicing</value>
        public ushort m_x;

        ///<value>Position of image in file, for slicing</value>
        public ushort m_y;

        ///<value>Size of image in file, for slicing</value>
        public ushort m_width;

        ///<value>Size of image in file, for slicing</value>
        public ushort m_height;

        /// <summary>
        /// Signed offsets applied to the glyph when it is drawn. m_xadvance is how far the pen
        /// moves to reach the next character.
        /// </summary>
        public short m_xoffset;

        public short m_yoffset;

        public short m_xadvance;

        /// <summary>
        /// Normalised texture coordinates of the glyph, corresponding to the pixel rectangle given
        /// by m_x, m_y, m_width and m_height.
        /// </summary>
        public float m_uv_x;

        public float m_uv_y;

        public float m_uv_w;

        public float m_uv_h;

        public Microsoft.Xna.Framework.Rectangle m_uv;

        /// <summary>
        /// Which font texture page and which colour channel the glyph image is stored in.
        /// </summary>
        public byte m_page;

        public byte m_channel;

        public Glyph()
        {
            // The id is a uint, so the ushort cast only widens the zero.
            this.m_id = ((ushort)(0));
            this.m_x = ((ushort)(0));
            this.m_y = ((ushort)(0));
            this.m_width = ((ushort)(0));
            this.m_height = ((ushort)(0));
            this.m_xoffset = ((short)(0));
            this.m_yoffset = ((short)(0));
            this.m_xadvance = ((short)(0));
            this.m_uv_x = 0;
            this.m_uv_y = 0;
            this.m_uv_w = 0;
            this.m_uv_h = 0;
            this.m_uv = new Microsoft.Xna.Framework.Rectangle(0, 0, 0, 0);
            this.m_page = ((byte)(0));
            this.m_channel = ((byte)(0));
        }
    }
}
