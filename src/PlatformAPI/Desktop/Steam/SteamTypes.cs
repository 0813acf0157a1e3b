namespace PlatformAPI.Desktop.Steam
{
    /// <summary>
    /// Constant values used when talking to Steam.
    /// </summary>
    static class SteamTypes
    {
        // id for personal public files
        public const int individualPublic = 0x01100001;
    }
}
