// Stand-in for the Qarth framework (namespace Qarth): working replacement of the GameObject pool.
// A pool copies its prefab; Allocate reactivates a cached copy or makes a new one; Recycle
// deactivates a copy and caches it under the pool (destroyed when the cache is full).
using System.Collections.Generic;
using UnityEngine;

namespace Qarth
{
    public class GameObjectPoolMgr : TMonoSingleton<GameObjectPoolMgr>
    {
        class Pool { public GameObject prefab; public int max; public readonly Stack<GameObject> cache = new Stack<GameObject>(); }
        readonly Dictionary<string, Pool> m_Pools = new Dictionary<string, Pool>();
        readonly Dictionary<GameObject, Pool> m_Owners = new Dictionary<GameObject, Pool>(ReferenceEqualityComparer.Instance);

        /// <summary>maxCacheCount: copies kept for reuse (-1: no limit); initCount: copies made now.</summary>
        public void AddPool(string poolName, GameObject prefab, int maxCacheCount = -1, int initCount = 0)
        {
            if (m_Pools.ContainsKey(poolName)) return;
            var pool = m_Pools[poolName] = new Pool { prefab = prefab, max = maxCacheCount };
            for (int i = 0; i < initCount; i++) Recycle(New(pool));
        }

        public GameObject Allocate(string poolName)
        {
            if (!m_Pools.TryGetValue(poolName, out var pool)) { Log.e("GameObjectPoolMgr: no pool " + poolName); return null; }
            while (pool.cache.Count > 0)
            {
                var go = pool.cache.Pop();
                if (go != null) { go.SetActive(true); return go; }
                m_Owners.Remove(go);
            }
            return New(pool);
        }

        public void Recycle(GameObject go)
        {
            if (go == null) return;
            if (!m_Owners.TryGetValue(go, out var pool) || (pool.max >= 0 && pool.cache.Count >= pool.max))
            {
                m_Owners.Remove(go);
                Destroy(go);
                return;
            }
            if (pool.cache.Contains(go)) return;
            go.SetActive(false);
            go.transform.SetParent(transform, false);
            pool.cache.Push(go);
        }

        GameObject New(Pool pool)
        {
            var go = Instantiate(pool.prefab, transform);
            m_Owners[go] = pool;
            return go;
        }
    }
}
