/*
 * Draws the time-attack map as a triangle of road columns and marks the roads that the saved
 * highscores took. Column i holds i+1 row segments between top and bottom edge pieces, and column
 * 0 holds only the start image. A highscore's choices, read from the global save game, pick one
 * row per column: each choice equal to 1 advances the row index by one. Update events count how
 * many roads pass each segment, put a star at each road's end, draw arrows along one selected road
 * and scroll the grandparent view. Rendering draws all roads and then all arrows and stars,
 * clipped horizontally during screen transitions.
 */
using GameEngine.Engine.input;
using GameEngine.Engine.math;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using System.Collections.Generic;

namespace GameEngine.Racer.Components.Specialized
{
    class InkTimeAttackMap : InkObject
    {
        /// <summary>
        /// Images for segments no road has passed; the constructor uses index 0 for rows, 1 for top
        /// edges and 2 for bottom edges.
        /// </summary>
        List<InkImage> m_roadNotPassed;

        /// <summary>
        /// Images for passed segments; the save game's segment scheme ids index this list, so the
        /// order of the Adds below fixes what each id means.
        /// </summary>
        List<InkImage> m_roadPassed;

        /// <summary>
        /// Arrow images: index 0 is drawn when a segment's direction is 0, index 1 when it is 1.
        /// </summary>
        List<InkImage> m_direction;

        /// <summary>
        /// One star per road end; star k is built with id k-1, so a road with m_id n uses m_stars[n
        /// + 1], and star 0 sits on the start segment.
        /// </summary>
        List<InkStarTimeAttack> m_stars;

        /// <summary>
        /// Id of the road whose arrows are shown, or -1 when none is selected.
        /// </summary>
        private int m_currentlySelectedTrack;

        private List<Column> m_columns;

        /// <summary>
        /// These pixel sizes are read from the loaded images in the constructor and used to place
        /// columns and rows and to compute the scroll target in ShowTrack.
        /// </summary>
        int m_segmentStartWidth;

        int m_segmentWidth;

        int m_segmentStartHeight;

        int m_segmentTopEdgeHeight;

        int m_segmentHeight;

        int m_segmentBottomEdgeHeight;

        /// <summary>
        /// True between OnEnter and OnLateEnter, during which OnRenderTest clips the map to the
        /// part of the screen the entering transition has uncovered.
        /// </summary>
        bool m_forceClipRenderingOnEnter;

        /// <summary>
        /// True between OnEarlyLeave and OnLeave, the leaving counterpart of the flag above.
        /// </summary>
        bool m_forceClipRenderingOnLeave;

        /// <summary>
        /// A column's state is set against the horizontal clip range, a segment's against the
        /// screen height; segments only ever use Completely and No.
        /// </summary>
        enum Renderable
        {
            Completely,

            Partially,

            No
        };

