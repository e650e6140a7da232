/*
 * Loading overlay that shows a random planet sprite spinning beside a label in the bottom-right
 * corner. Awake lays out the spinner and label in code, hides the object and keeps it across scene
 * loads. Show picks a sprite and activates the object, and Update spins the spinner. While the
 * object is enabled, the localized string updates the label, and the spinner is moved to fit the
 * label's new width.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace _Project.Develop.Runtime.UI.LoadingScreen
{
    public class StandardLoadingScreen : MonoBehaviour, ILoadingScreen
    {
        [SerializeField, Min(0)]
        private float _rotationSpeed = 180f;
        [SerializeField]
        private Sprite[] _planets = Array.Empty<Sprite>();
        [SerializeField]
        private TMP_Text _loadingText;
        [SerializeField]
        private LocalizedString _loadingString;
        [SerializeField]
        private RectTransform _spinner;

        private Image _planetImage;

        public bool IsShow => gameObject.activeSelf;

        public void Hide() => gameObject.SetActive(false);

        public void Show()
        {
            // Nulls in _planets are skipped. Non-null entries are counted first, then a random
            // index among them is walked down. For [A, null, B] and index 1, A lowers it to 0, the
            // null is skipped, and B is chosen.
            int count = 0;
            foreach (Sprite planet in _planets)
                if (planet != null) count++;

            if (_planetImage != null && count > 0)
            {
                int index = Random.Range(0, count);
                foreach (Sprite planet in _planets)
                {
                    if (planet == null) continue;
                    if (index-- == 0)
                    {
                        _planetImage.sprite = planet;
                        break;
                    }
                }
            }

            // Rotation is reset so each showing starts upright.
            if (_spinner != null) _spinner.localRotation = Quaternion.identity;
            gameObject.SetActive(true);
        }

        private void Update()
        {
            if (_spinner == null) return;
            // Unscaled time keeps the spinner turning even when timeScale is zero. The negative
            // angle turns it clockwise at _rotationSpeed degrees per second.
            _spinner.Rotate(0f, 0f, -_rotationSpeed * Time.unscaledDeltaTime);
        }

        private void Awake()
        {
            if (_spinner != null)
            {
                _spinner.anchorMin = _spinner.anchorMax = new Vector2(1f, 0f);
                _spinner.pivot = new Vector2(0.5f, 0.5f);
                _spinner.anchoredPosition = new Vector2(-278f, 51f);
                _spinner.sizeDelta = new Vector2(54f, 54f);
                _planetImage = _spinner.GetComponent<Image>();
                if (_planetImage != null)
                {
                    _planetImage.type = Image.Type.Simple;
                    _planetImage.preserveAspect = true;
                    _planetImage.color = Color.white;
                    _planetImage.raycastTarget = false;
                }
            }
            if (_loadingText != null)
            {
                RectTransform rect = _loadingText.rectTransform;
                rect.anchorMin = rect.anchorMax = new Vector2(1f, 0f);
                rect.pivot = new Vector2(1f, 0f);
                rect.anchoredPosition = new Vector2(-24f, 24f);
                rect.sizeDelta = new Vector2(220f, 54f);
                _loadingText.font = TMP_Settings.defaultFontAsset;
                _loadingText.fontSize = 32f;
                _loadingText.fontStyle = FontStyles.Bold;
                _loadingText.alignment = TextAlignmentOptions.Right;
                _loadingText.text = "Загрузка";
                _loadingText.color = new Color(0.92f, 0.94f, 1f, 1f);
                _loadingText.raycastTarget = false;
                FitLoadingLabel();
            }

            Hide();
            DontDestroyOnLoad(this);
        }

        private void OnEnable() => _loadingString.StringChanged += UpdateLoadingText;
        private void OnDisable() => _loadingString.StringChanged -= UpdateLoadingText;

        private void UpdateLoadingText(string value)
        {
            // Blank values fall back to the fixed label. Other values are trimmed and lose
            // trailing dots and ellipsis characters.
            _loadingText.text = string.IsNullOrWhiteSpace(value) ? "Загрузка" : value.Trim().TrimEnd('.', '…');
            FitLoadingLabel();
        }

        private void FitLoadingLabel()
        {
            if (_loadingText == null) return;
            // The label gets its preferred width plus 4, and the spinner (54 wide, centred pivot)
            // is placed 12 units to its left: 24 margin + width + 12 gap + 27 half-size. A width
            // of 150 puts it at x = -213.
            float width = Mathf.Max(1f, _loadingText.GetPreferredValues(_loadingText.text).x) + 4f;
            _loadingText.rectTransform.sizeDelta = new Vector2(width, 54f);
            if (_spinner != null) _spinner.anchoredPosition = new Vector2(-24f - width - 12f - 27f, 51f);
        }
    }
}
