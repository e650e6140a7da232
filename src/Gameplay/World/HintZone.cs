/*
 * Shows a configured hint while the hero is inside the zone and clears it on exit. The hint is
 * keyed by a source string, so only hints from that source are removed.
 */
using _Project.Develop.Runtime.Gameplay.Story;
using _Project.Develop.Runtime.Infrastructure.DI;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.World
{
    public sealed class HintZone : HeroZone
    {
        [SerializeField] private string _source = "zone_hint";
        [SerializeField] private string _hintId;

        private HintService _hints;

        public override void Bind(DIContainer container)
        {
            // The base call must run so the hero context that drives entry detection is resolved.
            base.Bind(container);
            _hints = container.Resolve<HintService>();
        }

        protected override void OnHeroEntered()
        {
            _hints.Show(_source, _hintId, true);
        }

        protected override void OnHeroExited()
        {
            _hints.Clear(_source);
        }
    }
}
