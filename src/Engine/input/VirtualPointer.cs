/*
 * Draws an animated software cursor at the mouse position in place of the system cursor. One frame
 * list serves the idle state and one the pressed state. Frames are looked up among images already
 * loaded in the resource manager, and one timer shared by both states picks the frame.
 */
using Microsoft.Xna.Framework.Input;

namespace GameEngine.Engine.input
{
    public class VirtualPointer
    {
        public enum EVirtualPointerState
        {
            EVPS_UNKNOWN = -1,
            EVPS_IDLE = 0,
            EVPS_CLICKED,
            EVPS_NUM = 2
        }

        private class VirtualPointerAnim
        {
            public Image[] Frames;
        }

        public bool Visible { get; set; } = true;

        private float m_frameTimer;

        private float m_timerMultiplier = 5f;

        private VirtualPointerAnim[] m_pointerAnims = new VirtualPointerAnim[(int)EVirtualPointerState.EVPS_NUM];

        /// <summary>
        /// Hides the system cursor as soon as the pointer exists.
        /// </summary>
        public VirtualPointer()
        {
            Globals.s_game.IsMouseVisible = false;
        }

        /// <summary>
        /// Ids other than 0 and 1 are ignored, as are repeat calls for a state that is already
        /// filled; an image that no atlas holds is stored as null.
        /// </summary>
        public void AddState(int stateId, string[] images)
        {
            if (stateId < 0 || stateId >= (int)VirtualPointer.EVirtualPointerState.EVPS_NUM)
            {
                return;
            }

            if (m_pointerAnims[stateId] == null)
            {
                m_pointerAnims[stateId] = new VirtualPointerAnim();
                m_pointerAnims[stateId].Frames = new Image[images.Length];
                for (int i = 0; i < images.Length; i++)
                {
                    m_pointerAnims[stateId].Frames[i] = ResourceManager.GetInstance().GetImage(images[i] + "png");
                }
                // Multiplied once per added state, so two states of 3 frames each give a cycle
                // limit of 5 × 3 × 3 = 45.
                m_timerMultiplier *= (float)images.Length;
            }
        }

        public void OnUpdate(float dt)
        {
            m_frameTimer += dt * 5f;
            // Resets the timer to 0 once it passes the limit; the frame index is the timer modulo
            // each state's frame count.
            if (m_frameTimer > m_timerMultiplier)
            {
                m_frameTimer = 0f;
            }
        }

        public void OnRenderTest()
        {
            if (!Visible)
            {
                return;
            }

            MouseState mouseState = Microsoft.Xna.Framework.Input.Mouse.GetState();

            VirtualPointer.EVirtualPointerState clicked = (mouseState.LeftButton != ButtonState.Pressed) ? VirtualPointer.EVirtualPointerState.EVPS_IDLE : VirtualPointer.EVirtualPointerState.EVPS_CLICKED;
            // Both states must be added with at least one frame before rendering; for example, a
            // timer of 7.4 with 3 frames picks frame 1.
            int frame = (int)m_frameTimer % m_pointerAnims[(int)clicked].Frames.Length;

            m_pointerAnims[(int)clicked].Frames[frame].OnRender((float)mouseState.Position.X, (float)mouseState.Position.Y, false);
        }
    }
}
