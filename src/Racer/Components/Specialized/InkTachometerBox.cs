/*
 * Draws a tachometer image clipped by the latest RPM value. The constructor sets the RPM target
 * and registers HandleEvent for it. Each float update maps the value through three straight-line
 * pieces and one final piece to the clip width and height that rendering passes to the image, and
 * hides the box when the value is at or below 0.01. A blink flag is set for values above 0.8.
 */
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;

namespace GameEngine.Racer.Components.Specialized
{
    class InkTachometerBox : global::GameEngine.Racer.Components.InkObject
    {
        private InkImage m_tachometer;

        /// <summary>
        /// Both are fractions in the 0 to 1 range and are passed as clip values when the image is
        /// drawn.
        /// </summary>
        private float m_clipW;
        private float m_clipH;

        private bool m_blink; 

        public InkTachometerBox(InkObject parent, global::GameEngine.Racer.Components.InkDecriptor decriptor) : base(parent, decriptor)
        {
            this.m_targetId = TargetConstantsId.TCI_HUD_RPM;
            this.m_targetVisibility = decriptor.m_eventTargetVisibility;
            Globals.s_eventManager.RegisterUpdateHandler(m_targetId, HandleEvent, true);
            m_tachometer = new InkImage(this, decriptor.m_label, false);

            // The image takes the descriptor rectangle's size instead of its own.
            m_tachometer.Width = decriptor.Rect.m_w;
            m_tachometer.Height = decriptor.Rect.m_h;
        }

        ~InkTachometerBox()
        {
            Globals.s_eventManager.UnregisterUpdateHandler(m_targetId, HandleEvent, true);
        }

        public override bool HandleEvent(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_FLOAT)
            {
                float width = valueUpdate.m_floatValue;

                if (width <= 0.01f)
                {
                    Visible = false;
                    m_clipW = 0;
                    m_clipH = 1;
                }
                else
                if (width <= 0.21f)
                {
                    Visible = true;
                    float tmpWidth = width / 0.21f;

                    m_clipW = 0.03f + 0.08f * tmpWidth;
                    m_clipH = 1.0f - 0.5f * tmpWidth;
                }
                else
                if (width <= 0.38f)
                {
                    Visible = true;
                    float tmpWidth = (width - 0.21f) / 0.17f;

                    m_clipW = 0.11f + 0.11f * tmpWidth;
                    m_clipH = 0.5f - 0.35f * tmpWidth;
                }
                else
                {
                    Visible = true;
                    // Reaches a width of 1.0 at a value of 1.0 and drops the height to 0; larger
                    // values are capped by the check below.
                    m_clipW = 0.22f + 0.78f * (width - 0.38f) / 0.62f;
                    m_clipH = 0;
                }

                if (width > 0.8f)
                {
                    m_blink = true;
                }
                else
                {
                    m_blink = false;
                }

                if (m_clipW > 1)
                {
                    m_clipW = 1;
                }
            }
            // Returns false for every update.
            return false;
        }

        public override void OnRenderTest(float x = 0, float y = 0)
        {
            if (!Visible)
                return;

            m_tachometer.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY, 0, m_clipH, m_clipW, 1);
        }
    }


}
