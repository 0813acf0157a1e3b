/*
 * Shows a mission HUD panel chosen by the current mission's type. A visibility update sets Visible
 * and asks the mission controller for the active mission, then selects the first layer of the
 * matching HUD screen. A race/career update, or no active mission, clears the selection. Rendering
 * forwards to the selected layer at this object's offset position, so nothing is drawn until a
 * visibility event has picked a layer.
 */
using GameEngine.Racer.Events;
using GameEngine.Racer.Missions;

namespace GameEngine.Racer.Components.Specialized
{
    class InkHudMission : InkObject
    {
        /// <summary>
        /// Layer taken from a loaded HUD screen. Null means nothing is drawn.
        /// </summary>
        InkLayer m_hudMission;
        public InkHudMission(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor)
        {   
        }
        /// <summary>
        /// Every event is reported as handled. Event types other than visibility and race/career
        /// change nothing.
        /// </summary>
        public override bool HandleEvent(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE)
            {
                Visible = valueUpdate.m_boolValue;
                Mission lmission = Globals.s_missionController.GetMission();
                if (lmission != null)
                {
                    switch (lmission.GetMissionType())
                    {
                        case MissionType.MT_COLLECT_PACKAGES:
                        case MissionType.MT_COLLECT_VHS:
                        case MissionType.MT_COLLECT_DISCS:
                            m_hudMission = Globals.s_compLoader.GetScreen(ScreenEnum.SE_HUD_MISSION_1_ITEM).m_layers[0].Value;
                            break;
                        case MissionType.MT_COLLECT_PACKAGES_VHS:
                        case MissionType.MT_COLLECT_PACKAGES_DISCS:
                        case MissionType.MT_COLLECT_VHS_DISCS:
                            m_hudMission = Globals.s_compLoader.GetScreen(ScreenEnum.SE_HUD_MISSION_2_ITEMS).m_layers[0].Value;
                            break;
                        case MissionType.MT_COLLECT_PACKAGES_VHS_DISCS:
                            m_hudMission = Globals.s_compLoader.GetScreen(ScreenEnum.SE_HUD_MISSION_3_ITEMS).m_layers[0].Value;
                            break;
                        case MissionType.MT_DAMAGE_OPPONENT:
                            m_hudMission = Globals.s_compLoader.GetScreen(ScreenEnum.SE_HUD_MISSION_DAMAGE).m_layers[0].Value;
                            break;
                        case MissionType.MT_BETTER_POSITION:
                            m_hudMission = Globals.s_compLoader.GetScreen(ScreenEnum.SE_HUD_MISSION_BETTER_PLACE).m_layers[0].Value;
                            break;
                        case MissionType.MT_SPECIFIC_POSITION:
                            m_hudMission = Globals.s_compLoader.GetScreen(ScreenEnum.SE_HUD_MISSION_PLACE).m_layers[0].Value;
                            break;
                        // Any other mission type keeps the layer from the previous selection.
                        default:
                            break;
                    }
                }
                else
                {
                    m_hudMission = null;
                }
            }
            else if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_RACE_CAREER)
            {
                m_hudMission = null;
            }
            return true;
        }
        public override void OnRenderTest(float x = 0.0f, float y = 0.0f)
        {
            if (!Visible) return;
            if (m_hudMission != null)
            {
                // The parent offset, this object's position and its alignment offset add up to the
                // layer's origin. For example, parent x 10, X 5 and AlignOffsetX 2 draws at 17.
                m_hudMission.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
            }
        }
    }
}
