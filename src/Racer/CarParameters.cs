/*
 * Holds one car's tunable and live state (speed, gear, fuel, damage, race state and handling
 * values) and shares it with the engine that updates it each frame. Setters for speed, gear, fuel
 * and damage raise "requires update" flags only when a change passes a threshold. A consumer polls
 * each Is...RequireUpdate method and then calls its Reset counterpart. Speed and damage flags use
 * a lock so that a value stuck at a bound flags once rather than on every call. SetCarState turns
 * a requested start into a tyre burn or boosted start depending on the rpm passed in.
 */
using System;
using static GameEngine.Racer.Defines;

namespace GameEngine.Racer
{
    class CarParameters
    {
        /// <summary>
        /// Damage is stored as zero or negative, so 0.3 becomes -0.3. The handling factor is
        /// remapped as 0.111 + 0.111·h, so h = 2 gives 0.333. The maximum speed is kept twice:
        /// m_baseMaxSpeed stays fixed while SetMaxSpeed can change m_maxSpeed. Cars start in
        /// BEFORE_START in neutral, except AI traffic, which starts riding.
        /// </summary>
        public CarParameters(CarType carType, string color, float breakingForce, float acceleration, float currentSpeed, float turnDelay, float minSpeed, float maxSpeed, float fuelLeft, float fuelConsumption, float handlingFactor, float steeringFactor, float damage, CarControlLayout controlLayout, float tyreburnDelay, int engineStep = 0, bool isGearManual = false)
        {
            m_breakingForce = breakingForce;
            m_acceleration = acceleration;
            m_currentSpeed = currentSpeed;
            m_turnTime = 0;
            m_turnDelay = turnDelay;
            m_carType = carType;
            m_color = color;
            m_minSpeed = minSpeed;
            m_maxSpeed = maxSpeed;
            m_baseMaxSpeed = maxSpeed;
            m_controlLayout = controlLayout;
            m_carState = CarState.ECS_BEFORE_START;
            m_fuelConsumption = fuelConsumption;
            m_fuelLeft = fuelLeft;
            m_modulation = 0;
            m_isGearManual = isGearManual;
            m_gear = 0;
            m_handlingFactor = 0.111f + 0.111f * handlingFactor;
            m_steeringFactor = steeringFactor;
            m_damage = (damage > 0) ? -damage : damage;
            m_engineStep = engineStep;
            m_accelBoost = 1;
            m_accelBoostTime = 0;

            m_damageUpdateLock = false;
            m_speedUpdateLock = false;
            m_damageUpdateRequired = false;
            m_speedUpdateRequired = false;
            m_gearUpdateRequired = false;
            m_fuelUpdateRequired = false;

            // Baseline from which BurnFuel measures whether enough fuel has been used to flag an
            // update.
            m_lastFuelLeft = m_fuelLeft;

            m_tyreburnDelay = tyreburnDelay;

            if (controlLayout == CarControlLayout.ECCL_AI_TRAFFIC)
                m_carState = CarState.ECS_RIDE;
        }

        public float GetDamage(bool round = false)
        {
            // Rounds to two decimals, half up: -0.347 gives floor(-34.7 + 0.5) / 100 = -0.35.
            if (round)
                return (float)(Math.Floor(m_damage * 100f + 0.5f) / 100f);
            return m_damage;
        }

        public CarControlLayout GetControlLayout() { return m_controlLayout; }

        public CarType GetCarType() { return m_carType; }

        public CarState GetCarState() { return m_carState; }

        public bool GetIsGearManual() { return m_isGearManual; }

        public string GetColor() { return m_color; }

        public float GetBreakingforce() { return m_breakingForce; }

        public float GetAcceleration() { return m_acceleration; }

        public float GetAccelerationBoost() { return m_accelBoost; }

        public float GetAccelerationBoostTime() { return m_accelBoostTime; }

        public float GetCurrentSpeed() { return m_currentSpeed; }

        public float GetTurnTime() { return m_turnTime; }

        public float GetTurnDelay() { return m_turnDelay; }

        public float GetMinSpeed() { return m_minSpeed; }

        public float GetMaxSpeed() { return m_maxSpeed; }

        public float GetBaseMaxSpeed() { return m_baseMaxSpeed; }

