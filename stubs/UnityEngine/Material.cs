// Stand-in for UnityEngine's Material (the Unity engine is not available here): keeps its properties, no shader.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Stores named properties in a dictionary with no shader behind them, so any name can be set
    /// and read back.
    /// </summary>
    public class Material : Object
    {
        private readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();

        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = new Vector2(1f, 1f);

        public Material() { }

        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
            foreach (var kv in source.m_Properties) m_Properties[kv.Key] = kv.Value;
        }

        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetInt(string name, int value) => m_Properties[name] = value;
        public int GetInt(string name) => m_Properties.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetTexture(string name, Texture value) => m_Properties[name] = value;
        public Texture GetTexture(string name) => m_Properties.TryGetValue(name, out var v) ? v as Texture : null;
    }
}
