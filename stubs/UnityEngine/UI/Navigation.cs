// Stand-in for Unity's UI package (UnityEngine.UI): Navigation and ColorBlock, the settings of a Selectable.
using System;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
    {
        /// <summary>Automatic is Horizontal and Vertical together.</summary>
        [Flags]
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
        }

        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
    }

    /// <summary>The tints of a Selectable's states; kept, not drawn.</summary>
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color selectedColor { get; set; }
        public Color disabledColor { get; set; }
    }
}
