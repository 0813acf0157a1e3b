/*
 * Drives a radar-style HUD display built from the first layer of the screen named by the
 * descriptor label. The constructor hides every element of that layer. Each distance update then
 * lights a run of elements from the first one onward: six when the scaled distance is under the
 * nearest range, fewer as it passes each further range, and none past the last. Rendering draws
 * the layer offset by the parent position plus this box's own position and alignment.
 */
using GameEngine.Racer.Events;

namespace GameEngine.Racer.Components.Specialized
{
    class InkPoliceBox : global::GameEngine.Racer.Components.InkObject
    {
        /// <summary>
        /// Element order in this layer is segment order: element 0 is the first to light and the
        /// last to go dark.
        /// </summary>
        InkLayer m_policeBox;

        public InkPoliceBox(global::GameEngine.Racer.Components.InkObject parent, global::GameEngine.Racer.Components.InkDecriptor decriptor) : base(parent, decriptor)
        {
            // Looks up the screen id from the label and takes its first layer, so the screen needs
            // at least one layer.
            m_policeBox = Globals.s_compLoader.GetScreen(Globals.s_compLoader.GetScreenId(decriptor.m_label)).m_layers[0].Value;
            // Every segment starts hidden, so nothing lights before the first distance update
            // arrives.
            for (int i = 0; i < m_policeBox.m_elements.Count; ++i)
            {
                m_policeBox.m_elements[i].Value.Visible = false;
            }
        }

        ~InkPoliceBox()
        {
            // Removes HandleEvent from updates for m_targetId when the object is finalized.
            Globals.s_eventManager.UnregisterUpdateHandler(m_targetId, HandleEvent, true);
        }

        public override bool HandleEvent(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT_DISTANCE)
            {
                // The ranges are checked nearest first and the first match wins; for example, a
                // scaled distance at or above RANGE_00 but below RANGE_01 lights five segments.
                int distance = valueUpdate.m_intValue * Defines.PIXELS_PER_METER;

                if (distance < Defines.POLICE_RADAR_RANGE_00)
                {
                    ShowSegments(6);
                }
                else if (distance < Defines.POLICE_RADAR_RANGE_01)
                {
                    ShowSegments(5);
                }
                else if (distance < Defines.POLICE_RADAR_RANGE_02)
                {
                    ShowSegments(4);
                }
                else if (distance < Defines.POLICE_RADAR_RANGE_03)
                {
                    ShowSegments(3);
                }
                else if (distance < Defines.POLICE_RADAR_RANGE_04)
                {
                    ShowSegments(2);
                }
                else if (distance < Defines.POLICE_RADAR_RANGE_05)
                {
                    ShowSegments(1);
                }
                else
                {
                    ShowSegments(0);
                }
            }
            else
            {
                // Any other update type clears the display.
                ShowSegments(0);
            }
            return true;
        }

        /// <summary>
        /// Shows the first segmentCount elements and hides the rest; a count above the element
        /// total shows them all, zero hides them all.
        /// </summary>
        private void ShowSegments(int segmentCount)
        {
            for (int i = 0; i < m_policeBox.m_elements.Count; ++i)
            {
                if (i < segmentCount)
                {
                    m_policeBox.m_elements[i].Value.Visible = true;
                }
                else
                {
                    m_policeBox.m_elements[i].Value.Visible = false;
                }
            }
        }

        public override void OnRenderTest(float x = 0, float y = 0)
        {
            if (!Visible)
                return;

            m_policeBox.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
        }
    }
}
