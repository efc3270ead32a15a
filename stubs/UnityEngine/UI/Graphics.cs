// Stand-in for UnityEngine.UI's Graphic, MaskableGraphic, Image, RawImage and Text (the Unity engine is not available here): data holders, nothing is drawn.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [field: SerializeField] public virtual Color color { get; set; } = Color.white;
        [SerializeField] private Material m_Material;
        private Material m_DefaultMaterial;

        // As in Unity, a graphic without a material of its own uses a default one.
        public virtual Material material
        {
            get => m_Material != null ? m_Material : (m_DefaultMaterial != null ? m_DefaultMaterial : (m_DefaultMaterial = new Material { name = "Default UI Material" }));
            set => m_Material = value;
        }

        public virtual Material materialForRendering => material;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }

        [field: SerializeField] public Sprite sprite { get; set; }
        [field: SerializeField] public Type type { get; set; }
        [SerializeField] private float m_FillAmount = 1f;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp(value, 0f, 1f); }
    }

    public class RawImage : MaskableGraphic
    {
        [field: SerializeField] public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}
