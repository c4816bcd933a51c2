// Stand-in for the MeshExtrusion helper script (MeshExtrusion.ExtrudeMesh): written from this project's callers; sweeps a mesh through a list of matrices.
using System.Collections.Generic;
using UnityEngine;

public static class MeshExtrusion
{
    public static void ExtrudeMesh(Mesh srcMesh, Mesh extrudedMesh, Matrix4x4[] extrusion, bool invertFaces)
    {
        Vector3[] v = srcMesh.vertices;
        Vector2[] uv = srcMesh.uv;
        int[] t = srcMesh.triangles;
        int n = v.Length, rings = extrusion.Length;

        var edgeUse = new Dictionary<long, int>();
        var edges = new List<int[]>();
        for (int i = 0; i < t.Length; i += 3)
            for (int k = 0; k < 3; k++)
            {
                int a = t[i + k], b = t[i + (k + 1) % 3];
                long key = (long)Mathf.Min(a, b) * n + Mathf.Max(a, b);
                edgeUse[key] = edgeUse.TryGetValue(key, out var c) ? c + 1 : 1;
                edges.Add(new[] { a, b });
            }
        edges.RemoveAll(e => edgeUse[(long)Mathf.Min(e[0], e[1]) * n + Mathf.Max(e[0], e[1])] != 1);

        var verts = new Vector3[n * rings];
        var uvs = new Vector2[n * rings];
        for (int r = 0; r < rings; r++)
            for (int i = 0; i < n; i++)
            {
                verts[r * n + i] = extrusion[r].MultiplyPoint(v[i]);
                if (i < uv.Length) uvs[r * n + i] = uv[i];
            }

        var tris = new List<int>();
        void Tri(int a, int b, int c) { if (invertFaces) tris.AddRange(new[] { a, c, b }); else tris.AddRange(new[] { a, b, c }); }
        int last = (rings - 1) * n;
        for (int i = 0; i < t.Length; i += 3)
        {
            Tri(t[i], t[i + 2], t[i + 1]);
            Tri(last + t[i], last + t[i + 1], last + t[i + 2]);
        }
        for (int r = 0; r + 1 < rings; r++)
            foreach (var e in edges)
            {
                int a0 = r * n + e[0], b0 = r * n + e[1], a1 = a0 + n, b1 = b0 + n;
                Tri(a0, b0, b1);
                Tri(a0, b1, a1);
            }

        extrudedMesh.Clear();
        extrudedMesh.vertices = verts;
        extrudedMesh.uv = uvs;
        extrudedMesh.triangles = tris.ToArray();
        extrudedMesh.RecalculateNormals();
    }
}
