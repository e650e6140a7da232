/*
 * Handles aiming and throwing the hero's bag, and detects landings. While aim is held and the bag
 * is carried, the mouse is projected onto the hero's depth plane to give a target. A ballistic
 * velocity that reaches it is computed, and a dotted preview mesh is redrawn each frame; the throw
 * uses the same velocity. Separately it records the peak fall speed in the air. On touching ground
 * it raises Landed and possibly a hard landing that costs oxygen and drops the bag, unless the bag
 * lies nearby as a cushion. The mesh and material it creates are destroyed with the character.
 */
using _Project.Develop.Runtime.Configs.Gameplay;
using _Project.Develop.Runtime.Gameplay.Characters.Core;
using _Project.Develop.Runtime.Gameplay.Resources;
using _Project.Develop.Runtime.Utilities.Controllers;
using _Project.Develop.Runtime.Utilities.FoundationUnity.Lifecycle;
using _Project.Develop.Runtime.Utilities.Input.Contracts;
using UnityEngine;
using UnityEngine.InputSystem;

namespace _Project.Develop.Runtime.Gameplay.Hero
{
    public sealed class HeroBagController : Controller
    {
        /// <summary>
        /// A bag lying off the hero within this many world units of the hero cancels the
        /// hard-landing cost.
        /// </summary>
        private const float CushionRange = 3f;
        private readonly Character _character;
        private readonly CharacterView _view;
        private readonly HeroBag _bag;
        private readonly HeroResources _resources;
        private readonly HeroSurvivalConfig _config;
        private readonly ICharacterInput _input;
        /// <summary>
        /// Largest downward speed, counted as positive, seen since leaving the ground; reset on
        /// landing and while scripted.
        /// </summary>
        private float _fallSpeed;
        private const int AimPointCount = 25;
        private const float AimPixel = 1f / 32f;
        private readonly MeshRenderer _aimLine;
        /// <summary>
        /// Four vertices per preview point, one quad each.
        /// </summary>
        private readonly Vector3[] _aimVertices = new Vector3[AimPointCount * 4];
        private readonly Color32[] _aimColors = new Color32[AimPointCount * 4];
        private readonly Mesh _aimMesh;
        private Camera _camera;
        public event System.Action HardLanded;
        public event System.Action Landed;
        private bool _wasGrounded = true;

        public HeroBagController(Character character, HeroBag bag, HeroResources resources,
            HeroSurvivalConfig config, ICharacterInput input)
        {
            _character = character;
            _view = character.GetComponentInChildren<CharacterView>(true);
            _bag = bag;
            _resources = resources;
            _config = config;
            _input = input;
            _camera = Camera.main;
            GameObject trajectoryObject = new GameObject("Bag Throw Trajectory");
            trajectoryObject.transform.SetParent(character.transform, false);
            _aimLine = trajectoryObject.AddComponent<MeshRenderer>();
            _aimLine.sharedMaterial = new Material(Shader.Find("Sprites/Default"));
            _aimMesh = new Mesh { name = "Pixel bag trajectory" };
            _aimMesh.MarkDynamic();
            trajectoryObject.AddComponent<MeshFilter>().sharedMesh = _aimMesh;
            // Each quad uses two triangles, corners (0,1,2) and (0,2,3).
            int[] aimTriangles = new int[AimPointCount * 6];
            for (int i = 0; i < AimPointCount; i++)
            {
                int vertex = i * 4;
                int triangle = i * 6;
                aimTriangles[triangle] = vertex;
                aimTriangles[triangle + 1] = vertex + 1;
                aimTriangles[triangle + 2] = vertex + 2;
                aimTriangles[triangle + 3] = vertex;
                aimTriangles[triangle + 4] = vertex + 2;
                aimTriangles[triangle + 5] = vertex + 3;
                // Alpha fades from 235 at the first point to exactly 65 at the last.
                var color = new Color32(166, 213, 150, (byte)Mathf.Lerp(235f, 65f, i / (AimPointCount - 1f)));
                for (int corner = 0; corner < 4; corner++)
                {
                    _aimColors[vertex + corner] = color;
                }
            }
            // The vertices start at zero, so the quads collapse until DrawTrajectory fills them;
            // the renderer stays hidden until then.
            _aimMesh.vertices = _aimVertices;
            _aimMesh.triangles = aimTriangles;
            _aimMesh.colors32 = _aimColors;
            _aimLine.sortingOrder = 100;
            _aimLine.enabled = false;
            Material aimMaterial = _aimLine.sharedMaterial;
            // The mesh and material are created at runtime, so they are destroyed explicitly with
            // the character; the material is kept in a local for the lambda.
            character.Destroyed += _ =>
            {
                Object.Destroy(_aimMesh);
                Object.Destroy(aimMaterial);
            };
        }

