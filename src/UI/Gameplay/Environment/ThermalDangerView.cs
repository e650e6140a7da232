/*
 * Builds a full-screen overlay at runtime, with cold and heat border images and a centred
 * countdown, and animates it each frame from the hero's exposure. Update does nothing until Create
 * has set the services, because _life is still null before that. Border alpha follows how much of
 * the exposure limit has elapsed. The countdown shows the time left and pulses faster and wider as
 * that share grows.
 */
using System;
using _Project.Develop.Runtime.Gameplay.GameTime;
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Gameplay.Resources;
using _Project.Develop.Runtime.Gameplay.Tents;
using _Project.Develop.Runtime.Infrastructure.AppStates;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace _Project.Develop.Runtime.UI.Gameplay.Environment
{
    public sealed class ThermalDangerView : MonoBehaviour
    {
        private HeroLifeService _life;
        private TentService _tents;
        private HeroResources _resources;
        private AppStateService _app;
        private Image _cold;
        private Image _heat;
        private TextMeshProUGUI _timer;
        private float _coldAlpha, _heatAlpha, _coldVelocity, _heatVelocity, _pulse;

        public static void Create(GameplayUIRoot ui, HeroLifeService life, TentService tents, HeroResources resources, AppStateService app)
        {
            var root = new GameObject("Thermal danger", typeof(RectTransform), typeof(ThermalDangerView));
            // Uses the VFX layer when the root has one, otherwise the HUD layer. Passing false
            // keeps the local layout, so Stretch fills the chosen parent.
            root.transform.SetParent(ui.VFXUnderPopupsLayer != null ? ui.VFXUnderPopupsLayer : ui.HUDLayer, false);
            Stretch((RectTransform)root.transform);
            var view = root.GetComponent<ThermalDangerView>();
            view._life = life;
            view._tents = tents;
            view._resources = resources;
            view._app = app;
            view._cold = Border(root.transform, "Cold", "Effects/ColdBorder");
            view._heat = Border(root.transform, "Heat", "Effects/HeatBorder");

            var label = new GameObject("Danger countdown", typeof(RectTransform), typeof(TextMeshProUGUI));
            label.transform.SetParent(root.transform, false);
            var rect = (RectTransform)label.transform;
            rect.pivot = rect.anchorMin = rect.anchorMax = new Vector2(.5f, .5f);
            rect.sizeDelta = new Vector2(440, 140);
            rect.anchoredPosition = Vector2.zero;
            view._timer = label.GetComponent<TextMeshProUGUI>();
            // Borrows the font of any TMP label under the UI root, inactive ones included. If
            // there is none, it falls back to the TMP default font.
            TMP_Text existing = ui.GetComponentInChildren<TMP_Text>(true);
            view._timer.font = existing != null ? existing.font : TMP_Settings.defaultFontAsset;
            view._timer.fontSize = 64;
            view._timer.alignment = TextAlignmentOptions.Center;
            view._timer.raycastTarget = false;
            view._timer.outlineWidth = .14f;
            view._timer.outlineColor = new Color32(8, 12, 20, 255);
            view._timer.enabled = false;
        }

        private void Update()
        {
            if (_life == null || _app.Current == AppState.Paused) return;

            bool danger = !_life.IsDead && !_resources.IsIntroProtected && !_tents.IsResting && _life.Exposure.IsInDanger;
            // Effect is elapsed time divided by the limit, clamped to 0..1, and the .01 floor
            // keeps the divisor positive. Example: 30 of 60 seconds gives .5, so the matching
            // border aims for alpha .475.
            float effect = danger ? Mathf.Clamp01((float)(_life.Exposure.ElapsedSeconds / Math.Max(.01, _life.Exposure.LimitSeconds))) : 0;
            bool cold = _life.Exposure.Cause == DangerCause.Cold;
            // In the Dead state unscaled time is used, so the fades keep moving even when time
            // scale is zero.
            float delta = _app.Current == AppState.Dead ? Time.unscaledDeltaTime : Time.deltaTime;
            _coldAlpha = Mathf.SmoothDamp(_coldAlpha, danger && cold ? effect * .95f : 0, ref _coldVelocity, .6f, Mathf.Infinity, delta);
            _heatAlpha = Mathf.SmoothDamp(_heatAlpha, danger && !cold ? effect * .95f : 0, ref _heatVelocity, .6f, Mathf.Infinity, delta);
            _cold.color = new Color(1, 1, 1, _coldAlpha);
            _heat.color = new Color(1, 1, 1, _heatAlpha);
            _timer.enabled = danger;
            if (!danger) return;

            // Rounds up, so 59.2 seconds left shows 01:00 and the display reads 00:00 only at
            // zero.
            int remaining = Mathf.CeilToInt((float)_life.Exposure.RemainingSeconds);
            _timer.text = $"<size=30>{(cold ? "ХОЛОД" : "ЖАРА")}</size>\n{remaining / 60:00}:{remaining % 60:00}";
            // As effect goes from 0 to 1, the pulse phase speeds up from 2.5 to 6 radians per
            // second and the scale swing grows from 1.5% to 4.5%.
            _pulse += delta * Mathf.Lerp(2.5f, 6f, effect);
            float pulse = Mathf.Sin(_pulse);
            _timer.transform.localScale = Vector3.one * (1 + pulse * Mathf.Lerp(.015f, .045f, effect));
            Color color = cold ? new Color(.65f, .86f, 1) : new Color(1, .65f, .3f);
            color.a = .9f + pulse * .1f;
            _timer.color = color;
        }

        /// <summary>
        /// Adds a stretched child image that ignores raycasts and uses a sprite loaded from
        /// Resources at path. It starts at zero alpha so Update can fade it in.
        /// </summary>
        private static Image Border(Transform parent, string name, string path)
        {
            var item = new GameObject(name, typeof(RectTransform), typeof(Image));
            item.transform.SetParent(parent, false);
            Stretch((RectTransform)item.transform);
            var image = item.GetComponent<Image>();
            image.sprite = UnityEngine.Resources.Load<Sprite>(path);
            image.color = new Color(1, 1, 1, 0);
            image.raycastTarget = false;
            return image;
        }

        private static void Stretch(RectTransform rect)
        {
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.offsetMin = rect.offsetMax = Vector2.zero;
        }
    }
}
