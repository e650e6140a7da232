/*
 * Names the two dust kinds the game distinguishes: magnetic and warm.
 */
namespace _Project.Develop.Runtime.Gameplay.Dust
{
    public enum DustKind
    {
        Magnetic,
        Warm
    }
}
