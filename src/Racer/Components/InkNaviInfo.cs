/*
 * Draws the first layer of a screen looked up by the descriptor's label, placed at this object's
 * aligned position. The object becomes visible on OnEnter and hidden on OnLeave, and alpha changes
 * go straight to the layer.
 */
namespace GameEngine.Racer.Components
{
    /// <summary>
    /// Object holding information of navigation keys at bottom of screen
    /// </summary>
    internal class InkNaviInfo : InkObject
    {
        private InkLayer m_naviInfo;

        public InkNaviInfo(InkObject parent, InkDecriptor decriptor)
            : base(parent, decriptor)
        {
            ScreenEnum screenId = Globals.s_compLoader.GetScreenId(decriptor.m_label);
            // Only layer 0 of the looked-up screen is used; any other layers are ignored.
            m_naviInfo = Globals.s_compLoader.GetScreen(screenId).m_layers[0].Value;
            m_objectType = EInkType.EIK_NAVI_INFO;
        }

        public override void OnEnter()
        {
            Visible = true;
        }

        public override void OnLeave()
        {
            Visible = false;
        }

        public override void OnRenderTest(float x = 0, float y = 0)
        {
            if (Visible == false)
            {
                return;
            }

            m_naviInfo.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
        }

        public override void SetAlpha(float alpha)
        {
            m_naviInfo.SetAlpha(alpha);
        }
    }
}
