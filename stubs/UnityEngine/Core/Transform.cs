// Stand-in for Unity's core module (UnityEngine): Transform and RectTransform hierarchies.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;
        private Vector3 _localPosition;

        public virtual Vector3 localPosition
        {
            get => _localPosition;
            set => _localPosition = value;
        }

        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public Transform root => _parent == null ? this : _parent.root;

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        /// <summary>
        /// This is a plain product of the local scales up the chain, while Unity's lossy scale also
        /// reflects rotation when scale is non-uniform.
        /// </summary>
        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == _parent)
                return;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;

            _parent?._children.Remove(this);
            _parent = newParent;
            _parent?._children.Add(this);
            if (_parent != null && gameObject._isAsset != _parent.gameObject._isAsset)
                gameObject._isAsset = _parent.gameObject._isAsset;

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = _parent == null ? Vector3.one : _parent.lossyScale;
                localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
            }
            StandIn.PlayerLoop.OnHierarchyActivityChanged(gameObject, wasActive);
        }

        public void SetSiblingIndex(int index)
        {
            // A root keeps its place here, unlike Unity, where a root transform is reordered among
            // its scene's root objects.
            if (_parent == null)
                return;
            _parent._children.Remove(this);
            _parent._children.Insert(Mathf.Clamp(index, 0, _parent._children.Count), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public bool IsChildOf(Transform other)
        {
            for (Transform t = this; t != null; t = t._parent)
            {
                if (t == other)
                    return true;
            }
            return false;
        }

        /// <summary>A path of names separated by '/', looked up among the children.</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current._children.FirstOrDefault(c => c.gameObject.name == part);
                if (current == null)
                    return null;
            }
            return current;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, point);
            return _parent == null ? local : _parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = _parent == null ? point : _parent.InverseTransformPoint(point);
            p = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(Divide(p.x, localScale.x), Divide(p.y, localScale.y), Divide(p.z, localScale.z));
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

        public IEnumerator GetEnumerator() => _children.ToList().GetEnumerator();

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in _children.ToList())
            {
                foreach (Transform t in child.SelfAndDescendants())
                    yield return t;
            }
        }

        internal virtual void CopyFrom(Transform other)
        {
            _localPosition = other.localPosition;
            localRotation = other.localRotation;
            localScale = other.localScale;
        }

        internal void Adopt(Transform other)
        {
            _parent = other._parent;
            if (_parent != null)
                _parent._children[_parent._children.IndexOf(other)] = this;
            foreach (Transform child in other._children)
            {
                child._parent = this;
                _children.Add(child);
            }
        }

        private static float Divide(float a, float b) => b == 0f ? 0f : a / b;
    }

    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        private float _z;

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>Worked out from the anchors, the offsets and the parent's rect; a root is the screen.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = ParentRect is Rect parentRect
                    ? Vector2.Scale(parentRect.size, anchorMax - anchorMin) + sizeDelta
                    : new Vector2(Screen.width, Screen.height);
                return new Rect(-Vector2.Scale(pivot, size), size);
            }
        }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, pivot);
            }
        }

        public override Vector3 localPosition
        {
            get
            {
                if (!(ParentRect is Rect parentRect))
                    return base.localPosition;
                Vector2 reference = parentRect.position + Vector2.Scale(parentRect.size, anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot));
                Vector2 local = reference + anchoredPosition;
                return new Vector3(local.x, local.y, _z);
            }
            set
            {
                base.localPosition = value;
                _z = value.z;
                if (ParentRect.HasValue)
                    anchoredPosition += (Vector2)value - (Vector2)localPosition;
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 parentSize = ParentRect?.size ?? Vector2.zero;
            int i = (int)axis;
            Vector2 delta = sizeDelta;
            delta[i] = size - parentSize[i] * (anchorMax[i] - anchorMin[i]);
            sizeDelta = delta;
        }

        /// <summary>
        /// Does nothing here, as the rect and local position are worked out on each read, while in
        /// Unity it recalculates the cached layout.
        /// </summary>
        public void ForceUpdateRectTransforms() { }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform rect)
            {
                anchorMin = rect.anchorMin;
                anchorMax = rect.anchorMax;
                anchoredPosition = rect.anchoredPosition;
                sizeDelta = rect.sizeDelta;
                pivot = rect.pivot;
                _z = rect._z;
            }
        }

        private Rect? ParentRect => parent is RectTransform rectParent ? rectParent.rect : (Rect?)null;
    }
}
