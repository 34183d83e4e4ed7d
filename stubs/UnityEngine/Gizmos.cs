// Stand-in for UnityEngine.Gizmos (Unity engine): the editor's scene-view drawing, which a player never shows.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color;

        public static void DrawIcon(Vector3 center, string name)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
