// Stand-in for Unity's TextCore module (UnityEngine.TextCore), as TextMeshPro's sprite glyphs use it: glyph metrics and rects.
namespace UnityEngine.TextCore
{
    /// <summary>Nothing is drawn, so the metrics are taken and not kept.</summary>
    public struct GlyphMetrics
    {
        public GlyphMetrics(float width, float height, float bearingX, float bearingY, float advance)
        {
        }
    }

    /// <summary>Nothing is drawn, so the rect is taken and not kept.</summary>
    public struct GlyphRect
    {
        public GlyphRect(int x, int y, int width, int height)
        {
        }
    }
}
