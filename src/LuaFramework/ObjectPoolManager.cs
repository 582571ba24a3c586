using System.Collections.Generic;
using UnityEngine;

namespace LuaFramework {
    /// <summary>
    /// Pools of prefab copies by name. Get takes a parked copy or makes a new one; Release parks a
    /// copy (inactive, under this manager) while the pool holds fewer than its size, and destroys it
    /// otherwise.
    /// </summary>
    public class ObjectPoolManager : Manager {
        private const int DEFAULT_INIT_SIZE = 1;
        private const int DEFAULT_POOL_SIZE = 10;

        private class GameObjectPool {
            public PoolInfo info;
            public Stack<GameObject> available = new Stack<GameObject>();
        }

        private Dictionary<string, GameObjectPool> m_pools = new Dictionary<string, GameObjectPool>();

        /// <summary>
        /// A pool named prefix + the last segment of the Resources path: ("ef_", "Effects/e_boom")
        /// gives "ef_e_boom". Returns the pool name.
        /// </summary>
        public string CreatePoolByPath(string prefix, string path) {
            int lastIndex = path.LastIndexOf('/');
            string poolName = prefix + (lastIndex > 0 ? path.Substring(lastIndex + 1) : path);
            CreatePool(poolName, path, DEFAULT_INIT_SIZE, DEFAULT_POOL_SIZE);
            return poolName;
        }

        /// <summary>
        /// A pool named by its Resources path, with initSize copies made now and at most maxSize
        /// kept. Returns the pool name.
        /// </summary>
        public string CreatePoolByPath(string path, int initSize, int maxSize) {
            CreatePool(path, path, initSize, maxSize);
            return path;
        }

        public GameObject Get(string poolName) {
            GameObjectPool pool;
            if (!m_pools.TryGetValue(poolName, out pool)) {
                Debug.LogError("ObjectPoolManager: no pool " + poolName);
                return null;
            }
            while (pool.available.Count > 0) {
                GameObject go = pool.available.Pop();
                // A parked copy may have been destroyed with its parent.
                if (go != null) {
                    go.transform.SetParent(null);
                    go.SetActive(true);
                    return go;
                }
            }
            return GameObject.Instantiate(pool.info.prefab);
        }

        public void Release(string poolName, GameObject go) {
            GameObjectPool pool;
            if (!m_pools.TryGetValue(poolName, out pool) || pool.available.Count >= pool.info.poolSize) {
                Destroy(go);
                return;
            }
            Park(pool, go);
        }

        public void DestroyPool(string poolName) {
            GameObjectPool pool;
            if (!m_pools.TryGetValue(poolName, out pool)) {
                return;
            }
            while (pool.available.Count > 0) {
                GameObject go = pool.available.Pop();
                if (go != null) {
                    Destroy(go);
                }
            }
            m_pools.Remove(poolName);
        }

        /// <summary>
        /// An existing pool of that name is kept as it is.
        /// </summary>
        private void CreatePool(string poolName, string path, int initSize, int maxSize) {
            if (m_pools.ContainsKey(poolName)) {
                return;
            }
            GameObject prefab = Resources.Load<GameObject>(path);
            if (prefab == null) {
                Debug.LogError("ObjectPoolManager: no prefab " + path);
                return;
            }
            GameObjectPool pool = new GameObjectPool();
            pool.info = new PoolInfo();
            pool.info.poolName = poolName;
            pool.info.prefab = prefab;
            pool.info.poolSize = maxSize;
            m_pools.Add(poolName, pool);
            for (int i = 0; i < initSize && i < maxSize; i++) {
                Park(pool, GameObject.Instantiate(prefab));
            }
        }

        private void Park(GameObjectPool pool, GameObject go) {
            go.SetActive(false);
            go.transform.SetParent(transform);
            pool.available.Push(go);
        }
    }
}
