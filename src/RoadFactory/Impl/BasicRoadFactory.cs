using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using GameEngine.Racer;
using GameEngine.Racer.Level;
using GameEngine.Racer.RoadFactory;

namespace GameEngine.RoadFactory.Impl
{
    /// <summary>
    /// Builds the race road from the level data: a seven-lane start grid, then sections of
    /// straights and curves with hills, waves and lane-count changes as the level's
    /// probabilities say, roadside props from the theme, and a finish line followed by road to
    /// brake on. Time attack has no finish: the road ends in a fork, and each branch choice lays
    /// the chosen branch with a long curve that carries the theme change, then more road and the
    /// next fork are generated as the player drives.
    /// </summary>
    class BasicRoadFactory : RoadFactory
    {
        /// <summary>
        /// Segments after the finish line, enough to stop on and to fill the view.
        /// </summary>
        private const int END_LENGTH = 100;
        /// <summary>
        /// Split road past the branch decision; it is relaid once a branch is chosen, so it only
        /// has to fill the view until then.
        /// </summary>
        private const int FORK_TAIL_LENGTH = 100;
        private const int BRANCH_DRIFT_LENGTH = 40;
        /// <summary>
        /// Segments from the branch decision to where the turn counts and its extra time arrives:
        /// the 80 that GamePlayState allows past a fork's 70 (m_distanceRealMax).
        /// </summary>
        private const int TURN_COUNT_LENGTH = 80;
        /// <summary>
        /// Curve per segment for each step of curve strength, and the transition curve's length per
        /// step; long enough that the incoming background has slid fully in by its end.
        /// </summary>
        private const float CURVE_STEP = 4.0f;
        private const int TRANSITION_CURVE_STEP = 80;
        private const float HILL_STEP = 500.0f;
        private const float WAVE_STEP = 150.0f;

        private RoadParameters m_params;
        private LevelData m_levelData;
        private FanciesContainer m_fancies;
        private Random m_rnd;
        private List<BasicSegment> m_segments = new List<BasicSegment>();
        private Road m_road;
        private int m_startLength;
        private int m_endLength;
        /// <summary>
        /// Kind and height at the end of the last segment built.
        /// </summary>
        private GamePlayState.EnumSegmentKind m_kind = GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7;
        private float m_height;
        /// <summary>
        /// First segment after the branch decision of the last fork, and the height there.
        /// </summary>
        private int m_forkIdx;
        private float m_forkHeight;
        private GamePlayState.EnumSegmentScheme m_theme;
        private int m_forks;
        private int m_rightTurns;
        private int m_fanciesCountdown;

        public BasicRoadFactory(RoadParameters parameters)
        {
            m_params = parameters;
            m_levelData = parameters.GetLevelData();
            m_fancies = parameters.GetFanciesContainer();
            m_rnd = new Random(parameters.GetSeed());
            m_theme = m_levelData.GetSegmentScheme();

            BasicSegment.CreateCommonGfx(m_theme);

            m_startLength = Road.s_startingSectionLength;
            AddRoad(m_startLength, GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7, 0.0f, EnumHillDirection.EHD_NONE, 0.0f, false);
            if (parameters.GetAddStart())
            {
                for (int i = 2; i < m_startLength; i++)
                {
                    AddSpectators(m_segments[i], i);
                }
            }

            if (parameters.GetGameMode() == GamePlayState.EnumGameMode.EGM_TIME_ATTACK)
            {
                GenerateTimeAttackRoad((int)Defines.ROAD_CHANGE_THEME_BASIC, true);
            }
            else
            {
                while (m_segments.Count - m_startLength < m_levelData.GetNumberOfSegments())
                {
                    AddSection();
                }
                AddFinish();
            }

            m_road = new Road(m_segments);
        }

        public Road GetRoad()
        {
            return m_road;
        }

        public int GetStartLength()
        {
            return m_startLength;
        }

        public int GetEndLength()
        {
            return m_endLength;
        }

        /// <summary>
        /// Segments between the start grid and the finish line.
        /// </summary>
        public int GetRealLength()
        {
            return m_segments.Count - m_startLength - m_endLength;
        }

        public int GetNextTheme()
        {
            return (int)m_theme;
        }

        /// <summary>
        /// Appends at least segmentsCount segments of level road, then a fork when addFork is set.
        /// Returns how many segments were added.
        /// </summary>
        public int GenerateTimeAttackRoad(int segmentsCount, bool addFork)
        {
            int count = m_segments.Count;
            while (m_segments.Count - count < segmentsCount)
            {
                AddSection();
            }
            if (addFork)
            {
                AddFork();
            }
            return m_segments.Count - count;
        }

