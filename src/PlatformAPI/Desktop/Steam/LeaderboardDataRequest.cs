namespace PlatformAPI.Desktop.Steam {
    // imported from Steamworks C# wrapper

    /// <summary>
    /// What data range should be downloaded for a specific
    /// Leaderboard.
    /// </summary>
    internal enum LeaderboardDataRequest {
        /// <summary>
        /// Picks which rows of a leaderboard are downloaded: all, around the user, friends, or
        /// listed users.
        /// </summary>
        GLOBAL,
        GLOBAL_AROUND_USER,
        FRIENDS,
        USERS
    }
}
