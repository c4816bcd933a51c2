/*
 * Names four sources an update can take its time from, the last a custom timer.
 */
namespace Lightning.Enums
{
    public enum UpdateType
    {
        StandartTime,
        UnscaledTime,
        System,
        CustomTimer
    }
}
