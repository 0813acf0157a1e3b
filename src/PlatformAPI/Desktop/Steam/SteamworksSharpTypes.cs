using System.Runtime.InteropServices;

namespace PlatformAPI.Desktop.Steam
{
    /// <summary>
    /// Errors that were thrown by the native Steamworks SDK. Also added own ones.
    /// </summary>
    internal enum SteamworksError
    {
        // no error at all
        ERR_NO_ERROR,
        // default steamwork SDK error
        ERR_UNKNOWN_ERROR,
        // leaderboard has not been found on the server
        ERR_LEADERBOARD_NOT_FOUND,
        // leaderboard exists, but is not ready for usage
        ERR_LEADERBOARD_NOT_READY,
        // leaderboard scores could not be downloaded
        ERR_CANT_DOWNLOAD_SCORES,
        // leaderboard scores could not be uploaded
        ERR_CANT_UPLOAD_SCORES,
        // workshop item could not be created
        ERR_CANT_CREATE_WORKSHOP_ITEM,
        // workshop item not submitted
        ERR_CANT_SUBMIT_WORKSHOP_ITEM
    }

    /// <summary>
    /// Parameter type for UserStatsReceivedCallback.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    unsafe struct UserStatsReceived {
        /// <summary>
        /// Sequential layout with Pack = 4 must match the native user-stats callback struct, so
        /// fields keep this order and these sizes.
        /// </summary>
        public ulong gameID;
        public DetailedResult result;
        public ulong userSteamID;
    }

    /// <summary>
    /// Signature of the UserStatsReceived Callback.
    /// </summary>
    /// <param name="stats"></param>
    internal unsafe delegate void UserStatsReceivedCallback(UserStatsReceived stats);
}
