// Stand-in for Unity's core module (UnityEngine): the asset types. Art is not shipped: these are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public enum TextureFormat
    {
        RGBA32 = 4
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Default = 7
    }

    public class Texture2D : Texture
    {
        private Color32[] _pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color32[width * height];
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear) : this(width, height) { }

        internal Texture2D() : this(1, 1) { }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && x < width && y >= 0 && y < height)
                _pixels[y * width + x] = color;
        }

        /// <summary>
        /// Any array is accepted and cloned here, whatever its length, unlike Unity, which rejects
        /// an array shorter than width times height.
        /// </summary>
        public void SetPixels32(Color32[] colors) => _pixels = (Color32[])colors.Clone();
        public Color32[] GetPixels32() => (Color32[])_pixels.Clone();

        /// <summary>The nearest pixel: nothing is drawn, so no filtering is needed.</summary>
        public Color GetPixelBilinear(float u, float v)
        {
            // Coordinates outside 0 to 1 are clamped to the edge here whatever wrapMode says,
            // unlike Unity, which wraps them when wrapMode is Repeat.
            int x = Mathf.Clamp((int)(u * width), 0, width - 1);
            int y = Mathf.Clamp((int)(v * height), 0, height - 1);
            return _pixels[y * width + x];
        }

        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        public static Texture2D whiteTexture
        {
            get
            {
                // A new texture is built on every read here, unlike Unity, which hands back one
                // shared built-in white texture.
                var texture = new Texture2D(4, 4) { name = "white" };
                texture.SetPixels32(Enumerable.Repeat(new Color32(255, 255, 255, 255), 16).ToArray());
                return texture;
            }
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }

        public bool Create() => true;
        public void Release() { }
    }

    public enum SpriteMeshType
    {
        FullRect,
        Tight
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; } = new Texture2D();
        public Rect rect { get; private set; } = new Rect(0f, 0f, 1f, 1f);
        public Rect textureRect => rect;
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            // The pivot is ignored, so bounds stay centred on the origin, unlike Unity, where the
            // pivot offsets the sprite's bounds.
            return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture.name };
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
        {
            return Create(texture, rect, pivot, pixelsPerUnit);
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name yields a new shader here, unlike Unity, which returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; name = shader?.name; }
        public Material(Material source) { shader = source.shader; color = source.color; name = source.name; }

        internal Material() { }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }

        /// <summary>Nothing is drawn: shader properties are not kept.</summary>
        public void SetFloat(string name, float value) { }

        public void SetTexture(string name, Texture value) { }
    }

    public class Font : Object { }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        /// <summary>
        /// Setting triangles leaves bounds as they were until RecalculateBounds is called, unlike
        /// Unity, which recalculates the bounds when triangles are assigned.
        /// </summary>
        public int[] triangles { get; set; } = new int[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public Bounds bounds { get; private set; }

        public void MarkDynamic() { }

        public void RecalculateBounds()
        {
            if (vertices.Length == 0)
            {
                bounds = default;
                return;
            }
            Vector3 min = vertices[0], max = vertices[0];
            foreach (Vector3 v in vertices)
            {
                min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
                max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }
    }

    [Serializable]
    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 center { get; set; }
        public Vector3 extents { get; set; }
        public Vector3 size => extents * 2f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }

    [Serializable]
    public struct LayerMask
    {
        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }
}
