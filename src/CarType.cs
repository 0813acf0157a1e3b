/*
 * Enumerates car types: values 0 to 7 run in order up to ECT_LAST_CAR, ECT_POLICE is 8, and the
 * rest jump to 100 through 105.
 */
namespace GameEngine
{
    internal enum CarType
    {
        ECT_TESTOSTERANDO,
        ECT_INTRUDER,
        ECT_DELOAN,
        ECT_AGRESSOR,
        ECT_PENETRATOR,
        ECT_TENSOR,
        ECT_PENETRATOR_8080,
        ECT_LAST_CAR,
        ECT_POLICE = 8,
        ECT_LORRY = 100,
        ECT_SEDAN = 101,
        ECT_FIAT_500 = 102,
        ECT_JEEP = 103,
        ECT_POLONEZ = 104,
        ECT_PENETRATOR_FINAL_RACE = 105
    }
}
