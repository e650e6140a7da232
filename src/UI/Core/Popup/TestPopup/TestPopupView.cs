using System;
using UnityEngine;
using UnityEngine.UI;

namespace _Project.Develop.Runtime.UI.Core.Popup.TestPopup
{
    public class TestPopupView : PopupViewBase
    {
        [SerializeField] private Button _closeButton;

        public event Action CloseClicked;

        private void OnEnable()
        {
            _closeButton.onClick.AddListener(OnCloseClicked);
        }

        private void OnDisable()
        {
            _closeButton.onClick.RemoveListener(OnCloseClicked);
        }

        private void OnCloseClicked()
        {
            CloseClicked?.Invoke();
        }
    }
}
