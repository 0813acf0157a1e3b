/*
 * Drives a police car that switches between acting as ordinary traffic and chasing the current
 * player. OnUpdate runs the base AI, times lane-change decisions and the chase start-up, and ends
 * in UpdateLimits. UpdateLimits sends the car to UpdateAsTraffic in the traffic state and to
 * UpdateAsPolice otherwise. In traffic mode the car keeps cycling around the player and starts a
 * chase when the player passes it faster than its top speed. The pursuit states then overtake,
 * swerve in front and brake until the player escapes and the car goes back to traffic.
 * SetPoliceState is the only place that stores a new state and applies its entry effects,
 * including moving the car on the shared segment list.
 */
using GameEngine.Racer;
using System;
using System.Collections.Generic;

namespace GameEngine
{
    internal class CarPoliceAI : CarBasicAI
    {
        /// <summary>
        /// Difficulty only sets how many segments the car must lead its target by before it blocks:
        /// EASY 4, MEDIUM 2, HARD 1.
        /// </summary>
        public enum EnumPoliceDifficulty
        {
            EPD_EASY,
            EPD_MEDIUM,
            EPD_HARD,
        }

        /// <summary>
        /// EPS_TRAFFIC_PAY and EPS_RACE_FINISHED are never kept as the current state, because
        /// SetPoliceState turns both into EPS_TRAFFIC after their entry effects.
        /// </summary>
        public enum EnumPoliceState
        {
            EPS_NONE,
            EPS_TRAFFIC_PAY,
            EPS_TRAFFIC,
            EPS_START_CHASE,
            EPS_PERFORM_OVERTAKE,
            EPS_PERFORM_BLOCK,
            EPS_PERFORM_STOP,
            EPS_RACE_FINISHED
        }

        /// <summary>
        /// This is a Z distance, not a count. The swerve into the target's line is spread over this
        /// many world units ahead of where the block starts, and every difficulty assigns the same
        /// value.
        /// </summary>
        float m_segmentsToEndBlock = (Road.s_roadSegmentLength * Defines.ROAD_TOTAL_STEPS_WHILE_WIDTH_CHANGE);
        /// <summary>
        /// The car starts a chase only once its own segment index is above this. The constructor
        /// sets 0 in track-generation mode, so there chases can start at once.
        /// </summary>
        int m_segmentsToWaitForChaise = 150;
        /// <summary>
        /// The car must be more than this many segments ahead of the target before the overtake
        /// turns into a block.
        /// </summary>
        int m_segmentsToStartBlock=4;
        /// <summary>
        /// Holds the side chosen at the last WithIgnore placement (true means left), so a forced
        /// placement during the overtake reuses it.
        /// </summary>
        bool m_lastLeft = false;
        /// <summary>
        /// Top speed and acceleration are captured at construction. Every return to traffic
        /// restores them after a chase has raised them.
        /// </summary>
        float m_defaultSpeed;
        float m_defaultAccel ;
        EnumPoliceDifficulty m_policeDifficulty;
        EnumPoliceCarDensity m_policeCarDensity;
        /// <summary>
        /// Countdown that keeps the car out of play after DelayTimer. OnUpdate lowers it only while
        /// m_loopFired is set, and the traffic logic respawns the car ahead of the player once it
        /// drops below zero.
        /// </summary>
        float m_loopDelay = 0;
        bool m_loopFired = false;
        /// <summary>
        /// Time spent in EPS_START_CHASE; once it passes 1.5 the overtake begins.
        /// </summary>
        float m_timer = 0;
        /// <summary>
        /// Counts how many times the target has driven past the stopped car during one pursuit; the
        /// third pass ends the chase.
        /// </summary>
        int m_tryouts = 0;
        /// <summary>
        /// Target of the pursuit. It is set only on entering EPS_START_CHASE and kept afterwards,
        /// so it is null before the first chase.
        /// </summary>
        Car m_carToStop = null;

        EnumPoliceState m_policeState = EnumPoliceState.EPS_TRAFFIC;

