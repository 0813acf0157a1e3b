namespace PlatformAPI.Desktop.Steam {
    // imported from Steamworks C# wrapper

    /// <summary>
    /// Update method used when a new score is uploaded to
    /// a Leaderboard.
    /// </summary>
    internal enum LeaderboardUpdateMethod {
        /// <summary>
        /// This leaderboard is not meant for users submitting scores.
        /// Avoid using this one as that leaderboard won't be updated.
        /// </summary>
        NONE,
        /// <summary>
        /// This leaderboard will keep the users best score.
        /// </summary>
        KEEP_BEST,
        /// <summary>
        /// This leaderboard will always replace the old score with the new one.
        /// </summary>
        REPLACE_WITH_NEW,
    }
}
