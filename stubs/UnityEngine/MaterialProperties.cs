// Stand-in for Unity's material properties and keywords, texture pixels and renderer state: values are kept and read back; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Material
    {
        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        readonly HashSet<string> m_keywords = new HashSet<string>();

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture GetTexture(string name) { return m_textures.TryGetValue(name, out Texture texture) ? texture : null; }

        public void SetFloat(string name, float value) { m_floats[name] = value; }
        public float GetFloat(string name) { return m_floats.TryGetValue(name, out float value) ? value : 0f; }

        /// <summary>Integers are kept as floats, as the shader's properties are.</summary>
        public void SetInt(string name, int value) { m_floats[name] = value; }
        public int GetInt(string name) { return (int)GetFloat(name); }

        public void SetColor(string name, Color value) { m_colors[name] = value; }
        public Color GetColor(string name) { return m_colors.TryGetValue(name, out Color value) ? value : default(Color); }

        public void EnableKeyword(string keyword) { m_keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return m_keywords.Contains(keyword); }
    }

    public partial class Renderer
    {
        Material[] m_materials;

        public bool enabled { get; set; } = true;

        /// <summary>The renderer's own materials (a new array each read, as in Unity); one slot unless set.</summary>
        public Material[] materials
        {
            get { return m_materials != null ? (Material[])m_materials.Clone() : new[] { material }; }
            set
            {
                m_materials = (Material[])value.Clone();
                if (value.Length > 0) m_material = value[0];
            }
        }
    }

    public class SkinnedMeshRenderer : Renderer { }

    public partial class Texture2D
    {
        Color[] m_pixels;

        Color[] Pixels
        {
            get
            {
                if (m_pixels == null || m_pixels.Length != width * height) m_pixels = new Color[width * height];
                return m_pixels;
            }
        }

        /// <summary>Coordinates outside the texture are clamped to its edge.</summary>
        public Color GetPixel(int x, int y)
        {
            if (width == 0 || height == 0) return default(Color);
            return Pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }

        /// <summary>Pixels outside the texture are not written.</summary>
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            Pixels[y * width + x] = color;
        }

        public void Apply() { }
    }
}
