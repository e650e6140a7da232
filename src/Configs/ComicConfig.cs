/*
 * Holds the comic definitions set up in the editor and finds one by id with a linear scan. It
 * throws when no entry matches instead of returning null.
 */
using System;
using _Project.Develop.Runtime.Comics;
using UnityEngine;

namespace _Project.Develop.Runtime.Configs
{
    [CreateAssetMenu(fileName = "ComicConfig", menuName = "Configs/Comic")]
    public sealed class ComicConfig : ScriptableObject
    {
        public ComicDefinition[] Comics = Array.Empty<ComicDefinition>();

        public ComicDefinition Get(ComicId id)
        {
            foreach (ComicDefinition definition in Comics)
            {
                if (definition.Id == id) return definition;
            }

            throw new InvalidOperationException($"Comic '{id}' is not configured.");
        }
    }
}
