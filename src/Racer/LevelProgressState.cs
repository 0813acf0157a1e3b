namespace GameEngine.Racer
{
    /// <summary>
    /// Career race states as stored by SaveGame.SetRaceState (0..3): locked, open, completed, and
    /// completed with all 3 points. The star colour of a race is offset by this value.
    /// </summary>
    internal enum LevelProgressState
    {
        LPS_LOCKED,
        LPS_UNLOCKED,
        LPS_COMPLETE,
        LPS_COMPLETE_SKILL
    }
}
