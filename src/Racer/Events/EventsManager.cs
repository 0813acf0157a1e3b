/*
 * Routes UI events to registered handlers. DispatchEvent queues button events, and they are only
 * delivered during OnUpdate. Value-update events go straight to the handler list of their target
 * id. Each HandlerList calls its handlers in registration order until one returns false, and can
 * defer registration changes to its own OnUpdate, which EventsManager.OnUpdate drives after
 * delivering the queued button events.
 */
using System.Collections.Generic;

namespace GameEngine.Racer.Events
{
    class EventsManager
    {
        public EventsManager()
        {
            m_btnEvents = new List<ButtonEvent>();
            m_btnHandlerers = new HandlerList<ButtonEvent>();
            m_updateHandlerers = new List<HandlerList<ValueUpdateEvent>>();
            // Builds one handler list per target id, including the unknown slot, so the lists can
            // be indexed by (int)targetId. This relies on TCI_UNKNOWN being the first, zero-valued
            // member.
            for (Constants.TargetConstantsId targetId = Constants.TargetConstantsId.TCI_UNKNOWN; targetId < Constants.TargetConstantsId.TI_NUM; targetId++)
            {
                m_updateHandlerers.Add(new HandlerList<ValueUpdateEvent>());
            }
        }

        ~EventsManager()
        {
            m_btnHandlerers.Clear();
            m_btnEvents.Clear();

            for (Constants.TargetConstantsId targetId = Constants.TargetConstantsId.TCI_UNKNOWN + 1; targetId < Constants.TargetConstantsId.TI_NUM; targetId++)
            {
                m_updateHandlerers[(int)targetId].Clear();
            }
            m_updateHandlerers.Clear();
        }

        public void OnUpdate()
        {
            if (0 < m_btnEvents.Count)
            {
                // Copies and empties the queue before delivery. Button events dispatched by a
                // handler then go into the fresh queue and wait for the next OnUpdate, instead of
                // changing the list being enumerated, which would throw.
                var events = new List<ButtonEvent>(m_btnEvents);
                m_btnEvents.Clear();

                foreach (var evt in events)
                {
                    m_btnHandlerers.HandleEvent(evt);
                }
            }
            // Pending registration changes are applied after delivery, so a handler added with
            // instant false gets its first button event on the next update.
            m_btnHandlerers.OnUpdate();

            // Starts past TCI_UNKNOWN, matching the registration methods, which ignore that id.
            for (Constants.TargetConstantsId targetId = Constants.TargetConstantsId.TCI_UNKNOWN + 1; targetId < Constants.TargetConstantsId.TI_NUM; targetId++)
            {
                m_updateHandlerers[(int)targetId].OnUpdate();
            }
        }

        public void DispatchEvent(ButtonEvent btnEvent)
        {
            m_btnEvents.Add(btnEvent);
        }

        public void DispatchEvent(Constants.TargetConstantsId targetId, ValueUpdateEvent valueEvent)
        {
            // Delivered immediately, and with no range check, unlike registration, so targetId
            // must lie inside the list range.
            m_updateHandlerers[(int)targetId].HandleEvent(valueEvent);
        }

        public void RegisterButtonHandler(HandlerList<ButtonEvent>.HandlerDelegate handler, bool instant = true)
        {
            m_btnHandlerers.RegisterHandler(handler, instant);
        }

        public void UnregisterButtonHandler(HandlerList<ButtonEvent>.HandlerDelegate handler, bool instant = true)
        {
            m_btnHandlerers.UnregisterHandler(handler, instant);
        }


        public void RegisterUpdateHandler(Constants.TargetConstantsId targetId, HandlerList<ValueUpdateEvent>.HandlerDelegate handler, bool instant = true)
        {
            // Ids at or outside either bound are ignored without any error.
            if (Constants.TargetConstantsId.TCI_UNKNOWN < targetId && targetId < Constants.TargetConstantsId.TI_NUM)
            {
                m_updateHandlerers[(int)targetId].RegisterHandler(handler, instant);
            }
        }

        public void UnregisterUpdateHandler(Constants.TargetConstantsId targetId, HandlerList<ValueUpdateEvent>.HandlerDelegate handler, bool instant = true)
        {
            if (Constants.TargetConstantsId.TCI_UNKNOWN < targetId && targetId < Constants.TargetConstantsId.TI_NUM)
            {
                m_updateHandlerers[(int)targetId].UnregisterHandler(handler, instant);
            }
        }

        public class HandlerList<V>
        {
            /// <summary>
            /// Returning true passes the event on to the next handler; returning false stops
            /// delivery of that event.
            /// </summary>
            public delegate bool HandlerDelegate(V evt);

            public HandlerList()
            {

            }

            ~HandlerList()
            {
                Clear();
            }

            public void OnUpdate()
            {
                // Applies queued additions before queued removals. A handler queued for both in
                // the same frame is added and then removed, leaving the list as it was.
                if (0 < m_newHandlersCounter)
                {
                    for (int handlerIndex = 0; handlerIndex < m_newHndls.Count; handlerIndex++)
                    {
                        RegisterHandler(m_newHndls[handlerIndex], true);
                        m_newHandlersCounter--;
                    }
                    m_newHndls.Clear();
                }

                if (0 < m_oldHandlersCounter)
                {
                    for (int handlerIndex = 0; handlerIndex < m_oldHndls.Count; handlerIndex++)
                    {
                        UnregisterHandler(m_oldHndls[handlerIndex], true);
                        m_oldHandlersCounter--;
                    }
                    m_oldHndls.Clear();
                }
            }

            public void RegisterHandler(HandlerDelegate handler, bool instant = true)
            {
                // With instant false the handler waits in m_newHndls until OnUpdate, so m_hndls
                // stays unchanged while HandleEvent walks it. Duplicates are not checked, so a
                // handler registered twice is called twice.
                if (instant)
                {
                    m_hndls.Add(handler);
                }
                else
                {
                    m_newHndls.Add(handler);
                    m_newHandlersCounter++;
                }
            }

            public void UnregisterHandler(HandlerDelegate handler, bool instant = true)
            {
                if (instant)
                {
                    // List.Remove drops only the first matching delegate, so a handler registered
                    // twice needs two removals.
                    m_hndls.Remove(handler);
                }
                else
                {
                    m_oldHndls.Add(handler);
                    m_oldHandlersCounter++;
                }
            }

            public void HandleEvent(V evt)
            {
                // Walks the handlers by index in registration order and stops at the first one
                // that returns false. With no handlers the event is dropped.
                for (int handlerIndex = 0; handlerIndex < m_hndls.Count; handlerIndex++)
                {
                    if (!(m_hndls[handlerIndex].Invoke(evt)))
                    {
                        break;
                    }
                }
            }

            public void Clear()
            {
                m_hndls.Clear();
                m_newHndls.Clear();
                m_oldHndls.Clear();
            }

            /// <summary>
            /// Counts of queued additions and removals; OnUpdate uses them only to skip its loops
            /// when nothing is pending.
            /// </summary>
            private int m_newHandlersCounter;
            private int m_oldHandlersCounter;

            private List<HandlerDelegate> m_hndls = new List<HandlerDelegate>();

            private List<HandlerDelegate> m_newHndls = new List<HandlerDelegate>();
            private List<HandlerDelegate> m_oldHndls = new List<HandlerDelegate>();
        }

        private HandlerList<ButtonEvent> m_btnHandlerers;
        private List<HandlerList<ValueUpdateEvent>> m_updateHandlerers;

        private List<ButtonEvent> m_btnEvents;
    }
}
