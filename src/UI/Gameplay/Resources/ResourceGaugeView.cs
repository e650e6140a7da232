/*
 * Wraps one resource gauge. On Awake it applies the shared theme, and afterwards it forwards fill
 * values, labels and slosh amounts to its liquid graphic and text.
 */
using _Project.Develop.Runtime.UI.Core;
using TMPro;
using UnityEngine;

namespace _Project.Develop.Runtime.UI.Gameplay.Resources
{
    public sealed class ResourceGaugeView : MonoBehaviour, IView
    {
        [SerializeField] private LiquidGaugeGraphic _liquid;
        [SerializeField] private TMP_Text _label;

        private void Awake() => SciFiUiTheme.Gauge(transform, _liquid, _label);

        public void SetValue(float normalized) => _liquid.SetFill(normalized);
        public void SetLabel(string text) => _label.text = text;
        public void Slosh(float amount) => _liquid.Slosh(amount);
    }
}
