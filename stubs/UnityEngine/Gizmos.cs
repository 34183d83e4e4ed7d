// Stand-in for UnityEngine.Gizmos and GUI (Unity engine): the editor's scene-view drawing and the
// immediate-mode GUI, which draw nothing here.
namespace UnityEngine
{
    /// <summary>
    /// Draws nothing, unlike Unity's scene view.
    /// </summary>
    public static class Gizmos
    {
        public static Color color;

        public static void DrawIcon(Vector3 center, string name)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
        {
        }
    }
}