        public CarPoliceAI(CarAIType aiType, Car car, EnumPoliceDifficulty difficulty=EnumPoliceDifficulty.EPD_HARD, EnumPoliceCarDensity enumPoliceCarDensity=EnumPoliceCarDensity.EPCD_LOW) : base(aiType, car)
        {
            m_policeDifficulty = difficulty;
            m_policeCarDensity = enumPoliceCarDensity;

            // The field initialisers already hold the EASY values, so the default branch leaves
            // those values in place.
            switch (difficulty)
            {
                case EnumPoliceDifficulty.EPD_EASY:
                    m_segmentsToStartBlock = 4;
                    m_segmentsToEndBlock = (Road.s_roadSegmentLength * Defines.ROAD_TOTAL_STEPS_WHILE_WIDTH_CHANGE);
                    break;
                case EnumPoliceDifficulty.EPD_MEDIUM:
                    m_segmentsToStartBlock = 2;
                    m_segmentsToEndBlock = (Road.s_roadSegmentLength * Defines.ROAD_TOTAL_STEPS_WHILE_WIDTH_CHANGE);
                    break;
                case EnumPoliceDifficulty.EPD_HARD:
                    m_segmentsToStartBlock = 1;
                    m_segmentsToEndBlock = (Road.s_roadSegmentLength * Defines.ROAD_TOTAL_STEPS_WHILE_WIDTH_CHANGE);
                    break;
                default:
                    break;
            }

            m_isLaneSizeChange = false;
            m_car = car;

            // Opponent and BOBG AI types start by accelerating; every other type cruises.
            if (aiType == CarAIType.ECAT_OPPONENT || aiType == CarAIType.ECAT_BOBG)
                m_aiDecission = CarAIDecission.ECAD_ACCELERATE;
            else
                m_aiDecission = CarAIDecission.ECAD_CRUISE;

            if (GamePlayState.GetInstance().GetGamePlayParams().GetGameplayType() == GamePlayState.EnumGameMode.EGM_TRACK_GEN)
                m_segmentsToWaitForChaise = 0;

            m_aiType = aiType;
            // The car's current top speed and acceleration become the defaults that are restored
            // whenever it returns to traffic.
            m_currentSpeedLimit = m_car.GetCarParams().GetMaxSpeed();
            m_defaultSpeed = m_currentSpeedLimit;
            m_defaultAccel = m_car.GetCarParams().GetAcceleration();
        }

        /// <summary>
        /// Arms the out-of-play countdown from the traffic density and then halves it. LOW gives 90
        /// / 2 = 45, VERY_HIGH gives 22 / 2 = 11, and NONE gives 50000. While the countdown is
        /// positive in traffic, GetDistanceToPlayer reports the car as out of radar range.
        /// </summary>
        public void DelayTimer()
        {
            m_loopFired = true;

            switch (m_policeCarDensity)
            {
                case EnumPoliceCarDensity.EPCD_NONE:
                    m_loopDelay = 100000;
                    break;

                case EnumPoliceCarDensity.EPCD_LOW:
                    m_loopDelay = 90;
                    break;

                case EnumPoliceCarDensity.EPCD_MEDIUM:
                    m_loopDelay = 68;
                    break;

                case EnumPoliceCarDensity.EPCD_HIGH:
                    m_loopDelay = 45;
                    break;

                case EnumPoliceCarDensity.EPCD_VERY_HIGH:
                    m_loopDelay = 22;
                    break;
            }

            m_loopDelay = m_loopDelay / 2;
        }

        public override void OnUpdate(float dt)
        {
            base.OnUpdate(dt);

            // Lane-change decisions are remade only in traffic. The next one is due after a random
            // 2 to 5 units of dt.
            m_timeToNextDecission -= dt;
            if (m_timeToNextDecission <= 0 && m_policeState == EnumPoliceState.EPS_TRAFFIC)
            {
                m_timeToNextDecission = 2 + (float)(s_rnd.NextDouble() * 3);
                UpdateDecission();
            }


            switch (m_policeState)
            {
                case EnumPoliceState.EPS_TRAFFIC_PAY:
                case EnumPoliceState.EPS_TRAFFIC:
                case EnumPoliceState.EPS_PERFORM_OVERTAKE:
                case EnumPoliceState.EPS_PERFORM_BLOCK:
                    break;

                // Entering START_CHASE resets m_timer to 0, so the overtake begins once more than
                // 1.5 of accumulated dt has passed.
                case EnumPoliceState.EPS_START_CHASE:
                    m_timer += dt;
                    if (m_timer > 1.5f)
                    {
                        SetPoliceState(EnumPoliceState.EPS_PERFORM_OVERTAKE);
                    }
                    break;

            }


            // Clears any turn chosen by UpdateDecission once its random 1 to 1.5 duration has run
            // out.
            m_turnTimeLeft -= dt;
            if (m_turnTimeLeft <= 0)
            {
                m_turnLeft = false;
                m_turnRight = false;
            }

            if (m_loopFired == true)
            {
                m_loopDelay -= dt;
                // The value is clamped at -1 so it stays bounded while the car waits;
                // UpdateAsTraffic only tests whether it is below zero.
                if (m_loopDelay < -1)
                    m_loopDelay = -1;
            }


            // Runs last, so steering and speed work from this frame's state and timers.
            UpdateLimits();
        }

