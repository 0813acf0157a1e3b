/*
 * Advances one car's engine each frame. OnUpdate reads and writes speed, gear, engine modulation
 * and fuel consumption held in the shared CarParameters. It then calls RecalcRpm to turn the
 * resulting speed into a normalised rpm value, and finally burns fuel for the frame. Manual cars
 * are held to per-gear speed limits and get a shaped acceleration, while automatic cars have their
 * gear picked from speed bands inside RecalcRpm. Assignments to the rpm property raise a change
 * flag that a caller polls with IsRPMRequireUpdate and clears with ResetRPMRequireUpdate.
 */
using System;
using Microsoft.Xna.Framework;

namespace GameEngine.Racer
{
    class CarEngine
    {
        /// <summary>
        /// The engine keeps a reference to the given parameters object, so every change OnUpdate
        /// makes is seen by other holders of the same CarParameters.
        /// </summary>
        public CarEngine(CarParameters carParams, bool isAi)
        {
            m_carParams = carParams;
            m_rpmUpdateLock = false;
            m_rpmUpdateRequired = false;
            m_showSmoke = false;
        }

        /// <summary>
        /// Reflects the last OnUpdate call: true unless a manual gear from 2 to 5 was applying its
        /// low-speed acceleration curve.
        /// </summary>
        public bool GetShowSmoke()
        {
            return m_showSmoke;
        }

