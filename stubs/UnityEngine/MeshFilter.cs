// Stands in for the Unity engine (UnityEngine): MeshFilter, holding an object's mesh.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        /// <summary>This filter's own copy of the shared mesh, made on first access (as Unity).</summary>
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null || sharedMesh.owner != this)
                {
                    Mesh m = sharedMesh != null ? sharedMesh.Copy() : new Mesh();
                    m.owner = this;
                    sharedMesh = m;
                }
                return sharedMesh;
            }
            set { sharedMesh = value; }
        }
    }
}
