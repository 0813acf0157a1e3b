/*
 * Track code check results: Unknown is -1, Ok is 0, errors 1 to 3.
 */
namespace GameEngine.Racer
{
    public enum TrackStructCodeError
    {
        Unknown = -1,
        Ok,
        IncorrectLength,
        UnknownLetter,
        ValueOutsideOfTheRange
    }
}