        /// <summary>
        /// Steps the simulation by dt seconds. Only the sign of heightDelta matters, and an
        /// acceleration of exactly zero means coasting. Order matters: speed is clamped to the
        /// maximum before RecalcRpm reads it, and BurnFuel runs last so it uses the fuel
        /// consumption chosen for the current gear in this call.
        /// </summary>
        public void OnUpdate(float dt, float heightDelta, float acceleration)
        {
            float Acceleration = acceleration;
            // Smoke is assumed on and is switched off only by the manual low-speed branches below.
            m_showSmoke = true;
            m_lastDelta = dt;
            // Going up lowers modulation by 0.2 per second down to -0.1, and going down raises it
            // by the same rate up to 0.1; a zero delta leaves it as is. With dt 0.1 each call
            // moves it by 0.02, so it reaches a limit from 0 after five calls.
            if (heightDelta > 0)
            {
                m_carParams.SetEngineModulation(m_carParams.GetEngineModulation() - 0.2f * dt);
                if (m_carParams.GetEngineModulation() < -0.1f)
                    m_carParams.SetEngineModulation(-0.1f);
            }
            else if (heightDelta < 0)
            {
                m_carParams.SetEngineModulation(m_carParams.GetEngineModulation() + 0.2f * dt);
                if (m_carParams.GetEngineModulation() > 0.1f)
                    m_carParams.SetEngineModulation(0.1f);
            }
            // Coasting takes off a fifth of the braking force per second: with a braking force of
            // 50 and dt 0.1 the speed drops by 1 per call, never below 0.
            if (Acceleration == 0)
            {
                m_carParams.SetCurrentSpeed(m_carParams.GetCurrentSpeed() - m_carParams.GetBreakingforce() / 5f * dt);
                if (m_carParams.GetCurrentSpeed() < 0)
                    m_carParams.SetCurrentSpeed(0);
                // In neutral before the race starts, or during a tyre burn or boosted start,
                // releasing the throttle lets rpm fall by 1 per second, floored at 0.
                if (m_carParams.GetGear() == 0)
                    if (m_carParams.GetCarState() == CarState.ECS_BEFORE_START ||
                        m_carParams.GetCarState() == CarState.ECS_TIRE_BURN ||
                        m_carParams.GetCarState() == CarState.ECS_BOOSTED_START)
                        m_rpm -= dt;
                if (m_rpm < 0)
                    m_rpm = 0;
            }
            else
            {
                if (m_carParams.GetIsGearManual())
                {
                    // Ratio against the current maximum speed, which is what the per-gear limits
                    // below are compared with.
                    float currSpeedPercent = m_carParams.GetCurrentSpeed() / m_carParams.GetMaxSpeed();
                    switch (m_carParams.GetGear())
                    {
                        // Neutral revs the engine without moving the car: rpm climbs by 3 per
                        // second up to 1 (full in about a third of a second from 0), while
                        // acceleration is zeroed and speed is held at 0.
                        case 0:
                            if (Acceleration > 0)
                                m_rpm += 3 * dt;
                            if (m_rpm > 1)
                                m_rpm = 1;
                            Acceleration = 0;
                            m_carParams.SetCurrentSpeed(0);
                            break;
                        case 1: // First gear
                            m_carParams.SetFuelConsumption(Defines.MANUAL_GEAR_1_FUELCONSUMPTION);
                            // The cap is applied before the integration step further down, so
                            // after this call the speed can sit up to one frame's gain above the
                            // gear limit until the next call caps it again.
                            if (currSpeedPercent > Defines.LIMIT_GEAR_1)
                                m_carParams.SetCurrentSpeed(Defines.LIMIT_GEAR_1 * m_carParams.GetMaxSpeed());
                            break;
                        case 2: // Second gear
                            m_carParams.SetFuelConsumption(Defines.MANUAL_GEAR_2_FUELCONSUMPTION);
                            if (currSpeedPercent > Defines.LIMIT_GEAR_2)
                                m_carParams.SetCurrentSpeed(Defines.LIMIT_GEAR_2 * m_carParams.GetMaxSpeed());
                            else if (currSpeedPercent <= Defines.LIMIT_GEAR_1)
                            {
                                // Below the previous gear's limit, acceleration is scaled by 1 -
                                // 0.95·cos(π·ratio), where ratio is speed over that limit. At
                                // ratio 0 the factor is 0.05, at half the limit about 1, and at
                                // the limit about 1.95, so a higher gear pulls weakly from low
                                // speed.
                                Acceleration *= 1 - (float)Math.Cos(currSpeedPercent / Defines.LIMIT_GEAR_1 * 3.14f) * 0.95f;
                                m_showSmoke = false;
                            }
                            break;
                        case 3: // Third gear
                            m_carParams.SetFuelConsumption(Defines.MANUAL_GEAR_3_FUELCONSUMPTION);
                            if (currSpeedPercent > Defines.LIMIT_GEAR_3)
                                m_carParams.SetCurrentSpeed(Defines.LIMIT_GEAR_3 * m_carParams.GetMaxSpeed());
                            else if (currSpeedPercent <= Defines.LIMIT_GEAR_2)
                            {
                                Acceleration *= 1 - (float)Math.Cos(currSpeedPercent / Defines.LIMIT_GEAR_2 * 3.14f) * 0.95f;
                                m_showSmoke = false;
                            }
                            break;
                        case 4: // Fourth gear
                            m_carParams.SetFuelConsumption(Defines.MANUAL_GEAR_4_FUELCONSUMPTION);
                            if (currSpeedPercent > Defines.LIMIT_GEAR_4)
                                m_carParams.SetCurrentSpeed(Defines.LIMIT_GEAR_4 * m_carParams.GetMaxSpeed());
                            else if (currSpeedPercent <= Defines.LIMIT_GEAR_3)
                            {
                                Acceleration *= 1 - (float)Math.Cos(currSpeedPercent / Defines.LIMIT_GEAR_3 * 3.14f) * 0.95f;
                                m_showSmoke = false;
                            }
                            break;
                        case 5: // Fifth gear
                            m_carParams.SetFuelConsumption(Defines.MANUAL_GEAR_5_FUELCONSUMPTION);
                            if (currSpeedPercent > Defines.LIMIT_GEAR_5)
                                m_carParams.SetCurrentSpeed(Defines.LIMIT_GEAR_5 * m_carParams.GetMaxSpeed());
                            else if (currSpeedPercent <= Defines.LIMIT_GEAR_4)
                            {
                                Acceleration *= 1 - (float)Math.Cos(currSpeedPercent / Defines.LIMIT_GEAR_4 * 3.14f) * 0.95f;
                                m_showSmoke = false;
                            }
                            break;
                    }
                }
                else
                {
                    // Automatic mode only sets fuel consumption here. The gear itself is chosen
                    // from speed in RecalcRpm, so the consumption follows the gear picked on the
                    // previous call.
                    switch (m_carParams.GetGear())
                    {
                        // Same as manual neutral, but rpm rises by 2 per second, reaching 1 from 0
                        // in half a second.
                        case 0:
                            if (Acceleration > 0)
                                m_rpm += 2 * dt;
                            if (m_rpm > 1)
                                m_rpm = 1;
                            Acceleration = 0;
                            m_carParams.SetCurrentSpeed(0);
                            break;
                        case 1:
                            m_carParams.SetFuelConsumption(Defines.AUTO_GEAR_1_FUELCONSUMPTION);
                            break;
                        case 2:
                            m_carParams.SetFuelConsumption(Defines.AUTO_GEAR_2_FUELCONSUMPTION);
                            break;
                        case 3:
                            m_carParams.SetFuelConsumption(Defines.AUTO_GEAR_3_FUELCONSUMPTION);
                            break;
                        case 4:
                            m_carParams.SetFuelConsumption(Defines.AUTO_GEAR_4_FUELCONSUMPTION);
                            break;
                        case 5:
                            m_carParams.SetFuelConsumption(Defines.AUTO_GEAR_5_FUELCONSUMPTION);
                            break;
                    }
                }
                // Negative acceleration slows the car, with speed floored at 0.
                m_carParams.SetCurrentSpeed(m_carParams.GetCurrentSpeed() + Acceleration * dt);
                if (m_carParams.GetCurrentSpeed() < 0)
                    m_carParams.SetCurrentSpeed(0);
            }
            // Applies to both the coasting and the accelerating branch.
            if (m_carParams.GetCurrentSpeed() > m_carParams.GetMaxSpeed())
                m_carParams.SetCurrentSpeed(m_carParams.GetMaxSpeed());
            RecalcRpm();
            m_carParams.BurnFuel(dt);
        }

