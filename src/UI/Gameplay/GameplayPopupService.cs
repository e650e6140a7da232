/*
 * Opens gameplay popups on the gameplay UI root's popup layer. GameplayPopupService builds a view
 * through the inherited ViewsFactory, gets the matching presenter from GameplayPresentersFactory
 * and passes both to the base class via OnPopupCreated. GameplayPresentersFactory takes the
 * presenter's services from the DI container at creation time.
 */
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.UI.Core;
using _Project.Develop.Runtime.UI.Core.Popup;
using _Project.Develop.Runtime.UI.Gameplay.Pause;
using _Project.Develop.Runtime.Utilities.CoroutinesManagement;
using _Project.Develop.Runtime.Utilities.Input.Common;
using UnityEngine;
using Object = UnityEngine.Object;

namespace _Project.Develop.Runtime.UI.Gameplay
{
    public class GameplayPopupService : PopupService
    {
        private readonly GameplayPresentersFactory _gameplayPresentersFactory;
        private readonly GameplayUIRoot _root;

        public GameplayPopupService(ViewsFactory viewsFactory, ProjectPresentersFactory projectPresentersFactory,
            GameplayPresentersFactory gameplayPresentersFactory, GameplayUIRoot root)
            : base(viewsFactory, projectPresentersFactory)
        {
            _gameplayPresentersFactory = gameplayPresentersFactory;
            _root = root;
        }

        /// <summary>
        /// Overriding this routes popups to the root's PopupsLayer; OpenPause also uses it when it
        /// creates the view.
        /// </summary>
        protected override Transform PopupLayer => _root.PopupsLayer;

        /// <summary>
        /// The optional closed callback goes to OnPopupCreated with the view and presenter, and the
        /// presenter is returned to the caller.
        /// </summary>
        public PausePopupPresenter OpenPause(System.Action closed = null)
        {
            PausePopupView view = ViewsFactory.Create<PausePopupView>(ViewIDs.PausePopup, PopupLayer);
            PausePopupPresenter presenter = _gameplayPresentersFactory.CreatePausePopupPresenter(view);
            OnPopupCreated(presenter, view, closed);
            return presenter;
        }
    }

    public class GameplayPresentersFactory
    {
        private readonly DIContainer _container;

        public GameplayPresentersFactory(DIContainer container) => _container = container;

        /// <summary>
        /// Services are resolved on every call, not cached.
        /// </summary>
        public PausePopupPresenter CreatePausePopupPresenter(PausePopupView view) =>
            new PausePopupPresenter(_container.Resolve<ICoroutinesPerformer>(), view,
                _container.Resolve<ICommonInput>());
    }
}
