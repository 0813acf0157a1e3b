/*
 * Shows an image that can blink or be pinned visible in response to value-update events. The
 * constructor sets the starting visibility from the descriptor and attaches a half-second blink
 * effect owned by this object. Rendering draws the image only while Visible is true. HandleEvent
 * keeps two flags in step: a force-visible request pauses any running blink and shows the image.
 * Releasing it restores the starting visibility and resumes blinking if a blink was running or was
 * requested in the meantime.
 */
using GameEngine.Racer.Components.Effects;
using GameEngine.Racer.Events;

namespace GameEngine.Racer.Components
{
    /// <summary>
    /// More of a wrapper instead of 'regular' ink object.
    /// The wrapper gives option to show or hide InkImage. 
    /// Other option is to use effect on whatever object it should, but for 'as discrete as possible' ink object it is more flexible.
    /// </summary>
    internal class InkBlink : InkObject
    {
        private InkImage                m_image;
        private InkEffect               m_effect;

        private bool                    m_defaultVisibility;

        /// <summary>
        /// True between a force-visible on and a force-visible off event; while it is set, blink
        /// requests are only recorded, not applied.
        /// </summary>
        private bool                    m_isVisibilityForced;

        /// <summary>
        /// The blink state to restore once forcing ends.
        /// </summary>
        private bool                    m_wasEffectStarted;

        public InkBlink(InkObject parent, InkDecriptor decriptor)
            : base(parent, decriptor)
        {
            // Only the exact label "show" makes the object start visible; any other value starts
            // it hidden.
            if (decriptor.m_defaultValue.CompareTo("show") == 0)
            {
                m_defaultVisibility = true;
            }
            else
            {
                m_defaultVisibility = false;
            }
            Visible = m_defaultVisibility;

            m_image = new InkImage(this, decriptor.m_label, 0, 0, Height, Width);

            m_effect = InkEffect.CreateInkEffect(InkEffect.InkEffectType.IET_BLINK, null);
            (m_effect as InkBlinkEffect).SetOwner(this);
            (m_effect as InkBlinkEffect).SetTime(0.5f);
            SetEffect(m_effect);
        }

        public override void OnRenderTest(float x = 0, float y = 0)
        {
            if (Visible == false)
            {
                return;
            }

            m_image.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
        }

        public override bool HandleEvent(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_BLINK)
            {
                if (valueUpdate.m_boolValue == true)
                {
                    if (m_isVisibilityForced == false)
                    {
                        m_effect.Start();
                    }

                    // This is recorded even while forced, so the latest request made during
                    // forcing decides whether blinking resumes later.
                    m_wasEffectStarted = true;
                }
                else
                {
                    if (m_isVisibilityForced == false)
                    {
                        m_effect.Stop();
                    }

                    m_wasEffectStarted = false;
                }
            }
            else if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_FORCE_VISIBLE)
            {
                if (valueUpdate.m_boolValue == true)
                {
                    m_isVisibilityForced = true;

                    // Captures whether the blink is actually running, so the release branch can
                    // restart it.
                    m_wasEffectStarted = m_effect.IsInProgress();
                    if (m_wasEffectStarted == true)
                    {
                        m_effect.Stop();
                    }

                    Visible = true;
                }
                else
                {
                    // Returns to the visibility chosen from the descriptor in the constructor.
                    Visible = m_defaultVisibility;
                    m_isVisibilityForced = false;

                    if (m_wasEffectStarted == true)
                    {
                        m_effect.Start();
                    }
                }
            }

            // Every event is reported as handled, including types this object ignores.
            return true;
        }
    }
}
