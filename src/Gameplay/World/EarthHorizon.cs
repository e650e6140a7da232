/*
 * Moves this object vertically between a hidden and a visible height as the hero's x position goes
 * from _startX to _endX. It is re-evaluated each LateUpdate once Bind has supplied the hero
 * context.
 */
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Infrastructure.DI;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.World
{
    public sealed class EarthHorizon : MonoBehaviour, IWorldBindable
    {
        [SerializeField] private float _startX;
        [SerializeField] private float _endX;
        [SerializeField] private float _hiddenY;
        [SerializeField] private float _visibleY;
        
        private HeroContext _hero;
        
        public void Bind(DIContainer container)
        {
            _hero = container.Resolve<HeroContext>();
        }

        private void LateUpdate()
        {
            if (_hero?.Character == null)
                return;
            float progress = Mathf.InverseLerp(_startX, _endX, _hero.Character.Position.x);
            // Smoothstep easing makes the rise start and end slowly: a progress of 0.5 stays 0.5,
            // while 0.25 becomes 0.156.
            progress = progress * progress * (3f - 2f * progress);
            Vector3 position = transform.position;
            position.y = Mathf.Lerp(_hiddenY, _visibleY, progress);
            transform.position = position;
        }
    }
}
