/*
 * Forwards a HeroBagController's landing events; each Bind adds another forwarding pair, so
 * binding twice raises every event twice.
 */
namespace _Project.Develop.Runtime.Gameplay.Hero
{
    public sealed class HeroLandingEvents
    {
        public event System.Action HardLanded;
        public event System.Action Landed;

        public void Bind(HeroBagController controller)
        {
            controller.HardLanded += () => HardLanded?.Invoke();
            controller.Landed += () => Landed?.Invoke();
        }
    }
}
