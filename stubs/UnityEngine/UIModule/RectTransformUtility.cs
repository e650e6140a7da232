// Stand-in for Unity's UI module (UnityEngine): RectTransformUtility.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>
        /// With no camera (an overlay canvas) the screen is the root canvas's rect; with a camera the screen point's
        /// ray is met with the rectangle's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (cam == null)
            {
                Transform root = rect.root;
                Vector2 corner = root is RectTransform rootRect ? rootRect.rect.position : Vector2.zero;
                Vector3 onScreen = root.TransformPoint(new Vector3(screenPoint.x + corner.x, screenPoint.y + corner.y, 0f));
                if (!Meet(onScreen, root.forward, rect.position, rect.forward, out world))
                    return false;
            }
            else
            {
                Ray ray = cam.ScreenPointToRay(screenPoint);
                if (!Meet(ray.origin, ray.direction, rect.position, rect.forward, out world))
                    return false;
            }
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        private static bool Meet(Vector3 origin, Vector3 direction, Vector3 planePoint, Vector3 planeNormal, out Vector3 point)
        {
            point = origin;
            float facing = Vector3.Dot(direction, planeNormal);
            if (Mathf.Abs(facing) < 1e-6f)
                return false;
            float distance = Vector3.Dot(planePoint - origin, planeNormal) / facing;
            point = origin + direction * distance;
            return true;
        }
    }
}
