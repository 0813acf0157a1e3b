using GameEngine.Racer.Events;
using GameEngine.Racer.Constants;
using System.Collections.Generic;

namespace GameEngine.Racer.Components.Specialized
{
    /// <summary>
    /// This currently does't really do much extra aside perhaps from setting up this class to hash set
    /// and then avoiding searching when nekst event is triggered (like for instance eick_pressed which is then
    /// marked as this object as well)
    /// </summary>
    internal class InkNearPodium : InkObject
    {
        private InkLayer m_nearPodium;

        public InkNearPodium(InkObject parent, InkDecriptor decriptor)
            : base(parent, decriptor)
        {
            // Without a label the object registers for no events and stays at its initial
            // visibility.
            if (decriptor.m_label.Length > 0)
            {
                m_targetId = TargetConstants.GetTargetId(decriptor.m_label);
                Globals.s_eventManager.RegisterUpdateHandler(m_targetId, HandleEvent, true);
            }
            
            m_nearPodium = Globals.s_compLoader.GetScreen(ScreenEnum.SE_RACE_FINISHED_NEAR_PODIUM).m_layers[0].Value;

            // Updatable texts in the shared layer are bound to this object's target, so their
            // updates are routed through it.
            foreach (KeyValuePair<string, InkObject> ink in m_nearPodium.m_elements)
            {
                EInkType inkType = ink.Value.ObjectType;

                if (inkType == EInkType.EIK_TEXT_UPDATABLE)
                {
                    ink.Value.SetSubtarget(EventTargetId);
                }
            }
        }

        public override void OnRenderTest(float x = 0, float y = 0)
        {
            if (Visible == false)
            {
                return;
            }

            m_nearPodium.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
        }

        public override bool HandleEvent(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE)
            {
                // Only visibility events are acted on, yet every event is reported as handled.
                Visible = valueUpdate.m_boolValue;
            }

            return true;
        }
    }
}
