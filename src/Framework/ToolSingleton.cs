/*
 * Self-typed singleton base. Instance creates a GameObject named after the type on first use.
 * Awake stores the component as the instance and marks it to survive scene loads.
 */
using UnityEngine;

/// <summary>
/// 单例组件：第一次用 Instance 时自动创建一个同名物体挂上它，切场景不销毁。
/// </summary>
public class ToolSingleton<T> : MonoBehaviour where T : ToolSingleton<T>
{
    static T _instance;

    public static T Instance
    {
        get
        {
            // Uses Unity's object check, so a destroyed instance also counts as missing.
            if (!_instance)
            {
                _instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return _instance;
        }
    }

    public virtual void Awake()
    {
        // A component placed in a scene registers itself here, and the last one to wake replaces
        // the stored instance.
        _instance = (T)this;
        DontDestroyOnLoad(gameObject);
    }
}
