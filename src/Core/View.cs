/*
 * Base MonoBehaviour for views that holds the shown model. Setting MyModel directly skips UIView's
 * unbinding.
 */
using UnityEngine;

namespace Core.MVC
{
    /// <summary>
    /// 视图基类：挂在物体上，MyModel 是它显示的模型。
    /// </summary>
    public class View : MonoBehaviour
    {
        protected Model _myModel;

        public Model MyModel
        {
            get { return _myModel; }
            set { _myModel = value; }
        }
    }
}
