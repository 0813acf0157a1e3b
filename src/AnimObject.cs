using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace GameEngine
{
    /// <summary>
    /// A loaded animation: frames shown for their frame time in a loop, collision rects and a
    /// scale, both in animation units (world size = size * scale). Copies share the frames and
    /// rects but keep their own position, current frame and timer.
    /// </summary>
    class AnimObject
    {
        public Vector3 m_position;

        private readonly List<AnimFrame> m_frames;
        private readonly List<Rectanglef> m_collisionRects;
        private readonly float m_scale;
        private int m_currentFrame;
        private float m_timer;

        public AnimObject(List<AnimFrame> frames, List<Rectanglef> collisionRects, float scale)
        {
            m_frames = frames;
            m_collisionRects = collisionRects;
            m_scale = scale;
        }

        public AnimObject(AnimObject src)
        {
            m_frames = src.m_frames;
            m_collisionRects = src.m_collisionRects;
            m_scale = src.m_scale;
            m_position = src.m_position;
        }

        /// <summary>
        /// Advances by dt; returns true when the last frame's time ran out and the animation
        /// wrapped to frame 0.
        /// </summary>
        public bool OnUpdate(float dt)
        {
            m_timer += dt;
            if (m_timer < m_frames[m_currentFrame].GetFrameTime())
            {
                return false;
            }

            m_timer -= m_frames[m_currentFrame].GetFrameTime();
            m_currentFrame++;
            if (m_currentFrame < m_frames.Count)
            {
                return false;
            }

            m_currentFrame = 0;
            return true;
        }

        /// <summary>
        /// Draws the current frame with its anchor at x, y; scale is screen pixels per world unit.
        /// </summary>
        public void OnRender(float x, float y, float scale = 1f)
        {
            m_frames[m_currentFrame].OnRender(x, y, scale * m_scale);
        }

        public void OnRenderFlipHorisontal(float x, float y, float scale = 1f)
        {
            m_frames[m_currentFrame].OnRenderFlipHorizontal(x, y, scale * m_scale);
        }

        public void SetA(float alpha)
        {
            for (int i = 0; i < m_frames.Count; i++)
            {
                m_frames[i].SetA(alpha);
            }
        }

        public void SetColor(Color color)
        {
            for (int i = 0; i < m_frames.Count; i++)
            {
                m_frames[i].SetColor(color);
            }
        }

        public void SetCurrentFrame(int frame)
        {
            m_currentFrame = frame;
            m_timer = 0f;
        }

        public int GetCurrentFrame()
        {
            return m_currentFrame;
        }

        public List<AnimFrame> GetFrames()
        {
            return m_frames;
        }

        public int GetNumberOfFrames()
        {
            return m_frames.Count;
        }

        /// <summary>
        /// Placeholders of every frame, in frame order, whose name contains name.
        /// </summary>
        public void GetPlaceholdersWithImage(string name, out List<AnimSubFramePlaceholder> placeholders)
        {
            placeholders = new List<AnimSubFramePlaceholder>();
            for (int i = 0; i < m_frames.Count; i++)
            {
                placeholders.AddRange(m_frames[i].GetPlaceholdersWithImage(name, true));
            }
        }

        public void DisablePlaceholdersImageFromFrames(string imageName)
        {
            for (int i = 0; i < m_frames.Count; i++)
            {
                m_frames[i].DisablePlaceholdersImageFromFrames(imageName);
            }
        }

        /// <summary>
        /// One rect per frame: the size of the frame's first image at least width x height (null
        /// for a frame without one).
        /// </summary>
        public void GetCollisionForFrameByDimensions(float width, float height, out List<Rectanglef> collisions)
        {
            collisions = new List<Rectanglef>();
            for (int i = 0; i < m_frames.Count; i++)
            {
                collisions.Add(m_frames[i].GetCollisionForFrameByDimensions(width, height));
            }
        }

        public List<Rectanglef> GetCollisionRects()
        {
            return m_collisionRects;
        }

        public float GetAnimScale()
        {
            return m_scale;
        }

        /// <summary>
        /// World area of the first collision rect; 0 without rects.
        /// </summary>
        public float GetArea()
        {
            if (m_collisionRects.Count == 0)
            {
                return 0f;
            }
            return m_collisionRects[0].Width * m_collisionRects[0].Height * m_scale * m_scale;
        }

        public void SetPosition(float x, float y, float z)
        {
            m_position = new Vector3(x, y, z);
        }
    }
}
