/*
 * Keeps the list of road segments and, each frame, positions and draws the part of it around the
 * player. OnUpdate finds the player's segment from its Z coordinate. It then updates up to 100
 * segments, starting one behind the player, with a curve offset that builds up segment by segment,
 * and records the lowest far grass line and the last segment in view. OnRender reads those values,
 * so it needs OnUpdate to have run for the same player position. The class also puts cars and
 * mission collectibles onto segments, and its static sizes set the lane and segment geometry that
 * the car AI reads too.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

using GameEngine.Engine;
using GameEngine.Racer.Missions;

namespace GameEngine
{
    internal class Road
    {
        /// <summary>
        /// Number of segments updated ahead of the player and the size of the zoom table; with 100
        /// entries and 11 pattern points, each of the 10 pattern steps fills 10 entries.
        /// </summary>
        private const int m_drawDistance = 100;
        public static int s_startingSectionLength = 20;
        public static float s_roadScale = 1.16666f;
        public static float s_roadWidth = 3072.0f;
        public static float s_roadWidth5Times = s_roadWidth * 5;
        /// <summary>
        /// Length of one segment along Z; a Z divided by this and floored gives the segment index,
        /// so Z 1600 falls in segment 2.
        /// </summary>
        public static float s_roadSegmentLength = 640;
        public static float s_halfRoadSegmentLength = s_roadSegmentLength / 4.0f;
        /// <summary>
        /// A quarter of the road width, 768 units, with half of that, 384, on the next line.
        /// </summary>
        public static float s_laneWidth = s_roadWidth / 4;
        public static float s_halfLaneWidth = s_laneWidth / 2;
        /// <summary>
        /// Per-distance scale factors shared by every Road and built only by the first constructor
        /// call that finds the table null.
        /// </summary>
        public static float[] s_zoomTable = null;
        
        List<BasicSegment> m_segments;
        readonly float m_trackLength;
        float m_xDelta;
        float m_xDeltaRest;
        float m_debugVal;
        float m_yFakeGrass;
        int m_fakeGrassSegmentIdx;
        int m_lastBaseSegmentIdx;
        bool m_wasSegmentChange;
        Random m_rnd;
        AnimObject m_packageAnim;
        AnimObject m_vhsAnim;
        AnimObject m_dicsAnim;

        /// <summary>
        /// Index of the farthest segment updated in the last OnUpdate; OnRender starts drawing one
        /// segment before it.
        /// </summary>
        int lastdrawnSegment;

        public Road(List<BasicSegment> segments)
        {
            m_wasSegmentChange = false;
            // MaxValue marks that no far segment has set the grass line yet; OnUpdate resets it
            // the same way before each scan.
            m_yFakeGrass = float.MaxValue;
            // Starting at 2 means a player who begins in segment 2 does not count as a segment
            // change on the first update.
            m_lastBaseSegmentIdx = 2;
            m_xDelta = 0;
            m_segments = segments;
            m_trackLength = segments.Count * s_roadSegmentLength;
            m_packageAnim = GamePlayState.GetInstance().GetFanciesContainer().GetAnimbject("glow_arrows_crate");
            m_dicsAnim = GamePlayState.GetInstance().GetFanciesContainer().GetAnimbject("glow_arrows_floppy");
            m_vhsAnim = GamePlayState.GetInstance().GetFanciesContainer().GetAnimbject("glow_arrows_tape");
            //init table
            if (s_zoomTable == null)
            {
                s_zoomTable = new float[m_drawDistance];

                // Zoom breakpoints from near to far: entries 0 to 40 stay at 1, then the scale
                // falls toward 0.01 at the far end.
                float[] pattern = { 1, 1, 1, 1, 1, 0.95f, 0.9f, 0.6f, 0.3f, 0.1f, 0.01f };
                int pieceLen = s_zoomTable.Length / (pattern.Length - 1);
                for (int j = 0; j < pattern.Length - 1; j++)
                {
                    for (int i = 0; i < pieceLen; i++)
                    {
                        // Entry j*10+i lies i/10 of the way from pattern[j] to pattern[j+1]; for
                        // example, entry 75 lies halfway between 0.6 and 0.3.
                        s_zoomTable[j * pieceLen + i] = Engine.Tools.InterpolateLinear(pattern[j], pattern[j + 1], i / (float)pieceLen);
                    }
                }
                // Entry 99 was filled nine tenths of the way from 0.1 to 0.01 and is set here to
                // the final pattern value.
                s_zoomTable[s_zoomTable.Length - 1] = pattern[pattern.Length - 1];
            }
            m_rnd = new Random();
        }

        public void Deinitialize()
        {
            for(int i=0; i < m_segments.Count; i++)
            {
                m_segments[i].Deinitialize();
            }

            // This is the same list object passed to the constructor, so the caller's list is
            // emptied as well.
            m_segments.Clear();
        }

        public float GetRoadTotalDelta()
        {
            // Whole horizontal road shift: the offset gathered over passed segments plus the part
            // of the next segment's curve still ahead of the player.
            return m_xDelta + m_xDeltaRest;
        }

        public void OnUpdate(float dt, float zOffset)
        {
            Vector3 baseCurve = new Vector3();

            m_wasSegmentChange = false;
            // The segment updates below touch this index minus one and plus one, so the player
            // must be past segment 0 and before the last segment.
            int baseSegmentIdx = FindSegmentIdx(GamePlayState.GetCurrentPlayer().m_position.Z);

            int i_tmp = 0;

            //curve correction
            float percentOfsegment_0 = Tools.InterpolateLinear(0, 1, m_segments[baseSegmentIdx].m_p0.Z, m_segments[baseSegmentIdx].m_p1.Z, GamePlayState.GetCurrentPlayer().m_position.Z);
            // Scales the next segment's curve by how much of the current segment is left; with
            // curve 8 and the player 25% through, the correction starts at 6.
            Vector3 curveCorrection = new Vector3(m_segments[baseSegmentIdx + 1].GetCurve() - percentOfsegment_0 * m_segments[baseSegmentIdx + 1].GetCurve(), 0, 0);
            m_xDeltaRest = curveCorrection.X;

            // The segment behind, the current one and the next one get no curve offset, so the
            // road right around the player stays unbent.
            m_segments[baseSegmentIdx - 1].OnUpdate(dt, baseCurve, new Vector3(), zOffset);
            m_segments[baseSegmentIdx].OnUpdate(dt, baseCurve, new Vector3(), zOffset);
            m_segments[baseSegmentIdx + 1].OnUpdate(dt, baseCurve, new Vector3(), zOffset);

            m_yFakeGrass = float.MaxValue;

            // Starts two segments ahead and stops after 99 or at the end of the list. Each segment
            // is placed with the offset so far, the offset then grows by the running correction,
            // and the correction grows by that segment's own curve, so a curve bends each farther
            // segment more.
            for (i_tmp = 2; i_tmp < m_drawDistance && i_tmp + baseSegmentIdx < m_segments.Count; i_tmp++)
            {
                m_segments[i_tmp + baseSegmentIdx].OnUpdate(dt, baseCurve, curveCorrection, zOffset);
                //resulting curve is placed on the global road curve
                baseCurve.X += curveCorrection.X;
                //and overall curve is incremented
                curveCorrection.X += m_segments[i_tmp + baseSegmentIdx].GetCurve();

                //calculate fake grass
                if (m_yFakeGrass > m_segments[i_tmp + baseSegmentIdx].m_outP1.Y)
                {
                    // Keeps the lowest projected far end seen; OnRender passes this height to the
                    // solid grass fill before drawing segments.
                    m_yFakeGrass = m_segments[i_tmp + baseSegmentIdx].m_outP1.Y;
                    m_fakeGrassSegmentIdx = i_tmp + baseSegmentIdx;
                }
            }

            // If the loop ended before 100, the list ran out, so the farthest segment is the last
            // one in the list; otherwise it is 99 segments past the player's segment.
            if(i_tmp < m_drawDistance)
            {
                lastdrawnSegment = i_tmp + baseSegmentIdx - 1;
            }
            else
            {
                lastdrawnSegment = baseSegmentIdx + m_drawDistance - 1;
            }

            if (m_lastBaseSegmentIdx != baseSegmentIdx)
            {
                // On entering a new segment, the next segment's curve is taken off the stored
                // offset, and IsNewSegment reports true until the next update clears the flag.
                m_xDelta -= m_segments[baseSegmentIdx + 1].GetCurve();
                m_lastBaseSegmentIdx = baseSegmentIdx;
                m_wasSegmentChange = true;
            }
        }

        public bool IsNewSegment()
        {
            return m_wasSegmentChange;
        }

        public void OnRender()
        {
            // Segment just behind the player, the nearest one drawn; drawing runs from the far end
            // toward it so nearer segments cover farther ones.
            int lastDrawnSegmentIdx = FindSegmentIdx(GamePlayState.GetCurrentPlayer().m_position.Z) - 1;
            int currentSegmentIdx = lastdrawnSegment - 1;

            // Example: player in segment 10 with 99 ahead in view gives a start at 108, length 33
            // and shortLength 16, so 34 lane-decor segments (108 to 75), 34 road-decor (74 to 41),
            // 7 plain road (40 to 34), 11 grass fade (33 to 23), then the rest.
            int length = lastdrawnSegment - 1 - lastDrawnSegmentIdx;
            length /= 3;
            int shortLength = length / 2;


            // Part of the player's segment already covered, used to blend each segment's zoom
            // between its table entry and the next nearer one so scale shifts smoothly as the
            // player moves.
            float percentOfsegment = (GamePlayState.GetCurrentPlayer().GetPosition().Z - GamePlayState.GetCurrentPlayer().GetCurrentSegment().m_p0.Z) / Road.s_roadSegmentLength;

            //without this hack there is (probably and) issue in dividing 2 ints with possible round
            if(percentOfsegment > 1)
            {
                // A value past 1 is lowered by one so the blend weights below stay within one
                // segment.
                percentOfsegment--;
            }


            //starts with road lane decor segments
            BasicSegment.OnRenderSolidGrass(m_yFakeGrass);
            //road lane decors
            for (int j = currentSegmentIdx; j - currentSegmentIdx <= length; currentSegmentIdx--)
            {
                // Each loop keeps j at its start index while currentSegmentIdx goes down, so j -
                // currentSegmentIdx counts segments drawn and the loop draws length + 1 of them.
                m_segments[currentSegmentIdx].FireRenderFakeGrass();
                // The zoom index is the distance from the segment behind the player; as
                // percentOfsegment grows, the weight moves to entry k-1, the nearer and larger
                // scale.
                m_segments[currentSegmentIdx].OnRender(2, (j - currentSegmentIdx + percentOfsegment) / length, s_zoomTable[currentSegmentIdx - lastDrawnSegmentIdx - 1] * percentOfsegment + s_zoomTable[currentSegmentIdx - lastDrawnSegmentIdx] * (1 - percentOfsegment));
            }
            //road decors
            for (int j = currentSegmentIdx; j - currentSegmentIdx <= length; currentSegmentIdx--)
            {
                m_segments[currentSegmentIdx].FireRenderFakeGrass();
                m_segments[currentSegmentIdx].OnRender(1, 1, s_zoomTable[currentSegmentIdx - lastDrawnSegmentIdx - 1] * percentOfsegment + s_zoomTable[currentSegmentIdx - lastDrawnSegmentIdx] * (1 - percentOfsegment));
            }
            //road
            for (int j = currentSegmentIdx; j - currentSegmentIdx <= shortLength - 10; currentSegmentIdx--)
            {
                m_segments[currentSegmentIdx].FireRenderFakeGrass();
                m_segments[currentSegmentIdx].OnRender(0, 1, s_zoomTable[currentSegmentIdx - lastDrawnSegmentIdx - 1] * percentOfsegment + s_zoomTable[currentSegmentIdx - lastDrawnSegmentIdx] * (1 - percentOfsegment));
            }


            //grass transition
            for (int j = currentSegmentIdx; j - currentSegmentIdx <= 10; currentSegmentIdx--)
            {
                m_segments[currentSegmentIdx].FireRenderFakeGrass();

                // The grass fraction rises from 0 to 1 over these 11 segments as they get nearer
                // the player.
                m_segments[currentSegmentIdx].OnRenderGrass((j - currentSegmentIdx) / 10.0f);
                m_segments[currentSegmentIdx].OnRender(0, 1, s_zoomTable[currentSegmentIdx - lastDrawnSegmentIdx - 1] * percentOfsegment + s_zoomTable[currentSegmentIdx - lastDrawnSegmentIdx] * (1 - percentOfsegment));

            }

            //render player's grass first
            if ( Tools.WhatIsAProgressBetween(GamePlayState.GetCurrentPlayer().GetCurrentSegment().m_p0.Z, GamePlayState.GetCurrentPlayer().GetCurrentSegment().m_p1.Z, GamePlayState.GetCurrentPlayer().GetPosition().Z) > 0.17f)
            {
                // More than 17% into the segment, full grass and zoom are drawn down to the
                // player's own segment, and the segment behind only has its cars drawn; otherwise
                // that segment is drawn fully too.
                for (; currentSegmentIdx >= lastDrawnSegmentIdx + 1; currentSegmentIdx--)
                {
                    m_segments[currentSegmentIdx].OnRenderGrass();
                    
                    m_segments[currentSegmentIdx].OnRender(0, 1, 1);
                }

                m_segments[currentSegmentIdx].OnFakeRenderCars();
            }
            else
            {
                //render the rest of drawn road with grass
                while (currentSegmentIdx >= lastDrawnSegmentIdx)
                {
                    m_segments[currentSegmentIdx].OnRenderGrass();
                    m_segments[currentSegmentIdx].OnRender(0, 1, 1);
                    currentSegmentIdx--;
                }
            }
        }

        public void AddCarToRoad(Car car)
        {
            // Floor division turns Z -100 into index -1, which lands on segment 0; positions past
            // the end land on the last segment.
            int idx = FindSegmentIdx(car.m_position.Z);
            if (idx < 0)
            {
                m_segments[0].AddCarToSegment(car);
                car.SetCurrentSegmentIdx(0);
                car.SetCurrentSegment(m_segments[0]);
            }
            else if (idx < m_segments.Count)
            {
                m_segments[idx].AddCarToSegment(car);
                car.SetCurrentSegmentIdx(idx);
                car.SetCurrentSegment(m_segments[idx]);
            }
            else
            {
                m_segments[m_segments.Count - 1].AddCarToSegment(car);
                car.SetCurrentSegmentIdx(m_segments.Count - 1);
                car.SetCurrentSegment(m_segments[m_segments.Count - 1]);
            }
        }

        public int GetLength(bool isCareerMode)
        {
            // Outside career mode the visible span is subtracted: 500 segments viewed from 10 to
            // 109 give 401.
            return m_segments.Count - (isCareerMode ? 0 : (lastdrawnSegment - m_lastBaseSegmentIdx));
        }

        public List<BasicSegment> GetSegments()
        {
            return m_segments;
        }

        //get one segment by id
        public BasicSegment GetSegment(int segmentId)
        {
            // Indices past the end return the last segment.
            if( m_segments.Count > segmentId)
            {
                return m_segments[segmentId];
            }

            return m_segments[m_segments.Count - 1];
        }

        public void AddCollectible(MissionCollectible collectible, int segmentId)
        {
            // Segment indices past the end are ignored and nothing is added.
            if(segmentId >= m_segments.Count)
            {
                return;
            }


            BasicSegment segm = m_segments[segmentId];

            // Lane from 0 up to, but not including, the segment's lane count.
            int randomLane = m_rnd.Next(segm.RoadLanes(segm.GetRoadKind()));//random lane

            // Lane 3 of this road kind carries lane decor, so it is swapped for lane 2 or 4 with
            // even odds.
            if(segm.GetRoadKind() == GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_WITH_SEPARATOR && randomLane == 3)
            {
                //lane decor lane, we need a non decor one
                if(m_rnd.Next() % 2 == 0)
                {
                    randomLane = 2;
                }
                else
                {
                    randomLane = 4;
                }
            }

            // The lane's X is added to the animation's own X offset; each listed collectible kind
            // uses its own animation and collision type, and any other kind adds nothing.
            float posX = BasicSegment.GetPositionForLane(segm.GetRoadKind(), randomLane);
            switch(collectible)
            {
                case MissionCollectible.MC_PACKAGES:
                {
                    m_segments[segmentId].AddAnimatedObject(m_packageAnim, new Vector3(m_packageAnim.m_position.X + posX, m_packageAnim.m_position.Y, m_packageAnim.m_position.Z), true, CarCollisionType.ECCT_PACKAGE_COLLECT); 
                    break;
                }
                case MissionCollectible.MC_VHS:
                {
                    m_segments[segmentId].AddAnimatedObject(m_vhsAnim, new Vector3(m_vhsAnim.m_position.X + posX, m_vhsAnim.m_position.Y, m_vhsAnim.m_position.Z), true, CarCollisionType.ECCT_VHS_COLLECT);
                    break;
                }
                case MissionCollectible.MC_DISCS:
                {
                    m_segments[segmentId].AddAnimatedObject(m_dicsAnim, new Vector3(m_dicsAnim.m_position.X + posX, m_dicsAnim.m_position.Y, m_dicsAnim.m_position.Z), true, CarCollisionType.ECCT_DICS_COLLECT);
                    break;
                }
                default:
                {
                    break;
                }
            }
        }

        int FindSegmentIdx(float z)
        {
            // Floor rather than truncation puts a Z just below zero in index -1 instead of 0.
            return (int)Math.Floor((double)(z / s_roadSegmentLength));
        }
    }
}
