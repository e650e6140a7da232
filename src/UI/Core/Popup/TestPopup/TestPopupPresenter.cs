using _Project.Develop.Runtime.Utilities.CoroutinesManagement;

namespace _Project.Develop.Runtime.UI.Core.Popup.TestPopup
{
    /// <summary>
    /// A popup with nothing but a close button, for trying the popup flow.
    /// </summary>
    public class TestPopupPresenter : PopupPresenterBase
    {
        private readonly TestPopupView _view;

        public TestPopupPresenter(TestPopupView view, ICoroutinesPerformer coroutines) : base(coroutines)
        {
            _view = view;
        }

        protected override PopupViewBase PopupView => _view;

        public override void Initialize()
        {
            base.Initialize();
            _view.CloseClicked += OnCloseRequest;
        }

        public override void Dispose()
        {
            _view.CloseClicked -= OnCloseRequest;
            base.Dispose();
        }
    }
}