        /// <summary>
        /// Called when the player picks a branch of the last fork. The road past the decision is
        /// relaid as the chosen branch: the other branch drifts away and disappears while a curve of
        /// the given strength (1..4) and length (in steps of TRANSITION_CURVE_STEP segments) turns
        /// the road the chosen way, with the given hill height. The next theme is picked here; its
        /// background change starts on the curve, and the turn is counted TURN_COUNT_LENGTH segments
        /// past the decision while the curve goes on until the background has slid in.
        /// </summary>
        public void AddTransitionCurve(int curveStrength, int curveLength, float hill, EnumCurveDirection direction)
        {
            // The profile's map grid gives the theme of each branch: column = forks taken, row =
            // right turns among them, as InkTimeAttackMap draws the runs.
            bool left = direction == EnumCurveDirection.ECD_LEFT;
            m_theme = (GamePlayState.EnumSegmentScheme)(left ? Globals.s_saveGame.GetNextLeft(m_forks, m_rightTurns) : Globals.s_saveGame.GetNextRight(m_forks, m_rightTurns));
            m_forks++;
            m_rightTurns += left ? 0 : 1;
            m_fancies.SetFancies(m_theme);

            m_segments.RemoveRange(m_forkIdx, m_segments.Count - m_forkIdx);
            m_kind = GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_SPLIT;
            m_height = m_forkHeight;

            GamePlayState.EnumSegmentKind branch = direction == EnumCurveDirection.ECD_LEFT ? GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_LEFT : GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_RIGHT;
            AddRoad(BRANCH_DRIFT_LENGTH, branch, 0.0f, EnumHillDirection.EHD_NONE, 0.0f);
            for (int i = m_forkIdx, step = 0; i < m_segments.Count; i++, step++)
            {
                // The leaving branch moves out by up to three half widths, quadratically.
                m_segments[i].SetTurnStep(3.0f * step * step / (BRANCH_DRIFT_LENGTH * BRANCH_DRIFT_LENGTH));
                m_segments[i].SetNextTurnStep(3.0f * (step + 1) * (step + 1) / (BRANCH_DRIFT_LENGTH * BRANCH_DRIFT_LENGTH));
            }

            int curveStart = m_segments.Count;
            float curve = curveStrength * CURVE_STEP * (direction == EnumCurveDirection.ECD_LEFT ? -1.0f : 1.0f);
            AddRoad(curveLength * TRANSITION_CURVE_STEP, branch, curve, hill > 0 ? EnumHillDirection.EHD_UPHILL : (hill < 0 ? EnumHillDirection.EHD_DOWNHILL : EnumHillDirection.EHD_NONE), Math.Abs(hill));
            for (int i = curveStart; i < m_segments.Count; i++)
            {
                m_segments[i].SetTurnStep(-1.0f);
                m_segments[i].SetNextTurnStep(-1.0f);
            }

            m_segments[curveStart].SetStartOfANewRoadKind(direction == EnumCurveDirection.ECD_LEFT ? GamePlayState.EnumRoadKind.ERK_LEFT_CHANGE_BG : GamePlayState.EnumRoadKind.ERK_RIGHT_CHANGE_BG);
            m_segments[m_forkIdx + TURN_COUNT_LENGTH].SetStartOfANewRoadKind(GamePlayState.EnumRoadKind.ERK_CHANGE_END);
        }

