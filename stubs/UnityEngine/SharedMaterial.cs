// Stand-in for Unity's shared renderer material and texture offsets: values are kept and read back; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Material
    {
        readonly Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();

        public void SetTextureOffset(string name, Vector2 value) { m_offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { return m_offsets.TryGetValue(name, out Vector2 value) ? value : Vector2.zero; }
    }

    public partial class Renderer
    {
        Material m_sharedMaterial;

        /// <summary>The material asset set on the renderer; once the renderer has made its own copy through `material`, that copy.</summary>
        public Material sharedMaterial
        {
            get { return m_material ?? m_sharedMaterial; }
            set { m_sharedMaterial = value; m_material = null; }
        }
    }
}
