/*
 * Shows one of several images, chosen by the active input device. The label is split on ';', and
 * every entry after the first becomes an image, with optional '@'-separated flip flags. Slot 1 is
 * drawn after keyboard activation and slot 2 after pad activation; both activation methods belong
 * to the controller handler registered with InputManager. Update, alpha and glow are applied to
 * all loaded images, so switching slots shows an image already in the same state.
 */
using GameEngine.Racer.Events;
using GameEngine.Engine.input;
using GameEngine.Racer.Constants;

namespace GameEngine.Racer.Components
{
    /// <summary>
    /// Class is for displaying one of two possible images.
    /// Two images are setup as one string where images are separated with symbol ';'
    /// </summary>
    internal class InkNaviInfoButton : InkObject, IControllerHandler
    {
        private InkImage[]  m_buttonImgs;
        private int         m_currentImage = -1;

        public InkNaviInfoButton(InkObject parent, InkDecriptor decriptor)
           : base(parent, decriptor)
        {
            string[] images = decriptor.m_label.Split(';');
            string[] imageAttributes = null;
            // At least three slots keep indexes 1 and 2 valid. For example, "x;a" gives two
            // entries and an array of 3, with slot 1 set and slot 2 left null. Entries beyond the
            // third are loaded but never drawn.
            m_buttonImgs = new InkImage[images.Length < 3 ? 3 : images.Length];

            for (int i = 0; i < images.Length; i++)
            {
                // The first entry never becomes an image.
                if (i == 0)
                {
                    continue;
                }

                // For "arrow@flip_x@flip_y" the image is flipped on both axes. Each Flip call
                // keeps the other axis as it is, and unknown flags are ignored.
                imageAttributes = images[i].Split('@');

                // the first one is always the actual image
                m_buttonImgs[i] = new InkImage(this, imageAttributes[0], true);

                // others are the optional flags
                for (int j = 1; j < imageAttributes.Length; j++)
                {
                    if (imageAttributes[j].CompareTo("flip_x") == 0)
                    {
                        m_buttonImgs[i].Flip(true, m_buttonImgs[i].IsFlippedByY);
                    }
                    else if (imageAttributes[j].CompareTo("flip_y") == 0)
                    {
                        m_buttonImgs[i].Flip(m_buttonImgs[i].IsFlippedByX, true);
                    }
                }
            }
            // Starts on the keyboard image until an activation call changes it.
            m_currentImage = 1;

            InputManager.RegisterControllerHandler(this);

            m_objectType = EInkType.EIK_NAVI_INFO_BUTTON;
        }

        public void OnKeyboardActivate()
        {
            m_currentImage = 1;
        }

        public void OnPadActivate()
        {
            m_currentImage = 2;
        }

        /// <summary>
        /// Every loaded image is updated, not only the one currently drawn.
        /// </summary>
        public override void OnUpdate(float dt)
        {
            for (int i = 0; i < m_buttonImgs.Length; i++)
            {
                if (m_buttonImgs[i] != null)
                {
                    m_buttonImgs[i].OnUpdate(dt);
                }
            }
        }

        public override void OnRenderTest(float x = 0, float y = 0)
        {
            if (Visible == false)
            {
                return;
            }

            // A label with fewer than three entries leaves slot 2 empty, so nothing is drawn
            // for the gamepad.
            if (m_buttonImgs[m_currentImage] != null)
            {
                m_buttonImgs[m_currentImage].OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
            }
        }

        /// <summary>
        /// Clipped variant: it picks the same slot and passes the clip rectangle through unchanged.
        /// </summary>
        public override void OnRenderTest(float x, float y, float clipRectX, float clipRectY, float clipRectW, float clipRectH)
        {
            if (Visible == false)
            {
                return;
            }

            if (m_buttonImgs[m_currentImage] != null)
            {
                m_buttonImgs[m_currentImage].OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY, clipRectX, clipRectY, clipRectW, clipRectH);
            }
        }

        public override void SetAlpha(float alpha)
        {
            for (int i = 0; i < m_buttonImgs.Length; i++)
            {
                if (m_buttonImgs[i] != null)
                {
                    m_buttonImgs[i].SetAlpha(alpha);
                }
            }
        }

        public override void SetGlow(bool glow)
        {
            for (int i = 0; i < m_buttonImgs.Length; i++)
            {
                if (m_buttonImgs[i] != null)
                {
                    m_buttonImgs[i].SetGlow(glow);
                }
            }
        }
    }
}