        /// <summary>
        /// Maps speed, as a fraction of the base maximum speed, onto 0..1 rpm within the current
        /// gear's band: 0–0.1, 0.1–0.3, 0.3–0.5, 0.5–0.8 and 0.8–1. For example, at 0.4 in third
        /// gear rpm is (0.4 - 0.3) / 0.2 = 0.5. Because the base maximum is used, speed above it
        /// after SetMaxSpeed raises the limit gives rpm above 1 in top gear.
        /// </summary>
        void RecalcRpm()
        {
            float currSpeed = m_carParams.GetCurrentSpeed();
            float currSpeedPercent = currSpeed / m_carParams.GetBaseMaxSpeed();
            if (m_carParams.GetIsGearManual())
            {
                // Only riding or boosted-start cars get rpm from speed here; in other states
                // manual rpm keeps the value OnUpdate left, apart from the stopped-ride case
                // below.
                if (m_carParams.GetCarState() == CarState.ECS_RIDE || m_carParams.GetCarState() == CarState.ECS_BOOSTED_START)
                    switch (m_carParams.GetGear())
                    {
                        case 1: // First gear
                            if (currSpeedPercent < 0.1f)
                            {
                                m_rpm = currSpeedPercent / 0.1f;
                            }
                            break;
                        case 2: // Second gear
                            if (currSpeedPercent < 0.3f)
                            {
                                m_rpm = (currSpeedPercent - 0.1f) / (0.3f - 0.1f);
                                // Below the gear's band the engine idles at a random 0.01, 0.02 or
                                // 0.03, from Next() % 3 + 1 divided by 100.
                                if (currSpeedPercent <= 0.1f)
                                    m_rpm = (((Globals.s_rnd.Next() % 3) + 1)) / 100f;
                            }
                            else
                                m_rpm = (currSpeedPercent - 0.1f) / (0.3f - 0.1f);
                            break;
                        case 3: // Third gear
                            if (currSpeedPercent < 0.5f)
                            {
                                m_rpm = (currSpeedPercent - 0.3f) / (0.5f - 0.3f);
                                if (currSpeedPercent <= 0.3f)
                                    m_rpm = (((Globals.s_rnd.Next() % 3) + 1)) / 100f;
                            }
                            else
                                m_rpm = (currSpeedPercent - 0.3f) / (0.5f - 0.3f);
                            break;
                        case 4: // Fourth gear
                            if (currSpeedPercent < 0.8f)
                            {
                                m_rpm = (currSpeedPercent - 0.5f) / (0.8f - 0.5f);
                                if (currSpeedPercent <= 0.5f)
                                    m_rpm = (((Globals.s_rnd.Next() % 3) + 1)) / 100f;
                            }
                            else
                                m_rpm = (currSpeedPercent - 0.5f) / (0.8f - 0.5f);
                            break;
                        case 5: // Fifth gear
                            // Fifth gear has no upper bound in this mapping.
                            m_rpm = (currSpeedPercent - 0.8f) / (1f - 0.8f);
                            if (currSpeedPercent <= 0.8f)
                                m_rpm = (((Globals.s_rnd.Next() % 3) + 1)) / 100f;
                            break;
                    }
                if (m_carParams.GetCurrentSpeed() <= 0 && m_carParams.GetCarState() == CarState.ECS_RIDE)
                    m_rpm = (((Globals.s_rnd.Next() % 3) + 1)) / 100f;
            }
            else
            {
                // Picks the gear from the same speed bands and calls SetGear on every pass;
                // SetGear raises the gear flag only when the gear actually changes.
                if (m_carParams.GetCarState() == CarState.ECS_RIDE || m_carParams.GetCarState() == CarState.ECS_BOOSTED_START)
                {
                    if (m_carParams.GetCurrentSpeed() <= 0)
                        m_rpm = (((Globals.s_rnd.Next() % 3) + 1)) / 100f;
                    else if (currSpeedPercent < 0.1f)
                    {
                        m_rpm = currSpeedPercent / 0.1f;
                        m_carParams.SetGear(1);

                    }
                    else if (currSpeedPercent < 0.3f)
                    {
                        m_rpm = (currSpeedPercent - 0.1f) / (0.3f - 0.1f);
                        m_carParams.SetGear(2);
                    }
                    else if (currSpeedPercent < 0.5f)
                    {
                        m_rpm = (currSpeedPercent - 0.3f) / (0.5f - 0.3f);
                        m_carParams.SetGear(3);
                    }
                    else if (currSpeedPercent < 0.8f)
                    {
                        m_rpm = (currSpeedPercent - 0.5f) / (0.8f - 0.5f);
                        m_carParams.SetGear(4);
                    }
                    else
                    {
                        m_rpm = (currSpeedPercent - 0.8f) / (1f - 0.8f);
                        m_carParams.SetGear(5);
                    }
                }
                // A stopped car that is riding or has collided idles at the random low rpm,
                // overriding anything set above.
                if (m_carParams.GetCurrentSpeed() <= 0)
                    if (m_carParams.GetCarState() == CarState.ECS_RIDE || m_carParams.GetCarState() == CarState.ECS_COLLISION)
                        m_rpm = (((Globals.s_rnd.Next() % 3) + 1)) / 100f;
            }
        }

        public float GetRpm()
        {
            return m_rpm;
        }

        /// <summary>
        /// A consumer polls this flag, reads GetRpm, then clears the flag with
        /// ResetRPMRequireUpdate.
        /// </summary>
        public bool IsRPMRequireUpdate()
        {
            return m_rpmUpdateRequired;
        }

        public void ResetRPMRequireUpdate()
        {
            m_rpmUpdateRequired = false;
        }

        private CarParameters m_carParams;
        private float m_lastDelta;
        private float m_currentRPM;
        /// <summary>
        /// Every write marks rpm as needing an update, even when the value is unchanged. The flag
        /// is therefore raised whenever OnUpdate or RecalcRpm assigns it, not only when rpm moves.
        /// </summary>
        private float m_rpm {
            get {
                return m_currentRPM;
            }
            set {
                m_rpmUpdateRequired = true;
                m_currentRPM = value;
            }
        }
        private bool m_showSmoke;

        private bool m_rpmUpdateLock;
        private bool m_rpmUpdateRequired;
    }
}
