/*
 * Presents a TestPopupView with no behaviour of its own, so showing, hiding and closing come
 * entirely from PopupPresenterBase.
 */
using _Project.Develop.Runtime.Utilities.CoroutinesManagement;

namespace _Project.Develop.Runtime.UI.Core.Popup.TestPopup
{
    public class TestPopupPresenter : PopupPresenterBase
    {
        private readonly TestPopupView _view;

        public TestPopupPresenter(TestPopupView view, ICoroutinesPerformer coroutines) : base(coroutines)
        {
            _view = view;
        }

        protected override PopupViewBase PopupView => _view;
    }
}
