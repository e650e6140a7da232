/*
 * Defines three enums: safe or dangerous day periods, why time advanced (normally or during tent
 * phases), and what causes danger.
 */
namespace _Project.Develop.Runtime.Gameplay.GameTime
{
    public enum DayPeriod
    {
        Safe,
        Dangerous
    }

    public enum TimeAdvanceReason
    {
        Normal,
        TentSetup,
        TentRest,
        TentPacking
    }

    public enum DangerCause
    {
        Cold,
        Heat,
        Suffocation
    }
}
