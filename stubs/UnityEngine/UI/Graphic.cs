// Stand-in for Unity's UI package (UnityEngine.UI): Graphic and MaskableGraphic. Nothing is drawn, but the mesh is built.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A graphic marked dirty builds its mesh through OnPopulateMesh once, after the frame's Update, or at once
    /// when the stand-in reads the mesh. Only active and enabled graphics are built; enabling marks them dirty.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : MonoBehaviour
    {
        private static readonly List<Graphic> s_Dirty = new List<Graphic>();

        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        private readonly VertexHelper m_Mesh = new VertexHelper();
        private bool m_VerticesDirty;

        public virtual Color color
        {
            get => m_Color;
            set
            {
                if (m_Color == value)
                    return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget
        {
            get => m_RaycastTarget;
            set => m_RaycastTarget = value;
        }

        public RectTransform rectTransform => transform as RectTransform;

        public virtual void SetVerticesDirty()
        {
            UIStandIn.EnsureHooked();
            m_VerticesDirty = true;
            if (!s_Dirty.Contains(this))
                s_Dirty.Add(this);
        }

        public Rect GetPixelAdjustedRect() => rectTransform.rect;

        protected virtual void OnEnable()
        {
            SetVerticesDirty();
        }

        /// <summary>A quad over the rect in the graphic's color.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect rect = GetPixelAdjustedRect();
            vh.Clear();
            vh.AddVert(new Vector3(rect.xMin, rect.yMin, 0f), color, new Vector4(0f, 0f, 0f, 0f));
            vh.AddVert(new Vector3(rect.xMin, rect.yMax, 0f), color, new Vector4(0f, 1f, 0f, 0f));
            vh.AddVert(new Vector3(rect.xMax, rect.yMax, 0f), color, new Vector4(1f, 1f, 0f, 0f));
            vh.AddVert(new Vector3(rect.xMax, rect.yMin, 0f), color, new Vector4(1f, 0f, 0f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        private void Rebuild()
        {
            m_VerticesDirty = false;
            m_Mesh.Clear();
            OnPopulateMesh(m_Mesh);
        }

        /// <summary>Builds the meshes of the graphics marked dirty; an exception is logged and the rest still build.</summary>
        internal static void StandInRebuildDirty()
        {
            Graphic[] dirty = s_Dirty.ToArray();
            s_Dirty.Clear();
            foreach (Graphic graphic in dirty)
            {
                if (graphic == null || !graphic.m_VerticesDirty || !graphic.isActiveAndEnabled)
                    continue;
                try
                {
                    graphic.Rebuild();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                }
            }
        }

        internal static void StandInReset()
        {
            s_Dirty.Clear();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
