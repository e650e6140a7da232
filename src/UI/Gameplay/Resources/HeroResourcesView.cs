/*
 * Holds the four serialized gauge views for the hero's resources and exposes them read-only to the
 * presenter.
 */
using UnityEngine;

namespace _Project.Develop.Runtime.UI.Gameplay.Resources
{
    public sealed class HeroResourcesView : MonoBehaviour
    {
        [SerializeField] private ResourceGaugeView _food;
        [SerializeField] private ResourceGaugeView _energy;
        [SerializeField] private ResourceGaugeView _oxygen;
        [SerializeField] private ResourceGaugeView _warmDust;

        public ResourceGaugeView Food => _food;
        public ResourceGaugeView Energy => _energy;
        public ResourceGaugeView Oxygen => _oxygen;
        public ResourceGaugeView WarmDust => _warmDust;

        /// <summary>Every liquid in this HUD sloshes when the hero moves.</summary>
        public void Slosh(float amount)
        {
            // The same amount goes to each gauge, so all four liquids move in step.
            _food.Slosh(amount);
            _energy.Slosh(amount);
            _oxygen.Slosh(amount);
            _warmDust.Slosh(amount);
        }
    }
}
