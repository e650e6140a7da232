/*
 * Names the four items the hero can hold, from the tent to the magnetic device.
 */
namespace _Project.Develop.Runtime.Gameplay.Hero
{
    public enum HeroItem
    {
        Tent,
        Food,
        Oxygen,
        MagneticDevice
    }
}
