/*
 * Moves a body along a signed horizontal direction and reports its resulting velocity.
 */
namespace _Project.Develop.Runtime.Gameplay.Characters.Movements.Movement
{
    public interface IDirectionalMover
    {
        UnityEngine.Vector2 CurrentVelocity { get; }
        void SetMoveDirection(float direction);
    }
}
