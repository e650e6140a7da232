/*
 * Shows subtitle text in a themed dialogue panel and splits long text into pages that fit it.
 * SubtitleView lays out the panel lazily on first use and adds a cloned footer for the page
 * counter and the continue prompt. MessagePages measures candidate strings against the text rect
 * and packs words greedily. It breaks a word by character only when that word cannot fit on a page
 * alone.
 */
using _Project.Develop.Runtime.UI.Core;
using TMPro;
using _Project.Develop.Runtime.UI.Gameplay.Interaction;
using UnityEngine;
using UnityEngine.UI;

namespace _Project.Develop.Runtime.UI.Gameplay.Subtitles
{
    public sealed class SubtitleView : MonoBehaviour
    {
        [SerializeField] private GameObject _panel;
        [SerializeField] private TMP_Text _text;
        private TMP_Text _footer;

        private void EnsureLayout()
        {
            // _footer also serves as the laid-out flag, so the layout runs only once.
            if (_footer != null)
                return;
            var rectangle = (RectTransform)_panel.transform;
            rectangle.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 840f);
            rectangle.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 232f);
            SciFiUiTheme.Panel(rectangle.Find("Background")?.GetComponent<Image>(), "DialoguePanel", 1f);
            // With auto-sizing off, the font size stays fixed, so a page measured in Paginate has
            // the same height when it is shown.
            _text.enableAutoSizing = false; _text.richText = false; _text.overflowMode = TextOverflowModes.Masking;
            _text.alignment = TextAlignmentOptions.MidlineLeft;
            _text.rectTransform.offsetMin = new Vector2(36f, 28f); _text.rectTransform.offsetMax = new Vector2(-36f, -30f);
            _text.rectTransform.ForceUpdateRectTransforms();
            // The footer is cloned from the body text, so it starts with the same font and
            // settings before it is restyled and anchored to the bottom edge of the panel.
            _footer = Instantiate(_text, _text.transform.parent); _footer.name = "Continue and page number";
            _footer.fontSize = 20f; _footer.alignment = TextAlignmentOptions.MidlineRight;
            _footer.rectTransform.anchorMin = Vector2.zero; _footer.rectTransform.anchorMax = new Vector2(1f, 0f);
            _footer.rectTransform.pivot = new Vector2(.5f, 0f);
            _footer.rectTransform.offsetMin = new Vector2(36f, -62f); _footer.rectTransform.offsetMax = new Vector2(-36f, -10f);
            _footer.gameObject.SetActive(false);
        }

        /// <summary>
        /// The layout runs first so that pages are measured against the final text rect.
        /// </summary>
        public string[] Paginate(string text) { EnsureLayout(); return MessagePages.Split(_text, text); }
        public void Show(string text, bool confirm = false, int page = 1, int count = 1)
        {
            EnsureLayout(); _text.text = text;
            // Example: page 2 of 3 shows "2 / 3", while a single page shows no number. In that
            // case the footer stays hidden unless confirmation is requested.
            var pageText = count > 1 ? $"{page} / {count}" : "";
            InputPromptStyle.Apply(_footer, confirm ? $"{pageText}   [E] Продолжить" : pageText);
            _footer.gameObject.SetActive(confirm || count > 1);
            _panel.SetActive(true);
        }
        public void Hide() => _panel.SetActive(false);
    }

    public static class MessagePages
    {
        public static string[] Split(TMP_Text label, string text)
        {
            label.rectTransform.ForceUpdateRectTransforms();
            float width = Mathf.Max(1f, label.rectTransform.rect.width), height = Mathf.Max(1f, label.rectTransform.rect.height);
            // Height is left unbounded in the measurement so the preferred height covers the whole
            // wrapped text. The 0.1 of slack absorbs rounding.
            return Split(text, candidate => label.GetPreferredValues(candidate, width, float.PositiveInfinity).y <= height + .1f);
        }

        public static string[] Split(string text, System.Func<string, bool> fits)
        {
            var pages = new System.Collections.Generic.List<string>();
            string current = "";
            // Each token is a word plus its trailing whitespace, and null or whitespace-only text
            // yields no pages. Example, where fits means at most 10 characters: "hello world
            // again" yields "hello", "world" and "again".
            foreach (System.Text.RegularExpressions.Match token in System.Text.RegularExpressions.Regex.Matches(text ?? "", @"\S+\s*"))
            {
                if (current.Length > 0 && !fits((current + token.Value).TrimEnd()))        // whole words stay intact.
                { pages.Add(current.TrimEnd()); current = ""; }
                foreach (char letter in token.Value)              // an overlong word may break by character.
                {
                    string candidate = current + letter;
                    // Because a page must be non-empty before it can be flushed, the first
                    // character always goes in. A page is never empty, and the loop always
                    // advances.
                    if (current.Length > 0 && !fits(candidate.TrimEnd()))
                    { pages.Add(current.TrimEnd()); current = ""; }
                    current += letter;
                }
            }
            if (!string.IsNullOrWhiteSpace(current)) pages.Add(current.TrimEnd());
            return pages.ToArray();
        }
    }
}