        protected override void UpdateLogic(float deltaTime)
        {
            // Resetting fall tracking here keeps a scripted drop from counting as a hard landing
            // once control returns.
            if (_character == null || _character.IsScripted)
            {
                _fallSpeed = 0f;
                _wasGrounded = true;
                _aimLine.enabled = false;
                return;
            }
            if (_camera == null)
            {
                _camera = Camera.main;
            }
            // Aiming needs the bag on the hero and not flying, the aim input held, a camera and a
            // mouse device; otherwise the preview is hidden.
            if (_bag.IsOnHero && !_bag.IsInFlight && _input.BagAimHeld && _camera != null
                && Mouse.current != null)
            {
                Vector3 target = AimTarget();
                DrawTrajectory(target);
                if (_input.BagThrowPressed)
                {
                    _aimLine.enabled = false;
                    // Throws with the same velocity the preview showed this frame.
                    _bag.Throw(ThrowVelocity(target));
                }
            }
            else
            {
                _aimLine.enabled = false;
            }
            bool grounded = _character.IsGrounded;
            if (!grounded)
            {
                // Falling gives a negative y velocity; negating it and taking the maximum keeps
                // the peak fall speed.
                _fallSpeed = Mathf.Max(_fallSpeed, -_character.CurrentVelocity.y);
            }
            else if (!_wasGrounded)
            {
                OnLanded();
            }
            _wasGrounded = grounded;
        }

        /// <summary>
        /// Casts the mouse ray onto the plane at the hero's z and falls back to the hero's position
        /// if the ray misses. Only the horizontal offset is clamped: a mouse 12 units to the right
        /// aims 8 units to the right at the mouse's height.
        /// </summary>
        private Vector3 AimTarget()
        {
            Ray ray = _camera.ScreenPointToRay(Mouse.current.position.ReadValue());
            Plane plane = new Plane(Vector3.forward, new Vector3(0f, 0f, _character.Position.z));
            Vector3 mouseTarget = plane.Raycast(ray, out float distance)
                ? ray.GetPoint(distance)
                : _character.Position;
            float horizontalAim = Mathf.Clamp(mouseTarget.x - _character.Position.x, -8f, 8f);
            return new Vector3(_character.Position.x + horizontalAim, mouseTarget.y, _character.Position.z);
        }

        /// <summary>
        /// Samples p = start + v·t + ½·g·t² every 0.08 s, so the 25 points span 1.92 s. Each point
        /// is snapped to a 1/32-unit grid and drawn as a 3/32-unit square with its lower-left
        /// corner on the point. Points are converted to the preview object's local space because
        /// that object moves with the character.
        /// </summary>
        private void DrawTrajectory(Vector3 target)
        {
            _aimLine.enabled = true;
            Vector3 start = _bag.Position;
            Vector2 velocity = ThrowVelocity(target);
            for (int index = 0; index < AimPointCount; index++)
            {
                float time = index * 0.08f;
                Vector3 point = start + (Vector3)
                    (velocity * time + 0.5f * _bag.Gravity * time * time);
                point.x = Mathf.Round(point.x / AimPixel) * AimPixel;
                point.y = Mathf.Round(point.y / AimPixel) * AimPixel;
                const float Size = AimPixel * 3f;
                int vertex = index * 4;
                _aimVertices[vertex] = _aimLine.transform.InverseTransformPoint(point);
                _aimVertices[vertex + 1] = _aimLine.transform.InverseTransformPoint(point + new Vector3(Size, 0f, 0f));
                _aimVertices[vertex + 2] = _aimLine.transform.InverseTransformPoint(point + new Vector3(Size, Size, 0f));
                _aimVertices[vertex + 3] = _aimLine.transform.InverseTransformPoint(point + new Vector3(0f, Size, 0f));
            }
            _aimMesh.vertices = _aimVertices;
            _aimMesh.RecalculateBounds();
        }

        /// <summary>
        /// Flight time is 0.16 times the distance, clamped to 0.55–1.35 s, and solving d = v·t +
        /// ½·g·t² gives v = d/t − ½·g·t. For d = (5,0) and g = (0,−20): t = 0.8 and v = (6.25, 8).
        /// </summary>
        private Vector2 ThrowVelocity(Vector3 target)
        {
            Vector2 displacement = target - _bag.Position;
            float time = Mathf.Clamp(displacement.magnitude * 0.16f, 0.55f, 1.35f);
            return displacement / time - 0.5f * _bag.Gravity * time;
        }
        protected override void OnDisable()
        {
            if (_aimLine != null)
            {
                _aimLine.enabled = false;
            }
        }

        private void OnLanded()
        {
            Landed?.Invoke();
            // Read and reset before the early returns, so every landing starts the next fall from
            // zero.
            float impactSpeed = _fallSpeed;
            _fallSpeed = 0f;
            if (_resources.IsIntroProtected || impactSpeed < _config.HardLandingSpeed)
            {
                return;
            }
            // The cushion counts only when the bag is off the hero.
            if (!_bag.IsOnHero
                && Vector2.Distance(_bag.Position, _character.Position) <= CushionRange)
            {
                return;
            }
            _resources.SpendOxygen(_config.HardLandingOxygenCost);
            _bag.DropAfterHardLanding();
            // The flag tells the view whether this landing emptied the oxygen.
            _view?.PlayHardLanding(_resources.Oxygen.Current.Value <= 0f);
            HardLanded?.Invoke();
        }
    }
}
