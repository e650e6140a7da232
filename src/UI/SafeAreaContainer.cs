/*
 * Keeps a RectTransform's anchors matched to the device safe area, converting the pixel rectangle
 * into 0–1 anchor fractions on start and again whenever the safe area changes.
 */
using UnityEngine;

namespace _Project.Develop.Runtime.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class SafeAreaContainer : MonoBehaviour
    {
        private RectTransform _rectTransform;
        private Rect _lastSafeArea;

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
            UpdateArea();
        }

        private void Update()
        {
            // Polls each frame but recomputes only when the rectangle differs, such as after a
            // rotation.
            if (Screen.safeArea != _lastSafeArea)
                UpdateArea();
        }

        private void UpdateArea()
        {
            _lastSafeArea = Screen.safeArea;

            Vector2 anchorMin = _lastSafeArea.position;
            Vector2 anchorMax = _lastSafeArea.position + _lastSafeArea.size;

            // Example: on 1920×1080 with safe area x=44 and width 1832, anchors run from x 0.0229
            // to 0.977 (1876/1920); only anchors are set, so offsets left at zero make the rect
            // fill exactly that area.
            anchorMin.x /= Screen.width;
            anchorMin.y /= Screen.height;
            anchorMax.x /= Screen.width;
            anchorMax.y /= Screen.height;

            _rectTransform.anchorMin = anchorMin;
            _rectTransform.anchorMax = anchorMax;
        }
    }
}
