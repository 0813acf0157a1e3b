/*
 * Draws a textured sprite by turning one or more atlas sub-rectangles of a single texture into
 * four-vertex quads and queuing them on Globals.s_bliter, after telling it the blend state and
 * texture. Position and scale are kept in m_dstRect and m_scaleX/m_scaleY. Each render path
 * converts them to screen space by multiplying by the current screen's m_realYToDefaultY and, in
 * most paths, adding m_xOffsetPerTwo. Several paths also clip quads horizontally to the band
 * between m_xOffsetPerTwo and the real screen width minus that offset, trimming the UVs in
 * proportion. All instances share static scratch vertices and rectangles, and every render call
 * overwrites them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine.Engine
{
    internal class Image
    {
        /// <summary>
        /// Unscaled size of the image; GetWidth/GetHeight return it, and SetScaleX/SetScaleY
        /// multiply it to get the drawn size.
        /// </summary>
        private Rectangle m_srcRect;
        /// <summary>
        /// X/Y hold the image's position before screen scaling; Width/Height hold the scaled size
        /// that SetScaleX/SetScaleY derive from m_srcRect.
        /// </summary>
        private Rectangle m_dstRect;

        /// <summary>
        /// Opacity multiplier applied to all four colour channels at render time, so colour is
        /// premultiplied by it (R 200 with m_a 0.5 gives 100).
        /// </summary>
        private float    m_a;

        private BlendState m_blendState;

        private Texture2D  m_texture;
        /// <summary>
        /// Sub-rectangles of the texture, each drawn as its own quad; m_x/m_y/m_w/m_h are offsets
        /// and size in image units, while m_uvX/m_uvY are the left/top texture coordinates and
        /// m_uvW/m_uvH the right/bottom ones, not widths.
        /// </summary>
        private AtlasRect[] m_rects;

        private SpriteEffects m_spriteEffects;

		private Color m_color;

        /// <summary>
        /// Always stored non-negative; a negative value passed to SetScaleX is turned into a flip
        /// instead.
        /// </summary>
        private float m_scaleX;
        private float m_scaleY;

		/// <summary>
		/// Scratch values combining the instance scale with the screen multiplier, recomputed at
		/// the start of each render call.
		/// </summary>
		private static float s_scaleX;
        private static float s_scaleY;

        /// <summary>
        /// Shared working slot used by FlipVertical and FlipHorizontal to reach each rect in turn.
        /// </summary>
        private static AtlasRect   s_tmpRect    = new AtlasRect();


        /// <summary>
        /// Screen-space rectangle of the quad being built, before horizontal clipping.
        /// </summary>
        private static Rectanglef s_dstRect    = new Rectanglef();
        /// <summary>
        /// Copy of the current rect's UV bounds that clipping narrows without touching the rect
        /// itself.
        /// </summary>
        private static AtlasRect  s_tmpAtlasRect    = new AtlasRect();
        /// <summary>
        /// Clipped screen-space rectangle; starts equal to s_dstRect and shrinks on the side that
        /// crosses the visible band.
        /// </summary>
        private static Rectanglef s_tmpDstRect    = new Rectanglef();

        /// <summary>
        /// Four vertices shared by all instances in the order top-left, top-right, bottom-left,
        /// bottom-right, which is the order every path passes to QueueTriangles.
        /// </summary>
        private static VertexPositionColorTexture[] s_points = null;

        /// <summary>
        /// Becomes true through SetPosition or ResetPosition; the copy constructor leaves it false.
        /// </summary>
        private bool m_positionSet = false;

        /// <summary>
        /// Only prepares the shared vertex array; no texture, rects or scale are set here.
        /// </summary>
        public Image(string file)
        {
            CreateStatics();
        }

        /// <summary>
        /// The texture reference is shared with the source, each rect is passed through AtlasRect's
        /// single-argument constructor into a new array, and the position resets to (0, 0) while
        /// the sizes, scale, colour, blend state and opacity carry over. CreateStatics is not
        /// needed here, because the source image must already exist and so s_points was created by
        /// one of the other constructors.
        /// </summary>
        public Image(Image img)
        {
            m_texture = img.m_texture;

            m_rects = new AtlasRect[img.m_rects.Length];

            for (int i = 0; i < m_rects.Length; i++)
            {
                m_rects[i] = new AtlasRect(img.m_rects[i]);
            }

            m_srcRect = new Rectangle(0, 0, img.m_srcRect.Width, img.m_srcRect.Height);
			m_dstRect = new Rectangle(0, 0, img.m_dstRect.Width, img.m_dstRect.Height);

			m_scaleX = img.m_scaleX;
			m_scaleY = img.m_scaleY;

			m_color = new Color(img.m_color.R, img.m_color.G, img.m_color.B, img.m_color.A);

			m_spriteEffects = img.m_spriteEffects;
            m_blendState = img.m_blendState;
            m_a = img.m_a;

        }

        /// <summary>
        /// Each of the rectsNum rects covers the whole texture, with its size set to the texture
        /// size and its right/bottom UVs set to 1. width and height set the image's logical size,
        /// which may differ from the texture size. Colour starts as opaque white, blending as alpha
        /// blend, and scale and opacity as 1.
        /// </summary>
        public Image(Texture2D texture, int rectsNum, int width, int height)
        {
            CreateStatics();
            m_texture = texture;
            m_rects = new AtlasRect[rectsNum];

            for (int i = 0; i < m_rects.Length; i++)
            {
                m_rects[i] = new AtlasRect();
                m_rects[i].m_w = texture.Width;
                m_rects[i].m_h = texture.Height;
                m_rects[i].m_uvW = 1.0f;
                m_rects[i].m_uvH = 1.0f;
            }

            m_srcRect = new Rectangle (0, 0, width, height);
			m_dstRect = new Rectangle (0, 0, width, height);

            m_color = new Color(1f, 1f, 1f);

            m_blendState = BlendState.AlphaBlend;

			m_scaleX = 1.0f;
			m_scaleY = 1.0f;

			m_a = 1.0f;

        }

        /// <summary>
        /// Creates the shared vertices only once, when the first instance calls this, so later
        /// instances reuse the same array.
        /// </summary>
        private void CreateStatics()
        {
            if (s_points == null)
            {
                s_points = new VertexPositionColorTexture[4];

                for (int i = 0; i < s_points.Length; i++)
                {
                    s_points[i] = new VertexPositionColorTexture();
                }
            }
        }

        public int GetHeight()
        {
            return m_srcRect.Height;
        }

        public int GetWidth()
        {
            return m_srcRect.Width;
        }

        /// <summary>
        /// Mirrors each rect left to right. For a normal rect it swaps the left and right UVs. A
        /// rect with m_flip set has its vertical UVs swapped instead. The rect's x offset is then
        /// reflected inside m_dstRect.Width: with a width of 100, m_x 10 and m_w 30, the new m_x is
        /// 100 - 10 - 30 = 60. It uses the width as it stands at the time of the call, and
        /// SetScaleX calls it before updating that width.
        /// </summary>
        public void FlipVertical()
        {
            float tmp;

            for (int i = 0; i < m_rects.Length; i++)
            {
                s_tmpRect = m_rects[i];

                if (s_tmpRect.m_flip)
                {
                    tmp = s_tmpRect.m_uvY;
                    s_tmpRect.m_uvY = s_tmpRect.m_uvH;
                    s_tmpRect.m_uvH = tmp;
                }
                else
                {
                    tmp = s_tmpRect.m_uvX;
                    s_tmpRect.m_uvX = s_tmpRect.m_uvW;
                    s_tmpRect.m_uvW = tmp;
                }

                // Reflects the rect's left edge so that its distance from the right edge of the
                // image becomes its new left offset.
                s_tmpRect.m_x = m_dstRect.Width - s_tmpRect.m_x - s_tmpRect.m_w;
            }
        }

        /// <summary>
        /// Mirror of FlipVertical on the other axis: a normal rect has its top and bottom UVs
        /// swapped, a rect with m_flip set has its left and right UVs swapped, and m_y is reflected
        /// inside m_dstRect.Height.
        /// </summary>
        public void FlipHorizontal()
        {
            float tmp;

            for (int i = 0; i < m_rects.Length; i++)
            {
                s_tmpRect = m_rects[i];
                if (s_tmpRect.m_flip)
                {
                    tmp = s_tmpRect.m_uvX;
                    s_tmpRect.m_uvX = s_tmpRect.m_uvW;
                    s_tmpRect.m_uvW = tmp;
                }
                else
                {
                    tmp = s_tmpRect.m_uvY;
                    s_tmpRect.m_uvY = s_tmpRect.m_uvH;
                    s_tmpRect.m_uvH = tmp;
                }

                s_tmpRect.m_y = m_dstRect.Height - s_tmpRect.m_y - s_tmpRect.m_h;
            }
        }
	


        

		/// <summary>
		/// Draws rect 0 onto the caller's four corners, scaling only Y by the screen multiplier; X
		/// is used as given, with no offset and no clipping.
		/// </summary>
		public void OnRenderNoOffsetNoXMult(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
		{
		    Globals.s_bliter.NotifyBlendMode(m_blendState);
			Globals.s_bliter.NotifyTexture(m_texture);
			
			s_scaleY = m_scaleY * Globals.s_currentScreen.m_realYToDefaultY;

			// Each channel is multiplied by m_a and truncated to a byte, so R 255 with m_a 0.5
			// becomes 127.
			s_points[0].Color.R = (byte)(m_color.R * m_a);
			s_points[0].Color.G = (byte)(m_color.G * m_a);
			s_points[0].Color.B = (byte)(m_color.B * m_a);
			s_points[0].Color.A = (byte)(m_color.A * m_a);

			s_points[1].Color.R = s_points[0].Color.R;
			s_points[1].Color.G = s_points[0].Color.G;
			s_points[1].Color.B = s_points[0].Color.B;
			s_points[1].Color.A = s_points[0].Color.A;

			s_points[2].Color.R = s_points[0].Color.R;
			s_points[2].Color.G = s_points[0].Color.G;
			s_points[2].Color.B = s_points[0].Color.B;
			s_points[2].Color.A = s_points[0].Color.A;

			s_points[3].Color.R = s_points[0].Color.R;
			s_points[3].Color.G = s_points[0].Color.G;
			s_points[3].Color.B = s_points[0].Color.B;
			s_points[3].Color.A = s_points[0].Color.A;

			AtlasRect atlasRect = m_rects[0];

			// Corner order matches s_points: p0 takes the left/top UVs, p1 the right/top, p2 the
			// left/bottom, and p3 the right/bottom.
			s_points[0].Position = p0;
			s_points[0].TextureCoordinate.X = atlasRect.m_uvX;
			s_points[0].TextureCoordinate.Y = atlasRect.m_uvY;

			s_points[1].Position = p1;
			s_points[1].TextureCoordinate.X = atlasRect.m_uvW;
			s_points[1].TextureCoordinate.Y = atlasRect.m_uvY;

			s_points[2].Position = p2;
			s_points[2].TextureCoordinate.X = atlasRect.m_uvX;
			s_points[2].TextureCoordinate.Y = atlasRect.m_uvH;

			s_points[3].Position = p3;
			s_points[3].TextureCoordinate.X = atlasRect.m_uvW;
			s_points[3].TextureCoordinate.Y = atlasRect.m_uvH;


			for (int i = 0; i < 4; i++)
			{
				s_points[i].Position.Y *= Globals.s_currentScreen.m_realYToDefaultY;
			}

			Globals.s_bliter.QueueTriangles(s_points[0], s_points[1], s_points[2], s_points[3]);
		}

		/// <summary>
		/// Same as OnRenderNoOffsetNoXMult except that X is scaled too; the horizontal offset is
		/// still not added and nothing is clipped.
		/// </summary>
		public void OnRenderNoOffset(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
		{
		    Globals.s_bliter.NotifyBlendMode(m_blendState);
			Globals.s_bliter.NotifyTexture(m_texture);
			
			s_scaleX = m_scaleX * Globals.s_currentScreen.m_realYToDefaultY;
			s_scaleY = m_scaleY * Globals.s_currentScreen.m_realYToDefaultY;

			// Uses Color's float multiply to scale all four channels by m_a in one step, instead
			// of casting channel by channel.
			s_points[0].Color = m_color * m_a;
			s_points[1].Color = m_color * m_a;
			s_points[2].Color = m_color * m_a;
			s_points[3].Color = m_color * m_a;

			AtlasRect atlasRect = m_rects[0];

			s_points[0].Position = p0;
			s_points[0].TextureCoordinate.X = atlasRect.m_uvX;
			s_points[0].TextureCoordinate.Y = atlasRect.m_uvY;

			s_points[1].Position = p1;
			s_points[1].TextureCoordinate.X = atlasRect.m_uvW;
			s_points[1].TextureCoordinate.Y = atlasRect.m_uvY;

			s_points[2].Position = p2;
			s_points[2].TextureCoordinate.X = atlasRect.m_uvX;
			s_points[2].TextureCoordinate.Y = atlasRect.m_uvH;

			s_points[3].Position = p3;
			s_points[3].TextureCoordinate.X = atlasRect.m_uvW;
			s_points[3].TextureCoordinate.Y = atlasRect.m_uvH;


			for (int i = 0; i < 4; i++)
			{
				s_points[i].Position.X *= Globals.s_currentScreen.m_realYToDefaultY;
				s_points[i].Position.Y *= Globals.s_currentScreen.m_realYToDefaultY;
			}

			Globals.s_bliter.QueueTriangles(s_points[0], s_points[1], s_points[2], s_points[3]);
		}

        /// <summary>
        /// Draws rect 0 onto the caller's corners after screen scaling and offset, and trims the
        /// quad horizontally to the visible band. The quad's left and right edges are taken from p0
        /// and p1 only, so the corners must form an axis-aligned rectangle with p0 at top-left and
        /// p1 at top-right.
        /// </summary>
        public void OnRenderClip(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
		{
			s_scaleX = m_scaleX * Globals.s_currentScreen.m_realYToDefaultY;
			s_scaleY = m_scaleY * Globals.s_currentScreen.m_realYToDefaultY;

			s_points[0].Color.R = (byte)(m_color.R * m_a);
			s_points[0].Color.G = (byte)(m_color.G * m_a);
			s_points[0].Color.B = (byte)(m_color.B * m_a);
			s_points[0].Color.A = (byte)(m_color.A * m_a);

			s_points[1].Color.R = s_points[0].Color.R;
			s_points[1].Color.G = s_points[0].Color.G;
			s_points[1].Color.B = s_points[0].Color.B;
			s_points[1].Color.A = s_points[0].Color.A;

			s_points[2].Color.R = s_points[0].Color.R;
			s_points[2].Color.G = s_points[0].Color.G;
			s_points[2].Color.B = s_points[0].Color.B;
			s_points[2].Color.A = s_points[0].Color.A;

			s_points[3].Color.R = s_points[0].Color.R;
			s_points[3].Color.G = s_points[0].Color.G;
			s_points[3].Color.B = s_points[0].Color.B;
			s_points[3].Color.A = s_points[0].Color.A;

			AtlasRect atlasRect = m_rects[0];

			s_points[0].Position = p0;
			s_points[1].Position = p1;
			s_points[2].Position = p2;
			s_points[3].Position = p3;

			for (int i = 0; i < 4; i++)
			{
				s_points[i].Position.X *= Globals.s_currentScreen.m_realYToDefaultY;
				s_points[i].Position.X += Globals.s_currentScreen.m_xOffsetPerTwo;
				s_points[i].Position.Y *= Globals.s_currentScreen.m_realYToDefaultY;
			}

			// The clip works on the top edge's X span; the Y values of all four corners are left
			// as transformed.
			s_dstRect.X = s_points[0].Position.X;
			s_dstRect.Width = s_points[1].Position.X - s_points[0].Position.X;

			s_tmpDstRect.X = s_dstRect.X;
			s_tmpDstRect.Width = s_dstRect.Width;

			s_tmpAtlasRect.m_uvX = atlasRect.m_uvX;
			s_tmpAtlasRect.m_uvY = atlasRect.m_uvY;
			s_tmpAtlasRect.m_uvW = atlasRect.m_uvW;
			s_tmpAtlasRect.m_uvH = atlasRect.m_uvH;

			// Left trim, for example with an offset of 80: a span from 40 to 240 (width 200)
			// becomes 80 to 240. The fraction cut is (80 - 40) / 200 = 0.2, so with UVs from 0 to
			// 1 the left UV becomes 0.2 and the width becomes 160.
			if (s_dstRect.X < Globals.s_currentScreen.m_xOffsetPerTwo)
			{

				// Skips the draw entirely when the quad ends before the band starts or starts
				// after it ends.
				if (s_points[1].Position.X < Globals.s_currentScreen.m_xOffsetPerTwo || s_points[0].Position.X > Globals.s_screenRealResolutionWidth - Globals.s_currentScreen.m_xOffsetPerTwo)
				{
					return;
				}

				s_tmpDstRect.X = Globals.s_currentScreen.m_xOffsetPerTwo;

				float percentOffset = (-s_dstRect.X + s_tmpDstRect.X) / s_dstRect.Width;

				s_tmpAtlasRect.m_uvX += percentOffset * (atlasRect.m_uvW - atlasRect.m_uvX);

				s_tmpDstRect.Width -= (-s_dstRect.X + s_tmpDstRect.X);
			}

			// Right trim, for example with a real width of 1280 and an offset of 80, so the band
			// ends at 1200: a span from 1100 to 1300 loses 100 of its 200 width. The right UV then
			// drops by 0.5 of the original UV span.
			if (s_dstRect.X + s_dstRect.Width > Globals.s_screenRealResolutionWidth - Globals.s_currentScreen.m_xOffsetPerTwo)
			{
				if (s_dstRect.X > Globals.s_screenRealResolutionWidth - Globals.s_currentScreen.m_xOffsetPerTwo)
				{
					return;
				}

				s_tmpDstRect.Width -= (s_dstRect.X + s_dstRect.Width) - (Globals.s_screenRealResolutionWidth - Globals.s_currentScreen.m_xOffsetPerTwo);

				// The fraction is taken from the original width and UV span, so trimming both
				// sides still gives UVs that match each remaining edge.
				float percentOffset = ((s_dstRect.X + s_dstRect.Width) - (Globals.s_screenRealResolutionWidth - Globals.s_currentScreen.m_xOffsetPerTwo)) / s_dstRect.Width;

				s_tmpAtlasRect.m_uvW -= percentOffset * (atlasRect.m_uvW - atlasRect.m_uvX);
            }
			
			// Bottom corners reuse the clipped top X values, which keeps the quad rectangular.
			s_points[0].Position.X = s_tmpDstRect.X;
			s_points[1].Position.X = s_points[0].Position.X + s_tmpDstRect.Width;
			s_points[2].Position.X = s_points[0].Position.X;
			s_points[3].Position.X = s_points[0].Position.X + s_tmpDstRect.Width;

			s_points[0].TextureCoordinate.X = s_tmpAtlasRect.m_uvX;
			s_points[0].TextureCoordinate.Y = s_tmpAtlasRect.m_uvY;

			s_points[1].TextureCoordinate.X = s_tmpAtlasRect.m_uvW;
			s_points[1].TextureCoordinate.Y = s_tmpAtlasRect.m_uvY;

			s_points[2].TextureCoordinate.X = s_tmpAtlasRect.m_uvX;
			s_points[2].TextureCoordinate.Y = s_tmpAtlasRect.m_uvH;

			s_points[3].TextureCoordinate.X = s_tmpAtlasRect.m_uvW;
			s_points[3].TextureCoordinate.Y = s_tmpAtlasRect.m_uvH;

		    // Blend state and texture are sent only after the reject tests pass, so a quad that is
		    // wholly off the band sends nothing to the bliter.
		    Globals.s_bliter.NotifyBlendMode(m_blendState);
            Globals.s_bliter.NotifyTexture(m_texture);

            Globals.s_bliter.QueueTriangles(s_points[0], s_points[1], s_points[2], s_points[3]);
		}

        /// <summary>
        /// Draws rect 0 onto the caller's corners with screen scaling and offset. With clip set, a
        /// quad that lies entirely outside the band is dropped, but a partly visible one is drawn
        /// whole and not trimmed. The bliter has already been notified before that test.
        /// </summary>
        public void OnRender(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, bool clip = true)
        {
		    Globals.s_bliter.NotifyBlendMode(m_blendState);
			Globals.s_bliter.NotifyTexture(m_texture);
			
			s_scaleX = m_scaleX * Globals.s_currentScreen.m_realYToDefaultY;
			s_scaleY = m_scaleY * Globals.s_currentScreen.m_realYToDefaultY;

            s_points[0].Color.R = (byte)(m_color.R * m_a);
			s_points[0].Color.G = (byte)(m_color.G * m_a);
			s_points[0].Color.B = (byte)(m_color.B * m_a);
			s_points[0].Color.A = (byte)(m_color.A * m_a);

			s_points[1].Color.R = s_points[0].Color.R;
			s_points[1].Color.G = s_points[0].Color.G;
			s_points[1].Color.B = s_points[0].Color.B;
			s_points[1].Color.A = s_points[0].Color.A;

			s_points[2].Color.R = s_points[0].Color.R;
			s_points[2].Color.G = s_points[0].Color.G;
			s_points[2].Color.B = s_points[0].Color.B;
			s_points[2].Color.A = s_points[0].Color.A;

			s_points[3].Color.R = s_points[0].Color.R;
			s_points[3].Color.G = s_points[0].Color.G;
			s_points[3].Color.B = s_points[0].Color.B;
			s_points[3].Color.A = s_points[0].Color.A;

            s_points[0].Position = p0;
            s_points[1].Position = p1;
            s_points[2].Position = p2;
			s_points[3].Position = p3;

            for (int i = 0; i < 4; i++)
            {
				s_points[i].Position.X *= Globals.s_currentScreen.m_realYToDefaultY;
				s_points[i].Position.X += Globals.s_currentScreen.m_xOffsetPerTwo;
				s_points[i].Position.Y *= Globals.s_currentScreen.m_realYToDefaultY;
			}

			if (clip)
			{
				// Rejection uses p1 as the right edge and p0 as the left edge, so the same
				// top-left/top-right corner order is assumed as in OnRenderClip.
				if (s_points[1].Position.X < Globals.s_currentScreen.m_xOffsetPerTwo)
				{
					return;
				}

				if (s_points[0].Position.X > Globals.s_screenRealResolutionWidth - Globals.s_currentScreen.m_xOffsetPerTwo)
				{
					return;
				}
			}

            AtlasRect atlasRect = m_rects[0];

            s_points[0].TextureCoordinate.X = atlasRect.m_uvX;
            s_points[0].TextureCoordinate.Y = atlasRect.m_uvY;

            s_points[1].TextureCoordinate.X = atlasRect.m_uvW;
            s_points[1].TextureCoordinate.Y = atlasRect.m_uvY;

            s_points[2].TextureCoordinate.X = atlasRect.m_uvX;
            s_points[2].TextureCoordinate.Y = atlasRect.m_uvH;

            s_points[3].TextureCoordinate.X = atlasRect.m_uvW;
            s_points[3].TextureCoordinate.Y = atlasRect.m_uvH;

            Globals.s_bliter.QueueTriangles(s_points[0], s_points[1], s_points[2], s_points[3]);
        }

        /// <summary>
        /// Draws every rect at the image position plus (x, y), with screen scaling and offset and
        /// no clipping. Each rect is placed at (m_x * m_scaleX + m_dstRect.X + x) * multiplier +
        /// offset: with m_x 10, scale 2, position 100, x 5, multiplier 0.5 and offset 80, that
        /// gives (20 + 100 + 5) * 0.5 + 80 = 142.5.
        /// </summary>
        public void OnRenderNoClip(float x = 0, float y = 0)
        {
		    Globals.s_bliter.NotifyBlendMode(m_blendState);
			Globals.s_bliter.NotifyTexture(m_texture);
			
			s_scaleX = m_scaleX * Globals.s_currentScreen.m_realYToDefaultY;
            s_scaleY = m_scaleY * Globals.s_currentScreen.m_realYToDefaultY;

            s_points[0].Color.R = (byte)(m_color.R * m_a);
            s_points[0].Color.G = (byte)(m_color.G * m_a);
            s_points[0].Color.B = (byte)(m_color.B * m_a);
            s_points[0].Color.A = (byte)(m_color.A * m_a);

            s_points[1].Color.R = s_points[0].Color.R;
            s_points[1].Color.G = s_points[0].Color.G;
            s_points[1].Color.B = s_points[0].Color.B;
            s_points[1].Color.A = s_points[0].Color.A;

            s_points[2].Color.R = s_points[0].Color.R;
            s_points[2].Color.G = s_points[0].Color.G;
            s_points[2].Color.B = s_points[0].Color.B;
            s_points[2].Color.A = s_points[0].Color.A;

            s_points[3].Color.R = s_points[0].Color.R;
            s_points[3].Color.G = s_points[0].Color.G;
            s_points[3].Color.B = s_points[0].Color.B;
            s_points[3].Color.A = s_points[0].Color.A;

            for (int i = 0; i < m_rects.Length; i++)
            {
                AtlasRect atlasRect = m_rects[i];

                s_dstRect.X = (atlasRect.m_x * m_scaleX + m_dstRect.X + x) * Globals.s_currentScreen.m_realYToDefaultY + Globals.s_currentScreen.m_xOffsetPerTwo;
                s_dstRect.Y = (atlasRect.m_y * m_scaleY + m_dstRect.Y + y) * Globals.s_currentScreen.m_realYToDefaultY;

                // Size uses s_scaleX, which already includes the screen multiplier, so an m_w of
                // 32 at scale 2 and multiplier 0.5 draws 32 wide.
                s_dstRect.Width = atlasRect.m_w * s_scaleX;
                s_dstRect.Height = atlasRect.m_h * s_scaleY;

                s_points[0].Position.X = s_dstRect.X;
                s_points[0].Position.Y = s_dstRect.Y;
                s_points[0].TextureCoordinate.X = atlasRect.m_uvX;
                s_points[0].TextureCoordinate.Y = atlasRect.m_uvY;

                s_points[1].Position.X = s_points[0].Position.X + s_dstRect.Width;
                s_points[1].Position.Y = s_dstRect.Y;
                s_points[1].TextureCoordinate.X = atlasRect.m_uvW;
                s_points[1].TextureCoordinate.Y = atlasRect.m_uvY;

                s_points[2].Position.X = s_points[0].Position.X;
                s_points[2].Position.Y = s_dstRect.Y + s_dstRect.Height;
                s_points[2].TextureCoordinate.X = atlasRect.m_uvX;
                s_points[2].TextureCoordinate.Y = atlasRect.m_uvH;

                s_points[3].Position.X = s_points[0].Position.X + s_dstRect.Width;
                s_points[3].Position.Y = s_dstRect.Y + s_dstRect.Height;
                s_points[3].TextureCoordinate.X = atlasRect.m_uvW;
                s_points[3].TextureCoordinate.Y = atlasRect.m_uvH;

                Globals.s_bliter.QueueTriangles(s_points[0], s_points[1], s_points[2], s_points[3]);
                
            }
        }

        /// <summary>
        /// Draws every rect like OnRenderNoClip, then trims each one horizontally to the visible
        /// band, skipping only the rects that fall fully outside it.
        /// </summary>
        public void OnRender(float x = 0, float y = 0, bool useMultiplier = true)
        {
		    Globals.s_bliter.NotifyBlendMode(m_blendState);
			Globals.s_bliter.NotifyTexture(m_texture);
			
			s_scaleX = m_scaleX * Globals.s_currentScreen.m_realYToDefaultY;
            s_scaleY = m_scaleY * Globals.s_currentScreen.m_realYToDefaultY;

            s_points[0].Color = m_color * m_a;
			s_points[1].Color = m_color * m_a;
			s_points[2].Color = m_color * m_a;
			s_points[3].Color = m_color * m_a;

            for (int i = 0; i < m_rects.Length; i++)
            {
                AtlasRect atlasRect = m_rects[i];

				// Without the multiplier, the position is used unscaled and unoffset, but the
				// width and height below still include the screen multiplier and the clip bounds
				// are still in screen space.
				if (useMultiplier)
				{
				    s_dstRect.X = (atlasRect.m_x * m_scaleX + m_dstRect.X + x) * Globals.s_currentScreen.m_realYToDefaultY + Globals.s_currentScreen.m_xOffsetPerTwo;
				    s_dstRect.Y = (atlasRect.m_y * m_scaleY + m_dstRect.Y + y) * Globals.s_currentScreen.m_realYToDefaultY;
				}
				else
				{
					s_dstRect.X = atlasRect.m_x * m_scaleX + m_dstRect.X + x;
					s_dstRect.Y = atlasRect.m_y * m_scaleY + m_dstRect.Y + y;
				}

                s_dstRect.Width = atlasRect.m_w * s_scaleX;
                s_dstRect.Height = atlasRect.m_h * s_scaleY;


                s_tmpAtlasRect.m_uvX = atlasRect.m_uvX;
                s_tmpAtlasRect.m_uvY = atlasRect.m_uvY;
                s_tmpAtlasRect.m_uvW = atlasRect.m_uvW;
                s_tmpAtlasRect.m_uvH = atlasRect.m_uvH;

                s_tmpDstRect.X = s_dstRect.X;
                s_tmpDstRect.Y = s_dstRect.Y;
                s_tmpDstRect.Width = s_dstRect.Width;
                s_tmpDstRect.Height = s_dstRect.Height;

				// Left trim works as in OnRenderClip: the part left of the offset is cut from the
				// width, and the left UV moves by the same fraction of the rect's UV span.
				if (s_dstRect.X < Globals.s_currentScreen.m_xOffsetPerTwo)
				{
					// A rect whose right edge is still short of the band is dropped with continue,
					// so the other rects are still drawn.
					if (s_dstRect.X + s_dstRect.Width < Globals.s_currentScreen.m_xOffsetPerTwo)
					{
						continue;
					}

					s_tmpDstRect.X = Globals.s_currentScreen.m_xOffsetPerTwo;
					s_tmpDstRect.Width -= Globals.s_currentScreen.m_xOffsetPerTwo - s_dstRect.X;

					float percentOffset = (-s_dstRect.X + s_tmpDstRect.X) / s_dstRect.Width;

					s_tmpAtlasRect.m_uvX += percentOffset * (atlasRect.m_uvW - atlasRect.m_uvX);
				}
					
				// Right trim: the overhang past the band's end is removed from the width, and the
				// right UV drops by the overhang divided by the original width.
				if (s_dstRect.X + s_dstRect.Width > Globals.s_screenRealResolutionWidth - Globals.s_currentScreen.m_xOffsetPerTwo)
				{
					if (s_dstRect.X > Globals.s_screenRealResolutionWidth - Globals.s_currentScreen.m_xOffsetPerTwo)
					{
						continue;
					}

					s_tmpDstRect.Width -= (s_dstRect.X + s_dstRect.Width) - (Globals.s_screenRealResolutionWidth - Globals.s_currentScreen.m_xOffsetPerTwo);

					float percentOffset = ((s_dstRect.X + s_dstRect.Width) - (Globals.s_screenRealResolutionWidth - Globals.s_currentScreen.m_xOffsetPerTwo)) / s_dstRect.Width;

					s_tmpAtlasRect.m_uvW -= percentOffset * (atlasRect.m_uvW - atlasRect.m_uvX);
                }

                s_points[0].Position.X = s_tmpDstRect.X;
                s_points[0].Position.Y = s_tmpDstRect.Y;
                s_points[0].TextureCoordinate.X = s_tmpAtlasRect.m_uvX;
                s_points[0].TextureCoordinate.Y = s_tmpAtlasRect.m_uvY;

                s_points[1].Position.X = s_points[0].Position.X + s_tmpDstRect.Width;
                s_points[1].Position.Y = s_tmpDstRect.Y;
                s_points[1].TextureCoordinate.X = s_tmpAtlasRect.m_uvW;
                s_points[1].TextureCoordinate.Y = s_tmpAtlasRect.m_uvY;

                s_points[2].Position.X = s_points[0].Position.X;
                s_points[2].Position.Y = s_tmpDstRect.Y + s_tmpDstRect.Height;
                s_points[2].TextureCoordinate.X = s_tmpAtlasRect.m_uvX;
                s_points[2].TextureCoordinate.Y = s_tmpAtlasRect.m_uvH;

                s_points[3].Position.X = s_points[0].Position.X + s_tmpDstRect.Width;
                s_points[3].Position.Y = s_tmpDstRect.Y + s_tmpDstRect.Height;
                s_points[3].TextureCoordinate.X = s_tmpAtlasRect.m_uvW;
                s_points[3].TextureCoordinate.Y = s_tmpAtlasRect.m_uvH;

                Globals.s_bliter.QueueTriangles(s_points[0], s_points[1], s_points[2], s_points[3]);
            }
        }

        /// <summary>
        /// Draws only a fractional window of rect 0. clipRectW and clipRectH are the window's right
        /// and bottom fractions, not its width and height. For example, clipRectX 0.25 and
        /// clipRectW 0.75 with UVs from 0 to 1 give UVs 0.25 to 0.75 and a drawn width of m_w *
        /// s_scaleX * 0.5. The window is not clipped against the visible band.
        /// </summary>
        public void OnRender(float xPos, float yPos, float clipRectX, float clipRectY, float clipRectW, float clipRectH) //  clipRectX between [0, 1]; clipRectY between [0, 1]; clipRectW between [0, 1]; clipRectH between [0, 1]
        {
		    Globals.s_bliter.NotifyBlendMode(m_blendState);
			Globals.s_bliter.NotifyTexture(m_texture);
			
			s_scaleX = m_scaleX * Globals.s_currentScreen.m_realYToDefaultY;
            s_scaleY = m_scaleY * Globals.s_currentScreen.m_realYToDefaultY;

            s_points[0].Color = m_color * m_a;
            s_points[1].Color = m_color * m_a;
            s_points[2].Color = m_color * m_a;
            s_points[3].Color = m_color * m_a;

            // Only single-rect images are accepted; any image with more rects throws before
            // anything is queued, though the blend state and texture were already sent.
            if (m_rects.Length > 1)
            {
                throw new System.Exception("NOT SUPPORTED");
            }

            AtlasRect atlasRect = m_rects[0];

            // Span of the rect in texture space, used to turn the fractions into UVs.
            float tW = atlasRect.m_uvW - atlasRect.m_uvX;
            float tH = atlasRect.m_uvH - atlasRect.m_uvY;

            float lUvX = atlasRect.m_uvX + tW * clipRectX;
            float lUvW = atlasRect.m_uvX + tW * clipRectW;
            float lUvY = atlasRect.m_uvY + tH * clipRectY;
            float lUvH = atlasRect.m_uvY + tH * clipRectH;

            // Window size as a fraction of the rect; a value of 1 or more draws the full rect
            // size.
            float lW = clipRectW - clipRectX;
            float lH = clipRectH - clipRectY;

            //Multiply the rectangles by the scale. This should always be done for the dstRects
            if (lW < 1)
            {
                s_dstRect.Width = atlasRect.m_w * s_scaleX * lW;
            }
            else
            {
                s_dstRect.Width = atlasRect.m_w * s_scaleX;
            }

            if (lH < 1)
            {
                s_dstRect.Height = atlasRect.m_h * s_scaleY * lH;
            }
            else
            {
                s_dstRect.Height = atlasRect.m_h * s_scaleY;
            }

            // The left edge is moved by the window's left fraction of the image's scaled width
            // before screen scaling, so the visible part stays where it would sit in the full
            // image.
            s_dstRect.X = (atlasRect.m_x * m_scaleX + m_dstRect.X + xPos + m_dstRect.Width * clipRectX) * Globals.s_currentScreen.m_realYToDefaultY + Globals.s_currentScreen.m_xOffsetPerTwo;
            s_dstRect.Y = (atlasRect.m_y * m_scaleY + m_dstRect.Y + yPos + m_dstRect.Height * clipRectY) * Globals.s_currentScreen.m_realYToDefaultY;

            s_points[0].Position.X = s_dstRect.X;
            s_points[0].Position.Y = s_dstRect.Y;
            s_points[0].TextureCoordinate.X = lUvX;
            s_points[0].TextureCoordinate.Y = lUvY;

            s_points[1].Position.X = s_points[0].Position.X + s_dstRect.Width;
            s_points[1].Position.Y = s_dstRect.Y;
            s_points[1].TextureCoordinate.X = lUvW;
            s_points[1].TextureCoordinate.Y = lUvY;

            s_points[2].Position.X = s_points[0].Position.X;
            s_points[2].Position.Y = s_dstRect.Y + s_dstRect.Height;
            s_points[2].TextureCoordinate.X = lUvX;
            s_points[2].TextureCoordinate.Y = lUvH;

            s_points[3].Position.X = s_points[0].Position.X + s_dstRect.Width;
            s_points[3].Position.Y = s_dstRect.Y + s_dstRect.Height;
            s_points[3].TextureCoordinate.X = lUvW;
            s_points[3].TextureCoordinate.Y = lUvH;

            Globals.s_bliter.QueueTriangles(s_points[0], s_points[1], s_points[2], s_points[3]);
        }

        /// <summary>
        /// Sets where the image draws, before screen scaling, and marks the position as set; the
        /// size in m_dstRect is kept.
        /// </summary>
        public void SetPosition(int xPosition, int yPosition)
        {
			m_dstRect.X = xPosition;
			m_dstRect.Y = yPosition;

            m_positionSet = true;
		}

        public bool IsPositionSet()
        {
            return m_positionSet;
        }

        /// <summary>
        /// Moves the image back to (0, 0) but still marks the position as set.
        /// </summary>
        public void ResetPosition()
        {
            m_dstRect.X = 0;
            m_dstRect.Y = 0;
            m_positionSet = true;
        }

        /// <summary>
        /// Rectangle is a struct, so the getter returns a copy; changing the position means calling
        /// SetPosition or assigning a whole rectangle, which also replaces the scaled size.
        /// </summary>
        public Rectangle DstRect
        {
            get { return m_dstRect; }
            set { m_dstRect = value; }
        }

        /// <summary>
        /// Replaces one rect in place; an index outside the array throws IndexOutOfRangeException.
        /// </summary>
        public void SetRect(int idx, AtlasRect rect)
        {
            m_rects[idx] = rect;
        }

        /// <summary>
        /// A negative scale is stored as its absolute value and mirrors the rects through
        /// FlipVertical, so each negative call applies the flip once more. The drawn width is then
        /// truncated: a source width of 33 at scale 1.5 gives 49.
        /// </summary>
        public void SetScaleX(float scaleX)
        {
		    m_scaleX = scaleX;

            if (scaleX < 0)
            {
                m_scaleX *= (-1);
                FlipVertical();
            }

            m_dstRect.Width = (int)(m_srcRect.Width * m_scaleX);
        }

        /// <summary>
        /// Mirror of SetScaleX for height, using FlipHorizontal for negative values.
        /// </summary>
        public void SetScaleY(float scaleY)
        {
		    m_scaleY = scaleY;

            if (scaleY < 0)
            {
                m_scaleY *= (-1);
                FlipHorizontal();
            }

            m_dstRect.Height = (int)(m_srcRect.Height * m_scaleY);
        }

		public float GetScaleX()
		{
		    return m_scaleX;
		}

		public float GetScaleY()
        {
		    return m_scaleY;
		}

        public Texture2D GetTexture()
        {
            return m_texture;
        }

        /// <summary>
        /// Returns the internal array itself, so changes to its elements affect how this image
        /// draws.
        /// </summary>
        public AtlasRect[] GetRects()
        {
            return m_rects;
        }

        public void SetBlendState(BlendState blendSate)
        {
            m_blendState = blendSate;
        }

		public Color GetColor()
		{
			return m_color;
		}

        /// <summary>
        /// Moves RGB a fraction step of the way toward the target and leaves alpha unchanged. For
        /// example, R 100 toward 200 with step 0.25 gives 125. The result is truncated, and a step
        /// of 1 lands exactly on the target.
        /// </summary>
        public void SetTransitionToColor(byte r, byte g, byte b, float step)
        {
            float rAux = r - m_color.R;
            float gAux = g - m_color.G;
            float bAux = b - m_color.B;
            m_color.R = (byte)(rAux * step + m_color.R);
            m_color.G = (byte)(gAux * step + m_color.G);
            m_color.B = (byte)(bAux * step + m_color.B);
		}

		/// <summary>
		/// Replaces all four channels; alpha defaults to fully opaque.
		/// </summary>
		public void SetColor(byte r, byte g, byte b, byte a = 0xFF)
		{
			m_color.R = r;
			m_color.G = g;
			m_color.B = b;
			m_color.A = a;
		}

		public void SetColor(Color color)
		{
			m_color = color;
		}

		/// <summary>
		/// Sets the opacity that the render calls multiply into every colour channel; it does not
		/// change m_color.
		/// </summary>
		public void SetA(float a)
        {
            m_a = a;
        }

		/// <summary>
		/// Position before screen scaling, read through the DstRect copy.
		/// </summary>
		public int GetX()
		{
			return DstRect.X;
		}

		public int GetY()
        {
			return DstRect.Y;
		}
	}
}
