/*
 * Builds popup presenters, pulling each one's services from the DI container at call time and
 * handing them the view supplied by the caller. Confirm popups get their title, message and button
 * captions from the "UI" localization table when the presenter is created, and are configured
 * before being returned. The short overload supplies the common confirm and cancel keys. The
 * presenters receive plain strings, so their texts do not follow a later locale change.
 */
using System;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.UI.Confirm;
using _Project.Develop.Runtime.UI.Core.Popup.TestPopup;
using _Project.Develop.Runtime.UI.Settings;
using _Project.Develop.Runtime.Utilities.CoroutinesManagement;
using _Project.Develop.Runtime.Utilities.DataManagement.DataProviders;
using _Project.Develop.Runtime.Utilities.Input.Common;
using _Project.Develop.Runtime.Utilities.Settings;

namespace _Project.Develop.Runtime.UI
{
    public class ProjectPresentersFactory
    {
        private readonly DIContainer _container;

        public ProjectPresentersFactory(DIContainer container)
        {
            _container = container;
        }

        public TestPopupPresenter CreateTestPopupPresenter(TestPopupView view) =>
            new(view, _container.Resolve<ICoroutinesPerformer>());

        /// <summary>
        /// Delegates to the full overload with the shared "Common.Confirm" and "Common.Cancel"
        /// button keys.
        /// </summary>
        public ConfirmPopupPresenter CreateConfirmPopupPresenter(
            ConfirmPopupView view,
            string titleKey,
            string messageKey,
            Action confirmed) =>
            CreateConfirmPopupPresenter(view, titleKey, messageKey, "Common.Confirm", "Common.Cancel", confirmed);

        public ConfirmPopupPresenter CreateConfirmPopupPresenter(
            ConfirmPopupView view,
            string titleKey,
            string messageKey,
            string confirmKey,
            string cancelKey,
            Action confirmed)
        {
            string title = GetUIText(titleKey);
            string message = GetUIText(messageKey);
            string confirmText = GetUIText(confirmKey);
            string cancelText = GetUIText(cancelKey);
            // Configure runs right after construction, so callers receive a presenter whose texts
            // and confirm callback are already set.
            var presenter = new ConfirmPopupPresenter(
                _container.Resolve<ICoroutinesPerformer>(),
                view,
                _container.Resolve<ICommonInput>());

            presenter.Configure(title, message, confirmText, cancelText, confirmed);
            return presenter;
        }

        public SettingsPopupPresenter CreateSettingsPopupPresenter(SettingsPopupView view) =>
            new(
                _container.Resolve<ICoroutinesPerformer>(),
                view,
                _container.Resolve<SettingsService>(),
                _container.Resolve<SettingsDataProvider>(),
                _container.Resolve<ICommonInput>());

        /// <summary>
        /// Synchronous lookup in the "UI" string table; every key passed by the confirm overload
        /// goes through here.
        /// </summary>
        private static string GetUIText(string key) =>
            UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.GetLocalizedString("UI", key);
    }
}
