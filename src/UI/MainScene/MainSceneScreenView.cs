/*
 * Main menu screen. When a Cockpit sprite exists in Resources, it hides its designer children,
 * builds a cockpit with three clickable controls and points the play, settings and exit buttons at
 * them. Clicks go through Activate, which latches the control, waits 0.18 s of real time, then
 * raises PlayClicked, SettingsClicked or ExitClicked. Without the cockpit, the events fire at once
 * from the serialized buttons. The screen also owns a looping menu track that fades in after
 * StartMenuMusic, and it rescales the cockpit every frame to fit its rect.
 */
using System;
using System.Collections;
using _Project.Develop.Runtime.UI.Core;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace _Project.Develop.Runtime.UI.MainScene
{
    public class MainSceneScreenView : MonoBehaviour, IView
    {
        [SerializeField] private Button _playButton;
        [SerializeField] private Button _settingsButton;
        [SerializeField] private Button _exitButton;

        private CanvasGroup _canvasGroup;
        private RectTransform _cockpit;
        private CockpitControl[] _controls = Array.Empty<CockpitControl>();
        private bool _actionInProgress;
        private AudioSource _music;
        private float _musicFade;

        public event Action PlayClicked;
        public event Action SettingsClicked;
        public event Action ExitClicked;

        public GameObject FirstSelected => _playButton.gameObject;
        public GameObject ExitSelected => _exitButton.gameObject;
        public GameObject SettingsSelected => _settingsButton.gameObject;

        /// <summary>
        /// Enabling input also resets every control, so a control left latched by an earlier
        /// activation shows as released again.
        /// </summary>
        public void SetInteractable(bool value)
        {
            _canvasGroup.interactable = value;
            _canvasGroup.blocksRaycasts = value;
            if (value)
                foreach (CockpitControl control in _controls)
                    control.ResetControl();
        }

        private void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            // The cockpit is built here, before OnEnable subscribes to the buttons, so the
            // listeners attach to the generated controls that replace the serialized buttons.
            BuildCockpit();
            _music = gameObject.AddComponent<AudioSource>();
            _music.playOnAwake = false;
            _music.loop = true;
            _music.spatialBlend = 0f;
            _music.volume = 0f;
            _music.clip = Resources.Load<AudioClip>("UI/Cockpit/MenuMusic");
        }

        public void SetMusicGroup(AudioMixerGroup group)
        {
            _music.outputAudioMixerGroup = group;
        }

        public void StartMenuMusic()
        {
            if (_music == null || _music.clip == null || _music.isPlaying) return;
            _musicFade = 0f;
            _music.volume = 0f;
            _music.Play();
        }

        public void StopMenuMusic()
        {
            if (_music != null) _music.Stop();
        }

        private void LateUpdate()
        {
            if (_cockpit != null)
            {
                Rect rectangle = ((RectTransform)transform).rect;
                const float width = 1399f;
                const float height = 683f;
                // The fixed 1399×683 cockpit is scaled evenly to fit inside the rect: 1920×1080
                // gives min(1.372, 1.581) = 1.372. The 0.001 floor keeps the scale above zero.
                float scale = Mathf.Min(rectangle.width / width, rectangle.height / height);
                _cockpit.localScale = Vector3.one * Mathf.Max(0.001f, scale);
            }

            if (_music != null && _music.isPlaying)
            {
                _musicFade += Time.unscaledDeltaTime;
                // Volume rises to 0.6 along a smooth curve over 3 s of unscaled time after
                // StartMenuMusic; at 1.5 s it is 0.3.
                float factor = Mathf.SmoothStep(0f, 1f, Mathf.Clamp01(_musicFade / 3f));
                _music.volume = 0.6f * factor;
            }
        }

        private void BuildCockpit()
        {
            Sprite background = Load("Cockpit");
            // Without the background sprite nothing is built, _controls stays empty and the
            // serialized buttons stay in use.
            if (background == null) return;

            foreach (Transform child in transform)
                child.gameObject.SetActive(false);

            Image backdrop = GetComponent<Image>();
            if (backdrop != null)
            {
                backdrop.sprite = null;
                backdrop.color = Color.black;
            }

            GameObject cockpit = new GameObject("Interactive cockpit", typeof(RectTransform), typeof(Image));
            cockpit.transform.SetParent(transform, false);
            _cockpit = (RectTransform)cockpit.transform;
            _cockpit.anchorMin = _cockpit.anchorMax = _cockpit.pivot = new Vector2(0.5f, 0.5f);
            _cockpit.anchoredPosition = Vector2.zero;
            _cockpit.sizeDelta = new Vector2(1399f, 683f);
            Image image = cockpit.GetComponent<Image>();
            image.sprite = background;
            image.raycastTarget = false;

            // Index 0 is play, 1 is settings and 2 is exit, matching the button assignments below
            // and the indices passed to Activate. Positions are in cockpit units measured from its
            // top-left corner.
            _controls = new[]
            {
                CreateControl("Launch control", "button_released",
                    "button_pressed", "Запуск",
                    new Vector2(704f, 552f), new Vector2(210f, 210f),
                    new Vector2(704f, 412f)),
                CreateControl("Settings lever", "lever_up",
                    "lever_down", "Корректировка",
                    new Vector2(958f, 558f), new Vector2(124f, 190f),
                    new Vector2(958f, 424f)),
                CreateControl("Ejection cable", "pull_handle_up",
                    "pull_handle_down", "Катапультирование",
                    new Vector2(1120f, 138f), new Vector2(124f, 184f),
                    new Vector2(1090f, 274f))
            };
            _playButton = _controls[0].Button;
            _settingsButton = _controls[1].Button;
            _exitButton = _controls[2].Button;

            // Navigation wraps around the three controls. Up and left go to the previous control,
            // down and right to the next, so up from play reaches exit and down from exit reaches
            // play. The modulo 3 relies on exactly three controls.
            for (int i = 0; i < _controls.Length; i++)
            {
                Navigation navigation = new Navigation { mode = Navigation.Mode.Explicit };
                Button up = _controls[(i + 2) % 3].Button;
                navigation.selectOnUp = up;
                navigation.selectOnLeft = up;
                Button down = _controls[(i + 1) % 3].Button;
                navigation.selectOnDown = down;
                navigation.selectOnRight = down;
                _controls[i].Button.navigation = navigation;
            }
        }

        private CockpitControl CreateControl(string name, string released, string activated, string text,
            Vector2 position, Vector2 size, Vector2 captionPosition)
        {
            GameObject go = new GameObject(name, typeof(RectTransform), typeof(Image), typeof(Button), typeof(CockpitControl));
            go.transform.SetParent(_cockpit, false);
            Place((RectTransform)go.transform, position, size);
            Image image = go.GetComponent<Image>();
            image.sprite = Load(released);
            Button button = go.GetComponent<Button>();
            button.targetGraphic = image;
            button.transition = Selectable.Transition.None;

            GameObject captionGameObject = new GameObject(name + " caption", typeof(RectTransform), typeof(TMPro.TextMeshProUGUI));
            captionGameObject.transform.SetParent(_cockpit, false);
            Place((RectTransform)captionGameObject.transform, captionPosition, new Vector2(600f, 72f));
            TMPro.TextMeshProUGUI caption = captionGameObject.GetComponent<TMPro.TextMeshProUGUI>();
            caption.font = TMPro.TMP_Settings.defaultFontAsset;
            caption.text = text;
            caption.fontSize = 38f;
            caption.fontStyle = TMPro.FontStyles.Bold;
            caption.alignment = TMPro.TextAlignmentOptions.Center;
            // The caption starts fully transparent and is handed to the control together with both
            // sprites.
            caption.color = new Color(1f, 0.91f, 0.73f, 0f);
            caption.outlineWidth = 0.18f;
            caption.outlineColor = new Color32(9, 11, 18, 255);
            caption.raycastTarget = false;

            CockpitControl control = go.GetComponent<CockpitControl>();
            control.Initialize(image, button, Load(released), Load(activated), caption);
            return control;
        }

        private static Sprite Load(string name) => Resources.Load<Sprite>("UI/Cockpit/" + name);

        private static void Place(RectTransform rect, Vector2 position, Vector2 size)
        {
            rect.anchorMin = rect.anchorMax = new Vector2(0f, 1f);
            rect.pivot = new Vector2(0.5f, 0.5f);
            // y is negated because the anchor is the top-left corner and the given y counts
            // downward.
            rect.anchoredPosition = new Vector2(position.x, -position.y);
            rect.sizeDelta = size;
        }

        private void OnEnable()
        {
            _playButton.onClick.AddListener(OnPlayClicked);
            _settingsButton.onClick.AddListener(OnSettingsClicked);
            _exitButton.onClick.AddListener(OnExitClicked);
        }

        private void OnDisable()
        {
            // Stopping coroutines drops any pending delayed click, so its event never fires. The
            // busy flag and the controls are reset so the screen starts fresh when it is enabled
            // again.
            StopAllCoroutines();
            _playButton.onClick.RemoveListener(OnPlayClicked);
            _settingsButton.onClick.RemoveListener(OnSettingsClicked);
            _exitButton.onClick.RemoveListener(OnExitClicked);
            _actionInProgress = false;
            foreach (CockpitControl control in _controls)
                control.ResetControl();
            StopMenuMusic();
        }

        private void OnPlayClicked() => Activate(0, () => PlayClicked?.Invoke());
        private void OnSettingsClicked() => Activate(1, () => SettingsClicked?.Invoke());
        private void OnExitClicked() => Activate(2, () => ExitClicked?.Invoke());

        private void Activate(int index, Action action)
        {
            // Clicks are ignored while a press is still pending or while the canvas group is not
            // interactable.
            if (_actionInProgress || !_canvasGroup.interactable) return;
            if (_controls.Length == 0)
            {
                action();
                return;
            }
            StartCoroutine(PressAndActivate(_controls[index], action));
        }

        private IEnumerator PressAndActivate(CockpitControl control, Action action)
        {
            // The flag blocks further clicks during the delay. It is cleared before the event, so
            // a handler can start another activation.
            _actionInProgress = true;
            control.Latch();
            yield return new WaitForSecondsRealtime(0.18f);
            _actionInProgress = false;
            action?.Invoke();
        }
    }
}
