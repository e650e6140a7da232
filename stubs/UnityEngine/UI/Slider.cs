// Stand-in for Unity's UI package (UnityEngine.UI): Slider, a horizontal one from min to max.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// The value is kept within min and max (whole when m_WholeNumbers is on); a change raises onValueChanged, except
    /// through SetValueWithoutNotify. Moving min or max re-clamps the value, with the event. Left and right change
    /// the value by a step when no neighbour is set that way.
    /// </summary>
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue
        {
            get => m_MinValue;
            set
            {
                if (m_MinValue == value)
                    return;
                m_MinValue = value;
                Set(m_Value, true);
            }
        }

        public float maxValue
        {
            get => m_MaxValue;
            set
            {
                if (m_MaxValue == value)
                    return;
                m_MaxValue = value;
                Set(m_Value, true);
            }
        }

        public virtual float value
        {
            get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value;
            set => Set(value, true);
        }

        public SliderEvent onValueChanged => m_OnValueChanged;

        /// <summary>A tenth of the range, or 1 with whole numbers.</summary>
        private float StepSize => m_WholeNumbers ? 1f : (m_MaxValue - m_MinValue) * 0.1f;

        public virtual void SetValueWithoutNotify(float input) => Set(input, false);

        public override void OnMove(AxisEventData eventData)
        {
            if (isActiveAndEnabled && IsInteractable())
            {
                if (eventData.moveDir == MoveDirection.Left && FindSelectableOnLeft() == null)
                {
                    Set(value - StepSize, true);
                    return;
                }
                if (eventData.moveDir == MoveDirection.Right && FindSelectableOnRight() == null)
                {
                    Set(value + StepSize, true);
                    return;
                }
            }
            base.OnMove(eventData);
        }

        /// <summary>With automatic navigation left and right belong to the value.</summary>
        public override Selectable FindSelectableOnLeft() => navigation.mode == Navigation.Mode.Automatic ? null : base.FindSelectableOnLeft();

        public override Selectable FindSelectableOnRight() => navigation.mode == Navigation.Mode.Automatic ? null : base.FindSelectableOnRight();

        private void Set(float input, bool sendCallback)
        {
            float clamped = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers)
                clamped = Mathf.Round(clamped);
            if (m_Value == clamped)
                return;
            m_Value = clamped;
            if (sendCallback)
                m_OnValueChanged.Invoke(clamped);
        }
    }
}