        /// <summary>
        /// Stores the state first and then applies the entry effects of the new state. Some callers
        /// overwrite the placement done here right afterwards; for example, UpdateAsPolice moves
        /// the car three segments behind the player after sending it back to traffic.
        /// </summary>
        public void SetPoliceState(EnumPoliceState policeState)
        {
            m_policeState = policeState;

            switch (policeState)
            {
                // Runs the full traffic reset and the placement 70 segments ahead, then moves the
                // car three segments behind the player at standstill. The lane-change anchors set
                // below still hold the X and Z of the +70 placement.
                case EnumPoliceState.EPS_TRAFFIC_PAY:
                    m_policeState = EnumPoliceState.EPS_TRAFFIC;

                    m_timer = 0;
                    m_currentSpeedLimit = m_defaultSpeed;
                    m_car.GetCarParams().SetMaxSpeed(m_defaultSpeed);
                    m_car.GetCarParams().SetCurrentSpeed(m_defaultSpeed);
                    m_car.GetCarParams().SetAcceleration(m_defaultAccel);
                    m_car.TurnOffBeacons();
                    GamePlayState.GetInstance().GetHud().SetBeacons(null);
                    m_tryouts = 0;

                    m_car.RespanTrafficInFrontPlayer();
                    PutCarOnSegmentByIDX(GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx() + 70);
                    m_startX = m_car.m_position.X;
                    m_newLaneX = m_car.m_position.X;
                    m_aiDecission = CarAIDecission.ECAD_CRUISE;
                    m_startZ = m_car.m_position.Z;
                    m_endZ = m_car.m_position.Z;
                    m_isLaneSizeChange = false;


                    PutCarOnSegmentByIDX(GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx() - 3);
                    m_car.GetCarParams().SetCurrentSpeed(0);
                    break;

                case EnumPoliceState.EPS_TRAFFIC:
                    // Traffic reset: restores the default speed and acceleration and removes the
                    // beacons from the car and the HUD. It also clears the retry count, respawns
                    // traffic ahead of the player and drops the car 70 segments ahead of the
                    // player. The car is left cruising in a single lane, with its lane-change
                    // start and end set to where it now stands.
                    m_timer = 0;
                    m_currentSpeedLimit = m_defaultSpeed;
                    m_car.GetCarParams().SetMaxSpeed(m_defaultSpeed);
                    m_car.GetCarParams().SetCurrentSpeed(m_defaultSpeed);
                    m_car.GetCarParams().SetAcceleration(m_defaultAccel);
                    m_car.TurnOffBeacons();
                    GamePlayState.GetInstance().GetHud().SetBeacons(null);
                    m_tryouts = 0;

                    m_car.RespanTrafficInFrontPlayer();
                    PutCarOnSegmentByIDX(GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx() + 70);
                    m_startX = m_car.m_position.X;
                    m_newLaneX = m_car.m_position.X;
                    m_aiDecission = CarAIDecission.ECAD_CRUISE;
                    m_startZ = m_car.m_position.Z;
                    m_endZ = m_car.m_position.Z;
                    m_isLaneSizeChange = false;
                    break;

                // Chase entry: the beacons go on and the player becomes the target. The car is
                // placed one segment behind its current one, at top speed, in a lane beside the
                // player's.
                case EnumPoliceState.EPS_START_CHASE:
                    m_car.TurnOnBeacons();

                    m_carToStop = GamePlayState.GetCurrentPlayer();

                    m_car.GetCarParams().SetCurrentSpeed(m_car.GetCarParams().GetMaxSpeed());
                    m_car.RespanTrafficBehindPlayer();
                    // Passing both of the target's lanes keeps the car out of either one while the
                    // target is in the middle of a lane change.
                    PutCarOnSegmentByIDXWithIgnore(m_car.GetCurrentSegmentIdx() - 1, (int)m_carToStop.GetLane(0), (int)m_carToStop.GetLane(1));
                    GamePlayState.GetInstance().GetHud().SetBeacons(m_car.GetBeacons());

                    m_timer = 0;
                    break;

                case EnumPoliceState.EPS_PERFORM_OVERTAKE:
                    // forceDirection reuses the side picked at chase start, so the car stays on
                    // the same side of the target. A top speed of 1.5 times the default and an
                    // acceleration of 2.5 times the target's let it pull past.
                    PutCarOnSegmentByIDXWithIgnore(m_car.GetCurrentSegmentIdx() - 1, (int)m_carToStop.GetLane(0), (int)m_carToStop.GetLane(1),true);
                    m_car.GetCarParams().SetMaxSpeed(1.5f * m_defaultSpeed);
                    m_car.GetCarParams().SetAcceleration(m_carToStop.GetCarParams().GetAcceleration() * 2.5f);
                    break;

                case EnumPoliceState.EPS_PERFORM_BLOCK:
                    // Records the swerve. X will ease from the current position to the target's X
                    // at this moment, across Z from here to m_segmentsToEndBlock further on; the
                    // target X is not updated afterwards.
                    m_startX = m_car.m_position.X;
                    m_startZ = m_car.m_position.Z;

                    m_newLaneX = m_carToStop.m_position.X;
                    m_endZ = m_startZ + m_segmentsToEndBlock;
                    break;

                case EnumPoliceState.EPS_PERFORM_STOP:
                    break;

                case EnumPoliceState.EPS_RACE_FINISHED:
                    // Same reset as traffic, but the car is not respawned or moved; it is left
                    // where it is at speed 0.
                    m_policeState = EnumPoliceState.EPS_TRAFFIC;
                    
                    m_timer = 0;
                    m_currentSpeedLimit = m_defaultSpeed;
                    m_car.GetCarParams().SetMaxSpeed(m_defaultSpeed);
                    m_car.GetCarParams().SetCurrentSpeed(m_defaultSpeed); 
                    m_car.GetCarParams().SetAcceleration(m_defaultAccel);
                    m_car.TurnOffBeacons();
                    GamePlayState.GetInstance().GetHud().SetBeacons(null);
                    m_tryouts = 0;
                    m_car.GetCarParams().SetCurrentSpeed(0);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Places the car at the start of segment idx in the lane next to the avoided pair. The
        /// side is chosen at random unless forceDirection repeats m_lastLeft. If the chosen side
        /// has no room, the other side is used. On a four-lane road with the target in lane 2, left
        /// gives 1 and right gives 3. With the target in lane 0, left falls back to 1; with it in
        /// lane 3, right falls back to 2. m_lastLeft records the side that was chosen, not the
        /// fallback.
        /// </summary>
        void PutCarOnSegmentByIDXWithIgnore(int idx, int laneToAvoid0, int laneToAvoid1, bool forceDirection=false)
        {
            List<BasicSegment> segments = GamePlayState.GetInstance().GetSegments();


            int handle = 0;
            if (forceDirection == false)
            {
                if (s_rnd.Next() % 2 == 0)
                {
                    m_lastLeft = true;
                    if (laneToAvoid0 > 0)
                        handle = laneToAvoid0 - 1;
                    else
                        handle = laneToAvoid1 + 1;
                }
                else
                {
                    m_lastLeft = false;
                    if (laneToAvoid1 < BasicSegment.GetLanesNumber(segments[idx].GetRoadKind()) - 1)
                        handle = laneToAvoid1 + 1;
                    else
                        handle = laneToAvoid0 - 1;
                }
            }
            else
            {
                if (m_lastLeft==true)
                {
                    m_lastLeft = true;
                    if (laneToAvoid0 > 0)
                        handle = laneToAvoid0 - 1;
                    else
                        handle = laneToAvoid1 + 1;
                }
                else
                {
                    m_lastLeft = false;
                    if (laneToAvoid1 < BasicSegment.GetLanesNumber(segments[idx].GetRoadKind()) - 1)
                        handle = laneToAvoid1 + 1;
                    else
                        handle = laneToAvoid0 - 1;
                }

            }

            // Both lane slots get the same lane, so the car is not left mid-change. The car is
            // then moved to the segment's start Z, centred on that lane, and re-registered with
            // the new segment.
            m_car.SetLane(handle);
            m_car.SetLane(handle, 1);
            m_car.m_position.Z = segments[idx].m_p0.Z;
            m_car.m_position.X = BasicSegment.GetPositionForLane(segments[idx].GetRoadKind(), (int)m_car.GetLane(0));
            m_car.RemoveFromCurrentSegment();
            m_car.SetCurrentSegmentIdx(idx);
            m_car.SetCurrentSegment(segments[idx]);
        }

        /// <summary>
        /// Picks a random free lane on segment idx, as reported by GetFreeLanes(-10, -1), after
        /// removing the lanes to avoid; if no candidate is left the car goes to lane 0. idx must be
        /// a valid index into the segment list, otherwise the list indexer throws
        /// ArgumentOutOfRangeException. The +70 placements therefore need the road to extend that
        /// far past the player.
        /// </summary>
        protected override void PutCarOnSegmentByIDX(int idx, int laneToAvoid0 = -1, int laneToAvoid1 = -1)
        {
            List<BasicSegment> segments = GamePlayState.GetInstance().GetSegments();


            List<int> freeLanes = segments[idx].GetFreeLanes(-10, -1);

            // Below segment 70, lanes 0 to 3 are dropped from the candidates; if no other free
            // lane remains, the fallback to lane 0 applies.
            if (idx < 70)
            {
                freeLanes.Remove(0);
                freeLanes.Remove(1);
                freeLanes.Remove(2);
                freeLanes.Remove(3);
            }

            // List.Remove drops only the first match and ignores values that are absent, so the -1
            // defaults remove nothing unless the list holds -1.
            freeLanes.Remove(laneToAvoid0);
            freeLanes.Remove(laneToAvoid1);

            if (freeLanes.Count > 0)
                m_car.SetLane(freeLanes[s_rnd.Next(freeLanes.Count)]);
            else
                m_car.SetLane(0);
            // Same placement steps as the WithIgnore version, using the randomly picked lane.
            m_car.SetLane(m_car.GetLane(0), 1);
            m_car.m_position.Z = segments[idx].m_p0.Z;
            m_car.m_position.X = BasicSegment.GetPositionForLane(segments[idx].GetRoadKind(), (int)m_car.GetLane(0));
            m_car.RemoveFromCurrentSegment();
            m_car.SetCurrentSegmentIdx(idx);
            m_car.SetCurrentSegment(segments[idx]);
        }

        protected override void UpdateDecission()
        {
            // A lane change starts only when the car is at least 3 segments ahead of the player, a
            // 70% roll succeeds and the segment's road kind equals the last one. Otherwise the car
            // cruises with both turn flags cleared.
            if (m_car.GetCurrentSegmentIdx() - GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx() >= 3 && (s_rnd.Next() % 100 < 70 && m_car.GetCurrentSegment().IsRoadKindEqualLasRoadKind()))
            {
                m_aiDecission = CarAIDecission.ECAD_CHANGE_LANE;
                m_turnLeft = false;
                m_turnRight = false;
                m_turnTimeLeft = 1 + (float)(s_rnd.NextDouble() * 0.5);

                // Each side has an even chance. If the chosen side is already at the edge, no flag
                // is set, so the change is skipped rather than moved to the other side. Lane 0 is
                // tested against the left edge and lane 1 against the right.
                if (s_rnd.Next() % 100 < 50)
                {
                    if (m_car.GetLane(0) > 0)
                        m_turnLeft = true;
                }
                else
                {
                    if (m_car.GetLane(1) < BasicSegment.GetLanesNumber(m_car.GetCurrentSegment().GetRoadKind()) - 1)
                        m_turnRight = true;
                }
            }
            else
            {
                m_aiDecission = CarAIDecission.ECAD_CRUISE;
                m_turnLeft = false;
                m_turnRight = false;
            }
        }

        /// <summary>
        /// Traffic behaviour: keeps the car cycling around the player and decides whether to start
        /// a chase. It then steers and brakes like a traffic car, through simulated key holds,
        /// around cars ahead and around grass.
        /// </summary>
        void UpdateAsTraffic()
        {
            // A positive value means the car is that many segments ahead of the player.
            int idxDiff = m_car.GetCurrentSegmentIdx() - GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx();

            m_currentSpeedLimit = m_car.GetCarParams().GetMaxSpeed();

            //if restarted
            if (m_car.GetCurrentSegmentIdx() >= GamePlayState.GetInstance().GetSegments().Count)
                idxDiff = 90;

            // A car more than 80 segments ahead, or with an index past the list, is brought back
            // five segments behind the player, repaired and at full speed. If the player's career
            // has ended, the car is stopped instead.
            if (idxDiff > 80)
            {
                if(GamePlayState.GetCurrentPlayer().GetCarParams().GetCarState() == CarState.ECS_CAREER_END)
                {
                    m_car.GetCarParams().SetCurrentSpeed(0);
                    m_car.GetCarParams().SetAcceleration(0);
                }
                else
                {
                    m_loopFired = false;
                    m_car.RespanTrafficBehindPlayer();
                    // Clamped so that a player near the start of the road still gives a valid
                    // index.
                    int playerIdx = GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx() - 5;
                    if (playerIdx < 0)
                        playerIdx = 0;
                    PutCarOnSegmentByIDX(playerIdx);

                    m_car.GetCarParams().SetDamage(0);
                    m_car.GetCarParams().SetCurrentSpeed(m_currentSpeedLimit);
                    m_startX = m_car.m_position.X;
                    m_newLaneX = m_car.m_position.X;
                    m_aiDecission = CarAIDecission.ECAD_CRUISE;
                    m_startZ = m_car.m_position.Z;
                    m_endZ = m_car.m_position.Z;
                }

                
            }

            // The car is more than one segment behind the player.
            if (idxDiff < -1)
            {
                if (m_loopFired == false)
                {
                    // A chase starts only past m_segmentsToWaitForChaise, when the player is
                    // faster than this car's top speed, while the car is moving and its damage is
                    // above -0.95.
                    if (m_car.GetCurrentSegmentIdx() > m_segmentsToWaitForChaise && m_car.GetCarParams().GetMaxSpeed() < GamePlayState.GetCurrentPlayer().GetCarParams().GetCurrentSpeed() && m_car.GetCarParams().GetCurrentSpeed() > 0 && m_car.GetCarParams().GetDamage(false) > -0.95f)
                    {
                        m_car.TurnOnBeacons();
                        SetPoliceState(EnumPoliceState.EPS_START_CHASE);
                    }
                    else
                    {
                        // When the car is not chasing and is more than five segments behind, it is
                        // taken out of play until the DelayTimer countdown ends.
                        if (idxDiff < -5)
                            DelayTimer();
                    }
                }
                else
                {
                    if (m_loopDelay < 0)
                    {
                        // Countdown over: the car respawns 70 segments ahead of the player,
                        // repaired and cruising, and a new chase becomes possible.
                        m_car.RespanTrafficInFrontPlayer();
                        PutCarOnSegmentByIDX(GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx() + 70);
                        m_car.GetCarParams().SetDamage(0);
                        m_car.GetCarParams().SetCurrentSpeed(m_currentSpeedLimit);
                        m_startX = m_car.m_position.X;
                        m_newLaneX = m_car.m_position.X;
                        m_aiDecission = CarAIDecission.ECAD_CRUISE;
                        m_startZ = m_car.m_position.Z;
                        m_endZ = m_car.m_position.Z;

                        m_loopFired = false;
                    }
                    else
                    {
                        // Still counting down: the car is held three segments behind the player
                        // (idxDiff -3), so this branch runs again every frame.
                        PutCarOnSegmentByIDX(GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx() - 3);
                        m_car.GetCarParams().SetCurrentSpeed(m_currentSpeedLimit);
                    }
                }
            }

            // Sorts the nearby cars from ListOtherCarNextToMe(10) into roles that can overlap.
            // Slower cars ahead in this car's line are collected, as are cars more than a lane
            // width to the side within three segment lengths, for the lane-change checks. Any car
            // in line less than 1.1 segment lengths ahead forces the speed limit to 0.
            s_tmpCars = ListOtherCarNextToMe(10);

            s_tmpCarsInFront.Clear();
            s_tmpCarsNear.Clear();
            float speed = m_car.GetCarParams().GetMaxSpeed();
            foreach (Car fc in s_tmpCars)
            {
                // "In line" means the X gap is at most the sum of both widths divided by 1.8. For
                // example, two cars of width 2 overlap when they are within 4 / 1.8 ≈ 2.22.
                if (fc.GetCarParams().GetCurrentSpeed() < m_car.GetCarParams().GetCurrentSpeed() && Math.Abs(fc.m_position.X - m_car.m_position.X) <= ((fc.GetWidth() + m_car.GetWidth()) / 1.8f) && fc.m_position.Z >= m_car.m_position.Z)
                { 
                    s_tmpCarsInFront.Add(fc);
                }
                if (Math.Abs(fc.m_position.X - m_car.m_position.X) > Road.s_laneWidth && Math.Abs(m_car.m_position.Z - fc.m_position.Z) <= 3*Road.s_roadSegmentLength)
                    s_tmpCarsNear.Add(fc);
                
                //BRAKES
                if ((Math.Abs(fc.m_position.X - m_car.m_position.X) <= ((fc.GetWidth() + m_car.GetWidth()) / 1.8f)) && fc.m_position.Z - m_car.m_position.Z <= (Road.s_roadSegmentLength * 1.1f) && fc.m_position.Z >= m_car.m_position.Z)
                {
                    m_currentSpeedLimit = 0;
                }

            }

            {
                canTurnLeft = true;
                canTurnRight = true;
                grassNearOnLeft = false;
                grassNearOnRight = false;
                grassTurnLeft = false;
                grassTurnRight = false;

                List<BasicSegment> segments = GamePlayState.GetInstance().GetSegments();
                int handle = m_car.GetCurrentSegmentIdx();
                int j = 0;  

                // Room to change lane is tested on the current segment only, while grass is
                // checked over the next ten segments, with the end capped at the list length.
                segments[handle].CanChangeLane(m_car, s_tmpCarsNear, ref canTurnLeft, ref canTurnRight, ref grassNearOnLeft, ref grassNearOnRight, 1);

                int endidx = m_car.GetCurrentSegmentIdx() + 10 > segments.Count ? segments.Count : m_car.GetCurrentSegmentIdx() + 10;

                for (handle = m_car.GetCurrentSegmentIdx(), j=0; handle < endidx; ++handle, ++j)
                {
                    segments[handle].HowToAvoidGrass(m_car, ref grassTurnLeft, ref grassTurnRight, Road.s_halfLaneWidth * 1.25f);
                }

                


                // When blocked by a slower car, a turn flag is set for a side free of cars and
                // grass only while the opposite side's timer is running. The speed limit drops to
                // the slowest car ahead, or to 0 if one of them has stopped.
                if (s_tmpCarsInFront.Count > 0)
                {
                    if (canTurnLeft && grassNearOnLeft == false && grassTurnRight==false && m_rightTimeLeft > 0)
                        m_turnLeft = true;

                    if (canTurnRight && grassNearOnRight == false && grassTurnLeft == false && m_leftTimeLeft > 0)
                        m_turnRight = true;

                    foreach (var frontCar in s_tmpCarsInFront)
                    {
                        if (m_currentSpeedLimit > frontCar.GetCarParams().GetCurrentSpeed() || frontCar.GetCarParams().GetCurrentSpeed() == 0)
                        {
                            m_currentSpeedLimit = frontCar.GetCarParams().GetCurrentSpeed();
                        }
                    }
                }
                // Grass forces the turn away from it and clears both side timers. grassTurnLeft is
                // checked last, so it wins if both are set.
                if (grassTurnRight == true)
                {
                    m_turnLeft = false;
                    m_turnRight = true;
                    m_leftTimeLeft = 0;
                    m_rightTimeLeft = 0;
                }
                if (grassTurnLeft == true)
                {
                    m_turnLeft = true;
                    m_turnRight = false;
                    m_leftTimeLeft = 0;
                    m_rightTimeLeft = 0;
                }

            }


            // The key is held while the flag is set or the timer is positive; a timer at exactly
            // zero is seeded with 0.125 when a turn starts.
            if (m_turnLeft == true || m_leftTimeLeft > 0)
            {
                if (m_leftTimeLeft == 0)
                    m_leftTimeLeft = 0.125f;

                m_car.OnKeyHold(Engine.input.InputManager.KEYBOARD_NAVIGATION.Left);
            }


            if (m_turnRight == true || m_rightTimeLeft > 0)
            {
                if (m_rightTimeLeft == 0)
                    m_rightTimeLeft = 0.125f;

                m_car.OnKeyHold(Engine.input.InputManager.KEYBOARD_NAVIGATION.Right);
            }


            // The car brakes when 90% of its current speed exceeds the limit, when the limit is 0,
            // or while a brake hold is pending (seeded with 0.6). At speed 100 with the brake
            // timer at zero, a limit of 85 brakes (90 > 85). A limit of 95 neither brakes nor
            // accelerates, because 100 is above 95, and a limit of 105 accelerates.
            if (m_car.GetCarParams().GetCurrentSpeed() * 0.9f > m_currentSpeedLimit || m_currentSpeedLimit == 0 || m_breakTimeLeft > 0)
            {
                if (m_breakTimeLeft == 0)
                    m_breakTimeLeft = 0.6f;

                m_car.OnKeyHold(Engine.input.InputManager.KEYBOARD_NAVIGATION.Down);
            }
            else
            {
                if (m_car.GetCarParams().GetCurrentSpeed() <= m_currentSpeedLimit && m_car.GetCarParams().GetCurrentSpeed() <= m_car.GetCarParams().GetMaxSpeed())
                    m_car.OnKeyHold(Engine.input.InputManager.KEYBOARD_NAVIGATION.Up);
            }
        }

        /// <summary>
        /// Runs the pursuit states. idxDiff is taken before any state change below. The final check
        /// sends the car back to traffic from any pursuit state when it is more than 20 segments
        /// behind the player.
        /// </summary>
        void UpdateAsPolice()
        {
            int idxDiff = m_car.GetCurrentSegmentIdx() - GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx();
            switch (m_policeState)
            {
                case EnumPoliceState.EPS_START_CHASE:
                    // The car is pinned two segment lengths behind the target at the target's
                    // speed until OnUpdate's 1.5 timer starts the overtake.
                    m_car.m_position.Z = m_carToStop.m_position.Z - 2 * Road.s_roadSegmentLength;
                    m_car.GetCarParams().SetCurrentSpeed(m_carToStop.GetCarParams().GetCurrentSpeed());
                    break;

                case EnumPoliceState.EPS_PERFORM_OVERTAKE:
                    m_car.GetCarParams().SetMaxSpeed(1.5f * m_defaultSpeed);
                    m_car.OnKeyHold(Engine.input.InputManager.KEYBOARD_NAVIGATION.Up);
                    AdjustToGrass();

                    // The HUD beacons are dropped once the car draws level with the target's
                    // segment. To start blocking, the car must be more than m_segmentsToStartBlock
                    // ahead, which on HARD means 2 segments.
                    if (m_car.GetCurrentSegmentIdx() - m_carToStop.GetCurrentSegmentIdx() >= 0)
                    {
                        GamePlayState.GetInstance().GetHud().SetBeacons(null);
                    }

                    if (m_car.GetCurrentSegmentIdx() - m_carToStop.GetCurrentSegmentIdx() > m_segmentsToStartBlock)
                    {
                        SetPoliceState(EnumPoliceState.EPS_PERFORM_BLOCK);
                    }
                    break;

                case EnumPoliceState.EPS_PERFORM_BLOCK:
                    // This simplifies to the current Z minus m_startZ, the distance covered so
                    // far. Dividing by the span gives the progress: with start 0, end 100 and
                    // current 50, the value 0.5 is passed to SmootherStep to ease X.
                    float currentZ = (m_endZ - m_startZ) - (m_endZ - m_car.m_position.Z);
                    float factor = Engine.Tools.SmootherStep(0, 1, (currentZ / (m_endZ - m_startZ)));

                    // The swerve ends when the span is empty or negative, in which case the eased
                    // factor is not used, or when X is within a fifteenth of a lane width of the
                    // target. X is then snapped exactly onto the target.
                    if (m_startZ >= m_endZ || (Math.Abs(m_car.m_position.X - m_newLaneX) < Road.s_laneWidth / 15))
                    {
                        m_car.m_position.X = m_newLaneX;
                        SetPoliceState(EnumPoliceState.EPS_PERFORM_STOP);
                    }
                    else
                    {
                        m_car.m_position.X = m_startX + (m_newLaneX - m_startX) * factor;
                    }
                    break;

                case EnumPoliceState.EPS_PERFORM_STOP:
                    // While stopping, the car brakes every frame with a limit of 0. Once the
                    // target is more than two segments ahead, it has got past.
                    m_currentSpeedLimit = 0;
                    {
                        m_car.OnKeyHold(Engine.input.InputManager.KEYBOARD_NAVIGATION.Down);
                    }

                    //if had overlaping time 
                    if (m_car.GetCurrentSegmentIdx() - m_carToStop.GetCurrentSegmentIdx() < -2)
                    {
                        // A player on nitro ends the pursuit at once. Otherwise the chase restarts
                        // from EPS_START_CHASE up to two more times, and the third pass (m_tryouts
                        // reaching 3) gives up. Giving up returns the car to traffic, arms
                        // DelayTimer and parks it three segments behind the player, overriding the
                        // +70 placement done by SetPoliceState.
                        if(GamePlayState.GetCurrentPlayer().IsNitroActive())
                        {
                            m_tryouts = 0;
                            SetPoliceState(EnumPoliceState.EPS_TRAFFIC);
                            DelayTimer();
                            PutCarOnSegmentByIDX(GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx() - 3);
                            m_car.GetCarParams().SetCurrentSpeed(m_currentSpeedLimit);
                        }
                        else
                        {
                            if (++m_tryouts < 3)
                                SetPoliceState(EnumPoliceState.EPS_START_CHASE);
                            else
                            {
                                m_tryouts = 0;
                                SetPoliceState(EnumPoliceState.EPS_TRAFFIC);
                                DelayTimer();
                                PutCarOnSegmentByIDX(GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx() - 3);
                                m_car.GetCarParams().SetCurrentSpeed(m_currentSpeedLimit);
                            }
                        }
                    }

                    break;
            }
            if(idxDiff < -20)
            {
                m_tryouts = 0;
                SetPoliceState(EnumPoliceState.EPS_TRAFFIC);
                DelayTimer();
                PutCarOnSegmentByIDX(GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx() - 3);
                m_car.GetCarParams().SetCurrentSpeed(m_currentSpeedLimit);
            }
        }

        /// <summary>
        /// Steers away from grass found in the next 3 segments, ignoring cars. It indexes beyond
        /// the current segment, stopping at the road end.
        /// </summary>
        void AdjustToGrass()
        {
            grassNearOnLeft = false;
            grassNearOnRight = false;

            List<BasicSegment> segments = GamePlayState.GetInstance().GetSegments();
            int handle = 0;
            int j = 0;

            handle = m_car.GetCurrentSegmentIdx();
            // Inside the loop the flags are only ever set, never cleared, so grass on any scanned
            // segment counts.
            for (; handle < m_car.GetCurrentSegmentIdx()+3 && handle < segments.Count; ++handle, ++j)
            {
                segments[handle].CanChangeLaneIgnoreCars(m_car, ref grassNearOnLeft, ref grassNearOnRight, 1);
            }
            

            // Both keys can be held in the same frame if grass lies on both sides.
            if (grassNearOnLeft)
            {
                m_car.OnKeyHold(Engine.input.InputManager.KEYBOARD_NAVIGATION.Right);
            }

            if (grassNearOnRight)
            {
                m_car.OnKeyHold(Engine.input.InputManager.KEYBOARD_NAVIGATION.Left);
            }
        }

        /// <summary>
        /// Called at the end of OnUpdate. Only EPS_TRAFFIC uses the traffic behaviour; every other
        /// stored state runs the pursuit logic.
        /// </summary>
        protected override void UpdateLimits()
        {
            switch (m_policeState)
            {
                case EnumPoliceState.EPS_TRAFFIC:
                    UpdateAsTraffic();
                    break;

                default:
                    UpdateAsPolice();
                    break;
            }
        }

        /// <summary>
        /// True once the car is level with or ahead of the target's segment. m_carToStop must
        /// already have been set by a chase, since it is null before the first one.
        /// </summary>
        public bool AllowShowPolicePopup()
        {
            return m_car.GetCurrentSegmentIdx() >= m_carToStop.GetCurrentSegmentIdx() ? true : false;
        }

        /// <summary>
        /// While the countdown runs in traffic, a hidden car is reported at 1.2 times the radar
        /// maximum. Otherwise the segment gap times the segment length is divided by
        /// PIXELS_PER_METER if it is below the maximum, which includes negative gaps for a car
        /// behind. At or above the maximum, the maximum is returned without that division.
        /// </summary>
        public override int GetDistanceToPlayer()
        {
            if (m_policeState == EnumPoliceState.EPS_TRAFFIC && m_loopDelay > 0)
                return (int)(Defines.POLICE_RADAR_RANGE_MAX*1.2f);


            float distance = (m_car.GetCurrentSegmentIdx() - GamePlayState.GetCurrentPlayer().GetCurrentSegmentIdx()) * Road.s_roadSegmentLength;
            if (distance < Defines.POLICE_RADAR_RANGE_MAX)
            {
                return (int)(distance / Defines.PIXELS_PER_METER);
            }
            else
                return (int)Defines.POLICE_RADAR_RANGE_MAX;
        }

        public CarPoliceAI.EnumPoliceState GetPoliceState()
        {
            return m_policeState;
        }

        /// <summary>
        /// Null until the first chase starts.
        /// </summary>
        public Car GetCarToStop()
        {
            return m_carToStop;
        }
    }
}
