using _Project.Develop.Runtime.UI.Gameplay.Interaction;
using TMPro;
using UnityEngine;

namespace _Project.Develop.Runtime.UI.Gameplay.Dialogue
{
	public sealed class DialogueView : MonoBehaviour
	{
		[SerializeField] private GameObject _container;
		[SerializeField] private TMP_Text _speaker;
		[SerializeField] private TMP_Text _text;

		public void Show(string speaker, string text)
		{
			// Before each line, every other label under the container whose text contains '[',
			// inactive ones included, is passed to InputPromptStyle.Apply with its current text.
			foreach (var label in _container.GetComponentsInChildren<TMP_Text>(true))
				if (label != _text && label != _speaker && label.text.Contains("["))
				InputPromptStyle.Apply(label, label.text);
			_speaker.text = speaker;
			// A null, empty or whitespace-only speaker hides the speaker label entirely.
			_speaker.gameObject.SetActive(!string.IsNullOrWhiteSpace(speaker));
			_text.text = text;
			_container.SetActive(true);
		}

		public void Hide() => _container.SetActive(false);
	}
}
