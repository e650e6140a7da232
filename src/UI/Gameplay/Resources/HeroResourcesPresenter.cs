/*
 * Binds each of the hero's four resources to a HUD gauge as a 0 to 1 fill fraction. Initialize
 * checks that every gauge is assigned, then calls Bind once per resource. Each Bind sets the
 * gauge's label, subscribes to changes and sets the current value straight away. The subscription
 * handles are collected so that Dispose can release them.
 */
using System;
using System.Collections.Generic;
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Gameplay.Resources;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.UI.Core;
using UnityEngine;

namespace _Project.Develop.Runtime.UI.Gameplay.Resources
{
    public sealed class HeroResourcesPresenter : IPresenter
    {
        private readonly HeroResources _resources;
        private readonly HeroResourcesView _view;
        private readonly List<IDisposable> _subscriptions = new List<IDisposable>();
        private bool _initialized;
        private bool _disposed;

        public HeroResourcesPresenter(HeroResources resources, HeroResourcesView view)
        {
            _resources = resources ?? throw new ArgumentNullException(nameof(resources));
            // The Unity bool conversion rejects a destroyed view as well as a null reference.
            _view = view ? view : throw new ArgumentNullException(nameof(view));
        }

        public void Initialize()
        {
            if (_disposed) throw new ObjectDisposedException(nameof(HeroResourcesPresenter));
            // Calling Initialize a second time does nothing, while a call after Dispose throws.
            if (_initialized) return;
            if (_view.Food == null || _view.Energy == null || _view.Oxygen == null || _view.WarmDust == null)
                throw new InvalidOperationException($"Assign all gauges in {nameof(HeroResourcesView)}.");
            Bind(_resources.Food, _view.Food, _resources.MaximumFood, value => value, "ЕДА");
            Bind(_resources.Energy.Current, _view.Energy, _resources.Energy.Maximum, value => value, "ЭНЕРГИЯ");
            Bind(_resources.Oxygen.Current, _view.Oxygen, _resources.Oxygen.Maximum, value => value, "КИСЛОРОД");
            Bind(_resources.WarmDust.Current, _view.WarmDust, _resources.WarmDust.Maximum, value => value, "ТЕПЛО");
            _initialized = true;
        }

        private void Bind<T>(Utilities.Foundation.Reactive.IReadOnlyVariable<T> source, ResourceGaugeView gauge,
            float maximum, Func<T, float> getAmount, string label)
        {
            gauge.SetLabel(label);
            // maximum is captured once, when Bind runs. Example: 30 of 120 gives 0.25, 150 of 120
            // clamps to 1, and a maximum of 0 yields 0 instead of dividing by zero.
            _subscriptions.Add(source.Subscribe((_, current) => gauge.SetValue(maximum > 0f ? Mathf.Clamp01(getAmount(current) / maximum) : 0f)));
            gauge.SetValue(maximum > 0f ? Mathf.Clamp01(getAmount(source.Value) / maximum) : 0f);
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            foreach (IDisposable subscription in _subscriptions) subscription.Dispose();
            _subscriptions.Clear();
        }
    }
}
