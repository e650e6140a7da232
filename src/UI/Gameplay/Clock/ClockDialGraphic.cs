/*
 * Draws a round clock face straight into the UI mesh. OnPopulateMesh first fills a full disk in
 * the rim colour, then lays a smaller disk in the graphic's own colour over it, so only a band
 * _rimWidth wide stays visible. It can then add 96 thin quads inside that band as tick marks. Disk
 * builds each filled circle as a triangle fan around one shared centre vertex.
 */
using UnityEngine;
using UnityEngine.UI;

namespace _Project.Develop.Runtime.UI.Gameplay.Clock
{
	/// <summary>Сплошной диск панели часов и кольцо с отметками.</summary>
	[AddComponentMenu("UI/Game Clock Dial")]
	public sealed class ClockDialGraphic : MaskableGraphic
	{
		/// <summary>
		/// The disk fans and the tick loop share this count, so each tick sits on a fan spoke; with
		/// every fourth tick major, there are 24 major marks.
		/// </summary>
		private const int Segments = 96;
		[SerializeField] private Color _rimColor = new(0.24f, 0.42f, 0.49f, 1);
		[SerializeField] private Color _tickColor = new(0.7f, 0.84f, 0.86f, 1);
		[SerializeField, Min(0)] private float _rimWidth = 3;
		[SerializeField] private bool _showTicks = true;

		protected override void OnPopulateMesh(VertexHelper mesh)
		{
			mesh.Clear();
			var rect = GetPixelAdjustedRect();
			var center = rect.center;
			var radius = Mathf.Min(rect.width, rect.height) * 0.5f;
			// A zero-width or zero-height rect leaves the mesh cleared and empty.
			if (radius <= 0) return;
			Disk(mesh, center, radius, _rimColor);
			// Mathf.Max clamps the inner radius at zero when _rimWidth exceeds the radius, so the
			// whole face shows rim colour.
			Disk(mesh, center, Mathf.Max(0, radius - _rimWidth), color);
			if (!_showTicks) return;
			for (var i = 0; i < Segments; i++)
			{
				var major = i % 4 == 0;
				var angle = i * Mathf.PI * 2 / Segments;
				// Sin drives x and Cos drives y, so angle 0 points up and ticks advance clockwise:
				// i = 24 lands at 3 o'clock.
				var normal = new Vector2(Mathf.Sin(angle), Mathf.Cos(angle));
				var tangent = new Vector2(normal.y, -normal.x);
				var outer = radius - _rimWidth - 6;
				// Ticks start 6 px inside the rim and run inward: major ticks are 11 px long and
				// 1.6 px wide, minor ones 4 px and 0.8 px.
				var inner = outer - (major ? 11 : 4);
				var width = major ? 1.6f : 0.8f;
				var index = mesh.currentVertCount;
				mesh.AddVert(center + normal * inner - tangent * width * 0.5f, _tickColor, Vector2.zero);
				mesh.AddVert(center + normal * outer - tangent * width * 0.5f, _tickColor, Vector2.zero);
				mesh.AddVert(center + normal * outer + tangent * width * 0.5f, _tickColor, Vector2.zero);
				mesh.AddVert(center + normal * inner + tangent * width * 0.5f, _tickColor, Vector2.zero);
				mesh.AddTriangle(index, index + 1, index + 2);
				mesh.AddTriangle(index, index + 2, index + 3);
			}
		}

		private static void Disk(VertexHelper mesh, Vector2 center, float radius, Color tint)
		{
			var start = mesh.currentVertCount;
			mesh.AddVert(center, tint, Vector2.zero);
			for (var i = 0; i <= Segments; i++)
			{
				var angle = i * Mathf.PI * 2 / Segments;
				mesh.AddVert(center + new Vector2(Mathf.Sin(angle), Mathf.Cos(angle)) * radius, tint, Vector2.zero);
			}

			for (var i = 0; i < Segments; i++)
				mesh.AddTriangle(start, start + i + 1, start + i + 2);
		}
	}
}
