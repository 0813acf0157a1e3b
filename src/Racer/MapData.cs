namespace GameEngine.Racer
{
    /// <summary>
    /// Values of the saved track settings. PoliceStateType is the track's police setting (0..1).
    /// </summary>
    static class MapData
    {
        public static class PoliceStateType
        {
            public const int Standard = 1;
        }
    }
}
