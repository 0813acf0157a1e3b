/*
 * A vertically scrolling view, clipped to its bounds, moved by holding the up or down navigation
 * keys. Presses and releases adjust a direction clamped to -1..1 and count the navigation keys
 * held. Each update moves the offset by the direction times 500 units per second. Both values
 * reset on entry.
 */
using GameEngine.Engine.input;
using GameEngine.Engine;
using Microsoft.Xna.Framework.Input;

namespace GameEngine.Racer.Components.Specialized
{
    internal class InkAbout : InkScrollable
    {
        private const float SCROLL_SPEED = 500f;

        private int m_verticalDirection;
        private int m_navigationKeyPressedNum;

        public InkAbout(InkObject parent, InkDecriptor decriptor)
            : base(parent, decriptor)
        {
            m_clipRender = true;

            EnableHorizontalScroll(false);

            UpdateVisibility();
        }

        public override void OnEnter()
        {
            base.OnEnter();

            m_verticalDirection = 0;
            m_navigationKeyPressedNum = 0;

            ChangeYOffset(ScrollOffsetY, true);
        }

        public override void OnUpdate(float dt)
        {
            if (m_verticalDirection != 0)
            {
                // At dt 0.02 with direction 1, the offset changes by 10 units this frame.
                ChangeYOffset(dt * m_verticalDirection * SCROLL_SPEED, true);
            }
        }

        public override void OnKeyPressed(Keys key)
        {
            if (InputManager.KEYBOARD_NAVIGATION.IsUpKey(key))
            {
                // Holding up and down together cancels out: up gives -1, down brings it to 0, and
                // releasing down returns it to -1.
                m_verticalDirection--;
                m_verticalDirection = Tools.Clamp(m_verticalDirection, -1, 1);
                m_navigationKeyPressedNum++;

                return;
            }

            if (InputManager.KEYBOARD_NAVIGATION.IsDownKey(key))
            {
                m_verticalDirection++;
                m_verticalDirection = Tools.Clamp(m_verticalDirection, -1, 1);
                m_navigationKeyPressedNum++;

                return;
            }
        }

        public override void OnKeyReleased(Keys key)
        {
            // Releases are ignored until a press has been counted, so a key already held before
            // entry cannot start scrolling when it is released.
            if (m_navigationKeyPressedNum > 0)
            {
                if (InputManager.KEYBOARD_NAVIGATION.IsUpKey(key))
                {
                    m_verticalDirection++;
                    m_verticalDirection = Tools.Clamp(m_verticalDirection, -1, 1);
                    m_navigationKeyPressedNum--;

                    return;
                }

                if (InputManager.KEYBOARD_NAVIGATION.IsDownKey(key))
                {
                    m_verticalDirection--;
                    m_verticalDirection = Tools.Clamp(m_verticalDirection, -1, 1);
                    m_navigationKeyPressedNum--;

                    return;
                }
            }
        }
    }
}
