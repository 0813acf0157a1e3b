/*
 * Puts an InkImage child, sized from the descriptor and loaded by name, behind InkTouchable's
 * touch handling. It draws the child at this button's own position plus alignment offset. A touch
 * inside the bounds while visible and enabled calls ButtonPressed and is consumed. Release and
 * leave call hooks that are empty here, so a release reports false.
 */
using GameEngine.Engine;
using GameEngine.Engine.input;
using System;

namespace GameEngine.Racer.Components
{
    class InkImageButton : InkTouchable
    {
        InkImage m_btn;
        public InkImageButton(InkObject parent, String name, InkDecriptor decriptor) :
            base(parent, decriptor)
        {
            m_btn = new InkImage(this, name);
            m_btn.Height = decriptor.Height;
            m_btn.Width = decriptor.Width;
            // The width and height are assigned without Rescale, so this call fits the loaded
            // picture to the descriptor size.
            m_btn.Rescale();
        }
        public override void OnRenderTest(float x = 0, float y = 0)
        {
            if (!Visible)
            {
                return;
            }
            if (m_btn != null)
            {
                m_btn.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
            }
        }

        public override void OnLeave()
        {
            base.OnLeave();
            ButtonReset();
        }

        public override bool OnTouch(TouchEvent touchEvent)
        {
            if (!Visible || !Enable)
            {
                return false;
            }
            if (IsTouched(touchEvent))
            {
                ButtonPressed();
                return true;
            }
            return false;
        }

        public override bool OnRelease(TouchEvent touchEvent)
        {
            if (!Visible || !Enable)
            {
                return false;
            }
            return ButtonReleased();
        }

        protected override void ButtonPressed()
        {
        }

        protected override void ButtonReset()
        {
        }

        protected override bool ButtonReleased()
        {
            return false;
        }
    
    }
}
