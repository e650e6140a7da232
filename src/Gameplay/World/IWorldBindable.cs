/*
 * Lets a world object pull the dependencies it needs from the DI container when it is bound.
 */
using _Project.Develop.Runtime.Infrastructure.DI;

namespace _Project.Develop.Runtime.Gameplay.World
{
    public interface IWorldBindable
    {
        void Bind(DIContainer container);
    }
}