        public float GetFuelConsumption() { return m_fuelConsumption; }

        public float GetFuelLeft(bool round = false)
        {
            if (round)
                return (float)(Math.Floor(m_fuelLeft * 100f + 0.5f) / 100f);
            return m_fuelLeft;
        }

        public float GetEngineModulation()
        {
            return m_modulation;
        }

        public int GetGear() { return m_gear; }

        public float GetHandlingFactor() { return m_handlingFactor; }

        public float GetSteeringFactor() { return m_steeringFactor; }

        public float GetTyreburnDelay()
        {
            return m_tyreburnDelay;
        }

        public int GetEngineStep()
        {
            return m_engineStep;
        }

        public void SetMaxSpeed(float speed) { m_maxSpeed = speed; }

        public void SetFuelLeft(float newFuelLeft) { m_fuelLeft = newFuelLeft; }

        /// <summary>
        /// rpm is consulted only when leaving BEFORE_START for RIDE. Above 0.8 the car goes into a
        /// tyre burn; above 0.45, outside career mode, it gets a boosted start in first gear;
        /// otherwise it gets a plain ride. The default of -1 always gives a plain ride.
        /// </summary>
        public void SetCarState(CarState state, float rpm = -1)
        {
            if (state == CarState.ECS_RIDE && m_carState == CarState.ECS_BEFORE_START)
            {
                if (rpm > 0.8f)
                    state = CarState.ECS_TIRE_BURN;
                else if (rpm > 0.45f && GamePlayState.GetInstance().GetGamePlayParams().GetGameplayType() != GamePlayState.EnumGameMode.EGM_CAREER)
                {
                    state = CarState.ECS_BOOSTED_START;
                    m_gear = 1;
                    m_gearUpdateRequired = true;
                }
            }
            // CAREER_END is final: once it is reached, every later state request is ignored.
            if (m_carState == CarState.ECS_CAREER_END)
                m_carState = CarState.ECS_CAREER_END;
            else
            {
                m_carState = state;
                // Entering RIDE puts the car in first gear and a collision drops it to neutral.
                // Both raise the gear flag even if the gear is unchanged; other states keep the
                // current gear.
                switch (m_carState)
                {
                    case CarState.ECS_RIDE:
                        m_gear = 1;
                        m_gearUpdateRequired = true;
                        break;
                    case CarState.ECS_COLLISION:
                        m_gear = 0;
                        m_gearUpdateRequired = true;
                        break;
                }
            }
        }

        public void SetAccelerationBoost(float accleBoost) { m_accelBoost = accleBoost; }

        public void SetAccelerationBoostTime(float accleBoostTime) { m_accelBoostTime = accleBoostTime; }

        public void SetAcceleration(float acceleration) { m_acceleration = acceleration; }

        /// <summary>
        /// Outside career mode damage never changes. Values below -1 are held at -1 and flag an
        /// update only once; the lock stays set until an in-range value arrives that differs by
        /// more than 0.02. Smaller in-range changes, such as -0.50 to -0.51, are stored without a
        /// flag.
        /// </summary>
        public void SetDamage(float damage)
        {
            if ((GamePlayState.GetInstance().GetGamePlayParams().GetGameplayType() == GamePlayState.EnumGameMode.EGM_CAREER))
            {
                if (damage < -1)
                {
                    if (!m_damageUpdateLock)
                    {
                        m_damageUpdateRequired = true;
                        m_damageUpdateLock = true;
                    }
                    m_damage = -1;
                }
                else
                {
                    if (Math.Abs(m_damage - damage) > 2 * 0.01f)
                    {
                        m_damageUpdateRequired = true;
                        m_damageUpdateLock = false;
                    }
                    m_damage = damage;
                }
            }
        }

        public void SetControlLayout(CarControlLayout layout) { m_controlLayout = layout; }
        public void SetIsGearManual(bool isGearManual) { m_isGearManual = isGearManual; }

