/*
 * Finds a descendant by a slash-separated path that may start at any depth. A breadth-first walk
 * checks each child's name chain against the path from its end, so the shallowest match wins.
 * transform.Find is the fallback.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GameUtility
{
    /// <summary>
    /// 在所有子孙里找相对路径以 path 结尾的物体（先找浅的），找不到再用 transform.Find。
    /// </summary>
    public static Transform FindDeepChild(GameObject root, string path)
    {
        string[] names = path.Split('/');
        Queue<Transform> queue = new Queue<Transform>();
        queue.Enqueue(root.transform);
        while (queue.Count > 0)
        {
            Transform parent = queue.Dequeue();
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                // Each child is checked before being queued, so a match is found before anything
                // deeper. For example, "Levels/Level1" matches Levels/Level1 under any parent.
                if (EndsWithPath(root.transform, child, names))
                {
                    return child;
                }
                queue.Enqueue(child);
            }
        }
        // Reached only when no descendant matched.
        return root.transform.Find(path);
    }

    public static T FindDeepChild<T>(GameObject root, string path) where T : Component
    {
        Transform child = FindDeepChild(root, path);
        if (child == null)
        {
            return null;
        }
        return child.GetComponent<T>();
    }

    static bool EndsWithPath(Transform root, Transform child, string[] names)
    {
        Transform t = child;
        for (int i = names.Length - 1; i >= 0; i--)
        {
            // Reaching root before all names match fails, so the path cannot include the root's
            // own name.
            if (t == null || t == root || t.name != names[i])
            {
                return false;
            }
            t = t.parent;
        }
        return true;
    }
}
