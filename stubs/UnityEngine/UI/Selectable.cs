// Stand-in for Unity's UI package (UnityEngine.UI): Selectable, with interactability, selection and navigation.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    public class Selectable : MonoBehaviour, IMoveHandler, IPointerDownHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition
        {
            None,
            ColorTint,
            SpriteSwap,
            Animation
        }

        /// <summary>The active and enabled selectables, which automatic navigation chooses from.</summary>
        private static readonly List<Selectable> s_Selectables = new List<Selectable>();

        [SerializeField] private Navigation m_Navigation = new Navigation { mode = Navigation.Mode.Automatic };
        [SerializeField] private Transition m_Transition = Transition.ColorTint;
        [SerializeField] private ColorBlock m_Colors;
        [SerializeField] private Graphic m_TargetGraphic;
        [SerializeField] private bool m_Interactable = true;

        public Navigation navigation
        {
            get => m_Navigation;
            set => m_Navigation = value;
        }

        public Transition transition
        {
            get => m_Transition;
            set => m_Transition = value;
        }

        public ColorBlock colors
        {
            get => m_Colors;
            set => m_Colors = value;
        }

        public Graphic targetGraphic
        {
            get => m_TargetGraphic;
            set => m_TargetGraphic = value;
        }

        /// <summary>Turning it off while this is selected clears the selection.</summary>
        public bool interactable
        {
            get => m_Interactable;
            set
            {
                if (m_Interactable == value)
                    return;
                m_Interactable = value;
                if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                    EventSystem.current.SetSelectedGameObject(null);
            }
        }

        /// <summary>Its own flag, and no enabled CanvasGroup above it with interactable off.</summary>
        public virtual bool IsInteractable() => m_Interactable && CanvasGroup.AllowsAll(gameObject, false);

        protected virtual void OnEnable()
        {
            UIStandIn.EnsureHooked();
            s_Selectables.Add(this);
        }

        protected virtual void OnDisable()
        {
            s_Selectables.Remove(this);
        }

        public virtual Selectable FindSelectableOnLeft() => Find(Navigation.Mode.Horizontal, m_Navigation.selectOnLeft, Vector3.left);
        public virtual Selectable FindSelectableOnRight() => Find(Navigation.Mode.Horizontal, m_Navigation.selectOnRight, Vector3.right);
        public virtual Selectable FindSelectableOnUp() => Find(Navigation.Mode.Vertical, m_Navigation.selectOnUp, Vector3.up);
        public virtual Selectable FindSelectableOnDown() => Find(Navigation.Mode.Vertical, m_Navigation.selectOnDown, Vector3.down);

        /// <summary>A move selects the neighbour in its direction, if there is one and it is active.</summary>
        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable next = null;
            switch (eventData.moveDir)
            {
                case MoveDirection.Left:
                    next = FindSelectableOnLeft();
                    break;
                case MoveDirection.Right:
                    next = FindSelectableOnRight();
                    break;
                case MoveDirection.Up:
                    next = FindSelectableOnUp();
                    break;
                case MoveDirection.Down:
                    next = FindSelectableOnDown();
                    break;
            }
            if (next != null && next.isActiveAndEnabled)
                eventData.selectedObject = next.gameObject;
        }

        /// <summary>A left press selects an interactable selectable that takes part in navigation.</summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            if (IsInteractable() && m_Navigation.mode != Navigation.Mode.None && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }

        /// <summary>The selected look is not drawn; handling the event keeps a pressed selectable selected.</summary>
        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }

        /// <summary>Explicit gives the set neighbour; a mode with this axis finds one; any other gives none.</summary>
        private Selectable Find(Navigation.Mode axis, Selectable explicitNeighbour, Vector3 localDirection)
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit)
                return explicitNeighbour;
            if ((m_Navigation.mode & axis) != 0)
                return FindSelectable(transform.rotation * localDirection);
            return null;
        }

        /// <summary>
        /// From the edge of this rect in the direction, the interactable navigable selectable ahead of it that scores
        /// best, the score being the distance along the direction over the squared distance.
        /// </summary>
        private Selectable FindSelectable(Vector3 direction)
        {
            direction = direction.normalized;
            Vector3 localDirection = Quaternion.Inverse(transform.rotation) * direction;
            Vector3 origin = transform.TransformPoint(EdgePoint(transform as RectTransform, localDirection));
            float bestScore = 0f;
            Selectable best = null;
            foreach (Selectable candidate in s_Selectables)
            {
                if (candidate == this || !candidate.IsInteractable() || candidate.m_Navigation.mode == Navigation.Mode.None)
                    continue;
                Vector3 center = candidate.transform is RectTransform rect ? (Vector3)rect.rect.center : Vector3.zero;
                Vector3 toCandidate = candidate.transform.TransformPoint(center) - origin;
                float along = Vector3.Dot(direction, toCandidate);
                if (along <= 0f)
                    continue;
                float score = along / toCandidate.sqrMagnitude;
                if (score > bestScore)
                {
                    bestScore = score;
                    best = candidate;
                }
            }
            return best;
        }

        private static Vector3 EdgePoint(RectTransform rect, Vector2 direction)
        {
            if (rect == null)
                return Vector3.zero;
            Rect area = rect.rect;
            float largest = Mathf.Max(Mathf.Abs(direction.x), Mathf.Abs(direction.y));
            if (largest > 0f)
                direction /= largest;
            return area.center + Vector2.Scale(area.size, direction * 0.5f);
        }

        internal static void StandInReset()
        {
            s_Selectables.Clear();
        }
    }
}
