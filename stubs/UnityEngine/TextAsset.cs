// Stand-in for UnityEngine's TextAsset (the Unity engine is not available here).
namespace UnityEngine
{
    public class TextAsset : Object
    {
        [SerializeField] private string m_Text = "";
        public TextAsset() { }
        public TextAsset(string text) { m_Text = text ?? ""; }
        public string text => m_Text;
        public override string ToString() => m_Text;
    }
}
