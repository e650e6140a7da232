/*
 * Collects distinct hero items. Duplicates are ignored and do not raise Collected, and HasAll
 * turns true once four distinct items are held; GameTimeController uses it to end the slowed intro
 * clock.
 */
namespace _Project.Develop.Runtime.Gameplay.Hero
{
    public sealed class HeroInventory
    {
        private readonly System.Collections.Generic.HashSet<HeroItem> _items = new();
        private const int RequiredItems = 4;

        public event System.Action<HeroItem> Collected;

        public int Count => _items.Count;
        public bool HasAll => _items.Count >= RequiredItems;

        public bool Has(HeroItem item)
        {
            return _items.Contains(item);
        }

        public void Add(HeroItem item)
        {
            if (!_items.Add(item))
            {
                return;
            }
            Collected?.Invoke(item);
        }
    }
}
