/*
 * Replaces bracketed key names in prompt text with inline TMP sprites from a keycap atlas. The
 * atlas is painted into a texture on first use and then kept in a static field. Apply turns each
 * [Key] into a sprite tag, splitting slash-separated groups into several icons; a key not found in
 * Keys stays as bracketed text. EnsureAtlas draws every keycap with DrawKey, using 5×7 letter
 * bitmaps from Glyph, and registers glyphs in Keys order so sprite index i means Keys[i].
 */
using System;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

namespace _Project.Develop.Runtime.UI.Gameplay.Interaction
{
    public static class InputPromptStyle
    {
        private static readonly string[] Keys = {
            "Q", "W", "E", "A", "S", "D", "F", "ЛКМ", "ПКМ", "Пробел", "Esc"
        };

        private static TMP_SpriteAsset _atlas;

        public static void Apply(TMP_Text label, string text)
        {
            EnsureAtlas();

            label.richText = true;
            label.spriteAsset = _atlas;
            // Matches text between square brackets, without nesting; null text is treated as
            // empty.
            label.text = Regex.Replace(text ?? "", @"\[([^\]]+)\]", match =>
            {
                string value = match.Groups[1].Value;
                // A/D is checked before the general slash case so its two icons sit together,
                // without the space that case puts between them.
                if (value == "A/D") return Icon("A") + Icon("D");
                if (value.Contains("/")) return string.Join(" ", Array.ConvertAll(value.Split('/'), part => Icon(part.Trim())));
                return Icon(value);
            });
        }

        private static string Icon(string key)
        {
            int index = Array.FindIndex(Keys, k => string.Equals(k, key, StringComparison.OrdinalIgnoreCase));
            // Keys are matched case-insensitively. An unknown key, or an index the atlas lacks,
            // gives back the bracketed text unchanged.
            if (index < 0 || _atlas == null || index >= _atlas.spriteCharacterTable.Count)
                return "[" + key + "]";
            return $"<size=150%><sprite={index}></size>";
        }

        private static void EnsureAtlas()
        {
            if (_atlas != null)
                return;

            // The texture is 512 wide; the keys' widths plus 2-pixel gaps sum to 500 (7×34 + 2×62
            // + 82 + 54, then the starting 2), so adding a key needs a width check.
            const int height = 40;
            var texture = new Texture2D(512, height, TextureFormat.RGBA32, false)
            {
                name = "Lunar pixel keycaps",
                filterMode = FilterMode.Point,
                wrapMode = TextureWrapMode.Clamp
            };
            // A new array holds only transparent zero pixels, so the texture is cleared before the
            // keys are drawn.
            Color32[] pixels = new Color32[texture.width * height];
            texture.SetPixels32(pixels);

            _atlas = ScriptableObject.CreateInstance<TMP_SpriteAsset>();
            JsonUtility.FromJsonOverwrite("{\"m_Version\":\"1.1.0\"}", _atlas);
            _atlas.name = "Gameplay Input Icons";
            _atlas.spriteSheet = texture;
            _atlas.material = new Material(Shader.Find("TextMeshPro/Sprite"));
            _atlas.material.mainTexture = texture;

            string[] labels = {
                "Q", "W", "E", "A", "S", "D", "F", "LMB", "RMB", "SPACE", "ESC"
            };
            int x = 2;
            for (int i = 0; i < Keys.Length; i++)
            {
                // The first seven keys are 32 pixels wide, the next two 60, index 9 is 80 and the
                // last is 52. Each key is drawn at y 4, and x moves on by the width plus 2.
                int width = i < 7 ? 32 : i < 9 ? 60 : i == 9 ? 80 : 52;
                DrawKey(texture, x, 4, width, labels[i]);
                var glyph = new TMP_SpriteGlyph((uint)i, new UnityEngine.TextCore.GlyphMetrics(width, 32, 0, 27, width + 4), new UnityEngine.TextCore.GlyphRect(x, 4, width, 32), 1f, 0);
                _atlas.spriteGlyphTable.Add(glyph);
                // Character codes start at 57344, the beginning of the Unicode private use area,
                // one per key. Each is named after its Keys entry.
                _atlas.spriteCharacterTable.Add(new TMP_SpriteCharacter((uint)(57344 + i), _atlas, glyph) { name = Keys[i] });
                x += width + 2;
            }

            // Uploads the pixels without mipmaps and makes the texture non-readable, so SetPixel
            // can't be used on it afterwards.
            texture.Apply(false, true);
            _atlas.UpdateLookupTables();
        }

