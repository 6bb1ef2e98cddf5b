/*
 * Kind of a timer value; TimingEvents picks Seconds only for channel PTO.
 */
namespace evdaro.Communication.Timing
{
    public enum SecondsOrPointsTypes
    {
        Seconds,
        Points
    }
}
