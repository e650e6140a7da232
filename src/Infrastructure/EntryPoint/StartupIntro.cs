/*
 * Plays a startup video on a full-screen overlay canvas and exposes Finished for a caller to poll.
 * Begin builds the canvas and prepares the clip; OnPrepared creates the render texture and starts
 * playback, the first frame reveals the image, and the end of the clip holds the last frame for
 * _lastFrameHoldSeconds. Finished also becomes true on a null clip, an error, or a 12-second
 * preparation timeout. Close or destruction releases the player, canvas and texture.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace _Project.Develop.Runtime.Infrastructure.EntryPoint
{
    public sealed class StartupIntro : MonoBehaviour
    {
        [SerializeField, Min(0f)] private float _lastFrameHoldSeconds = 1f;

        private GameObject _root;
        private VideoPlayer _player;
        private RawImage _image;
        private AspectRatioFitter _aspect;
        private RenderTexture _texture;
        private float _preparationStarted;
        private float _lastFrameAt;
        private bool _started;
        private bool _holdingLastFrame;

        public bool Finished { get; private set; }

        public void Begin(VideoClip clip, UnityEngine.Audio.AudioMixerGroup audioGroup)
        {
            // A null clip finishes at once without creating any objects.
            if (clip == null)
            {
                Finished = true;
                return;
            }

            _root = new GameObject("Gallevan startup intro", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
            _root.transform.SetParent(transform, false);

            Canvas canvas = _root.GetComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            // A screen-space overlay with a very high sorting order draws above canvases that have
            // a lower order.
            canvas.sortingOrder = 30000;

            GameObject surface = new GameObject("Black background", typeof(RectTransform), typeof(Image));
            surface.transform.SetParent(_root.transform, false);
            Stretch((RectTransform)surface.transform);
            surface.GetComponent<Image>().color = Color.black;

            GameObject videoView = new GameObject("Gallevan video", typeof(RectTransform), typeof(RawImage), typeof(AspectRatioFitter));
            videoView.transform.SetParent(surface.transform, false);
            Stretch((RectTransform)videoView.transform);

            _image = videoView.GetComponent<RawImage>();
            // The image starts black to match the backdrop until OnFirstFrame turns it white and
            // the video shows.
            _image.color = Color.black;
            _aspect = videoView.GetComponent<AspectRatioFitter>();
            _aspect.aspectMode = AspectRatioFitter.AspectMode.FitInParent;
            // This ratio is used until OnPrepared replaces it with the clip's own ratio.
            _aspect.aspectRatio = 16f / 9f;

            _player = _root.AddComponent<VideoPlayer>();
            _player.playOnAwake = false;
            _player.isLooping = false;
            _player.waitForFirstFrame = true;
            _player.skipOnDrop = false;
            // Unscaled time keeps the video advancing while Time.timeScale is zero.
            _player.timeUpdateMode = VideoTimeUpdateMode.UnscaledGameTime;
            _player.renderMode = VideoRenderMode.RenderTexture;
            _player.clip = clip;

            AudioSource source = _root.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.outputAudioMixerGroup = audioGroup;
            _player.audioOutputMode = VideoAudioOutputMode.AudioSource;
            // Audio track 0 is routed to the AudioSource only when the clip has audio.
            if (clip.audioTrackCount > 0)
            {
                _player.EnableAudioTrack(0, true);
                _player.SetTargetAudioSource(0, source);
            }

            _player.prepareCompleted += OnPrepared;
            _player.sendFrameReadyEvents = true;
            _player.frameReady += OnFirstFrame;
            _player.loopPointReached += OnEnded;
            _player.errorReceived += OnError;
            // Real time is used for the preparation timeout checked in Update.
            _preparationStarted = Time.realtimeSinceStartup;
            _player.Prepare();
        }

        private void OnPrepared(VideoPlayer player)
        {
            float aspect = player.width / Mathf.Max(1f, player.height);
            // Width is capped at 1920 and the height follows the clip's ratio: a 3840x2160 clip
            // gives an aspect of 1.778, a width of 1920 and a height of 1080. A zero height counts
            // as 1.
            int width = Mathf.Clamp((int)player.width, 1, 1920);
            _texture = new RenderTexture(width, Mathf.Max(1, Mathf.RoundToInt(width / aspect)), 0);
            _texture.Create();
            player.targetTexture = _texture;
            _image.texture = _texture;
            _aspect.aspectRatio = aspect;
            player.Play();
            _started = true;
        }

        private void Update()
        {
            if (Finished)
                return;
            // After the clip ends, the paused last frame stays on screen until the hold time has
            // passed in real time.
            if (_holdingLastFrame)
            {
                if (Time.realtimeSinceStartup - _lastFrameAt >= _lastFrameHoldSeconds)
                    Finished = true;
                return;
            }

            // The timeout applies only while OnPrepared has not yet started playback.
            if (!_started && _player != null && Time.realtimeSinceStartup - _preparationStarted > 12f)
            {
                _player.Stop();
                Finished = true;
            }
        }

        private void OnEnded(VideoPlayer player)
        {
            // Pausing leaves the player on its final frame for the hold.
            player.Pause();
            _lastFrameAt = Time.realtimeSinceStartup;
            _holdingLastFrame = true;
        }

        private void OnFirstFrame(VideoPlayer player, long frame)
        {
            _image.color = Color.white;
            // Frame-ready events are needed only once, so they are switched off and the handler is
            // removed.
            player.sendFrameReadyEvents = false;
            player.frameReady -= OnFirstFrame;
        }

        private void OnError(VideoPlayer player, string error)
        {
            Debug.LogWarning("Startup video: " + error);
            Finished = true;
        }

        public void Close()
        {
            // Destroying this component also triggers OnDestroy, which runs Cleanup again; by then
            // _root and _texture are null, so they are not released twice.
            Cleanup();
            Destroy(this);
        }

        private void OnDestroy()
        {
            Cleanup();
        }

        private void Cleanup()
        {
            // Handlers are detached first; then playback stops and the player drops its target
            // texture before that texture is destroyed.
            if (_player != null)
            {
                _player.prepareCompleted -= OnPrepared;
                _player.frameReady -= OnFirstFrame;
                _player.loopPointReached -= OnEnded;
                _player.errorReceived -= OnError;
                _player.Stop();
                _player.targetTexture = null;
            }

            if (_root != null)
            {
                _root.SetActive(false);
                Destroy(_root);
                _root = null;
            }

            if (_texture != null)
            {
                _texture.Release();
                Destroy(_texture);
                _texture = null;
            }
        }

        private static void Stretch(RectTransform rect)
        {
            // Anchors span the whole parent and zero offsets remove any margin, so the rect fills
            // the parent.
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.offsetMin = rect.offsetMax = Vector2.zero;
        }
    }
}
