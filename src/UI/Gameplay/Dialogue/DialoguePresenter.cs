/*
 * Mirrors DialogueState onto DialogueView, once at Initialize and again on every Changed event.
 * While a dialogue is active it shows the current line's speaker and text; otherwise it hides the
 * view. Dispose removes the subscription.
 */
using _Project.Develop.Runtime.Gameplay.Dialogue;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.UI.Core;

namespace _Project.Develop.Runtime.UI.Gameplay.Dialogue
{
	public sealed class DialoguePresenter : IPresenter
	{
		private readonly DialogueState _state;
		private readonly DialogueView _view;

		public DialoguePresenter(DialogueState state, DialogueView view)
		{
			_state = state;
			_view = view;
		}

		public void Initialize()
		{
			_state.Changed += Refresh;
			Refresh();
		}

		private void Refresh()
		{
			if (_state.IsActive)
				_view.Show(_state.Current.Speaker, _state.Current.Text);
			else
				_view.Hide();
		}

		public void Dispose() => _state.Changed -= Refresh;
	}
}
