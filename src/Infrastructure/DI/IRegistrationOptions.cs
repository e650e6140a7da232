/*
 * Lets a registration ask, through NonLazy, for its instance to be created eagerly.
 */
namespace _Project.Develop.Runtime.Infrastructure.DI
{
    public interface IRegistrationOptions
    {
        void NonLazy();
    }
}
