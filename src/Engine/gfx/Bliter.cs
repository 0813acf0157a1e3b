/*
 * Collects quads as pairs of triangles in a fixed vertex array and draws them in batches with
 * DrawUserPrimitives. Any change to blend state, texture, tint, greyscale factor, technique or
 * matrix first flushes the pending vertices, so they draw under the old state, and then records
 * the new one. A frame should start with StartFrame, which sets the blend state, a screen-space
 * projection and the first effect, and end with EndFrame, which draws what is left. FlushBuffer is
 * the one place that draws and re-applies the effect pass, so the other methods set parameters and
 * then rely on it.
 */
namespace GameEngine.Engine.gfx 
{
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework;
    using GameEngine.Engine;

    /// <summary>
    /// Batches textured triangles and draws them with the sprite shaders.
    /// </summary>
    internal class Bliter
    {
        private static int s_trianglesCount = 8192;

        /// <summary>
        /// Each queued quad takes six vertices, so the array holds 8192 * 6 = 49152 entries.
        /// </summary>
        private static int s_verticesCount = s_trianglesCount * 6;

        /// <summary>
        /// This technique index is reused for whichever effect is active, so every effect must have
        /// a technique at this index.
        /// </summary>
        private int m_lastTechnique; //current hlsl technique ID

        private int m_activeShaderID; //current shader ID

        /// <summary>
        /// This counts vertices, not triangles, and grows by six for each queued quad.
        /// </summary>
        private int m_bufferIdx; //index of the current empty buffer space

        private Matrix m_shaderMtx; //defines coordinate system of our vertex buffer

        private VertexPositionColorTexture[] m_traingles;

        private EffectParameter m_textureParam;

        private EffectParameter m_texture0Param;

        private EffectParameter m_texture1Param;

        private Color m_blackWhiteFactor; //greyscale factor

        private Color m_tintColor; //used for sprite tinting

        private Texture2D m_texture; //current texture

        private BlendState m_blend; //current blend state

        private Effect[] m_effects; //shader ID to Effect

        private Effect m_currentShader;

        public Bliter()
        {
            this.m_blend = BlendState.AlphaBlend;
            this.m_tintColor = Color.White;
            this.m_texture = null;
            this.m_currentShader = null;
            this.m_bufferIdx = 0;
            this.m_activeShaderID = -1;
            this.m_lastTechnique = 0;
            this.m_blackWhiteFactor = new Color(0f, 0f, 1f, 1f);
            this.m_traingles = new VertexPositionColorTexture[s_verticesCount];
            for (int i = 0; (i < s_verticesCount); i = (i + 1))
            {
                this.m_traingles[i] = new VertexPositionColorTexture();
            }
            this.LoadShaders();
        }

        /// <summary>
        /// Globals.s_content must be ready before a Bliter is constructed. The array index is the
        /// shader ID: 0 is the sprite effect and 1 is the greyscale effect.
        /// </summary>
        private void LoadShaders()
        {
            this.m_effects = new Effect[2];
            this.m_effects[0] = Globals.s_content.Load<Effect>("Shaders.Windows/SpriteEffect");
            this.m_effects[1] = Globals.s_content.Load<Effect>("Shaders.Windows/GreyscaleEffect");
        }

        /// <summary>
        /// Writes the quad corners as triangles (v0, v1, v2) and (v1, v3, v2). The index grows in
        /// steps of six, so the first value to pass the 8191 test is 8196, which flushes after 1366
        /// quads.
        /// </summary>
        public void QueueTriangles(VertexPositionColorTexture v0, VertexPositionColorTexture v1, VertexPositionColorTexture v2, VertexPositionColorTexture v3)
        {
            this.m_traingles[this.m_bufferIdx].Color = v0.Color;
            this.m_traingles[this.m_bufferIdx].Position = v0.Position;
            this.m_traingles[this.m_bufferIdx++].TextureCoordinate = v0.TextureCoordinate;
            this.m_traingles[this.m_bufferIdx].Color = v1.Color;
            this.m_traingles[this.m_bufferIdx].Position = v1.Position;
            this.m_traingles[this.m_bufferIdx++].TextureCoordinate = v1.TextureCoordinate;
            this.m_traingles[this.m_bufferIdx].Color = v2.Color;
            this.m_traingles[this.m_bufferIdx].Position = v2.Position;
            this.m_traingles[this.m_bufferIdx++].TextureCoordinate = v2.TextureCoordinate;
            this.m_traingles[this.m_bufferIdx].Color = v1.Color;
            this.m_traingles[this.m_bufferIdx].Position = v1.Position;
            this.m_traingles[this.m_bufferIdx++].TextureCoordinate = v1.TextureCoordinate;
            this.m_traingles[this.m_bufferIdx].Color = v3.Color;
            this.m_traingles[this.m_bufferIdx].Position = v3.Position;
            this.m_traingles[this.m_bufferIdx++].TextureCoordinate = v3.TextureCoordinate;
            this.m_traingles[this.m_bufferIdx].Color = v2.Color;
            this.m_traingles[this.m_bufferIdx].Position = v2.Position;
            this.m_traingles[this.m_bufferIdx++].TextureCoordinate = v2.TextureCoordinate;
            if ((this.m_bufferIdx >= (s_trianglesCount - 1)))
            {
                FlushBuffer();
            }
        }

