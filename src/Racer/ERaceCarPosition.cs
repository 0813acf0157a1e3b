namespace GameEngine.Racer
{
    /// <summary>
    /// Finishing places as the race reports them, counted from 0 for the winner.
    /// </summary>
    internal enum ERaceCarPosition
    {
        ERCP_1,
        ERCP_2,
        ERCP_3
    }
}
