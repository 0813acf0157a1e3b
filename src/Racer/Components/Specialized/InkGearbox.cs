/*
 * Shows a gearbox picture, taken from layer 0 of the screen named by the label, with a lamp image
 * lit for the current gear. Layer images whose Value is 1 or more are stored by that value and
 * hidden at start. Gear updates arrive through the handler registered for the HUD gear target, and
 * the finalizer unregisters it.
 */
using System.Collections.Generic;

using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;

namespace GameEngine.Racer.Components.Specialized
{
    /// <summary>
    /// Class displaying gearbox picture with light showing of which one is currently selected.
    /// Event associated is setting this on and off.
    /// </summary>
    internal class InkGearbox : InkObject
    {
        private InkImage[] m_gear;
        private InkLayer m_gearbox;

        private int m_currentGear;

        public InkGearbox(InkObject parent, InkDecriptor decriptor)
            : base(parent, decriptor)
        {
            // Slots 1 to 5 hold lamps; slot 0 stays null, so gear 0 lights nothing.
            m_gear = new InkImage[6];
            m_targetId = TargetConstantsId.TCI_HUD_GEAR;
            m_targetVisibility = decriptor.m_eventTargetVisibility;
            Globals.s_eventManager.RegisterUpdateHandler(m_targetId, HandleEvent, true);
            m_gearbox = Globals.s_compLoader.GetScreen(Globals.s_compLoader.GetScreenId(decriptor.m_label)).m_layers[0].Value;

            int gear;
            foreach (KeyValuePair<string, InkObject> ink in m_gearbox.m_elements)
            {
                gear = (ink.Value as InkImage).Value;

                // Elements with a Value of 0 or less stay part of the picture and are not tracked
                // as lamps.
                if (gear >= 1)
                {
                    m_gear[gear] = ink.Value as InkImage;
                    m_gear[gear].Visible = false;
                }
            }
        }

        ~InkGearbox()
        {
            Globals.s_eventManager.UnregisterUpdateHandler(m_targetId, HandleEvent, true);
        }

        public override bool HandleEvent(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT)
            {
                if (m_gear[m_currentGear] != null)
                {
                    m_gear[m_currentGear].Visible = false;
                }
                // A gear with no lamp leaves the old lamp hidden and m_currentGear unchanged. From
                // gear 3, a value of 0 hides lamp 3 but keeps 3 as current.
                if (m_gear[valueUpdate.m_intValue] != null)
                {
                    m_gear[valueUpdate.m_intValue].Visible = true;
                    m_currentGear = valueUpdate.m_intValue;
                }
            }
            else if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_STRING)
            {
                if (m_gear[m_currentGear] != null)
                {
                    m_gear[m_currentGear].Visible = false;
                }
                // Resetting to the empty slot 0 makes the next hide step a no-op.
                m_currentGear = 0;
            }

            return true;
        }

        public override void OnRenderTest(float x = 0, float y = 0)
        {
            if (Visible == false)
            {
                return;
            }
            m_gearbox.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
        }
    }
}
