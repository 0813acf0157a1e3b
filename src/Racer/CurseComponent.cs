using Microsoft.Xna.Framework;
using GameEngine.Engine;

namespace GameEngine.Racer
{
    /// <summary>
    /// A roadside sign made of a background with the selected curse image drawn over it. Both are
    /// anchored bottom-centre at the position. The sign is drawn only ahead of the camera (Z &gt;
    /// 0) and within 20 road segments.
    /// </summary>
    class CurseComponent : CarComponent
    {
        Image m_bg;
        Image[] m_curses;
        Vector3 m_position;

        int m_selectedCurse;

        public CurseComponent(Image bg, Image[] curses)
        {
            m_position = new Vector3();

            m_bg = bg;
            m_curses = curses;
        }

        /// <summary>
        /// This must be a valid index into the curses array given to the constructor.
        /// </summary>
        public void SetCurse(int activeCurse)
        {
            m_selectedCurse = activeCurse;
        }

        /// <summary>
        /// This ignores its input. Only the three-argument overload sets the position, because Z
        /// drives both visibility and size.
        /// </summary>
        public override void SetPosition(float x, float y)
        {
        }

        public override void SetPosition(float x, float y, float z)
        {
            m_position.X = x;
            m_position.Y = y;
            m_position.Z = z;
        }

        public override void OnRender(float scale)
        {
            // A Z of zero or less means the sign is not ahead, so nothing is drawn.
            if (m_position.Z > 0)
            {
                // Within 10 segments the sign is drawn at full size.
                if (m_position.Z < Road.s_roadSegmentLength * 10)
                {
                    //We're close enough -> draw rectangle in center of background
                    // Set position and scale
                    m_bg.SetScaleX(1);
                    m_bg.SetScaleY(1);

                    // Compute rectangle center offset
                    float xShift = (m_bg.GetWidth() / 2f) * m_bg.GetScaleX();
                    // Shifting by the full height puts the bottom edge on the position Y, and
                    // shifting by half the width centres it horizontally.
                    float yShift = (m_bg.GetHeight()) * m_bg.GetScaleY();

                    m_bg.OnRender(m_position.X - xShift, m_position.Y - yShift); //x,y -> top left corner

                    // Set position and scale
                    m_curses[m_selectedCurse].SetScaleX(1);
                    m_curses[m_selectedCurse].SetScaleY(1);

                    xShift = (m_curses[m_selectedCurse].GetWidth() / 2f) * m_curses[m_selectedCurse].GetScaleX();
                    yShift = (m_curses[m_selectedCurse].GetHeight()) * m_curses[m_selectedCurse].GetScaleY();

                    m_curses[m_selectedCurse].OnRender(m_position.X - xShift, m_position.Y - yShift); //x,y -> top left corner
                }
                else if (m_position.Z < Road.s_roadSegmentLength * 20)  //Somewhere between far (20 segments) and close (10 segments) -> scale according its distance (bigger = closer)
                {
                    // The scale grows linearly from 0 at 20 segments to 1 at 10. For example, Z of
                    // 15 segments gives (20 - 15) / 10 = 0.5.
                    m_bg.SetScaleX((20f - m_position.Z / Road.s_roadSegmentLength) / 10f);
                    m_bg.SetScaleY(m_bg.GetScaleX());

                    // Compute rectangle center offset
                    float xShift = (m_bg.GetWidth() / 2f) * m_bg.GetScaleX();
                    float yShift = (m_bg.GetHeight()) * m_bg.GetScaleY();

                    // Set position and scale
                    m_bg.OnRender(m_position.X - xShift, m_position.Y - yShift); //x,y -> top left corner
                    // The curse image takes the background's scale, so it stays in proportion to
                    // it.
                    m_curses[m_selectedCurse].SetScaleX(m_bg.GetScaleX());
                    m_curses[m_selectedCurse].SetScaleY(m_bg.GetScaleX());

                    // Compute rectangle center offset
                    xShift = (m_curses[m_selectedCurse].GetWidth() / 2f) * m_curses[m_selectedCurse].GetScaleX();
                    yShift = (m_curses[m_selectedCurse].GetHeight()) * m_curses[m_selectedCurse].GetScaleY();

                    // Set position and scale
                    m_curses[m_selectedCurse].OnRender(m_position.X - xShift, m_position.Y - yShift); //x,y -> top left corner
                }
            }
        }

        public override void OnUpdate(float dt)
        {
        }

    }

}
