// Stand-in for Unity's UI package (UnityEngine.EventSystems): EventSystem, its selection and the host's pointer clicks.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    [DisallowMultipleComponent]
    public class EventSystem : MonoBehaviour
    {
        private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        /// <summary>The objects under the host's pointer: the last clicked object and its parents.</summary>
        private static readonly List<GameObject> s_Hovered = new List<GameObject>();

        private GameObject m_CurrentSelected;
        private bool m_SelectionGuard;

        /// <summary>The first enabled event system.</summary>
        public static EventSystem current => s_EventSystems.Count > 0 ? s_EventSystems[0] : null;

        public GameObject currentSelectedGameObject => m_CurrentSelected;

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        /// <summary>The old selection gets OnDeselect, then the new one OnSelect, both with the given event.</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError($"Attempting to select {selected} while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            if (selected != m_CurrentSelected)
            {
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            m_SelectionGuard = false;
        }

        protected virtual void OnEnable()
        {
            UIStandIn.EnsureHooked();
            s_EventSystems.Add(this);
        }

        protected virtual void OnDisable()
        {
            s_EventSystems.Remove(this);
        }

        /// <summary>Only the current event system runs its input module.</summary>
        protected virtual void Update()
        {
            if (current != this)
                return;
            BaseInputModule module = ActiveModule();
            if (module != null)
                module.Process();
        }

        private BaseInputModule ActiveModule()
        {
            foreach (BaseInputModule module in GetComponents<BaseInputModule>())
            {
                if (module.isActiveAndEnabled)
                    return module;
            }
            return null;
        }

        /// <summary>
        /// The host's click on target, as the pointer's left button: the pointer enters it, the selection is
        /// cleared unless it is what target selects, then down, up and click go to the nearest handlers (a
        /// Selectable pressed selects itself). Like a real pointer it needs the current event system with an
        /// enabled input module, and a CanvasGroup that blocks no raycasts.
        /// </summary>
        internal static void StandInClick(GameObject target)
        {
            EventSystem system = current;
            if (system == null || system.ActiveModule() == null)
            {
                Debug.LogWarning($"Click on '{target.name}' ignored: no event system with an enabled input module.");
                return;
            }
            if (!CanvasGroup.AllowsAll(target, true))
            {
                Debug.LogWarning($"Click on '{target.name}' ignored: a CanvasGroup above it blocks raycasts.");
                return;
            }

            var data = new PointerEventData(system) { button = PointerEventData.InputButton.Left };
            MoveHover(target, data);

            if (ExecuteEvents.GetEventHandler<ISelectHandler>(target) != system.currentSelectedGameObject)
                system.SetSelectedGameObject(null, data);

            GameObject pressed = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            if (pressed == null)
                pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);
            if (pressed != null && pressed == ExecuteEvents.GetEventHandler<IPointerClickHandler>(target))
                ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerClickHandler);
        }

        /// <summary>Objects left get OnPointerExit and objects entered OnPointerEnter, each the deepest first.</summary>
        private static void MoveHover(GameObject target, PointerEventData data)
        {
            var entered = new List<GameObject>();
            for (Transform t = target.transform; t != null; t = t.parent)
                entered.Add(t.gameObject);
            foreach (GameObject left in s_Hovered)
            {
                if (!entered.Contains(left))
                    ExecuteEvents.Execute(left, data, ExecuteEvents.pointerExitHandler);
            }
            foreach (GameObject gameObject in entered)
            {
                if (!s_Hovered.Contains(gameObject))
                    ExecuteEvents.Execute(gameObject, data, ExecuteEvents.pointerEnterHandler);
            }
            s_Hovered.Clear();
            s_Hovered.AddRange(entered);
        }

        internal static void StandInReset()
        {
            s_EventSystems.Clear();
            s_Hovered.Clear();
        }
    }
}
