/*
 * Static event hub keyed by enum value, shared by the whole game. Handlers stay registered until
 * someone removes them, so subscribers must unsubscribe themselves, as Controller.Release does.
 */
using System;
using System.Collections.Generic;

namespace Core.MVC
{
    /// <summary>
    /// Handlers receive raw object arrays, so each must know the order and types its event sends;
    /// for example, MissileExplode sends a Vector3 and then a ModelMissile.
    /// </summary>
    public delegate void NotifyHandler(params object[] param);

    /// <summary>
    /// 全局事件中心：一个事件可以挂多个处理函数，参数为 params object[]。
    /// </summary>
    public static class NotifyManager
    {
        static Dictionary<Enum, List<NotifyHandler>> handlers = new Dictionary<Enum, List<NotifyHandler>>();

        public static void AddEventHandler(Enum evt, NotifyHandler handler)
        {
            List<NotifyHandler> list;
            if (!handlers.TryGetValue(evt, out list))
            {
                list = new List<NotifyHandler>();
                handlers.Add(evt, list);
            }
            list.Add(handler);
        }

        public static void RemoveEventHandler(Enum evt, NotifyHandler handler)
        {
            List<NotifyHandler> list;
            if (handlers.TryGetValue(evt, out list))
            {
                // Removes only the first matching entry. An event with no list is ignored.
                list.Remove(handler);
            }
        }

        public static void RaiseEvent(Enum evt, params object[] param)
        {
            List<NotifyHandler> list;
            if (!handlers.TryGetValue(evt, out list))
            {
                return;
            }
            // 处理函数里可能注册或移除处理函数，所以遍历副本；已被移除的不再调用
            foreach (NotifyHandler handler in list.ToArray())
            {
                if (list.Contains(handler))
                {
                    handler(param);
                }
            }
        }
    }
}
