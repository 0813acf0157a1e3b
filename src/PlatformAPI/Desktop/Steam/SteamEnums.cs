namespace PlatformAPI.Desktop.Steam
{
    /// <summary>
    /// Id of a Steam callback message (CallbackMessage.type).
    /// </summary>
    enum CallbackType
    {
        UserStatsReceived = 1101
    }

    /// <summary>
    /// Result code Steam reports in its callbacks (UserStatsReceived.result).
    /// </summary>
    enum DetailedResult
    {
        OK = 1,
        Fail = 2
    }
}
