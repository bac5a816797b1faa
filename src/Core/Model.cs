/*
 * Gives every model its own event table. Views add and remove handlers per event enum, and
 * RaiseEvent calls each handler registered for that event with the raised arguments.
 */
using System;
using System.Collections.Generic;

namespace Core.MVC
{
    /// <summary>
    /// 数据模型基类：模型自己的事件（如 InventoryEvents），视图通过 UIView.BindModel 订阅。
    /// </summary>
    public class Model
    {
        Dictionary<Enum, List<NotifyHandler>> handlers = new Dictionary<Enum, List<NotifyHandler>>();

        public void AddEventHandler(Enum evt, NotifyHandler handler)
        {
            List<NotifyHandler> list;
            if (!handlers.TryGetValue(evt, out list))
            {
                list = new List<NotifyHandler>();
                handlers.Add(evt, list);
            }
            // The same handler added twice runs twice, and one Remove drops only one copy.
            list.Add(handler);
        }

        public void RemoveEventHandler(Enum evt, NotifyHandler handler)
        {
            List<NotifyHandler> list;
            if (handlers.TryGetValue(evt, out list))
            {
                list.Remove(handler);
            }
        }

        public void RaiseEvent(Enum evt, params object[] param)
        {
            List<NotifyHandler> list;
            if (!handlers.TryGetValue(evt, out list))
            {
                return;
            }
            // Iterating a copy lets handlers subscribe or unsubscribe during the call. Unlike
            // NotifyManager, a handler removed mid-raise is still called in this pass.
            foreach (NotifyHandler handler in list.ToArray())
            {
                handler(param);
            }
        }
    }
}
