/*
 * Extension helpers that run an action over every item and turn a screen point into a scene point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameExtensions
{
    public static void ApplyAllItem<T>(this IEnumerable<T> items, Action<T> action)
    {
        foreach (T item in items)
        {
            action(item);
        }
    }

    /// <summary>
    /// 屏幕坐标转到 z = 0 平面上的场景坐标（同 BuildingDrag 的算法）
    /// </summary>
    public static Vector3 ToScenePos(this Vector3 screenPos)
    {
        // Sets the depth to the camera's distance from z = 0, so the point lands on that plane
        // when the main camera looks along z.
        screenPos.z = -Camera.main.transform.position.z;
        return Camera.main.ScreenToWorldPoint(screenPos);
    }
}
