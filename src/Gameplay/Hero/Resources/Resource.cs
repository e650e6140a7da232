/*
 * Holds a float clamped between zero and a positive, finite maximum, exposed as a read-only
 * reactive variable. The initial value is clamped too. Spend and Restore reject NaN, infinite or
 * negative amounts, and otherwise saturate at the bounds, so spending 30 from 20 leaves 0.
 */
using _Project.Develop.Runtime.Utilities.Foundation.Reactive;
using System;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Hero.Resources
{
    public sealed class Resource
    {
        private readonly ReactiveVariable<float> _current;
        public IReadOnlyVariable<float> Current => _current;
        public float Maximum { get; }

        public Resource(float maximum, float initial)
        {
            if (float.IsNaN(maximum) || float.IsInfinity(maximum) || maximum <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(maximum));
            }
            Maximum = maximum;
            _current = new ReactiveVariable<float>(Mathf.Clamp(initial, 0, maximum));
        }

        public void Spend(float amount)
        {
            ValidateAmount(amount);
            _current.Value = Mathf.Max(0, _current.Value - amount);
        }

        public void Restore(float amount)
        {
            ValidateAmount(amount);
            _current.Value = Mathf.Min(Maximum, _current.Value + amount);
        }

        private static void ValidateAmount(float amount)
        {
            if (float.IsNaN(amount) || float.IsInfinity(amount) || amount < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(amount));
            }
        }
    }
}
