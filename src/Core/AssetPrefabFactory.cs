/*
 * Reuses scene objects per resource path. ReclaimAsset deactivates an object, moves it under the
 * given cache transform and stores it in a per-path list. GetAsset hands back the last stored
 * object, or loads and instantiates the prefab when none is left. Clean destroys everything stored
 * and empties the pool.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core.Asset
{
    /// <summary>
    /// 预制体工厂：GetAsset 优先取回收池里的对象，否则从 Resources 实例化；Clean 销毁池里的对象。
    /// </summary>
    public class AssetPrefabFactory : ToolSingleton<AssetPrefabFactory>
    {
        Dictionary<string, List<GameObject>> pool = new Dictionary<string, List<GameObject>>();

        public GameObject GetAsset(string path)
        {
            List<GameObject> list;
            if (pool.TryGetValue(path, out list))
            {
                // Takes entries from the end. Entries Unity has already destroyed test false and
                // are dropped until a live one is found.
                while (list.Count > 0)
                {
                    GameObject go = list[list.Count - 1];
                    list.RemoveAt(list.Count - 1);
                    if (go)
                    {
                        // The object is returned as stored, inactive and parented to the cache, so
                        // the caller reactivates and reparents it.
                        return go;
                    }
                }
            }
            return Instantiate(Resources.Load<GameObject>(path)) as GameObject;
        }

        public void ReclaimAsset(string path, GameObject go, Transform cachePool)
        {
            go.SetActive(false);
            go.transform.parent = cachePool;
            List<GameObject> list;
            if (!pool.TryGetValue(path, out list))
            {
                list = new List<GameObject>();
                pool.Add(path, list);
            }
            list.Add(go);
        }

        public void Clean()
        {
            foreach (var list in pool.Values)
            {
                foreach (GameObject go in list)
                {
                    if (go)
                    {
                        Destroy(go);
                    }
                }
            }
            pool.Clear();
        }
    }
}
