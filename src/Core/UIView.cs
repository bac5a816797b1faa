/*
 * Binds a view to one model at a time. BindModel subscribes on the current model and records the
 * pair. Init removes the recorded pairs from the old model before switching.
 */
using System;
using System.Collections.Generic;

namespace Core.MVC
{
    /// <summary>
    /// 界面视图：Init 换模型时先解除旧的绑定，所以窗口每次显示重新 Init 不会重复绑定。
    /// </summary>
    public class UIView : View
    {
        List<KeyValuePair<Enum, NotifyHandler>> bindings = new List<KeyValuePair<Enum, NotifyHandler>>();

        public virtual void Init(Model model)
        {
            foreach (var item in bindings)
            {
                _myModel.RemoveEventHandler(item.Key, item.Value);
            }
            bindings.Clear();
            _myModel = model;
        }

        /// <summary>
        /// Needs a model set by Init first, so subclasses bind after calling base.Init.
        /// </summary>
        protected void BindModel(Enum evt, NotifyHandler handler)
        {
            _myModel.AddEventHandler(evt, handler);
            bindings.Add(new KeyValuePair<Enum, NotifyHandler>(evt, handler));
        }
    }
}
