// Stand-in for the Unity engine's inspector attributes and immediate-mode GUI styles (Unity engine):
// they only matter to the editor and the drawing, so they hold nothing.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    /// <summary>
    /// Holds no style settings, unlike Unity's GUIStyle.
    /// </summary>
    public class GUIStyle
    {
    }
}
