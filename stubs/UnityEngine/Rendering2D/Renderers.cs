// Stand-in for Unity's core rendering (UnityEngine): Renderer, SpriteRenderer, MeshRenderer and MeshFilter. Nothing is
// drawn: they keep what the game sets, and a sprite renderer's bounds follow its sprite and transform.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }

        /// <summary>The stand-in keeps one material per renderer, shared or not.</summary>
        public Material material
        {
            get => sharedMaterial;
            set => sharedMaterial = value;
        }

        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }

        /// <summary>The world box of what is drawn: an empty box at the transform's position when there is nothing to draw.</summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }

        public override Bounds bounds
        {
            get
            {
                if (sprite == null)
                    return base.bounds;
                Bounds local = sprite.bounds;
                Vector3 scale = transform.lossyScale;
                Vector3 size = Vector3.Scale(local.size, scale);
                return new Bounds(transform.TransformPoint(local.center), new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
            }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }
}
