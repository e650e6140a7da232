/*
 * Marks a type that needs a separate Initialize call after construction.
 */
namespace _Project.Develop.Runtime.Infrastructure.DI
{
    public interface IInitializable
    {
        void Initialize();
    }
}
