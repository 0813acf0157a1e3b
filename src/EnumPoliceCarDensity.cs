/*
 * Enumerates five police density levels, from EPCD_NONE at 0 to EPCD_VERY_HIGH at 4.
 */
namespace GameEngine
{
    internal enum EnumPoliceCarDensity
    {
        EPCD_NONE,
        EPCD_LOW,
        EPCD_MEDIUM,
        EPCD_HIGH,
        EPCD_VERY_HIGH
    }
}
