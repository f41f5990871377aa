/*
 * Builds a flat ribbon mesh along the waypoints of a Path and draws its corner points as gizmos.
 * Start creates the mesh and its vertex, index and color lists, so GetWayPoints must run after it.
 * GetWayPoints clears those lists and adds one quad for each pair of consecutive segments through
 * AddQuad and AddQuadColor. Triangulate then copies the lists into the mesh, and OnDrawGizmos
 * recomputes the same corners from the waypoints cached by the last GetWayPoints call.
 */
using System.Collections.Generic;
using Assets.Plugins.Smart2DWaypoints.Scripts;
using UnityEngine;

namespace SydaTia.Game
{
public class AutoCreatePath : MonoBehaviour {
    [SerializeField]
    Path m_Path;

    [SerializeField]
    Color interColor = Color.black;
    [SerializeField]
    Color outerColor = Color.white;

    /// <summary>
    /// Half-width of the ribbon: each edge point sits this far from its waypoint, at right angles
    /// to the segment.
    /// </summary>
    float m_InterLength = Define.ROAD_INTER_WIDTH;
    float m_OutLength = Define.ROAD_OUTER_WIDTH;

    Mesh hexMesh;
    List<Vector3> vertices;
    List<int> triangles;
    List<Color> colors;

    private void Start()
    {
        GetComponent<MeshFilter>().mesh = hexMesh = new Mesh();
        hexMesh.name = "HexMesh";
        vertices = new List<Vector3>();
        triangles = new List<int>();
        colors = new List<Color>();
        hexMesh.Clear();
        vertices.Clear();
        triangles.Clear();
        colors.Clear();
    }


    /// <summary>
    /// Stays null until GetWayPoints runs, which is what OnDrawGizmos checks before drawing.
    /// </summary>
    List<Vector3> m_Pos = null;

    public void GetWayPoints()
    {
        m_Pos = m_Path.GetSliceWayPoints();
        hexMesh.Clear(); vertices.Clear(); triangles.Clear(); colors.Clear();
        for (int i = 0; i < m_Pos.Count; i++)
        {
            // Quad i spans from segment i's offsets at m_Pos[i] to segment i+1's offsets at
            // m_Pos[i+1]. With 5 points, i runs from 0 to 2 and gives 3 quads, and the segment
            // from m_Pos[3] to m_Pos[4] gets none. Fewer than 3 points give an empty mesh.
            if (i < m_Pos.Count - 2)
            {
                Vector3 leftP1 = GetLeftPoint(m_Pos[i], m_Pos[i + 1],m_InterLength);
                Vector3 rightP1 = GetRightPoint(m_Pos[i], m_Pos[i + 1],m_InterLength);
                Vector3 leftP2 = GetLeftPoint(m_Pos[i + 1], m_Pos[i + 2],m_InterLength);
                Vector3 rightP2 = GetRightPoint(m_Pos[i+1], m_Pos[i + 2],m_InterLength);

                AddQuad(leftP1, rightP1, leftP2, rightP2);
                // Both arguments are interColor, so every vertex gets that color; the four entries
                // keep colors aligned with the four vertices just added.
                AddQuadColor(interColor, interColor);
            }
        }
        Triangulate();
    }

    private void OnDrawGizmos()
    {
        if (m_Pos != null)
        {
            for (int i = 0; i < m_Pos.Count; i++)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawSphere(m_Pos[i], 0.1f);
                if (i < m_Pos.Count - 2)
                {
                    Vector3 p0 = GetLeftPoint(m_Pos[i], m_Pos[i + 1], m_InterLength);

                    Vector3 p2 = GetRightPoint(m_Pos[i], m_Pos[i + 1], m_InterLength);

                    Vector3 p4 = GetLeftPoint(m_Pos[i + 1], m_Pos[i + 2], m_InterLength);

                    Vector3 p6 = GetRightPoint(m_Pos[i + 1], m_Pos[i + 2], m_InterLength);

                    Gizmos.DrawSphere(p0, 0.1f);
                    Gizmos.DrawSphere(p2, 0.1f);
                    Gizmos.DrawSphere(p4, 0.1f);
                    Gizmos.DrawSphere(p6, 0.1f);
                }
            }
        }
    }


    Vector3 GetLeftPoint(Vector3 pos1, Vector3 pos2,float length, bool reverse = false)
    {
        Vector3 direction = pos2 - pos1;
        // Turns the segment's XZ direction a quarter turn and drops Y. From pos1 at the origin
        // with pos2 at (0,0,2), (0,0,2) becomes (2,0,0), normalized (1,0,0), so with length 0.5
        // this gives (-0.5,0,0) and GetRightPoint gives (0.5,0,0). Coinciding points normalize to
        // zero, which returns pos1 itself.
        direction = new Vector3(direction.z, 0, -direction.x);
        if (!reverse)
        {
            return pos1 - direction.normalized * length;
        }
        else
        {
            return pos2 - direction.normalized * length;
        }
    }

    Vector3 GetRightPoint(Vector3 pos1, Vector3 pos2, float length,bool reverse = false)
    {
        Vector3 direction = pos2 - pos1;
        direction = new Vector3(direction.z, 0, -direction.x);
        if (!reverse)
        {
            return pos1 + direction.normalized * length;
        }
        else
        {
            return pos2 + direction.normalized * length;
        }
    }
    
    public void Triangulate()
    {
        // Vertices are set before triangles because Unity rejects indices past the current vertex
        // count; the earlier hexMesh.Clear lets a smaller vertex set replace a larger one.
        hexMesh.vertices = vertices.ToArray();
        hexMesh.triangles = triangles.ToArray();
        hexMesh.colors = colors.ToArray();
        hexMesh.RecalculateNormals();
    }
    #region 辅助mesh工具
    void AddTriangle(Vector3 v1, Vector3 v2, Vector3 v3)
    {
        int vertexIndex = vertices.Count;
        vertices.Add(v1);
        vertices.Add(v2);
        vertices.Add(v3);
        triangles.Add(vertexIndex);
        triangles.Add(vertexIndex + 1);
        triangles.Add(vertexIndex + 2);
    }

    void AddTriangleColor(Color c1, Color c2, Color c3)
    {
        colors.Add(c1);
        colors.Add(c2);
        colors.Add(c3);
    }

    void AddQuad(Vector3 v1, Vector3 v2, Vector3 v3, Vector3 v4)
    {
        int vertexIndex = vertices.Count;
        vertices.Add(v1);
        vertices.Add(v2);
        vertices.Add(v3);
        vertices.Add(v4);
        // The winding is v1,v3,v2 and then v2,v3,v4. For a path heading along +z, the triangle
        // left1, left2, right1 gets an upward normal, so the ribbon faces +y.
        triangles.Add(vertexIndex);
        triangles.Add(vertexIndex + 2);
        triangles.Add(vertexIndex + 1);
        triangles.Add(vertexIndex + 1);
        triangles.Add(vertexIndex + 2);
        triangles.Add(vertexIndex + 3);
    }

    void AddQuadColor(Color c1, Color c2)
    {
        colors.Add(c1);
        colors.Add(c1);
        colors.Add(c2);
        colors.Add(c2);
    }
    #endregion
}
}
