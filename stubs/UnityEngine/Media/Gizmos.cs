// Stand-in for the Unity engine's Gizmos (UnityEngine): editor drawing, so every draw is a no-op; color is kept.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
