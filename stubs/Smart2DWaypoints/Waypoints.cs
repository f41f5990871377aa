// Stand-in for Smart2DWaypoints (Path in the global namespace, as the game names it beside
// System.IO.Path; Assets.Plugins.Smart2DWaypoints.Scripts[.Data]): a working replacement. A Path's
// waypoints are its child transforms in order; a WaypointsMover moves its transform from point to
// point in straight lines at Speed units a second, reports each point reached and the end of the way.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Plugins.Smart2DWaypoints.Scripts.Data;
using UnityEngine;

public class Path : MonoBehaviour
{
    /// <summary>The waypoints, read from the children as they are now.</summary>
    public List<Waypoint> Waypoints { get { return transform.Cast<Transform>().Select(t => new Waypoint(t)).ToList(); } }
    public int WaypointsCount { get { return transform.childCount; } }
    /// <summary>The world positions the way runs through, in order.</summary>
    public List<Vector3> GetSliceWayPoints() { return Waypoints.Select(w => w.position).ToList(); }
}

namespace Assets.Plugins.Smart2DWaypoints.Scripts.Data
{
    public class Waypoint
    {
        readonly Transform m_Transform;
        public Waypoint(Transform transform) { m_Transform = transform; }
        public Vector3 position { get { return m_Transform.position; } }
    }
}

namespace Assets.Plugins.Smart2DWaypoints.Scripts
{
    public class WaypointsMover : MonoBehaviour
    {
        public float Speed;
        public bool IsAlignToDirection;
        /// <summary>Called with the index of each waypoint reached.</summary>
        public Action<int> OnPointReached;
        /// <summary>Raised when the last waypoint is reached; the mover then stops.</summary>
        public event EventHandler OneWayFinished;

        [NonSerialized] Path m_Path;
        [NonSerialized] int m_Next;
        [NonSerialized] bool m_Paused;
        [NonSerialized] float m_Percent;

        /// <summary>The path followed; null stops the mover where it is.</summary>
        public Path Path { get { return m_Path; } set { m_Path = value; } }

        /// <summary>Puts the transform on the path's first point and heads for the next.</summary>
        public void Go(Path path)
        {
            m_Path = path;
            m_Next = 1;
            m_Percent = 0;
            var pts = path.GetSliceWayPoints();
            if (pts.Count > 0) transform.position = pts[0];
        }
        public void Pause() { m_Paused = true; }
        public void Resume() { m_Paused = false; }
        public bool IsPaused() { return m_Paused; }
        /// <summary>The share of the path's length covered, 0 to 1; it keeps its last value when the path is taken away.</summary>
        public float GetPercent() { return m_Percent; }

        void Update()
        {
            if (m_Path == null || m_Paused) return;
            var pts = m_Path.GetSliceWayPoints();
            float step = Speed * Time.deltaTime;
            while (m_Path != null && m_Next < pts.Count)
            {
                Vector3 pos = transform.position, to = pts[m_Next], dir = to - pos;
                if (IsAlignToDirection && dir.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(dir);
                if (dir.magnitude > step) { transform.position = pos + dir.normalized * step; break; }
                transform.position = to;
                step -= dir.magnitude;
                int reached = m_Next++;
                OnPointReached?.Invoke(reached);
                if (reached == pts.Count - 1) OneWayFinished?.Invoke(this, EventArgs.Empty);
            }
            if (m_Path != null) m_Percent = Covered(pts);
        }

        float Covered(List<Vector3> pts)
        {
            float total = 0, done = 0;
            for (int i = 1; i < pts.Count; i++)
            {
                float len = Vector3.Distance(pts[i - 1], pts[i]);
                total += len;
                if (i < m_Next) done += len;
                else if (i == m_Next) done += Mathf.Max(0, len - Vector3.Distance(transform.position, pts[i]));
            }
            return total > 0 ? done / total : 0;
        }
    }
}
