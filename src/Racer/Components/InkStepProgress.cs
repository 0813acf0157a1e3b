/*
 * Shows a value as a row of steps built from two screen layers: m_bg draws the slots and
 * m_stepProgress draws the filled steps on top, both chosen by the descriptor type. HandleEvent
 * sets how many filled steps are visible from the event's integer. Step events also hide the
 * newest filled step and let OnUpdate blink it back in at ever shorter intervals. Two other event
 * kinds show or hide background slots from the end of the row. The object registers for the target
 * named in its descriptor label.
 */
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;

namespace GameEngine.Racer.Components
{
    class InkStepProgress : InkProgress
    {
        private InkLayer m_bg;
        private InkLayer m_stepProgress;
        /// <summary>
        /// Index of the filled step being blinked, or -1 for none.
        /// </summary>
        private int m_blink = -1;
        private float m_blinkFrameTimer;
        private int m_blinkFramesCounter;

        /// <summary>
        /// Seven toggle intervals in seconds, 1.3 s in all; each is shorter than the last, so the
        /// blink speeds up.
        /// </summary>
        private readonly float[] BLINK_FRAME_TIME = { 0.4f, 0.3f, 0.2f, 0.16f, 0.12f, 0.08f, 0.04f };

        public InkStepProgress(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor)
        {
            switch (decriptor.m_type)
            {
                case EInkType.EIK_STEP_PROGRESS:
                    m_bg = new InkLayer(this, Globals.s_compLoader.GetScreen(ScreenEnum.SE_STEP_PROGRESS).m_layers[0].Value, InkLayer.InkImages());
                    m_stepProgress = new InkLayer(this, Globals.s_compLoader.GetScreen(ScreenEnum.SE_STEP_PROGRESS_FULL).m_layers[0].Value, InkLayer.InkImages());
                    break;
                case EInkType.EIK_STEP_BIG_PROGRESS:
                    m_bg = new InkLayer(this, Globals.s_compLoader.GetScreen(ScreenEnum.SE_STEP_BIG_PROGRESS).m_layers[0].Value, InkLayer.InkImages());
                    m_stepProgress = new InkLayer(this, Globals.s_compLoader.GetScreen(ScreenEnum.SE_STEP_BIG_PROGRESS_FULL).m_layers[0].Value, InkLayer.InkImages());
                    break;
            }
            
            // The row starts empty until a value event arrives.
            for (int i = 0; i < m_stepProgress.m_elements.Count; i++)
            {
                m_stepProgress.m_elements[i].Value.Visible = false;
            }
            if (decriptor.m_label != null && decriptor.m_label.Length > 0)
            {
                m_targetId = TargetConstants.GetTargetId(decriptor.m_label);
                m_targetVisibility = decriptor.m_eventTargetVisibility;
                if (m_targetId != TargetConstantsId.TCI_UNKNOWN && m_targetId != TargetConstantsId.TCI_EMPTY)
                {
                    Globals.s_eventManager.RegisterUpdateHandler(m_targetId, HandleEvent, true);
                }
            }
        }

        public override bool HandleEvent(ValueUpdateEvent valueUpdate)
        {
            // The car stats come as VUT_MAX_FLOAT_CHECK (shown as they are) and, after an upgrade,
            // VUT_MAX_FLOAT_EQUAL (the new step blinks in), as DataController's
            // UpdateBumberCarInformation, UpdateEngineCarInformation and
            // UpdateSteeringCarInformation send them.
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT || valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_MAX_FLOAT_CHECK)
            {
                // e.g. 3 on a five-step row shows steps 0 to 2 and hides steps 3 and 4.
                for (int i = 0; i < valueUpdate.m_intValue; i++)
                {
                    m_stepProgress.m_elements[i].Value.Visible = true;
                }
                for (int i = valueUpdate.m_intValue; i < m_stepProgress.m_elements.Count; i++)
                {
                    m_stepProgress.m_elements[i].Value.Visible = false;
                }
                // A plain value cancels any blink in progress.
                m_blink = -1;
            }
            else if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT_STEP || valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_MAX_FLOAT_EQUAL)
            {
                for (int i = 0; i < valueUpdate.m_intValue; i++)
                {
                    m_stepProgress.m_elements[i].Value.Visible = true;
                }
                for (int i = valueUpdate.m_intValue; i < m_stepProgress.m_elements.Count; i++)
                {
                    m_stepProgress.m_elements[i].Value.Visible = false;
                }

                // The newest step starts hidden; OnUpdate toggles it seven times and it ends
                // visible.
                m_blink = valueUpdate.m_intValue-1;
                m_stepProgress.m_elements[m_blink].Value.Visible = false;
            }
            else if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT_SHOW_STEP)
            {
                // Walks back from the last slot n times: with six slots and n = 2, slots 5 and 4
                // turn on; the i >= 0 check ends the loop when n exceeds the slot count.
                for (int i = m_bg.m_elements.Count - 1; i > m_bg.m_elements.Count - valueUpdate.m_intValue - 1 && i >= 0; i--)
                {
                    m_bg.m_elements[i].Value.Visible = true;
                }
            }
            else if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT_HIDE_STEP)
            {
                for (int i = m_bg.m_elements.Count - 1; i > m_bg.m_elements.Count - valueUpdate.m_intValue - 1 && i >= 0; i--)
                {
                    m_bg.m_elements[i].Value.Visible = false;
                }
            }
            return true;
        }

        public override void OnUpdate(float dt)
        {
            base.OnUpdate(dt);
            if (m_blink > -1)
            {
                m_blinkFrameTimer += dt;
                // The timer resets on each toggle, so each interval is measured from the previous
                // toggle.
                if (m_blinkFrameTimer > BLINK_FRAME_TIME[m_blinkFramesCounter])
                {
                    m_blinkFrameTimer = 0;
                    m_blinkFramesCounter++;
                    m_stepProgress.m_elements[m_blink].Value.Visible = !m_stepProgress.m_elements[m_blink].Value.Visible;
                }
                // After the last interval the step is forced visible and the blink state is reset
                // for the next event.
                if(m_blinkFramesCounter >= BLINK_FRAME_TIME.Length)
                {
                    m_stepProgress.m_elements[m_blink].Value.Visible = true;
                    m_blinkFrameTimer = 0;
                    m_blinkFramesCounter = 0;
                    m_blink = -1;
                }
            }
        } 

        public override void OnRenderTest(float x = 0, float y = 0)
        {
            if (!Visible)
            {
                return;
            }

            // Both layers share the same origin; the filled layer is drawn second so it covers the
            // slots.
            m_bg.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
            m_stepProgress.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
        }

        public override void SetProgress(float progress)
        {
            base.SetProgress(progress);
        }
    }
}
