/*
 * Draws a generated disc of stars behind the scene, parented to the camera, and turns it once per
 * game day. The constructor builds a 1024-pixel texture, a sprite and a child object, then calls
 * Refresh. Refresh keeps the disc under the target horizontally, at the target's starting
 * camera-space height vertically, and deep in view depth. It scales the disc to cover the screen
 * and rotates it by the day's progress. Dispose destroys the object, sprite and texture it
 * created.
 */
using _Project.Develop.Runtime.Gameplay.GameTime;

using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Infrastructure
{
    /// <summary>Ночное звездное небо как часы времени суток: диск в системе координат камеры и равномерный оборот.</summary>
    internal sealed class RotatingStarfield
    {
        private const int TextureSize = 1024;
        private const int StarCount = 1700;
        /// <summary>
        /// Also used as pixels per unit, so the 1024-pixel sprite is about 2.02 units wide and its
        /// star disc has a radius of about 1 unit. A star at the outer radius rounds to at most
        /// pixel 1020, so its glow neighbour at 1021 still fits.
        /// </summary>
        private const float DiscRadius = 508f;

        private readonly Camera _camera;
        private readonly Transform _target;
        private readonly float _verticalOffset;
        private readonly GameTimeService _time;
        private readonly Transform _disc;
        private readonly Texture2D _texture;
        private readonly Sprite _sprite;
        /// <summary>
        /// The world radius of the disc, which only ever grows.
        /// </summary>
        private float _radius;

        public RotatingStarfield(Camera camera, Transform target, GameTimeService time)
        {
            _camera = camera;
            _target = target;
            // The target's height in camera space is captured once and kept for every Refresh.
            _verticalOffset = target != null ? camera.transform.InverseTransformPoint(target.position).y : 0f;
            _time = time;
            _texture = CreateTexture();
            _sprite = Sprite.Create(
                _texture, new Rect(0f, 0f, TextureSize, TextureSize), new Vector2(.5f, .5f), DiscRadius,
                0, SpriteMeshType.FullRect);

            GameObject disc = new("Rotating starfield");
            _disc = disc.transform;
            _disc.SetParent(camera.transform, false);
            SpriteRenderer renderer = disc.AddComponent<SpriteRenderer>();
            renderer.sprite = _sprite;
            // The lowest possible sorting order, so the disc draws beneath every other renderer on
            // its layer.
            renderer.sortingOrder = short.MinValue;

            Refresh();
        }

        public void Refresh()
        {
            if (_disc == null)
                return;

            Vector3 local = _disc.localPosition;

            if (_target != null)
                local = _camera.transform.InverseTransformPoint(_target.position);
            // Only the x position follows the target; the y position stays at the captured offset.
            local.y = _verticalOffset;

            float height = _camera.orthographicSize;
            float width = height * _camera.aspect;
            // This is the distance from the disc's centre to the farthest screen corner. With
            // height 5, aspect 16/9 and the target centred, extent ≈ (8.89, 5), magnitude ≈ 10.2,
            // so the radius becomes 15.2. The extra height is margin, so the disc is not resized
            // on every small move.
            Vector2 extent = new(width + Mathf.Abs(local.x), height + Mathf.Abs(local.y));
            if (extent.magnitude > _radius)
                _radius = extent.magnitude + height;

            // Placed 90% of the way from the near to the far clip plane.
            local.z = Mathf.Lerp(_camera.nearClipPlane, _camera.farClipPlane, 0.9f);
            _disc.localPosition = local;
            _disc.localScale = Vector3.one * _radius;
            // One full clockwise turn per day; a DayProgress of 0.25 gives -90°.
            _disc.localRotation = Quaternion.Euler(0f, 0f, -360f * (float)_time.Current.DayProgress);
        }

        public void Dispose()
        {
            if (_disc != null)
                UnityEngine.Object.Destroy(_disc.gameObject);

            UnityEngine.Object.Destroy(_sprite);
            UnityEngine.Object.Destroy(_texture);
        }

        private static Texture2D CreateTexture()
        {
            // A fixed seed produces the same sky on every run.
            System.Random random = new(24601);
            Color32[] pixels = new Color32[TextureSize * TextureSize];

            for (int i = 0; i < StarCount; i++)
            {
                float angle = (float)random.NextDouble() * Mathf.PI * 2f;
                // Taking the square root of the random value spreads stars evenly over the disc's
                // area instead of bunching them at the centre.
                float radius = Mathf.Sqrt((float)random.NextDouble()) * DiscRadius;
                int x = Mathf.RoundToInt(TextureSize / 2f + Mathf.Cos(angle) * radius);
                int y = Mathf.RoundToInt(TextureSize / 2f + Mathf.Sin(angle) * radius);
                // Next excludes its upper bound, so alpha ranges from 45 to 220.
                byte brightness = (byte)random.Next(45, 221);
                Color32 star = new(208, 225, 255, brightness);

                pixels[y * TextureSize + x] = star;

                // Bright stars get four neighbour pixels at a third of their alpha; 210 gives 70.
                // These may overwrite earlier stars.
                if (brightness >= 200)
                {
                    star.a = (byte)(brightness / 3);
                    pixels[y * TextureSize + x - 1] = star;
                    pixels[y * TextureSize + x + 1] = star;
                    pixels[(y - 1) * TextureSize + x] = star;
                    pixels[(y + 1) * TextureSize + x] = star;
                }
            }

            Texture2D texture = new(TextureSize, TextureSize, TextureFormat.RGBA32, false)
            {
                name = "Starfield texture",
                filterMode = FilterMode.Bilinear,
                wrapMode = TextureWrapMode.Clamp
            };

            texture.SetPixels32(pixels);
            // No mipmaps are generated, and the CPU copy of the pixels is released because the
            // texture is marked no longer readable.
            texture.Apply(false, true);
            return texture;
        }
    }
}
