/*
 * Swaps a control's image between a released and an activated sprite while it is pressed or
 * latched. It also fades and pulses a caption when the control is hovered or was reached by
 * navigation, and accepts raycasts only where the released sprite is opaque enough. Initialize
 * must run first; it supplies the parts and resets state. A static field shared by all instances
 * marks the hovered control, so hover shows at most one caption, and keyboard selection clears it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace _Project.Develop.Runtime.UI.MainScene
{
	public sealed class CockpitControl : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler,
		IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler, ICanvasRaycastFilter
	{
		/// <summary>
		/// While non-null, only this instance shows its caption, whatever the keyboard selection
		/// is.
		/// </summary>
		private static CockpitControl _hovered;

		private Image _image;
		private Button _button;
		private Sprite _released;
		private Sprite _activated;
		private TMP_Text _caption;
		/// <summary>
		/// True only when the selection arrived as an AxisEventData, meaning a navigation move.
		/// </summary>
		private bool _selectedByKeyboard;

		/// <summary>
		/// Either _held or _latched being true shows the activated sprite; _latched lasts until
		/// ResetControl.
		/// </summary>
		private bool _held;
		private bool _latched;

		/// <summary>
		/// Caption opacity before the pulse is applied, moved toward 0 or 1 each frame.
		/// </summary>
		private float _captionAlpha;

		public Button Button => _button;

		public void Initialize(Image image, Button button, Sprite released, Sprite activated, TMP_Text caption)
		{
			_image = image;
			_button = button;
			_released = released;
			_activated = activated;
			_caption = caption;
			ResetControl();
		}

		public void Latch()
		{
			_latched = true;
			RefreshSprite();
		}

		/// <summary>
		/// Writes the released sprite directly instead of going through RefreshSprite.
		/// </summary>
		public void ResetControl()
		{
			_latched = _held = false;
			if (_image != null) _image.sprite = _released;
		}

		private void RefreshSprite()
		{
			// Falls back to the released sprite when no activated sprite was given.
			if (_image != null) _image.sprite = (_held || _latched) && _activated != null ? _activated : _released;
		}

		private void Update()
		{
			if (_button == null || _caption == null) return;
			// Hover takes precedence: if any control is hovered, only that one shows its caption.
			bool visible = _hovered != null ? _hovered == this : _selectedByKeyboard;
			float targetAlpha = visible && _button.IsInteractable() ? 1f : 0f;
			// At 10 per unscaled second a full fade takes 0.1 s and still runs while
			// Time.timeScale is 0.
			_captionAlpha = Mathf.MoveTowards(_captionAlpha, targetAlpha, Time.unscaledDeltaTime * 10f);
			// The pulse runs from -1 to 1, so alpha scales between 0.84 and 1.0 and size between
			// 0.965 and 1.035, once every 2π/4.5 ≈ 1.4 s.
			float pulse = Mathf.Sin(Time.unscaledTime * 4.5f);
			Color color = _caption.color;
			color.a = _captionAlpha * (0.92f + (pulse * 0.08f));
			_caption.color = color;
			_caption.transform.localScale = Vector3.one * (1f + (pulse * 0.035f));
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			_hovered = this;
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			// The pointer may already have entered another control, which then owns _hovered.
			if (_hovered == this) _hovered = null;
			_held = false;
			RefreshSprite();
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			// Right and middle clicks and a non-interactable button leave the sprite unchanged.
			if (eventData.button != PointerEventData.InputButton.Left || !_button.IsInteractable()) return;
			_held = true;
			RefreshSprite();
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			_held = false;
			RefreshSprite();
		}

		public void OnSelect(BaseEventData eventData)
		{
			_selectedByKeyboard = eventData is AxisEventData;
			if (_selectedByKeyboard) _hovered = null;
		}

		public void OnDeselect(BaseEventData eventData)
		{
			_selectedByKeyboard = false;
		}

		public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
		{
			if (_released == null || _image == null) return false;
			if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(_image.rectTransform, screenPoint, eventCamera,
				out Vector2 localPoint)) return false;

			Rect rect = _image.rectTransform.rect;
			// Points outside the rect are rejected before any texture sampling.
			if (!rect.Contains(localPoint)) return false;

			// Maps the point into the sprite's region of its texture. For example, a point a
			// quarter of the way across, with textureRect x 100 and width 400 in a 1024-wide
			// texture, gives (100 + 100) / 1024 ≈ 0.195.
			float normalizedX = Mathf.InverseLerp(rect.xMin, rect.xMax, localPoint.x);
			float normalizedY = Mathf.InverseLerp(rect.yMin, rect.yMax, localPoint.y);
			Rect textureRect = _released.textureRect;
			float sampleX = (textureRect.x + (normalizedX * textureRect.width)) / _released.texture.width;
			float sampleY = (textureRect.y + (normalizedY * textureRect.height)) / _released.texture.height;
			// GetPixelBilinear needs a CPU-readable texture.
			return _released.texture.GetPixelBilinear(sampleX, sampleY).a >= 0.15f;
		}

		private void OnDisable()
		{
			if (_hovered == this) _hovered = null;
			ResetControl();
			_selectedByKeyboard = false;
			_captionAlpha = 0f;
		}
	}
}
