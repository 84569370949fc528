// Stand-in for Cartoon FX's CFX_SpawnSystem particle pool (not available here): reuses inactive instances of a prefab.
using System.Collections.Generic;
using UnityEngine;

public static class CFX_SpawnSystem
{
    static readonly Dictionary<GameObject, List<GameObject>> s_pools = new Dictionary<GameObject, List<GameObject>>();

    public static GameObject GetNextObject(GameObject prefab, bool activate = true)
    {
        if (prefab == null)
        {
            return null;
        }
        List<GameObject> pool;
        if (!s_pools.TryGetValue(prefab, out pool))
        {
            pool = s_pools[prefab] = new List<GameObject>();
        }
        pool.RemoveAll(o => o == null);
        GameObject next = pool.Find(o => !o.activeSelf);
        if (next == null)
        {
            next = (GameObject)Object.Instantiate(prefab);
            pool.Add(next);
        }
        next.SetActive(activate);
        return next;
    }
}
