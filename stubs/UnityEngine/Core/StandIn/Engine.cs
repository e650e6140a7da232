// Stand-in only: the one entry that the host and the tests call to run the engine stand-in. Nothing in the game calls it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using TMPro;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        /// <summary>Each frame advances simulated time by this much.</summary>
        public const float FrameStep = 1f / 60f;

        private static readonly MainThreadContext _context = new MainThreadContext();
        private static float _fixedAccumulator;

        internal static event Action Resetting;
        internal static event Action EarlyUpdate;
        internal static event Action PhysicsStep;
        internal static event Action PostUpdate;

        public static string ResourcesFolder { get; set; } = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string ScenesFolder { get; set; } = System.IO.Path.Combine(AppContext.BaseDirectory, "Scenes");
        public static string DataFolder { get; set; } = System.IO.Path.Combine(AppContext.BaseDirectory, "PersistentData");
        public static TextWriter Output { get; set; } = Console.Out;

        /// <summary>True once the game has called Application.Quit.</summary>
        public static bool QuitRequested => Application.QuitRequested;

        /// <summary>Starts a clean world: no objects, time at zero, every package's state cleared.</summary>
        public static void Reset()
        {
            PlayerLoop.Reset();
            Coroutines.Reset();
            SceneManager.Reset();
            Resources.Reset();
            Application.Reset();
            Time.Reset();
            Random.Reset();
            _context.Clear();
            _fixedAccumulator = 0f;
            Resetting?.Invoke();
        }

        /// <summary>Loads the first scene at once, as the player does at start-up.</summary>
        public static void Boot(string sceneName) => Run(() => SceneManager.Load(sceneName, LoadSceneMode.Single));

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !Application.QuitRequested; i++)
                Run(Frame);
        }

        public static void Wait(float seconds) => Step(Mathf.CeilToInt(seconds / FrameStep - 0.001f));

        public static void SetControl(string path, float value) => InputSystem.InputSystem.StandInSetControl(path, value);

        public static void SetPointer(Vector2 screenPosition) => InputSystem.InputSystem.StandInSetPointer(screenPosition);

        /// <summary>Clicks the active object of that name, as a pointer would; false when none is active.</summary>
        public static bool Click(string objectName)
        {
            GameObject target = PlayerLoop.SceneObjects().LastOrDefault(o => o.name == objectName && o.activeInHierarchy);
            if (target == null)
                return false;
            Run(() => EventSystems.EventSystem.StandInClick(target));
            return true;
        }

        /// <summary>
        /// The active texts, one a line, each after the path of the object that shows it; a text faded out, by its
        /// colour or a canvas group, is marked so. Then the values that active sliders and toggles show.
        /// </summary>
        public static string Screen()
        {
            var screen = new StringBuilder();
            foreach (GameObject root in PlayerLoop.SceneObjects().Where(o => o.transform.parent == null && o.activeInHierarchy))
            {
                foreach (TMP_Text text in root.GetComponentsInChildren<TMP_Text>())
                {
                    if (text.enabled && !string.IsNullOrWhiteSpace(text.text))
                        screen.AppendLine($"{PathOf(text.transform)}: {Shown(text)}{(Alpha(text) <= 0.01f ? "   (faded)" : "")}");
                }
                foreach (UI.Slider slider in root.GetComponentsInChildren<UI.Slider>())
                    screen.AppendLine($"{PathOf(slider.transform)}: slider {slider.value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)}");
                foreach (UI.Toggle toggle in root.GetComponentsInChildren<UI.Toggle>())
                    screen.AppendLine($"{PathOf(toggle.transform)}: toggle {(toggle.isOn ? "on" : "off")}");
            }
            return screen.ToString();
        }

        private static void Frame()
        {
            Time.Advance(FrameStep);
            EarlyUpdate?.Invoke();
            SceneManager.ProcessPending();
            PlayerLoop.RunStarts();

            _fixedAccumulator += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            while (_fixedAccumulator >= Time.fixedDeltaTime)
            {
                _fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                PlayerLoop.Send("FixedUpdate");
                PhysicsStep?.Invoke();
            }
            Time.deltaTime = frameDelta;

            PlayerLoop.RunStarts();
            PlayerLoop.Send("Update");
            Coroutines.Resume();
            _context.Pump();
            PostUpdate?.Invoke();
            PlayerLoop.Send("LateUpdate");
            PlayerLoop.ProcessDestroys();
        }

        private static void Run(Action action)
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(_context);
            try
            {
                action();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        /// <summary>The text as it reads: inline sprites by their names in brackets, other rich-text tags left out.</summary>
        private static string Shown(TMP_Text text)
        {
            if (!text.richText)
                return text.text;
            string shown = Regex.Replace(text.text, @"<sprite=(\d+)>", match =>
            {
                int index = int.Parse(match.Groups[1].Value);
                List<TMP_SpriteCharacter> sprites = text.spriteAsset?.spriteCharacterTable;
                return sprites != null && index < sprites.Count ? $"[{sprites[index].name}]" : match.Value;
            });
            return Regex.Replace(shown, "<[^>]+>", string.Empty);
        }

        private static float Alpha(TMP_Text text)
        {
            float alpha = text.color.a;
            for (Transform t = text.transform; t != null; t = t.parent)
            {
                if (t.GetComponent<CanvasGroup>() is CanvasGroup group)
                    alpha *= group.alpha;
            }
            return alpha;
        }

        private static string PathOf(Transform transform)
        {
            var names = new List<string>();
            for (Transform t = transform; t != null; t = t.parent)
                names.Insert(0, t.gameObject.name);
            return string.Join("/", names);
        }

        /// <summary>The main thread's context: what is posted to it runs once a frame, in the player loop.</summary>
        private sealed class MainThreadContext : SynchronizationContext
        {
            private readonly Queue<(SendOrPostCallback callback, object state)> _queue = new Queue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (_queue)
                    _queue.Enqueue((d, state));
            }

            public override void Send(SendOrPostCallback d, object state) => d(state);

            internal void Clear()
            {
                lock (_queue)
                    _queue.Clear();
            }

            /// <summary>Runs what was posted before this call; what those post in turn waits for the next frame.</summary>
            internal void Pump()
            {
                int count;
                lock (_queue)
                    count = _queue.Count;
                for (int i = 0; i < count; i++)
                {
                    (SendOrPostCallback callback, object state) item;
                    lock (_queue)
                        item = _queue.Dequeue();
                    try
                    {
                        item.callback(item.state);
                    }
                    catch (Exception exception)
                    {
                        Debug.LogException(exception);
                    }
                }
            }
        }
    }
}
