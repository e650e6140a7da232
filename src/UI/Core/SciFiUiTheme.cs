/*
 * Restyles Unity UI hierarchies with sprites looked up by name. Sprite is the shared source: the
 * first sheet lookup loads the sprite sheet from Resources and caches it, while three clock names
 * are drawn procedurally into textures on first request. Panel turns an Image into a sliced,
 * untinted panel and leaves it untouched when the sprite is missing. Apply walks a hierarchy,
 * picks a sprite per Image by its button role and object names, then hands DateText labels to
 * Date. Gauge lays out one resource gauge in a screen corner.
 */
using System.Collections.Generic;
using _Project.Develop.Runtime.UI.Gameplay.Resources;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace _Project.Develop.Runtime.UI.Core
{
    public static class SciFiUiTheme
    {
        /// <summary>
        /// Stays null until the first non-clock lookup; after that it stays a dictionary, even an
        /// empty one, so the sheet is loaded at most once.
        /// </summary>
        static Dictionary<string, Sprite> _sprites;
        static readonly Color Ink = new Color(0.04f, 0.07f, 0.12f);
        /// <summary>
        /// Clock sprites are cached apart from the sheet, so each clock texture is built at most
        /// once.
        /// </summary>
        static readonly Dictionary<string, Sprite> _clockSprites = new();

        public static Sprite Sprite(string name)
        {
            if (name == "ClockDial" || name == "ClockHand" || name == "ClockHub")
            {
                if (!_clockSprites.TryGetValue(name, out var clock))
                    _clockSprites[name] = clock = CreateClockSprite(name);
                return clock;
            }
            // The notification background stands in for the dialogue panel.
            if (name == "DialoguePanel") name = "NotificationPanel";

            if (_sprites == null)
            {
                _sprites = new Dictionary<string, Sprite>(System.StringComparer.Ordinal);
                var loaded = Resources.LoadAll<Sprite>("UI/SciFi/SciFiUI");
                for (var i = 0; i < loaded.Length; ++i)
                {
                    // If two sprites share a name, the later one in the loaded array wins.
                    _sprites[loaded[i].name] = loaded[i];
                }
            }
            // Names not in the sheet give null, which Panel and Gauge treat as "leave unchanged".
            return _sprites.TryGetValue(name, out var sprite) ? sprite : null;
        }

        /// <summary>
        /// Sizes: the dial is 128×128, the hand 16×64, and any other name (the hub) 16×16. The
        /// pixel array starts all zero, so every pixel not written stays fully transparent.
        /// </summary>
        static Sprite CreateClockSprite(string name)
        {
            var dial = name == "ClockDial";
            var width = dial ? 128 : 16;
            var height = dial ? 128 : name == "ClockHand" ? 64 : 16;
            var pixels = new Color32[width * height];
            var deep = new Color32(15, 21, 32, 255);
            var edge = new Color32(170, 182, 202, 255);
            var brass = new Color32(230, 183, 93, 255);
            var cream = new Color32(240, 238, 218, 255);
            if (dial)
            {
                // 63.5 is the midpoint of pixels 0..127, so the dial is symmetric about the
                // texture centre.
                const float center = 63.5f;
                var boundaryHours = new[] { 4f, 8f, 16f, 20f };
                for (var y = 0; y < height; ++y)
                {
                    for (var x = 0; x < width; ++x)
                    {
                        var dx = x - center;
                        var dy = y - center;
                        var radius = Mathf.Sqrt(dx * dx + dy * dy);
                        // Pixels beyond radius 62 are skipped and stay transparent, which cuts the
                        // square texture to a disc.
                        if (radius > 62f) continue;
                        var color = deep;
                        // Rings from the outside in: rim 59–62, bevel 54–59 (lighter where dy > 0,
                        // the upper half, since texture rows count up from the bottom), dark band
                        // 51–54, and sectored face inside 51.
                        if (radius > 59f) color = new Color32(45, 52, 68, 255);
                        else if (radius > 54f) color = dy > 0f ? new Color32(191, 200, 219, 255) : new Color32(114, 127, 151, 255);
                        else if (radius > 51f)
                        {
                            color = new Color32(35, 42, 59, 255);
                        }
                        else
                        {
                            // Maps the pixel's angle to 0–24 hours. Worked values: left of centre
                            // Atan2 = π gives 0, straight up π/2 gives 6, right gives 12, and
                            // straight down −π/2 gives (3π/2)·12/π = 18.
                            var hour = Mathf.Repeat((Mathf.PI - Mathf.Atan2(dy, dx)) * 12f / Mathf.PI, 24f);
                            var tritium = hour < 4f || hour >= 20f;
                            var amber = hour >= 8f && hour < 16f;
                            color = tritium ? new Color32(34, 53, 78, 255) : amber ? new Color32(138, 79, 41, 255) : new Color32(82, 78, 58, 255);
                            // Only in the outer face band (45 < r ≤ 51) is a pixel within 0.065 h
                            // of a whole hour painted brass, giving 24 tick marks.
                            if (radius > 45f && Mathf.Abs(hour - Mathf.Round(hour)) < 0.065f) color = brass;
                            foreach (var boundary in boundaryHours)
                            {
                                // Same mapping reversed: boundary 0 gives angle π, the leftward
                                // direction.
                                var angle = Mathf.PI - boundary * Mathf.PI / 12f;
                                // The first test keeps pixels less than 0.8 px from the line at
                                // that angle, and the second keeps only the half pointing away
                                // from the centre, so each boundary draws one thin dark spoke from
                                // the centre.
                                if (Mathf.Abs(dx * Mathf.Sin(angle) - dy * Mathf.Cos(angle)) < .8f && dx * Mathf.Cos(angle) + dy * Mathf.Sin(angle) > 0f)
                                    color = deep;
                            }
                        }
                        pixels[y * width + x] = color;
                    }
                }
                // Four 5×5 marks; their outer ring and middle row are dark and the other cells use
                // the edge colour. The centres at 23 and 104 keep every write inside the 128 px
                // texture.
                var marks = new[] { new Vector2(23, 23), new Vector2(104, 23), new Vector2(23, 104), new Vector2(104, 104) };
                for (var i = 0; i < marks.Length; ++i)
                    for (var dy = -2; dy <= 2; ++dy)
                        for (var dx = -2; dx <= 2; ++dx)
                            pixels[((int)marks[i].y + dy) * width + (int)marks[i].x + dx] = Mathf.Abs(dx) == 2 || Mathf.Abs(dy) == 2 || dy == 0 ? deep : edge;
                // Three 3×3 brass squares at y 119–121, starting at x 57, 63 and 69.
                for (var n = 0; n < 3; ++n)
                    for (var y = 119; y <= 121; ++y)
                        for (var x = 57 + n * 6; x <= 59 + n * 6; ++x)
                            pixels[y * width + x] = brass;
                // Four symbols sit at left (31,64), right (96,64), top (64,96) and bottom (64,31),
                // each 33 px from the centre.
                ClockSymbol(pixels, width, 31, 64, "100010001/010010010/001010100/000111000/111111111/000111000/001010100/010010010/100010001", cream);
                ClockSymbol(pixels, width, 96, 64, "000010000/000110000/000111000/001111100/001121100/011222110/011222110/001121100/000111000", new Color32(255, 194, 85, 255));
                ClockSymbol(pixels, width, 64, 96, "000010000/010010010/000000000/000111000/001111100/011111110/111111111/000000000/000000000", cream);
                ClockSymbol(pixels, width, 64, 31, "000000000/000111000/001111100/011111110/111111111/000000000/000010000/000111000/000010000", cream);
            }
            else if (name == "ClockHand")
            {
                // Rows 0–1 and 62–63 stay transparent, so the shaft starts 2 px above the pivot.
                for (var y = 2; y < 62; ++y)
                {
                    for (var x = 0; x < width; ++x)
                    {
                        // The shaft is 3 px wide below y 49, where it widens to a head that
                        // tapers: at y = 49, (62−49)/3 = 4; at y = 61 it is 0.
                        var half = y < 49 ? 1 : Mathf.Max(0, (62 - y) / 3);
                        // Pixels more than half+1 from column 8 are skipped. The outermost kept
                        // column becomes a dark outline, the left side cream, and the centre and
                        // right side brass.
                        if (Mathf.Abs(x - 8) > half + 1) continue;
                        pixels[y * width + x] = Mathf.Abs(x - 8) == half + 1 ? deep : x < 8 ? cream : brass;
                    }
                }
            }
            else
            {
                for (var y = 0; y < 16; ++y)
                {
                    for (var x = 0; x < 16; ++x)
                    {
                        // Concentric disc about the 16 px centre: 5–7 px dark, 3–5 px edge colour,
                        // and a brass core, with the corners transparent.
                        var d = Vector2.Distance(new Vector2(x, y), new Vector2(7.5f, 7.5f));
                        if (d > 7f) continue;
                        pixels[y * width + x] = d > 5f ? deep : d > 3f ? edge : brass;
                    }
                }
            }
            // Point filtering and clamping keep the hard pixel edges and stop colour bleeding from
            // the opposite border.
            var texture = new Texture2D(width, height, TextureFormat.RGBA32, false) { name = name, filterMode = FilterMode.Point, wrapMode = TextureWrapMode.Clamp };
            texture.SetPixels32(pixels);
            // Uploads without mipmaps and drops the CPU copy, so the pixels cannot be read back
            // afterwards.
            texture.Apply(false, true);
            // At 100 pixels per unit, the hand's pivot is its bottom centre, so rotating it swings
            // about its base; the dial and hub pivot at their centres.
            return UnityEngine.Sprite.Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, name == "ClockHand" ? 0f : 0.5f), 100f);
        }

        /// <summary>
        /// Each non-'0' character is one cell drawn as a 2×2 block around (cx, cy), with row 0 at
        /// the top because y grows upward. For a 9-wide bitmap midC is 4, so column 0 covers
        /// cx−8..cx−7 and column 8 covers cx+8..cx+9.
        /// </summary>
        static void ClockSymbol(Color32[] pixels, int width, int cx, int cy, string bitmap, Color32 color)
        {
            var rows = bitmap.Split('/');
            var midR = (rows.Length - 1) / 2;
            var midC = (rows[0].Length - 1) / 2;
            // The texture height is recovered from the array length, so pixels must hold whole
            // rows of width.
            var height = pixels.Length / width;
            for (var pass = 0; pass < 2; ++pass)
                for (var row = 0; row < rows.Length; ++row)
                    for (var c = 0; c < rows[row].Length; ++c)
                        for (var dy = 0; dy < 2; ++dy)
                            for (var dx = 0; dx < 2; ++dx)
                            if (rows[row][c] != '0')
                            {
                                var x = cx + (c - midC) * 2 + dx;
                                var y = cy + (midR - row) * 2 + dy;
                                // Pass 0 stamps a dark 3×3 halo around every set pixel before pass
                                // 1 fills any of them, so no halo ever covers a neighbouring
                                // cell's fill; the result is a 1 px outline.
                                if (pass == 0)
                                {
                                    for (var oy = -1; oy <= 1; ++oy)
                                        for (var ox = -1; ox <= 1; ++ox)
                                            if (x + ox >= 0 && x + ox < width && y + oy >= 0 && y + oy < height)
                                                pixels[(y + oy) * width + x + ox] = new Color32(18, 23, 33, 255);
                                }
                                else if (x >= 0 && x < width && y >= 0 && y < height)
                                    pixels[y * width + x] = rows[row][c] == '2' ? new Color32(255, 239, 188, 255) : color;
                            }
        }

        /// <summary>
        /// A null image or a sprite name not found returns with the image unchanged. A larger
        /// borderScale raises pixels per unit, so the sliced borders draw thinner; 2 halves them.
        /// </summary>
        public static void Panel(Image image, string spriteName = "PanelMedium", float borderScale = 1f)
        {
            if (image == null) return;
            var sprite = Sprite(spriteName);
            if (sprite == null) return;
            image.sprite = sprite;
            image.type = Image.Type.Sliced;
            image.pixelsPerUnitMultiplier = borderScale;
            // Resetting the colour to white shows the sprite untinted, so any earlier tint is
            // discarded.
            image.color = Color.white;
        }

        public static void Apply(GameObject root)
        {
            // Includes inactive children. The branches are checked in order and the first match
            // wins, so a button's own graphic is handled before any name rule.
            foreach (var image in root.GetComponentsInChildren<Image>(true))
            {
                var imageName = image.name;
                var button = image.GetComponent<Button>();
                // An Image counts as a button skin only when it is that button's targetGraphic;
                // other Images on the same object fall through to the name rules.
                if (button != null && button.targetGraphic == image)
                {
                    // These three names get the filled cyan style with dark Ink labels; every
                    // other button gets the neutral style with white labels.
                    var filled = imageName == "PlayButton" || imageName == "ApplyButton" || imageName == "Restart";
                    Panel(image, filled ? "ButtonCyan" : "ButtonNeutral");
                    // The button's state colours multiply the white sprite: normal leaves it
                    // unchanged, and the other states tint or dim it.
                    var colors = button.colors;
                    colors.normalColor = Color.white;
                    colors.highlightedColor = new Color(.7f, 1f, 1f);
                    colors.selectedColor = colors.highlightedColor;
                    colors.pressedColor = new Color(.48f, .75f, .8f);
                    colors.disabledColor = new Color(.55f, .6f, .7f, .65f);
                    button.colors = colors;
                    foreach (var label in button.GetComponentsInChildren<TMP_Text>(true)) label.color = filled ? Ink : Color.white;
                }
                else if (imageName == "Body" || imageName == "DeathPopup")
                    Panel(image, "PanelLarge");
                else if (imageName == "DialoguePanel")
                    Panel(image, "DialoguePanel");
                else if (imageName == "Handle")
                    Panel(image, "SliderHandle");
                else if (imageName == "Checkmark")
                    Panel(image, "CheckboxOn");
                else if (imageName.EndsWith("Dropdown", System.StringComparison.Ordinal))
                    Panel(image, "ButtonNeutral");
                else if (imageName == "Template")
                    Panel(image, "PanelMedium");
                else if (imageName == "VSyncToggle")
                    Panel(image, "CheckboxOff");
                else if (imageName == "Background" && image.GetComponentInParent<Slider>() != null)
                    Panel(image, "ButtonNeutral");
                else if (imageName == "Fill" && image.GetComponentInParent<Slider>() != null)
                    Panel(image, "FillCyan");
                else if (imageName == "Border" && image.transform.parent != null && image.transform.parent.name == "DateFrame")
                    Panel(image, "NotificationPanel");
                else if (imageName == "Inside" && image.transform.parent != null && image.transform.parent.name == "DateFrame")
                    image.enabled = false;
            }

            // This runs after the Image pass, so Date's border scale of 2 replaces the scale of 1
            // that Apply just gave the DateFrame Border.
            foreach (var label in root.GetComponentsInChildren<TMP_Text>(true))
                if (label.name == "DateText") Date(label);
        }

        /// <summary>
        /// Expects the label to have a sibling named DateFrame. Both are anchored and pivoted at
        /// top centre: the frame spans 24–88 px below the top and the label spans 28–78 px, so the
        /// text sits inside the frame.
        /// </summary>
        public static void Date(TMP_Text label)
        {
            if (label == null) return;
            var parent = label.transform.parent;
            var frame = parent.Find("DateFrame");
            if (frame != null)
            {
                var rect = (RectTransform)frame;
                rect.pivot = new Vector2(.5f, 1f);
                rect.anchorMax = rect.anchorMin = new Vector2(.5f, 1f);
                rect.anchoredPosition = new Vector2(0f, -24f);
                rect.sizeDelta = new Vector2(340f, 64f);
                Panel(frame.Find("Border")?.GetComponent<Image>(), "NotificationPanel", 2f);
                var inside = frame.Find("Inside")?.GetComponent<Image>();
                if (inside != null)
                    inside.enabled = false;
            }
            label.rectTransform.pivot = new Vector2(.5f, 1f);
            label.rectTransform.anchorMax = label.rectTransform.anchorMin = new Vector2(.5f, 1f);
            label.rectTransform.anchoredPosition = new Vector2(0f, -28f);
            label.rectTransform.sizeDelta = new Vector2(244f, 50f);
            label.fontSize = 26f;
            label.enableAutoSizing = false;
            label.alignment = TextAlignmentOptions.Center;
            label.color = new Color(.97f, .94f, .87f);
        }

        /// <summary>
        /// Dispatches on the lowercased object name. Unknown names, or a missing symbol sprite,
        /// return before any layout change.
        /// </summary>
        public static void Gauge(Transform root, LiquidGaugeGraphic liquid, TMP_Text label)
        {
            string symbol;
            int row;
            Color color;
            switch (root.name.ToLowerInvariant())
            {
                case "food": symbol = "Food"; row = -1; color = new Color(1f, .65f, .2f); break;
                case "energy": symbol = "Energy"; row = 1; color = new Color(.25f, .78f, 1f); break;
                case "oxygen": symbol = "Oxygen"; row = 2; color = new Color(.05f, .95f, 1f); break;
                case "warmdust": symbol = "Temperature"; row = 0; color = new Color(1f, .4f, .12f); break;
                default: return;
            }
            if (Sprite(symbol) == null) return;
            var rect = (RectTransform)root;
            // Pivot and anchor share one corner, so anchoredPosition is an offset from that screen
            // corner. Row −1 hangs from the top right; rows 0, 1 and 2 stack up from the bottom
            // right at y 28, 120 and 212, each 84 px tall with 8 px gaps.
            rect.pivot = rect.anchorMax = rect.anchorMin = new Vector2(1f, row < 0 ? 1f : 0f);
            rect.anchoredPosition = row < 0 ? new Vector2(-28f, -252f) : new Vector2(-28f, 28f + row * 92f);
            rect.sizeDelta = new Vector2(row < 0 ? 280f : 340f, 84f);
            var frame = root.Find("Frame")?.GetComponent<Image>();
            Panel(frame, "NotificationPanel", 2f);
            // Moving the frame to the first sibling makes it draw behind the liquid, label and
            // icon.
            if (frame != null) frame.transform.SetAsFirstSibling();
            var glass = root.Find("Glass")?.GetComponent<Image>();
            if (glass != null) glass.enabled = false;
            liquid.ConfigureHorizontal(color);
            // Symbol at the far left, short value, then a full-width lower tube.
            liquid.rectTransform.anchorMin = Vector2.zero;
            liquid.rectTransform.anchorMax = new Vector2(1, 0);
            // With both anchors on the bottom edge, the tube spans y 18–34 (16 px tall) and runs
            // from 76 px in on the left to 22 px in on the right.
            liquid.rectTransform.offsetMin = new Vector2(76f, 18f);
            liquid.rectTransform.offsetMax = new Vector2(-22f, 34f);
            label.fontSize = 20f;
            label.color = new Color(.97f, .94f, .87f);
            label.alignment = TextAlignmentOptions.MidlineLeft;
            label.rectTransform.anchorMin = Vector2.zero;
            label.rectTransform.anchorMax = new Vector2(1, 0);
            // The label fills y 38–76, directly above the tube and with the same horizontal
            // insets.
            label.rectTransform.offsetMin = new Vector2(76f, 38f);
            label.rectTransform.offsetMax = new Vector2(-22f, 76f);
            // The icon child is reused by name when present, so repeated calls don't stack new
            // icons.
            var icon = root.Find("Resource icon");
            Image image;
            if (icon != null)
                image = icon.GetComponent<Image>();
            else
            {
                var go = new GameObject("Resource icon", typeof(RectTransform), typeof(CanvasRenderer), typeof(Image)) { layer = root.gameObject.layer };
                // With worldPositionStays false, the new icon keeps its local layout under root.
                go.transform.SetParent(root, false);
                image = go.GetComponent<Image>();
            }
            image.sprite = Sprite(symbol);
            image.preserveAspect = true;
            // The icon ignores raycasts, so it never blocks clicks meant for the gauge.
            image.raycastTarget = false;
            image.rectTransform.anchorMin = image.rectTransform.anchorMax = new Vector2(0, .5f);
            image.rectTransform.pivot = new Vector2(.5f, .5f);
            // Centred 33 px in from the left edge and 44 px wide, the icon spans x 11–55, clear of
            // the tube and label that start at 76.
            image.rectTransform.anchoredPosition = new Vector2(33f, 0f);
            image.rectTransform.sizeDelta = new Vector2(44f, 52f);
        }
    }
}
