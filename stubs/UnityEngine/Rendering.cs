// Stand-in for Unity's materials and renderers: a Material keeps the textures set on it and a Renderer hands out its own material; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Material : Object
    {
        readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

        internal Material() { }

        public Texture mainTexture
        {
            get { return m_textures.TryGetValue("_MainTex", out Texture texture) ? texture : null; }
        }

        public void SetTexture(string name, Texture value) { m_textures[name] = value; }
    }

    public partial class Renderer : Component
    {
        Material m_material;

        /// <summary>This renderer's own material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (m_material == null) m_material = new Material { name = name + " (Instance)" };
                return m_material;
            }
        }
    }

    public class MeshRenderer : Renderer { }
}
