/*
 * Plays a comic as a cutscene scene. Registration picks the comic and the scene to load next.
 * Initialize hides every panel view. Run puts the app into the cutscene state and reveals the
 * first panel. Update then reveals one more panel on each advance press, or after nine idle
 * seconds. When no panels remain, or when Escape is pressed, it passes the next scene to the scene
 * switcher through the coroutine performer. ProcessRegistrations must run before Run, because Run
 * and Update use the services it resolves.
 */
using System.Collections;
using _Project.Develop.Runtime.Configs;
using _Project.Develop.Runtime.Infrastructure;
using _Project.Develop.Runtime.Infrastructure.AppStates;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.UI.Gameplay.Interaction;
using _Project.Develop.Runtime.Utilities.CoroutinesManagement;
using _Project.Develop.Runtime.Utilities.ConfigsManagement;
using _Project.Develop.Runtime.Utilities.SceneManagement;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

namespace _Project.Develop.Runtime.Comics
{
    public sealed class ComicSceneBootstrap : SceneBootstrap
    {
        private const float AutoAdvanceSeconds = 9f;

        [SerializeField] private ComicPanelView[] _panels = System.Array.Empty<ComicPanelView>();
        [SerializeField] private TMP_Text _hint;

        private ComicInputArgs _args;
        private AppStateService _appState;
        private SceneSwitcherService _switcher;
        private ICoroutinesPerformer _coroutines;
        private ComicDefinition _comic;
        /// <summary>
        /// _shown counts the panels already revealed and is also the index of the next one. _timer
        /// counts down the idle seconds left before an automatic advance.
        /// </summary>
        private int _shown;
        private float _timer;
        private bool _running;
        private bool _leaving;

        public override void ProcessRegistrations(DIContainer container, IInputSceneArgs sceneArgs = null)
        {
            // If the args are missing or of another type, the scene falls back to the intro comic
            // followed by the gameplay scene.
            _args = sceneArgs as ComicInputArgs ?? new ComicInputArgs(ComicId.Intro, Scenes.Gameplay);
            _appState = container.Resolve<AppStateService>();
            _switcher = container.Resolve<SceneSwitcherService>();
            _coroutines = container.Resolve<ICoroutinesPerformer>();
            _comic = container.Resolve<ConfigsProviderService>().GetConfig<ComicConfig>().Get(_args.Comic);
        }

        public override IEnumerator Initialize()
        {
            // Every panel starts hidden. Revealed panels are never hidden again, so the page fills
            // up one panel at a time.
            foreach (ComicPanelView panel in _panels) panel.Hide();
            InputPromptStyle.Apply(_hint, "[ЛКМ / Пробел] Дальше     [Esc] Пропустить");
            yield break;
        }

        public override void Run()
        {
            _appState.SetState(AppState.Cutscene);
            // The cursor is unlocked and shown so that mouse clicks can advance the comic.
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            _running = true;
            ShowNext();
        }

        private void Update()
        {
            // Nothing happens until Run sets _running. Once Leave sets _leaving, input is ignored,
            // so the scene switch starts only once. Skip is checked first, so Escape wins over an
            // advance pressed in the same frame.
            if (!_running || _leaving) return;
            if (WasSkipPressed()) { Leave(); return; }

            // Unscaled time keeps the countdown running even when the time scale is zero, the same
            // as the panel tweens.
            _timer -= Time.unscaledDeltaTime;
            if (WasAdvancePressed() || _timer <= 0f) ShowNext();
        }

        private void ShowNext()
        {
            // Only as many panels as both the config and the scene provide are shown. With five
            // configured panels and three views, the fourth advance leaves the scene.
            int available = Mathf.Min(_comic.Panels.Length, _panels.Length);
            if (_shown >= available) { Leave(); return; }
            ComicPanel panel = _comic.Panels[_shown];
            _panels[_shown].Show(panel.Image, panel.Caption);
            _shown++;
            // Each reveal restarts the nine-second countdown.
            _timer = AutoAdvanceSeconds;
        }

        private void Leave()
        {
            // The flag is set before the switch starts so that Update cannot start a second switch
            // while the coroutine runs.
            _leaving = true;
            _coroutines.StartPerform(_switcher.ProcessSwitchTo(_args.NextScene));
        }

        private static bool WasSkipPressed()
        {
            return Keyboard.current != null && Keyboard.current.escapeKey.wasPressedThisFrame;
        }

        private static bool WasAdvancePressed()
        {
            // Each device is checked for null because it may not be connected. The mouse left
            // button, Space, Enter and the gamepad south button all advance.
            if (Mouse.current != null && Mouse.current.leftButton.wasPressedThisFrame) return true;
            if (Keyboard.current != null &&
                (Keyboard.current.spaceKey.wasPressedThisFrame || Keyboard.current.enterKey.wasPressedThisFrame))
                return true;
            return Gamepad.current != null && Gamepad.current.buttonSouth.wasPressedThisFrame;
        }
    }
}
