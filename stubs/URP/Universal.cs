// Stand-in for Unity's Universal Render Pipeline package (UnityEngine.Rendering.Universal): the camera's additional
// data, the camera extensions that reach it, and the Vignette override. Nothing is rendered: these keep plain values.
namespace UnityEngine.Rendering.Universal
{
    public class UniversalAdditionalCameraData : MonoBehaviour
    {
        internal VolumeFrameworkUpdateMode _volumeFrameworkUpdateMode = VolumeFrameworkUpdateMode.UsePipelineSettings;

        public bool renderPostProcessing { get; set; }
        public LayerMask volumeLayerMask { get; set; } = 1;
    }

    public static class CameraExtensions
    {
        /// <summary>The camera's additional data, added to the camera's object when it has none.</summary>
        public static UniversalAdditionalCameraData GetUniversalAdditionalCameraData(this Camera camera)
        {
            UniversalAdditionalCameraData data = camera.gameObject.GetComponent<UniversalAdditionalCameraData>();
            return data != null ? data : camera.gameObject.AddComponent<UniversalAdditionalCameraData>();
        }

        public static VolumeFrameworkUpdateMode GetVolumeFrameworkUpdateMode(this Camera camera)
        {
            return camera.GetUniversalAdditionalCameraData()._volumeFrameworkUpdateMode;
        }

        public static void SetVolumeFrameworkUpdateMode(this Camera camera, VolumeFrameworkUpdateMode mode)
        {
            camera.GetUniversalAdditionalCameraData()._volumeFrameworkUpdateMode = mode;
        }
    }

    public sealed class Vignette : VolumeComponent
    {
        public ColorParameter color = new ColorParameter(Color.black);
        public Vector2Parameter center = new Vector2Parameter(new Vector2(0.5f, 0.5f));
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
        public ClampedFloatParameter smoothness = new ClampedFloatParameter(0.2f, 0.01f, 1f);
        public BoolParameter rounded = new BoolParameter(false);
    }
}
