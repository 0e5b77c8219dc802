// Stands in for the Unity engine (UnityEngine): Mesh, vertex and triangle data with computed bounds and normals.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        Vector2[] uvs = new Vector2[0], uvs1 = new Vector2[0];
        Vector4[] tans = new Vector4[0];
        Color[] cols = new Color[0];
        List<int[]> subs = new List<int[]> { new int[0] };
        Bounds box;
        internal MeshFilter owner; // the filter whose instance this is (MeshFilter.mesh)

        public Mesh() { }

        internal Mesh Copy()
        {
            Mesh m = (Mesh)MemberwiseClone();
            m.subs = new List<int[]>(subs);
            m.owner = null;
            m.name = name + " Instance";
            return m;
        }

        public int vertexCount { get { return verts.Length; } }

        /// <summary>Setting the vertices recalculates the bounds.</summary>
        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); RecalculateBounds(); } }
        public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
        public Vector2[] uv1 { get { return (Vector2[])uvs1.Clone(); } set { uvs1 = (Vector2[])value.Clone(); } }
        public Vector4[] tangents { get { return (Vector4[])tans.Clone(); } set { tans = (Vector4[])value.Clone(); } }
        public Color[] colors { get { return (Color[])cols.Clone(); } set { cols = (Color[])value.Clone(); } }
        public Bounds bounds { get { return box; } set { box = value; } }

        public int subMeshCount
        {
            get { return subs.Count; }
            set
            {
                while (subs.Count > value) subs.RemoveAt(subs.Count - 1);
                while (subs.Count < value) subs.Add(new int[0]);
            }
        }

        /// <summary>All submeshes' triangles in order; setting makes one submesh.</summary>
        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (int[] s in subs) all.AddRange(s);
                return all.ToArray();
            }
            // Unlike Unity, which recalculates the bounds when a triangle array is assigned, this
            // setter and SetTriangles leave the bounds as they were.
            set { subs = new List<int[]> { Checked(value) }; }
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            if (submesh < 0 || submesh >= subs.Count) throw new ArgumentException("submesh index out of range: " + submesh);
            subs[submesh] = Checked(triangles);
        }

        public int[] GetTriangles(int submesh) { return (int[])subs[submesh].Clone(); }

        int[] Checked(int[] t)
        {
            // An index outside the vertex array throws here, while Unity logs an error and leaves
            // the triangles unchanged.
            foreach (int i in t)
                if (i < 0 || i >= verts.Length) throw new ArgumentException("triangle index out of range: " + i);
            return (int[])t.Clone();
        }

        public void RecalculateBounds()
        {
            box = new Bounds(verts.Length > 0 ? verts[0] : Vector3.zero, Vector3.zero);
            foreach (Vector3 v in verts) box.Encapsulate(v);
        }
    }
}
