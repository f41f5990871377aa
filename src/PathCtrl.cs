/*
 * Builds a raised road mesh from the sliced waypoints of a Path and renders it through this
 * object's MeshFilter. Start creates the mesh and the vertex, triangle and color lists.
 * GetWayPoints then adds one cross-section strip per segment plus a cap at each end, and
 * Triangulate copies the lists into the mesh. Each AddQuad is followed by AddQuadColor, so the
 * color list stays as long as the vertex list. LoadLevel swaps in another path prefab, clears the
 * lists and rebuilds; SaveMesh writes the current mesh to a file.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Qarth;
using Assets.Plugins.Smart2DWaypoints.Scripts;
using Random = UnityEngine.Random;
using UnityEngine.SceneManagement;
using System.IO;

namespace SydaTia.Game
{
    /// <summary>
    /// 玩家WayPoint
    /// </summary>
    public class PathCtrl : TMonoSingleton<PathCtrl>
    {
        /// <summary>
        /// Source of the waypoints; LoadLevel replaces it with a new instance of the level's path
        /// prefab.
        /// </summary>
        [SerializeField]
        Path m_Path;
        [SerializeField]
        private GameObject m_Blocks;
        /// <summary>
        /// interColor paints the floor and the end pockets' back walls and floors, interColorDark
        /// paints the side walls, and outerColor paints the top ledges, the underside, the width
        /// strips, the pocket side walls and the head ledges.
        /// </summary>
        [SerializeField]
        private Color interColor = Color.black;
        [SerializeField]
        private Color interColorDark = Color.black;
        [SerializeField]
        private Color outerColor = Color.white;
        /// <summary>
        /// Half-widths measured from the waypoint line to each side: inner walls stand
        /// m_InterLength out and outer walls m_OutLength out. The ledge sits m_InterHeight above
        /// the waypoints and the outer walls reach m_OuterHeight below them.
        /// </summary>
        private float m_OutLength = Define.ROAD_OUTER_WIDTH;
        private float m_InterLength = Define.ROAD_INTER_WIDTH;
        private float m_InterHeight = 0.5f;
        private float m_OuterHeight = 0.2f;
        /// <summary>
        /// bulidHead adds ledges around the start cap; buildOnlyWay leaves only the floor in the
        /// per-segment loop, though both end caps are still built; buildWidthWay adds flat
        /// floor-height strips between the inner and outer offsets.
        /// </summary>
        [SerializeField]
        bool bulidHead = false;
        [SerializeField]
        bool buildOnlyWay = false;
        [SerializeField]
        bool buildWidthWay = false;
        /// <summary>
        /// hexMesh is the mesh on the MeshFilter; the three lists collect one build's geometry and
        /// exist only once Start has run.
        /// </summary>
        Mesh hexMesh;
        List<Vector3> vertices;
        List<int> triangles;
        List<Color> colors;

        void Start()
        {
            // Keeping the same Mesh in hexMesh lets Triangulate and SaveMesh work on exactly what
            // the filter renders; the object needs a MeshFilter or this line throws.
            GetComponent<MeshFilter>().mesh = hexMesh = new Mesh();
            hexMesh.name = "HexMesh";
            vertices = new List<Vector3>();
            triangles = new List<int>();
            colors = new List<Color>();

            // The lists must exist before GetWayPoints fills them; LoadLevel and SaveMesh also
            // rely on Start having run first.
            GetWayPoints();
        }
        void Update()
        {

            // The O key always saves as level 1, whichever level is loaded.
            if (Input.GetKeyDown(KeyCode.O))
            {
                SaveMesh(1);
            }

        }

        public void SaveMesh(int level)
        {
            // Writes to Levels/LevelMesh_<level>.mesh under Resources.root, then passes the same
            // name without the extension to Resources.Forget.
            File.WriteAllText(System.IO.Path.Combine(Resources.root, "Levels", "LevelMesh_" + level + ".mesh"), MeshFile.Write(hexMesh));
            Resources.Forget("LevelMesh_" + level);
        }

        public void LoadLevel(int level)
        {
            // The old path object is kept so it can be destroyed once the new one is instantiated
            // under this transform; Destroy takes effect at the end of the frame, and m_Path
            // already points to the new component.
            var loadedBefore = m_Path.gameObject;
            m_Path = Instantiate(Resources.Load<GameObject>("LevelPath_" + level), transform).GetComponent<Path>();
            Destroy(loadedBefore);
            // Without clearing, the new level's quads would be appended to the old level's
            // geometry.
            vertices.Clear(); triangles.Clear(); colors.Clear();
            GetWayPoints();
        }


        public void GetWayPoints()
        {
            // Each pass i uses points i, i+1 and i+2. The strip's near edge is offset
            // perpendicular to segment i→i+1 at point i, and its far edge perpendicular to segment
            // i+1→i+2 at point i+1. That far edge is computed exactly as the near edge of pass
            // i+1, so neighbouring strips meet without gaps at bends. Fewer than three points
            // makes the end-cap indexing below throw.
            m_Pos = m_Path.GetSliceWayPoints();
            for (int i = 0; i < m_Pos.Count; ++i)
            {
                // The last segment, Count-2 to Count-1, gets no strip, and the far cap at Count-2
                // closes the road. With 4 points, passes i = 0 and 1 cover points 0→1→2.
                if (i < m_Pos.Count - 2)
                {
                    Vector3 leftBottom_Inter_12 = GetLeftPoint(m_Pos[i], m_Pos[i + 1], m_InterLength);
                    Vector3 rightBottom_Inter_12 = GetRightPoint(m_Pos[i], m_Pos[i + 1], m_InterLength);
                    Vector3 leftBottom_Inter_23 = GetLeftPoint(m_Pos[i + 1], m_Pos[i + 2], m_InterLength);
                    Vector3 rightBottom_Inter_23 = GetRightPoint(m_Pos[i + 1], m_Pos[i + 2], m_InterLength);

                    Vector3 leftBottom_Out_12 = GetLeftPoint(m_Pos[i], m_Pos[i + 1], m_OutLength);
                    Vector3 leftBottom_Out_23 = GetLeftPoint(m_Pos[i + 1], m_Pos[i + 2], m_OutLength);
                    Vector3 rightBottom_Out_12 = GetRightPoint(m_Pos[i], m_Pos[i + 1], m_OutLength);
                    Vector3 rightBottom_Out_23 = GetRightPoint(m_Pos[i + 1], m_Pos[i + 2], m_OutLength);

                    // Top points rise m_InterHeight and the *down points sink m_OuterHeight, so
                    // each outer wall is 0.5 + 0.2 = 0.7 tall.
                    Vector3 leftTop_Inter_12 = leftBottom_Inter_12 + Vector3.up * m_InterHeight;
                    Vector3 leftTop_Inter_23 = leftBottom_Inter_23 + Vector3.up * m_InterHeight;
                    Vector3 leftTop_Out_12 = leftBottom_Out_12 + Vector3.up * m_InterHeight;
                    Vector3 leftTop_Out_23 = leftBottom_Out_23 + Vector3.up * m_InterHeight;
                    Vector3 leftBottomdown_Out_12 = leftBottom_Out_12 - Vector3.up * m_OuterHeight;
                    Vector3 leftBottomdown_Out_23 = leftBottom_Out_23 - Vector3.up * m_OuterHeight;

                    Vector3 rightTop_Inter_12 = rightBottom_Inter_12 + Vector3.up * m_InterHeight;
                    Vector3 rightTop_Inter_23 = rightBottom_Inter_23 + Vector3.up * m_InterHeight;
                    Vector3 rightTop_Out_12 = rightBottom_Out_12 + Vector3.up * m_InterHeight;
                    Vector3 rightTop_Out_23 = rightBottom_Out_23 + Vector3.up * m_InterHeight;
                    Vector3 rightTopdown_Out_12 = rightBottom_Out_12 - Vector3.up * m_OuterHeight;
                    Vector3 rightTopdown_Out_23 = rightBottom_Out_23 - Vector3.up * m_OuterHeight;


                    // Floor between the inner edges. For a path running toward +z, the left points
                    // sit at −x, and the winding (L12, L23, R12) is clockwise seen from above, so
                    // the floor faces up.
                    AddQuad(leftBottom_Inter_12, rightBottom_Inter_12, leftBottom_Inter_23, rightBottom_Inter_23);
                    AddQuadColor(interColor, interColor);

                    if (!buildOnlyWay)
                    {
                        //内侧外侧的四面体
                        AddQuad(leftBottom_Inter_12, leftBottom_Inter_23, leftTop_Inter_12, leftTop_Inter_23);
                        AddQuadColor(interColorDark, interColorDark);
                        AddQuad(rightBottom_Inter_12, rightTop_Inter_12, rightBottom_Inter_23, rightTop_Inter_23);
                        AddQuadColor(interColorDark, interColorDark);

                        // Top ledges at m_InterHeight, from the inner wall out to the outer width.
                        AddQuad(leftTop_Inter_12, leftTop_Inter_23, leftTop_Out_12, leftTop_Out_23);
                        AddQuadColor(outerColor, outerColor);
                        AddQuad(rightTop_Inter_12, rightTop_Out_12, rightTop_Inter_23, rightTop_Out_23);
                        AddQuadColor(outerColor, outerColor);

                        // Outer walls run from the ledge down to m_OuterHeight below the
                        // waypoints, followed by the underside joining them.
                        AddQuad(leftTop_Out_12, leftTop_Out_23, leftBottomdown_Out_12, leftBottomdown_Out_23);
                        AddQuadColor(interColorDark, interColorDark);
                        AddQuad(rightTop_Out_12, rightTopdown_Out_12, rightTop_Out_23, rightTopdown_Out_23);
                        AddQuadColor(interColorDark, interColorDark);

                        // Underside joining the bottoms of the two outer walls, facing down.
                        AddQuad(rightTopdown_Out_12, leftBottomdown_Out_12, rightTopdown_Out_23, leftBottomdown_Out_23);
                        AddQuadColor(outerColor, outerColor);
                    }

                    if (buildWidthWay)
                    {
                        // Floor-height strips between the inner and outer offsets on each side.
                        AddQuad(leftBottom_Out_12, leftBottom_Inter_12, leftBottom_Out_23, leftBottom_Inter_23);
                        AddQuadColor(outerColor, outerColor);
                        AddQuad(rightBottom_Inter_23, rightBottom_Inter_12, rightBottom_Out_23, rightBottom_Out_12);
                        AddQuadColor(outerColor, outerColor);
                    }

                }
            }
            // Start cap: p0Expand lies 13 units behind the first waypoint, on the side away from
            // the path. With p0 = (0,0,0) and p1 = (0,0,1), p0Expand = (0,0,−13).
            Vector3 p0 = m_Pos[0];
            Vector3 p1 = m_Pos[1];
            Vector3 p0Expand = p0 + (p0 - p1).normalized * 13; ;
            //       p0edxpand    
            //          p0   
            //            p1 
            Vector3 leftBottom_Inter_01 = GetLeftPoint(p0, p1, m_OutLength) + Vector3.up * m_InterHeight;
            Vector3 rightBottom_Inter_01 = GetRightPoint(p0, p1, m_OutLength) + Vector3.up * m_InterHeight;
            Vector3 leftBottom_Inter_Expand = GetLeftPoint(p0Expand, p0, m_OutLength) + Vector3.up * m_InterHeight;
            Vector3 rightBottom_Inter_Expand = GetRightPoint(p0Expand, p0, m_OutLength) + Vector3.up * m_InterHeight;

            Vector3 leftBottom_Out_01 = GetLeftPoint(p0, p1, m_OutLength) - Vector3.up * m_OuterHeight;
            Vector3 rightBottom_Out_01 = GetRightPoint(p0, p1, m_OutLength) - Vector3.up * m_OuterHeight;
            Vector3 leftBottom_Out_Expand = GetLeftPoint(p0Expand, p0, m_OutLength) - Vector3.up * m_OuterHeight;
            Vector3 rightBottom_Out_Expand = GetRightPoint(p0Expand, p0, m_OutLength) - Vector3.up * m_OuterHeight;

            // Outer walls carried from p0 back to p0Expand, running from ledge height down to the
            // bottom.
            AddQuad(leftBottom_Inter_01, leftBottom_Out_01, leftBottom_Inter_Expand, leftBottom_Out_Expand);
            AddQuadColor(interColorDark, interColorDark);
            AddQuad(rightBottom_Inter_01, rightBottom_Inter_Expand, rightBottom_Out_01, rightBottom_Out_Expand);
            AddQuadColor(interColorDark, interColorDark);

            // Expand2 starts at the midpoint of the two outer ledge points and steps m_InterLength
            // toward each side, landing on the inner-wall line at p0. In the example, the outer
            // points (−o,0.5,0) and (o,0.5,0) give (∓m_InterLength,0.5,0).
            Vector3 leftBottom_Inter_Expand2 = (leftBottom_Inter_01 + rightBottom_Inter_01) / 2 + (leftBottom_Inter_01 - rightBottom_Inter_01).normalized * m_InterLength;
            Vector3 rightBottom_Inter_Expand2 = (leftBottom_Inter_01 + rightBottom_Inter_01) / 2 - (leftBottom_Inter_01 - rightBottom_Inter_01).normalized * m_InterLength;

            // Expand3 moves Expand2 m_InterLength back toward p0Expand, so the pocket is
            // m_InterLength deep: (−m_InterLength,0.5,−m_InterLength) on the left in the example.
            // The down_* points drop those to floor height.
            Vector3 leftBottom_Inter_Expand3 = leftBottom_Inter_Expand2 - (leftBottom_Inter_01 - leftBottom_Inter_Expand).normalized * m_InterLength;
            Vector3 rightBottom_Inter_Expand3 = rightBottom_Inter_Expand2 - (rightBottom_Inter_01 - rightBottom_Inter_Expand).normalized * m_InterLength;
            var down_left_expand_3 = leftBottom_Inter_Expand3 - Vector3.up * m_InterHeight;
            var down_right_expand_3 = rightBottom_Inter_Expand3 - Vector3.up * m_InterHeight;

            // The floor's inner corners at p0, where the first strip starts, and their
            // ledge-height copies.
            var down_left_inter_call = GetLeftPoint(p0, p1, m_InterLength);
            var down_right_inter_call = GetRightPoint(p0, p1, m_InterLength);
            var top_left_inter_call = down_left_inter_call + Vector3.up * m_InterHeight;
            var top_right_inter_call = down_right_inter_call + Vector3.up * m_InterHeight;


            // Back wall across the pocket, then its floor, then two side walls joining the road's
            // inner walls to the back wall.
            AddQuad(leftBottom_Inter_Expand3, rightBottom_Inter_Expand3, down_left_expand_3, down_right_expand_3);
            AddQuadColor(interColor, interColor);
            AddQuad(down_right_inter_call, down_left_inter_call, down_right_expand_3, down_left_expand_3);
            AddQuadColor(interColor, interColor);

            AddQuad(down_left_inter_call, top_left_inter_call, down_left_expand_3, leftBottom_Inter_Expand3);
            AddQuadColor(outerColor, outerColor);
            AddQuad(rightBottom_Inter_Expand3, top_right_inter_call, down_right_expand_3, down_right_inter_call);
            AddQuadColor(outerColor, outerColor);

            // Ledges covering the band between the outer walls and the pocket at the start: a
            // piece on each side and a back piece out to p0Expand.
            if (bulidHead)
            {
                AddQuad(rightBottom_Inter_Expand2, rightBottom_Inter_Expand3, rightBottom_Inter_01, rightBottom_Inter_Expand);
                AddQuadColor(outerColor, outerColor);
                AddQuad(leftBottom_Inter_01, leftBottom_Inter_Expand, leftBottom_Inter_Expand2, leftBottom_Inter_Expand3);
                AddQuadColor(outerColor, outerColor);
                AddQuad(leftBottom_Inter_Expand, rightBottom_Inter_Expand, leftBottom_Inter_Expand3, rightBottom_Inter_Expand3);
                AddQuadColor(outerColor, outerColor);
            }



            //最后一段四面体
            Vector3 p0_c = m_Pos[m_Pos.Count - 2];
            // Far cap at point Count-2, where the last strip ends, extended 13 units beyond it on
            // the side away from Count-3. Because the direction runs backwards, GetLeftPoint here
            // lands on the right-hand side of travel.
            Vector3 p1_c = m_Pos[m_Pos.Count - 3];
            Vector3 p0Expand_c = p0_c + (p0_c - p1_c).normalized * 13; ;
            //    p0edxpand
            //       p0
            //          p1

            Vector3 leftBottom_Inter_01_c = GetLeftPoint(p0_c, p1_c, m_OutLength) + Vector3.up * m_InterHeight;
            Vector3 rightBottom_Inter_01_c = GetRightPoint(p0_c, p1_c, m_OutLength) + Vector3.up * m_InterHeight;
            Vector3 leftBottom_Inter_Expand_c = GetLeftPoint(p0Expand_c, p0_c, m_OutLength) + Vector3.up * m_InterHeight;
            Vector3 rightBottom_Inter_Expand_c = GetRightPoint(p0Expand_c, p0_c, m_OutLength) + Vector3.up * m_InterHeight;

            Vector3 leftBottom_Out_01_c = GetLeftPoint(p0_c, p1_c, m_OutLength) - Vector3.up * m_OuterHeight;
            Vector3 rightBottom_Out_01_c = GetRightPoint(p0_c, p1_c, m_OutLength) - Vector3.up * m_OuterHeight;
            Vector3 leftBottom_Out_Expand_c = GetLeftPoint(p0Expand_c, p0_c, m_OutLength) - Vector3.up * m_OuterHeight;
            Vector3 rightBottom_Out_Expand_c = GetRightPoint(p0Expand_c, p0_c, m_OutLength) - Vector3.up * m_OuterHeight;

            AddQuad(leftBottom_Inter_01_c, leftBottom_Out_01_c, leftBottom_Inter_Expand_c, leftBottom_Out_Expand_c);
            AddQuadColor(interColorDark, interColorDark);
            AddQuad(rightBottom_Inter_01_c, rightBottom_Inter_Expand_c, rightBottom_Out_01_c, rightBottom_Out_Expand_c);
            AddQuadColor(interColorDark, interColorDark);

            Vector3 leftBottom_Inter_Expand2_c = (leftBottom_Inter_01_c + rightBottom_Inter_01_c) / 2 + (leftBottom_Inter_01_c - rightBottom_Inter_01_c).normalized * m_InterLength;
            Vector3 rightBottom_Inter_Expand2_c = (leftBottom_Inter_01_c + rightBottom_Inter_01_c) / 2 - (leftBottom_Inter_01_c - rightBottom_Inter_01_c).normalized * m_InterLength;

            Vector3 leftBottom_Inter_Expand3_c = leftBottom_Inter_Expand2_c - (leftBottom_Inter_01_c - leftBottom_Inter_Expand_c).normalized * m_InterLength;
            Vector3 rightBottom_Inter_Expand3_c = rightBottom_Inter_Expand2_c - (rightBottom_Inter_01_c - rightBottom_Inter_Expand_c).normalized * m_InterLength;
            var down_left_expand_3_c = leftBottom_Inter_Expand3_c - Vector3.up * m_InterHeight;
            var down_right_expand_3_c = rightBottom_Inter_Expand3_c - Vector3.up * m_InterHeight;

            // Unlike the start cap, these ledges are built regardless of bulidHead, and a further
            // interColor quad at ledge height closes the pocket between Expand2 and Expand3.
            AddQuad(rightBottom_Inter_Expand2_c, rightBottom_Inter_Expand3_c, rightBottom_Inter_01_c, rightBottom_Inter_Expand_c);
            AddQuadColor(outerColor, outerColor);
            AddQuad(leftBottom_Inter_01_c, leftBottom_Inter_Expand_c, leftBottom_Inter_Expand2_c, leftBottom_Inter_Expand3_c);
            AddQuadColor(outerColor, outerColor);
            AddQuad(leftBottom_Inter_Expand_c, rightBottom_Inter_Expand_c, leftBottom_Inter_Expand3_c, rightBottom_Inter_Expand3_c);
            AddQuadColor(outerColor, outerColor);

            AddQuad(leftBottom_Inter_Expand3_c, rightBottom_Inter_Expand3_c, down_left_expand_3_c, down_right_expand_3_c);
            AddQuadColor(interColor, interColor);
            AddQuad(leftBottom_Inter_Expand2_c, leftBottom_Inter_Expand3_c, rightBottom_Inter_Expand2_c, rightBottom_Inter_Expand3_c);
            AddQuadColor(interColor, interColor);

            var down_left_inter_call_c = GetLeftPoint(p0_c, p1_c, m_InterLength);
            var down_right_inter_call_c = GetRightPoint(p0_c, p1_c, m_InterLength);
            var top_left_inter_call_c = down_left_inter_call_c + Vector3.up * m_InterHeight;
            var top_right_inter_call_c = down_right_inter_call_c + Vector3.up * m_InterHeight;

            AddQuad(down_right_inter_call_c, down_left_inter_call_c, down_right_expand_3_c, down_left_expand_3_c);
            AddQuadColor(interColor, interColor);
            AddQuad(down_left_inter_call_c, top_left_inter_call_c, down_left_expand_3_c, leftBottom_Inter_Expand3_c);
            AddQuadColor(outerColor, outerColor);
            AddQuad(rightBottom_Inter_Expand3_c, top_right_inter_call_c, down_right_expand_3_c, down_right_inter_call_c);
            AddQuadColor(outerColor, outerColor);


            // Runs only after every quad has been added, so the mesh receives the complete lists
            // in one go.
            Triangulate();
        }
        /// <summary>
        /// Sliced waypoints from the last build; null until GetWayPoints first runs, which
        /// OnDrawGizmos checks.
        /// </summary>
        List<Vector3> m_Pos;

        /// <summary>
        /// 这个方法是有问题的。差线上了
        /// </summary>
        private void SlicePlane()
        {
            //横条总数量 Count千分之一 就每个招厚度细一点
            int Count = 1000;
            float x = 100;//水平长度的一半
            float zCenter = 100;//厚度平面的中点
            float BlockCellThick = x * 2 / Count;//水平长度分数
            for (int i = 0; i < Count; i++)
            {
                // With these arguments, StepZ gives z = 100 − 0.2·i.
                var localZ = StepZ(zCenter, -zCenter, Count, i);//计算分割股线起始点离中心的Z轴坐标

                var points = Physics.RaycastAll(new Vector3(x, 0, localZ), new Vector3(-x, 0, localZ));
                if (points.Length != 0)
                {
                    for (int j = 0; j < points.Length; j++)
                    {
                        Debug.DrawLine(new Vector3(0, 0, 0), points[j].point, Color.green, 10000000f);
                    }
                }
            }
        }

        /// <summary>
        /// Linear step from start toward end: StepZ(100, −100, 1000, i) = 100 − 0.2·i, which is 100
        /// at i = 0 and −99.8 at i = 999; end itself comes only at step = count.
        /// </summary>
        public float StepZ(float start, float end, int count, int step)
        {
            float dis = (end - start) / count;
            return start + dis * step;
        }


        /// <summary>
        /// Editor gizmos: a red sphere at each waypoint, and for every point but the last two,
        /// spheres at the inner-width left and right offsets at that point and, with reverse, at
        /// the next point.
        /// </summary>
        private void OnDrawGizmos()
        {
            if (m_Pos != null)
            {
                for (int i = 0; i < m_Pos.Count; i++)
                {
                    Gizmos.color = Color.red;
                    Gizmos.DrawSphere(m_Pos[i], 0.1f);
                    Vector3 leftBottom = Vector3.zero;
                    Vector3 rightBottom = Vector3.zero;
                    Vector3 leftTop = Vector3.one * 100;
                    Vector3 rightTop = Vector3.one * 100;

                    Vector3 leftTopOut = Vector3.zero;
                    Vector3 rightTopOut = Vector3.zero;
                    Vector3 l12 = Vector3.zero;
                    Vector3 r12 = Vector3.zero;

                    if (i < m_Pos.Count - 2)
                    {
                        var _OutLength = 3.2f;
                        leftBottom = GetLeftPoint(m_Pos[i], m_Pos[i + 1], m_InterLength);
                        rightBottom = GetRightPoint(m_Pos[i], m_Pos[i + 1], m_InterLength);

                        leftTop = GetLeftPoint(m_Pos[i], m_Pos[i + 1], m_InterLength, true);
                        rightTop = GetRightPoint(m_Pos[i], m_Pos[i + 1], m_InterLength, true);

                        l12 = GetLeftPoint(m_Pos[i], m_Pos[i + 1], _OutLength);
                        var l23 = GetLeftPoint(m_Pos[i + 1], m_Pos[i + 2], _OutLength);

                        r12 = GetRightPoint(m_Pos[i], m_Pos[i + 1], _OutLength);
                        var r23 = GetRightPoint(m_Pos[i + 1], m_Pos[i + 2], _OutLength);

                        Gizmos.DrawSphere(leftBottom, 0.1f);
                        Gizmos.DrawSphere(rightBottom, 0.1f);

                        Gizmos.DrawSphere(leftTop, 0.1f);
                        Gizmos.DrawSphere(rightTop, 0.1f);
                    }
                }
            }

        }

        /// <summary>
        /// Offsets pos1 (or pos2 with reverse) sideways by length, perpendicular to pos1→pos2 in
        /// the XZ plane, keeping the base point's height. With pos1 = (0,0,0) and pos2 = (0,0,1),
        /// the perpendicular is (1,0,0), so this returns (−length,0,0) and GetRightPoint returns
        /// (length,0,0). Equal points give a zero vector after normalizing, and the base point
        /// comes back unchanged.
        /// </summary>
        private Vector3 GetLeftPoint(Vector3 pos1, Vector3 pos2, float length, bool reverse = false)
        {
            var tempV = pos2 - pos1;
            // A quarter turn about Y that drops the vertical part, so a sloped segment still gets
            // a horizontal offset.
            tempV = new Vector3(tempV.z, 0, -tempV.x);
            if (!reverse)
                return pos1 - tempV.normalized * length;
            else
                return pos2 - tempV.normalized * length;
        }

        /// <summary>
        /// Same perpendicular as GetLeftPoint, added instead of subtracted.
        /// </summary>
        private Vector3 GetRightPoint(Vector3 pos1, Vector3 pos2, float length, bool reverse = false)
        {
            var tempV = pos2 - pos1;
            tempV = new Vector3(tempV.z, 0, -tempV.x);
            if (!reverse)
                return pos1 + tempV.normalized * length;
            else
                return pos2 + tempV.normalized * length;
        }

        /// <summary>
        /// 三角化
        /// </summary>
        public void Triangulate()
        {
            // Vertices go in before triangles so the indices refer to the new vertex array; the
            // colors array must have one entry per vertex.
            hexMesh.vertices = vertices.ToArray();
            hexMesh.triangles = triangles.ToArray();
            hexMesh.colors = colors.ToArray();
            // Every quad has its own four vertices, so normals are not averaged across quads and
            // each face shades flat.
            hexMesh.RecalculateNormals();

            //         v3   v4
            //       v1   v2

        }

        /// <summary>
        /// Appends three new vertices and one triangle in argument order, sharing no vertices with
        /// earlier shapes; AddTriangleColor keeps the colors aligned with it.
        /// </summary>
        private void AddTriangle(
        Vector3 v1, Vector3 v2, Vector3 v3
        )
        {
            int vertexIndex = vertices.Count;
            vertices.Add(v1);
            vertices.Add(v2);
            vertices.Add(v3);
            triangles.Add(vertexIndex);
            triangles.Add(vertexIndex + 1);
            triangles.Add(vertexIndex + 2);
        }

        private void AddTriangleColor(Color c1, Color c2, Color c3)
        {
            colors.Add(c1);
            colors.Add(c2);
            colors.Add(c3);
        }

        private void AddQuad(
        Vector3 v1, Vector3 v2, Vector3 v3, Vector3 v4
        )
        {
            // Appends four new vertices and two triangles, (v1,v3,v2) and (v2,v3,v4): v1–v2 is one
            // edge and v3–v4 the opposite one, and swapping a pair flips which side faces out. On
            // empty lists, the indices are 0–3 and the triangles are 0,2,1 and 1,2,3.
            int vertexIndex = vertices.Count;
            vertices.Add(v1);
            vertices.Add(v2);
            vertices.Add(v3);
            vertices.Add(v4);
            triangles.Add(vertexIndex);
            triangles.Add(vertexIndex + 2);
            triangles.Add(vertexIndex + 1);
            triangles.Add(vertexIndex + 1);
            triangles.Add(vertexIndex + 2);
            triangles.Add(vertexIndex + 3);
        }

        /// <summary>
        /// Gives c1 to the quad's first two vertices and c2 to its last two, matching AddQuad's
        /// v1..v4; it must follow every AddQuad to keep colors as long as vertices.
        /// </summary>
        private void AddQuadColor(Color c1, Color c2)
        {
            colors.Add(c1);
            colors.Add(c1);
            colors.Add(c2);
            colors.Add(c2);
        }
    }
}
