// Stand-in for UnityEngine.Rendering's SortingGroup and CompareFunction (the Unity engine is not available here): data holders.
namespace UnityEngine.Rendering
{
    public enum CompareFunction { Disabled = 0, Never = 1, Less = 2, Equal = 3, LessEqual = 4, Greater = 5, NotEqual = 6, GreaterEqual = 7, Always = 8 }

    public class SortingGroup : Behaviour
    {
        [field: SerializeField] public int sortingOrder { get; set; }
        [field: SerializeField] public string sortingLayerName { get; set; } = "Default";
    }
}
