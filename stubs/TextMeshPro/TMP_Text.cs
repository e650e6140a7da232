// Stand-in for Unity's TextMeshPro package (TMPro): TMP_Text and TextMeshProUGUI. Text is kept and measured, not drawn.
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles
    {
        Normal = 0,
        Bold = 1
    }

    public enum TextAlignmentOptions
    {
        TopLeft = 257,
        Center = 514,
        Right = 516,
        MidlineLeft = 4097,
        MidlineRight = 4100
    }

    public enum TextOverflowModes
    {
        Overflow = 0,
        Masking = 2
    }

    /// <summary>
    /// Measuring stands in for the font: each character (an inline sprite counts as one) advances half the font
    /// size, a line is 1.2 font sizes high, words wrap at the given width and a word longer than a line breaks
    /// between characters. Rich-text tags take no room while richText is on. Margins are added around the text.
    /// </summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        private const float AdvancePerSize = 0.5f;
        private const float LineHeightPerSize = 1.2f;

        public string text { get; set; } = string.Empty;
        public TMP_FontAsset font { get; set; }
        public float fontSize { get; set; } = 36f;
        public FontStyles fontStyle { get; set; }
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        public float outlineWidth { get; set; }
        public Color32 outlineColor { get; set; }
        public bool enableAutoSizing { get; set; }
        public bool richText { get; set; } = true;
        public TextOverflowModes overflowMode { get; set; }
        public Vector4 margin { get; set; }
        public TMP_SpriteAsset spriteAsset { get; set; }

        public Vector2 GetPreferredValues(string text) => Measure(text, float.PositiveInfinity);

        public Vector2 GetPreferredValues(string text, float width, float height) => Measure(text, width);

        private Vector2 Measure(string value, float width)
        {
            string plain = value ?? string.Empty;
            if (richText)
                plain = Regex.Replace(Regex.Replace(plain, "<sprite[^>]*>", "#"), "<[^>]*>", string.Empty);
            if (plain.Length == 0)
                return Vector2.zero;

            float advance = fontSize * AdvancePerSize;
            float wrapWidth = width - margin.x - margin.z;
            int lineChars = float.IsPositiveInfinity(wrapWidth) ? int.MaxValue : Math.Max(1, (int)Math.Floor(wrapWidth / advance + 1e-4f));
            int lines = 0;
            int widest = 0;
            foreach (string paragraph in plain.Split('\n'))
            {
                lines++;
                int length = 0;
                foreach (string word in paragraph.Split(' '))
                {
                    int needed = length == 0 ? word.Length : length + 1 + word.Length;
                    if (needed <= lineChars)
                    {
                        length = needed;
                        continue;
                    }
                    if (length > 0)
                    {
                        widest = Math.Max(widest, length);
                        lines++;
                    }
                    length = word.Length;
                    while (length > lineChars)
                    {
                        widest = lineChars;
                        lines++;
                        length -= lineChars;
                    }
                }
                widest = Math.Max(widest, length);
            }
            return new Vector2(widest * advance + margin.x + margin.z, lines * fontSize * LineHeightPerSize + margin.y + margin.w);
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
