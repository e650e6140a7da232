/*
 * Base for rectangular trigger areas that poll the hero's position every frame and call
 * OnHeroEntered or OnHeroExited only when the inside state flips. The hero context comes from
 * Bind, and until then, or while no character exists, Update does nothing.
 */
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Infrastructure.DI;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.World
{
    public abstract class HeroZone : MonoBehaviour, IWorldBindable
    {
        [SerializeField] private Vector2 _size = new(4f, 30f);

        private HeroContext _hero;
        private bool _inside;

        protected abstract void OnHeroEntered();

        public virtual void Bind(DIContainer container)
        {
            _hero = container.Resolve<HeroContext>();
        }

        protected virtual void Update()
        {
            if (_hero?.Character == null)
                return;

            var offset = (Vector2)(_hero.Character.Position - transform.position);
            // The box is centred on this transform and its edges count as inside: with width 4, an
            // x offset of 2 is inside and 2.1 is not.
            var inside =
                Mathf.Abs(offset.x) <= _size.x * 0.5f &&
                Mathf.Abs(offset.y) <= _size.y * 0.5f;

            if (inside == _inside)
                return;

            // _inside starts false, so a hero already inside on the first checked frame triggers
            // an enter.
            _inside = inside;

            if (inside)
                OnHeroEntered();
            else
                OnHeroExited();
        }

        protected virtual void OnHeroExited()
        {
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = new Color(0.3f, 0.9f, 0.6f, 0.35f);
            Gizmos.DrawCube(transform.position, _size);
        }
    }
}
