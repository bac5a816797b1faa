/*
 * Base for controllers that subscribe to global events. Subclasses register in RegistEventHandle
 * through AddEventHandler, which records each pair. This lets Release remove exactly those
 * handlers from NotifyManager.
 */
using System.Collections.Generic;

namespace Core.MVC
{
    /// <summary>
    /// 控制器基类：RegistEventHandle 里用 AddEventHandler 注册事件，Release 时全部移除。
    /// </summary>
    public class Controller
    {
        List<KeyValuePair<System.Enum, NotifyHandler>> handlers = new List<KeyValuePair<System.Enum, NotifyHandler>>();

        public virtual void RegistEventHandle()
        {
        }

        protected void AddEventHandler(System.Enum type, NotifyHandler handler)
        {
            NotifyManager.AddEventHandler(type, handler);
            handlers.Add(new KeyValuePair<System.Enum, NotifyHandler>(type, handler));
        }

        public virtual void Release()
        {
            foreach (var item in handlers)
            {
                NotifyManager.RemoveEventHandler(item.Key, item.Value);
            }
            // Clearing the list makes a second Release do nothing.
            handlers.Clear();
        }
    }
}
