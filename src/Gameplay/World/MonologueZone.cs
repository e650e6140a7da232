/*
 * Plays a configured monologue each time the hero enters the zone, again on every re-entry.
 * Leaving the zone does nothing.
 */
using _Project.Develop.Runtime.Gameplay.Story;
using _Project.Develop.Runtime.Infrastructure.DI;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.World
{
    public sealed class MonologueZone : HeroZone
    {
        [SerializeField] private string _monologueId;
        
        [Tooltip("Новый участок пути поднимает настроение")]
        [SerializeField] private bool _isNewPlace;

        private MonologueService _monologues;

        public override void Bind(DIContainer container)
        {
            // The base call resolves the hero context that entry detection relies on.
            base.Bind(container);
            _monologues = container.Resolve<MonologueService>();
        }

        protected override void OnHeroEntered()
        {
            _monologues.Play(_monologueId, true);
        }
    }
}