        /// <summary>
        /// One straight or curve of the level's length and strength, possibly on a new lane count,
        /// with a hill or waves.
        /// </summary>
        private void AddSection()
        {
            int length;
            float curve = 0.0f;
            if (m_rnd.Next(100) < m_levelData.GetCurvesProb())
            {
                length = m_levelData.GetCurveLenght() * 25 + m_rnd.Next(25);
                curve = m_levelData.GetCurveStrength() * CURVE_STEP * (0.6f + 0.4f * (float)m_rnd.NextDouble()) * (m_rnd.Next(2) == 0 ? -1.0f : 1.0f);
            }
            else
            {
                length = m_levelData.GetStraightLength() * 20 + m_rnd.Next(20);
            }

            // Split branches never go on: the road after a fork always takes a level lane count.
            GamePlayState.EnumSegmentKind kind = m_kind;
            if (m_segments.Count <= m_startLength || m_kind == GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_LEFT || m_kind == GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_RIGHT || m_rnd.Next(100) < 35)
            {
                kind = PickLanes();
            }

            EnumHillDirection hill = EnumHillDirection.EHD_NONE;
            float amplitude = 0.0f;
            if (m_rnd.Next(100) < m_levelData.GetHillsProb())
            {
                amplitude = m_levelData.GetHillsMaxStrength() * HILL_STEP * (0.5f + 0.5f * (float)m_rnd.NextDouble());
                // Heights drift back toward 0 once they have gone far from it.
                if (Math.Abs(m_height) > 2 * amplitude)
                {
                    hill = m_height > 0 ? EnumHillDirection.EHD_DOWNHILL : EnumHillDirection.EHD_UPHILL;
                }
                else
                {
                    hill = m_rnd.Next(2) == 0 ? EnumHillDirection.EHD_DOWNHILL : EnumHillDirection.EHD_UPHILL;
                }
            }
            else if (m_rnd.Next(100) < m_levelData.GetWaveProb())
            {
                hill = EnumHillDirection.EHD_WAVE;
                amplitude = m_levelData.GetWaveStrength() * WAVE_STEP;
            }

            AddRoad(length, kind, curve, hill, amplitude);
        }

        /// <summary>
        /// A road kind drawn by the level's lane-count probabilities; five lanes if it gives none.
        /// </summary>
        private GamePlayState.EnumSegmentKind PickLanes()
        {
            int[] probs = { m_levelData.GetStraight3Prob(), m_levelData.GetStraight4Prob(), m_levelData.GetStraight5Prob(), m_levelData.GetStraight5SplitProb(), m_levelData.GetStraight7Prob(), m_levelData.GetStraight7SplitProb() };
            GamePlayState.EnumSegmentKind[] kinds = { GamePlayState.EnumSegmentKind.ESK_STRAIGHT_3, GamePlayState.EnumSegmentKind.ESK_STRAIGHT_4, GamePlayState.EnumSegmentKind.ESK_STRAIGHT_5, GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_NO_BUSH, GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7, GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_WITH_SEPARATOR };
            int total = 0;
            foreach (int p in probs)
            {
                total += Math.Max(0, p);
            }
            if (total == 0)
            {
                return GamePlayState.EnumSegmentKind.ESK_STRAIGHT_5;
            }
            int pick = m_rnd.Next(total);
            for (int i = 0; i < probs.Length; i++)
            {
                pick -= Math.Max(0, probs[i]);
                if (pick < 0)
                {
                    return kinds[i];
                }
            }
            return kinds[kinds.Length - 1];
        }

        /// <summary>
        /// Appends count segments of the given kind. A change of kind starts with the width ramp of
        /// ROAD_TOTAL_STEPS_WHILE_WIDTH_CHANGE intermediate segments. The curve eases in and out over
        /// the first and last sixth; uphill and downhill end amplitude higher or lower, waves rise
        /// and fall back about every 20 segments.
        /// </summary>
        private void AddRoad(int count, GamePlayState.EnumSegmentKind kind, float curve, EnumHillDirection hill, float amplitude, bool withFancies = true)
        {
            int rampLength = (int)Defines.ROAD_TOTAL_STEPS_WHILE_WIDTH_CHANGE;
            int step = kind == m_kind ? rampLength + 1 : 1;
            if (kind != m_kind)
            {
                count = Math.Max(count, rampLength);
            }
            float baseHeight = m_height;
            int waves = Math.Max(1, count / 20);
            float ease = Math.Max(1.0f, count / 6.0f);

            for (int i = 0; i < count; i++, step++)
            {
                int idx = m_segments.Count;
                BasicSegment segment = step <= rampLength ? new BasicSegment(kind, m_kind, idx % 2, 0, step) : new BasicSegment(kind, kind, idx % 2, 0, -1);

                float t = (i + 1) / (float)count;
                float height = baseHeight;
                switch (hill)
                {
                    case EnumHillDirection.EHD_UPHILL:
                        height += amplitude * (1.0f - (float)Math.Cos(Math.PI * t)) / 2.0f;
                        break;
                    case EnumHillDirection.EHD_DOWNHILL:
                        height -= amplitude * (1.0f - (float)Math.Cos(Math.PI * t)) / 2.0f;
                        break;
                    case EnumHillDirection.EHD_WAVE:
                        height += amplitude * (1.0f - (float)Math.Cos(2.0 * Math.PI * waves * t)) / 2.0f;
                        break;
                }

                segment.m_p0 = new Vector3(0, m_height, idx * Road.s_roadSegmentLength);
                segment.m_p1 = new Vector3(0, height, (idx + 1) * Road.s_roadSegmentLength);
                segment.SetCurve(curve * Math.Min(1.0f, Math.Min(i + 1, count - i) / ease));
                m_segments.Add(segment);
                m_height = height;

                if (withFancies)
                {
                    AddFancies(segment);
                }
            }
            m_kind = kind;
        }

