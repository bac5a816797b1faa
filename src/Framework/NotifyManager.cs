/*
 * Global-namespace facade whose three methods pass their arguments straight to
 * Core.MVC.NotifyManager.
 */
using System;

/// <summary>
/// 全局名字的 NotifyManager，转到 Core.MVC.NotifyManager（没有 using Core.MVC 的文件也能用）。
/// </summary>
public static class NotifyManager
{
    public static void AddEventHandler(Enum evt, Core.MVC.NotifyHandler handler)
    {
        Core.MVC.NotifyManager.AddEventHandler(evt, handler);
    }

    public static void RemoveEventHandler(Enum evt, Core.MVC.NotifyHandler handler)
    {
        Core.MVC.NotifyManager.RemoveEventHandler(evt, handler);
    }

    public static void RaiseEvent(Enum evt, params object[] param)
    {
        // param is passed on as the same array, not wrapped again.
        Core.MVC.NotifyManager.RaiseEvent(evt, param);
    }
}
