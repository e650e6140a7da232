/*
 * Holds four Transform layers for the main scene UI, set in the inspector and read-only to code:
 * HUD, popups, and effect layers below and above popups.
 */
using UnityEngine;

namespace _Project.Develop.Runtime.UI.MainScene
{
    public class MainSceneUIRoot : MonoBehaviour
    {
        [field: SerializeField]
        public Transform HUDLayer { get; private set; }
        [field: SerializeField]
        public Transform PopupsLayer { get; private set; }
        [field: SerializeField]
        public Transform VFXUnderPopupsLayer { get; private set; }
        [field: SerializeField]
        public Transform VFXOVerPopupsLayer { get; private set; }
    }
}
