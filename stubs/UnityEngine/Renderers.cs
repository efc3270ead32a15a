// Stand-in for UnityEngine's Renderer, SpriteRenderer, LineRenderer, TrailRenderer and MeshRenderer (the Unity engine is not available here): data holders, nothing is drawn.
namespace UnityEngine
{
    /// <summary>
    /// Nothing is drawn, so enabled, the sorting values and the materials are only stored and read
    /// back; in Unity they change what is rendered.
    /// </summary>
    public class Renderer : Component
    {
        [field: SerializeField] public bool enabled { get; set; } = true;
        [field: SerializeField] public int sortingOrder { get; set; }
        [field: SerializeField] public string sortingLayerName { get; set; } = "Default";
        [SerializeField] private Material m_SharedMaterial;
        private Material m_Material;

        public Material sharedMaterial { get => m_Material != null ? m_Material : m_SharedMaterial; set { m_SharedMaterial = value; m_Material = null; } }

        // As in Unity, reading material makes this renderer's own copy of the shared material once.
        public Material material
        {
            get => m_Material != null ? m_Material : (m_Material = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material());
            set { m_Material = value; m_SharedMaterial = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [field: SerializeField] public Sprite sprite { get; set; }
        [field: SerializeField] public Color color { get; set; } = Color.white;
        [field: SerializeField] public bool flipX { get; set; }
        [field: SerializeField] public bool flipY { get; set; }
        [field: SerializeField] public Vector2 size { get; set; } = new Vector2(1f, 1f);
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] m_Positions = new Vector3[2];
        [field: SerializeField] public float startWidth { get; set; } = 1f;
        [field: SerializeField] public float endWidth { get; set; } = 1f;

        public int positionCount { get => m_Positions.Length; set => System.Array.Resize(ref m_Positions, System.Math.Max(0, value)); }
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public Vector3 GetPosition(int index) => m_Positions[index];
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>
        /// Empty body: no trail points are kept, so there is nothing to clear, unlike Unity, where
        /// Clear removes the points already laid down.
        /// </summary>
        public void Clear() { }
    }

    public class MeshRenderer : Renderer { }
}
