/*
 * Two enemy sex values; female is 0 and so the default.
 */
namespace GameEngine.Racer
{
    internal enum EEnemySex
    {
        EES_FEMALE,
        EES_MALE
    }
}
