/*
 * Enumerates control inputs, and ECC_INVALID takes the default value 0.
 */
namespace GameEngine
{
    internal enum CarControls
    {
        ECC_INVALID,
        ECC_LEFT,
        ECC_RIGHT
    }
}
