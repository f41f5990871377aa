// Stand-in for the Qarth framework (namespace Qarth): working replacement of Timer, repeating
// callbacks driven by scaled (Post2Scale) or unscaled (Post2Really) time in Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Qarth
{
    public class Timer : TMonoSingleton<Timer>
    {
        class Item { public int id, repeat, tick; public float interval, next; public bool real; public Action<int> callback; }
        readonly List<Item> m_Items = new List<Item>();
        int m_NextId = 1;

        /// <summary>Calls callback(tick) every interval seconds of scaled time, repeat times (-1: for ever). Returns the id for Cancel.</summary>
        public int Post2Scale(Action<int> callback, float interval, int repeat = 1) { return Post(callback, interval, repeat, false); }
        /// <summary>As Post2Scale, in unscaled time.</summary>
        public int Post2Really(Action<int> callback, float interval, int repeat = 1) { return Post(callback, interval, repeat, true); }

        public void Cancel(int id) { m_Items.RemoveAll(i => i.id == id); }

        int Post(Action<int> callback, float interval, int repeat, bool real)
        {
            var item = new Item { id = m_NextId++, callback = callback, interval = interval, repeat = repeat, real = real };
            item.next = (real ? Time.unscaledTime : Time.time) + interval;
            m_Items.Add(item);
            return item.id;
        }

        // At most one tick per timer per frame.
        void Update()
        {
            foreach (var item in m_Items.ToArray())
            {
                if (!m_Items.Contains(item) || (item.real ? Time.unscaledTime : Time.time) < item.next) continue;
                item.tick++;
                item.next += item.interval;
                if (item.repeat > 0 && item.tick >= item.repeat) m_Items.Remove(item);
                item.callback(item.tick);
            }
        }
    }
}
