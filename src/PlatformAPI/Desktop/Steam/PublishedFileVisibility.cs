/*
 * Enumerates the three visibility levels a published file can have.
 */
namespace PlatformAPI.Desktop.Steam {
    internal enum PublishedFileVisibility {
        Public,
        FriendsOnly,
        Private,
    }
}
