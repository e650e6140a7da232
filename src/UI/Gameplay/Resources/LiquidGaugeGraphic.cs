/*
 * Renders a UI gauge as a liquid column whose surface waves and sloshes, drawn as a custom mesh.
 * SetFill only sets a target. Update eases the shown fill toward it, decays the slosh and marks
 * the mesh dirty every frame, and OnPopulateMesh then rebuilds the mesh. The same code draws
 * vertically, or left to right after ConfigureHorizontal, by swapping axes in AddVertex.
 */
using UnityEngine;
using UnityEngine.UI;

namespace _Project.Develop.Runtime.UI.Gameplay.Resources
{
    [RequireComponent(typeof(CanvasRenderer))]
    public sealed class LiquidGaugeGraphic : MaskableGraphic
    {
        private const int Segments = 18;
        [SerializeField] private Color _surfaceColor = new Color(0.8f, 0.95f, 1f, 1f);
        [SerializeField, Min(0f)] private float _surfaceThickness = 3f;
        [SerializeField, Min(0f)] private float _idleAmplitude = 1.2f;
        [SerializeField, Min(0.1f)] private float _waveSpeed = 2.6f;
        [SerializeField, Min(0.1f)] private float _waveFrequency = 1.6f;
        [SerializeField, Min(0.1f)] private float _fillSpeed = 1.5f;
        [SerializeField] private bool _horizontal;
        private float _targetFill = 1, _fill = 1, _slosh, _time;

        public void SetFill(float fill) => _targetFill = Mathf.Clamp01(fill);

        /// <summary>A WH40K stat bar: fills horizontally, full tone with a lighter leading edge.</summary>
        public void ConfigureHorizontal(Color tint)
        {
            _horizontal = true; _idleAmplitude = .35f; _surfaceThickness = 2f; color = tint;
            _surfaceColor = Color.Lerp(tint, Color.white, .45f);
        }

        /// <summary>
        /// Slosh amounts add up across calls but are capped at 9, which limits how high the waves
        /// can get.
        /// </summary>
        public void Slosh(float amount) => _slosh = Mathf.Min(_slosh + amount, 9f);

        private void Update()
        {
            if (!Application.isPlaying) return;
            // Unscaled time keeps the liquid animating while the game's time scale is zero. At a
            // fill speed of 1.5 per second, going from empty to full takes about 0.67 seconds.
            float delta = Time.unscaledDeltaTime; _time += delta;
            _fill = Mathf.MoveTowards(_fill, _targetFill, _fillSpeed * delta);
            _slosh = Mathf.Lerp(_slosh, 0f, delta * 1.4f);
            SetVerticesDirty();
        }

        protected override void OnPopulateMesh(VertexHelper mesh)
        {
            mesh.Clear(); if (_fill <= .0001f) return;
            Rect rect = GetPixelAdjustedRect();
            float length = _horizontal ? rect.width : rect.height, breadth = _horizontal ? rect.height : rect.width;
            // Waves shrink near empty or full. At fill 0.5 the factor clamps to 1, and at 0.02 it
            // is 0.02 × 12 + 0.1 = 0.34.
            float top = length * _fill, amplitude = (_idleAmplitude + _slosh) * Mathf.Clamp01(Mathf.Min(_fill, 1f - _fill) * 12f + .1f);
            // Each of the 19 columns adds four vertices: the bottom and the lower edge of the band
            // in the body colour, then that edge again and the top in the surface colour. The
            // lighter band is therefore its own strip, with a hard colour edge.
            for (int i = 0; i <= Segments; i++)
            {
                float fraction = (float)i / Segments;
                float wave = Mathf.Sin(fraction * Mathf.PI * 2f * _waveFrequency + _time * _waveSpeed) * amplitude +
                             Mathf.Sin(fraction * Mathf.PI * 2f * _waveFrequency * .5f - _time * _waveSpeed * .7f) * amplitude * .5f;
                float surface = Mathf.Clamp(top + wave, 0f, length);
                float deep = Mathf.Max(0f, surface - _surfaceThickness), across = fraction * breadth;
                AddVertex(mesh, rect, across, 0f, color); AddVertex(mesh, rect, across, deep, color);
                AddVertex(mesh, rect, across, deep, _surfaceColor); AddVertex(mesh, rect, across, surface, _surfaceColor);
            }
            for (int segment = 0; segment < Segments; segment++)
            {
                // a is the first vertex of a column and b the first of the next column. Two
                // triangles fill the body quad between them, and two fill the surface band.
                int a = segment * 4, b = a + 4;
                mesh.AddTriangle(a, a + 1, b + 1); mesh.AddTriangle(a, b + 1, b);
                mesh.AddTriangle(a + 2, a + 3, b + 3); mesh.AddTriangle(a + 2, b + 3, b + 2);
            }
        }

        private void AddVertex(VertexHelper mesh, Rect rect, float across, float along, Color tint)
        {
            Vector2 point = _horizontal ? new Vector2(rect.xMin + along, rect.yMin + across) : new Vector2(rect.xMin + across, rect.yMin + along);
            mesh.AddVert(point, tint, Vector2.zero);
        }
    }
}
