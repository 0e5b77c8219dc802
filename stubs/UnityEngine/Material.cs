// Stands in for the Unity engine (UnityEngine): Material with named colour properties, Shader and Texture.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color> { { "_Color", Color.white } };
        internal Renderer owner; // the renderer whose instance this is (Renderer.material)

        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public int renderQueue { get; set; } = 2000;

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTexture = source.mainTexture;
            renderQueue = source.renderQueue;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }

        /// <summary>The property's colour; clear (0,0,0,0) when the material has no such property.</summary>
        public Color GetColor(string propertyName)
        {
            Color c;
            return colors.TryGetValue(propertyName, out c) ? c : Color.clear;
        }

    }

    public sealed class Shader : Object
    {
        public Shader() { }

        /// <summary>A shader of that name (there is no shader library to miss).</summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object { }
}
