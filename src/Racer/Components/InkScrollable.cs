/*
 * Scrolls a content layer, loaded from a named screen, inside a fixed-size viewport, and can swap
 * in a second layer of the same size. The nested ScrollableComponent wraps one layer, takes its
 * scrollbars out of the layer's element list and forwards lifecycle, key and touch calls to the
 * layer. InkScrollable keeps one scroll offset per axis, clamped between two corners that the
 * constructor computes from the main layer's size. The offset moves by dragging in OnMove or
 * through the Change and Set offset methods, and each change also moves the scrollbar thumbs.
 * Touch events reach the content in its own coordinates, and a release is passed on only when the
 * touch did not scroll; a swap asked for with SetAlternative happens on the next OnUpdate.
 */
using System.Collections.Generic;
using GameEngine.Engine;
using GameEngine.Engine.input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameEngine.Racer.Components
{
    class InkScrollable : InkTouchable
    {
        #region ScrollableComponent
        /// <summary>
        /// Wraps one content layer and its optional vertical and horizontal scrollbars. The owning
        /// viewport renders the layer at a scroll offset, while the scrollbars are drawn without
        /// that offset.
        /// </summary>
        protected class ScrollableComponent : ITouchHandler, IKeyHandler
        {
            #region Member variables

            public InkLayer m_scrollableComponent;

            public InkScrollbar m_verticalScrollbar;

            public InkScrollbar m_horizontalScrollbar;

            private float m_parentWidth;

            private float m_parentHeight;

            private bool m_horizontalScrollEnabled = true;

            private bool m_verticalScrollEnabled = true;
            #endregion

            public ScrollableComponent(InkLayer inkScrollableComponter, InkScrollable parent, float parentWidth, float parentHeight)
            {
                m_scrollableComponent = inkScrollableComponter;

                m_parentWidth = parentWidth;

                m_parentHeight = parentHeight;

                // List.Find returns a default pair when no element matches, so Value is null and
                // the scrollbar field stays null when the layer has no scrollbar of that type.
                m_verticalScrollbar = (InkScrollbar)m_scrollableComponent.m_elements.Find(x => (x.Value.ObjectType == EInkType.EIK_VERTICAL_SCROLLBAR)).Value;

                m_horizontalScrollbar = (InkScrollbar)m_scrollableComponent.m_elements.Find(x => (x.Value.ObjectType == EInkType.EIK_HORIZONTAL_SCROLLBAR)).Value;

                if (m_verticalScrollbar != null || m_horizontalScrollbar != null)
                {
                    if (m_verticalScrollbar != null)
                    {
                        m_verticalScrollbar.SetOwner(parent);
                        // Each scrollbar spans the side of the viewport it runs along, not the
                        // content.
                        m_verticalScrollbar.ChangeSize(parentHeight);
                        // Thumb length is the visible fraction of the content: a 200-high viewport
                        // over 500-high content gives 0.4. Abs keeps the ratio positive if either
                        // size is negative.
                        m_verticalScrollbar.ScaleThumb(System.Math.Abs(parentHeight / m_scrollableComponent.Height));
                    }

                    if (m_horizontalScrollbar != null)
                    {
                        m_horizontalScrollbar.SetOwner(parent);
                        m_horizontalScrollbar.ChangeSize(parentWidth);
                        m_horizontalScrollbar.ScaleThumb(System.Math.Abs(parentWidth / m_scrollableComponent.Width));
                    }


                    // The scrollbars are taken out of the layer's elements, so the layer does not
                    // draw or handle them with the scrolled content; OnRender draws them on its
                    // own. This happens only when the layer has at least one scrollbar.
                    List<KeyValuePair<string, InkObject>> refinedElements = new List<KeyValuePair<string, InkObject>>();

                    foreach (KeyValuePair<string, InkObject> item in m_scrollableComponent.m_elements)
                    {
                        if (item.Value.ObjectType != EInkType.EIK_VERTICAL_SCROLLBAR && item.Value.ObjectType != EInkType.EIK_HORIZONTAL_SCROLLBAR)
                        {
                            refinedElements.Add(item);
                        }
                    }

                    m_scrollableComponent.m_elements = refinedElements;
                }
            }

            /// <summary>
            /// Lifecycle, key and touch calls go straight to the wrapped layer; the extracted
            /// scrollbars get none of them.
            /// </summary>
            public void OnEnter()
            {
                m_scrollableComponent.OnEnter();
            }

            public void OnLateEnter()
            {
                m_scrollableComponent.OnLateEnter();
            }

            public void OnUpdate(float dt)
            {
                m_scrollableComponent.OnUpdate(dt);
            }

            public void OnEarlyLeave()
            {
                m_scrollableComponent.OnEarlyLeave();
            }

            public void OnLeave()
            {
                m_scrollableComponent.OnLeave();
            }

            /// <summary>
            /// x and y are the viewport's screen position, already including the owner's position
            /// and alignment.
            /// </summary>
            public void OnRender(float x, float y, float scrollOffsetX, float scrollOffsetY, bool clipRender)
            {
                if (m_scrollableComponent != null)
                {
                    // With clipping, the offset goes to the layer as separate arguments; without
                    // it, the offset is simply added to the draw position.
                    if (clipRender)
                    {
                        m_scrollableComponent.OnRenderTest(x, y, scrollOffsetX, scrollOffsetY);
                    }
                    else
                    {
                        m_scrollableComponent.OnRenderTest(x + scrollOffsetX, y + scrollOffsetY);
                    }
                }

                // Scrollbars get the unshifted position, so they stay fixed at the viewport edges
                // while the content moves.
                if (m_verticalScrollbar != null)
                {
                    m_verticalScrollbar.OnRenderTest(x, y);
                }

                if (m_horizontalScrollbar != null)
                {
                    m_horizontalScrollbar.OnRenderTest(x, y);
                }
            }

            public void OnKeyPressed(Keys key)
            {
                m_scrollableComponent.OnKeyPressed(key);
            }

            public void OnKeyHold(Keys key)
            {
                m_scrollableComponent.OnKeyHold(key);
            }

            public void OnKeyReleased(Keys key)
            {
                m_scrollableComponent.OnKeyReleased(key);
            }

            /// <summary>
            /// Returns the layer's result, which tells InkScrollable whether the content used the
            /// event.
            /// </summary>
            public bool OnTouch(TouchEvent touchEvent)
            {
                return m_scrollableComponent.OnTouch(touchEvent);

            }

            public bool OnMove(TouchEvent touchEvent)
            {

                return m_scrollableComponent.OnMove(touchEvent);
            }

            public bool OnRelease(TouchEvent touchEvent)
            {
                return m_scrollableComponent.OnRelease(touchEvent);
            }

            public void UpdateVisibility(float scrollOffsetX, float scrollOffsetY)
            {
            }

            public void EnableHorizontalScroll(bool enable)
            {
                m_horizontalScrollEnabled = enable;
            }

            public void EnableVerticalScroll(bool enable)
            {
                m_verticalScrollEnabled = enable;
            }

            /// <summary>
            /// position is the 0 to 1 fraction computed by InkScrollable's offset methods; with no
            /// scrollbar the call does nothing.
            /// </summary>
            public void SetVerticalThumbPosition(float position)
            {
                if (m_verticalScrollbar != null)
                {
                    m_verticalScrollbar.SetThumbPosition(position);
                }
            }

            public void SetHorizontalThumbPosition(float position)
            {
                if (m_horizontalScrollbar != null)
                {
                    m_horizontalScrollbar.SetThumbPosition(position);
                }
            }

            public float ScrollComponentHeight => m_scrollableComponent.Height;

            public float ScrollComponentWidth => m_scrollableComponent.Width;

            public InkLayer Component => m_scrollableComponent;

            public List<KeyValuePair<string, InkObject>> ScrollableElements => m_scrollableComponent.m_elements;
        }
        #endregion

        #region Member variables

        /// <summary>
        /// The component that gets rendering, input and lifecycle calls; it points at either the
        /// main or the alternative component.
        /// </summary>
        protected ScrollableComponent m_currentScrollableComponent;

        protected ScrollableComponent m_mainScrollableComponent;

        /// <summary>
        /// Null when the descriptor has no alternative label; a switch then does nothing.
        /// </summary>
        protected ScrollableComponent m_alternativeScrollableComponent;

        /// <summary>
        /// Chooses how OnRender hands the scroll offset to the layer.
        /// </summary>
        protected bool m_clipRender;

        /// <summary>
        /// Pointer position at the previous touch or move event. Drag distance is measured from
        /// here, not from where the touch began.
        /// </summary>
        private TouchEvent m_lastPosition;

        /// <summary>
        /// Set only when a touch lands inside this control; until then OnMove and OnRelease ignore
        /// events, and OnRelease clears it.
        /// </summary>
        private bool m_isTouched;

        /// <summary>
        /// True while a drag is moving the content; while it is set, moves are not forwarded to the
        /// content.
        /// </summary>
        private bool m_isScrolling;

        /// <summary>
        /// Latches once any move has shifted the offset during this touch, so the final release is
        /// kept from the content.
        /// </summary>
        private bool m_hasScrolled;

        /// <summary>
        /// Requested state, read by OnUpdate, which carries out the switch on the next update.
        /// </summary>
        private bool m_useAlternative;

        /// <summary>
        /// Horizontal content offset, kept between m_ulCorner.X and m_brCorner.X; a negative value
        /// moves the content left.
        /// </summary>
        private float m_scrollOffsetX;

        private float m_scrollOffsetY;

        /// <summary>
        /// Lower clamp bound for both offsets.
        /// </summary>
        private Vector2 m_ulCorner;

        /// <summary>
        /// Upper clamp bound for both offsets.
        /// </summary>
        private Vector2 m_brCorner;

        public float UpperLeftCornerX { get { return m_ulCorner.X; } private set { } }

        public float UpperLeftCornerY { get { return m_ulCorner.Y; } private set { } }

        public float BottomRightCornerX { get { return m_brCorner.X; } private set { } }

        public float BottomRightCornerY { get { return m_brCorner.Y; } private set { } }
        #endregion

        /// <summary>
        /// Setting goes through SetXOffset, which stores the negated value: assigning 100 leaves
        /// the getter returning -100 when that lies in range.
        /// </summary>
        public float ScrollOffsetX { get { return m_scrollOffsetX; }set { SetXOffset(value); } }

        public float ScrollOffsetY { get { return m_scrollOffsetY; } set { SetYOffset(value); } }

        /// <summary>
        /// These flags gate every offset change; while one is false, the offset on that axis stays
        /// where it is.
        /// </summary>
        private bool m_horizontalScrollEnabled = true;

        private bool m_verticalScrollEnabled = true;

        /// <summary>
        /// Loads content layers from the screens named by the descriptor's labels, using the first
        /// layer of each screen, then computes the scroll bounds from the main layer.
        /// </summary>
        public InkScrollable(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor)
        {
            if (decriptor.m_label.Length > 0)
            {
                var screenId = Globals.s_compLoader.GetScreenId(decriptor.m_label);
                var layer = new InkLayer(this, Globals.s_compLoader.GetScreen(screenId).m_layers[0].Value, InkLayer.InkStanding());
                layer.Parent = this;
                // Width and Height are the viewport's own size, passed so the scrollbars span it.
                m_mainScrollableComponent = new ScrollableComponent(layer, this, Width, Height);

                m_currentScrollableComponent = m_mainScrollableComponent;
            }

            if (decriptor.m_alternativeLabel != null && decriptor.m_alternativeLabel.Length > 0)
            {
                var screenId = Globals.s_compLoader.GetScreenId(decriptor.m_alternativeLabel);
                var layer = new InkLayer(this, Globals.s_compLoader.GetScreen(screenId).m_layers[0].Value, InkLayer.InkStanding());
                layer.Parent = this;
                m_alternativeScrollableComponent = new ScrollableComponent(layer, this, Width, Height);

                // The alternative layer must match the main one within 0.01 on both axes, because
                // the bounds below come from the main layer only and are reused after a switch.
                if (System.Math.Abs(m_mainScrollableComponent.ScrollComponentWidth - m_alternativeScrollableComponent.ScrollComponentWidth) > 0.01f ||
                    System.Math.Abs(m_mainScrollableComponent.ScrollComponentHeight - m_alternativeScrollableComponent.ScrollComponentHeight) > 0.01f)
                {
                    throw (new System.Exception("Both component should have exact same size"));
                }
            }

            m_scrollOffsetX = 0f;
            m_scrollOffsetY = 0f;

            // For content 500 wide in a 200-wide viewport, ul.X = min(200 - 500, 0) = -300 and
            // br.X = -min(500 - 200, 0) = 0, so the offset ranges over [-300, 0]. For content 100
            // wide the range becomes [0, 100].
            m_ulCorner = new Vector2(Tools.Clamp(Width - m_mainScrollableComponent.ScrollComponentWidth, float.MinValue, 0f), Tools.Clamp(Height - m_mainScrollableComponent.ScrollComponentHeight, float.MinValue, 0f));
            m_brCorner = new Vector2(-Tools.Clamp(m_mainScrollableComponent.ScrollComponentWidth - Width, float.MinValue, 0f), -Tools.Clamp(m_mainScrollableComponent.ScrollComponentHeight - Height, float.MinValue, 0f));
        }

        /// <summary>
        /// Lifecycle calls reach only the current component, so the inactive one does not get them.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            m_currentScrollableComponent.OnEnter();
        }

        public override void OnLateEnter()
        {
            base.OnLateEnter();
            m_currentScrollableComponent.OnLateEnter();
        }

        /// <summary>
        /// Carries out a switch asked for through SetAlternative. Each check toggles only when the
        /// current component differs from the requested one, so repeated updates do not flip back
        /// and forth.
        /// </summary>
        public override void OnUpdate(float dt)
        {
            #region Switch scrollable content
            if (m_useAlternative == false && m_currentScrollableComponent != m_mainScrollableComponent)
            {
                SwitchScrollableCompontent();
            }

            if (m_useAlternative == true && m_currentScrollableComponent != m_alternativeScrollableComponent)
            {
                SwitchScrollableCompontent();
            }
            #endregion
        }

        public override void OnEarlyLeave()
        {
            base.OnEarlyLeave();
            m_currentScrollableComponent.OnEarlyLeave();
        }

        public override void OnLeave()
        {
            base.OnLeave();
            m_currentScrollableComponent.OnLeave();
        }

        /// <summary>
        /// Adds this control's position and alignment offset to the parent's position before
        /// handing the current scroll offset to the component.
        /// </summary>
        public override void OnRenderTest(float x = 0, float y = 0)
        {
            if (!Visible)
            {
                return;
            }

            if (m_currentScrollableComponent != null)
            {
                m_currentScrollableComponent.OnRender(x + X + AlignOffsetX, y + Y + AlignOffsetY, ScrollOffsetX, ScrollOffsetY, m_clipRender);
            }
        }

        public override void OnKeyPressed(Keys key)
        {
        }

        public override void OnKeyReleased(Keys key)
        {
        }

        /// <summary>
        /// Drag state is reset on every touch, even one outside the control, before the hit test.
        /// </summary>
        public override bool OnTouch(TouchEvent touchEvent)
        {
            if (!Visible || !Enable)
            {
                return false;
            }
            #region Save state
            m_lastPosition = new TouchEvent(touchEvent);
            m_isScrolling = false;
            m_hasScrolled = false;
            #endregion

            if (IsTouched(touchEvent))
            {
                // Moves the event into content coordinates by removing this control's position,
                // alignment and scroll offset. The event is restored after the content handles it,
                // so the caller sees it unchanged.
                if (X != 0f || Y != 0f)
                {
                    touchEvent.RemoveOffset(X + AlignOffsetX + ScrollOffsetX, Y + ScrollOffsetY, true);
                }

                bool isComponentTouched = m_currentScrollableComponent.OnTouch(touchEvent);

                if (X != 0f || Y != 0f)
                {
                    touchEvent.AddOffset(X + AlignOffsetX + ScrollOffsetX, Y + ScrollOffsetY, true);
                }
                // Marked as touched whether or not the content handled the touch, so a drag that
                // starts on content can still scroll.
                m_isTouched = true;

                return isComponentTouched;
            }

            return false;
        }

        /// <summary>
        /// Forwards moves to the content until a drag starts; when the content does not handle a
        /// move, the pointer delta since the last event drags the content.
        /// </summary>
        public override bool OnMove(TouchEvent touchEvent)
        {
            if (!Visible || !Enable || !m_isTouched)
            {
                return false;
            }

            bool hasBeenHandled = false;

            if (m_isTouched && !m_isScrolling)
            {
                if (X != 0f || Y != 0f)
                {
                    touchEvent.RemoveOffset(X + AlignOffsetX + ScrollOffsetX, Y + ScrollOffsetY, true);
                }

                hasBeenHandled = m_currentScrollableComponent.OnMove(touchEvent);

                if (X != 0f || Y != 0f)
                {
                    touchEvent.AddOffset(X + AlignOffsetX + ScrollOffsetX, Y + ScrollOffsetY, true);
                }
            }

            if (hasBeenHandled == false)
            {
                if (m_horizontalScrollEnabled || m_verticalScrollEnabled)
                {
                    // The delta is previous minus current, so dragging left by 10 gives diffX =
                    // 10, and ChangeOffset subtracts it, moving the content 10 to the left.
                    float diffX = m_lastPosition.Position.X - touchEvent.Position.X;
                    float diffY = m_lastPosition.Position.Y - touchEvent.Position.Y;

                    if (!m_isScrolling)
                    {
                        // Scrolling starts only when one axis moved more than 2.5 between two
                        // consecutive events; smaller deltas leave the offset unchanged.
                        m_isScrolling = System.Math.Abs(diffX) > 2.5f || System.Math.Abs(diffY) > 2.5f;
                    }

                    if (m_isScrolling)
                    {
                        var previousX = m_scrollOffsetX;
                        var previousY = m_scrollOffsetY;

                        ChangeOffset(diffX, diffY);
                        m_hasScrolled = true;
                        // Scrolling stays on only while the offset itself moved more than 2.5. A
                        // slow drag or a clamp at a bound turns it off, so the next move is
                        // offered to the content again, while m_hasScrolled stays set.
                        m_isScrolling = System.Math.Abs(previousX - m_scrollOffsetX) > 2.5f || System.Math.Abs(previousY - m_scrollOffsetY) > 2.5f;

                        hasBeenHandled = true;
                    }
                }
            }

            // Updated after every move, handled or not, so the next delta is measured from here.
            m_lastPosition = new TouchEvent(touchEvent);
            return hasBeenHandled;
        }

        /// <summary>
        /// Only a touch that began inside this control is released here; m_isTouched is cleared
        /// whether or not the release was forwarded.
        /// </summary>
        public override bool OnRelease(TouchEvent touchEvent)
        {
            if (!Visible || !Enable || !m_isTouched)
            {
                return false;
            }
            bool hasBeenHandled = false;

            // A release after a drag is not passed on, even when the drag slowed or reached the
            // bounds first, so ending a swipe never fires a tap on the content.
            if (!m_hasScrolled)
            {
                if (X != 0f || Y != 0f)
                {
                    touchEvent.RemoveOffset(X + AlignOffsetX + ScrollOffsetX, Y + ScrollOffsetY, true);
                }

                hasBeenHandled = m_currentScrollableComponent.OnRelease(touchEvent);

                if (X != 0f || Y != 0f)
                {
                    touchEvent.AddOffset(X + AlignOffsetX + ScrollOffsetX, Y + ScrollOffsetY, true);
                }
            }

            m_isTouched = false;

            return hasBeenHandled;
        }

        /// <summary>
        /// Applies both axes first, then updates visibility once.
        /// </summary>
        public void ChangeOffset(float diffX, float diffY)
        {
            ChangeXOffset(diffX, updateVisibility: false);
            ChangeYOffset(diffY, updateVisibility: false);

            UpdateVisibility();
        }

        /// <summary>
        /// Moves the offset by a delta with its sign inverted, clamps it to the corners and moves
        /// the thumb. With range [-300, 0], offset -100 and diffX 50, the result is -150 and the
        /// thumb is at |-150 / -300| = 0.5.
        /// </summary>
        public void ChangeXOffset(float diffX, bool updateVisibility = true)
        {
            if (m_horizontalScrollEnabled)
            {
                m_scrollOffsetX -= diffX;
                m_scrollOffsetX = Tools.Clamp(m_scrollOffsetX, m_ulCorner.X, m_brCorner.X);

                // The thumb position is the offset's share of the range, |offset / (ul - br)|.
                float position = System.Math.Abs(m_scrollOffsetX / (m_ulCorner.X - m_brCorner.X));
                m_currentScrollableComponent.SetHorizontalThumbPosition(position);

                if (updateVisibility)
                {
                    UpdateVisibility();
                }
            }
        }

        /// <summary>
        /// Same steps as ChangeXOffset, on the vertical axis.
        /// </summary>
        public void ChangeYOffset(float diffY, bool updateVisibility = true)
        {
            if (m_verticalScrollEnabled)
            {
                m_scrollOffsetY -= diffY;
                m_scrollOffsetY = Tools.Clamp(m_scrollOffsetY, m_ulCorner.Y, m_brCorner.Y);

                float position = System.Math.Abs(m_scrollOffsetY / (m_ulCorner.Y - m_brCorner.Y));
                m_currentScrollableComponent.SetVerticalThumbPosition(position);

                if (updateVisibility)
                {
                    UpdateVisibility();
                }
            }
        }


        /// <summary>
        /// Sets absolute positions. Each argument is negated, so passing 150 and 0 scrolls to a
        /// horizontal offset of -150 when the range allows it.
        /// </summary>
        public void SetOffset(float diffX, float diffY)
        {
            SetXOffset(diffX, updateVisibility: false);
            SetYOffset(diffY, updateVisibility: false);

            UpdateVisibility();
        }

        public void SetXOffset(float diffX, bool updateVisibility = true)
        {
            if (m_horizontalScrollEnabled)
            {
                // Absolute position: the argument is negated, then clamped and turned into a thumb
                // position just like a relative change.
                m_scrollOffsetX = -diffX;
                m_scrollOffsetX = Tools.Clamp(m_scrollOffsetX, m_ulCorner.X, m_brCorner.X);

                float position = System.Math.Abs(m_scrollOffsetX / (m_ulCorner.X - m_brCorner.X));
                m_currentScrollableComponent.SetHorizontalThumbPosition(position);

                if (updateVisibility)
                {
                    UpdateVisibility();
                }
            }
        }

        public void SetYOffset(float diffY, bool updateVisibility = true)
        {
            if (m_verticalScrollEnabled)
            {
                m_scrollOffsetY = -diffY;
                m_scrollOffsetY = Tools.Clamp(m_scrollOffsetY, m_ulCorner.Y, m_brCorner.Y);

                float position = System.Math.Abs(m_scrollOffsetY / (m_ulCorner.Y - m_brCorner.Y));
                m_currentScrollableComponent.SetVerticalThumbPosition(position);

                if (updateVisibility)
                {
                    UpdateVisibility();
                }
            }
        }

        /// <summary>
        /// Passes the current offsets to the active component after they change.
        /// </summary>
        protected void UpdateVisibility()
        {
            m_currentScrollableComponent.UpdateVisibility(ScrollOffsetX, ScrollOffsetY);
        }

        /// <summary>
        /// Disabling freezes the offset on this axis, since the Change and Set methods skip it. The
        /// flag is mirrored on the current component and applied again on a switch.
        /// </summary>
        protected void EnableHorizontalScroll(bool enable)
        {

            m_horizontalScrollEnabled = enable;
            m_currentScrollableComponent.EnableHorizontalScroll(m_horizontalScrollEnabled);
        }

        protected void EnableVerticalScroll(bool enable)
        {

            m_verticalScrollEnabled = enable;
            m_currentScrollableComponent.EnableVerticalScroll(m_verticalScrollEnabled);
        }

        /// <summary>
        /// Only records the request; OnUpdate performs the switch.
        /// </summary>
        protected void SetAlternative(bool useAlternative)
        {
            m_useAlternative = useAlternative;
        }

        /// <summary>
        /// Toggles between main and alternative and copies the enabled flags to the new current
        /// component. It then applies a zero delta, which re-clamps the offset and places that
        /// component's thumbs at the current position for each enabled axis.
        /// </summary>
        void SwitchScrollableCompontent()
        {
            if (m_alternativeScrollableComponent == null)
            {
                return;
            }

            if (m_currentScrollableComponent == m_mainScrollableComponent)
            {
                m_currentScrollableComponent = m_alternativeScrollableComponent;
            }
            else if (m_currentScrollableComponent == m_alternativeScrollableComponent)
            {
                m_currentScrollableComponent = m_mainScrollableComponent;
            }

            m_currentScrollableComponent.EnableVerticalScroll(m_verticalScrollEnabled);
            m_currentScrollableComponent.EnableHorizontalScroll(m_horizontalScrollEnabled);

            ChangeOffset(0f, 0f);
        }

        /// <summary>
        /// The active content layer, or null when no component was created.
        /// </summary>
        public InkLayer CurrentScrollableComponent
        {
            get
            {
                if (m_currentScrollableComponent != null)
                {
                    return m_currentScrollableComponent.Component;
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
