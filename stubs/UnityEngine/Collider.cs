// Stands in for the Unity engine (UnityEngine): Collider, BoxCollider and MeshCollider (bounds only, no physics).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The collider's box in its own space: a unit box unless a subclass says otherwise.</summary>
        internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.one); }

        /// <summary>World axis-aligned box of the local box through the transform.</summary>
        public Bounds bounds { get { return LocalBounds().ToWorld(transform); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds LocalBounds() { return new Bounds(center, size); }
    }

    public sealed class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }

        internal override Bounds LocalBounds()
        {
            Mesh m = sharedMesh;
            if (m == null || m.vertexCount == 0)
            {
                MeshFilter f = GetComponent<MeshFilter>();
                m = f != null ? f.sharedMesh : null;
            }
            return m != null && m.vertexCount > 0 ? m.bounds : base.LocalBounds();
        }
    }
}
