// Stand-in for Unity's UI package (UnityEngine.UI): CanvasScaler, GraphicRaycaster and AspectRatioFitter, values only.
namespace UnityEngine.UI
{
    /// <summary>The stand-in's root canvas is the screen at scale 1.</summary>
    public class CanvasScaler : MonoBehaviour
    {
    }

    /// <summary>The host clicks objects by name, so nothing is cast; see EventSystem.StandInClick.</summary>
    public class GraphicRaycaster : MonoBehaviour
    {
    }

    /// <summary>Keeps the mode and ratio; the rect is not resized, since nothing reads the result.</summary>
    public class AspectRatioFitter : MonoBehaviour
    {
        public enum AspectMode
        {
            None,
            WidthControlsHeight,
            HeightControlsWidth,
            FitInParent,
            EnvelopeParent
        }

        public AspectMode aspectMode { get; set; }
        public float aspectRatio { get; set; } = 1f;
    }
}
