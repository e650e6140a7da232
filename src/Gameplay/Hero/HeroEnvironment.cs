/*
 * Tracks whether the hero is in a tunnel and whether it is in a dark area. Each setter raises the
 * shared Changed event only when its value actually changes, so repeating the same value stays
 * silent.
 */
namespace _Project.Develop.Runtime.Gameplay.Hero
{
    public sealed class HeroEnvironment
    {
        public bool InTunnel { get; private set; }
        public event System.Action Changed;

        public void SetInTunnel(bool inTunnel)
        {
            if (InTunnel == inTunnel)
            {
                return;
            }
            InTunnel = inTunnel;
            Changed?.Invoke();
        }

        public bool InDarkArea { get; private set; }

        public void SetInDarkArea(bool value)
        {
            if (InDarkArea == value)
            {
                return;
            }
            InDarkArea = value;
            Changed?.Invoke();
        }
    }
}
