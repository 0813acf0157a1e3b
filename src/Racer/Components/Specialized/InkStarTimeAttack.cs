/*
 * A selectable star for time-attack lists. Every instance draws from two images, one idle and one
 * selected, that are created by the first instance constructed. A static reference makes selection
 * exclusive: selecting one star clears the flag on the star selected before it. The two render
 * overloads pick an image by selection state, and one of them adds a clip rectangle.
 */
using GameEngine.Racer.Events;

namespace GameEngine.Racer.Components.Specialized
{
    class InkStarTimeAttack : global::GameEngine.Racer.Components.InkObject
    {
        public int Id
        {
            get;
            private set;
        }

        private bool m_isSelected;

        public bool IsSelected
        {
            get
            {
                return m_isSelected;
            }
            set
            {
                // Any assignment clears the flag on the currently selected star first. Setting
                // false on a star that is not selected therefore still deselects the selected one,
                // while s_selected keeps pointing at it.
                if (s_selected != null)
                    s_selected.m_isSelected = false;

                m_isSelected = value;

                if (value == true)
                    s_selected = this;
            }
        }

        /// <summary>
        /// Shared by every instance and built with the parent of the first star constructed.
        /// </summary>
        private static InkImage s_idleStar;
        private static InkImage s_selectedStar;

        private static InkStarTimeAttack s_selected;

        private bool m_wasTouched;

        public InkStarTimeAttack(InkObject parent, int id) : base(parent, EInkType.EIK_TIMEATTACK_STAR)
        {
            if (s_idleStar == null)
            {
                s_idleStar = new InkImage(parent, "time_attack_star_normal.", true);
            }

            if (s_selectedStar == null)
            {
                s_selectedStar = new InkImage(parent, "time_attack_star_selected.", true);
            }

            // When no size has been set, the star takes the idle image's size.
            if (Width == 0 || Height == 0)
            {
                Width = s_idleStar.Width;
                Height = s_idleStar.Height;
            }
            Id = id;
            m_isSelected = false;
        }

        public override void OnEnter()
        {
        	// Entering or leaving through any star clears the current selection.
        	IsSelected = false;
        }

        public override void OnLeave()
        {
        	IsSelected = false;
        }

        public override void OnRenderTest(float x = 0, float y = 0)
        {
            if (!Visible)
                return;

            if (IsSelected)
            {
                s_selectedStar.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
            }
            else
            {
                s_idleStar.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
            }
        }

        /// <summary>
        /// Same choice of image as the overload above, clipped to the given rectangle.
        /// </summary>
        public override void OnRenderTest(float x, float y, float clipRectX, float clipRectY, float clipRectW, float clipRectH)
        {
            if (!Visible)
                return;

            if (IsSelected)
            {
                s_selectedStar.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY, clipRectX, clipRectY, clipRectW, clipRectH);
            }
            else
            {
                s_idleStar.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY, clipRectX, clipRectY, clipRectW, clipRectH);
            }
        }
    }
}