        public InkTimeAttackMap(InkObject parent, InkDecriptor decriptor)
            : base(parent, decriptor)
        {
            m_currentlySelectedTrack = -1;

            m_roadNotPassed = new List<InkImage>(6);
            m_roadNotPassed.Add(new InkImage(this, "map_road.", true));
            m_roadNotPassed.Add(new InkImage(this, "map_edge_top_not_passed.", true));
            m_roadNotPassed.Add(new InkImage(this, "map_edge_bottom_not_passed.", true));
            m_roadNotPassed.Add(new InkImage(this, "map_line.", true));
            m_roadNotPassed.Add(new InkImage(this, "map_road_end_top.", true));
            m_roadNotPassed.Add(new InkImage(this, "map_road_end_bottom.", true));

            // Each index below is taken right after the Add it refers to, so passedStartGate is 8
            // (map_road_passed), passedTopEdge 9, passedBottomEdge 10 and passedEndGate 11.
            int passedStartGate = -1;
            int passedTopEdge = -1;
            int passedBottomEdge = -1;
            int passedEndGate = -1;
            m_roadPassed = new List<InkImage>(11);
            m_roadPassed.Add(new InkImage(this, "map_road_meadow.", true));
            m_roadPassed.Add(new InkImage(this, "map_road_seaside.", true));
            m_roadPassed.Add(new InkImage(this, "map_road_desert.", true));
            m_roadPassed.Add(new InkImage(this, "map_road_mountains.", true));
            m_roadPassed.Add(new InkImage(this, "map_road_forest.", true));
            m_roadPassed.Add(new InkImage(this, "map_road_resort.", true));
            m_roadPassed.Add(new InkImage(this, "map_road_ancient.", true));
            m_roadPassed.Add(new InkImage(this, "map_road_night_city.", true));
            m_roadPassed.Add(new InkImage(this, "map_road_passed.", true));

            passedStartGate = m_roadPassed.Count - 1;
            m_roadPassed.Add(new InkImage(this, "map_edge_top_passed.", true));

            passedTopEdge = m_roadPassed.Count - 1;
            m_roadPassed.Add(new InkImage(this, "map_edge_bottom_passed.", true));

            passedBottomEdge = m_roadPassed.Count - 1;
            m_roadPassed.Add(new InkImage(this, "map_road_start.", true));

            passedEndGate = m_roadPassed.Count - 1;

            m_direction = new List<InkImage>(2);
            m_direction.Add(new InkImage(this, "map_road_selected_top.", true));
            m_direction.Add(new InkImage(this, "map_road_selected_bottom.", true));

            m_stars = new List<InkStarTimeAttack>(21);
            // Capacity is 21 here, so 21 stars are built, all with the same offset relative to the
            // segment they are drawn on.
            for (int k = 0; k < m_stars.Capacity; ++k)
            {
                m_stars.Add(new InkStarTimeAttack(this, k-1));
                m_stars[k].X = -62;
                m_stars[k].Y = -18;
            }

            // The start image sizes column 0, the first themed road sizes every row, and the
            // passed edge images size the frames.
            m_segmentStartWidth = (int)(m_roadPassed[passedEndGate].Width);
            m_segmentWidth = (int)(m_roadPassed[0].Width);

            m_segmentStartHeight = (int)(m_roadPassed[passedEndGate].Height);
            m_segmentTopEdgeHeight = (int)(m_roadPassed[passedTopEdge].Height);
            m_segmentHeight = (int)(m_roadPassed[0].Height);
            m_segmentBottomEdgeHeight = (int)(m_roadPassed[passedBottomEdge].Height);

            m_columns = new List<Column>(30);
            // Every column's block (top edge, i+1 rows, bottom edge) is centred on the same
            // horizontal line: with row height h and edge heights t and b, column i starts at ((29
            // - i) * h) / 2, so its centre is 15h + (t + b) / 2 for any i, and column 0's extra
            // term centres the start image on that line too.
            for (int i = 0; i < m_columns.Capacity; ++i)
            {
                Column col = null;

                if (i == 0)
                {
                    // Example with h = 100, t = b = 20 and a start image 300 high: 2900 / 2 = 1450
                    // minus (300 - 140) / 2 = 80 gives 1370, so the start image spans 1370 to
                    // 1670, centred on 1520 like column 1, which spans 1400 to 1640.
                    col = new Column(0, 1, 0, ((m_columns.Capacity-1) * m_segmentHeight) / 2 - 
                        ((m_segmentStartHeight - m_segmentHeight - m_segmentTopEdgeHeight - m_segmentBottomEdgeHeight) / 2));

                    // row, y
                    var rs = new Segment(0, 0);
                    // Column 0's single segment is marked always passed (count -1), so counting
                    // roads never hides it.
                    rs.SetRoadImages(null, m_roadPassed[passedEndGate], true);
                    rs.SetDirectionImages(m_direction[0], m_direction[1], -1);
                    rs.SetStar(m_stars[0]);

                    col.AddSegment(rs);
                }
                else
                {
                    //x = startGateWidth + segmentWidth * testedColumn
                    col = new Column(i, i + 1, m_segmentStartWidth + m_segmentWidth * (i - 1), ((m_columns.Capacity - 1 - i) * m_segmentHeight) / 2);

                    // Edge pieces use row id -1 and live outside the segment list, so scheme
                    // updates and direction changes never reach them.
                    var it = new Segment(-1, 0);
                    it.SetRoadImages(m_roadNotPassed[1], m_roadPassed[passedTopEdge], false);
                    it.SetDirectionImages(null, null, -1);

                    // The bottom edge sits just under the last row, at (i + 1) * h below the top
                    // edge's height.
                    var it_end = new Segment(-1, m_segmentHeight * (i + 1) + m_segmentTopEdgeHeight);
                    it_end.SetRoadImages(m_roadNotPassed[2], m_roadPassed[passedBottomEdge], false);
                    it_end.SetDirectionImages(null, null, -1);

                    // SetEdge has to come before the first AddSegment, because AddSegment places
                    // the touch rectangle from the top edge when one is set.
                    col.SetEdge(it, it_end);

                    // Rows 0 to i, h apart below the top edge, start with the generic passed image
                    // until UpdateRoadsScheme swaps in the scheme's image.
                    for (int j = 0; j < i + 1; ++j)
                    {
                        var rs = new Segment(j, m_segmentHeight * j + m_segmentTopEdgeHeight);
                        rs.SetRoadImages(m_roadNotPassed[0], m_roadPassed[passedStartGate], false);
                        rs.SetDirectionImages(m_direction[0], m_direction[1], -1);

                        col.AddSegment(rs);
                    }
                }

                m_columns.Add(col);
            }

            // Registers for map update events; the finalizer removes the same registration.
            Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_TIMEATTACK_MAP, HandleEvent, true);
        }

