/*
 * Hero zone that marks the shared HeroEnvironment as in a dark area while the hero is inside and
 * clears the mark on exit; Bind must run first so the environment is resolved.
 */
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Infrastructure.DI;

namespace _Project.Develop.Runtime.Gameplay.World
{
    public sealed class DarkZone : HeroZone
    {
        private HeroEnvironment _environment;

        public override void Bind(DIContainer container)
        {
            base.Bind(container);
            _environment = container.Resolve<HeroEnvironment>();
        }

        protected override void OnHeroEntered()
        {
            _environment.SetInDarkArea(true);
        }

        protected override void OnHeroExited()
        {
            _environment.SetInDarkArea(false);
        }
    }
}
