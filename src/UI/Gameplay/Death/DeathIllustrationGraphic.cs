/*
 * Draws a fallback death emblem in the mesh, tinted by DangerCause. It builds a tinted ring from a
 * disk covered by a dark disk, and a darker inner circle shifted slightly up. On top go three
 * tinted strokes meeting at one point and eight short rays around the outside. SetCause stores the
 * cause and marks the vertices dirty so the mesh is rebuilt with the new tint.
 */
using _Project.Develop.Runtime.Gameplay.GameTime;
using UnityEngine;
using UnityEngine.UI;

namespace _Project.Develop.Runtime.UI.Gameplay.Death
{
	public sealed class DeathIllustrationGraphic : MaskableGraphic
	{
		private DangerCause _cause;

		public void SetCause(DangerCause cause)
		{
			_cause = cause;
			SetVerticesDirty();
		}

		protected override void OnPopulateMesh(VertexHelper mesh)
		{
			mesh.Clear();
			var rect = GetPixelAdjustedRect();
			var center = rect.center;
			// Sized to 42% of the shorter side; the outer rays reach 1.35 × size from the centre.
			var size = Mathf.Min(rect.width, rect.height) * 0.42f;
			// Cold and Heat get their own tints; every other cause falls back to a pale grey-blue.
			var tint = _cause switch
			{
				DangerCause.Cold => new Color(0.35f, 0.8f, 1),
				DangerCause.Heat => new Color(1, 0.3f, 0.12f),
				_ => new Color(0.75f, 0.75f, 0.85f)
			};
			Disk(mesh, center, size, tint);
			// The 0.88 disk covers all but the outer 12% of the tinted disk, leaving a ring: size
			// 100 gives a 12-unit band.
			Disk(mesh, center, size * 0.88f, new Color(0.08f, 0.14f, 0.2f));
			Disk(mesh, center + Vector2.up * size * 0.08f, size * 0.66f, new Color(0.02f, 0.035f, 0.055f));
			Line(mesh, center + new Vector2(-0.35f, 0.32f) * size, center + new Vector2(0.1f, -0.06f) * size, 3,
				tint);
			Line(mesh, center + new Vector2(0.1f, -0.06f) * size, center + new Vector2(-0.02f, -0.5f) * size, 3,
				tint);
			Line(mesh, center + new Vector2(0.1f, -0.06f) * size, center + new Vector2(0.45f, -0.2f) * size, 2,
				tint);
			// Rays sit every 45°, starting on +x. Starting at 1.16 × size keeps them clear of the
			// ring. Since size is 42% of the shorter side, 1.35 × size is about 57% of it, past
			// the rect's half-extent on that axis.
			for (var i = 0; i < 8; i++)
			{
				var angle = i * Mathf.PI / 4;
				var normal = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
				Line(mesh, center + normal * size * 1.16f, center + normal * size * 1.35f, 3, tint);
			}
		}

		/// <summary>
		/// This is the same triangle fan as the clock dial, but with 64 segments and angle 0 on +x,
		/// running counter-clockwise.
		/// </summary>
		private static void Disk(VertexHelper mesh, Vector2 center, float radius, Color tint)
		{
			var start = mesh.currentVertCount;
			mesh.AddVert(center, tint, Vector2.zero);
			for (var i = 0; i <= 64; i++)
			{
				var angle = i * Mathf.PI * 2 / 64;
				mesh.AddVert(center + new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * radius, tint, Vector2.zero);
			}

			for (var i = 0; i < 64; i++)
				mesh.AddTriangle(start, start + i + 1, start + i + 2);
		}

		private static void Line(VertexHelper mesh, Vector2 from, Vector2 to, float width, Color tint)
		{
			var normal = (to - from).normalized;
			// The offset is the unit direction turned 90° and scaled to half the width. When from
			// equals to, normalized yields zero and the quad collapses to a point.
			normal = new Vector2(-normal.y, normal.x) * width * 0.5f;
			var index = mesh.currentVertCount;
			mesh.AddVert(from - normal, tint, Vector2.zero);
			mesh.AddVert(to - normal, tint, Vector2.zero);
			mesh.AddVert(to + normal, tint, Vector2.zero);
			mesh.AddVert(from + normal, tint, Vector2.zero);
			mesh.AddTriangle(index, index + 1, index + 2);
			mesh.AddTriangle(index, index + 2, index + 3);
		}
	}
}
