/*
 * Collects triangles into flat per-vertex lists, adding three new vertices per triangle, with
 * indices grouped by submesh. GetMesh then turns these lists into a Unity Mesh. RemoveDoubles
 * merges vertices whose position, normal and uv are equal, and rewrites the indices. The tangent
 * list stays parallel to the vertices only if the tangent overload is used for every triangle.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class Mesh_Maker
{

    List<Vector3> _vertices = new List<Vector3>(); 
    List<Vector3> _normals = new List<Vector3>(); 
    List<Vector2> _uvs = new List<Vector2>();
    List<Vector4> _tangents = new List<Vector4>(); 
    /// <summary>
    /// Entry i lists vertex indices for submesh i, three per triangle.
    /// </summary>
    List<List<int>> _subIndices = new List<List<int>>(); 

    public int VertCount { get { return _vertices.Count; } }

    public void AddTriangle(Vector3[] vertices, Vector3[] normals, Vector2[] uvs, int submesh)
    {
        // This is the index of the first new vertex. Example: after two triangles, count is 6 and
        // this triangle uses 6, 7 and 8.
        int count = _vertices.Count;
        _vertices.Add(vertices[0]);
        _vertices.Add(vertices[1]);
        _vertices.Add(vertices[2]);
        _normals.Add(normals[0]);
        _normals.Add(normals[1]);
        _normals.Add(normals[2]);
        _uvs.Add(uvs[0]);
        _uvs.Add(uvs[1]);
        _uvs.Add(uvs[2]);

        // Add submesh if it's not there
        if (_subIndices.Count < submesh + 1)
            for (int i = _subIndices.Count; i < submesh + 1; i++)
                _subIndices.Add(new List<int>());

        // Asking for submesh 2 while no submesh lists exist creates lists 0, 1 and 2, so lists 0
        // and 1 stay empty.
        _subIndices[submesh].Add(count);
        _subIndices[submesh].Add(count + 1);
        _subIndices[submesh].Add(count + 2);
    }

    /// <summary>
    /// Triangles with tangents. Prefer using the AddTriangle without tangents.
    /// </summary>
    public void AddTriangle(Vector3[] vertices, Vector3[] normals, Vector2[] uvs, Vector4[] tangents, int submesh)
    {
        int count = _vertices.Count;
        _vertices.Add(vertices[0]);
        _vertices.Add(vertices[1]);
        _vertices.Add(vertices[2]);
        _normals.Add(normals[0]);
        _normals.Add(normals[1]);
        _normals.Add(normals[2]);
        _uvs.Add(uvs[0]);
        _uvs.Add(uvs[1]);
        _uvs.Add(uvs[2]);

        _tangents.Add(tangents[0]);
        _tangents.Add(tangents[1]);
        _tangents.Add(tangents[2]);

        // Add submesh if it's not there
        if (_subIndices.Count < submesh + 1)
            for (int i = _subIndices.Count; i < submesh + 1; i++)
                _subIndices.Add(new List<int>());

        _subIndices[submesh].Add(count);
        _subIndices[submesh].Add(count + 1);
        _subIndices[submesh].Add(count + 2);
    }

    /// <summary>
    /// Points every use of duplicate at first, then removes duplicate from each vertex list. Later
    /// indices drop by one to stay valid. Example: with first 1 and duplicate 4, index 4 becomes 1,
    /// 5 becomes 4 and 7 becomes 6. This requires first &lt; duplicate.
    /// </summary>
    void DoubleFound(int first, int duplicate)
    {
        for (int i = 0; i < _subIndices.Count; i++)
        {
            for (int j = 0; j < _subIndices[i].Count; j++)
            {
                if (_subIndices[i][j] > duplicate)
                    _subIndices[i][j] -= 1;
                else if (_subIndices[i][j] == duplicate)
                    _subIndices[i][j] = first;
            }
        }
        _vertices.RemoveAt(duplicate);
        _normals.RemoveAt(duplicate);
        _uvs.RemoveAt(duplicate);
        if (_tangents.Count > 0)
            _tangents.RemoveAt(duplicate);
    }

    public Mesh GetMesh()
    {
        Mesh msh = new Mesh();
        msh.name = "Generated Mesh";
        msh.vertices = _vertices.ToArray();

        msh.normals = _normals.ToArray();

        msh.uv = _uvs.ToArray();
        // The second UV channel gets the same coordinates as the first.
        msh.uv1 = _uvs.ToArray();

        // Tangents are assigned only when more than one is stored.
        if (_tangents.Count > 1)
            msh.tangents = _tangents.ToArray();

        // The submesh count is set before SetTriangles, which needs each index to be below it.
        msh.subMeshCount = _subIndices.Count;
        for (int i = 0; i < _subIndices.Count; i++)
            msh.SetTriangles(_subIndices[i].ToArray(), i);

        return msh;
    }

    /// <summary>
    /// Compares each vertex with every earlier one, which costs quadratic time. Unity's == on
    /// vectors allows a small tolerance, and tangents are not compared.
    /// </summary>
    public void RemoveDoubles()
    {
        int doubleNum = 0;
        Vector3 vert = Vector3.zero;
        Vector3 normal = Vector3.zero;
        Vector2 uv = Vector2.zero;
        Vector4 tangent = Vector4.zero;
        for (int vertex = 0; vertex < VertCount; vertex++)
        {
            vert = _vertices[vertex];
            normal = _normals[vertex];
            uv = _uvs[vertex];
            for (int v = vertex - 1; v >= 0; v--)
            {
                if (vert == _vertices[v] && normal == _normals[v] && uv == _uvs[v])
                {
                    doubleNum++;
                    DoubleFound(v, vertex);
                    // After a merge, the next vertex has shifted into this slot, so the slot is
                    // checked again. VertCount is read fresh each pass because the lists shrink.
                    vertex--;
                    break;
                }
            }
        }
    }
}
