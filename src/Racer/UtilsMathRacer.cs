namespace GameEngine.Racer
{
    /// <summary>
    /// Named fractions used by the race reward and fuel estimates.
    /// </summary>
    internal static class UtilsMathRacer
    {
        public const float _0_01 = 0.01f;
        public const float _0_20 = 0.20f;
        public const float _0_25 = 0.25f;
        public const float _0_50 = 0.50f;
    }
}