        private static void DrawKey(Texture2D texture, int startX, int startY, int width, string label)
        {
            const int height = 32;
            var border = new Color32(154, 143, 121, 255);
            var face = new Color32(31, 38, 51, 255);
            var shadow = new Color32(10, 15, 25, 255);
            var accent = new Color32(211, 151, 79, 255);
            var letter = new Color32(246, 237, 214, 255);

            for (int y = 0; y < height; y++)
            for (int x = 0; x < width; x++)
            {
                // Cut adds the distances to the nearest side and to the nearest top or bottom
                // edge. Pixels with a cut below 3 are skipped, which bevels the corners; for
                // example, pixel (1,1) has a cut of 2 and stays transparent.
                int cut = Mathf.Min(x, width - 1 - x) + Mathf.Min(y, height - 1 - y);
                if (cut < 3) continue;
                int distance = Mathf.Min(Mathf.Min(x, width - 1 - x), Mathf.Min(y, height - 1 - y));
                // The ring one pixel in is border. The outermost ring and the rows below y 5 are
                // shadow, and the rest is face.
                Color32 color = distance == 1 ? border : distance != 0 && y >= 5 ? face : shadow;
                if (y == height - 3 && x >= 5 && x < width - 5) color = accent;
                texture.SetPixel(startX + x, startY + y, color);
            }

            int cell = 2;
            // Each letter takes 5 cells of 2 pixels plus a 2-pixel gap, without the last gap. So 3
            // letters need 34 pixels, which are centred in the key.
            int glyphWidth = label.Length * (5 * cell + 2) - 2;
            int left = startX + (width - glyphWidth) / 2;
            for (int index = 0; index < label.Length; index++)
            {
                string[] rows = Glyph(label[index]).Split('/');
                for (int row = 0; row < 7; row++)
                for (int column = 0; column < 5; column++)
                {
                    if (rows[row][column] != '1') continue;
                    // Texture y grows upward, so bitmap row 0 is drawn highest, 12 pixels above
                    // the letter baseline, which is 9 pixels above the key's bottom.
                    for (int yy = 0; yy < cell; yy++)
                    for (int xx = 0; xx < cell; xx++)
                        texture.SetPixel(left + index * (5 * cell + 2) + column * cell + xx, startY + 9 + (6 - row) * cell + yy, letter);
                }
            }
        }

        private static string Glyph(char letter)
        {
            // Each pattern is 7 rows of 5 characters separated by '/', and '1' marks a lit cell. A
            // character with no case draws nothing.
            switch (letter)
            {
                case 'A': return "01110/10001/10001/11111/10001/10001/10001";
                case 'B': return "11110/10001/10001/11110/10001/10001/11110";
                case 'C': return "01111/10000/10000/10000/10000/10000/01111";
                case 'D': return "11110/10001/10001/10001/10001/10001/11110";
                case 'E': return "11111/10000/10000/11110/10000/10000/11111";
                case 'F': return "11111/10000/10000/11110/10000/10000/10000";
                case 'L': return "10000/10000/10000/10000/10000/10000/11111";
                case 'M': return "10001/11011/10101/10101/10001/10001/10001";
                case 'P': return "11110/10001/10001/11110/10000/10000/10000";
                case 'Q': return "01110/10001/10001/10001/10101/10010/01101";
                case 'R': return "11110/10001/10001/11110/10100/10010/10001";
                case 'S': return "01111/10000/10000/01110/00001/00001/11110";
                case 'W': return "10001/10001/10001/10101/10101/11011/10001";
                default:  return "00000/00000/00000/00000/00000/00000/00000";
            }
        }
    }
}
