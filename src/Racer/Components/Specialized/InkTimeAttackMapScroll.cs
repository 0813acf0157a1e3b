/*
 * Scroll container for the time-attack map: it starts at horizontal offset 0 and vertical offset
 * -UpperLeftCornerY / 2, and passes key releases to its current scrollable component.
 */
using GameEngine.Engine.input;
using Microsoft.Xna.Framework.Input;

namespace GameEngine.Racer.Components.Specialized
{
    class InkTimeAttackMapScroll : InkScrollable
    {
        int m_pointerId = -1;

        public InkTimeAttackMapScroll(InkObject parent, InkDecriptor decriptor)
            : base(parent, decriptor)
        {
            ScrollOffsetX = 0.0f;
            // InkTimeAttackMap.ShowTrack resets to this same offset for a road with no segments.
            ScrollOffsetY = -UpperLeftCornerY / 2;
        }

        public override void OnEnter()
        {
            base.OnEnter();
        }

        public override void OnLeave()
        {
            base.OnLeave();
        }

        public override void OnKeyReleased(Keys key)
        {
            m_currentScrollableComponent.OnKeyReleased(key);
        }

        /// <summary>
        /// Touch, move and release report unhandled without calling the base.
        /// </summary>
        public override bool OnTouch(TouchEvent touchEvent)
        {
            return false;
        }

        public override bool OnMove(TouchEvent touchEvent)
        {
            return false;
        }

        public override bool OnRelease(TouchEvent touchEvent)
        {
            return false;
        }
    }
}