        /// <summary>
        /// A positive speed that moves by more than 0.5 raises the flag and releases the lock, so
        /// 10 to 10.3 is stored silently while 10 to 11 is flagged. Otherwise the flag is raised
        /// once when the previous speed was 0, then locked so that a standing car does not flag on
        /// every call.
        /// </summary>
        public void SetCurrentSpeed(float speed)
        {
            if (speed > 0 && Math.Abs(m_currentSpeed - speed) > 50 * 0.01f)
            {
                m_speedUpdateRequired = true;
                m_speedUpdateLock = false;
            }
            else
            {
                if (!m_speedUpdateLock && m_currentSpeed == 0)
                {
                    m_speedUpdateRequired = true;
                    m_speedUpdateLock = true;
                }
            }
            m_currentSpeed = speed;

        }

        public void SetEngineModulation(float modulation)
        {
            m_modulation = modulation;
        }

        /// <summary>
        /// Raises the gear flag only when the gear actually changes, so repeated calls with the
        /// same gear stay silent.
        /// </summary>
        public void SetGear(int gear) {
            if (m_gear != gear)
                m_gearUpdateRequired = true;
            m_gear = gear;
        }

        public void SetTyreburnDelay(float delay)
        {
            m_tyreburnDelay = delay;
        }

        /// <summary>
        /// Negative consumption is stored as 0, so BurnFuel never adds fuel.
        /// </summary>
        public void SetFuelConsumption(float consumption)
        {
            m_fuelConsumption = consumption;
            if (m_fuelConsumption < 0)
                m_fuelConsumption = 0;
        }

        /// <summary>
        /// With a consumption of 2 and dt 0.1 the tank loses 0.2, floored at 0. The flag is raised
        /// once the level is more than 0.005 from the last reported level, so several small frames
        /// can add up before it fires.
        /// </summary>
        public void BurnFuel(float dt)
        {
            m_fuelLeft -= dt * m_fuelConsumption;
            if (m_fuelLeft < 0)
                m_fuelLeft = 0;

            if (Math.Abs(m_fuelLeft - m_lastFuelLeft) > 5 * 0.001f)
                m_fuelUpdateRequired = true;
        }

        public void SetCarType(CarType carType)
        {
            m_carType = carType;
        }

        /// <summary>
        /// Flags stay set until the matching Reset call; nothing in this class clears them on its
        /// own.
        /// </summary>
        public bool IsDamageRequireUpdate()
        {
            return m_damageUpdateRequired;
        }

        public void ResetDamageRequireUpdate()
        {
            m_damageUpdateRequired = false;
        }


        public bool IsSpeedRequireUpdate()
        {
            return m_speedUpdateRequired;
        }

        public void ResetSpeedRequireUpdate()
        {
            m_speedUpdateRequired = false;
        }

        public bool IsGearRequireUpdate()
        {
            return m_gearUpdateRequired;
        }

        public void ResetGearRequireUpdate()
        {
            m_gearUpdateRequired = false;
        }

        public bool IsFuelRequireUpdate()
        {
            return m_fuelUpdateRequired;
        }

        public void ResetFuelRequireUpdate()
        {
            m_fuelUpdateRequired = false;
            // Stores the current level, rounded to two decimals, as the new baseline, so the next
            // fuel flag depends on drift from that rounded value.
            m_lastFuelLeft = (float)(Math.Round(m_fuelLeft * 100f) / 100d);
        }

        public void SetOwner(Car car)
        {
            m_owner = car;
        }

        private CarControlLayout m_controlLayout;
        private CarType m_carType;
        private CarState m_carState;
        private bool m_isGearManual;
        private string m_color;
        private float m_damage;
        private float m_breakingForce;
        private float m_acceleration;
        private float m_currentSpeed;
        private float m_turnTime;
        private float m_turnDelay;
        private float m_minSpeed;
        private float m_maxSpeed;
        private float m_baseMaxSpeed;
        private float m_fuelConsumption;
        private float m_fuelLeft;
        private float m_modulation;
        private float m_handlingFactor;
        private float m_steeringFactor;
        private int m_gear;

        private Car m_owner;

        private bool m_damageUpdateLock;
        private bool m_speedUpdateLock;

        private bool m_damageUpdateRequired;
        private bool m_speedUpdateRequired;
        private bool m_gearUpdateRequired;
        private bool m_fuelUpdateRequired;
        private float m_lastFuelLeft;
        private float m_accelBoost;
        private float m_accelBoostTime;
        private float m_tyreburnDelay;
        private int m_engineStep;
    }
}
