// Stand-in for Unity's core rendering (UnityEngine): Gizmos. Gizmos are editor drawings and nothing is drawn here.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Gizmos
    {
        static Gizmos()
        {
            Engine.Resetting += () => color = Color.white;
        }

        public static Color color { get; set; } = Color.white;

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }
    }
}