        ~InkTimeAttackMap()
        {
            Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_TIMEATTACK_MAP, HandleEvent, true);
        }

        /// <summary>
        /// Handles five update types and returns true for them, passing any other type to the base
        /// handler; for segment and track events the int value carries a road id.
        /// </summary>
        public override bool HandleEvent(ValueUpdateEvent valueUpdate)
        {
            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INFO)
            {
                // Arrows are cleared and every count zeroed before ShowPassedSegments counts each
                // filled road again; without the zeroing, counts would grow on each refresh and
                // hiding one road would leave its segments drawn as passed.
                HideAllTracks();
                HideAllSegments();
                UpdateRoadsScheme();
                ShowPassedSegments();
            }
            else if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT_SHOW_SEGMENTS)
            {
                ShowSegments(valueUpdate.m_intValue);
            }
            else if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT_HIDE_SEGMENTS)
            {
                HideSegments(valueUpdate.m_intValue);
            }
            else if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT_SHOW_TRACK)
            {
                ShowTrack(valueUpdate.m_intValue);
            }
            else if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT_HIDE_TRACK)
            {
                HideTrack();
            }
            else
            {
                return base.HandleEvent(valueUpdate);
            }

            return true;
        }

        public override void OnUpdate(float dt)
        {
            if (Visible == false || Enable == false)
            {
                return;
            }
        }

        public override void OnEnter()
        {
            base.OnEnter();

            // Stays set until OnLateEnter, covering the entering transition.
            m_forceClipRenderingOnEnter = true;
        }

        public override void OnLateEnter()
        {
            base.OnLateEnter();

            m_forceClipRenderingOnEnter = false;
        }

        public override void OnEarlyLeave()
        {
            // Set before base.OnEarlyLeave and cleared after base.OnLeave, so clipping covers the
            // whole leave transition.
            m_forceClipRenderingOnLeave = true;

            base.OnEarlyLeave();
        }

        public override void OnLeave()
        {
            base.OnLeave();

            m_forceClipRenderingOnLeave = false;
        }

        public override void OnRenderTest(float x = 0.0f, float y = 0.0f)
        {
            if (Visible == false)
            {
                return;
            }

            // The clip range starts as the full default screen width. While entering, a showing
            // motion or right tab keeps what lies right of the right border and a hiding motion or
            // left tab keeps what lies left of the left border; leaving swaps the two.
            float minX = 0.0f;
            float maxX = Globals.s_screenDefaultResolutionWidth;

            if (m_forceClipRenderingOnEnter)
            {
                if (ScreenStack.S_STATE == ScreenStack.ScreenStackState.SSS_SHOWING_MOTION ||
                    ScreenStack.S_STATE == ScreenStack.ScreenStackState.SSS_SHOWING_RIGHT_TAB)
                {
                    minX = ScreenStack.S_RIGHT_BORDER;
                }
                else if (ScreenStack.S_STATE == ScreenStack.ScreenStackState.SSS_HIDING_MOTION ||
                    ScreenStack.S_STATE == ScreenStack.ScreenStackState.SSS_SHOWING_LEFT_TAB)
                {
                    maxX = ScreenStack.S_LEFT_BORDER;
                }
            }
            else if (m_forceClipRenderingOnLeave)
            {
                if (ScreenStack.S_STATE == ScreenStack.ScreenStackState.SSS_SHOWING_MOTION ||
                    ScreenStack.S_STATE == ScreenStack.ScreenStackState.SSS_SHOWING_RIGHT_TAB)
                {
                    maxX = ScreenStack.S_LEFT_BORDER;
                }
                else if (ScreenStack.S_STATE == ScreenStack.ScreenStackState.SSS_HIDING_MOTION ||
                    ScreenStack.S_STATE == ScreenStack.ScreenStackState.SSS_SHOWING_LEFT_TAB)
                {
                    minX = ScreenStack.S_RIGHT_BORDER;
                }
            }

            // All roads are drawn before any arrow, so no later column's road covers an earlier
            // column's arrow or star. The road pass also sets each column's visibility, which the
            // arrow pass reads, so the order is required.
            for (int i = 0; i < m_columns.Count; ++i)
            {
                m_columns[i].OnRenderRoad(x + X + AlignOffsetX, y + Y + AlignOffsetY, minX, maxX);
            }

            for (int i = 0; i < m_columns.Count; ++i)
            {
                m_columns[i].OnRenderDirection(x + X + AlignOffsetX, y + Y + AlignOffsetY, minX, maxX);
            }
        }

        /// <summary>
        /// Column 0 is skipped so the start image stays; every other row takes its passed image
        /// from the save game's scheme for its column and row.
        /// </summary>
        void UpdateRoadsScheme()
        {
            for (int i = 1; i < m_columns.Count; ++i)
            {
                m_columns[i].UpdateRoadsScheme(m_roadPassed);
            }
        }

        /// <summary>
        /// Calls ShowSegments once per filled highscore slot, so each segment's count ends up as
        /// the number of saved roads through it.
        /// </summary>
        void ShowPassedSegments()
        {
            var save = Globals.s_saveGame;
            for (int i = 0; i < save.GetTimeAttackNumberOfHighscores(); ++i)
            {
                if (save.IsTimeAttackHighscoreFilled(i) == false)
                {
                    continue;
                }

                var roadStruct = save.GetTimeAtackHighscore(i);
                ShowSegments(roadStruct);
            }
        }

        /// <summary>
        /// Starts at column 1 because column 0 has no edge pieces and its segment is always passed;
        /// each passed segment's count drops to 0 and its star is detached.
        /// </summary>
        void HideAllSegments()
        {
            for (int i = 1; i < m_columns.Count; ++i)
            {
                for (int j = 0; j <= i; ++j)
                {
                    m_columns[i].ForceHide(j);
                }
            }
        }

        void ShowSegments(int roadStructId)
        {
            ShowSegments(Globals.s_saveGame.GetTimeAtackHighscoreById(roadStructId));
        }

        /// <summary>
        /// Walks the choices up to m_lastSegment, stopping at a -1 choice; choice j first adds 1 to
        /// the row when it is 1, then shows that row in column j + 1. Example: choices 0, 1, 1 with
        /// m_lastSegment 3 show column 1 row 0, column 2 row 1 and column 3 row 2, then star the
        /// last of these.
        /// </summary>
        void ShowSegments(RoadStruct roadStruct)
        {
            // A road with no segments changes nothing, not even its star.
            if (roadStruct.m_lastSegment == 0)
            {
                return;
            }

            int turnsNum = 0;

            int j = 0;
            for (; j < roadStruct.m_lastSegment && j < m_columns.Count; ++j)
            {
                if (roadStruct.m_wasLeft[j] == -1)
                {
                    break;
                }
                else if (roadStruct.m_wasLeft[j] == 1)
                {
                    turnsNum++;
                }

                if (j + 1 < m_columns.Count)
                {
                    // Column j + 1 has j + 2 rows and the row is at most j + 1, so the row index
                    // stays in range.
                    m_columns[j + 1].Show(turnsNum);
                }
            }

            // After the loop j is m_lastSegment, the column count or the position of the -1
            // choice, and the star goes on the last row reached there.
            m_columns[j].SetStar(turnsNum, m_stars[roadStruct.m_id + 1]);
        }

        void HideSegments(int roadStructId)
        {
            HideSegments(Globals.s_saveGame.GetTimeAtackHighscoreById(roadStructId));
        }

        /// <summary>
        /// Mirrors ShowSegments, taking one count off each visited row; the star is left where it
        /// is.
        /// </summary>
        void HideSegments(RoadStruct roadStruct)
        {
            int turnsNum = 0;

            for (int j = 0; j < roadStruct.m_lastSegment && j < m_columns.Count; ++j)
            {
                if (roadStruct.m_wasLeft[j] == -1)
                {
                    break;
                }
                else if (roadStruct.m_wasLeft[j] == 1)
                {
                    turnsNum++;
                }

                if (j + 1 < m_columns.Count)
                {
                    m_columns[j + 1].Hide(turnsNum);
                }
            }
        }

        /// <summary>
        /// Only one road shows arrows at a time: the previous one is hidden first, and the new id
        /// is recorded afterwards.
        /// </summary>
        void ShowTrack(int newRoadStructId)
        {
            if (m_currentlySelectedTrack != -1)
            {
                HideTrack();
            }

            ShowTrack(Globals.s_saveGame.GetTimeAtackHighscoreById(newRoadStructId));

            m_currentlySelectedTrack = newRoadStructId;
        }

        void ShowTrack(RoadStruct current)
        {
            // Expects this map to sit two levels below an InkTimeAttackMapScroll; the cast fails
            // otherwise.
            InkTimeAttackMapScroll parent = (InkTimeAttackMapScroll)Parent.Parent;

            // A road without segments only resets the scroll to the scroll view's starting
            // position.
            if (current.m_lastSegment < 1)
            {
                parent.ScrollOffsetX = 0;
                parent.ScrollOffsetY = -parent.UpperLeftCornerY/2;
                return;
            }

            int turnsNum = 0;
            // Column i gets choice i as its arrow on the row reached so far; at column
            // m_lastSegment the road's star is selected and the view scrolled there.
            for (int i = 0; i < m_columns.Count; ++i)
            {
                if (i < current.m_lastSegment)
                {
                    m_columns[i].SetDirection(turnsNum, current.m_wasLeft[i]);

                    if (current.m_wasLeft[i] == 1)
                    {
                        turnsNum++;
                    }
                }

                if (i >= current.m_lastSegment)
                {
                    m_columns[i].SelectStar(turnsNum);

                    parent.ScrollOffsetX = m_segmentWidth * i - 535;

                    // Column i's top is ((29 - i) * h) / 2, so each column moves up by h / 2 while
                    // each row moves down by h. Example: h = 100 and an end at column 4 row 3 give
                    // -UpperLeftCornerY / 2 - 200 + 300.
                    var offY = -parent.UpperLeftCornerY / 2 - (i * m_segmentHeight) / 2 + (turnsNum) * m_segmentHeight;
                    parent.ScrollOffsetY = offY;
                    return;
                }
            }
        }

        /// <summary>
        /// Clears arrows and star selection for the recorded road, then forgets it.
        /// </summary>
        void HideTrack()
        {
            HideTrack(Globals.s_saveGame.GetTimeAtackHighscoreById(m_currentlySelectedTrack));
            m_currentlySelectedTrack = -1;
        }

        /// <summary>
        /// Sets every row's direction to -1, so no arrow is drawn anywhere.
        /// </summary>
        void HideAllTracks()
        {
            for (int i = 0; i < m_columns.Count; ++i)
            {
                for (int j = 0; j <= i; ++j)
                {
                    m_columns[i].SetDirection(j, -1);
                }
            }
        }

        /// <summary>
        /// Retraces the rows ShowTrack set, clearing each arrow, and unselects the star at the end;
        /// a null road does nothing.
        /// </summary>
        private void HideTrack(RoadStruct current)
        {
            int turnsNum = 0;
            if (current == null)
            {
                return;
            }

            for (int i = 0; i < m_columns.Count; ++i)
            {
                if (i < current.m_lastSegment)
                {
                    m_columns[i].SetDirection(turnsNum, -1);

                    if (current.m_wasLeft[i] == 1)
                    {
                        turnsNum++;
                    }
                }

                if (i >= current.m_lastSegment)
                {
                    m_columns[i].UnselectStar(turnsNum);
                    return;
                }
            }
        }

        /// <summary>
        /// One vertical slice of the map: its rows, optional top and bottom edge pieces and its
        /// offset from the map's origin. It culls and clips itself horizontally and passes show,
        /// hide, arrow and star calls on to the segment for a row index.
        /// </summary>
        private class Column
        {
            /// <summary>
            /// Set by OnRenderRoad and read by OnRenderDirection in the same frame.
            /// </summary>
            Renderable m_renderable;

            readonly int m_columnId;

            int m_renderXPos;

            int m_renderYPos;

            List<Segment> m_segments;

            Segment m_topEdge;

            Segment m_bottomEdge;

            /// <summary>
            /// Spans from one segment width left of the column to two widths right of it, with the
            /// height of all rows.
            /// </summary>
            Rect m_touchRect;

            bool m_touched;

            /// <summary>
            /// segmentsNum becomes the list capacity, which AddSegment treats as the row limit.
            /// </summary>
            public Column(int columnId, int segmentsNum, int xPos, int yPos)
            {
                m_columnId = columnId;

                m_segments = new List<Segment>(segmentsNum);

                m_renderXPos = xPos;
                m_renderYPos = yPos;

                m_touchRect = new Rect();
            }

            public void SetEdge(Segment topEdge, Segment bottomEdge)
            {
                m_topEdge = topEdge;
                m_bottomEdge = bottomEdge;
            }

            public void AddSegment(Segment segment)
            {
                // Segments beyond the constructor's count are ignored without notice.
                if (m_segments.Count == m_segments.Capacity)
                {
                    return;
                }

                m_segments.Add(segment);

                // Only the first added segment sizes the rectangle: its height times the capacity,
                // starting below the top edge when one is set.
                if (m_touchRect.m_h == 0.0f)
                {
                    m_touchRect.m_h = m_segments.Capacity * segment.GetHeight();

                    if (m_topEdge != null)
                    {
                        m_touchRect.m_x = m_topEdge.GetWidth() * -1 + m_renderXPos;
                        m_touchRect.m_y = m_topEdge.GetHeight() + m_renderYPos;
                        m_touchRect.m_w = m_topEdge.GetWidth() * 3;
                    }
                    else
                    {
                        m_touchRect.m_y = m_renderYPos;
                        m_touchRect.m_x = segment.GetWidth() * -1 + m_renderXPos;
                        m_touchRect.m_w = segment.GetWidth() * 3;
                    }
                }
            }

            /// <summary>
            /// Culls against minX and maxX using the first row's width: fully outside sets No and
            /// draws nothing, overlapping a bound sets Partially and clips each piece, fully inside
            /// draws unclipped. Example with width 200, minX 0 and maxX 1280: renX -50 is
            /// Partially, renX -250 is No.
            /// </summary>
            public void OnRenderRoad(float x, float y, float minX, float maxX)
            {
                float renX = x + m_renderXPos;
                float renY = y + m_renderYPos;

                if (renX < minX || renX + m_segments[0].GetWidth() > maxX)
                {
                    if (renX + m_segments[0].GetWidth() < minX || renX > maxX)
                    {
                        if (m_renderable != Renderable.No)
                        {
                            m_renderable = Renderable.No;
                        }
                        
                        return;
                    }

                    m_renderable = Renderable.Partially;
                }
                else if (m_renderable != Renderable.Completely)
                {
                    m_renderable = Renderable.Completely;
                }

                switch (m_renderable)
                {
                    case Renderable.Completely:
                    {
                        if (m_topEdge != null)
                        {
                            m_topEdge.OnRenderRoad(renX, renY);
                        }

                        for (int i = 0; i < m_segments.Count; ++i)
                        {
                            m_segments[i].OnRenderRoad(renX, renY);
                        }

                        if (m_bottomEdge != null)
                        {
                            m_bottomEdge.OnRenderRoad(renX, renY);
                        }
                    }
                    break;

                    case Renderable.Partially:
                    {
                        if (m_topEdge != null)
                        {
                            m_topEdge.OnRenderRoadClipped(renX, renY, minX, maxX);
                        }

                        for (int i = 0; i < m_segments.Count; ++i)
                        {
                            m_segments[i].OnRenderRoadClipped(renX, renY, minX, maxX);
                        }

                        if (m_bottomEdge != null)
                        {
                            m_bottomEdge.OnRenderRoadClipped(renX, renY, minX, maxX);
                        }
                    }
                    break;
                }
            }

            /// <summary>
            /// Both cases take the clipped path; for a column fully inside the range the clamped
            /// fractions become 0 and 1, which draws the whole image.
            /// </summary>
            public void OnRenderDirection(float x, float y, float minX, float maxX)
            {
                if (m_renderable == Renderable.No)
                {
                    return;
                }

                float renX = x + m_renderXPos;
                float renY = y + m_renderYPos;

                switch (m_renderable)
                {
                    case Renderable.Completely:
                    {
                        for (int i = 0; i < m_segments.Count; ++i)
                        {
                            m_segments[i].OnRenderDirectionClipped(renX, renY, minX, maxX);
                        }
                    }
                    break;

                    case Renderable.Partially:
                    {
                        for (int i = 0; i < m_segments.Count; ++i)
                        {
                            m_segments[i].OnRenderDirectionClipped(renX, renY, minX, maxX);
                        }
                    }
                    break;
                }
            }

            public void UpdateRoadsScheme(List<InkImage> roadPassed)
            {
                for (int i = 0; i < m_segments.Count; ++i)
                {
                    m_segments[i].UpdateRoadScheme(roadPassed, m_columnId);
                }
            }

            /// <summary>
            /// Showing row 0 also shows the top edge and showing the last row also shows the bottom
            /// edge, so frame pieces appear only beside rows a road reached; column 0 has no edges,
            /// so callers start at column 1.
            /// </summary>
            public void Show(int row)
            {
                if (row == 0)
                {
                    m_topEdge.ShowSegment();
                }

                m_segments[row].ShowSegment();

                if (row + 1 == m_segments.Count)
                {
                    m_bottomEdge.ShowSegment();
                }
            }

            /// <summary>
            /// Same edge rule as Show.
            /// </summary>
            public void Hide(int row)
            {
                if (row == 0)
                {
                    m_topEdge.HideSegment();
                }

                m_segments[row].HideSegment();

                if (row + 1 == m_segments.Count)
                {
                    m_bottomEdge.HideSegment();
                }
            }

            /// <summary>
            /// Zeroes the row and any adjoining edge regardless of how many roads passed them.
            /// </summary>
            public void ForceHide(int row)
            {
                if (row == 0)
                {
                    m_topEdge.ForceHideSegment();
                }

                m_segments[row].ForceHideSegment();

                if (row + 1 == m_segments.Count)
                {
                    m_bottomEdge.ForceHideSegment();
                }
            }

            /// <summary>
            /// The row index is used directly and must be below the column's row count.
            /// </summary>
            public void SetDirection(int row, int dir)
            {
                m_segments[row].SetDirection(dir);
            }

            public void SetStar(int row, InkStarTimeAttack inkStarTimeAttack)
            {
                m_segments[row].SetStar(inkStarTimeAttack);
            }

            public void SelectStar(int row)
            {
                m_segments[row].SelectStar();
            }

            public void UnselectStar(int row)
            {
                m_segments[row].UnselectStar();
            }
        }

        /// <summary>
        /// One drawable piece of a column: a road image in passed or unpassed form, optional arrow
        /// images and an optional star, offset vertically from the column's top.
        /// </summary>
        private class Segment
        {
            Renderable m_renderable;

            readonly int m_rowId;

            int m_yPos;

            InkImage m_roadNotPassed;

            InkImage m_roadPassed;

            // -1 always visible
            // 0 not visible
            // > 0 num of visible segments
            int m_passedNum;

            InkImage m_left;

            InkImage m_right;

            // -1 no turn
            // 0 left
            // 1 right
            int m_direction;

            /// <summary>
            /// Set on the segment where a road ends; drawn only while the segment counts as passed.
            /// </summary>
            InkStarTimeAttack m_star;

            public Segment(int rowId, int yPos)
            {
                m_rowId = rowId;
                m_yPos = yPos;
            }

            /// <summary>
            /// The save game returns an index into the map's passed image list for this column and
            /// row.
            /// </summary>
            public void UpdateRoadScheme(List<InkImage> roadPassed, int column)
            {
                var id = Globals.s_saveGame.GetSegmentScheme(column, m_rowId);
                m_roadPassed = roadPassed[id];
            }

            /// <summary>
            /// Without alwaysPassed the count keeps its initial 0, so the segment draws its
            /// unpassed image until a road shows it.
            /// </summary>
            public void SetRoadImages(InkImage roadNotPassed, InkImage roadPassed, bool alwaysPassed = false)
            {
                m_roadNotPassed = roadNotPassed;
                m_roadPassed = roadPassed;

                if (alwaysPassed)
                {
                    m_passedNum = -1;
                }
            }

            public void SetDirectionImages(InkImage left, InkImage right, int dir)
            {
                m_left = left;
                m_right = right;
                m_direction = dir;
            }

            public void SetStar(InkStarTimeAttack star)
            {
                m_star = star;
            }

            public void SelectStar()
            {
                if (m_star != null)
                {
                    m_star.IsSelected = true;
                }
            }

            public void UnselectStar()
            {
                if (m_star != null)
                {
                    m_star.IsSelected = false;
                }
            }

            /// <summary>
            /// Sizes come from the passed image, which scheme updates can swap.
            /// </summary>
            public float GetWidth()
            {
                return m_roadPassed.Width;
            }

            public float GetHeight()
            {
                return m_roadPassed.Height;
            }

            /// <summary>
            /// Culls vertically against the default screen height: a segment wholly above 0 or
            /// below that height becomes No, anything else Completely. Example with height 100 and
            /// screen height 720: renY -120 gives No, renY -50 gives Completely.
            /// </summary>
            public void UpdateRenderableState(float y)
            {
                var renY = y + m_yPos;
                var segmentHeight = GetHeight();

                if (renY + segmentHeight < 0 || renY > Globals.s_screenDefaultResolutionHeight)
                {
                    if (m_renderable != Renderable.No)
                    {
                        m_renderable = Renderable.No;
                        return;
                    }
                }
                else if (m_renderable != Renderable.Completely)
                {
                    m_renderable = Renderable.Completely;
                }
            }

            public void OnRenderRoad(float x = 0.0f, float y = 0.0f)
            {
                UpdateRenderableState(y);

                if (m_renderable == Renderable.No)
                {
                    return;
                }

                var renY = y + m_yPos;
                switch (m_renderable)
                {
                    case Renderable.Completely:
                    {
                        // Any nonzero count, -1 included, draws the passed image.
                        if (m_passedNum != 0)
                            m_roadPassed.OnRenderTest(x, renY);
                        else
                            m_roadNotPassed.OnRenderTest(x, renY);
                    }
                    break;
                }
            }

            public void OnRenderRoadClipped(float x, float y, float minX, float maxX)
            {
                UpdateRenderableState(y);

                if (m_renderable == Renderable.No)
                {
                    return;
                }

                var renY = y + m_yPos;
                switch (m_renderable)
                {
                    case Renderable.Completely:
                    {
                        var segmentWidth = GetWidth();
                        // minXR is the share of the width left of minX and maxXR works out to
                        // (maxX - x) / width, each clamped to 0..1. Example: x 100, width 200,
                        // minX 150 and maxX 1280 give 0.25 and 5.9, clamped to 1, so the left
                        // quarter is cut.
                        var minXR = (-x + minX) / segmentWidth;
                        var maxXR = 1.0f - (x + segmentWidth - maxX) / segmentWidth;

                        if (minXR < 0.0f)
                        {
                            minXR = 0.0f;
                        }

                        if (maxXR > 1.0f)
                        {
                            maxXR = 1.0f;
                        }

                        if (m_passedNum != 0)
                            m_roadPassed.OnRenderTest(x, renY, minXR, 0.0f, maxXR, 1.0f);
                        else
                            m_roadNotPassed.OnRenderTest(x, renY, minXR, 0.0f, maxXR, 1.0f);
                    }
                    break;
                }
            }

            public void OnRenderDirection(float x = 0.0f, float y = 0.0f)
            {
                // Nothing is drawn on a segment no road has passed; the always-passed start
                // segment shifts its arrow and star by a fixed pixel offset.
                if (m_renderable == Renderable.No || m_passedNum == 0)
                {
                    return;
                }

                float renX = x + ((m_passedNum == -1) ? 84 : 0);
                float renY = y + m_yPos + ((m_passedNum == -1) ? 156 : 0);
                switch (m_renderable)
                {
                    case Renderable.Completely:
                    {
                        if (m_direction > -1)
                        {
                            if (m_direction == 0)
                            {
                                m_left.OnRenderTest(renX, renY - 6);
                            }
                            else
                            {
                                m_right.OnRenderTest(renX, renY + 2);
                            }
                        }

                        if (m_star != null)
                        {
                            m_star.OnRenderTest(renX, renY);
                        }
                    }
                    break;
                }
            }

            public void OnRenderDirectionClipped(float x, float y, float minX, float maxX)
            {
                if (m_renderable == Renderable.No || m_passedNum == 0)
                {
                    return;
                }

                float renX = x + ((m_passedNum == -1) ? 84 : 0);
                float renY = y + m_yPos + ((m_passedNum == -1) ? 156 : 0);

                switch (m_renderable)
                {
                    case Renderable.Completely:
                    {
                        if (m_direction > -1)
                        {
                            // Both arrows are clipped with the left arrow's width.
                            float dirWidth = m_left.Width;
                            var minXR = (-x + minX) / dirWidth;
                            var maxXR = 1.0f - (x + dirWidth - maxX) / dirWidth;
                            if (minXR < 0.0f)
                            {
                                minXR = 0.0f;
                            }

                            if (maxXR > 1.0f)
                            {
                                maxXR = 1.0f;
                            }

                            if (m_direction == 0)
                            {
                                m_left.OnRenderTest(renX, renY - 6, minXR, 0.0f, maxXR, 1.0f);
                            }
                            else
                            {
                                m_right.OnRenderTest(renX, renY + 2, minXR, 0.0f, maxXR, 1.0f);
                            }
                        }

                        if (m_star != null)
                        {
                            var starWidth = m_star.Width;
                            // The star's own X (-62 from the map constructor) is included, so the
                            // fractions are measured from x + m_star.X.
                            var minXR = (-x + m_star.X + minX) / starWidth;
                            var maxXR = 1.0f - (x + m_star.X + starWidth - maxX) / starWidth;
                            if (minXR < 0.0f)
                            {
                                minXR = 0.0f;
                            }

                            if (maxXR > 1.0f)
                            {
                                maxXR = 1.0f;
                            }

                            m_star.OnRenderTest(renX, renY, minXR, 0.0f, maxXR, 1.0f);
                        }
                    }
                    break;
                }
            }

            public bool IsSegmentVisible()
            {
                return (m_passedNum != 0);
            }

            /// <summary>
            /// Adds one passing road; the always-passed -1 state is kept.
            /// </summary>
            public void ShowSegment()
            {
                if (m_passedNum == -1)
                {
                    return;
                }
                ++m_passedNum;
            }

            /// <summary>
            /// Removes one passing road, never going below 0 and leaving -1 untouched.
            /// </summary>
            public void HideSegment()
            {
                if (m_passedNum < 1)
                {
                    return;
                }
                --m_passedNum;
            }

            /// <summary>
            /// Resets a passed segment to 0 and unselects and detaches its star; segments at 0 or
            /// -1 keep theirs.
            /// </summary>
            public void ForceHideSegment()
            {
                if (m_passedNum < 1)
                {
                    return;
                }

                if (m_star != null)
                {
                    m_star.IsSelected = false;
                    m_star = null;
                }

                m_passedNum = 0;
            }

            /// <summary>
            /// A turn is ignored when its arrow image is missing; -1 and other values are stored as
            /// given.
            /// </summary>
            public void SetDirection(int dir)
            {
                if (m_left == null && dir == 0)
                {
                    return;
                }

                if (m_right == null && dir == 1)
                {
                    return;
                }

                m_direction = dir;
            }
        }
    }
}
