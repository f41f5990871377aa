// Stand-in for the Spine runtime (Spine, Spine.Unity): a plain stand-in. Nothing is drawn and every
// animation lasts a fixed 1 s. A skeleton component's Update moves its AnimationState on, which
// raises Complete (the entry's, then the state's) at the end of each loop of a looping animation
// and once at the end of a non-looping one, and starts a queued animation when its delay comes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    public class TrackEntry
    {
        internal bool loop;
        internal float delay, time;
        public event AnimationState.TrackEntryDelegate Complete;
        internal void RaiseComplete() { Complete?.Invoke(this); }
    }

    public class Animation
    {
        internal const float Length = 1f;
        public float duration = Length;
        public float Duration { get { return duration; } }
    }

    public class SkeletonData
    {
        public Animation FindAnimation(string animationName) { return new Animation(); }
    }

    public class Skeleton
    {
        public SkeletonData data = new SkeletonData();
        public SkeletonData Data { get { return data; } }
        public string skin;
        public void SetSkin(string skinName) { skin = skinName; }
        public void SetSlotsToSetupPose() { }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public event TrackEntryDelegate Complete;
        readonly Dictionary<int, List<TrackEntry>> m_Tracks = new Dictionary<int, List<TrackEntry>>();

        List<TrackEntry> Track(int i)
        {
            if (!m_Tracks.TryGetValue(i, out var q)) m_Tracks[i] = q = new List<TrackEntry>();
            return q;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var e = new TrackEntry { loop = loop };
            var q = Track(trackIndex);
            q.Clear();
            q.Add(e);
            return e;
        }

        /// <summary>Queues after the last entry, delay seconds after that one began; a delay of 0 or
        /// less counts from the end of its animation (of its current loop when it loops).</summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var q = Track(trackIndex);
            var e = new TrackEntry { loop = loop };
            if (q.Count == 0) e.time = -Math.Max(0, delay);
            else
            {
                var last = q[q.Count - 1];
                e.delay = delay > 0 ? delay : delay + (last.loop ? Animation.Length * (1 + (int)Math.Floor(last.time / Animation.Length)) : Math.Max(Animation.Length, last.time));
            }
            q.Add(e);
            return e;
        }

        public void ClearTracks() { m_Tracks.Clear(); }

        internal void Update(float delta)
        {
            foreach (var q in m_Tracks.Values.ToList())
            {
                if (q.Count == 0) continue;
                var cur = q[0];
                float before = cur.time;
                cur.time += delta;
                int ends = (int)Math.Floor(cur.time / Animation.Length) - (int)Math.Floor(before / Animation.Length);
                if (!cur.loop) ends = before < Animation.Length && cur.time >= Animation.Length ? 1 : 0;
                for (int i = 0; i < ends; i++) { cur.RaiseComplete(); Complete?.Invoke(cur); }
                if (q.Count > 1 && q[0] == cur && cur.time >= q[1].delay)
                {
                    q[1].time = cur.time - q[1].delay;
                    q.RemoveAt(0);
                }
            }
        }
    }
}

namespace Spine.Unity
{
    [AttributeUsage(AttributeTargets.Field)] public class SpineAnimation : Attribute { }

    public class SkeletonGraphic : Graphic
    {
        [NonSerialized] AnimationState m_State;
        [NonSerialized] Skeleton m_Skeleton;
        public AnimationState AnimationState { get { return m_State ?? (m_State = new AnimationState()); } }
        public Skeleton Skeleton { get { return m_Skeleton ?? (m_Skeleton = new Skeleton()); } }
        void Update() { AnimationState.Update(Time.deltaTime); }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonAnimation : MonoBehaviour
    {
        public float timeScale = 1f;
        [NonSerialized] AnimationState m_State;
        public AnimationState AnimationState { get { return m_State ?? (m_State = new AnimationState()); } }
        void Update() { AnimationState.Update(Time.deltaTime * timeScale); }
    }
}
