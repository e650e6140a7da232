// Stand-in for Unity's UI module (UnityEngine): CanvasGroup.
namespace UnityEngine
{
    /// <summary>
    /// An enabled group with interactable false makes the Selectables under it non-interactable; one with
    /// blocksRaycasts false lets no pointer reach the objects under it.
    /// </summary>
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;

        /// <summary>False when an enabled group on the object or above it has the flag off.</summary>
        internal static bool AllowsAll(GameObject gameObject, bool raycasts)
        {
            for (Transform t = gameObject.transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !(raycasts ? group.blocksRaycasts : group.interactable))
                        return false;
                }
            }
            return true;
        }
    }
}
