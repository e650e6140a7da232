/*
 * Shows the hero's bag as a sprite that is either carried or free. While carried it is drawn
 * behind the hero and squashes with the hero's walk. While free it is moved by a Rigidbody2D after
 * a launch. HeroBag drives it through Attach, Launch and Detach, and Launch always detaches first.
 * While flying, the collision callbacks raise Landed at the first upward-facing contact. Awake
 * records the free sorting layer, sorting order and scale so that Detach can put them back.
 */
using _Project.Develop.Runtime.Gameplay.Characters.Core;
using _Project.Develop.Runtime.Gameplay.Interaction.Core;

using System;
using System.Threading;
using System.Threading.Tasks;

using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Hero
{
    [RequireComponent(typeof(SpriteRenderer))]
    [RequireComponent(typeof(Rigidbody2D), typeof(BoxCollider2D))]
    [DefaultExecutionOrder(200)]
    public sealed class BagView : Interactable
    {
        /// <summary>
        /// If this is left unset, Awake falls back to the sprite already on the renderer.
        /// </summary>
        [SerializeField] private Sprite _groundSprite;
        [SerializeField] private Sprite _carriedSprite;
        /// <summary>
        /// The x value is mirrored by the carrier's facing, so with Facing 1 the bag sits 0.42
        /// units behind the hero on the left and 0.28 units above.
        /// </summary>
        [SerializeField] private Vector2 _backOffset = new(0.42f, 0.28f);
        /// <summary>
        /// Scales the hero view's WalkCompression into the bag's squash target.
        /// </summary>
        [SerializeField, Range(0f, 0.2f)] private float _walkSquash = 0.06f;

        private SpriteRenderer _renderer;
        private Character _carrier;
        private CharacterView _carrierView;
        private Vector3 _baseScale;
        private int _freeSortingLayer;
        private int _freeSortingOrder;
        /// <summary>
        /// The current squash, eased toward its target in LateUpdate and set back to 0 by Detach.
        /// </summary>
        private float _compression;
        private Rigidbody2D _body;
        private BoxCollider2D _collider;
        /// <summary>
        /// True only from Launch until the first contact that counts as landing; CheckLanding does
        /// nothing while it is false.
        /// </summary>
        private bool _flying;

        public HeroBag Owner { get; set; }
        public event Action Landed;
        /// <summary>
        /// The effective acceleration on the bag. Awake sets gravityScale to 1, so this matches
        /// Physics2D.gravity unless something changes the scale later.
        /// </summary>
        public Vector2 Gravity => Physics2D.gravity * _body.gravityScale;

        public override Transform InteractionPoint => transform;

        protected override string GetInteractionText() => "Подобрать";

        /// <summary>
        /// Pick-up is offered only when an owner is bound and the bag is neither carried nor marked
        /// in flight.
        /// </summary>
        protected override bool IsAvailableNow(InteractionContext context) =>
            Owner != null && !Owner.IsOnHero && !Owner.IsInFlight;

        protected override Task ExecutePrimaryAsync(InteractionContext context, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            Owner?.PickUp();
            return Task.CompletedTask;
        }

        protected override void Awake()
        {
            base.Awake();

            _renderer = GetComponent<SpriteRenderer>();
            if (_groundSprite == null)
                _groundSprite = _renderer.sprite;
            _baseScale = transform.localScale;
            _freeSortingLayer = _renderer.sortingLayerID;
            _freeSortingOrder = _renderer.sortingOrder;

            // RequireComponent normally supplies both components; these fallbacks add them if they
            // are absent.
            if (!TryGetComponent(out _body))
                _body = gameObject.AddComponent<Rigidbody2D>();

            _body.gravityScale = 1f;
            _body.linearDamping = 0f;
            _body.constraints = RigidbodyConstraints2D.FreezeRotation;
            // Continuous detection keeps a fast throw from passing through thin ground colliders
            // between physics steps.
            _body.collisionDetectionMode = CollisionDetectionMode2D.Continuous;

            if (!TryGetComponent(out _collider))
                _collider = gameObject.AddComponent<BoxCollider2D>();

            // This runs after _collider is assigned, so the collider is sized to the ground
            // sprite.
            SetSprite(_groundSprite);
            // Physics stays off until the first Launch.
            _body.simulated = false;
        }

        public void Attach(Character hero)
        {
            _carrier = hero;
            // Falls back to the ground sprite when no carried sprite is set.
            SetSprite(_carriedSprite != null ? _carriedSprite : _groundSprite);
            _carrierView = hero.GetComponentInChildren<CharacterView>(true);

            if (_carrierView != null)
            {
                SpriteRenderer heroRenderer = _carrierView.GetComponent<SpriteRenderer>();
                _renderer.sortingLayerID = heroRenderer.sortingLayerID;
                // One order below the hero on the same layer, so the bag draws behind the hero.
                _renderer.sortingOrder = heroRenderer.sortingOrder - 1;
            }

            _flying = false;
            _body.linearVelocity = Vector2.zero;
            // While carried, the body is off and LateUpdate moves the transform directly.
            _body.simulated = false;

            // Ignores collisions between the bag and every collider under the hero. The ignore
            // pairs outlive Detach, so a thrown bag does not collide with the hero.
            Collider2D[] heroColliders = hero.GetComponentsInChildren<Collider2D>();

            for (int i = 0; i < heroColliders.Length; i++)
                Physics2D.IgnoreCollision(_collider, heroColliders[i]);
        }

        public void Launch(Vector2 velocity)
        {
            Detach();
            // While carried only the transform moved, so the body is first moved to match it
            // before simulation resumes.
            _body.position = transform.position;
            _body.simulated = true;
            _body.linearVelocity = velocity;
            // Waking the body makes a zero-velocity launch, as HeroBag.Bind uses, still start
            // falling and produce contacts.
            _body.WakeUp();
            _flying = true;
        }

        private void OnCollisionEnter2D(Collision2D collision) => CheckLanding(collision);
        /// <summary>
        /// Stay also checks, so a contact whose normal was too steep at first can still end the
        /// flight once it turns upward.
        /// </summary>
        private void OnCollisionStay2D(Collision2D collision) => CheckLanding(collision);

        private void CheckLanding(Collision2D collision)
        {
            if (!_flying)
                return;

            for (int i = 0; i < collision.contactCount; i++)
            {
                // Only surfaces facing mostly upward end the flight. A 45° slope has normal.y ≈
                // 0.71 and counts; walls (about 0) and ceilings (negative) do not.
                if (collision.GetContact(i).normal.y > 0.4f)
                {
                    // Cleared before the event is raised, so Landed fires once per flight.
                    _flying = false;
                    Landed?.Invoke();
                    return;
                }
            }
        }

        public void Detach()
        {
            _carrier = null;
            _carrierView = null;
            _compression = 0f;
            // Undoes the carried-state changes using the scale and sorting values recorded in
            // Awake.
            transform.localScale = _baseScale;
            _renderer.sortingLayerID = _freeSortingLayer;
            _renderer.sortingOrder = _freeSortingOrder;
            _renderer.flipX = false;
            SetSprite(_groundSprite);
        }

        public void SetVisible(bool visible) => _renderer.enabled = visible;

        /// <summary>
        /// A null sprite leaves both the current sprite and the collider unchanged.
        /// </summary>
        private void SetSprite(Sprite sprite)
        {
            if (sprite == null)
                return;

            _renderer.sprite = sprite;

            if (_collider == null)
                return;

            // The collider is 80% of the sprite's bounds and centred on the sprite's centre in
            // local space.
            _collider.size = sprite.bounds.size * 0.8f;
            _collider.offset = sprite.bounds.center;
        }

        /// <summary>
        /// DefaultExecutionOrder(200) places this after scripts with the default order, so it reads
        /// the carrier's position after they have run this frame.
        /// </summary>
        private void LateUpdate()
        {
            if (_carrier == null)
                return;

            float horizontalDirection = _carrier.Facing;
            float actualCompression = _carrierView != null ? _carrierView.WalkCompression : 0f;
            float squashCompression = actualCompression * _walkSquash;
            // The squash changes by at most 1 unit per second. With _walkSquash 0.06 and
            // WalkCompression 1, the full 0.06 is reached in 0.06 s.
            _compression = Mathf.MoveTowards(_compression, squashCompression, Time.deltaTime);
            // Width grows by half as much as height shrinks: a compression of 0.06 gives scale
            // factors x 1.03 and y 0.94.
            transform.localScale = Vector3.Scale(_baseScale, new Vector3(
                1f + _compression * 0.5f, 1f - _compression, 1f));

            // Lowers the bag by half the height lost to the squash. For a sprite 1 unit tall with
            // scale 1 and compression 0.06, the drop is 0.03.
            float compressionOffset = _renderer.sprite != null
                ? _renderer.sprite.bounds.size.y * Mathf.Abs(_baseScale.y) * _compression * 0.5f
                : 0f;

            // With a carried sprite the bag flips when facing is negative; with only the ground
            // sprite it flips when facing is positive.
            _renderer.flipX = _carriedSprite != null ? horizontalDirection < 0f : horizontalDirection > 0f;
            // Places the bag on the side opposite the facing direction, offset by _backOffset.
            transform.position = _carrier.Position + new Vector3(
                -horizontalDirection * _backOffset.x,
                _backOffset.y - compressionOffset,
                0f);
        }
    }
}
