using System;
using System.Collections.Generic;
using System.Linq;
using GameEngine.Engine;
using GameEngine.Engine.input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameEngine
{
    /// <summary>
    /// Rival car driver: it picks lane changes on a timer and each frame sets a speed limit, dodges
    /// traffic and grass, then presses the keys.
    /// </summary>
    internal class CarCompetitorAI : CarBasicAI
    {
        private int m_avoidingType;
        private int m_agressionDistance;
        private TurnDirection m_lastTurnDirection;

        public CarCompetitorAI(CarAIType aiType, Car car, int keepDistanceToPlayer): base(aiType, car)
        {
            // Per-car random values vary rivals: braking hold 0.6 to 0.8 s, avoidance style 1 or
            // 2, aggression distance 0 to 4 segments.
            m_breakTime = 0.6f + (float) s_rnd.NextDouble() * 0.2f;
            m_avoidingType = 1 + s_rnd.Next() % 2; //1 or 2
            m_agressionDistance = s_rnd.Next() % 5;//0 to 4
            // A higher keepDistanceToPlayer argument gives a smaller stored value, e.g. 2 gives 3.
            m_keepDistanceToPlayer = 5 - keepDistanceToPlayer;
            m_isLaneSizeChange = false;
            m_car = car;
            m_breakTimeLeft = 0;
            if (aiType == CarAIType.ECAT_OPPONENT || aiType == CarAIType.ECAT_BOBG)
            {
                m_aiDecission = CarAIDecission.ECAD_ACCELERATE;
            } 
            else
            {
                m_aiDecission = CarAIDecission.ECAD_CRUISE;
            }

            m_aiType = aiType;
            m_currentSpeedLimit = m_car.GetCarParams().GetMaxSpeed();
        }

        public override void OnUpdate(float dt)
        {
            base.OnUpdate(dt);

            m_timeToNextDecission -= dt;
            
            if (m_timeToNextDecission <= 0)
            {
                // A new decision comes every 4 to 6 seconds.
                m_timeToNextDecission = 4 + (float) (s_rnd.NextDouble() * 2);
                UpdateDecission();
            }

            if (m_car.GetCarParams().GetCarState() != CarState.ECS_BEFORE_START && m_car.GetCarParams().GetCarState() != CarState.ECS_TIRE_BURN)
            {
                UpdateLimits();
            }
            else
            {
                // Before the start and during tyre burn the car only holds throttle; the delay
                // counts down only while burning.
                if (m_car.GetCarParams().GetTyreburnDelay() > 0)
                {
                    m_car.OnKeyHold(InputManager.KEYBOARD_NAVIGATION.Up);
                    if (m_car.GetCarParams().GetCarState() == CarState.ECS_TIRE_BURN)
                    {
                        m_car.GetCarParams().SetTyreburnDelay(m_car.GetCarParams().GetTyreburnDelay() - dt);
                    }
                }
            }
        }

        protected override void PutCarOnSegmentByIDX(int idx, int laneToAvoid0 = -1, int laneToAvoid1 = -1)
        {
            List<BasicSegment> segments = GamePlayState.GetInstance().GetSegments();
            
            // The first 20 segments drop lanes 3 to 6, so respawns near the start go only to the
            // remaining lanes.
            List<int> freeLanes = segments[idx].GetFreeLanes(-10, -1, 0);
            if (idx < 20)
            {
                freeLanes.Remove(3);
                freeLanes.Remove(4);
                freeLanes.Remove(5);
                freeLanes.Remove(6);
            }

            // Only the first avoid lane is checked; the second is removed even when it is -1,
            // which no lane matches.
            if (laneToAvoid0 != -1)
            {
                freeLanes.Remove(laneToAvoid0);
                freeLanes.Remove(laneToAvoid1);
            }

            // With no free lane the car stays where it is.
            if (freeLanes.Count > 0)
            {
                //finally put the car somewhere
                m_car.SetLane(freeLanes[s_rnd.Next(freeLanes.Count)], 0);
                // Both lane slots are set to one lane, so the car does not start mid lane change.
                m_car.SetLane(m_car.GetLane(0), 1);//set both to match on put to the segment

                m_car.m_position.Z = segments[idx].m_p0.Z;
                //because of some incorrect lane that is possible to get, we need to get new coordinate anyway
                m_car.m_position.X = BasicSegment.GetPositionForLane(segments[idx].GetRoadKind(), (int)m_car.GetLane(0));

                //release from current segment
                m_car.RemoveFromCurrentSegment();

                //put to a new segment
                m_car.SetCurrentSegmentIdx(idx);
                m_car.SetCurrentSegment(segments[idx]);
            }
        }

        protected override void UpdateDecission()
        {
            // Only cars at least m_agressionDistance segments ahead of the player may change
            // lanes, half the time, and only where the road kind matches the previous one.
            if(m_car.GetCurrentSegmentIdx() - GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx() >= m_agressionDistance
               && s_rnd.Next() % 100 < 50
               && m_car.GetCurrentSegment().IsRoadKindEqualLasRoadKind())
            {
                //do something fancy
                m_aiDecission = CarAIDecission.ECAD_CHANGE_LANE;
                m_turnLeft = false;
                m_turnRight = false;
                m_turnTimeLeft = 1.0f + (float)(s_rnd.NextDouble() * 0.5);
                if (s_rnd.Next() % 100 < 50)
                {
                    //left
                    if (m_car.GetLane(0) > 0)
                    {
                        m_turnLeft = true;
                    }
                }
                else
                {
                    //right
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
            //we can speed

            int segmentDiff = m_car.GetCurrentSegmentIdx() - GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx();
            if (segmentDiff < 0)
            {
                //if we are after the player
                m_currentSpeedLimit = m_car.GetCarParams().GetMaxSpeed() * (1.0f + 0.45f * (m_car.GetCarParams().GetAccelerationBoostTime() / 7.0f));
                
                // An opponent 2 to 3 segments behind is moved to a lane other than the player's;
                // its Z is restored, so only the lane changes.
                if (m_aiType == CarAIType.ECAT_OPPONENT && segmentDiff >= -3 && segmentDiff < -1)
                {
                    float tempZ = m_car.m_position.Z;
                    PutCarOnSegmentByIDX(m_car.GetCurrentSegmentIdx(), (int)GamePlayState.GetCurrentPlayer().GetLane(0), (int)GamePlayState.GetCurrentPlayer().GetLane(1));
                    // PutCarOnSegmentByIDX snaps Z to the segment start; restoring it keeps the
                    // car from jumping.
                    m_car.m_position.Z = tempZ;
                    
                }

                if (segmentDiff < -30)
                {
                    m_currentSpeedLimit *= 0.9f;
                }
            }
            else
            {
                //we are before the player... but not too near (for overtaking tactics)
                m_currentSpeedLimit = m_car.GetCarParams().GetMinSpeed() * (1.0f + 0.45f * (m_car.GetCarParams().GetAccelerationBoostTime() / 5.0f));
            }

            //the cars behind too far may be respawned; they should keep the distance from the player (do not you think, pal?)
            if (segmentDiff < - 15 && m_car.GetCollisionTimer() > 0)
            {
                //it should be rarely respawned; possible only when blocked or hit
                PutCarOnSegmentByIDX(GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx() - 15, -1, -1);
                m_car.RespanTrafficBehindPlayer();
                m_car.GetCarParams().SetCurrentSpeed(m_car.GetCarParams().GetMaxSpeed());
            }

            if (m_car.GetCurrentSegmentIdx() >= GamePlayState.GetInstance().GetSegments().Count)
            {
                segmentDiff = 90; //some random number - to prevent manipulating this car on last segment remaining
            }

            // At career end rivals stop at once.
            if (GamePlayState.GetCurrentPlayer().GetCarParams().GetCarState() == CarState.ECS_CAREER_END)
            {
                m_car.GetCarParams().SetCurrentSpeed(0);
                m_car.GetCarParams().SetAcceleration(0);
            }

            s_tmpCars = ListOtherCarNextToMe(10);
            s_tmpCarsInFront.Clear();
            s_tmpCarsNear.Clear();
            Car tmpCar = null;

            //can turn left/right, grass
            int i = 0;
            for (i = 0; i < s_tmpCars.Count; i++)
            {
                tmpCar = s_tmpCars[i];

                //cars to prevent about - in front of me or on the block
                if (tmpCar.GetCarParams().GetCurrentSpeed() < m_car.GetCarParams().GetCurrentSpeed() &&
                    System.Math.Abs(tmpCar.m_position.X - m_car.m_position.X) <= (tmpCar.GetWidth() + m_car.GetWidth()) / 1.8f
                    && tmpCar.m_position.Z >= m_car.m_position.Z
                    )
                {
                    s_tmpCarsInFront.Add(tmpCar);
                }

                //cars to prevent
                //_if_ we are coming from behind on the same place, don't change lanes;
                //_if_ we are entering car block, don't change lanes
                //_if_ we are really close, do not change lanes
                //_if_ they have a huge difference in speed, that means they are so far we do not care

                if (System.Math.Abs(tmpCar.m_position.X - m_car.m_position.X) <= Road.s_laneWidth * 1.5f
                    && (System.Math.Abs(m_car.m_position.Z - tmpCar.m_position.Z) <= Road.s_roadSegmentLength * 3)
                    )
                {
                    s_tmpCarsNear.Add(tmpCar);
                }

                //if there is a car ahead and we are really close, forget speeding
                if (System.Math.Abs(tmpCar.m_position.X - m_car.m_position.X) <= (tmpCar.GetWidth() + m_car.GetWidth()) / 1.8f
                    && tmpCar.m_position.Z - m_car.m_position.Z <= Road.s_roadSegmentLength * 1.1f
                    && tmpCar.m_position.Z >= m_car.m_position.Z
                    )
                {
                    //we are really close
                    m_currentSpeedLimit = 0;
                }
            }

            //can turn left/right
            canTurnLeft = true;
            canTurnRight = true;
            grassNearOnLeft = false;
            grassNearOnRight = false;
            grassTurnLeft = false;
            grassTurnRight = false;
            List<BasicSegment> segments = GamePlayState.GetInstance().GetSegments();

            i = m_car.GetCurrentSegmentIdx();

            // The lane-change check runs on the car's current segment, using our nearby-car list.
            segments[i].CanChangeLane(m_car, s_tmpCarsNear, ref canTurnLeft, ref canTurnRight, ref grassNearOnLeft, ref grassNearOnRight, m_avoidingType);

            //grass
            i = ((m_car.GetCurrentSegmentIdx() + 10) > segments.Count) ? segments.Count : m_car.GetCurrentSegmentIdx() + 10;
            // Looks up to 10 segments ahead for grass, stopping at the track end.
            for (i = m_car.GetCurrentSegmentIdx(); i < (m_car.GetCurrentSegmentIdx() + 10) && i < segments.Count; i++)
            {
                segments[i].HowToAvoidGrass(m_car, ref grassTurnLeft, ref grassTurnRight, Road.s_halfLaneWidth * 1.25f);//<- will avoid grass before it appear
            }
            
            //check if i need to break off the limits
            if (s_tmpCarsInFront.Count > 0)
            {
                float myCurrentSpeed = m_car.GetCarParams().GetCurrentSpeed();
                float myMaxSpeed = m_car.GetCarParams().GetMaxSpeed();

                for (i = 0; i < s_tmpCarsInFront.Count; i++)
                {
                    tmpCar = s_tmpCarsInFront[i];

                    //if that car is faster than needed
                    if (m_currentSpeedLimit >= tmpCar.GetCarParams().GetCurrentSpeed())
                    {
                        //check if am i to close
                        float segmentsDistance = (tmpCar.m_position.Z - m_car.m_position.Z) / Road.s_roadSegmentLength;
                        
                        //too close to avoid curve grass
                        if (segmentsDistance < 10 && segmentsDistance >= 1)
                        {
                            bool blockerGrassTurnLeft = false;
                            bool blockerGrassTurnRight = false;
                            tmpCar.GetCurrentSegment().HowToAvoidGrass(m_car, ref blockerGrassTurnLeft, ref blockerGrassTurnRight, Road.s_halfLaneWidth * 2.0f);

                            if (blockerGrassTurnLeft == true)
                            {
                                //left grass side
                                m_turnRight = false;
                            }

                            if (blockerGrassTurnRight == true)
                            {
                                //right grass side
                                m_turnLeft = false;
                            }

                            if (canTurnLeft && canTurnRight)
                            {
                                //impact current lane
                                if (s_rnd.NextDouble() < 0.5)
                                {
                                    m_turnLeft = true;
                                }
                                else
                                {
                                    m_turnRight = true;
                                }
                            }
                            else
                            {
                                if (canTurnLeft) { m_turnLeft = true; }
                                else if (canTurnRight) { m_turnRight = true; }
                            }
                        }

                        // Matches the blocker's speed when the gap in segments is at most 1 + 4 x
                        // (speed difference / max speed), e.g. a difference of half max speed
                        // gives 3 segments, or when it has stopped less than a segment ahead.
                        if ((myCurrentSpeed - tmpCar.GetCarParams().GetCurrentSpeed()) / myMaxSpeed * 4.0f + 1.0f >= segmentsDistance //slow down before it is too late to break off
                            || 
                           (tmpCar.GetCarParams().GetCurrentSpeed() == 0 && segmentsDistance < 1)//I dont know the actual problem, but after using this
                            //setting of the limit to lower value it causes pausing effect. So i have decised to limit those cases to something, that 
                            //happens only rarely (like one segment bothe cars be stopped)
                            )
                        {
                            m_currentSpeedLimit = tmpCar.GetCarParams().GetCurrentSpeed();
                        }
                    }
                }
                
                //if we can avoid we prefer to avoid instead of breaking off
                if (canTurnLeft && !grassNearOnLeft && !grassTurnRight)
                {
                    if (m_rightTimeLeft > 0)
                    {
                        m_turnLeft = true;
                    }
                }

                if (canTurnRight && !grassNearOnRight && !grassTurnLeft)
                {
                    if (m_leftTimeLeft > 0)
                    {
                        m_turnRight = true;
                    }
                }
                
            }

            //juggling for steering lane
            //gress is a priority
            if (grassTurnRight)
            {
                m_turnLeft = false;
                m_turnRight = true;
                m_leftTimeLeft = 0;
                m_rightTimeLeft = 0.25f;
            }
            if (grassTurnLeft)
            {
                m_turnLeft = true;
                m_turnRight = false;
                m_leftTimeLeft = 0.25f;
                m_rightTimeLeft = 0;
            }

            //juggling for steering lane
            
            if (m_turnLeft || m_leftTimeLeft > 0)
            {
                // Each key press is held at least 0.125 s so steering does not flicker frame to
                // frame.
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

            // Brakes above 111% of the limit, at a limit of 0, or while a brake hold runs; each
            // brake lasts at least m_breakTime.
            if (m_car.GetCarParams().GetCurrentSpeed() * 0.9f > m_currentSpeedLimit || m_currentSpeedLimit == 0 || m_breakTimeLeft > 0)
            {
                if (m_breakTimeLeft == 0)
                {
                    m_breakTimeLeft = m_breakTime;
                }

                m_car.OnKeyHold(InputManager.KEYBOARD_NAVIGATION.Down);
            }
            else if (m_car.GetCarParams().GetCurrentSpeed() <= m_currentSpeedLimit && m_car.GetCarParams().GetCurrentSpeed() <= m_car.GetCarParams().GetMaxSpeed())
            {
                m_car.OnKeyHold(InputManager.KEYBOARD_NAVIGATION.Up);
            }
        }
    }
}
