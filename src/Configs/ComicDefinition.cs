/*
 * Holds serializable comic data: each definition pairs a comic id with its ordered panels, and
 * each panel is an image and a caption.
 */
using System;
using _Project.Develop.Runtime.Comics;
using UnityEngine;

namespace _Project.Develop.Runtime.Configs
{
    [Serializable]
    public struct ComicPanel
    {
        public Sprite Image;
        [TextArea(2, 4)] public string Caption;
    }

    [Serializable]
    public struct ComicDefinition
    {
        public ComicId Id;
        public ComicPanel[] Panels;
    }
}