        /// <summary>
        /// Every FANCIES_COUNTER to FANCIES_MAX_COUNTER segments a random row of the theme's props
        /// goes on each side of the road.
        /// </summary>
        private void AddFancies(BasicSegment segment)
        {
            if (--m_fanciesCountdown > 0)
            {
                return;
            }
            m_fanciesCountdown = m_rnd.Next(Defines.FANCIES_COUNTER, Defines.FANCIES_MAX_COUNTER + 1);

            if (m_fancies.GetSeqLeftLength() > 0)
            {
                foreach (AnimObject fancy in m_fancies.GetSeqLeft(m_rnd.Next(m_fancies.GetSeqLeftLength())).m_animObjects)
                {
                    segment.AddAnimatedObject(fancy, new Vector3(fancy.m_position.X, 0, 0));
                }
            }
            if (m_fancies.GetSeqRightLength() > 0)
            {
                foreach (AnimObject fancy in m_fancies.GetSeqRight(m_rnd.Next(m_fancies.GetSeqRightLength())).m_animObjects)
                {
                    segment.AddAnimatedObject(fancy, new Vector3(fancy.m_position.X, 0, 0));
                }
            }
        }

        /// <summary>
        /// Two rows of spectators on both sides of the road, the variants alternating by segment.
        /// </summary>
        private void AddSpectators(BasicSegment segment, int idx)
        {
            AnimObject front = m_fancies.GetAnimbject(idx % 2 == 0 ? "people_01_l1" : "people_02_l1");
            AnimObject back = m_fancies.GetAnimbject(idx % 2 == 0 ? "people_01_l2" : "people_02_l2");
            float backOffset = 1.0f + front.GetCollisionRects()[0].Width * front.GetAnimScale();

            segment.AddAnimatedObject(front, new Vector3(-1.0f, 0, 0));
            segment.AddAnimatedObject(back, new Vector3(-backOffset, 0, 0));
            segment.AddAnimatedObject(front, new Vector3(1.0f, 0, 0));
            segment.AddAnimatedObject(back, new Vector3(backOffset, 0, 0));
        }

        /// <summary>
        /// The finish line across the road, then straight road to brake on. The player finishes at
        /// the line; rivals stop at the second, delayed line just behind it.
        /// </summary>
        private void AddFinish()
        {
            m_endLength = END_LENGTH;
            int finishIdx = m_segments.Count;
            AddRoad(m_endLength, m_kind, 0.0f, EnumHillDirection.EHD_NONE, 0.0f, false);

            AnimObject finishLine = m_fancies.GetAnimbject("finish_line");
            m_segments[finishIdx].AddAnimatedObject(finishLine, new Vector3(0, 0, 0), true, CarCollisionType.ECCT_FINISH_LINE);
            m_segments[finishIdx].AddAnimatedObject(finishLine, new Vector3(0, 0, 0.9f), true, CarCollisionType.ECCT_FINISH_LINE_DELAYED);

            if (m_params.GetAddEnd())
            {
                for (int i = finishIdx + 1; i < finishIdx + m_startLength; i++)
                {
                    AddSpectators(m_segments[i], i);
                }
            }
        }

        /// <summary>
        /// The road widens to the divided seven lanes and splits in two. On the last split segment
        /// before the tail the player's side picks the branch (GamePlayState.AddTurnLeft/Right),
        /// which relays the tail through AddTransitionCurve.
        /// </summary>
        private void AddFork()
        {
            AddRoad(40, GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_WITH_SEPARATOR, 0.0f, EnumHillDirection.EHD_NONE, 0.0f);
            AddRoad(30, GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_SPLIT, 0.0f, EnumHillDirection.EHD_NONE, 0.0f);
            m_segments[m_segments.Count - 1].SetStartOfANewRoadKind(GamePlayState.EnumRoadKind.ERK_SPLIT_FINAL);

            m_forkIdx = m_segments.Count;
            m_forkHeight = m_height;
            AddRoad(FORK_TAIL_LENGTH, GamePlayState.EnumSegmentKind.ESK_STRAIGHT_7_SPLIT, 0.0f, EnumHillDirection.EHD_NONE, 0.0f);
        }
    }
}
