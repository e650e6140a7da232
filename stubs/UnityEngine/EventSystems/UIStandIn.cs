// Stand-in only: joins the UI stand-in to the engine stand-in's frame and reset.
using TMPro;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    internal static class UIStandIn
    {
        private static bool s_Hooked;

        /// <summary>Called by the UI types before they keep static state; again after each reset.</summary>
        internal static void EnsureHooked()
        {
            if (s_Hooked)
                return;
            s_Hooked = true;
            Engine.Resetting += Reset;
            Engine.PostUpdate += Graphic.StandInRebuildDirty;
        }

        private static void Reset()
        {
            Engine.Resetting -= Reset;
            Engine.PostUpdate -= Graphic.StandInRebuildDirty;
            s_Hooked = false;
            EventSystem.StandInReset();
            Selectable.StandInReset();
            Graphic.StandInReset();
            TMP_Settings.StandInReset();
        }
    }
}
