/*
 * A tab page layer that, during a tab switch, draws only while it is the tab being entered. The
 * enter and leave callbacks track the transition, and button events from the event manager mark
 * when a left/right tab action started one. Only the descriptor constructor registers the button
 * handler, and the finalizer unregisters it only when that flag is set.
 */
using GameEngine.Racer.Components.Effects;
using GameEngine.Racer.Events;

namespace GameEngine.Racer.Components
{
    class InkTab : InkLayer
    {
        private bool m_buttonHandlerRegistered;
        private bool m_entering;
        private bool m_leaving;
        /// <summary>
        /// Set by tab left/right button actions; cleared by any other button action or when an
        /// enter or leave finishes.
        /// </summary>
        private bool m_tabSwitiching;

        public InkTab(InkObject parent) : base(parent)
        {
            m_objectType = EInkType.EIK_TAB_PLACE;
        }

        public InkTab(InkObject parent, InkLayer src, int copyCodes = 0) : base(parent, src, copyCodes)
        {
            m_objectType = EInkType.EIK_TAB_PLACE;
        }

        public InkTab(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor)
        {
            m_objectType = EInkType.EIK_TAB_PLACE;
            Globals.s_eventManager.RegisterButtonHandler(HandleEvent, true);
            m_buttonHandlerRegistered = true;
        }

        ~InkTab()
        {
            if (m_buttonHandlerRegistered)
            {
                Globals.s_eventManager.UnregisterButtonHandler(HandleEvent, true);
                m_buttonHandlerRegistered = false;
            }
        }

        public override void OnEnter()
        {
            base.OnEnter();
            m_entering = true;
        }

        public override void OnLateEnter()
        {
            base.OnLateEnter();
            m_entering = false;
            m_tabSwitiching = false;
        }

        public override void OnEarlyLeave()
        {
            base.OnEarlyLeave();
            m_leaving = true;
        }

        public override void OnLeave()
        {
            base.OnLeave();
            m_leaving = false;
            m_tabSwitiching = false;
        }

        public override bool HandleEvent(ButtonEvent btnEvent)
        {
            if (btnEvent.PressAction == EInkPressAction.EIPA_GOTO_TAB_LEFT || btnEvent.PressAction == EInkPressAction.EIPA_GOTO_TAB_RIGHT)
            {
                // Returns true for every button action; the only effect is on the tab-switch flag.
                m_tabSwitiching = true;
            }
            else
            {
                m_tabSwitiching = false;
            }

            return true;
        }

        public override void OnRenderTest(float x = 0, float y = 0)
        {
            // While switching, the leaving tab skips drawing, so only the incoming tab is visible
            // during the transition.
            if (m_tabSwitiching)
            {
                if (m_entering)
                {
                    base.OnRenderTest(X + AlignOffsetX, y);
                }
            }
            else
            {
                base.OnRenderTest(x + X + AlignOffsetX, y);
            }
        }
    }
}
