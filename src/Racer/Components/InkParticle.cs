namespace GameEngine.Racer.Components
{
    /// <summary>
    /// Class handling object that has multiple frames but only one can be present
    /// in any frame. Usual type of such a conditioned object is particle effect.
    /// 
    /// Usage: In ink there is some logic handled by events, meaning time passes
    /// BEFORE particle should be used. Approach here is that first set up each
    /// particle that is to be used and upon event update particle via event
    /// (event should be ValueUpdateEvent setting m_intValue variable as index
    /// of particle)
    /// 
    /// Constructor takes care of definition of whole effect (longer diagonal of object)
    /// 
    /// Delay at starting represents delay at the very beginning, which should 
    /// equal with delay of event (for the first particle)
    /// 
    /// </summary>
    internal class InkParticle : InkObject
    {
        private InkImage[]  m_frames;
        private int         m_current;

        private float       m_frameTime;
        private float       m_timePassed;

        public InkParticle(InkObject parent, string[] particleFrames, float startingDelay, float frameTime)
            : base(parent, EInkType.EIK_PARTICLES)
        {
            m_frames = new InkImage[particleFrames.Length];
            m_frameTime = frameTime;
            // A negative time marks the delay before the first frame; while it stays below zero
            // nothing is drawn.
            m_timePassed -= startingDelay;

            for (int i = 0; i < particleFrames.Length; i++)
            {
                m_frames[i] = new InkImage(this, particleFrames[i], true);

                if (i == 0)
                {
                    Width = m_frames[i].Width;
                    Height = m_frames[i].Height;
                }
                else if (Width != m_frames[i].Width || Height != m_frames[i].Height)
                {
                    // Every frame must match the first frame's size because the object's size is
                    // taken from it.
                    throw new System.Exception("One of particle's frame has a different size than rest");
                }
            }
        }

        public void ResetParticle(float startingDelay)
        {
            m_timePassed = -startingDelay;
            m_current = 0;
        }

        public override void OnUpdate(float dt)
        {
            if (Visible == false || Enable == false)
            {
                return;
            }

            m_timePassed += dt;
            // At most one frame advances per update and the leftover time is dropped, so a long dt
            // still moves only one frame. Frames wrap around with the modulo.
            if (m_timePassed > m_frameTime)
            {
                m_current++;
                m_current %= m_frames.Length;
                m_timePassed = 0;
            }
        }

        public override void OnRenderTest(float x = 0, float y = 0)
        {
            // actually present?
            if (Visible == false || m_timePassed < 0)
            {
                return;
            }

            // Alignment offsets are not added here, unlike the other objects.
            m_frames[m_current].OnRenderTest(x + X, y + Y);
        }
    }
}
