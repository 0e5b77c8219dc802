// Stands in for the Unity engine (UnityEngine): Renderer/MeshRenderer (materials and bounds; nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] mats = new Material[1];

        public Material sharedMaterial
        {
            get { return mats.Length > 0 ? mats[0] : null; }
            set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
        }

        public Material[] sharedMaterials { get { return (Material[])mats.Clone(); } set { mats = (Material[])value.Clone(); } }

        /// <summary>This renderer's own copy of the first material, made on first access (assigning one replaces it).</summary>
        public Material material
        {
            get
            {
                Material m = sharedMaterial;
                if (m == null || m.owner != this) sharedMaterial = m = Own(m);
                return m;
            }
            set { sharedMaterial = value; }
        }

        Material Own(Material m)
        {
            if (m != null && m.owner == this) return m;
            Material c = m != null ? new Material(m) { name = m.name + " (Instance)" } : new Material();
            c.owner = this;
            return c;
        }

        /// <summary>World box of the MeshFilter's mesh bounds (a unit box without one) through the transform.</summary>
        public Bounds bounds
        {
            get
            {
                MeshFilter f = GetComponent<MeshFilter>();
                Mesh m = f != null ? f.sharedMesh : null;
                Bounds local = m != null && m.vertexCount > 0 ? m.bounds : new Bounds(Vector3.zero, Vector3.one);
                return local.ToWorld(transform);
            }
        }
    }

    public class MeshRenderer : Renderer { }
}
