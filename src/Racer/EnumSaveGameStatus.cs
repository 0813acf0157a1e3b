/*
 * Save result codes: ESGS_NO_ERROR is 0, then CRC and saving failures.
 */
namespace GameEngine.Racer
{
    internal enum EnumSaveGameStatus
    {
        ESGS_NO_ERROR,
        ESGS_CRC_CHECK_ERROR,
        ESGS_SAVING_ERROR
    }
}
