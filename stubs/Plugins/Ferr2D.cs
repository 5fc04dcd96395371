// Stand-in for the Ferr2D terrain tools (an asset-store package): a path of vertices and a terrain that,
// when built, lays an EdgeCollider2D along that path so the game's raycasts find the ground. No mesh is made.
using System.Collections.Generic;
using UnityEngine;

public class Ferr2D_Path : MonoBehaviour
{
    public List<Vector2> pathVerts = new List<Vector2>();

    public int Count { get { return pathVerts.Count; } }
    public List<Vector2> GetVertsRaw() { return pathVerts; }
    public List<Vector2> GetpathVerts() { return pathVerts; }
    public List<Vector2> GetVertsSmoothed(float i_SplitDistance, bool i_Closed, bool i_RemoveDuplicates) { return new List<Vector2>(pathVerts); }
    public void ChangeVertsRaw(int i_Index, Vector2 i_Vertex) { pathVerts[i_Index] = i_Vertex; }
}

public class Ferr2DT_PathTerrain : MonoBehaviour
{
    public bool sharpCorners;
    public float sharpCornerDistance;
    public float[] surfaceOffset = new float[4];

    public Ferr2D_Path Path
    {
        get
        {
            Ferr2D_Path path = GetComponent<Ferr2D_Path>();
            return path != null ? path : gameObject.AddComponent<Ferr2D_Path>();
        }
    }

    public void ClearPoints() { Path.pathVerts.Clear(); }

    public void AddPoint(Vector2 i_Point, int i_At = -1)
    {
        List<Vector2> verts = Path.pathVerts;
        if (i_At < 0 || i_At > verts.Count) verts.Add(i_Point);
        else verts.Insert(i_At, i_Point);
    }

    /// <summary>Lays the collider along the path.</summary>
    public void Build(bool i_FullBuild)
    {
        EdgeCollider2D edge = GetComponent<EdgeCollider2D>();
        if (edge == null) edge = gameObject.AddComponent<EdgeCollider2D>();
        edge.points = Path.pathVerts.ToArray();
    }

    public void ResetMat()
    {
        Renderer r = GetComponent<Renderer>();
        if (r != null) r.material = new Material(r.material);
    }
}
