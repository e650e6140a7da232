// Stand-in for Unity's TextMeshPro package (TMPro): font and sprite assets and the settings' default font.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.TextCore;

namespace TMPro
{
    /// <summary>A placeholder: no glyphs, since nothing is drawn.</summary>
    public class TMP_FontAsset : ScriptableObject
    {
    }

    public class TMP_SpriteAsset : ScriptableObject
    {
        /// <summary>The asset's format version, serialized as in TextMeshPro; the game writes it through JsonUtility.</summary>
        [SerializeField]
        internal string m_Version;

        public Texture spriteSheet;
        public Material material;

        public List<TMP_SpriteGlyph> spriteGlyphTable { get; } = new List<TMP_SpriteGlyph>();
        public List<TMP_SpriteCharacter> spriteCharacterTable { get; } = new List<TMP_SpriteCharacter>();

        /// <summary>Nothing to index: the stand-in draws no text, so no sprite is looked up.</summary>
        public void UpdateLookupTables()
        {
        }
    }

    /// <summary>Only built and stored: the stand-in draws no sprites, so their metrics are not kept.</summary>
    public class TMP_SpriteGlyph
    {
        public TMP_SpriteGlyph(uint index, GlyphMetrics metrics, GlyphRect glyphRect, float scale, int atlasIndex)
        {
        }
    }

    public class TMP_SpriteCharacter
    {
        public TMP_SpriteCharacter(uint unicode, TMP_SpriteAsset spriteAsset, TMP_SpriteGlyph glyph)
        {
        }

        public string name { get; set; }
    }

    public class TMP_Settings : ScriptableObject
    {
        private static TMP_FontAsset s_DefaultFontAsset;

        /// <summary>TextMeshPro's default font, as a placeholder asset.</summary>
        public static TMP_FontAsset defaultFontAsset
        {
            get
            {
                if (s_DefaultFontAsset == null)
                {
                    UIStandIn.EnsureHooked();
                    s_DefaultFontAsset = CreateInstance<TMP_FontAsset>();
                    s_DefaultFontAsset.name = "LiberationSans SDF";
                }
                return s_DefaultFontAsset;
            }
        }

        internal static void StandInReset()
        {
            s_DefaultFontAsset = null;
        }
    }
}