        public void NotifyBlendMode(BlendState state)
        {
            // BlendState is compared by reference.
            if ((this.m_blend != state))
            {
                // StartFrame also resets the matrix to the screen projection and selects shader 0
                // again, so a matrix set through SetShaderMtx is replaced.
                this.EndFrame();
                this.StartFrame(state);
            }
        }

        public void NotifyTexture(Texture2D texture)
        {
            if ((this.m_texture != texture))
            {
                // A null texture is only recorded, with no parameter change and no flush.
                if ((texture != null))
                {
                    // The draw inside the flush still uses the pass applied earlier, and the Apply
                    // that follows uploads the new texture for the next batch.
                    this.m_textureParam.SetValue(texture);
                    this.FlushBuffer();
                }
                this.m_texture = texture;
            }
        }

        public void NotifyTintColor(Color tintColor)
        {
            if ((tintColor != this.m_tintColor))
            {
                // The flush comes before the new color is stored, so the queued vertices belong to
                // the old color.
                this.FlushBuffer();
                this.m_tintColor = tintColor;
            }
        }

        public void NotifyBlackWhite(Color blackWhiteFactor)
        {
            if ((this.m_blackWhiteFactor != blackWhiteFactor))
            {
                this.FlushBuffer();
                this.m_blackWhiteFactor = blackWhiteFactor;
            }
        }

        public void StartFrame(BlendState state)
        {
            Globals.s_graphicsDevice.BlendState = state;
            this.m_blend = state;
            // Left 0, right width, bottom height and top 0 give pixel coordinates with y growing
            // downward; x = width maps to +1 in clip space and y = 0 maps to +1.
            this.m_shaderMtx = Matrix.CreateOrthographicOffCenter(0, Globals.s_screenRealResolutionWidth, Globals.s_screenRealResolutionHeight, 0, -1, 1);
            // forceSetup pushes the new matrix and looks up the parameters again even when shader
            // 0 is already active.
            this.SetActiveShader(0, true);
        }

        public void ClearTexture()
        {
            // No flush happens here, and afterwards any non-null texture passed to NotifyTexture
            // counts as a change.
            this.m_texture = null;
        }

        public void EndFrame()
        {
            this.FlushBuffer();
        }

        public void SetTechnique(int technique)
        {
            if ((this.m_lastTechnique != technique))
            {
                this.FlushBuffer();
                this.m_lastTechnique = technique;
                // technique must be a valid index, below GetTechniquesForCurrentEffect().
                this.m_currentShader.CurrentTechnique = this.m_currentShader.Techniques[this.m_lastTechnique];
                this.m_currentShader.CurrentTechnique.Passes[0].Apply();
            }
        }

        public int GetTechniquesForCurrentEffect()
        {
            return this.m_currentShader.Techniques.Count;
        }

        public void SetShaderMtx(Matrix shaderMtx)
        {
            if ((shaderMtx != this.m_shaderMtx))
            {
                // The matrix is set before the flush so that the Apply inside the flush uploads it,
                // as NotifyTexture does with the texture.
                this.m_shaderMtx = shaderMtx;
                this.m_currentShader.Parameters["MatrixTransform"].SetValue(this.m_shaderMtx);
                FlushBuffer();
            }
        }

        public void FlushBuffer()
        {
            // With culling off, both windings of a quad are drawn.
            Globals.s_graphicsDevice.RasterizerState = RasterizerState.CullNone;
            if ((this.m_bufferIdx > 0))
            {
                // Three vertices make one triangle, so 12 queued vertices draw 4 triangles.
                Globals.s_graphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleList, this.m_traingles, 0, (this.m_bufferIdx / 3));
            }
            // The pass is re-applied after the draw so that parameters set just before the flush
            // take effect for the next batch. m_currentShader is null until StartFrame has run.
            this.m_currentShader.CurrentTechnique = this.m_currentShader.Techniques[this.m_lastTechnique];
            this.m_currentShader.CurrentTechnique.Passes[0].Apply();
            this.m_bufferIdx = 0;
        }

        private void SetActiveShader(int shaderID, bool forceSetup = false)
        {
            if (((this.m_activeShaderID != shaderID) 
                        || forceSetup))
            {
                this.m_currentShader = this.m_effects[shaderID];
                this.m_currentShader.Parameters["MatrixTransform"].SetValue(this.m_shaderMtx);
                this.m_textureParam = this.m_currentShader.Parameters["Texture"];
                // The Parameters indexer gives null for an unknown name, so effects that name the
                // texture with a Sampler suffix are still found.
                if ((this.m_textureParam == null))
                {
                    this.m_textureParam = this.m_currentShader.Parameters["TextureSampler"];
                }
                this.m_texture0Param = this.m_currentShader.Parameters["Texture0"];
                if ((this.m_texture0Param == null))
                {
                    this.m_texture0Param = this.m_currentShader.Parameters["Texture0Sampler"];
                }
                this.m_texture1Param = this.m_currentShader.Parameters["Texture1"];
                if ((this.m_texture1Param == null))
                {
                    this.m_texture1Param = this.m_currentShader.Parameters["Texture1Sampler"];
                }
                // The current technique index is kept across a switch of effect.
                this.m_currentShader.CurrentTechnique = this.m_currentShader.Techniques[this.m_lastTechnique];
                this.m_currentShader.CurrentTechnique.Passes[0].Apply();
                this.m_activeShaderID = shaderID;
            }
        }
    }
}
