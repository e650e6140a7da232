// Stand-in for Unity's Localization package (UnityEngine.Localization): LocalizedString, a serialized reference to one
// entry of a string table (m_TableReference: the table's name, m_TableEntryReference: the entry's key). A handler added
// to StringChanged gets the current text at once and again after every change of the selected locale. An empty
// reference reads as an empty string.
using System;
using UnityEngine.Localization.Settings;

namespace UnityEngine.Localization
{
    [Serializable]
    public class LocalizedString
    {
        public delegate void ChangeHandler(string value);

        [SerializeField] private string m_TableReference;
        [SerializeField] private string m_TableEntryReference;

        private ChangeHandler _handlers;

        public event ChangeHandler StringChanged
        {
            add
            {
                if (_handlers == null)
                    LocalizationSettings.SelectedLocaleChanged += OnSelectedLocaleChanged;
                _handlers += value;
                value?.Invoke(CurrentText());
            }
            remove
            {
                _handlers -= value;
                if (_handlers == null)
                    LocalizationSettings.SelectedLocaleChanged -= OnSelectedLocaleChanged;
            }
        }

        private void OnSelectedLocaleChanged(Locale locale) => _handlers?.Invoke(CurrentText());

        private string CurrentText()
        {
            if (string.IsNullOrEmpty(m_TableReference) || string.IsNullOrEmpty(m_TableEntryReference))
                return string.Empty;

            return LocalizationSettings.StringDatabase.GetLocalizedString(m_TableReference, m_TableEntryReference);
        }
    }
}
