/*
 * Each LateUpdate this view chooses the character's sprite, flip, scale and small offsets, in this
 * priority: recovery animation, climbing, device use, walking, then idle breathing. The recovery
 * animation runs a fall, a lying hold and a rise from frames loaded in Awake. When a cutout shader
 * is found, it draws them with a material whose mask is built once by a flood fill. Death falls
 * and hard landings put the Character into scripted motion; a hard landing ends it through its
 * completion callback. WalkCompression is reset each frame and is nonzero only while walking
 * grounded and not scripted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Characters.Core
{
    [RequireComponent(typeof(SpriteRenderer))]
    public sealed class CharacterView : MonoBehaviour
    {
        public const float DeathFallDuration = 0.21f;
        [SerializeField] private Character _character;
        [SerializeField] private Sprite[] _walkSprites = Array.Empty<Sprite>();
        [SerializeField, Min(0.1f)] private float _walkFramesPerSecond = 8f;
        [SerializeField] private bool _spritesFaceRight = true;
        [SerializeField, Min(0f)] private float _movementThreshold = 0.05f;
        [SerializeField] private Sprite _idleSprite;
        [SerializeField] private Sprite _climbSprite;
        private SpriteRenderer _renderer;
        public bool IsUsingDevice { get; set; }
        [SerializeField] private Sprite[] _deviceSprites = Array.Empty<Sprite>();
        [SerializeField] private bool _deviceSpritesFaceRight = true;
        [SerializeField, Min(0.1f)] private float _deviceFramesPerSecond = 6f;
        [SerializeField, Range(0f, .2f)] private float _breathingAmount = .03f;
        [SerializeField, Min(0.1f)] private float _breathingPeriod = 2f;
        public bool IsClimbing { get; set; }
        public float WalkCompression { get; private set; }
        private Vector3 _baseScale;
        private Vector3 _basePosition;
        private float _climbTime;
        private Sprite[] _fallSprites = Array.Empty<Sprite>();
        private Sprite[] _getUpSprites = Array.Empty<Sprite>();
        private Material _defaultMaterial;
        private Material _recoveryMaterial;
        private Texture2D _recoveryMask;
        private float _breathingTime;
        private float _walkFrame;
        private bool _wasMoving;
        private float _deviceFrame;
        private bool _recovering;
        private bool _fatalFall;
        private float _recoveryTime;
        private float _fallDuration;
        private float _lyingDuration;
        private float _riseDuration;
        private Action _recovered;

        public void PlayDeathFall()
        {
            // A fatal recovery already playing is left alone. Any other recovery is finished
            // first, which runs its callback.
            if (_fatalFall && _recovering) return;
            FinishRecovery();
            IsClimbing = false;
            IsUsingDevice = false;
            _character.BeginScriptedMotion();
            // Being fatal, this recovery holds the lying frame after the fall and never finishes
            // itself, so the character stays scripted.
            BeginRecovery(true, 0f, 1f, true, null);
        }

        private void Awake()
        {
            _renderer = GetComponent<SpriteRenderer>();
            _baseScale = transform.localScale;
            _basePosition = transform.localPosition;
            _defaultMaterial = _renderer.sharedMaterial;
            if (_idleSprite == null) _idleSprite = _renderer.sprite;
            _renderer.sprite = _idleSprite;
            // Frames are sorted by name to fix their order. Recovery is enabled only when exactly
            // seven load; otherwise the arrays stay empty and BeginRecovery just runs the
            // callback.
            Sprite[] frames = UnityEngine.Resources.LoadAll<Sprite>("Characters/HeroRecoveryV2").OrderBy(s => s.name).ToArray();
            if (frames.Length == 7)
            {
                _getUpSprites = frames;
                // The fall plays the get-up frames backwards.
                _fallSprites = frames.Reverse().ToArray();
                Shader cutoutShader = UnityEngine.Resources.Load<Shader>("Effects/HeroRecoveryCutout");
                if (cutoutShader != null)
                {
                    // The mask is built from the first frame's texture.
                    _recoveryMask = CreateRecoveryMask(frames[0].texture);
                    _recoveryMaterial = new Material(cutoutShader);
                    _recoveryMaterial.SetTexture("_CutoutMask", _recoveryMask);
                }
            }
        }

        public void PlayGetUp(float delay, float duration, Action completed)
        {
            BeginRecovery(false, delay, duration, false, completed);
        }

        public void PlayHardLanding(bool fatal)
        {
            // Ignored during a recovery or scripted motion, so landings do not stack.
            if (_recovering || _character == null || _character.IsScripted) return;
            _character.BeginScriptedMotion();
            BeginRecovery(true, 0.55f, 1.15f, fatal, () => { if (_character != null) _character.EndScriptedMotion(); });
        }

        private void BeginRecovery(bool falling, float delay, float duration, bool fatal, Action completed)
        {
            // Any running recovery is finished first, so its callback fires before it is replaced.
            FinishRecovery();
            // With no frames, the callback runs at once; a hard landing then frees the character
            // at once.
            if (_getUpSprites.Length == 0) { completed?.Invoke(); return; }
            _recovering = true;
            _fatalFall = fatal;
            _recoveryTime = 0f;
            _fallDuration = falling ? DeathFallDuration : 0f;
            _lyingDuration = Mathf.Max(0f, delay);
            // A rise of at least 0.1 s keeps the division in TickRecovery away from zero.
            _riseDuration = Mathf.Max(0.1f, duration);
            _recovered = completed;
            // The first frame is shown right away, so LateUpdate's other branches never draw in
            // between.
            ShowRecoveryFrame(falling ? _fallSprites[0] : _getUpSprites[0]);
        }

        private void ShowRecoveryFrame(Sprite frame)
        {
            transform.localRotation = Quaternion.identity;
            transform.localScale = _baseScale;
            if (_recoveryMaterial != null) _renderer.sharedMaterial = _recoveryMaterial;
            _renderer.sprite = frame;
            // Recovery frames are flipped when facing right, without using _spritesFaceRight.
            _renderer.flipX = _character.Facing > 0f;
        }

        private void TickRecovery()
        {
            // Fatal falls use unscaled time, so they advance even when Time.timeScale is 0.
            _recoveryTime += _fatalFall ? Time.unscaledDeltaTime : Time.deltaTime;
            if (_recoveryTime < _fallDuration)
            {
                // Example: a fall of 0.21 s, seven frames and t = 0.1 give 0.1/0.21·7 ≈ 3.33,
                // which is frame 3. Min guards the last frame.
                int frame = Mathf.Min(_fallSprites.Length - 1, (int)(_recoveryTime / _fallDuration * _fallSprites.Length));
                ShowRecoveryFrame(_fallSprites[frame]);
                return;
            }
            // Timeline: the fall, then _lyingDuration on the first get-up frame, then the rise.
            float getUpTime = _recoveryTime - _fallDuration - _lyingDuration;
            if (getUpTime < 0f || _fatalFall) { ShowRecoveryFrame(_getUpSprites[0]); return; }
            if (getUpTime >= _riseDuration) { FinishRecovery(); return; }
            // Example: a rise of 1.15 s at 0.5 s gives 0.5/1.15·7 ≈ 3.04, which is frame 3.
            int index = Mathf.Min(_getUpSprites.Length - 1, (int)(getUpTime / _riseDuration * _getUpSprites.Length));
            ShowRecoveryFrame(_getUpSprites[index]);
        }

        private void FinishRecovery()
        {
            // The guard makes the calls from OnDisable and BeginRecovery harmless when nothing is
            // playing.
            if (!_recovering) return;
            _recovering = false;
            _wasMoving = false;
            _renderer.sharedMaterial = _defaultMaterial;
            _renderer.sprite = _idleSprite;
            _renderer.flipX = (_character.Facing > 0f) != _spritesFaceRight;
            transform.localScale = _baseScale;
            // The callback is cleared before it runs, so a re-entrant FinishRecovery or a new
            // BeginRecovery from inside it cannot run it twice.
            Action callback = _recovered;
            _recovered = null;
            callback?.Invoke();
        }

        private void OnDisable() => FinishRecovery();
        private void OnDestroy()
        {
            // Both objects are created at runtime by this view, so it destroys them.
            if (_recoveryMaterial != null) { Destroy(_recoveryMaterial); }
            if (_recoveryMask != null) { Destroy(_recoveryMask); }
        }

        /// <summary>
        /// Flood-fills from the border across pixels that are transparent or near black (each
        /// channel ≤ 1) and gives those pixels alpha 0. All other pixels, including dark areas that
        /// colored pixels enclose, stay opaque white.
        /// </summary>
        private static Texture2D CreateRecoveryMask(Texture2D texture)
        {
            Color32[] source = texture.GetPixels32();
            Color32[] mask = new Color32[source.Length];
            bool[] seen = new bool[source.Length];
            Queue<int> queue = new Queue<int>();
            void Visit(int index)
            {
                if (seen[index]) return;
                seen[index] = true;
                Color32 pixel = source[index];
                // Visible colored pixels end the fill: they are marked seen but not queued.
                if (pixel.a != 0 && (pixel.r > 1 || pixel.g > 1 || pixel.b > 1)) return;
                mask[index].a = 0;
                queue.Enqueue(index);
            }
            int width = texture.width, height = texture.height;
            for (int i = 0; i < mask.Length; i++) { mask[i] = new Color32(255, 255, 255, 255); }
            // Seeds the top and bottom rows here and the side columns below; seen stops the
            // corners from being queued twice.
            for (int x = 0; x < width; x++) { Visit(x); Visit((height - 1) * width + x); }
            for (int y = 0; y < height; y++) { Visit(y * width); Visit(y * width + width - 1); }
            while (queue.Count > 0)
            {
                // Pixels are row-major: index = y·width + x.
                int index = queue.Dequeue(), x = index % width, y = index / width;
                if (x > 0) { Visit(index - 1); }
                if (x + 1 < width) { Visit(index + 1); }
                if (y > 0) { Visit(index - width); }
                if (y + 1 < height) { Visit(index + width); }
            }
            Texture2D result = new Texture2D(width, height, TextureFormat.RGBA32, false, true) { name = "Hero recovery cutout" };
            result.filterMode = FilterMode.Point; result.wrapMode = TextureWrapMode.Clamp;
            // Apply with true frees the CPU copy of the pixels, so the texture cannot be read
            // back.
            result.SetPixels32(mask); result.Apply(false, true);
            return result;
        }

        private void LateUpdate()
        {
            // Position and rotation are restored every frame, so climb sway never accumulates.
            WalkCompression = 0f;
            transform.localPosition = _basePosition;
            transform.localRotation = Quaternion.identity;
            if (_recovering) { TickRecovery(); return; }
            if (IsClimbing)
            {
                _renderer.sprite = _climbSprite != null ? _climbSprite : _idleSprite;
                transform.localScale = _baseScale;
                _renderer.flipX = false;
                _climbTime += Time.deltaTime;
                // Sway at 7 rad/s: up to ±0.025 units sideways and ±1.5° of roll.
                float climb = Mathf.Sin(_climbTime * 7f);
                transform.localPosition = _basePosition + new Vector3(climb * .025f, 0f, 0f);
                transform.localRotation = Quaternion.Euler(0f, 0f, climb * 1.5f);
                return;
            }
            _climbTime = 0f;
            if (IsUsingDevice && _deviceSprites.Length > 0) { ShowDevice(Time.deltaTime); return; }
            float speed = _character.CurrentVelocity.x;
            // Needs both input and speed, so sliding without input or pushing into a wall shows
            // idle.
            bool moving = _character.HasMoveInput && Mathf.Abs(speed) > _movementThreshold;
            if (moving) ShowWalk(speed, Time.deltaTime);
            else ShowIdle(Time.deltaTime);
            _wasMoving = moving;
        }

        private void ShowDevice(float deltaTime)
        {
            _renderer.flipX = (_character.Facing > 0f) != _deviceSpritesFaceRight;
            transform.localScale = _baseScale;
            // Repeat wraps into [0, length). Example: 6 fps with four frames cycles every 0.67 s.
            _deviceFrame = Mathf.Repeat(_deviceFrame + deltaTime * _deviceFramesPerSecond, _deviceSprites.Length);
            Sprite frame = _deviceSprites[(int)_deviceFrame];
            _renderer.sprite = frame != null ? frame : _idleSprite;
        }

        private void ShowWalk(float speed, float deltaTime)
        {
            // Walking flips by the sign of the velocity, not by Facing.
            _renderer.flipX = (speed > 0f) != _spritesFaceRight;
            transform.localScale = _baseScale;
            _breathingTime = 0f;
            if (_walkSprites.Length == 0) return;
            // A new walk starts at frame 0. Example: at 8 fps and 60 FPS the frame advances about
            // 0.133 per update.
            _walkFrame = _wasMoving ? Mathf.Repeat(_walkFrame + deltaTime * _walkFramesPerSecond, _walkSprites.Length) : 0f;
            Sprite frame = _walkSprites[(int)_walkFrame];
            _renderer.sprite = frame != null ? frame : _idleSprite;
            if (_character.IsGrounded && !_character.IsScripted)
                WalkCompression = (1f - Mathf.Cos(_walkFrame / _walkSprites.Length * 2f * Mathf.PI)) * .5f;
        }

        private void ShowIdle(float deltaTime)
        {
            _renderer.sprite = _idleSprite;
            _renderer.flipX = (_character.Facing > 0f) != _spritesFaceRight;
            float period = Mathf.Max(.1f, _breathingPeriod);
            _breathingTime = Mathf.Repeat(_breathingTime + deltaTime, period);
            float breath = Mathf.Sin(_breathingTime / period * 2f * Mathf.PI) * _breathingAmount;
            // Squashes x and stretches y in opposition; at an amount of 0.03 the peak scale is
            // 0.97 by 1.03.
            transform.localScale = Vector3.Scale(_baseScale, new Vector3(1f - breath, 1f + breath, 1f));
        }
    }
}
