using _Project.Develop.Runtime.UI.MainScene;

namespace _Project.Develop.Runtime.UI.Gameplay
{
    /// <summary>
    /// Prefab-assigned parents for the gameplay HUD, popups, and the effect layers drawn under and
    /// over popups, the same layers as the main scene's root. The gameplay views are found
    /// anywhere under this root.
    /// </summary>
    public class GameplayUIRoot : MainSceneUIRoot
    {
    }
}
