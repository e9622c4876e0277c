// Stands in for Unity's renderers, materials and shaders: they keep state and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// material, materials and sharedMaterials all share one array and its objects, while Unity
    /// copies the materials when material or materials is first read.
    /// </summary>
    public class Renderer : Component
    {
        Material[] m_materials = new Material[0];

        public bool enabled { get; set; } = true;
        // Nothing is culled here: visible while enabled on an active object.
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

        public Material[] materials { get { return m_materials; } set { m_materials = value; } }
        public Material[] sharedMaterials { get { return m_materials; } }

        public Material material
        {
            get { return m_materials.Length > 0 ? m_materials[0] : null; }
            set
            {
                var a = m_materials.Length > 0 ? (Material[])m_materials.Clone() : new Material[1];
                a[0] = value;
                m_materials = a;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Shader : Object
    {
        Shader() { }
        /// <summary>
        /// Here any name gives a new Shader, while Unity returns null when no shader has that name.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        Dictionary<string, object> m_values = new Dictionary<string, object>();

        Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            m_values = new Dictionary<string, object>(source.m_values);
        }

        public Shader shader { get; set; }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetTexture(string name, Texture value) { m_values[name] = value; }
        public Texture GetTexture(string name) { object v; return m_values.TryGetValue(name, out v) ? (Texture)v : null; }
    }
}
