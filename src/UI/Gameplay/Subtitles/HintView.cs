/*
 * Draws two hint areas from one prefab panel: a bottom-left button prompt sized to its text, and a
 * text notification panel cloned from that panel on first use. Notifications are split into pages.
 * Update shows each page for a time set by its length, slides the panel in from the left while
 * time remains, moves to the next page, then slides the panel out and deactivates it.
 */
using _Project.Develop.Runtime.UI.Gameplay.Interaction;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace _Project.Develop.Runtime.UI.Gameplay.Subtitles
{
    public sealed class HintView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _panel;
        [SerializeField]
        private TMP_Text _text;
        [SerializeField, Min(0.05f)]
        private float _slideDuration = 0.3f;

        private RectTransform _notificationPanel;
        private TMP_Text _notificationText;
        private CanvasGroup _notificationGroup;
        private string _lastNotification;
        private float _notificationTime;
        private float _notificationProgress;
        private string[] _notificationPages;
        private int _notificationPage;

        public void ShowButtons(string text)
        {
            // Null or empty hides the prompt. Otherwise the panel is anchored to its bottom-left
            // corner, 40 by 48 units in and 520 wide, with its background switched off.
            if (string.IsNullOrEmpty(text)) { _panel.SetActive(false); return; }
            RectTransform panel = (RectTransform)_panel.transform;
            panel.anchorMin = panel.anchorMax = panel.pivot = Vector2.zero;
            panel.anchoredPosition = new Vector2(40f, 48f);
            panel.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 520f);
            Image background = panel.Find("Background")?.GetComponent<Image>();
            if (background != null) background.enabled = false;
            _text.alignment = TextAlignmentOptions.MidlineLeft;
            _text.color = Color.white;
            InputPromptStyle.Apply(_text, text);
            FitHeight(panel, _text);
            _panel.SetActive(true);
        }

        public void ShowNotification(string text)
        {
            // Repeating the current text is ignored, so a running page sequence does not restart.
            // Null or empty stops the countdown and drops the pages, and Update then slides the
            // panel out instead of hiding it at once.
            if (_lastNotification == text) return;
            _lastNotification = text;
            if (string.IsNullOrEmpty(text)) { _notificationTime = 0f; _notificationPages = null; return; }
            EnsureNotificationPanel();
            _notificationPages = MessagePages.Split(_notificationText, text);
            _notificationPage = 0;
            if (_notificationPages.Length == 0) return;
            ShowNotificationPage();
            _notificationPanel.gameObject.SetActive(true);
        }

        private void EnsureNotificationPanel()
        {
            if (_notificationPanel != null) return;
            // The clone is a sibling of the prompt panel and copies its children, so the same
            // Background and text lookups work on it.
            _notificationPanel = Instantiate(_panel, _panel.transform.parent).transform as RectTransform;
            _notificationPanel.name = "Text notifications";
            _notificationPanel.anchorMin =
                _notificationPanel.anchorMax = _notificationPanel.pivot = new Vector2(0f, 1f);
            _notificationPanel.sizeDelta = new Vector2(640f, 168f);
            _notificationText = _notificationPanel.GetComponentInChildren<TMP_Text>(true);
            _notificationText.alignment = TextAlignmentOptions.MidlineLeft;
            _notificationText.enableAutoSizing = false;
            _notificationText.richText = false;
            _notificationText.overflowMode = TextOverflowModes.Masking;
            _notificationText.color = Color.white;
            _notificationText.margin = new Vector4(32f, 28f, 32f, 28f);
            Image background = _notificationPanel.Find("Background")?.GetComponent<Image>();
            if (background != null)
            {
                background.enabled = true;
                Develop.Runtime.UI.Core.SciFiUiTheme.Panel(background, "NotificationPanel", 1f);
            }
            _notificationGroup = _notificationPanel.GetComponent<CanvasGroup>();
            if (_notificationGroup == null) _notificationGroup = _notificationPanel.gameObject.AddComponent<CanvasGroup>();
            _notificationGroup.interactable = false;
            _notificationGroup.blocksRaycasts = false;
            ApplyNotificationPosition();
            _notificationPanel.gameObject.SetActive(false);
        }

        private void Update()
        {
            // Runs only while the notification panel exists and is active. Scaled deltaTime is
            // used, so paused time freezes both the countdown and the slide.
            if (_notificationPanel == null || !_notificationPanel.gameObject.activeSelf) return;
            if (_notificationTime > 0f) _notificationTime = Mathf.Max(0f, _notificationTime - Time.deltaTime);
            // When a page's time runs out and more pages remain, the next page starts with fresh
            // time, so the panel stays out between pages.
            if (_notificationTime <= 0f && _notificationPages != null && _notificationPage + 1 < _notificationPages.Length)
            {
                _notificationPage++;
                ShowNotificationPage();
            }
            // Progress moves toward 1 while time remains and toward 0 after that, at 1 /
            // slideDuration per second, with at least 0.05 s per full slide.
            _notificationProgress = Mathf.MoveTowards(
                _notificationProgress, _notificationTime > 0f ? 1f : 0f,
                Time.deltaTime / Mathf.Max(0.05f, _slideDuration));
            ApplyNotificationPosition();
            if (_notificationTime <= 0f && _notificationProgress <= 0f) _notificationPanel.gameObject.SetActive(false);
        }

        private void ApplyNotificationPosition()
        {
            // x runs from fully past the left edge to 40. With width 640 it goes from -680 at
            // progress 0 to 40 at 1, and is about -320 halfway.
            float progress = Mathf.SmoothStep(0f, 1f, _notificationProgress);
            _notificationPanel.anchoredPosition = new Vector2(
                Mathf.Lerp(-_notificationPanel.rect.width - 40f, 40f, progress), -150f);
            _notificationGroup.alpha = 1f;
        }

        private void ShowNotificationPage()
        {
            string page = _notificationPages[_notificationPage];
            _notificationText.text = page;
            // Display time is 0.055 s per character, clamped to 4–8 s: 40 characters give 4 s, 100
            // give 5.5 s and 200 give 8 s.
            _notificationTime = Mathf.Clamp(page.Length * 0.055f, 4f, 8f);
        }

        /// <summary>
        /// The height is the text's preferred height at the current width plus 12, never under 64:
        /// 80 gives 92, and 30 gives 64.
        /// </summary>
        private static void FitHeight(RectTransform panel, TMP_Text text) =>
            panel.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,
                Mathf.Max(64f, text.GetPreferredValues(text.text, text.rectTransform.rect.width, float.PositiveInfinity).y + 12f));

        public void Hide()
        {
            ShowButtons(null);
            ShowNotification(null);
        }
    }
}
