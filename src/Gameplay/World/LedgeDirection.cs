/*
 * Tells whether a ledge leads up or down.
 */
namespace _Project.Develop.Runtime.Gameplay.World
{
    public enum LedgeDirection
    {
        Up,
        Down
    }
}
