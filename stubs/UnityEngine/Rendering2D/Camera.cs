// Stand-in for Unity's core rendering (UnityEngine): Camera, Ray and Plane. Nothing is drawn; the camera does the
// projection maths for its transform, orthographic or perspective, over the whole screen (Screen.width x height).
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main => Object.FindObjectsByType<Camera>(FindObjectsSortMode.None).FirstOrDefault(camera => camera.CompareTag("MainCamera"));

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;

        public float aspect => Screen.width / (float)Screen.height;

        /// <summary>x and y from 0 to 1 across the view, z the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = orthographic ? orthographicSize : local.z * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfWidth = halfHeight * aspect;
            return new Vector3(local.x / halfWidth * 0.5f + 0.5f, local.y / halfHeight * 0.5f + 0.5f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
        }

        /// <summary>The ray starts on the near plane; an orthographic camera's rays all run along its forward axis.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = position.x / Screen.width * 2f - 1f;
            float y = position.y / Screen.height * 2f - 1f;
            if (orthographic)
            {
                Vector3 local = new Vector3(x * orthographicSize * aspect, y * orthographicSize, nearClipPlane);
                return new Ray(transform.position + transform.rotation * local, transform.forward);
            }
            float tan = (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 direction = transform.rotation * new Vector3(x * tan * aspect, y * tan, 1f);
            return new Ray(transform.position + direction * nearClipPlane, direction);
        }
    }

    public struct Ray
    {
        private Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction
        {
            get => _direction;
            set => _direction = value.normalized;
        }

        public Vector3 GetPoint(float distance) => origin + _direction * distance;
    }

    public struct Plane
    {
        private readonly Vector3 _normal;
        private readonly float _distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            _normal = inNormal.normalized;
            _distance = -Vector3.Dot(_normal, inPoint);
        }

        /// <summary>True when the ray meets the plane in front of its origin; enter is the distance along the ray.</summary>
        public bool Raycast(Ray ray, out float enter)
        {
            float facing = Vector3.Dot(ray.direction, _normal);
            if (Mathf.Abs(facing) < 1e-6f)
            {
                enter = 0f;
                return false;
            }
            enter = -(Vector3.Dot(ray.origin, _normal) + _distance) / facing;
            return enter > 0f;
        }
    }
}
