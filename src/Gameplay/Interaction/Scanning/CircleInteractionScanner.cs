/*
 * Finds the nearest available interactable around an origin with a 2D circle overlap that includes
 * triggers. Each hit maps to the Interactable above its collider, is counted once, and is ranked
 * by the squared distance of its interaction point rather than its collider. The last winner is
 * remembered so that exact ties keep the same target from one frame to the next.
 */
using System.Collections.Generic;
using _Project.Develop.Runtime.Configs.Gameplay;
using _Project.Develop.Runtime.Gameplay.Interaction.Core;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Interaction.Scanning
{
    public sealed class CircleInteractionScanner
    {
        private readonly Transform _origin;
        private readonly InteractionConfig _config;
        private Core.Interactable _previous;
        /// <summary>
        /// These buffers are reused across calls and cleared at the start of each scan.
        /// </summary>
        private readonly List<Collider2D> _hits = new();
        private readonly HashSet<Core.Interactable> _visited = new();

        public CircleInteractionScanner(Transform origin, InteractionConfig config)
        {
            _origin = origin;
            _config = config;
        }

        public Core.Interactable FindNearest(InteractionContext context)
        {
            if (_origin == null) return null;

            var filter = new ContactFilter2D();
            filter.SetLayerMask(_config.DetectionMask);
            filter.useTriggers = true;

            _hits.Clear();
            _visited.Clear();
            Physics2D.OverlapCircle(_origin.position, _config.Radius, filter, _hits);
            Core.Interactable closest = null;
            var closestSqrDistance = _config.Radius * _config.Radius;

            foreach (var hit in _hits)
            {
                // Colliders in the origin's own hierarchy, such as the character's own colliders,
                // are ignored.
                if (hit == null || hit.transform.IsChildOf(_origin)) continue;

                var candidate = hit.GetComponentInParent<Core.Interactable>();
                // _visited.Add returns false for an interactable already reached through another
                // of its colliders.
                if (candidate == null || !_visited.Add(candidate) || candidate.InteractionPoint == null)
                {
                    continue;
                }

                if (!candidate.GetInteractionInfo(context).IsAvailable) continue;

                var offset = (Vector2)(candidate.InteractionPoint.position - _origin.position);
                var sqrDistance = offset.sqrMagnitude;
                // A collider can overlap the circle while the interaction point lies outside it,
                // and such candidates are dropped.
                if (sqrDistance > _config.Radius * _config.Radius) continue;

                if (closest == null || sqrDistance < closestSqrDistance ||
                    (sqrDistance == closestSqrDistance && ReferenceEquals(candidate, _previous)))
                {
                    closest = candidate;
                    closestSqrDistance = sqrDistance;
                }
            }

            _previous = closest;
            return closest;
        }
    }
}
