// Stand-in for Unity's UI module (UnityEngine): Canvas, CanvasRenderer and the raycast filter interface. Nothing is drawn.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    /// <summary>A root canvas covers the screen: RectTransform works its rect out from the screen size.</summary>
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
    }

    /// <summary>Holds what a Graphic draws in Unity; the stand-in keeps the built mesh on the Graphic itself.</summary>
    public sealed class CanvasRenderer : Component
    {
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}
