using UnityEngine;

namespace _Project.Develop.Runtime.UI.Gameplay
{
    /// <summary>
    /// Prefab-assigned parents for the gameplay HUD, popups, and the effect layers drawn under and
    /// over popups. The gameplay views are found anywhere under this root.
    /// </summary>
    public class GameplayUIRoot : MonoBehaviour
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
