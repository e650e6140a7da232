/*
 * Holds the confirm popup's four labels and two buttons, and turns button clicks into the
 * ConfirmClicked and CancelClicked events that the presenter subscribes to. Listeners are added in
 * OnEnable and removed in OnDisable, so an inactive view raises neither event.
 */
using System;
using _Project.Develop.Runtime.UI.Core.Popup;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace _Project.Develop.Runtime.UI.Confirm
{
    public class ConfirmPopupView : PopupViewBase
    {
        [SerializeField] private TMP_Text _title;
        [SerializeField] private TMP_Text _message;
        [SerializeField] private Button _confirmButton;
        [SerializeField] private TMP_Text _confirmText;
        [SerializeField] private Button _cancelButton;
        [SerializeField] private TMP_Text _cancelText;

        public event Action ConfirmClicked;
        public event Action CancelClicked;

        /// <summary>
        /// Cancel is selected first, so a stray Submit never confirms.
        /// </summary>
        public GameObject FirstSelected => _cancelButton.gameObject;

        /// <summary>
        /// Writes all four labels in one call; the presenter passes texts that are already
        /// localized.
        /// </summary>
        public void SetTexts(string title, string message, string confirmText, string cancelText)
        {
            _title.text = title;
            _message.text = message;
            _confirmText.text = confirmText;
            _cancelText.text = cancelText;
        }

        private void OnEnable()
        {
            _confirmButton.onClick.AddListener(OnConfirmClicked);
            _cancelButton.onClick.AddListener(OnCancelClicked);
        }

        private void OnDisable()
        {
            _confirmButton.onClick.RemoveListener(OnConfirmClicked);
            _cancelButton.onClick.RemoveListener(OnCancelClicked);
        }

        /// <summary>
        /// Named forwarding methods let OnDisable remove exactly the listeners that OnEnable added.
        /// </summary>
        private void OnConfirmClicked()
        {
            ConfirmClicked?.Invoke();
        }

        private void OnCancelClicked()
        {
            CancelClicked?.Invoke();
        }
    }
}
