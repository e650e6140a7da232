/*
 * Death screen UI. Hide hides it. ShowDeath fills in a title and message for the cause, plus
 * either a full-bleed illustration or the procedural fallback graphic. ShowChoices then reveals
 * the button popup. Button clicks are forwarded as RestartClicked and MenuClicked; listeners are
 * added in OnEnable and removed in OnDisable.
 */
using System;
using _Project.Develop.Runtime.Gameplay.GameTime;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace _Project.Develop.Runtime.UI.Gameplay.Death
{
	public sealed class DeathScreenView : MonoBehaviour
	{
		[SerializeField] private GameObject _container;
		[SerializeField] private GameObject _popup;
		[SerializeField] private TMP_Text _title;
		[SerializeField] private TMP_Text _message;
		[SerializeField] private TMP_Text _warning;
		[SerializeField] private Image _image;
		[SerializeField] private DeathIllustrationGraphic _fallback;
		[SerializeField] private Button _restart;
		[SerializeField] private Button _menu;
		public event Action RestartClicked;
		public event Action MenuClicked;
		/// <summary>
		/// The presenter selects this after ShowChoices so navigation starts on the restart button.
		/// </summary>
		public GameObject FirstSelected => _restart.gameObject;
		private void OnEnable()
		{
			_restart.onClick.AddListener(Restart);
			_menu.onClick.AddListener(Menu);
		}

		private void OnDisable()
		{
			_restart.onClick.RemoveListener(Restart);
			_menu.onClick.RemoveListener(Menu);
		}

		private void Restart() => RestartClicked?.Invoke();
		private void Menu() => MenuClicked?.Invoke();
		public void Hide()
		{
			_container.SetActive(false);
			_warning.text = "";
		}

		public void SetWarning(string text) => _warning.text = text;

		public void ShowDeath(DangerCause cause, Sprite illustration)
		{
			_warning.text = "";
			// Cold and Heat have their own title and message; every other cause falls through to
			// the last pair.
			var (title, message) = cause switch
			{
				DangerCause.Cold => ("Вы замёрзли", "Скафандр не выдержал длительного воздействия холода."),
				DangerCause.Heat => ("Критический перегрев", "Температура превысила возможности защиты скафандра."),
				_ => ("Кислород закончился", "До линии видимости Земли дойти не удалось.")
			};
			_title.text = title;
			_message.text = message;
			_image.sprite = illustration;
			_image.preserveAspect = false;
			var imageRect = _image.rectTransform;
			imageRect.anchorMin = Vector2.zero;
			imageRect.anchorMax = Vector2.one;
			imageRect.offsetMin = imageRect.offsetMax = Vector2.zero;
			var fitter = _image.GetComponent<AspectRatioFitter>();
			if (fitter == null) fitter = _image.gameObject.AddComponent<AspectRatioFitter>();
			// EnvelopeParent with the sprite's aspect ratio makes the image cover the whole parent
			// and crop the overflow instead of stretching; a 1920×1080 sprite gets ratio 1.78.
			fitter.aspectMode = AspectRatioFitter.AspectMode.EnvelopeParent;
			if (illustration != null) fitter.aspectRatio = illustration.rect.width / illustration.rect.height;
			var popupRect = (RectTransform)_popup.transform;
			popupRect.anchorMax = popupRect.anchorMin = new Vector2(0.5f, 0);
			popupRect.pivot = new Vector2(0.5f, 0);
			popupRect.anchoredPosition = new Vector2(0, 28);
			// Exactly one of the illustration and the fallback graphic ends up active, depending
			// on whether a sprite was given.
			_image.gameObject.SetActive(illustration != null);
			_fallback.SetCause(cause);
			_fallback.gameObject.SetActive(illustration == null);
			_container.SetActive(true);
			// The popup stays hidden until ShowChoices, and the buttons are made interactable
			// again for this showing.
			_popup.SetActive(false);
			SetButtonsInteractable(true);
		}

		public void ShowChoices()
		{
			_popup.SetActive(true);
		}

		public void SetButtonsInteractable(bool enabled)
		{
			_restart.interactable = enabled;
			_menu.interactable = enabled;
		}
	}
}
