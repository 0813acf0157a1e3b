using System;
using System.Collections.Generic;
using GameEngine.Racer;

namespace GameEngine
{
    /// <summary>
    /// Shared state and checks of the computer drivers. Each frame Car.OnUpdateAi calls OnUpdate:
    /// the base counts down the key-hold timers and glides the car into its new lane while the road
    /// changes width; the subclasses then decide, set limits and steer by holding keys on the car.
    /// </summary>
    abstract class CarBasicAI
    {
        /// <summary>
        /// Shared by every AI. The lists are scratch space refilled by each AI on its own update.
        /// </summary>
        protected static Random s_rnd = new Random();
        protected static List<Car> s_tmpCars = new List<Car>();
        protected static List<Car> s_tmpCarsInFront = new List<Car>();
        protected static List<Car> s_tmpCarsNear = new List<Car>();
        private static List<Car> s_carsNextToMe = new List<Car>();

        protected Car m_car;
        protected CarAIType m_aiType;
        protected CarAIDecission m_aiDecission;

        protected bool m_turnLeft;
        protected bool m_turnRight;
        /// <summary>
        /// Key-hold timers, counted down to exactly 0 here; the subclasses start a hold only when a
        /// timer reads 0.
        /// </summary>
        protected float m_turnTimeLeft;
        protected float m_leftTimeLeft;
        protected float m_rightTimeLeft;
        protected float m_breakTimeLeft;
        protected float m_breakTime = 0.6f;
        protected float m_timeToNextDecission;
        protected float m_currentSpeedLimit;
        protected int m_keepDistanceToPlayer;

        /// <summary>
        /// Lane glide while the road changes width: X eases from m_startX to m_newLaneX as Z runs
        /// from m_startZ to m_endZ. A respawn sets start and end to the car's own position.
        /// </summary>
        protected bool m_isLaneSizeChange;
        protected float m_startX;
        protected float m_startZ;
        protected float m_endZ;
        protected float m_newLaneX;

        public bool canTurnLeft;
        public bool canTurnRight;
        public bool grassNearOnLeft;
        public bool grassNearOnRight;
        public bool grassTurnLeft;
        public bool grassTurnRight;

        public CarBasicAI(CarAIType aiType, Car car)
        {
            m_aiType = aiType;
            m_car = car;
        }

        public CarAIType GetAiType()
        {
            return m_aiType;
        }

        public virtual void OnUpdate(float dt)
        {
            m_leftTimeLeft = Math.Max(0f, m_leftTimeLeft - dt);
            m_rightTimeLeft = Math.Max(0f, m_rightTimeLeft - dt);
            m_breakTimeLeft = Math.Max(0f, m_breakTimeLeft - dt);
            if (m_aiType != CarAIType.ECAT_POLICE)
            {
                // Police runs this countdown itself.
                m_turnTimeLeft -= dt;
                if (m_turnTimeLeft <= 0f)
                {
                    m_turnLeft = false;
                    m_turnRight = false;
                }
            }

            BasicSegment segment = m_car.GetCurrentSegment();
            if (segment == null)
            {
                return;
            }

            // Entering the first step of a width change: the lane under the car on the old road is
            // mapped onto the new road and the car glides there over the whole ramp.
            if (!m_isLaneSizeChange && !segment.IsRoadKindEqualLasRoadKind() && segment.GetIntermediateStep() == 1)
            {
                int oldLane = (int)Math.Round(BasicSegment.DetermineLanesForX(m_car.m_position.X, segment.GetLastRoadKind())[0]);
                oldLane = Math.Max(0, Math.Min(oldLane, BasicSegment.GetLanesNumber(segment.GetLastRoadKind()) - 1));
                int newLane = BasicSegment.GetLaneTransition(segment.GetLastRoadKind(), segment.GetRoadKind(), oldLane);

                m_startX = m_car.m_position.X;
                m_newLaneX = BasicSegment.GetPositionForLane(segment.GetRoadKind(), newLane);
                m_startZ = m_car.m_position.Z;
                m_endZ = segment.m_p0.Z + Defines.ROAD_TOTAL_STEPS_WHILE_WIDTH_CHANGE * Road.s_roadSegmentLength;
                m_isLaneSizeChange = true;
            }

            if (m_isLaneSizeChange)
            {
                // A respawn that moved the car off the ramp just ends the glide.
                if (m_car.m_position.Z < m_startZ || m_car.m_position.Z >= m_endZ + Road.s_roadSegmentLength)
                {
                    m_isLaneSizeChange = false;
                }
                else if (m_car.m_position.Z >= m_endZ)
                {
                    m_car.m_position.X = m_newLaneX;
                    m_isLaneSizeChange = false;
                }
                else
                {
                    m_car.m_position.X = m_startX + (m_newLaneX - m_startX) * Engine.Tools.SmootherStep(0, 1, (m_car.m_position.Z - m_startZ) / (m_endZ - m_startZ));
                }
            }
        }

        protected virtual void UpdateDecission()
        {
        }

        protected virtual void UpdateLimits()
        {
        }

        protected virtual void PutCarOnSegmentByIDX(int idx, int laneToAvoid0 = -1, int laneToAvoid1 = -1)
        {
        }

        /// <summary>
        /// Distance in metres from the player's segment to this car's segment (negative behind).
        /// </summary>
        public virtual int GetDistanceToPlayer()
        {
            return (int)((m_car.GetCurrentSegmentIdx() - GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx()) * Road.s_roadSegmentLength / Defines.PIXELS_PER_METER);
        }

        /// <summary>
        /// The other cars on the segments from segmentsRange behind to segmentsRange ahead of this
        /// car. The returned list is shared and refilled by the next call.
        /// </summary>
        protected List<Car> ListOtherCarNextToMe(int segmentsRange)
        {
            s_carsNextToMe.Clear();
            List<BasicSegment> segments = GamePlayState.GetInstance().GetSegments();
            int first = Math.Max(0, m_car.GetCurrentSegmentIdx() - segmentsRange);
            int last = Math.Min(segments.Count - 1, m_car.GetCurrentSegmentIdx() + segmentsRange);
            for (int i = first; i <= last; i++)
            {
                foreach (Car car in segments[i].GetCarsList())
                {
                    if (car != m_car && !s_carsNextToMe.Contains(car))
                    {
                        s_carsNextToMe.Add(car);
                    }
                }
            }
            return s_carsNextToMe;
        }

        /// <summary>
        /// Called while the car stands on the median of a divided road: steer off it for a quarter
        /// of a second. correction 1 sends the car left, -1 right; 0 sends it toward the side
        /// given by toRight, or away from the centre line.
        /// </summary>
        public void LeaveGrass(bool toRight, int correction)
        {
            bool right = correction < 0 || (correction == 0 && (toRight || m_car.m_position.X > 0f));
            m_turnLeft = !right;
            m_turnRight = right;
            m_leftTimeLeft = right ? 0f : 0.25f;
            m_rightTimeLeft = right ? 0.25f : 0f;
        }
    }
}
