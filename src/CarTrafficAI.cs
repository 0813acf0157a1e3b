/*
 * Drives one non-player traffic car by picking lane changes, setting a speed limit and pressing
 * simulated keys on the car. OnUpdate runs the base update first. It counts down a random timer
 * that calls UpdateDecission, and it calls UpdateLimits on every frame. UpdateLimits moves the car
 * with PutCarOnSegmentByIDX when it drifts too far from the player. It then caps speed for slower
 * cars ahead, checks lanes and grass, and turns the result into Left, Right, Down or Up key holds.
 * The turn flags and the steering and brake timers are inherited fields shared between both
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Runtime;
using GameEngine.Engine.input;

namespace GameEngine
{
    class CarTrafficAI : CarBasicAI
    {
        public CarTrafficAI(CarAIType aiType, Car car) : base(aiType, car)
        {
            m_isLaneSizeChange = false;
            m_car = car;
            // Opponent and BOBG cars start out accelerating, while every other AI type starts out
            // cruising.
            if (aiType == CarAIType.ECAT_OPPONENT || aiType == CarAIType.ECAT_BOBG)
                m_aiDecission = CarAIDecission.ECAD_ACCELERATE;
            else
                m_aiDecission = CarAIDecission.ECAD_CRUISE;
            m_aiType = aiType;
            // This is only a starting value, because UpdateLimits resets the limit to max speed at
            // the start of every call before lowering it.
            m_currentSpeedLimit = m_car.GetCarParams().GetMaxSpeed();
        }

        public override void OnUpdate(float dt)
        {
            base.OnUpdate(dt);
            m_timeToNextDecission -= dt;
            if (m_timeToNextDecission <= 0)
            {
                // The next decision comes after 5 to 10 seconds. For example, NextDouble returning
                // 0.3 gives 6.5 seconds.
                m_timeToNextDecission = 5f + (float)(s_rnd.NextDouble() * 5);
                UpdateDecission();
            }
            UpdateLimits();
        }

        protected override void PutCarOnSegmentByIDX(int idx, int laneToAvoid0 = -1, int laneToAvoid1 = -1)
        {
            List<BasicSegment> segments = GamePlayState.GetInstance().GetSegments();
            // An index past the end is pulled back to five segments before the end. For example,
            // with 200 segments a request for 250 becomes 195.
            if (idx >= segments.Count)
                idx = segments.Count - 5;
            List<int> freeLanes = segments[idx].GetFreeLanes(-10, idx, 5);

            // On the first 70 segments, lanes 0 to 3 are never offered. If no free lane is left,
            // nothing below runs and the car stays where it was.
            if (idx < 70)
            {
                freeLanes.Remove(0);
                freeLanes.Remove(1);
                freeLanes.Remove(2);
                freeLanes.Remove(3);
            }

            if (freeLanes.Count > 0)
            {
                m_car.SetLane(freeLanes[s_rnd.Next(freeLanes.Count)], 0);
                // The second lane slot is copied from the first, so the placed car sits wholly in
                // one lane.
                m_car.SetLane(m_car.GetLane(0), 1);
                m_car.m_position.Z = segments[idx].m_p0.Z;
                m_car.m_position.X = BasicSegment.GetPositionForLane(segments[idx].GetRoadKind(), (int)m_car.GetLane(0));
                // The car is detached from its old segment before its index and segment are
                // replaced.
                m_car.RemoveFromCurrentSegment();
                m_car.SetCurrentSegmentIdx(idx);
                m_car.SetCurrentSegment(segments[idx]);
            }
        }

        protected override void UpdateDecission()
        {
            // A positive value means this car is ahead of the player by that many segments.
            int distBetweenCarAndPlayer = m_car.GetCurrentSegmentIdx() - GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx();
            // A lane change is considered only when the car is at least 3 segments ahead, a 70%
            // roll succeeds, and the road kind matches the previous one.
            if (distBetweenCarAndPlayer >= 3 && s_rnd.Next() % 100 < 70 && m_car.GetCurrentSegment().IsRoadKindEqualLasRoadKind())
            {
                m_aiDecission = CarAIDecission.ECAD_CHANGE_LANE;
                m_turnLeft = false;
                m_turnRight = false;
                // A turn lasts between 1 and 1.5 seconds.
                m_turnTimeLeft = 1 + (float)(s_rnd.NextDouble() * 0.5f);
                // The direction is a 50/50 roll. If the chosen side is blocked at the edge lane,
                // the decision stays CHANGE_LANE with no turn flag set.
                if (s_rnd.Next()%100 < 50)
                {
                    if (m_car.GetLane(0) > 0)
                    {
                        m_turnLeft = true;
                    }
                }
                else
                {
                    if (m_car.GetLane(1) < BasicSegment.GetLanesNumber(m_car.GetCurrentSegment().GetRoadKind()) - 1)
                    {
                        m_turnRight = true;
                    }
                }
            }
            else
            {
                m_aiDecission = CarAIDecission.ECAD_CRUISE;
                m_turnLeft = false;
                m_turnRight = false;
            }
        }

        protected override void UpdateLimits()
        {
            int distBetweenCarAndPlayer = m_car.GetCurrentSegmentIdx() - GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx();
            m_currentSpeedLimit = m_car.GetCarParams().GetMaxSpeed();
            // A car indexed past the last segment is given a distance of 90, which forces the
            // far-ahead branch.
            if (m_car.GetCurrentSegmentIdx() >= GamePlayState.GetInstance().GetSegments().Count)
                distBetweenCarAndPlayer = 90;
            if (distBetweenCarAndPlayer > 80)
            {
				// Once the player's career has ended, far-ahead cars are halted instead of being
				// moved back.
				if (GamePlayState.GetCurrentPlayer().GetCarParams().GetCarState() == CarState.ECS_CAREER_END) {
					m_car.GetCarParams ().SetCurrentSpeed (0f);
					m_car.GetCarParams ().SetAcceleration (0f);
				} else {
					// The car is placed on the player's segment. The start and end X and Z are set
					// to its new position, so no earlier lane move carries over.
					m_car.RespanTrafficBehindPlayer();
					PutCarOnSegmentByIDX(GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx());
					m_car.GetCarParams().SetCurrentSpeed(m_currentSpeedLimit);
					m_startX = m_car.m_position.X;
					m_newLaneX = m_car.m_position.X;
					m_aiDecission = CarAIDecission.ECAD_CRUISE;
					m_startZ = m_car.m_position.Z;
					m_endZ = m_car.m_position.Z;
				}
                m_isLaneSizeChange = false;
            }
            else if (distBetweenCarAndPlayer < -1)
            {
                // A car more than one segment behind is moved 70 segments ahead of the player.
                // Because that index is at least 70, lanes 0 to 3 stay available there.
                m_car.RespanTrafficInFrontPlayer();
                PutCarOnSegmentByIDX(GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx() + 70);
                m_car.GetCarParams().SetCurrentSpeed(m_currentSpeedLimit);
                m_startX = m_car.m_position.X;
                m_newLaneX = m_car.m_position.X;
                m_aiDecission = CarAIDecission.ECAD_CRUISE;
                m_startZ = m_car.m_position.Z;
                m_endZ = m_car.m_position.Z;
                m_isLaneSizeChange = false;
            }

            // These lists are static scratch space shared by every traffic car, so they are
            // cleared and refilled on each call.
            s_tmpCars = ListOtherCarNextToMe(10);
            s_tmpCarsInFront.Clear();
            s_tmpCarsNear.Clear();
            foreach (var otherCar in s_tmpCars)
            {
                // A car counts as in front when it is slower, overlaps sideways and is not behind.
                // For example, two cars 2 wide overlap when their X positions differ by at most 4
                // / 1.8 ≈ 2.22.
                if (otherCar.GetCarParams().GetCurrentSpeed() < m_car.GetCarParams().GetCurrentSpeed() &&
                    Math.Abs(otherCar.m_position.X - m_car.m_position.X) <=
                    (otherCar.GetWidth() + m_car.GetWidth()) / 1.8f)
                {
                    if (otherCar.m_position.Z >= m_car.m_position.Z)
                    {
                        s_tmpCarsInFront.Add(otherCar);
                    }
                }

				// Cars more than a lane width aside and within three segment lengths are handed to
				// CanChangeLane as neighbours.
				if ( Math.Abs (otherCar.m_position.X - m_car.m_position.X) > Road.s_laneWidth &&
					Math.Abs (m_car.m_position.Z - otherCar.m_position.Z) <= 3*Road.s_roadSegmentLength) {
					s_tmpCarsNear.Add (otherCar);
				}

                // A car overlapping in the same lane and less than 1.1 segment lengths ahead sets
                // the limit to zero whatever its speed, which triggers braking below.
                if (Math.Abs(otherCar.m_position.X - m_car.m_position.X) <= (otherCar.GetWidth() + m_car.GetWidth()) / 1.8f
                && otherCar.m_position.Z - m_car.m_position.Z <= Road.s_roadSegmentLength*1.1f && otherCar.m_position.Z >= m_car.m_position.Z)
                {
                    m_currentSpeedLimit = 0.0f;
                }
            }

            // All flags are reset before CanChangeLane and HowToAvoidGrass set them through ref,
            // so no result leaks from the previous frame.
            canTurnLeft = true;
            canTurnRight = true;
            grassNearOnLeft = false;
            grassNearOnRight = false;
            grassTurnLeft = false;
            grassTurnRight = false;

            //sprawdzanie zakrzywienia drogi zeby wyjechac na droge wprost
            List<BasicSegment> segments = GamePlayState.GetInstance().GetSegments();
            int idx = 0;
            m_car.GetCurrentSegment().CanChangeLane(m_car, s_tmpCarsNear, ref canTurnLeft, ref canTurnRight, ref grassNearOnLeft,
                ref grassNearOnRight, 1f);
            // Looks ahead up to 10 segments, clamped to the last index, and the loop stops before
            // toCheck. For example, on segment 195 of 200, segments 195 to 198 are checked.
            int toCheck = (m_car.GetCurrentSegmentIdx() + 10) > segments.Count - 1
                ? segments.Count - 1
                : m_car.GetCurrentSegmentIdx() + 10;
            idx = m_car.GetCurrentSegmentIdx();
            while (idx < toCheck)
            {
                segments[idx].HowToAvoidGrass(m_car, ref grassTurnLeft, ref grassTurnRight, Road.s_halfLaneWidth * 1.25f);
                idx++;
            }

            if (s_tmpCarsInFront.Count > 0)
            {
                if (canTurnLeft && !grassNearOnLeft && !grassTurnRight && m_rightTimeLeft > 0)
                {
                    m_turnLeft = true;
                }

			if (canTurnRight && !grassNearOnRight && !grassTurnLeft && m_leftTimeLeft > 0) {
					m_turnRight = true;
				}

				// The limit drops to the slowest in-front car's speed, and a stopped car always
				// sets it to zero.
				foreach ( var otherCar in s_tmpCarsInFront ) {
					if ( ( m_currentSpeedLimit > otherCar.GetCarParams().GetCurrentSpeed () ) || (otherCar.GetCarParams ().GetCurrentSpeed () == 0f )) {
						m_currentSpeedLimit = otherCar.GetCarParams().GetCurrentSpeed();
					}
				}

            }

            // Grass avoidance overrides any earlier turn choice. Because the left check runs
            // second, it wins when both grass flags are set.
            if (grassTurnRight)
            {
                m_turnLeft = false;
                m_turnRight = true;
                m_leftTimeLeft = 0f;
                m_rightTimeLeft = 0.25f;
            }
            if (grassTurnLeft)
            {
                m_turnLeft = true;
                m_turnRight = false;
                m_leftTimeLeft = 0.25f;
                m_rightTimeLeft = 0f;
            }

            // A zero timer is raised to 0.125 so the key hold continues briefly after the flag
            // clears.
            if (m_turnLeft || m_leftTimeLeft > 0)
            {
                if (m_leftTimeLeft == 0)
                {
                    m_leftTimeLeft = 0.125f;
                }
                m_car.OnKeyHold(InputManager.KEYBOARD_NAVIGATION.Left);
            }
            if (m_turnRight || m_rightTimeLeft > 0)
            {
                if (m_rightTimeLeft == 0)
                {
                    m_rightTimeLeft = 0.125f;
                }
                m_car.OnKeyHold(InputManager.KEYBOARD_NAVIGATION.Right);
            }

            //nie mozemy twardo zwiekszyc lub zmiejszyc do 11.11, bo metoda bierze pod uwage fizyke czyli sila grawitacji itd.
            //czyli jak jedziemy 11.12 i chcemy zmienic na 11.11 to auto wyhamuje a nie bedzie 11.11.
            //ponadto obok siebie mogą pojawiac się autka jadace wolnomwiej i wtedy przypadek, gdy jedziemy do tylu damy jadac wolniej
            //wiec ustalimy wartosc procentowa dla granic przejscia
            if (m_car.GetCarParams().GetCurrentSpeed() * 0.9f > m_currentSpeedLimit || m_currentSpeedLimit == 0f || m_breakTimeLeft > 0)
            {
                // Braking starts when 90% of the speed is above the limit. For example, at speed
                // 20 a limit of 17 brakes because 18 > 17, while a limit of 19 neither brakes nor
                // accelerates. Each brake lasts at least 0.6 seconds.
                if (m_breakTimeLeft == 0)
                    m_breakTimeLeft = 0.6f;
                m_car.OnKeyHold(InputManager.KEYBOARD_NAVIGATION.Down);
            }
            else if (m_car.GetCarParams().GetCurrentSpeed() <= m_currentSpeedLimit && m_car.GetCarParams().GetCurrentSpeed() <= m_car.GetCarParams().GetMaxSpeed())
            {
                // The car accelerates only when it is at or below both its limit and its max
                // speed.
                m_car.OnKeyHold(InputManager.KEYBOARD_NAVIGATION.Up);
            }
        }

    }
}
