/*
 * Gate zone whose blocking collider is disabled once the hero inventory reports every item
 * collected. Until then, entering the zone plays the "need_items" monologue. Bind subscribes to
 * inventory collection and OnDestroy unsubscribes.
 */
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Gameplay.Story;
using _Project.Develop.Runtime.Infrastructure.DI;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.World
{
    public sealed class ExplorationGate : HeroZone
    {
        [SerializeField] private Collider2D _blocker;

        private HeroInventory _inventory;
        private MonologueService _monologues;

        public override void Bind(DIContainer container)
        {
            base.Bind(container);
            _inventory = container.Resolve<HeroInventory>();
            _monologues = container.Resolve<MonologueService>();
            _inventory.Collected += OnCollected;
        }

        private void OnCollected(HeroItem item)
        {
            // This is checked on each collection, so the blocker opens on the item that completes
            // the set; nothing here enables it again.
            if (_inventory.HasAll && _blocker != null)
                _blocker.enabled = false;
        }

        protected override void OnHeroEntered()
        {
            if (!_inventory.HasAll)
                _monologues.Play("need_items", false);
        }

        private void OnDestroy()
        {
            if (_inventory != null)
                _inventory.Collected -= OnCollected;
        }
    }
}
