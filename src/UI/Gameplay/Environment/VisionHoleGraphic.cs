/*
 * Darkens everything outside a soft circular hole. The mesh has a centre vertex at _centerOpacity
 * alpha. For each of 97 spokes it adds nine feather vertices, whose alpha ramps by SmoothStep from
 * the centre alpha to the graphic's alpha across _softness, and one far vertex at full colour.
 * SetHole moves and resizes the hole and rebuilds the mesh.
 */
using UnityEngine;
using UnityEngine.UI;

namespace _Project.Develop.Runtime.UI.Gameplay.Environment
{
	[RequireComponent(typeof(CanvasRenderer))]
	public sealed class VisionHoleGraphic : MaskableGraphic
	{
		private const int Segments = 96;
		private const int FeatherSteps = 8;
		private const float FarDistance = 5000;
		[SerializeField, Min(1)] private float _softness = 130;
		private Vector2 _center;
		private float _radius = 2000;
		private float _centerOpacity;

		public void SetHole(Vector2 center, float radius, float centerOpacity = 0)
		{
			_center = center;
			_radius = Mathf.Max(0, radius);
			_centerOpacity = Mathf.Clamp01(centerOpacity);
			SetVerticesDirty();
		}

		protected override void OnPopulateMesh(VertexHelper mesh)
		{
			mesh.Clear();
			Color clear = color;
			clear.a *= _centerOpacity;
			mesh.AddVert(_center, clear, Vector2.zero);
			// The far ring lies beyond the feather edge, at least FarDistance out, and past the
			// rect diagonal plus the hole's offset, so the dark area covers the rect wherever the
			// hole is.
			var far = Mathf.Max(_radius + Mathf.Max(1, _softness) + 1,
				Mathf.Max(FarDistance, rectTransform.rect.size.magnitude + _center.magnitude));
			for (var step = 0; step <= Segments; step++)
			{
				var angle = step * Mathf.PI * 2 / Segments;
				var direction = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
				for (var feather = 0; feather <= FeatherSteps; feather++)
				{
					var position = feather / (float)FeatherSteps;
					var opaque = color;
					opaque.a = Mathf.Lerp(clear.a, color.a, Mathf.SmoothStep(0, 1, position));
					mesh.AddVert(_center + direction * (_radius + Mathf.Max(1, _softness) * position),
						opaque, Vector2.zero);
				}

				mesh.AddVert(_center + direction * far, color, Vector2.zero);
			}

			for (var step = 0; step < Segments; step++)
			{
				// Each spoke holds FeatherSteps + 2 = 10 vertices after the shared centre at index
				// 0, so spoke 2 starts at 1 + 2 × 10 = 21.
				var ringStart = 1 + step * (FeatherSteps + 2);
				var nextRingStart = ringStart + FeatherSteps + 2;
				// This fan fills the hole itself; SmoothStep(0) is 0, so the first feather vertex
				// carries the centre alpha.
				mesh.AddTriangle(0, ringStart, nextRingStart);
				// Running band up to FeatherSteps includes the last quad, from the outermost
				// feather vertex to the far vertex.
				for (var band = 0; band <= FeatherSteps; band++)
				{
					mesh.AddTriangle(ringStart + band, ringStart + band + 1, nextRingStart + band + 1);
					mesh.AddTriangle(ringStart + band, nextRingStart + band + 1, nextRingStart + band);
				}
			}
		}
	}
}
