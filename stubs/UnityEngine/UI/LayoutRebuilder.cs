// Stand-in for UnityEngine.UI's LayoutRebuilder (the Unity engine is not available here): there is no layout to rebuild.
namespace UnityEngine.UI
{
    public class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
