namespace GameEngine.Racer
{
    /// <summary>
    /// Shop data of the player cars. The per-car arrays are indexed by CarType from
    /// ECT_TESTOSTERANDO to ECT_PENETRATOR_8080 (7 entries); the ultimate car (last entry) is owned
    /// from the start, costs nothing and is always fully upgraded. The upgrade cost arrays are
    /// indexed by the current step, so they need one entry per step below the highest maximum (10,
    /// the step at which SaveGame's engine formulas reach their maximum).
    /// </summary>
    static class CarDefaultConfigs
    {
        public static TextLabels[] s_carNames =
        {
            TextLabels.TEXT_CAR_0,
            TextLabels.TEXT_CAR_1,
            TextLabels.TEXT_CAR_2,
            TextLabels.TEXT_CAR_3,
            TextLabels.TEXT_CAR_4,
            TextLabels.TEXT_CAR_LAST,
            TextLabels.TEXT_BOBO_CAR
        };

        // The first car must stay affordable with Defines.CASH_ON_START, as the tutorial buys it.
        public static int[] s_carPrice = { 2000, 7500, 15000, 30000, 50000, 80000, 0 };

        // Engine steps: SaveGame scales braking, acceleration and top speed by step / 10.
        public static int[] s_accelerationStepsMin = { 1, 2, 3, 4, 5, 6, 10 };
        public static int[] s_accelerationStepsMax = { 5, 6, 7, 8, 9, 10, 10 };

        // Steering and bumper steps: the car's factor is the step divided by its maximum.
        public static int[] s_steeringDelayStepsMin = { 1, 2, 3, 4, 5, 6, 10 };
        public static int[] s_steeringDelayStepsMax = { 5, 6, 7, 8, 9, 10, 10 };

        public static int[] s_breakingForceStepsMin = { 1, 2, 3, 4, 5, 6, 10 };
        public static int[] s_breakingForceStepsMax = { 5, 6, 7, 8, 9, 10, 10 };
        /// <summary>
        /// The bumper stat is checked against this name and capped with s_breakingForceStepsMax;
        /// both are the same table.
        /// </summary>
        public static int[] s_handlingForceStepsMax = s_breakingForceStepsMax;

        // Their sum up to the current steps is the car value, which sets the repair price.
        public static int[] s_engineCosts = { 500, 750, 1000, 1500, 2000, 2500, 3000, 4000, 5000, 6000 };
        public static int[] s_steeringCosts = { 300, 450, 600, 900, 1200, 1500, 1800, 2400, 3000, 3600 };
        public static int[] s_handlingCosts = { 300, 450, 600, 900, 1200, 1500, 1800, 2400, 3000, 3600 };

        public static int[] s_radarCosts = { Defines.CASH_RADAR_PRICE };
        public static int[] s_nitroCosts = { Defines.CASH_NITRO_PRICE };
        // Price of a full tank.
        public static int[] s_fuelCosts = { Defines.CASH_FUEL_PRICE };

        // Police fine paid to continue after being caught.
        public static int s_ticketCost = 500;
    }
}
