// Stands in for the MeshCut slicer (outside code): cuts an object's mesh in two by a plane and caps the cut faces.
using System.Collections.Generic;
using UnityEngine;

public static class MeshCut
{
    /// <summary>
    /// Slices the victim's mesh by the plane through anchorPoint with normal normalDirection (world space).
    /// The victim keeps the side the normal points to and becomes the left piece; a new object beside it
    /// (same parent and local transform) gets the other side. Each piece's cut face is capped with
    /// capMaterial as one more submesh after the victim's own. Returns { left, right }.
    /// </summary>
    public static GameObject[] Cut(GameObject victim, Vector3 anchorPoint, Vector3 normalDirection, Material capMaterial)
    {
        Transform tr = victim.transform;
        // The plane in the victim's local space, from three of its points (right under any scale).
        Vector3 t1 = Vector3.Cross(normalDirection, Mathf.Abs(normalDirection.normalized.x) < 0.9f ? Vector3.right : Vector3.up);
        Vector3 t2 = Vector3.Cross(normalDirection, t1);
        Vector3 anchor = tr.InverseTransformPoint(anchorPoint);
        Vector3 normal = Vector3.Cross(tr.InverseTransformPoint(anchorPoint + t1) - anchor, tr.InverseTransformPoint(anchorPoint + t2) - anchor).normalized;
        if (Vector3.Dot(normal, tr.InverseTransformPoint(anchorPoint + normalDirection) - anchor) < 0f)
            normal = -normal;

        MeshFilter filter = victim.GetComponent<MeshFilter>();
        if (filter == null) filter = victim.AddComponent<MeshFilter>();
        Mesh mesh = filter.mesh;
        Vector3[] verts = mesh.vertices, norms = mesh.normals;
        Vector2[] uvs = mesh.uv;
        int capSub = mesh.subMeshCount;

        Mesh_Maker left = new Mesh_Maker(), right = new Mesh_Maker();
        List<Vector3> cutEdges = new List<Vector3>(); // two points per split triangle
        for (int sub = 0; sub < capSub; sub++)
        {
            int[] tris = mesh.GetTriangles(sub);
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3[] p = new Vector3[3], n = new Vector3[3];
                Vector2[] uv = new Vector2[3];
                float[] d = new float[3];
                int above = 0;
                for (int k = 0; k < 3; k++)
                {
                    int idx = tris[i + k];
                    p[k] = verts[idx];
                    n[k] = idx < norms.Length ? norms[idx] : Vector3.zero;
                    uv[k] = idx < uvs.Length ? uvs[idx] : Vector2.zero;
                    d[k] = Vector3.Dot(normal, p[k] - anchor);
                    if (d[k] >= 0f) above++;
                }
                if (above == 3) left.AddTriangle(p, n, uv, sub);
                else if (above == 0) right.AddTriangle(p, n, uv, sub);
                else Split(p, n, uv, d, above == 1, sub, left, right, cutEdges);
            }
        }
        Cap(cutEdges, normal, capSub, left, right);
        left.RemoveDoubles();
        right.RemoveDoubles();

        Renderer renderer = victim.GetComponent<Renderer>();
        if (renderer == null) renderer = victim.AddComponent<MeshRenderer>();
        Material[] old = renderer.sharedMaterials;
        Material[] mats = new Material[capSub + 1];
        for (int i = 0; i < capSub && i < old.Length; i++) mats[i] = old[i];
        mats[capSub] = capMaterial;

        filter.mesh = left.GetMesh();
        renderer.sharedMaterials = mats;

        GameObject rightSide = new GameObject(victim.name + " right");
        rightSide.transform.SetParent(tr.parent, false);
        rightSide.transform.localPosition = tr.localPosition;
        rightSide.transform.localRotation = tr.localRotation;
        rightSide.transform.localScale = tr.localScale;
        rightSide.AddComponent<MeshFilter>().mesh = right.GetMesh();
        rightSide.AddComponent<MeshRenderer>().sharedMaterials = mats;

        return new GameObject[] { victim, rightSide };
    }

    // A triangle with one vertex (a) alone on its side: that side gets one triangle, the other two.
    static void Split(Vector3[] p, Vector3[] n, Vector2[] uv, float[] d, bool loneAbove, int sub,
        Mesh_Maker left, Mesh_Maker right, List<Vector3> cutEdges)
    {
        int a = 0;
        while ((d[a] >= 0f) != loneAbove) a++;
        int b = (a + 1) % 3, c = (a + 2) % 3; // keeps the winding
        float tab = d[a] / (d[a] - d[b]), tca = d[c] / (d[c] - d[a]);
        Vector3 pab = Vector3.Lerp(p[a], p[b], tab), pca = Vector3.Lerp(p[c], p[a], tca);
        Vector3 nab = Vector3.Lerp(n[a], n[b], tab).normalized, nca = Vector3.Lerp(n[c], n[a], tca).normalized;
        Vector2 uab = Vector2.Lerp(uv[a], uv[b], tab), uca = Vector2.Lerp(uv[c], uv[a], tca);

        Mesh_Maker lone = loneAbove ? left : right, pair = loneAbove ? right : left;
        lone.AddTriangle(new[] { p[a], pab, pca }, new[] { n[a], nab, nca }, new[] { uv[a], uab, uca }, sub);
        pair.AddTriangle(new[] { pab, p[b], p[c] }, new[] { nab, n[b], n[c] }, new[] { uab, uv[b], uv[c] }, sub);
        pair.AddTriangle(new[] { pab, p[c], pca }, new[] { nab, n[c], nca }, new[] { uab, uv[c], uca }, sub);
        cutEdges.Add(pab);
        cutEdges.Add(pca);
    }

    // Fills the cut with a fan from the middle of the cut edges: facing against the normal on the
    // left piece, along it on the right one; uvs are the plane coordinates around the middle.
    static void Cap(List<Vector3> cutEdges, Vector3 normal, int sub, Mesh_Maker left, Mesh_Maker right)
    {
        if (cutEdges.Count == 0) return;
        Vector3 center = Vector3.zero;
        foreach (Vector3 q in cutEdges) center += q;
        center /= cutEdges.Count;
        Vector3 u = Vector3.Cross(normal, Mathf.Abs(normal.x) < 0.9f ? Vector3.right : Vector3.up).normalized;
        Vector3 v = Vector3.Cross(normal, u);
        Vector3[] inward = { -normal, -normal, -normal }, outward = { normal, normal, normal };
        for (int i = 0; i < cutEdges.Count; i += 2)
        {
            Vector3 a = cutEdges[i], b = cutEdges[i + 1];
            if (Vector3.Dot(Vector3.Cross(a - center, b - center), normal) > 0f)
            {
                Vector3 t = a; a = b; b = t;
            }
            Vector2 uc = new Vector2(0.5f, 0.5f);
            Vector2 ua = uc + new Vector2(Vector3.Dot(a - center, u), Vector3.Dot(a - center, v));
            Vector2 ub = uc + new Vector2(Vector3.Dot(b - center, u), Vector3.Dot(b - center, v));
            left.AddTriangle(new[] { center, a, b }, inward, new[] { uc, ua, ub }, sub);
            right.AddTriangle(new[] { center, b, a }, outward, new[] { uc, ub, ua }, sub);
        }
    }
}
