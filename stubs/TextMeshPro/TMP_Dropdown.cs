// Stand-in for Unity's TextMeshPro package (TMPro): TMP_Dropdown, its options, value and list.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// The value is an index into the options, clamped to them; a change raises onValueChanged, except through
    /// SetValueWithoutNotify, and shows the option's text in the caption. A click or a submit opens the list: a
    /// child "Dropdown List" with a Toggle "Item i: text" per option, the current one selected; picking an item
    /// sets the value, closes the list and selects the dropdown again.
    /// </summary>
    public class TMP_Dropdown : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                m_Text = text;
            }

            public string text
            {
                get => m_Text;
                set => m_Text = value;
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private TMP_Text m_CaptionText;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        private GameObject m_List;

        public int value
        {
            get => m_Value;
            set => SetValue(value, true);
        }

        public DropdownEvent onValueChanged => m_OnValueChanged;

        public void SetValueWithoutNotify(int input) => SetValue(input, false);

        public void RefreshShownValue()
        {
            if (m_CaptionText != null)
                m_CaptionText.text = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value].text : string.Empty;
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        public void AddOptions(List<string> options)
        {
            foreach (string option in options)
                m_Options.Add(new OptionData(option));
            RefreshShownValue();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
                Show();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Show();
        }

        public void Show()
        {
            if (m_List != null || !isActiveAndEnabled || !IsInteractable() || m_Options.Count == 0)
                return;
            // Unlike TextMeshPro, which clones the dropdown's template and puts a full-screen
            // blocker behind the list, this stub builds the list from new plain objects and adds
            // no blocker, so a click outside the list does not close it.
            m_List = new GameObject("Dropdown List", typeof(RectTransform));
            m_List.transform.SetParent(transform, false);
            var items = new Toggle[m_Options.Count];
            for (int i = 0; i < items.Length; i++)
            {
                var item = new GameObject($"Item {i}: {m_Options[i].text}", typeof(RectTransform), typeof(Toggle));
                item.transform.SetParent(m_List.transform, false);
                var label = new GameObject("Item Label", typeof(RectTransform), typeof(TextMeshProUGUI));
                label.transform.SetParent(item.transform, false);
                label.GetComponent<TextMeshProUGUI>().text = m_Options[i].text;
                items[i] = item.GetComponent<Toggle>();
                items[i].SetIsOnWithoutNotify(i == m_Value);
                int index = i;
                items[i].onValueChanged.AddListener(_ => OnSelectItem(index));
            }
            for (int i = 0; i < items.Length; i++)
            {
                items[i].navigation = new Navigation
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnUp = i > 0 ? items[i - 1] : null,
                    selectOnDown = i < items.Length - 1 ? items[i + 1] : null
                };
            }
            if (EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(items[Mathf.Clamp(m_Value, 0, items.Length - 1)].gameObject);
        }

        public void Hide()
        {
            if (m_List == null)
                return;
            // TextMeshPro fades the list out and destroys it after a delay; this stub deactivates
            // and destroys it at once.
            m_List.SetActive(false);
            Destroy(m_List);
            m_List = null;
            if (EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject);
        }

        protected override void OnDisable()
        {
            if (m_List != null)
            {
                Destroy(m_List);
                m_List = null;
            }
            base.OnDisable();
        }

        private void OnSelectItem(int index)
        {
            value = index;
            Hide();
        }

        private void SetValue(int input, bool sendCallback)
        {
            if (input == m_Value || m_Options.Count == 0)
                return;
            m_Value = Mathf.Clamp(input, 0, m_Options.Count - 1);
            RefreshShownValue();
            if (sendCallback)
                m_OnValueChanged.Invoke(m_Value);
        }
    }
}
