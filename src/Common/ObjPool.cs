using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Reuses short-lived objects by key: CreateObject takes a collected one or copies the prefab,
    /// CollectObject hides it after a delay and keeps it for the next CreateObject of its key.
    /// </summary>
    public class ObjPool : MonoSingleton<ObjPool>
    {
        private Dictionary<string, List<GameObject>> pool = new Dictionary<string, List<GameObject>>();

        public GameObject CreateObject(string key, GameObject prefab)
        {
            GameObject go = null;
            List<GameObject> list;
            if (pool.TryGetValue(key, out list))
            {
                // Objects destroyed while pooled (e.g. with their parent) are skipped.
                while (go == null && list.Count > 0)
                {
                    go = list[list.Count - 1];
                    list.RemoveAt(list.Count - 1);
                }
            }
            if (go == null)
            {
                go = Instantiate(prefab);
                // The name is the key the object goes back under.
                go.name = key;
            }
            go.SetActive(true);
            return go;
        }

        public void CollectObject(GameObject go, float delay)
        {
            StartCoroutine(CollectDelay(go, delay));
        }

        IEnumerator CollectDelay(GameObject go, float delay)
        {
            yield return new WaitForSeconds(delay);
            if (go != null)
            {
                go.SetActive(false);
                List<GameObject> list;
                if (!pool.TryGetValue(go.name, out list))
                {
                    list = new List<GameObject>();
                    pool.Add(go.name, list);
                }
                list.Add(go);
            }
        }

        public void ClearAll()
        {
            StopAllCoroutines();
            foreach (var list in pool.Values)
            {
                foreach (var go in list)
                {
                    if (go != null)
                    {
                        Destroy(go);
                    }
                }
            }
            pool.Clear();
        }
    }
}
